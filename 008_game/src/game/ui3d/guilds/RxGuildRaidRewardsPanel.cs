/*
 * Shows the guild's raid rewards in a scrollable data grid and hides the leaderboard grid and its
 * column labels. Skin parts are captured as they are added. On stage entry the panel subscribes to
 * the guild manager's "onGuildRaidRewards" event and sends a rewards request. Both the
 * initialization hook and that event re-read the manager's reward list and call Refresh, which
 * rebuilds the grid and hides the column labels. Leaving the stage unsubscribes.
 */
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.core;

using engine.social;

using System;

namespace game.ui3d.guilds
{
	public class RxGuildRaidRewardsPanel : RxPanel
	{
		private _root.Vector<game.messages.guild.RxGuild_RaidRewardData> m_rewards;

		private RxDataGrid m_rewardGrid;
		private RxScrollBarBase m_scrollBar;
		private RxTextLabel m_rewardStatusLabel;

		private RxTextLabel m_rankLabel;
		private RxTextLabel m_playerNameLabel;
		private RxTextLabel m_rewardsLabel;
		private RxTextLabel m_scoreLabel;

		public RxGuildRaidRewardsPanel():base("guildpanel", "raidRewardsDialog", false, 0u)
		{
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);

			// Two skin part names feed the scroll bar and two feed the status label, so either
			// name works; if a skin has both, the later one added wins.
			if (name == "rewardGrid")
				this.m_rewardGrid = (element as RxDataGrid);
			else if (name == "rewardScrollBar")
				this.m_scrollBar = (element as RxScrollBarBase);
			else if (name == "scrollBar")
				this.m_scrollBar = (element as RxScrollBarBase);
			else if (name == "rewardStatusLabel")
				this.m_rewardStatusLabel = (element as RxTextLabel);
			else if (name == "statusLabel")
				this.m_rewardStatusLabel = (element as RxTextLabel);
			else if (name == "leaderboardGrid")
			{
				// The leaderboard grid is only hidden, never stored, so Refresh does not touch it.
				RxDataGrid dataGrid = (element as RxDataGrid);

				if (dataGrid != null)
					dataGrid.visible = false;
			}
			else if (name == "rankLabel")
			{
				this.m_rankLabel = (element as RxTextLabel);
				this.m_rankLabel.visible = false;
			}
			else if (name == "playerNameLabel")
			{
				this.m_playerNameLabel = (element as RxTextLabel);
				this.m_playerNameLabel.visible = false;
			}
			else if (name == "rewardsLabel")
			{
				this.m_rewardsLabel = (element as RxTextLabel);
				this.m_rewardsLabel.visible = false;
			}
			else if (name == "scoreLabel")
			{
				this.m_scoreLabel = (element as RxTextLabel);
				this.m_scoreLabel.visible = false;
			}
		}

		protected override void OnAddedToStageAndInitialized()
		{
			base.OnAddedToStageAndInitialized();

			this.m_rewards = RxGuildManager.instance.GetRaidRewards();

			// The scroll bar is attached only when both parts were found in the skin.
			if (this.m_scrollBar != null && this.m_rewardGrid != null)
				this.m_rewardGrid.SetScrollBarComponent(this.m_scrollBar, false);

			this.Refresh();
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();

			// Subscribing before sending the request means the server's reply reaches
			// OnRaidRewardsUpdate and triggers a refresh.
			RxGuildManager.instance.addEventListener("onGuildRaidRewards", new Action<RxGuildEvent>(this.OnRaidRewardsUpdate));

			game.messages.guild.RxGuild_RaidRewardsRequest request = new game.messages.guild.RxGuild_RaidRewardsRequest();

			game.network.RxTransactionServer.instance.SendMessage(request);
		}

		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();

			// Uses the same event name and handler as the subscription in OnAddedToStage.
			RxGuildManager.instance.removeEventListener("onGuildRaidRewards", new Action<RxGuildEvent>(this.OnRaidRewardsUpdate));
		}

		private void OnRaidRewardsUpdate(RxGuildEvent @event)
		{
			this.m_rewards = RxGuildManager.instance.GetRaidRewards();

			this.Refresh();
		}

		protected virtual void Refresh()
		{
			// The grid and status label update only after children exist. The status label shows
			// only for an empty list: zero rewards shows it, three hides it.
			if (this.m_childrenCreated)
			{
				if (this.m_rewardGrid != null)
				{
					this.m_rewardGrid.SetDataProvider(new RxArrayCollection(this.m_rewards));
					this.m_rewardGrid.RefreshCells();
				}

				if (this.m_rewardStatusLabel != null)
					this.m_rewardStatusLabel.visible = (this.m_rewards.length == 0);
			}

			// The column labels are hidden on every refresh, even before children are created.
			if (this.m_rankLabel != null)
				this.m_rankLabel.visible = false;

			if (this.m_playerNameLabel != null)
				this.m_playerNameLabel.visible = false;

			if (this.m_rewardsLabel != null)
				this.m_rewardsLabel.visible = false;

			if (this.m_scoreLabel != null)
				this.m_scoreLabel.visible = false;
		}
	}
}
