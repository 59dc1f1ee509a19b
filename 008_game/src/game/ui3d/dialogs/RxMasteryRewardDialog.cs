/*
 * Shows a centered dialog that announces a new mastery level and its gem reward.
 * SetGemRewardAmount stores its values but fills the labels only once the skin children exist.
 * OnChildrenCreated replays the stored values, so the amount may be set before or after creation.
 */
using PlayScript;
using PlayScript.DynamicRuntime;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui.core;

namespace game.ui3d.dialogs
{
	public class RxMasteryRewardDialog : RxPanel
	{
		private uint m_rewardAmount;
		private uint m_masteryLevel;

		private RxBitmap m_rewardIcon;
		private RxTextLabel m_titleLabel;
		private RxTextLabel m_rewardLabel;
		private RxTextLabel m_valueLabel;

		public RxMasteryRewardDialog() : base("scorepanel", "masteryDialog/masteryRewardDialog", true, 0u)
		{ }

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "rewardIcon")
			{
				m_rewardIcon = element as RxBitmap;
			}
			else if (name == "titleLabel")
			{
				m_titleLabel = element as RxTextLabel;
			}
			else if (name == "rewardLabel")
			{
				m_rewardLabel = element as RxTextLabel;
				m_rewardLabel.SetLocaleId("label_reward");
			}
			else if (name == "valueLabel")
			{
				m_valueLabel = element as RxTextLabel;
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);

			// Applies the values stored by an earlier SetGemRewardAmount call; if none was made,
			// the level is 0 and the labels stay untouched.
			SetGemRewardAmount((int) m_masteryLevel, m_rewardAmount);
		}

		protected override void PositionDialog()
		{
			x = PSConverter.ToInt(RxUI.stageWidth * 0.5);
			y = PSConverter.ToInt(RxUI.stageHeight * 0.5);
		}

		public virtual void SetGemRewardAmount(int masteryLevel, uint gemValue)
		{
			m_masteryLevel = (uint) masteryLevel;
			m_rewardAmount = gemValue;

			// A level of 0 counts as unset, so no text is written.
			if (m_childrenCreated && m_masteryLevel > 0)
			{
				// Fill in the translation based on how many gems we got.
				m_titleLabel.SetLocaleId("label_mastery_level_gained", _root.Array_fn.Array(new uint[] { m_masteryLevel }));

				// Only amounts above 1 use the plural text with the count as an argument; amounts
				// of 1 and 0 both take the singular text with no argument.
				if (m_rewardAmount > 1)
				{
					m_valueLabel.SetLocaleId("label_gem_reward_plural", _root.Array_fn.Array(new uint[] { m_rewardAmount }));
				}
				else
				{
					m_valueLabel.SetLocaleId("label_gem_reward");
				}
			}
		}
	}
}
