using _root;
using engine.social;
using engine.tween;
using engine.tween.easing;
using flash.events;
using game.battlepets;
using game.localization;
using game.messages.petraiding;
using game.messages.social;
using game.ui.data;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.events;
using game.ui3d.layouts;

namespace game.ui3d.social
{
	/// <summary>
	/// Inbox panel with one tab per item type, each tab backed by its own data grid sharing a
	/// single scroll bar and empty-state label.
	/// </summary>
	public class RxMessageCenter : RxPanel
	{
		/// <summary>
		/// Shared across instances and filled once; tab indexes into m_tabViews and the tab bar
		/// follow this order.
		/// </summary>
		private static Vector<string> s_tabList = default;
		private RxDataGrid m_tabBar = default;
		private RxDataGrid m_voucherGrid = default;
		private RxDataGrid m_resultsList = default;
		private RxScrollBarBase m_scrollBar = default;
		private RxTextLabel m_emptyLabel = default;

		/// <summary>
		/// List of views that correspond to the tabs. For 
		/// simplicity we would like each to be an RxDataGrid, 
		/// so only that type is supported.
		/// </summary>
		private Vector<RxDataGrid> m_tabViews = default;

		/// <summary>
		/// Temporary local store of battle pet raid results when
		/// opening the inbox directly lets the player know of 
		/// new results, so they can be displayed on the raid 
		/// results tab. Don't worry about starting with an empty
		/// array, this gets replaced with real data 
		/// before first display.
		/// </summary>
		private RxArrayCollection m_raidResults = default;

		public RxMessageCenter()
		      : base("inbox")
		{
			if (s_tabList == null)
			{
				s_tabList = new Vector<string>();
				s_tabList.push("friendRequest", "voucher", "petRaidResults");
			}

			// Sized to the tab count so skin part handlers can assign views by index.
			m_tabViews = new Vector<RxDataGrid>(s_tabList.length);
			transformCenter = "center";
			m_raidResults = new RxArrayCollection(null);
			Vector<RxPetRaiding_MatchData> raidResults = RxBattlePetsManager.instance.GetOfflineRaidResults();
			if (raidResults != null)
			{
				m_raidResults.SetSource(raidResults);
			}
			SetAnimationsEnabled(false);
		}

		protected override void RegisterSkinParts()
		{
			DefineSkinPart("titleField", true, (RxTextLabel element) =>
			{
				element.SetLocaleId("dialog_title_inbox");
			});

			DefineSkinPart("closeButton", true, (RxButton element) =>
			{
				element.SetCallback(Hide);
			});

			DefineSkinPart("tabBar", true, (RxDataGrid element) =>
				{
					m_tabBar = element;
					m_tabBar.SetSelectionMode(0);
					m_tabBar.addEventListener("RxSelectionChanged", new System.Action<RxUISelectionEvent>(OnTabSelected), false, 0, true);
					m_tabBar.addEventListener("childAdded", new System.Action<RxDataGridEvent>(OnTabAdded), false, 0, true);
					// Populate the tab bar with tab IDs. We assume the
					// cell renderer displays them correctly.
					m_tabBar.SetDataProvider(new RxArrayCollection(s_tabList));
					RxLinearLayout layout = m_tabBar.GetLayout() as RxLinearLayout;
					if (layout != null)
					{
						layout.SetItemSizes(-1, layout.itemHeight);
					}
				});

			DefineSkinPart("inboxList", true, (RxDataGrid element) =>
				{
					element.SetDataProvider(new RxArrayCollection(null));
					// The friend request view is not kept in a field; it is reached only through
					// m_tabViews.
					m_tabViews[s_tabList.indexOf("friendRequest")] = element;
				});

			DefineSkinPart("voucherList", true, (RxDataGrid element) =>
				{
					m_voucherGrid = element;
					m_voucherGrid.SetSelectedIndex(-1);
					m_voucherGrid.SetDataProvider(new RxArrayCollection(null));

					RxLinearLayout layout = m_voucherGrid.GetLayout() as RxLinearLayout;
					if (layout != null)
					{
						layout.SetItemSizes(layout.itemWidth, -1);
					}
					m_tabViews[s_tabList.indexOf("voucher")] = m_voucherGrid;
				});

			DefineSkinPart("raidResultsList", true, (RxDataGrid element) =>
				{
					m_resultsList = element;
					m_resultsList.SetDataProvider(new RxArrayCollection(null));

					RxLinearLayout layout = m_resultsList.GetLayout() as RxLinearLayout;
					if (layout != null)
					{
						layout.SetItemSizes(layout.itemWidth, -1);
					}
					m_tabViews[s_tabList.indexOf("petRaidResults")] = m_resultsList;
				});

			DefineSkinPart("scrollBar", true, (RxScrollBarBase element) =>
				{
					m_scrollBar = element;
				});

			DefineSkinPart("emptyLabel", true, (RxTextLabel element) =>
				{
					m_emptyLabel = element;
					m_emptyLabel.SetLocaleId(null);
				});
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);

			if (success)
			{
				// Ensure my measured dimensions are not yet known. This
				// is so that when this gets added to a layout container,
				// RxWindowContainer.UpdateModalBounds will be forced to
				// update the layout. Otherwise it won't position the
				// modal panel correctly (in the middle of the view),
				// since it has no mechanism for knowing there is a
				// pending update if the dimensions haven't changed)
				m_measuredWidth = double.NaN;
				m_measuredHeight = double.NaN;

				if (m_tabBar != null)
				{
					// Default selection should be voucher if there 
					// are any new notifications unread, else 
					// battle pet raid results if there are any (even 
					// if the notifications were read), else friends tab.
					if (RxInboxManager.instance.GetNumMessages("voucher") != 0)
					{
						m_tabBar.SetSelectedIndex(s_tabList.indexOf("voucher"));
					}
					else if (m_raidResults != null && m_raidResults.GetLength() > 0)
					{
						m_tabBar.SetSelectedIndex(s_tabList.indexOf("petRaidResults"));
					}
					else
					{
						m_tabBar.SetSelectedIndex(s_tabList.indexOf("friendRequest"));
					}
				}

				if (m_resultsList != null && m_raidResults != null)
				{
					m_resultsList.SetDataProvider(m_raidResults);
				}

				// ensure first tab is shown and populated,
				// as well as list 0, too
				UpdateListData();

				// register for inbox data change events from manager.
				RxInboxManager.instance.addEventListener("inboxUpdated", new System.Action<RxInboxManagerEvent>(OnInboxUpdated), false, 0, false);
				RxBattlePetsManager.instance.addEventListener("offlineRaidResultsReceived", new System.Action<RxBattlePetsEvent>(OnOfflineRaidResultsReceived), false, 0, false);
			}
		}

		private void OnTabAdded(RxDataGridEvent @event)
		{
			RxButton btn = @event.child as RxButton;
			if (btn != null)
			{
				// Sets up tabs to resize themselves to fit the
				// text of their labels. The horizontal padding values
				// subtract a bit extra from the natural padding values
				// in the symbol.
				btn.SetAutoSizeEnabled(true, false, true);
				btn.SetAutoLayoutLabel(true, false);
				btn.SetPadding(10, 10, 0, 0);
				// Since font size doesn't happen until after
				// this method is called, do not allow the
				// button to fit its text to its current size.
				// Assumes there is a max of two digits in the
				// button text.
				btn.GetTextLabel().SetSizeFontToFit(false);
			}
		}

		private void OnTabSelected(RxUISelectionEvent @event)
		{
			int newIndex = @event.newIndex;

			// Hide all views except the currently selected one.
			// Also connect the list to the shared scrollbar
			// when shown, disconnect when hidden, so that only
			// the displayed list will drive the scroll bar content.
			for (int i = 0; i < m_tabViews.length; i++)
			{
				RxDataGrid grid = m_tabViews[i];
				if (grid != null)
				{
					// Only the visible grid owns the scroll bar; two grids attached at once would
					// both drive its content.
					grid.SetScrollBarComponent(i == newIndex ? m_scrollBar : null);
					grid.visible = (i == newIndex);
				}
			}

			// make sure the data in the newly shown view is up to date
			UpdateListData();
		}

		protected virtual void UpdateListData(RxInboxManagerEvent @event = null)
		{
			// Skin parts, including m_tabBar, are not set before children are created.
			if (!m_childrenCreated)
				return;

			int selectedIndex = m_tabBar.GetSelectedIndex();
			if (selectedIndex == -1)
				return;

			RxArrayCollection dataProvider = default;

			string tabName = s_tabList[selectedIndex];
			RxDataGrid currentView = m_tabViews[selectedIndex];
			if (currentView != null)
			{
				dataProvider = currentView.GetDataProvider() as RxArrayCollection;
			}

			Vector<RxSocial_InboxItem> messages = RxInboxManager.instance.GetMessagesOfType(tabName);
			if (messages != null)
			{
				Vector<object> messagesAsObjects = Vector_fn.Vector<object>(messages);
				// If the event is non-null this data update was triggered
				// by an inbox manager update event, and we should update,
				// not replace, the data content, in order to preserve
				// tween animations, etc. already in progress (e.g. interrupting
				// a fading animation would cause it to pop)
				if (@event != null && dataProvider.GetLength() > 0)
				{
					dataProvider.UpdateSourceWithNewSource(messagesAsObjects, RxInboxManager.CompareInboxItem);
				}
				else if (currentView != null)
				{
					dataProvider.SetSource(messagesAsObjects);
				}
			}

			if (currentView != null)
			{
				currentView.RefreshCells();
			}

			// Viewing the raid results tab is what marks offline results as seen.
			if (tabName == "petRaidResults" && RxBattlePetsManager.instance.HasNewOfflineRaidResults())
			{
				RxBattlePetsManager.instance.MarkOfflineRaidResultsAsSeen();
			}

			if (m_emptyLabel != null)
			{
				// Counts the current view's data even when the manager returned no messages, so
				// the raid tab's preloaded results still count.
				if (dataProvider.GetLength() == 0)
				{
					m_emptyLabel.visible = true;
					if (tabName == "friendRequest")
					{
						m_emptyLabel.SetLocaleId("dialog_message_inbox_empty_friends");
					}
					else if (tabName == "voucher")
					{
						m_emptyLabel.SetLocaleId("dialog_message_inbox_empty_vouchers");
					}
					else if (tabName == "petRaidResults")
					{
						m_emptyLabel.SetLocaleId("dialog_message_inbox_empty_raid_results");
					}
				}
				else
				{
					m_emptyLabel.visible = false;
				}
			}
		}

		/// <summary>
		/// Responds to changes made to the manager's dataset.
		/// </summary>
		protected virtual void OnInboxUpdated(RxInboxManagerEvent @event)
		{
			if (stage != null)
			{
				// note that this doesn't handle the case where the center
				// isn't open, e.g. when processing battle results, so the
				// player wouldn't know their results are available unless
				// they close the window and reopen it.
				int selectedIndex = m_tabBar.GetSelectedIndex();
				if (selectedIndex == -1)
					return;

				string tabName = s_tabList[selectedIndex];
				// Only updates the list if the change concerns the tab on screen; the tab bar is
				// still refreshed so every tab's count is current.
				if (@event.itemType == tabName)
				{
					UpdateListData(@event);
				}

				m_tabBar.RefreshCells();
			}
		}

		protected virtual void OnOfflineRaidResultsReceived(RxBattlePetsEvent @event)
		{
			if (stage != null)
			{
				Vector<RxPetRaiding_MatchData> raidResults = RxBattlePetsManager.instance.GetOfflineRaidResults();
				if (raidResults != null)
				{
					// The collection is replaced in place, so the results grid, which shares this
					// same collection, sees the new data.
					m_raidResults.SetSource(raidResults);
				}

				// if this tab is currently shown, mark as read.
				// otherwise we want to mark as read only once.
				int selectedIndex = m_tabBar.GetSelectedIndex();
				if (selectedIndex == -1)
					return;

				string tabName = s_tabList[selectedIndex];
				if (tabName == "petRaidResults")
				{
					UpdateListData();
				}
			}
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			UpdateListData();

			if (m_childrenCreated)
			{
				RxInboxManager.instance.addEventListener("inboxUpdated", new System.Action<RxInboxManagerEvent>(OnInboxUpdated), false, 0, false);
				RxBattlePetsManager.instance.addEventListener("offlineRaidResultsReceived", new System.Action<RxBattlePetsEvent>(OnOfflineRaidResultsReceived), false, 0, false);
			}

			RxLocalizationManager.AddLocaleChangeCallback(this, OnLocaleChanged);
		}

		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();

			// A new delegate for the same method compares equal, so this removes the listener
			// added in OnChildrenCreated.
			RxInboxManager.instance.removeEventListener("inboxUpdated", new System.Action<RxInboxManagerEvent>(OnInboxUpdated), false);
			RxBattlePetsManager.instance.removeEventListener("offlineRaidResultsReceived", new System.Action<RxBattlePetsEvent>(OnOfflineRaidResultsReceived), false);

			RxLocalizationManager.RemoveLocaleChangeCallback(this, OnLocaleChanged);
		}

		private void OnLocaleChanged(Event @event)
		{
			// Only voucher cells hold locale-dependent text that needs a refresh here.
			if (m_voucherGrid != null)
			{
				m_voucherGrid.RefreshCells();
			}
		}

		protected override void RunShowAnimation()
		{
			if (!m_childrenCreated)
				return;

			// Starts at 70% scale and transparent, then grows to full size with an overshooting
			// ease over 0.4s.
			alpha = 0;
			scaleX = 0.7;
			scaleY = 0.7;

			Tween.to(this, 0.4, new { autoAlpha = 1, scaleX = 1, scaleY = 1, ease = new System.Func<double, double, double, double, double, double>(Back.easeOut), onComplete = new System.Action(OnShowAnimationComplete) });
		}

		protected override void RunHideAnimation()
		{
			Tween.to(this, 0.4, new { scaleX = 0.6, scaleY = 0.6, alpha = 0, ease = new System.Func<double, double, double, double, double, double>(Back.easeIn), onComplete = new System.Action(OnHideAnimationComplete) });
		}

		protected override void OnEnvironmentClick()
		{
			Hide();
		}
	}
}
