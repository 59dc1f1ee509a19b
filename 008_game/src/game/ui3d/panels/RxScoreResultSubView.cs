/*
 * Shows one player's result on a level score screen: place, score, gold reward, portrait, name,
 * friend controls and a grid of statistics. Skin parts are captured by name as they are added.
 * SetData stores the score record and, once children exist, fills the labels, builds a
 * name-to-value statistics map and fills the grid through UpdateScoresForTab. OnChildrenCreated
 * replays SetData, so data given before the skin exists is still applied. AnimateScore counts
 * score and gold up through the _animationScore and _animationGold setters, fades in the labels
 * and pops in the place container after a delay based on place.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using System.Linq;
using game.ui3d.core;
using game.messages.statistics;
using engine.social;
using _root;
using game.ui3d.controls;
using game.ui3d.events;
using game.ui3d.social;
using game.localization;
using game.scoring;
using game.ui.data;
using engine.tween;
using engine.tween.easing;

namespace game.ui3d.panels{	
	public class RxScoreResultSubView : RxXFLElement
	{
		/// <summary>
		/// Tween target for the score counter. Each set re-renders the score label with the raw
		/// interpolated double, so one tween step is one label update. The getter returns the last
		/// value set.
		/// </summary>
		public virtual double _animationScore
		{
			get
			{
				return this._score;
			}
			set
			{
				this._score = value;
				if((object)(this.m_scoreLabel) != null)
				{
					this.m_scoreLabel.SetLocaleId((string)("label_score_result"), (dynamic)(_root.Array_fn.Array((object)(value))), false);
				}
			}
		}
		
		
		/// <summary>
		/// Tween target for the gold counter, working the same way as _animationScore but writing
		/// to the gold reward label.
		/// </summary>
		public virtual double _animationGold
		{
			get
			{
				return this._gold;
			}
			set
			{
				this._gold = value;
				if((object)(this.m_goldRewardLabel) != null)
				{
					this.m_goldRewardLabel.SetLocaleId((string)("label_score_gold_reward"), (dynamic)(_root.Array_fn.Array((object)(value))), false);
				}
			}
		}
		
		
		/// <summary>
		/// Score record shown by this view. It is null when SetData received a value of another
		/// type, and it is read by the friend button, the grid and AnimateScore.
		/// </summary>
		private RxStatistics_PlayerLevelScore m_scoreData;
		
		
		private RxTextLabel m_scoreLabel;
		
		
		private RxTextLabel m_placeLabel;
		
		
		private RxTextLabel m_placeSuffixLabel;
		
		
		private RxTextLabel m_nameField;
		
		
		private RxTextLabel m_goldRewardLabel;
		
		
		private RxTextLabel m_goldLabel;
		
		
		private RxPartyPortrait m_portrait;
		
		
		private RxButton m_addFriendButton;
		
		
		private RxUIElementContainer m_rewardContainer;
		
		
		private RxDataGrid m_scoreGrid;
		
		
		/// <summary>
		/// Dynamic object keyed by statistic name, holding that statistic's value for this player.
		/// SetData rebuilds it for each non-null record, and UpdateScoresForTab reads it.
		/// </summary>
		private object m_playerStatistics;
		
		
		private RxUI3DElement m_placeContainer;
		
		
		private RxUI3DElement m_masteryRewardBox;
		
		
		private RxTextLabel m_masteryRewardValueField;
		
		
		private RxTextLabel m_masteryRewardTitleField;
		
		
		private RxTextLabel m_pendingFriendshipLabel;
		
		
		private double _score;
		
		
		private double _gold;
		
		
		public RxScoreResultSubView() : base((string)(null), (string)(null), false, (uint)(0))
		{
		}
		
		
		/// <summary>
		/// Matches each skin part by name and keeps a typed reference to it. Names that match no
		/// branch are ignored. The score label, reward container, place container and mastery box
		/// start hidden. AnimateScore or ShowMasteryRewardBox later bring them forward.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if((name == "scoreLabel"))
			{
				this.m_scoreLabel = element as RxTextLabel;
				this.m_scoreLabel.visible = false;
			}
			else
			{
				if((name == "placeLabel"))
				{
					this.m_placeLabel = element as RxTextLabel;
				}
				else
				{
					if((name == "placeSuffixLabel"))
					{
						this.m_placeSuffixLabel = element as RxTextLabel;
					}
					else
					{
						if((name == "nameField"))
						{
							this.m_nameField = element as RxTextLabel;
							this.m_nameField.SetMaxLines(1, false);
						}
						else
						{
							if((name == "addFriendButton"))
							{
								this.m_addFriendButton = element as RxButton;
								this.m_addFriendButton.SetLocaleId((string)("dialog_inspector_make_friend"), (dynamic)(null));
								this.m_addFriendButton.SetCallback((Action)(new Action(this.OnAddFriendButtonClicked)), (dynamic)(null));
							}
							else
							{
								if((name == "goldRewardLabel"))
								{
									this.m_goldRewardLabel = element as RxTextLabel;
									this.m_goldRewardLabel.width = (double)(Double.NaN);
								}
								else
								{
									if((name == "goldLabel"))
									{
										this.m_goldLabel = element as RxTextLabel;
										this.m_goldLabel.SetLocaleId((string)("label_score_gold"), (dynamic)(null), false);
									}
									else
									{
										if((name == "portrait"))
										{
											this.m_portrait = element as RxPartyPortrait;
											this.m_portrait.SetHealthBarVisible(false);
											// The portrait takes no pointer input, either for
											// itself or for its children.
											this.m_portrait.mouseChildren = false;
											this.m_portrait.mouseEnabled = false;
										}
										else
										{
											if((name == "rewardContainer"))
											{
												this.m_rewardContainer = element as RxUIElementContainer;
												this.m_rewardContainer.GetLayout().align = (string)("middle");
												this.m_rewardContainer.visible = false;
											}
											else
											{
												if((name == "scoreGrid"))
												{
													this.m_scoreGrid = element as RxDataGrid;
													// Each row renderer the grid adds passes through
													// OnScoreRowRendererAdded. The final true argument
													// registers the listener weakly.
													this.m_scoreGrid.addEventListener((string)("childAdded"), (Delegate)(new Action<RxDataGridEvent>(this.OnScoreRowRendererAdded)), false, 0, true);
												}
												else
												{
													if((name == "placeContainer"))
													{
														this.m_placeContainer = element;
														this.m_placeContainer.visible = false;
													}
													else
													{
														if((name == "masteryRewardBox"))
														{
															this.m_masteryRewardBox = element;
															this.m_masteryRewardBox.visible = false;
														}
														else
														{
															if((name == "masteryRewardTitleField"))
															{
																this.m_masteryRewardTitleField = element as RxTextLabel;
															}
															else
															{
																if((name == "masteryRewardValueField"))
																{
																	this.m_masteryRewardValueField = element as RxTextLabel;
																}
																else
																{
																	if((name == "pendingFriendshipLabel"))
																	{
																		this.m_pendingFriendshipLabel = element as RxTextLabel;
																		this.m_pendingFriendshipLabel.SetLocaleId((string)("label_friend_request_pending"), (dynamic)(null), false);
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
		
		
		/// <summary>
		/// Looks up the friend again from the current score data. If none is found, the click does
		/// nothing. Otherwise it sends an offer tagged "score_dialog" with no callback, then swaps
		/// the button for the pending label at once, without waiting for any result.
		/// </summary>
		private void OnAddFriendButtonClicked()
		{
			RxFriend friendForPlayerLevelScore = RxSimulationScoreboard.GetFriendForPlayerLevelScore(this.m_scoreData);
			if((object)(friendForPlayerLevelScore) != null)
			{
				RxSocial.instance.OfferRumbleFriendship(friendForPlayerLevelScore.GetRumKey(), (Action<bool>)(null), (string)("score_dialog"), false);
				this.m_addFriendButton.visible = false;
				this.m_pendingFriendshipLabel.visible = true;
			}
		}
		
		
		/// <summary>
		/// Only progress-bar rows get an auto-updating label. Other renderers are left as they are.
		/// </summary>
		protected virtual void OnScoreRowRendererAdded(RxDataGridEvent @event)
		{
			RxProgressBar rxProgressBar = @event.child as RxProgressBar;
			if((object)(rxProgressBar) != null)
			{
				rxProgressBar.SetAutoUpdateLabel(true);
			}
		}
		
		
		/// <summary>
		/// SetData skips filling until children exist, so this re-applies the record stored
		/// earlier. On failure nothing is filled.
		/// </summary>
		protected override void OnChildrenCreated(bool success)
		{
			if((bool)(success))
			{
				this.SetData(this.m_scoreData);
			}
		}
		
		
		/// <summary>
		/// The value is stored before the children check, so data set too early survives for
		/// OnChildrenCreated. With a null or wrong-typed value the fill is skipped, labels keep
		/// their old text, and the display state is still invalidated.
		/// </summary>
		public override void SetData(object value)
		{
			this.m_scoreData = value as RxStatistics_PlayerLevelScore;
			if((bool)(this.m_childrenCreated))
			{
				if((object)(this.m_scoreData) != null)
				{
					this.m_playerStatistics = _root.Object_fn.Object();
					string nameLabel;
					// Copies each statistic into the map by name. If two statistics share a name,
					// the later one overwrites the earlier.
					Vector<RxStatistics_Statistic> statistics = RxSimulationScoreboard.GetStatisticsForPlayerIndex(this.m_scoreData.playerIndex, false);
					RxStatistics_Statistic stat;
					Vector<RxStatistics_Statistic>.VectorEnumeratorStruct statIterator = Vector<RxStatistics_Statistic>.GetValueEnumerator(statistics);
					while(statIterator.MoveNext())
					{
						stat = (RxStatistics_Statistic)(RxStatistics_Statistic)statIterator.Current;
						{
							// The index-setting site is created lazily once and shared by every
							// instance through the static holder.
							if((object)(RxScoreResultSubView.StatisticSetSite.Site0) == null)
							{
								RxScoreResultSubView.StatisticSetSite.Site0 = new PSSetIndex();
							}
							RxScoreResultSubView.StatisticSetSite.Site0.SetIndexToNumber(this.m_playerStatistics, stat.name, stat.value);
						}
					}
					if((object)(this.m_placeLabel) != null)
					{
						// The place label shows the bare number. The suffix label is only updated
						// when the place label exists, and it takes its text from
						// GetSuffixForPlace for that same place.
						this.m_placeLabel.text = PSConverter.ToString((object)(this.m_scoreData.place));
						if((object)(this.m_placeSuffixLabel) != null)
						{
							this.m_placeSuffixLabel.text = RxLocalizationManager.GetSuffixForPlace(this.m_scoreData.place);
						}
					}
					if((object)(this.m_scoreLabel) != null)
					{
						// The score label shows the first entry of scores, which is also the
						// target that AnimateScore counts up to.
						this.m_scoreLabel.SetLocaleId((string)("label_score_result"), (dynamic)(_root.Array_fn.Array((object)(this.m_scoreData.scores[0]))), false);
					}
					if((object)(this.m_goldRewardLabel) != null)
					{
						this.m_goldRewardLabel.SetLocaleId((string)("label_score_gold_reward"), (dynamic)(_root.Array_fn.Array((object)(this.m_scoreData.awardedGold))), false);
					}
					bool rumbleFriend = false;
					engine.social.RxFriend friend = RxSimulationScoreboard.GetFriendForPlayerLevelScore(this.m_scoreData);
					if((object)(friend) != null)
					{
						string rumKey = friend.GetRumKey();
						// An invite counts as pending in either direction, whether received from
						// the friend or sent to them.
						bool hasPendingInvite = (bool)(friend.WasInviteReceivedFromFriend()) || (bool)(friend.WasInviteSentToFriendable());
						rumbleFriend = (bool)(friend.IsRumbleFriend());
						// Reference comparison with the local friend. The local player is shown
						// with the localized "label_you" string instead of a name.
						if((object)(friend) == (object)(RxSocial.instance.GetLocalFriend()))
						{
							nameLabel = RxLocalizationManager.GetStringByName((string)("label_you"), (dynamic)(null));
						}
						else
						{
							nameLabel = friend.GetUILabel(false);
						}
						if((object)(this.m_portrait) != null)
						{
							this.m_portrait.SetFriend(friend);
							this.m_portrait.SetLabel(string.Empty);
							this.m_portrait.visible = true;
						}
						if((object)(this.m_nameField) != null)
						{
							this.m_nameField.text = nameLabel;
						}
						if((object)(this.m_addFriendButton) != null)
						{
							// The button appears only for another player who is not a rumble
							// friend and has no pending invite. For the local player it is always
							// hidden.
							this.m_addFriendButton.visible = (bool)((object)(RxSocial.instance.GetLocalFriend()) != (object)(friend)) && (!((bool)(hasPendingInvite)) && !((bool)(rumbleFriend)));
						}
						if((object)(this.m_pendingFriendshipLabel) != null)
						{
							this.m_pendingFriendshipLabel.visible = (bool)(hasPendingInvite);
						}
					}
					else
					{
						// With no matching friend, the portrait is hidden, the name is cleared and
						// both friend controls are hidden.
						if((object)(this.m_portrait) != null)
						{
							this.m_portrait.visible = false;
						}
						if((object)(this.m_nameField) != null)
						{
							this.m_nameField.text = string.Empty;
						}
						if((object)(this.m_addFriendButton) != null)
						{
							this.m_addFriendButton.visible = false;
						}
						if((object)(this.m_pendingFriendshipLabel) != null)
						{
							this.m_pendingFriendshipLabel.visible = false;
						}
					}
					// Every new record resets the grid to tab 0.
					this.UpdateScoresForTab(0);
				}
				this.InvalidateDisplayState();
			}
		}
		
		
		/// <summary>
		/// The box becomes visible even before children exist, but its texts are set only after
		/// creation and only for masteryLevel above 0. For example, 3 gems uses the plural key with
		/// 3, while 1 or 0 uses the singular key with no parameter.
		/// </summary>
		public virtual void ShowMasteryRewardBox(int masteryLevel, int gemRewardAmount)
		{
			this.m_masteryRewardBox.visible = true;
			if((bool)(this.m_childrenCreated))
			{
				if(masteryLevel > 0)
				{
					this.m_masteryRewardTitleField.SetLocaleId((string)("label_mastery_reward_gained"), (dynamic)(_root.Array_fn.Array((object)(masteryLevel))), false);
					if(gemRewardAmount > 1)
					{
						this.m_masteryRewardValueField.SetLocaleId((string)("label_gem_reward_plural"), (dynamic)(_root.Array_fn.Array((object)(gemRewardAmount))), false);
					}
					else
					{
						this.m_masteryRewardValueField.SetLocaleId((string)("label_gem_reward"), (dynamic)(null), false);
					}
				}
			}
		}
		
		
		public virtual void UpdateScoresForTab(int tabIndex)
		{
			// Does nothing until both the score data and the grid exist.
			if((object)(this.m_scoreData) != null && (object)(this.m_scoreGrid) != null)
			{
				dynamic stats = RxLevelScorePanel.GetStatsForTab((int)(tabIndex));
				object rowData;
				dynamic rowList = _root.Array_fn.Array();
				string statKey;
				int statValue;
				_root.Array statList = (_root.Array)(stats);
				_root.Array.ArrayEnumeratorStruct statIterator = _root.Array.GetValueEnumerator(statList);
				while(statIterator.MoveNext())
				{
					statKey = PSConverter.ToString((object)(statIterator.Current));
					{
						if((object)(RxScoreResultSubView.StatisticGetSite.Site0) == null)
						{
							RxScoreResultSubView.StatisticGetSite.Site0 = new PSGetIndex();
						}
						statValue = RxScoreResultSubView.StatisticGetSite.Site0.GetIndexToInt(this.m_playerStatistics, statKey);
						// Each row carries the player's value, the value
						// GetMaxPlayerValueForStatistic returns for that key, and a label showing
						// the value. Row order follows the tab's statistic list.
						rowData = _root.Object_fn.Object(new string[]{"value", "maxValue", "localeId", "localeParams"}, new object[]{statValue, RxSimulationScoreboard.GetMaxPlayerValueForStatistic(statKey), "label_score_value", _root.Array_fn.Array((object)(statValue))});
						rowList.push((object)(rowData));
					}
				}
				// Replaces the grid's whole data provider rather than updating rows in place.
				this.m_scoreGrid.SetDataProvider((dynamic)(new RxArrayCollection(rowList)), (string)(null), (_root.Vector<int>)(null));
			}
		}
		
		
		/// <summary>
		/// Empty hook that subclasses may override.
		/// </summary>
		public virtual void PrepareForAnimation()
		{
		}
		
		
		public virtual void AnimateScore()
		{
			// Better places wait longer. Place 1 gives 0.3, place 2 gives 0.15 and place 3 gives
			// 0, so the place pop starts at 1.1 s, 0.95 s and 0.8 s. Places above 3 give a
			// negative extra delay.
			double extraDelay = (3 - (double)(this.m_scoreData.place)) * 0.15;
			// Counters and alphas are reset to 0 first so each run counts and fades up from zero.
			// This needs score data, the reward container, the score label and the place container
			// to be set.
			this._animationScore = 0;
			this._animationGold = 0;
			this.m_rewardContainer.alpha = (double)(0);
			this.m_scoreLabel.alpha = (double)(0);
			Tween.to(this.m_rewardContainer, (double)(0.25), (object)(_root.Object_fn.Object(new string[]{"autoAlpha"}, new object[]{1})));
			Tween.to(this.m_scoreLabel, (double)(0.25), (object)(_root.Object_fn.Object(new string[]{"autoAlpha"}, new object[]{1})));
			// Over 0.75 s, tweens this view's two setter properties from 0 to the final score and
			// gold, and each step refreshes both labels.
			Tween.to(this, (double)(0.75), (object)(_root.Object_fn.Object(new string[]{"_animationScore", "_animationGold"}, new object[]{this.m_scoreData.scores[0], this.m_scoreData.awardedGold})));
			RxUI3DElement elem = this.m_placeContainer;
			double duration = (double)(0.3);
			// Tween.from starts the place container at these values, with scale 3, and eases back
			// to its current state with Expo.easeOut over 0.3 s after the delay. immediateRender
			// is passed as false.
			object vars = _root.Object_fn.Object((string[])(new string[]{"autoAlpha", "delay", "scaleX", "scaleY", "ease", "immediateRender"}), (object[])(new object[]{1, 0.8 + extraDelay, 3, 3, new Func<double, double, double, double, double>(Expo.easeOut), false}));
			Tween.from(elem, (double)(duration), (object)(vars));
		}
		
		
		public override bool UpdateBounds()
		{
			if((object)(this.m_rewardContainer) != null)
			{
				// Centres the reward container horizontally, truncated to an int. For example, a
				// width of 400 and a container of 120 gives x = 140.
				this.m_rewardContainer.x = PSConverter.ToInt((width - this.m_rewardContainer.width) * 0.5);
			}
			return (bool)(base.UpdateBounds());
		}
		
		/// <summary>
		/// Static caches for the dynamic index-access sites, shared by all instances and created on
		/// first use.
		/// </summary>
		static class StatisticSetSite
		{
			static public PSSetIndex Site0;
		}
		static class StatisticGetSite
		{
			static public PSGetIndex Site0;
		}
	}
}
