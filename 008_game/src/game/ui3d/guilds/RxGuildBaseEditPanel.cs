/*
 * Base dialog for editing a guild's emblem, motto and message of the day from the "guildpanel"
 * XFL. OnSkinPartAdded binds each named skin part as it is created: text limits and change
 * callbacks for the inputs, an icon grid filled from the guild manager's icon list, and left and
 * right buttons that page the grid and update the "n/total" label. OnChildrenCreated then sets the
 * first page label and the motto hover highlight. Subclasses fill in the empty hooks and use the
 * icon index translation helpers.
 */
using System;
using flash.events;
using flash.utils;
using flash.display;
using flash.filters;
using flash.geom;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.guild;
using game.ui3d.guilds;
using game.ui3d.graphics;
using game.ui3d.graphics.utils;
using engine.core;
using engine.graphics;
using engine.math;
using engine.social;
using game.ui3d.layouts;

using PlayScript;
namespace game.ui3d.guilds
{
	public class RxGuildBaseEditPanel : RxDialog
	{
		
		protected RxBitmap m_guildIcon;
		protected RxTextLabel m_mottoInput;
		protected RxTextLabel m_motdInput;
		private RxBitmap m_mottoOver;
		protected RxDataGrid m_iconGrid;
		protected RxButton m_scrollLeft;
		protected RxButton m_scrollRight;
		protected RxTextLabel m_scrollIndex;
		/// <summary>
		/// The back key is enabled right after building from XFL, so the dialog responds to it from
		/// the start.
		/// </summary>
		public RxGuildBaseEditPanel(string symbolName) : base(null, null, false, 0)
		{
			CreateFromXFL("guildpanel", symbolName);
			SetBackKeyEnabled(true);
		}
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			// currentPage is captured by both button closures, so the left and right callbacks
			// share one variable rather than each keeping its own.
			int currentPage = 0;
			RxTextInput rxTextInput;
			if (name == "mottoInput")
			{
				m_mottoInput = element as RxTextLabel;
				// The motto part may be a plain label; input limits and the change callback apply
				// only when it is an RxTextInput.
				rxTextInput = element as RxTextInput;
				if (rxTextInput != null)
				{
					rxTextInput.endFocusOnEnter = true;
					// Motto input is capped at 50 characters and ends focus on Enter. The
					// message-of-the-day input below allows 150 and keeps the default Enter
					// behavior.
					rxTextInput.maxChars = 50;
					rxTextInput.SetTextChangedCallback(new Action(this.OnMottoChanged));
				}
			}
			else
			{
				if (name == "mottoOver")
				{
					m_mottoOver = element as RxBitmap;
					// The hover overlay starts hidden; the roll-over and roll-out handlers toggle
					// it.
					m_mottoOver.visible = false;
				}
				else
				{
					if (name == "motdInput")
					{
						m_motdInput = element as RxTextLabel;
						rxTextInput = element as RxTextInput;
						if (rxTextInput != null)
						{
							rxTextInput.maxChars = 150;
							rxTextInput.SetTextChangedCallback(new Action(this.OnMotdChanged));
						}
					}
					else
					{
						if (name == "iconGrid")
						{
							m_iconGrid = element as RxDataGrid;
							// The grid gets one entry per non-null icon and selects index 0, which
							// TranslateIconToGridIdx also uses as its fallback.
							m_iconGrid.SetDataProvider(new RxArrayCollection(BuildIconList()));
							m_iconGrid.SetSelectedIndex(0, true);
							m_iconGrid.SetClippingEnabled(true);
						}
						else
						{
							if (name == "buttonLeft")
							{
								m_scrollLeft = element as RxButton;
								// Hidden at start because paging begins on the first page.
								m_scrollLeft.visible = false;
								m_scrollLeft.SetCallback(new Action(delegate()
								{
									if (m_scrollIndex != null && m_iconGrid != null && m_iconGrid.GetLayout() != null)
									{
										// The arithmetic treats layout.currentPage as zero-based
										// and computes the label before scrolling. On three pages
										// at zero-based page 1 ("2/3"), max(1, 1) = 1 gives "1/3",
										// hides left and shows right.
										currentPage = (int)(_root.Math.max(1, m_iconGrid.GetLayout().currentPage));
										m_scrollIndex.text = currentPage + "/" + m_iconGrid.GetLayout().totalPages;
										m_iconGrid.ScrollToPreviousPage(0.25);
										m_scrollLeft.visible = currentPage > 1;
										m_scrollRight.visible = currentPage < m_iconGrid.GetLayout().totalPages;
									}
									return;
								}));
							}
							else
							{
								if (name == "buttonRight")
								{
									m_scrollRight = element as RxButton;
									m_scrollRight.FlipIconImage(true);
									m_scrollRight.SetCallback(new Action(delegate()
									{
										if (m_scrollIndex != null && m_iconGrid != null && m_iconGrid.GetLayout() != null)
										{
											// This is the mirror of the left case: from zero-based
											// page 1 of 3, min(3, 1 + 2) = 3 gives "3/3" and hides
											// the right button. The min keeps the label from
											// passing the last page.
											currentPage = (int)(_root.Math.min(m_iconGrid.GetLayout().totalPages, m_iconGrid.GetLayout().currentPage + 2));
											m_scrollIndex.text = currentPage + "/" + m_iconGrid.GetLayout().totalPages;
											m_iconGrid.ScrollToNextPage(0.25);
											m_scrollLeft.visible = currentPage > 1;
											m_scrollRight.visible = currentPage < m_iconGrid.GetLayout().totalPages;
										}
										return;
									}));
								}
								else
								{
									if (name == "index")
									{
										m_scrollIndex = element as RxTextLabel;
									}
									else
									{
										if (name == "guildEmblem")
										{
											m_guildIcon = element as RxBitmap;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				if (m_iconGrid != null && m_scrollIndex != null)
				{
					// Adding one to the zero-based current page gives the 1-based label; on a
					// fresh grid with pages this reads "1/total".
					int currentPage = (int)(_root.Math.min(m_iconGrid.GetLayout().totalPages, m_iconGrid.GetLayout().currentPage + 1));
					m_scrollIndex.text = currentPage + "/" + m_iconGrid.GetLayout().totalPages;
				}
				if (m_mottoInput != null && m_mottoOver != null)
				{
					// Roll listeners are attached only when both the input and its overlay exist,
					// so the handlers never act on a missing part.
					m_mottoInput.addEventListener("rollOver", new Action<RxMouseEvent>(this.OnMottoRollOver), false, 0, true);
					m_mottoInput.addEventListener("rollOut", new Action<RxMouseEvent>(this.OnMottoRollOut), false, 0, true);
				}
			}
		}
		protected virtual void OnMottoRollOver(RxMouseEvent @event)
		{
			if (m_mottoOver != null)
			{
				m_mottoOver.visible = true;
			}
		}
		protected virtual void OnMottoRollOut(RxMouseEvent @event)
		{
			if (m_mottoOver != null)
			{
				m_mottoOver.visible = false;
			}
		}
		/// <summary>
		/// Grid positions are one less than the manager's list indices. List index 1 maps to grid
		/// 0, and anything that lands below zero falls back to 0.
		/// </summary>
		protected virtual int TranslateIconToGridIdx(string icon)
		{
			var guildIconMap = RxGuildManager.instance.GetIconList();
			int idx = (int)RxGuildManager.instance.TranslateIconToListIdx(icon) - 1;
			if (idx < 0)
			{
				idx = 0;
			}
			return idx;
		}
		/// <summary>
		/// This is the inverse of TranslateIconToGridIdx: grid 0 becomes list index 1 before the
		/// lookup.
		/// </summary>
		protected virtual string TranslateGridIdxToIcon(int idx)
		{
			idx++;
			return RxGuildManager.instance.TranslateListIdxToIcon(idx);
		}
		/// <summary>
		/// Shows a modal alert with only the accept button visible. It closes itself on click and
		/// takes Enter as that button.
		/// </summary>
		protected virtual void ShowErrorDialog(string failStringId)
		{
			RxAlert alert = new RxAlert();
			alert.SetTitleId("dialog_guild_error_title");
			alert.SetMessageId(failStringId);
			alert.SetAutoHandleEnterKey();
			alert.ConfigureButtonVisiblity(true, false, false, false);
			alert.SetDefaultButton(0);
			alert.SetAcceptButtonLabel("button_label_okay");
			alert.SetAutoCloseOnButtonClick(true);
			alert.ShowModal();
		}
		public virtual void OnError(RxGuildErrorEvent e)
		{
			ShowErrorDialog(e.GetMessageId());
		}
		/// <summary>
		/// The grid items are objects with a single "icon" key holding the URL built with the "jxr"
		/// argument, in the order the manager lists them. Null icons are skipped.
		/// </summary>
		private _root.Array BuildIconList()
		{
			_root.Array collection = new _root.Array();
			string icon;
			{
				var iconIterator = _root.Vector<string>.GetValueEnumerator(RxGuildManager.instance.GetIconList());
				while (iconIterator.MoveNext())
				{
					icon = iconIterator.Current;
					if (icon != null)
					{
						collection.push(_root.Object_fn.Object(new string[] { "icon" }, new object[] { RxGuildManager.instance.BuildGuildIconUrl(icon, "jxr") }));
					}
				}
			}
			return collection;
		}
		/// <summary>
		/// These are empty hooks for subclasses: the change callbacks wired above land here, and
		/// UpdateData and OnGuildUpdate do nothing in this base.
		/// </summary>
		protected virtual void OnMottoChanged()
		{
		}
		protected virtual void OnMotdChanged()
		{
		}
		public virtual void UpdateData(RxGuildData data, bool isForce)
		{
		}
		public virtual void OnGuildUpdate()
		{
		}
	}
}
