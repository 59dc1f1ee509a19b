/*
 * Grid cell for one bonus objective. SetData takes a quest id and shows the quest's description as
 * the button label. When the quest has a preview reward, that icon goes into the bonusRewardIcon
 * slot.
 */
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.graphics;

using game.quest;

namespace game.ui3d.quest
{
	public class RxDungeonBonusRenderer : RxButton
	{
		private RxEquipmentSlot m_bonusRewardIcon;
		
		public RxDungeonBonusRenderer(string xflFileName=null, string symbolName=null) : base(xflFileName, symbolName)
		{
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// Captures the icon slot here; every other part goes to the base button.
			if (name == "bonusRewardIcon")
			{
				m_bonusRewardIcon = element as RxEquipmentSlot;
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}
		
		override public void SetData(object value)
		{
			string bonusQuest = value as string;
			// Null or empty data leaves the label and icon from the previous data unchanged.
			if (bonusQuest != null && bonusQuest.Length > 0)
			{
				SetLocaleId(RxQuestManager.GetQuestDescriptionId(bonusQuest));
				
				string itemIcon = RxQuestManager.GetQuestPreviewReward(bonusQuest);
				if (itemIcon != null && itemIcon.Length > 0)
				{
					m_bonusRewardIcon.SetData(itemIcon);
					m_bonusRewardIcon.ConfigureFlags(16941u);
				}
			}
		}
	}
}
