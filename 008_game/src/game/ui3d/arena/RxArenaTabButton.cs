using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.arena
{
	/// <summary>
	/// A tab button of the arena screen. Its skin carries one icon per tab (home, milestones and
	/// rewards), each hidden until the tab that uses it shows it.
	/// </summary>
	public class RxArenaTabButton : RxButton
	{
		protected RxUI3DElement m_arenaIcon;
		protected RxUI3DElement m_milestoneIcon;
		protected RxUI3DElement m_rewardsIcon;

		private bool m_showArenaIcon;
		private bool m_showMilestoneIcon;
		private bool m_showRewardsIcon;

		public RxArenaTabButton(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (name == "arenaIcon")
			{
				m_arenaIcon = element;
				m_arenaIcon.visible = m_showArenaIcon;
			}
			else if (name == "milestoneIcon")
			{
				m_milestoneIcon = element;
				m_milestoneIcon.visible = m_showMilestoneIcon;
			}
			else if (name == "rewardsIcon")
			{
				m_rewardsIcon = element;
				m_rewardsIcon.visible = m_showRewardsIcon;
			}
		}

		public virtual void SetArenaIconVisibility(bool value)
		{
			m_showArenaIcon = value;
			if (m_arenaIcon != null)
			{
				m_arenaIcon.visible = value;
			}
		}

		public virtual void SetMilestoneIconVisibility(bool value)
		{
			m_showMilestoneIcon = value;
			if (m_milestoneIcon != null)
			{
				m_milestoneIcon.visible = value;
			}
		}

		public virtual void SetRewardsIconVisibility(bool value)
		{
			m_showRewardsIcon = value;
			if (m_rewardsIcon != null)
			{
				m_rewardsIcon.visible = value;
			}
		}
	}
}
