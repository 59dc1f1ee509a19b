/*
 * Guild tab panel whose only added work is localizing its "bonusLabel" skin part with the guild
 * bonus stats text when that part is added.
 */
using PlayScript;
using _root;

using game.ui3d;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.guilds;

namespace game.ui3d.guilds
{
	public class RxGuildRewardsPanel : RxGuildBaseTabPanel
	{	
		public RxGuildRewardsPanel(string symbol) : base(symbol)
		{
		}

		RxTextLabel m_bonusDesc;

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (name == "bonusLabel")
			{
				m_bonusDesc = element as RxTextLabel;
				m_bonusDesc.SetLocaleId("guild_bonus_stats");
			}
		}
	}
}
