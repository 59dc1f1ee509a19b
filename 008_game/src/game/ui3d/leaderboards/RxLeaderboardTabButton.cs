/*
 * A tab button with four indicator parts that stay hidden until a caller switches them on; the
 * reward icon also shows a count of participated leaderboards. While the reward icon is visible,
 * the button listens to the special events manager for participatedLeaderboardsUpdate and
 * refreshes the count. Hiding the icon or leaving the stage removes that listener.
 */
using System;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui.data;
using game.specialevents;
using game.mission;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;


namespace game.ui3d.leaderboards
{
	public class RxLeaderboardTabButton : RxButton
	{
		public RxUI3DElement m_flagIcon;
		public RxUI3DElement m_leaderboardIcon;
		public RxUI3DElement m_rewardIcon;
		public RxUI3DElement m_counterContainer;
		public RxTextLabel m_counterLabel;
		
		public RxLeaderboardTabButton() : base((string)null, null, (bool)false, (uint)0U)
		{
		}
		
		protected override void RegisterSkinParts()
		{
			base.RegisterSkinParts();
			// Each indicator part starts hidden when it is attached; the counter label keeps its
			// skin visibility, since its container controls whether it shows.
			DefineSkinPart((string)("flagIcon"), true, (Action<RxUI3DElement>)((RxUI3DElement element) => {
				this.m_flagIcon = element;
				this.m_flagIcon.visible = false;
				return;
			}));
			DefineSkinPart((string)("leaderboardIcon"), true, (Action<RxUI3DElement>)((RxUI3DElement element) => {
				this.m_leaderboardIcon = element;
				this.m_leaderboardIcon.visible = false;
				return;
			}));
			DefineSkinPart((string)("rewardIcon"), true, (Action<RxUI3DElement>)((RxUI3DElement element) => {
				this.m_rewardIcon = element;
				this.m_rewardIcon.visible = false;
				return;
			}));
			DefineSkinPart((string)("counterContainer"), true, (Action<RxUI3DElement>)((RxUI3DElement element) => {
				this.m_counterContainer = element;
				this.m_counterContainer.visible = false;
				return;
			}));
			DefineSkinPart((string)("counterLabel"), true, (Action<RxTextLabel>)((RxTextLabel element) => {
				this.m_counterLabel = element;
				return;
			}));
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RxSpecialEventsManager.instance.removeEventListener((string)("participatedLeaderboardsUpdate"), (Delegate)(new Action<RxMissionEvent>(this.UpdateCounter)), false);
		}
		
		private void UpdateCounter(RxMissionEvent @event = null)
		{
			// The count is refreshed only while the reward icon shows. A null list counts as 0,
			// and the container appears only for a count above 0, e.g. two leaderboards show "2".
			if (this.m_rewardIcon.visible)
			{
				int counter = (int)PSConverter.ToInt((object)(RxSpecialEventsManager.instance.GetParticipatingLeaderboards() == null ? (object)0 : (object)RxSpecialEventsManager.instance.GetParticipatingLeaderboards().length));
				this.m_counterLabel.text = @int.toString((int)(counter));
				this.m_counterContainer.visible = counter > 0;
			}
		}
		
		public virtual void SetFlagIconVisibility(bool visible)
		{
			this.m_flagIcon.visible = visible;
		}
		
		public virtual void SetLeaderboardIconVisibility(bool visible)
		{
			this.m_leaderboardIcon.visible = visible;
		}
		
		public virtual void SetRewardIconVisibility(bool visible)
		{
			this.m_rewardIcon.visible = visible;
			if (visible)
			{
				// The count is set right away so that it is correct before the first update event
				// arrives.
				this.UpdateCounter(null);
				RxSpecialEventsManager.instance.addEventListener((string)("participatedLeaderboardsUpdate"), (Delegate)(new Action<RxMissionEvent>(this.UpdateCounter)), false, 0, false);
			}
			else
			{
				RxSpecialEventsManager.instance.removeEventListener((string)("participatedLeaderboardsUpdate"), (Delegate)(new Action<RxMissionEvent>(this.UpdateCounter)), false);
			}
		}
	}
	
}
