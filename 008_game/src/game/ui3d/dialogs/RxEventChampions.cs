/*
 * Shows a champions panel for an event: the top three places get their own name and score labels,
 * and every further entry fills a scrolling data grid. Skin parts arrive one at a time through
 * OnSkinPartAdded, which stores each matched part and sets fixed locale ids on the headers. Once
 * all children exist, OnChildrenCreated runs the optional callback, links the grid to its vertical
 * scroll bar and fills the view. The data comes from one column of the tournament config CSV,
 * which RefreshElements reads again on creation and on every Show. Show and hide run
 * scale-and-fade tweens that hand control back to the base dialog when they finish.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using engine.core;
using engine.tween;
using engine.tween.easing;
using flash.events;
using game.localization;
using game.ui;
using game.ui.data;
using game.ui.core;
using game.ui3d.core;
using game.ui3d.controls;
using game.ui3d.dialogs;
using game.asset;

namespace game.ui3d.dialogs
{
	public class RxEventChampions : RxDialog
	{
		private RxTextLabel m_panelTitle;
		private RxTextLabel m_panelDescription;
		private RxTextLabel m_place1Label;
		private RxTextLabel m_place2Label;
		private RxTextLabel m_place3Label;
		private RxTextLabel m_place1Label_playerName;
		private RxTextLabel m_place2Label_playerName;
		private RxTextLabel m_place3Label_playerName;
		private RxTextLabel m_scoreLabel1;
		private RxTextLabel m_scoreLabel2;
		private RxTextLabel m_scoreLabel3;
		private RxTextLabel m_rankLabel;
		private RxTextLabel m_playerNameLabel;
		private RxTextLabel m_scoreLabel;
		private RxDataGrid m_grid;
		private RxScrollBarBase m_scrollBar;
		/// <summary>
		/// Optional delegate from the constructor, invoked with no arguments only after a
		/// successful child creation; it stays null when none is given.
		/// </summary>
		private Delegate m_initializedCallback;
		
		/* PlayScript Lambda Expressions */
		private static Func<double, double, double, double, double, double> s_showEase;
		/// <summary>
		/// This field and s_showEase cache the easing delegates on first use, so each later tween
		/// reuses the same delegate.
		/// </summary>
		private static Func<double, double, double, double, double, double> s_hideEase;
		
		/// <summary>
		/// Passes 0 as the base dialog's fourth argument; the callback is only stored here and runs
		/// later from OnChildrenCreated.
		/// </summary>
		public RxEventChampions(string xflFileName = "event_champions", string symbolName = null, bool preloadBitmaps = true, Delegate callback = null) : base( xflFileName,  symbolName,  preloadBitmaps, 0)
		{
			m_initializedCallback = callback;
		}
		
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// Base handling runs first for every part; a name that matches no branch below is
			// ignored.
			base.OnSkinPartAdded( name,  element);
			// Header labels get their locale ids here, while the player-name and score labels stay
			// empty until RefreshElements fills them.
			if (name == "panelTitle")
			{
				m_panelTitle = element as RxTextLabel;
				m_panelTitle.SetLocaleId( "panel_event_champion_title");
			}
			else
			{
				// The close button is wired here and not kept in a field.
				if (name == "closeButton")
				{
					(element as RxButton).SetCallback( new Action(OnCloseButtonClicked));
				}
				else
				{
					if (name == "panelDescription")
					{
						m_panelDescription = element as RxTextLabel;
						m_panelDescription.SetLocaleId( "panel_event_champion_description");
					}
					else
					{
						if (name == "place1Label")
						{
							m_place1Label = element as RxTextLabel;
							m_place1Label.SetLocaleId( "label_leaderboardreward_rank1");
						}
						else
						{
							if (name == "place2Label")
							{
								m_place2Label = element as RxTextLabel;
								m_place2Label.SetLocaleId( "label_leaderboardreward_rank2");
							}
							else
							{
								if (name == "place3Label")
								{
									m_place3Label = element as RxTextLabel;
									m_place3Label.SetLocaleId( "label_leaderboardreward_rank3");
								}
								else
								{
									if (name == "place1Label_playerName")
									{
										m_place1Label_playerName = element as RxTextLabel;
									}
									else
									{
										if (name == "place2Label_playerName")
										{
											m_place2Label_playerName = element as RxTextLabel;
										}
										else
										{
											if (name == "place3Label_playerName")
											{
												m_place3Label_playerName = element as RxTextLabel;
											}
											else
											{
												if (name == "grid")
												{
													m_grid = element as RxDataGrid;
												}
												else
												{
													if (name == "scrollBar")
													{
														m_scrollBar = element as RxScrollBarBase;
														// The bar is made vertical before OnChildrenCreated
														// links the grid to it.
														m_scrollBar.SetIsVertical( true);
													}
													else
													{
														if (name == "scoreLabel1")
														{
															m_scoreLabel1 = element as RxTextLabel;
														}
														else
														{
															if (name == "scoreLabel2")
															{
																m_scoreLabel2 = element as RxTextLabel;
															}
															else
															{
																if (name == "scoreLabel3")
																{
																	m_scoreLabel3 = element as RxTextLabel;
																}
																else
																{
																	if (name == "rankLabel")
																	{
																		m_rankLabel = element as RxTextLabel;
																		m_rankLabel.SetLocaleId( "panel_event_champion_header_rank");
																	}
																	else
																	{
																		if (name == "playerNameLabel")
																		{
																			m_playerNameLabel = element as RxTextLabel;
																			m_playerNameLabel.SetLocaleId( "panel_event_champion_header_playername");
																		}
																		else
																		{
																			if (name == "scoreLabel")
																			{
																				m_scoreLabel = element as RxTextLabel;
																				m_scoreLabel.SetLocaleId( "panel_event_champion_header_score");
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return;
		}
		
		override protected void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated( success);
			// On failure nothing is wired, and RefreshElements does not run from here.
			if (success)
			{
				// The call site is built once, cached in CallbackSites, and then invokes the
				// delegate with no arguments.
				if (m_initializedCallback != null)
				{
					(CallbackSites.Site0 ?? (CallbackSites.Site0 = new PSInvoke( 0))).InvokeAction0( m_initializedCallback);
				}
				// The last argument of addEventListener is true, so the grid holds the
				// RefreshScrollBar listener by weak reference; each bounds update moves the bar to
				// the grid's right edge.
				m_grid.SetScrollBarComponent( m_scrollBar, false);
				m_grid.addEventListener( "RxBoundsUpdate", new Action<Event>(RefreshScrollBar), false, 0, true);
				RefreshElements();
			}
			return;
		}
		
		private void RefreshElements()
		{
			// Guards both callers: Show can run before the skin parts exist, and in that case
			// nothing is read.
			if (m_childrenCreated)
			{
				string bannerId = "statueChampions";
				string lang = RxLocalizationManager.GetLocale();
				// The Russian locale reads a different row of the config; every other locale uses
				// the default row id.
				if (lang == "ru")
				{
					bannerId = "statueChampionsRussia";
				}
				string tournamentDetails = RxGlobalAssets.s_tournamentconfigCSV.GetColString( bannerId, 1);
				// Column 1 holds '|'-separated entries, and each entry is ':'-separated with the
				// name at index 1 and the score at index 2 (index 0 is not read); the first three
				// entries fill the podium, so the string needs at least three entries.
				_root.Array parsedDetails = _root.String.split( tournamentDetails, (object)"|", int.MaxValue);
				// Each split goes through its own dynamic call site in SplitSites, created on the
				// first run and reused afterwards.
				_root.Array parsedParticipant = (SplitSites.Site0 ?? (SplitSites.Site0 = new PSInvokeMember( "split", 1))).InvokeFunc1<string, _root.Array>( parsedDetails[0], ":");
				m_place1Label_playerName.text = PSConverter.ImplicitToString( parsedParticipant[1]);
				m_scoreLabel1.SetLabelToFormattedInt( PSConverter.ToInt( parsedParticipant[2]), false, -1);
				parsedParticipant = (SplitSites.Site1 ?? (SplitSites.Site1 = new PSInvokeMember( "split", 1))).InvokeFunc1<string, _root.Array>( parsedDetails[1], ":");
				m_place2Label_playerName.text = PSConverter.ImplicitToString( parsedParticipant[1]);
				m_scoreLabel2.SetLabelToFormattedInt( PSConverter.ToInt( parsedParticipant[2]), false, -1);
				parsedParticipant = (SplitSites.Site2 ?? (SplitSites.Site2 = new PSInvokeMember( "split", 1))).InvokeFunc1<string, _root.Array>( parsedDetails[2], ":");
				m_place3Label_playerName.text = PSConverter.ImplicitToString( parsedParticipant[1]);
				m_scoreLabel3.SetLabelToFormattedInt( PSConverter.ToInt( parsedParticipant[2]), false, -1);
				// Everything from the fourth entry on goes to the grid as raw, unsplit strings;
				// for example 'a|b|c|d|e' leaves 'd' and 'e' for the grid, and exactly three
				// entries give an empty grid.
				_root.Array storedParticipantArray = parsedDetails.slice( 3, 16777215);
				RxArrayCollection dataCollection = new RxArrayCollection();
				for (int i = 0; i < storedParticipantArray.length; ++i)
				{
					dataCollection.AddItem( storedParticipantArray[i]);
				}
				// A new collection replaces the old one on every refresh, so repeated Show calls
				// do not add duplicate rows.
				m_grid.SetDataProvider( dataCollection);
				// Places the bar right away; later changes to the grid's bounds move it again
				// through the RxBoundsUpdate listener.
				RefreshScrollBar(null);
			}
			return;
		}
		
		private void RefreshScrollBar(Event @event)
		{
			// Either part may be null if the skin did not supply it, and the bar is then left
			// where it is.
			if (m_scrollBar != null && m_grid != null)
			{
				m_scrollBar.x = m_grid.right;
			}
			return;
		}
		
		private void OnCloseButtonClicked()
		{
			// Animated hide; the hide tween below ends by calling OnHideAnimationComplete.
			Hide( true);
			return;
		}
		
		override public void Show(bool animate = true, int targetLayer = -1, bool checkForEnvironmentClicks = false, int childIndex = -1)
		{
			base.Show( animate,  targetLayer,  checkForEnvironmentClicks,  childIndex);
			// Refreshing after the base Show means each reopening reads the config row again;
			// before the children exist the call does nothing.
			RefreshElements();
		}
		
		override protected void RunShowAnimation()
		{
			// Without children the method returns early, and OnShowAnimationComplete is not called
			// from here.
			if (! m_childrenCreated)
			{
				return;
			}
			// The dialog starts transparent at 70% scale and tweens over 0.4 s to full opacity and
			// scale, with a back-out ease that overshoots slightly before it settles.
			this.alpha = 0;
			scaleX = 0.7;
			scaleY = 0.7;
			Tween.to( (this), 0.4, _root.Object_fn.Object( new string[]{"autoAlpha", "scaleX", "scaleY", "ease", "onComplete"}, new object[]{1, 1, 1, (s_showEase ?? (s_showEase = engine.tween.easing.Back.easeOut)), new Action(OnShowAnimationComplete)}));
			return;
		}
		
		override protected void RunHideAnimation()
		{
			// Shrinks to 60% and fades to zero alpha over 0.4 s with a back-in ease; unlike the
			// show tween, this one runs even before the children exist.
			Tween.to( (this), 0.4, _root.Object_fn.Object( new string[]{"scaleX", "scaleY", "alpha", "ease", "onComplete"}, new object[]{0.6, 0.6, 0, (s_hideEase ?? (s_hideEase = engine.tween.easing.Back.easeIn)), new Action(OnHideAnimationComplete)}));
			return;
		}
		
		/* PlayScript Class Site Invokers */
		private static class CallbackSites
		{
			/// <summary>
			/// Call-site caches are static, so every instance of the dialog shares them; each is
			/// built on its first use.
			/// </summary>
			public static PSInvoke Site0 = null;
		}
		
		private static class SplitSites
		{
			/// <summary>
			/// One site per split call in RefreshElements, in the order the three podium entries
			/// are parsed.
			/// </summary>
			public static PSInvokeMember Site0 = null;
			public static PSInvokeMember Site1 = null;
			public static PSInvokeMember Site2 = null;
			
		}
	}
	
}
