/*
 * Renders one guild contribution option and lets the player buy it. For an "offer" option, SetData
 * finds the store offer in the "_special" aisle by the option id to get reward quantities and
 * price. It reads the player's purchase count and time from RxGuildManager. An "achievements"
 * option turns the button into a link to the achievements panel. While on stage, the element sits
 * in the UI update queue, so Update keeps re-checking the daily limit, the cooldown and any
 * pending purchase to enable, hide or show the button. A click checks currency, disables the
 * button and requests the purchase. OnContributionComplete stores the server's count and time,
 * sends a contribution message and clears the pending flag.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using Array = _root.Array;

using Math = System.Math;
using game.core;
using game.messages.guild;
using game.messages.inventory;
using game.messages.store;
using game.network;
using game.scene;
using game.store;
using game.ui;
using game.ui.core;
using game.ui3d;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.store;
using game.ui3d.guilds;
using game.ui3d.guilds.controls;
using engine.core;
using engine.localization;
using engine.social;
using flash.display;
using flash.geom;
using flash.text;

namespace game.ui3d.guilds.controls
{
	public class RxGuildContributionRenderer: RxXFLElement
	{
		RxTextLabel m_rewardsTitle;
		RxTextLabel m_xpRewardLabel;
		RxTextLabel m_skillPointRewardLabel;
		RxBitmap m_skillPointIcon;
		RxTextLabel m_guildRaidCashRewardLabel;
		RxBitmap m_guildRaidCashIcon;
		RxButton m_contributeButton;
		RxTextLabel m_cooldownLabel;
		RxTextLabel m_dailyLimitLabel;
		
		/// <summary>
		/// True from a purchase click until OnContributionComplete; Update keeps the button
		/// disabled meanwhile.
		/// </summary>
		bool m_responsePending = false;
		/// <summary>
		/// Price and currency come from the store offer's first currency entry, or are 0 and 0 when
		/// there is none; type 0 goes to gold handling below and type 1 to gem or platinum
		/// handling.
		/// </summary>
		uint m_currencyPrice;
		uint m_currencyType;
		
		/// <summary>
		/// Reward quantities read from the store offer in SetData; xpCount is also reported by
		/// SendContributionMessage.
		/// </summary>
		int xpCount = 0;
		int contributionPointCount = 0;
		int guildcashCount = 0;

		public RxGuildContributionRenderer(string xflFileName=null, string symbolName=null, bool preloadBitmaps=false, uint frame=0)
		: base(xflFileName, symbolName, preloadBitmaps)
		{
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "rewardTitleLabel")
			{
				m_rewardsTitle = element as RxTextLabel;
				m_rewardsTitle.SetLocaleId("guild_inspect_tab_rewards", null, false);
			}
			else if (name == "xp_reward_label")
			{
				m_xpRewardLabel = element as RxTextLabel;
			}
			else if (name == "contribution_point_reward_label")
			{
				m_skillPointRewardLabel = element as RxTextLabel;
			}
			else if (name == "icon")
			{
				m_skillPointIcon = element as RxBitmap;
				m_skillPointIcon.SetUrl(RxStore.GetIconUrlForCurrency(game.messages.simulation.RxSimulation_CurrencyUpdateMessage.CURRENCY_GUILD_CONTRIBUTION_POINTS, true), false);
			}
			else if (name == "contribution_raidcash_reward_label")
			{
				m_guildRaidCashRewardLabel = element as RxTextLabel;
				// The raid cash label and icon show only when the server variable
				// guildRaidsEnabled is non-zero.
				m_guildRaidCashRewardLabel.visible = (RxServerVars.instance.GetServerVars().guildRaidsEnabled != 0);
			}
			else if (name == "raidcashicon")
			{
				m_guildRaidCashIcon = element as RxBitmap;
				m_guildRaidCashIcon.SetUrl(RxItemPackageAsset.GetInventoryImageUrl("special_guild_raid_cash", true), true);
				m_guildRaidCashIcon.visible = (RxServerVars.instance.GetServerVars().guildRaidsEnabled != 0);
			}		
			else if (name == "contribute_button")
			{
				m_contributeButton = element as RxButton;
				m_contributeButton.SetCallback(new Action(OnContributeButtonClick), null);
			}
			else if (name == "cooldown_label")
			{
				m_cooldownLabel = element as RxTextLabel;
			}
			else if (name == "daily_limit_label")
			{
				m_dailyLimitLabel = element as RxTextLabel;
			}
		}	
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			// While on stage, the element is queued for Update, which keeps the limit and cooldown
			// state current; it is dequeued on removal.
			RxUI.AddElementToUpdateQueue(this);
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RxUI.RemoveElementFromUpdateQueue(this);
		}

		public override void SetData(object data)
		{
			base.SetData(data);
			var guildContributionOption = _data as RxGuildContributionOption;
			if (guildContributionOption != null)
			{
				if (guildContributionOption.GetType() == "offer")
				{
					// The player's purchase record for this option (count and lastPurchaseAt);
					// without one, the count is 0 and no cooldown applies.
					var offer = RxGuildManager.instance.GetContributionData(guildContributionOption.GetId());
					int currentNumPerDay;
					if (offer != null) 
					{
						currentNumPerDay = offer.count;
					}
					else
					{
						currentNumPerDay = 0;
					}
					// Reset so that a reward missing from this offer shows 0 instead of a previous
					// value.
					xpCount = 0;
					contributionPointCount = 0;
					guildcashCount = 0;
					// Rewards are recognized by item full name, and their quantities are truncated
					// to int.
					var saleOffer = RxStore.instance.GetOfferByAisleAndTelemetryId("_special", guildContributionOption.GetId());
					RxStore_CurrencyInfo currencyInfo = null;
					if(saleOffer != null)
					{
						foreach(RxInventory_ItemDescription item in saleOffer.items)
						{
							if (item.summaryInfo.fullName == "guildContributionPoints")
							{
								contributionPointCount = (int) item.dynamicInfo.quantity;
							}
							else if (item.summaryInfo.fullName == "special_guild_skill_xp")
							{
								xpCount = (int) item.dynamicInfo.quantity;
							}
							else if (item.summaryInfo.fullName == "special_guild_raid_cash")
							{
								guildcashCount = (int) item.dynamicInfo.quantity;
							}
						}
						if(saleOffer.currencies.length > 0)
						{
							// Only the first currency entry is used for the price.
							currencyInfo = saleOffer.currencies[0];
						}
					}
					//set cooldown timer here
					bool hasCooldownTime = false;
					double remainingCooldown = 0d;
					if(guildContributionOption.GetCooldownDelay() > 0 && offer != null)
					{
						// lastPurchaseAt is in milliseconds and the delay in seconds: a purchase
						// at T with a delay of 3600 unlocks at T + 3,600,000, so at T + 600,000
						// the remaining cooldown is 3000 s.
						double cooldownNextPurchaseDate = offer.lastPurchaseAt + (guildContributionOption.GetCooldownDelay() * 1000);
						double now = RxDate.Now(true);
						if(RxDate.IsAAfterB(cooldownNextPurchaseDate, now))
						{
							hasCooldownTime = true;
							remainingCooldown = (cooldownNextPurchaseDate - now)/1000;
						}
					}
					if (currencyInfo != null)
					{
						m_currencyType = currencyInfo.currency;
						m_currencyPrice = currencyInfo.price;
					}
					else
					{
						// With no currency the price is 0, which SendContributionMessage reports
						// as "free".
						RxLog.Warning("RxGuildContributionRenderer currencyInfo is null", null);
						m_currencyPrice = 0;
						m_currencyType = 0;
					}
					m_contributeButton.SetPriceValue((int)m_currencyPrice, (int)m_currencyType);
			
					m_xpRewardLabel.SetLocaleId("guild_contribution_xp_reward_label", new Array(new object[] { xpCount }), false);
					if(m_skillPointRewardLabel != null)
					{
						m_skillPointRewardLabel.text = _root.@int.toString(contributionPointCount);
					}
					if (m_guildRaidCashRewardLabel != null)
					{
						m_guildRaidCashRewardLabel.text = _root.@int.toString(guildcashCount);
					}
					m_cooldownLabel.visible = hasCooldownTime;
					// The countdown text is set even when the label is hidden.
					m_cooldownLabel.SetLocaleId("guild_contribution_cooldown_label", new Array(RxLocalizedDate.ConvertSecondsToString((int)remainingCooldown)), false);
					m_dailyLimitLabel.SetLocaleId("guild_contribution_daily_limit_label", new Array(currentNumPerDay, guildContributionOption.GetNumPerDay()), false);
					m_skillPointRewardLabel.visible = true;
					m_dailyLimitLabel.visible = true;
				}
				else if(guildContributionOption.GetType() == "achievements")
				{
					// Achievement options turn the button into a link and hide the cooldown, limit
					// and reward widgets.
					m_contributeButton.SetLocaleId("guildContributeBtn_achievements");
					m_xpRewardLabel.SetLocaleId("guild_contribution_achievements_label", null, false);
					m_skillPointRewardLabel.visible = false;
					if( m_skillPointIcon != null)
					{
						m_skillPointIcon.visible = false;
					}
					if (m_guildRaidCashIcon != null)
					{
						m_guildRaidCashIcon.visible = false;
					}
					m_cooldownLabel.visible = false;
					m_dailyLimitLabel.visible = false;
					if (m_rewardsTitle != null)
					{
						m_rewardsTitle.visible = false;
					}
				}
			}
		}
				
		/// <summary>
		/// An offer is bought only when the local hero can pay; otherwise the matching buy-currency
		/// dialog opens. Achievement options open the achievements panel.
		/// </summary>
		void OnContributeButtonClick()
		{
			RxGuildContributionOption guildContributionOption = _data as RxGuildContributionOption;
			if (guildContributionOption != null)
			{
				if (guildContributionOption.GetType() == "offer")
				{
					if (RxPurchaseManager3D.LocalHeroHasEnoughCurrency(m_currencyType, m_currencyPrice) == true)
					{
						// OnContributionComplete is both registered on the transaction server and
						// passed as the purchase callback; it removes the transaction listener
						// when it runs.
						RxTransactionServer.instance.AddListener(RxGuild_ContributionResponse.messageId, new Action<RxGuild_ContributionResponse>(OnContributionComplete));
						m_responsePending = true;
						// Disabled at once so a second click cannot send another purchase before
						// the reply arrives; Update keeps it disabled while m_responsePending is
						// set.
						m_contributeButton.SetEnabled(false);
						RxGuildManager.instance.PurchaseGuildContribution(guildContributionOption.GetId(), new Action<RxGuild_ContributionResponse>(OnContributionComplete));
					}
					else
					{
						ShowNotEnoughCurrencyDialog(m_currencyType);
					}
				}
				else if(guildContributionOption.GetType() == "achievements")
				{
					// Records the guild contribute panel as last seen, then opens achievements at
					// the location given by the launch parameter
					// "guildContributionAchievementLocation".
					Rx3DDialogManager.instance.SetLastPanelSeen("guild", "guildContribute");
					Rx3DDialogManager.instance.ShowGamePanel("achievements", RxLaunchParameters.GetString("guildContributionAchievementLocation"));
				}
			}
		}

		/// <summary>
		/// Copies the server's purchase count and time into the manager's record for msg.offerId,
		/// so the next Update applies the new limit and cooldown; the pending flag is cleared even
		/// when the data is no longer an option.
		/// </summary>
		void OnContributionComplete(RxGuild_ContributionResponse msg)
		{
			var guildContributionOption = _data as RxGuildContributionOption;
			if (guildContributionOption != null)
			{
				var offer = RxGuildManager.instance.GetContributionData(msg.offerId);
				offer.count = msg.purchaseCount;
				offer.lastPurchaseAt = msg.lastPurchaseAt;
				RxTransactionServer.instance.RemoveListener(RxGuild_ContributionResponse.messageId, new Action<RxGuild_ContributionResponse>(OnContributionComplete));
				SendContributionMessage();
				RxGuildManager.instance.UpdateContributionsData();
			}
			m_responsePending = false;
		}
		
		/// <summary>
		/// A zero price reports "free" whatever the currency; otherwise type 0 reports "gold", type
		/// 1 reports "gem", and any other type sends nothing.
		/// </summary>
		void SendContributionMessage()
		{
			if(m_currencyPrice == 0)
			{
				RxGuildManager.instance.SendContributionMessage(xpCount, "free");
			}
			else if(m_currencyType == 0)
			{
				RxGuildManager.instance.SendContributionMessage(xpCount, "gold");
			}
			else if(m_currencyType == 1)
			{
				RxGuildManager.instance.SendContributionMessage(xpCount, "gem");
			}
		}

		/// <summary>
		/// Type 0 opens the gold dialog, type 1 the platinum dialog, and other types open nothing.
		/// </summary>
		void ShowNotEnoughCurrencyDialog(uint currencyType)
		{
			if (currencyType == 0)
			{
				RxPurchaseManager3D.ShowBuyGoldDialog(true);
			}
			else if (currencyType == 1)
			{
				RxPurchaseManager3D.ShowBuyPlatinumDialog(true);
			}
		}
		
		public override void Update(double dt)
		{
			base.Update(dt);
			var guildContributionOption = _data as RxGuildContributionOption;
			if (guildContributionOption != null)
			{
				if (guildContributionOption.GetType() == "offer")
				{
					var offer = RxGuildManager.instance.GetContributionData(guildContributionOption.GetId());
					int currentNumPerDay;
					if (offer != null) 
					{
						currentNumPerDay = offer.count;
					}
					else
					{
						currentNumPerDay = 0;
					}
					//Get cooldown
					bool hasCooldownTime = false;
					double remainingCooldown = 0d;
					if(guildContributionOption.GetCooldownDelay() > 0 && offer != null)
					{
						double cooldownNextPurchaseDate = offer.lastPurchaseAt + (guildContributionOption.GetCooldownDelay() * 1000);
						double now = RxDate.Now(true);
						if(RxDate.IsAAfterB(cooldownNextPurchaseDate, now))
						{
							hasCooldownTime = true;
							remainingCooldown = (cooldownNextPurchaseDate - now)/1000;
						}
					}
					

					m_dailyLimitLabel.SetLocaleId("guild_contribution_daily_limit_label", new Array(currentNumPerDay, guildContributionOption.GetNumPerDay()), false);

					// Priority: a reached daily limit or a pending purchase disables the button
					// and hides the cooldown; otherwise a running cooldown hides the button and
					// shows the countdown; otherwise the button is shown and enabled. Example: a
					// limit of 3 with a count of 3 stays disabled even while a cooldown runs.
					if (currentNumPerDay >= guildContributionOption.GetNumPerDay() || m_responsePending == true)
					{
						// This branch leaves the button's visibility as it was.
						m_cooldownLabel.visible = false;
						m_contributeButton.SetEnabled(false);
					}
					else if(hasCooldownTime == true)
					{
						m_cooldownLabel.visible = true;
						m_cooldownLabel.SetLocaleId("guild_contribution_cooldown_label", new Array(RxLocalizedDate.ConvertSecondsToString((int) remainingCooldown)), false);
						m_contributeButton.visible = false;
					}
					else
					{
						m_cooldownLabel.visible = false;
						m_contributeButton.visible = true;
						m_contributeButton.SetEnabled(true);
					}
				}
			}

		}
	}
}
