/*
 * Drives the guild contribution tab, showing the guild's skill level, progress toward the next
 * level, raid-key count and contribution points. It also fills a set of contribution renderers
 * with the options the guild manager supplies. Skin parts are captured by name as the skin builds.
 * UpdateData then refreshes labels and the progress bar from an RxGuildData and ends by refilling
 * the renderers, which the constructor's data request also does when its reply arrives. Being
 * added to the stage resets the manager's contribution count and removal sends the total as a chat
 * message, so each visit is tallied separately.
 */
using System;
using engine.core;
using engine.social;
using game.actor;
using game.asset;
using game.core;
using game.inventory;
using game.messages.guild;
using game.scene;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.guilds.controls;
using game.ui3d.inventory;
using game.ui3d.store;
using playscript;
using _root;
using String = System.String;
using Object = _root.Object;
using Math = System.Math;



namespace game.ui3d.guilds
{
	public class RxGuildContributionPanel : RxGuildBaseTabPanel
	{
		private RxTextLabel m_guildPointsLabel;
		private RxProgressBar m_nextRewardProgress;
		private RxTextLabel m_guildLevelLabel;
		protected RxCurrencyDisplay m_guildContributionCurrency;
		protected RxButton m_guildKeyDisplay;
		private RxTextLabel m_guildRaidKeysLabel;		
		private RxTextLabel m_contributionPointsLabel;

		/// <summary>
		/// Collected in skin order but re-sorted by name on every refresh, so the i-th renderer
		/// after sorting shows the i-th contribution option.
		/// </summary>
		private Vector<RxGuildContributionRenderer> m_contributionRenderers = new Vector<RxGuildContributionRenderer>();
		private Boolean isMaxLevel;

		public RxGuildContributionPanel(String symbol = "panels/ContributePanel") : base(symbol)
		{
			// The reply message itself is unused; the callback rereads the options from the
			// manager.
			RxGuildManager.instance.RequestGuildContributionData(delegate(RxGuild_ContributionListMessage msg) {UpdateContributionsData(); });
		}

		protected override void OnSkinPartAdded(String name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (name == "guildContributionDisplay")
			{
				m_guildContributionCurrency = element as RxCurrencyDisplay;
				m_guildContributionCurrency.SetCurrencyItemName("guildContributionPoints");
				m_guildContributionCurrency.SetCanPurchase(false);
			}
			else if (name == "guildKeyDisplay")
			{
				m_guildKeyDisplay = element as RxButton;
				// Shown only when the server var equals exactly 1; any other value hides the
				// raid-key button.
				m_guildKeyDisplay.visible = (RxServerVars.instance.GetServerVars().guildRaidsEnabled == 1);
				var url = RxItemPackageAsset.GetInventoryImageUrl("special_guild_raid_cash");
				m_guildKeyDisplay.SetIconUrl(url);
				m_guildKeyDisplay.SetTooltip(RxInventoryUtils.CreateItemRecordFromString("special_guild_raid_cash"), "bottom", null, typeof(RxEquipmentTooltip), "tooltips", "itemTooltip/(game.ui3d.inventory.RxEquipmentTooltip)equipmentTooltip", 10, 0, RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips") ? 1u : 0u);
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
			else if (name.IndexOf("contribution_renderer_") != -1)
			{
				var renderer = element as RxGuildContributionRenderer;
				if (renderer != null)
				{
					m_contributionRenderers.push(renderer);
				}
			}
			else if (name == "contributionLabel")
			{
				m_contributionPointsLabel = element as RxTextLabel;
				m_contributionPointsLabel.SetLocaleId("label_contribution_points");
			}
			else if (name == "guildRaidKeysLabel")
			{
				m_guildRaidKeysLabel = element as RxTextLabel;
				m_guildRaidKeysLabel.SetLocaleId("label_guildRaid_GuildRaidKeys");
			}
		}

		protected override void OnChildrenCreated(Boolean success)
		{
			// The hero is bound here or in OnAddedToStage, whichever runs once the children exist
			// and the panel is on stage.
			if (success && stage != null)
			{
				var hero = RxHeroLocal.FindPlayer();
				if (hero != null && m_guildContributionCurrency != null)
				{
					m_guildContributionCurrency.SetHero(hero);
				}
			}
		}
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			if (m_childrenCreated)
			{
				var hero = RxHeroLocal.FindPlayer();
				if (hero != null && m_guildContributionCurrency != null)
				{
					m_guildContributionCurrency.SetHero(hero);
				}
			}

			RxGuildManager.instance.ResetContributionXPCount(); // Get ready for new contributions.
		}

		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RxGuildManager.instance.SendTotalContributionChatMessage();
		}

		public override void UpdateData(RxGuildData data, Boolean isForce)
		{
			var guildData = data != null;

			var skillLevel = guildData ? data.GetSkillLevel() : 0;
			var skillXp = guildData ? data.GetSkillXp() : 0;
			var skillLevelMaxXp = RxGuildManager.instance.GetSkillXpToNextLevel(skillLevel);
					
			// Being at or past the top level hides the points label below.
			isMaxLevel = guildData && data.GetSkillLevel() >= RxGuildManager.instance.GetMaxSkillLevel();

			// Clamps XP into the current level's range, e.g. 1500 XP with a 1000 cap shows 1000,
			// and -5 shows 0.
			var normalizedSkillXp = (int)Math.Min(Math.Max(skillXp, 0), skillLevelMaxXp);
					
			if (m_guildPointsLabel != null)
			{					
				m_guildPointsLabel.SetLocaleId("guild_reward_progress_label", new[]
				{
					normalizedSkillXp,
					skillLevelMaxXp
				});
				m_guildPointsLabel.visible = !isMaxLevel;

				// The displayed level never exceeds the maximum, and shows 0 with no guild data.
				var normalizedGuildLevel = (int)(
						                           guildData
							                           ? Math.Min(RxGuildManager.instance.GetMaxSkillLevel(), skillLevel)
							                           : 0);
				
				m_guildLevelLabel.SetLocaleId("guild_label_guild_level", new[]
				{
					normalizedGuildLevel
				});
			}

			// Same as skillLevel >= max level, so the bar is hidden entirely on the final level.
			if ((skillLevel + 1) > RxGuildManager.instance.GetMaxSkillLevel())
			{
				m_nextRewardProgress.visible = false;
			}
			else
			{
				m_nextRewardProgress.visible = true;
				m_nextRewardProgress.maxValue = skillLevelMaxXp;
				m_nextRewardProgress.AnimateToValue(skillXp);
				// E.g. 250 of 1000 XP gives 25, shown as "25.00"; 1500 of 1000 is capped at 100.
				var percent = Math.Min(Math.Max((double)(skillXp * 100) / skillLevelMaxXp, 0), 100);
				m_nextRewardProgress.SetLocaleId("label_basic_percent", new[]
				{
					Number.toFixed(percent, 2)
				});
				var tooltip = new Object
				{
					{"localeId", "guild_reward_progress_tooltip"},
					{"localeParams", new[] {normalizedSkillXp, skillLevelMaxXp}}
				};
				m_nextRewardProgress.SetTooltip(tooltip, "top");
			}

			if (m_guildKeyDisplay != null && guildData)
			{
				// The cap falls back to 0 when the item table has no inventoryMax for raid keys.
				m_guildKeyDisplay.SetLocaleId("label_number_with_max", new object[]
				{
					data.GetRaidCash(),
					RxGlobalAssets.s_itemCSV.GetMappedUInt("inventoryMax", "special_guild_raid_cash", 0u)
				});
			}
			
			UpdateContributionsData();
		}
		
		private void UpdateContributionsData()
		{
			m_contributionRenderers.sort(delegate(RxGuildContributionRenderer obj1, RxGuildContributionRenderer obj2)
			{
				// Ordinal comparison, so "contribution_renderer_10" sorts before
				// "contribution_renderer_2".
				return (String.CompareOrdinal(obj1.name, obj2.name) > 0) ? 1 : ((String.CompareOrdinal(obj1.name, obj2.name) < 0) ? -1 : 0);
			});
			var options = RxGuildManager.instance.GetGuildContributionOptions();
			// Walks the options, not the renderers, so renderers beyond the option count keep
			// whatever they showed before.
			for (int i = 0; i < options.length; ++i)
			{
				var option = options[i];
				var renderer = m_contributionRenderers[i];
				renderer.SetData(option);
			}
		}
	}
}
