/*
 * Shows a guild leaderboard in a centered dialog, for either the current or the previous week. The
 * constructor stores the week flag and leaderboard id and then builds the panel from an XFL
 * layout. As each named skin part arrives, OnSkinPartAdded looks it up in the shared s_elements
 * table, which stores it in a field. Once all children exist, OnChildrenCreated subscribes
 * RefreshGrid to the manager's update event and to the grid's bounds event, then SetupElements
 * localizes the labels and wires the scroll bar and close button. Show and ShowModal both refresh
 * from cached records and request the first page again.
 */
using engine.core;
using engine.localization;
using engine.social;
using game.messages.guild;
using game.ui.controls;
using game.ui.core;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;
using game.ui3d.layouts;
using flash.events;
using flash.display;
using System;
using flash.errors;
using flash.filters;
using flash.utils;
using _root;

namespace game.ui3d.guilds
{
	public class RxGuildLeaderboardDialog : RxPanel
	{
		
		
		/// <summary>
		/// Static table shared by all instances that maps a skin part name to a delegate storing
		/// that part in the matching field of the given panel.
		/// </summary>
		private static readonly dynamic s_elements;
		
		
		private RxTextLabel m_title;
		
		
		private RxTextLabel m_congrats;
		
		
		private RxDataGrid m_grid;
		
		
		private RxTextLabel m_rankHeader;
		
		
		private RxTextLabel m_nameHeader;
		
		
		private RxTextLabel m_scoreHeader;
		
		
		private RxGridHeaderButton m_selectedHeader;
		
		
		private bool m_isDescending;
		
		
		private RxArrayCollection m_guildData;
		
		
		private RxScrollBarBase m_scrollBar;
		
		
		private bool m_isLastWeek;
		
		
		private string m_leaderboardId;
		
		
		private Delegate m_closeCallback;
		
		
		public RxGuildLeaderboardDialog(bool isLastWeek, string leaderboardId) : base(null, null, false, 0u)
		{
			// Must be set before SetLeaderboardId, because the request made there passes the
			// inverse of this flag.
			this.m_isLastWeek = isLastWeek;
			// The field starts null, so any non-null id triggers a first-page request here, and a
			// null id does not.
			this.SetLeaderboardId(leaderboardId);
			this.CreateFromXFL("guildpanel", "panels/Top100LastWeek", false, 0, true);
			this.transformCenter = "center";
		}
		
		
		static RxGuildLeaderboardDialog()
		{
			RxGuildLeaderboardDialog.s_elements = _root.Object_fn.Object();
			(RxGuildLeaderboardDialog.s_elements)["title"] = new Action<RxGuildLeaderboardDialog, RxUI3DElement>(delegate (RxGuildLeaderboardDialog panel, RxUI3DElement elem)
			{
				panel.m_title = elem as RxTextLabel;
			});
			(RxGuildLeaderboardDialog.s_elements)["closeButton"] = new Action<RxGuildLeaderboardDialog, RxUI3DElement>(delegate (RxGuildLeaderboardDialog panel, RxUI3DElement elem)
			{
				panel.m_closeButton = elem as RxButton;
			});
			(RxGuildLeaderboardDialog.s_elements)["congratulationsLabel"] = new Action<RxGuildLeaderboardDialog, RxUI3DElement>(delegate (RxGuildLeaderboardDialog panel, RxUI3DElement elem)
			{
				panel.m_congrats = elem as RxTextLabel;
			});
			(RxGuildLeaderboardDialog.s_elements)["grid"] = new Action<RxGuildLeaderboardDialog, RxUI3DElement>(delegate (RxGuildLeaderboardDialog panel, RxUI3DElement elem)
			{
				panel.m_grid = elem as RxDataGrid;
			});
			(RxGuildLeaderboardDialog.s_elements)["columnBg1"] = new Action<RxGuildLeaderboardDialog, RxUI3DElement>(delegate (RxGuildLeaderboardDialog panel, RxUI3DElement elem)
			{
				panel.m_rankHeader = elem as RxTextLabel;
			});
			(RxGuildLeaderboardDialog.s_elements)["columnBg2"] = new Action<RxGuildLeaderboardDialog, RxUI3DElement>(delegate (RxGuildLeaderboardDialog panel, RxUI3DElement elem)
			{
				panel.m_nameHeader = elem as RxTextLabel;
			});
			(RxGuildLeaderboardDialog.s_elements)["columnBg4"] = new Action<RxGuildLeaderboardDialog, RxUI3DElement>(delegate (RxGuildLeaderboardDialog panel, RxUI3DElement elem)
			{
				panel.m_scoreHeader = elem as RxTextLabel;
			});
		}
		
		
		private void SetupElements()
		{
			// RefreshGrid fills this collection and hands it to the grid as its data provider.
			this.m_guildData = new RxArrayCollection(null);
			// Only the previous-week view shows the congratulations label; the current view hides
			// it and clears its text.
			if (this.m_isLastWeek)
			{
				this.m_title.SetLocaleId("guild_leaderboard_last_week_dialog_title", null, false);
				this.m_congrats.visible = true;
				this.m_congrats.SetLocaleId("guild_leaderboard_dialog_grats", null, false);
			}
			else
			{
				this.m_title.SetLocaleId("guild_leaderboard_dialog_title", null, false);
				this.m_congrats.visible = false;
				this.m_congrats.text = string.Empty;
			}
			this.SetupHeader(this.m_rankHeader, "guild_label_rank");
			this.SetupHeader(this.m_nameHeader, "guild_label_guild_name");
			this.SetupHeader(this.m_scoreHeader, "guild_label_score");
			bool hasGrid = this.m_grid != null;
			if (hasGrid)
			{
				this.CreateScrollBar(this.m_grid);
				// Weak listener, so every row renderer the grid creates is tagged with this
				// dialog's id and week flag.
				this.m_grid.addEventListener("childAdded", new Action<RxDataGridEvent>(this.OnGuildAdded), false, 0, true);
			}
			bool hasCloseButton = this.m_closeButton != null;
			if (hasCloseButton)
			{
				this.m_closeButton.SetCallback(delegate ()
				{
					// The dialog hides first; the optional external callback then runs with no
					// arguments.
					this.Hide(true);
					bool hasCloseCallback = this.m_closeCallback != null;
					if (hasCloseCallback)
					{
						this.m_closeCallback.DynamicInvoke();
					}
				}, null);
			}
		}
		
		
		private void OnGuildAdded(RxDataGridEvent @event)
		{
			RxGuildListRenderer rxGuildListRenderer = @event.child as RxGuildListRenderer;
			bool isGuildRenderer = rxGuildListRenderer != null;
			if (isGuildRenderer)
			{
				rxGuildListRenderer.SetLeaderboardId(this.m_leaderboardId);
				rxGuildListRenderer.SetDisplayPreviousWeek(this.m_isLastWeek);
			}
		}
		
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			// Names not in s_elements are ignored, so extra parts in the layout do nothing here.
			bool isKnownElement = PlayScript.Dynamic.hasOwnProperty(RxGuildLeaderboardDialog.s_elements, name);
			if (isKnownElement)
			{
				RxGuildLeaderboardDialog.s_elements[name](this, element);
			}
		}
		
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			// Nothing is subscribed or set up when child creation fails.
			if (success)
			{
				// The update event is chosen by the week flag, so each dialog refreshes only for
				// its own week's data.
				RxGuildManager.instance.addEventListener((!this.m_isLastWeek) ? "leaderboardUpdate" : "previousLeaderboardUpdate", new Func<Event, int>(this.RefreshGrid), false, 0, false);
				// A bounds change re-runs RefreshGrid, which realigns the scroll bar with the
				// grid's new right edge.
				this.m_grid.addEventListener("RxBoundsUpdate", new Func<Event, int>(this.RefreshGrid), false, 0, true);
				this.SetupElements();
			}
		}
		
		
		public override void Show(bool animate = true, int targetLayer = -1, bool checkForEnvironmentClicks = false, int childIndex = -1)
		{
			base.Show(animate, targetLayer, checkForEnvironmentClicks, childIndex);
			this.OnShow();
		}
		
		
		public override void ShowModal(bool animate = true, bool topLayer = false, int childIndex = -1, bool dismissOnMouseShieldClick = false)
		{
			base.ShowModal(animate, topLayer, childIndex, dismissOnMouseShieldClick);
			this.OnShow();
		}
		
		
		private void OnShow()
		{
			// Shows whatever the manager has already cached; when the request below completes, the
			// update event calls RefreshGrid again.
			this.RefreshGrid(null);
			RxGuildLeaderboardManager.instance.RequestTopGuilds(0u, this.m_leaderboardId, !this.m_isLastWeek);
		}
		
		
		private void SetupHeader(RxTextLabel header, string labelId)
		{
			bool hasLabelAndHeader = labelId != null && header != null;
			if (hasLabelAndHeader)
			{
				header.SetLocaleId(labelId, null, false);
			}
		}
		
		
		public virtual void SetLeaderboardId(string leaderboardId)
		{
			bool isNewId = this.m_leaderboardId != leaderboardId;
			if (isNewId)
			{
				this.m_leaderboardId = leaderboardId;
				RxGuildLeaderboardManager.instance.RequestTopGuilds(0u, this.m_leaderboardId, !this.m_isLastWeek);
			}
		}
		
		
		protected virtual int RefreshGrid(Event @event = null)
		{
			bool hasGrid = this.m_grid != null;
			if (hasGrid)
			{
				// Saved before the data provider is replaced and restored afterwards, so a refresh
				// keeps the user's place in the list.
				double scrollPosition = this.m_grid.scrollPosition;
				Vector<RxGuild_LeaderboardRecord> records = RxGuildLeaderboardManager.instance.GetLeaderboard(this.m_leaderboardId, true);
				bool hasRecords = records != null;
				if (hasRecords)
				{
					this.m_guildData.SetSource(records, true);
					this.m_grid.SetDataProvider(this.m_guildData, null, null);
					bool hasScrollBar = this.m_scrollBar != null;
					if (hasScrollBar)
					{
						this.m_scrollBar.x = this.m_grid.right;
					}
					this.m_grid.scrollPosition = scrollPosition;
					// Returns the number of rows shown, for example 100 for a full list, or 0 when
					// there is no grid or no cached records.
					return (int)records.length;
				}
			}
			return 0;
		}
		
		
		protected override void PositionDialog()
		{
			Stage stage = RxStage.stage;
			// Truncated to whole pixels: a stage width of 1023 gives 511.5, stored as 511. The
			// constructor's center transform then centers the panel on that point.
			this.x = (double)((int)(RxUI.stageWidth * 0.5));
			this.y = (double)((int)(RxUI.stageHeight * 0.5));
		}
		
		
		private void CreateScrollBar(RxDataGrid dataGrid)
		{
			bool hasGrid = dataGrid != null;
			if (hasGrid)
			{
				RxVerticalGridLayout rxVerticalGridLayout = dataGrid.GetLayout() as RxVerticalGridLayout;
				int rowHeight = rxVerticalGridLayout.GetRowHeight();
				// Phones get no separate scroll bar; m_scrollBar stays null, and that null is what
				// is passed to the grid below.
				bool usesScrollBar = !RxTarget.IsPhone();
				if (usesScrollBar)
				{
					this.m_scrollBar = new RxScrollBarBase(null, null, true);
					this.m_scrollBar.x = dataGrid.right;
					this.m_scrollBar.y = dataGrid.y;
					// The bar sits just right of the grid, top-aligned, and spans the layout's
					// visible height.
					this.m_scrollBar.height = rxVerticalGridLayout.visibleHeight;
					this.addChild(this.m_scrollBar);
				}
				dataGrid.SetScrollBarComponent(this.m_scrollBar, false);
			}
		}
		
		
		public virtual void SetCloseCallback(Delegate callback)
		{
			// Replaces any earlier callback; it runs after the close button hides the dialog.
			this.m_closeCallback = callback;
		}
	}
}
