/*
 * Works out bonuses from the local player's guild skills for a given stat type. Effects count only
 * when the player is in a guild and the server var for guild contribution is 1. Each matching
 * skill with a level above zero adds the effect column of the guild skills CSV row keyed as buff
 * id, "*", level. GetGuildInventoryMaxIncreaseValue maps item names to stat types and uses that
 * sum.
 */
using System.Diagnostics.CodeAnalysis;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using flash.events;
using game.localization;
using game.ui3d.core;
using game.asset;
using game.actor;
using engine.social;
using game.core;
using game.messages.abilities;
namespace game.managers {
	public class RxGuildSkillManager : EventDispatcher {
		private static RxGuildSkillManager s_instance;
		public static RxGuildSkillManager instance { 
			get {
				return RxGuildSkillManager.s_instance;
			}
		}

		public RxGuildSkillManager() {
			RxGuildSkillManager.s_instance = this;
		}
		public virtual double GetGuildSkillEffectForStatType(int skillType) {
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player == null || RxHeroLocal.GetAbilities() == null || RxHeroLocal.GetAbilities().GetGuildSkills() == null) {
				return 0;
			}
			double totalGuildSkillEffect = 0;
			bool guildContributionEnabled = RxServerVars.instance.GetServerVars().guildContributionEnabled == 1u;
			if (RxGuildManager.instance.GetMyGuild() != null) {
				if (guildContributionEnabled) {
					string skillTypeString = RxAbilities_StatType.toString((int)skillType);
					Vector<RxAbilities_GuildSkillLevel> guildSkills = RxHeroLocal.GetAbilities().GetGuildSkills();
					// Every matching entry adds its effect, so two skills for the same stat type
					// sum. A missing CSV row adds 0.
					for (int skillIdx = 0; skillIdx < (long)(ulong)guildSkills.length; skillIdx += 1) {
						if (guildSkills[skillIdx].skillType == skillTypeString) {
							int currentLevel = (int)guildSkills[skillIdx].level;
							if (currentLevel > 0) {
								totalGuildSkillEffect += RxGlobalAssets.s_guildSkillsCSV.GetMappedNumber((string)"effect", (string)((guildSkills[skillIdx].buffId + "*" + PSConverter.ImplicitToString((object)currentLevel))), (double)0);
							}
						}
					}
				}
			}
			return totalGuildSkillEffect;
		}
		public virtual int GetGuildInventoryMaxIncreaseValue(string itemName) {
			int retVal = 0;
			if (itemName != null) {
				// Each supported item name maps to one stat type. Any other name, or null, gives
				// 0, and the summed effect is converted to int.
				switch (itemName) {
					case "special_event_currency_entry":
						retVal = PSConverter.ToInt((double)(this.GetGuildSkillEffectForStatType((int)408)));
						break;
					case "arenaEnergy":
						retVal = PSConverter.ToInt((double)(this.GetGuildSkillEffectForStatType((int)409)));
						break;
					case "metaEventEnergy":
						retVal = PSConverter.ToInt((double)(this.GetGuildSkillEffectForStatType((int)410)));
						break;
					case "special_event_currency_reward":
						retVal = PSConverter.ToInt((double)(this.GetGuildSkillEffectForStatType((int)411)));
						break;
					case "special_event_currency_goldbar":
						retVal = PSConverter.ToInt((double)(this.GetGuildSkillEffectForStatType((int)499)));
						break;
				}
			}
			return retVal;
		}
	}
}
