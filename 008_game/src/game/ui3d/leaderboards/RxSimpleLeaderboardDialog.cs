/*
 * Shows a player leaderboard in a data grid, fed from the guild leaderboard manager.
 * SetLeaderboardId, or initialization on stage, sends a top-players request. When the guild
 * manager raises playerLeaderboardUpdate while the dialog is on stage, OnLeaderboardDataUpdate
 * pulls the stored leaderboard, swaps it into the grid and pushes the leaderboard and reward ids
 * into each visible row renderer. Renderers the grid adds later get the same settings through the
 * childAdded handler.
 */
using System;
using flash.events;
using game.actor;
using game.asset;
using game.messages.guild;
using game.ui.data;
using engine.social;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;
using PlayScript;
using _root;


namespace game.ui3d.leaderboards
{
	public class RxSimpleLeaderboardDialog : RxPanel
	{
		public RxSimpleLeaderboardDialog() : base((string)("guildpanel"), (string)("simpleLeaderboardDialog"), false, (uint)0U)
		{
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// The base class sees every part first; the four header labels are then forced
			// visible.
			base.OnSkinPartAdded((string)(name), (RxUI3DElement)(element));
			if (name == "leaderboardGrid")
			{
				this.m_leaderboardGrid = element as RxDataGrid;
			}
			else if (name == "scrollBar")
			{
				this.m_scrollBar = element as RxScrollBarBase;
			}
			else if (name == "statusLabel")
			{
				this.m_rewardStatusLabel = element as RxTextLabel;
			}
			else if (name == "rankLabel")
			{
				this.m_rankLabel = element as RxTextLabel;
				this.m_rankLabel.visible = true;
			}
			else if (name == "playerNameLabel")
			{
				this.m_playerNameLabel = element as RxTextLabel;
				this.m_playerNameLabel.visible = true;
			}
			else if (name == "rewardsLabel")
			{
				this.m_rewardsLabel = element as RxTextLabel;
				this.m_rewardsLabel.visible = true;
			}
			else if (name == "scoreLabel")
			{
				this.m_scoreLabel = element as RxTextLabel;
				this.m_scoreLabel.visible = true;
			}
		}
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			// The listener exists only while the dialog is on stage, so updates raised off stage
			// are not applied.
			RxGuildManager.instance.addEventListener((string)("playerLeaderboardUpdate"), (Delegate)(new Action<Event>(this.OnLeaderboardDataUpdate)), false, 0, false);
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RxGuildManager.instance.removeEventListener((string)("playerLeaderboardUpdate"), (Delegate)(new Action<Event>(this.OnLeaderboardDataUpdate)), false);
		}
		
		protected override void OnAddedToStageAndInitialized()
		{
			base.OnAddedToStageAndInitialized();
			if (this.m_leaderboardGrid != null)
			{
				// Renderers the grid adds after this point are configured by
				// OnLeaderboardRendererAdded, while those already visible are handled in
				// OnLeaderboardDataUpdate.
				this.m_leaderboardGrid.addEventListener((string)("childAdded"), (Delegate)(new Action<RxDataGridEvent>(this.OnLeaderboardRendererAdded)), false, 0, true);
				if (this.m_scrollBar != null)
				{
					this.m_leaderboardGrid.SetScrollBarComponent((RxScrollBarBase)(this.m_scrollBar), false);
				}
			}
			if (this.m_titleBarField != null)
			{
				this.m_titleBarField.SetLocaleId("guild_raid_leaderboard_title", null, false);
			}
			// Requests data for any id set before the dialog reached the stage; nothing is sent
			// while the id is null.
			this.ReloadLeaderboardData();
		}
		
		public virtual void SetLeaderboardId(string leaderboardId, string rewardsId = null)
		{
			this.m_leaderboardId = leaderboardId;
			this.m_leaderboardRewardId = rewardsId;
			// When no rewards id is given, rewards are looked up under the leaderboard id itself,
			// e.g. SetLeaderboardId("a") uses "a" for both.
			if (this.m_leaderboardRewardId == null)
			{
				this.m_leaderboardRewardId = this.m_leaderboardId;
			}
			this.ReloadLeaderboardData();
		}
		
		protected virtual void ReloadLeaderboardData()
		{
			if (this.m_leaderboardId != null)
			{
				RxGuildLeaderboardManager.instance.RequestTopPlayers((uint)0U, (string)this.m_leaderboardId, (bool)true);
			}
		}
		
		public virtual void OnLeaderboardDataUpdate(Event @event = null)
		{
			// Updates that arrive before children are created are ignored.
			if (this.m_childrenCreated)
			{
				if (this.m_leaderboardGrid != null)
				{
					this.m_leaderboardData = RxGuildLeaderboardManager.instance.GetLeaderboard((string)this.m_leaderboardId, (bool)true);
					RxArrayCollection rac = new RxArrayCollection(null);
					rac.SetSource(this.m_leaderboardData, true);
					this.m_leaderboardGrid.SetDataProvider(rac, null, null);
					// Renderers that are already shown are set up here rather than through
					// childAdded, and then RefreshCells(-1) redraws the cells.
					foreach (int visibleRendererIndex in this.m_leaderboardGrid.GetVisibleRenderers())
					{
						RxPlayerListRenderer visibleRenderer = this.m_leaderboardGrid.GetCellForIndex((int)visibleRendererIndex) as RxPlayerListRenderer;
						if (visibleRenderer != null)
						{
							visibleRenderer.SetLeaderboardRewardId((string)this.m_leaderboardRewardId);
							visibleRenderer.SetIsGuild((bool)false);
						}
					}
					this.m_leaderboardGrid.RefreshCells((int)-1);
				}
				if (this.m_rewardStatusLabel != null)
				{
					// The status label shows only for a loaded but empty leaderboard; a null
					// result hides it.
					this.m_rewardStatusLabel.visible = this.m_leaderboardData != null && this.m_leaderboardData.length == 0;
				}
			}
		}
		
		private void OnLeaderboardRendererAdded(RxDataGridEvent @event)
		{
			RxPlayerListRenderer leaderboardRenderer = @event.child as RxPlayerListRenderer;
			if (leaderboardRenderer != null)
			{
				leaderboardRenderer.SetLeaderboardId((string)this.m_leaderboardId);
				leaderboardRenderer.SetLeaderboardRewardId((string)this.m_leaderboardRewardId);
				leaderboardRenderer.SetIsGuild((bool)false);
				// The renderer's current data is set again so it redraws with the ids and guild
				// flag just applied.
				leaderboardRenderer.SetData((object)leaderboardRenderer.GetData());
			}
		}
		
		// :RxSimpleLeaderboardDialog
		private string m_leaderboardId;
		private string m_leaderboardRewardId;
		private Vector<RxGuild_LeaderboardRecord> m_leaderboardData;
		private RxDataGrid m_leaderboardGrid;
		private RxScrollBarBase m_scrollBar;
		private RxTextLabel m_rewardStatusLabel;
		private RxTextLabel m_rankLabel;
		private RxTextLabel m_playerNameLabel;
		private RxTextLabel m_rewardsLabel;
		private RxTextLabel m_scoreLabel;
	}
	
}
