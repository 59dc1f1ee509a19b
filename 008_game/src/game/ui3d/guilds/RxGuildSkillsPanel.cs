/*
 * Shows the guild's skill level, its skill XP toward the next level and the player's guild
 * contribution points. UpdateData takes level and XP from the RxGuildData, or zeros when there is
 * none, and the thresholds from RxGuildManager, then fills the labels and the progress bar. The
 * contribution display is bound to the local hero by whichever of OnAddedToStage and
 * OnChildrenCreated runs second, because each binds only when the other's condition already holds.
 * GenerateGuildSkills builds a sorted per-skill summary from the guild skills CSV.
 */
using System;
using PlayScript;
using _root;
using Array = _root.Array;


using Math = _root.Math;
using Date = System.DateTime;
using game.actor;
using game.asset;
using game.ui.core;
using game.ui3d;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.guilds;
using engine.core;
using engine.localization;
using engine.social;
using flash.display;
using flash.events;

namespace game.ui3d.guilds
{
	public class RxGuildSkillsPanel : RxGuildBaseTabPanel
	{
		public RxGuildSkillsPanel(string symbol) : base(symbol)
		{
		}

		protected RxCurrencyDisplay m_guildContributionCurrency;
		
		RxTextLabel m_guildPointsLabel;
		RxProgressBar m_nextRewardProgress;
		RxTextLabel m_guildLevelLabel;
		RxTextLabel m_contributionPointsLabel;
		/// <summary>
		/// Set by UpdateData; true hides the points label, and it stays false when there is no
		/// guild.
		/// </summary>
		bool isMaxLevel;
		
		/// <summary>
		/// Builds one entry per distinct skill id, taking type and reqLevel from the first row with
		/// that id; maxLevel is the number of rows sharing the id. Example: buff values "a*1",
		/// "a*2" and "b*1" give a with maxLevel 2 and b with maxLevel 1.
		/// </summary>
		Vector<dynamic> GenerateGuildSkills()
		{
			//get array of skills
			//check in hash map if skillId already exists
			//if it already exists, increment its unique skill levels count
			//if it doesn't exist, add it to the vector and mark in the hashmap that it exists
			//sort the vector by required guild level
			dynamic map = new _Object();
			Vector<dynamic> skillsVector = new Vector<dynamic>();
			// Starts at 1, so row 0 is never read.
			for (int i = 1; i < RxGlobalAssets.s_guildSkillsCSV.rows; i++)
			{
				string skillType = RxGlobalAssets.s_guildSkillsCSV.GetColString("buffType", i);
				string skillId = RxGlobalAssets.s_guildSkillsCSV.GetColString("buff", i).split("*")[0];
				if (!PlayScript.Dynamic.hasOwnProperty(map, skillId))
				{
					dynamic skillInfo = new _Object();
					skillInfo.skillId = skillId;
					skillInfo.skillType = skillType;
					skillInfo.guildLevelReq = RxGlobalAssets.s_guildSkillsCSV.GetColNumber("reqLevel", i);
					skillsVector.push(skillInfo);
					map[skillId] = 1;
				}
				else
				{
					map[skillId] = map[skillId]+1;
				}
			}
			for (int j = 0; j < skillsVector.length; j++)
			{
				skillsVector[j].maxLevel = map[skillsVector[j].skillId];
			}
			// Sorted ascending by guildLevelReq through orderSkills.
			return skillsVector.sort(new Func<dynamic, dynamic, int>(orderSkills));
		}
		
		int orderSkills(dynamic s1, dynamic s2)
		{
			if (s1.guildLevelReq < s2.guildLevelReq)
			{
				return -1;
			}
			if (s1.guildLevelReq > s2.guildLevelReq)
			{
				return 1;
			}
			return 0;
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (name == "guildContributionDisplay")
			{
				m_guildContributionCurrency = element as RxCurrencyDisplay;
				m_guildContributionCurrency.SetCurrencyItemName("guildContributionPoints");
				m_guildContributionCurrency.SetCanPurchase(false);
				//do this manually because the hero may come after sie packing
			}
			else if (name == "guildPointsLabel")
			{
				m_guildPointsLabel = element as RxTextLabel;
			}
			else if (name == "nextRewardProgress")
			{
				m_nextRewardProgress = element as RxProgressBar;
				m_nextRewardProgress.SetMode(0);
			}
			else if (name == "guildLevelLabel")
			{
				m_guildLevelLabel = element as RxTextLabel;
			}
			else if (name == "contributionLabel")
			{
				m_contributionPointsLabel = element as RxTextLabel;
				m_contributionPointsLabel.SetLocaleId("label_contribution_points", null, false);
			}
		}
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			// Binds only if the skin parts already exist; otherwise OnChildrenCreated does it.
			if (m_childrenCreated)
			{
				RxHeroLocal player = RxHeroLocal.FindPlayer() as RxHeroLocal;
				if (player != null)
				{
					m_guildContributionCurrency.SetHero(player);
				}
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			// Binds only if the panel is already on stage; otherwise OnAddedToStage does it later.
			if (success && stage != null)
			{
				RxHeroLocal player = RxHeroLocal.FindPlayer() as RxHeroLocal;
				if (player != null)
				{
					m_guildContributionCurrency.SetHero(player);
				}
			}
		}

		public override void UpdateData(RxGuildData data, bool isForce)
		{
			bool noGuild = (data == null);
			int level = noGuild ? 0 : data.GetSkillLevel();
			int xp = noGuild ? 0 : data.GetSkillXp();
			int maxxp = RxGuildManager.instance.GetSkillXpToNextLevel(level);
			isMaxLevel = noGuild ? false : (data.GetSkillLevel() >= RxGuildManager.instance.GetMaxSkillLevel());

			// Clamped to 0..maxxp for display: xp -5 shows 0, and xp 1200 with maxxp 1000 shows
			// 1000.
			int displayxp = (int) Math.min(Math.max(xp,0), maxxp);
			if (m_guildPointsLabel != null)
			{
				m_guildPointsLabel.SetLocaleId("guild_reward_progress_label", new Array(displayxp, maxxp), false);
				m_guildPointsLabel.visible = !isMaxLevel;
				// The level is capped at the manager's maximum, and the level label is set only
				// when the points label exists.
				int displayLvl = (int) (noGuild ? 0 : Math.min(RxGuildManager.instance.GetMaxSkillLevel(), level));
				m_guildLevelLabel.SetLocaleId("guild_label_guild_level", new Array(new object[] { displayLvl }) ,false);
			}

			// With a maximum of 10, level 10 hides the bar and level 9 shows it.
			if(level + 1 > RxGuildManager.instance.GetMaxSkillLevel())
			{
				m_nextRewardProgress.visible = false;
			}
			else
			{
				m_nextRewardProgress.visible = true;
				m_nextRewardProgress.maxValue = maxxp;
				// The bar animates toward the raw xp, not the clamped display value.
				m_nextRewardProgress.AnimateToValue(xp, 0.3);
				// xp 250 of 1000 gives "25.00"; the value is clamped to 0..100 and formatted with
				// two decimals.
				string percent = Math.min(Math.max((double)(xp*100)/maxxp,0), 100).toFixed(2);
				m_nextRewardProgress.SetLocaleId("label_basic_percent", new Array(percent));
				
				dynamic props = new _Object();
				props.localeId = "guild_reward_progress_tooltip";
				props.localeParams = new Array(displayxp, maxxp);
				m_nextRewardProgress.SetTooltip(props, "top", null, null, null, null, 8);
			}
		}
	}
}
