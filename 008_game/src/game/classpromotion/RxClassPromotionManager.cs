/*
 * Coordinates class promotion for the local hero. It sends promotion and material-purchase
 * requests through the transaction server, handles their responses, and reads costs, stat values
 * and titles from the promotion CSV assets. Responses are routed to whichever
 * RxClassPromotionPanel was last passed to SetPromotionPanel, so that panel must be registered
 * before results arrive. Most lookups build a row key from the hero's class name plus a promotion
 * level and read a named column. RxHeroTitleManager sends title changes to the server and answers
 * title queries from the player and the titles CSV.
 */
using PlayScript;
using _root;

using PlayScript.DynamicRuntime;
using System;
using flash.display;
using flash.events;
using flash.geom;
using flash.net;
using flash.text;
using flash.utils;
using engine.asset;
using game.messages.store;
using game.messages.telemetry;
using game.store;
using game.asset;
using game.ui.core;
using game.ui3d.classpromotion;
using game.messages.simulation;
using game.messages.inventory;
using game.messages.abilities;
using game.ui;
using game.core;
using flash.system;
using flash.errors;
using flash.accessibility;
using flash.printing;
using game.network;
using game.actor;

namespace game.classpromotion
{
    public class RxClassPromotionManager : EventDispatcher
	{
		
		/// <summary>
		/// Set by the constructor, so the manager constructed most recently is the one that
		/// instance returns.
		/// </summary>
		private static RxClassPromotionManager s_instance;
		
		private uint m_promotionLevelRowInd;
		
		private uint m_curPromotionlevel;
		
		private RxClassPromotionPanel m_promotionpanel;
        /// <summary>
        /// Limits the deficit offer to these resources when the player lacks promotion materials.
        /// </summary>
        protected static readonly _root.Array PURCHASABLE_RESOURCES = Array_fn.Array(new string[]{"gold", "special_promote_soul_fine"});

		public static RxClassPromotionManager instance
		{
			get
			{
				return s_instance;
			}
		}
		
		/// <summary>
		/// Construction publishes the singleton and subscribes both response handlers, so the
		/// manager receives promotion results from this point on.
		/// </summary>
		public RxClassPromotionManager()
		{
			s_instance = this;
			this.AddTransactionServerListeners();
		}
		
		public virtual void AddTransactionServerListeners()
		{
			((RxTransactionServer)RxTransactionServer.instance).AddListener(RxMessageTypes.RxSimulation_BuyNextPromotionResponse, OnReceivePromotionResult);
			((RxTransactionServer)RxTransactionServer.instance).AddListener(RxMessageTypes.RxSimulation_PurchasePromotionResponse, OnReceiveRequirementsPurchaseResult);
		}
		
		/// <summary>
		/// Success is reported to the panel as failureFlags == 0. A panel must already be set
		/// through SetPromotionPanel, because the field is used here without a null check.
		/// </summary>
		private void OnReceiveRequirementsPurchaseResult(RxSimulation_PurchasePromotionResponse msg)
		{
			trace_fn.trace("received requirements purchase result with failure flag: " + PSConverter.ImplicitToString(msg.failureFlags));
			((RxClassPromotionPanel)this.m_promotionpanel).PurchaseRequirementsResultReceived(msg.failureFlags == 0);
		}
		
		private void OnReceivePromotionResult(RxSimulation_BuyNextPromotionResponse msg)
		{
			// Zero flags mean success. The value 64 is handled apart from every other non-zero
			// code: it passes false rather than true to ShowFailure.
			if (msg.failureFlags == 0)
			{
				trace_fn.trace("promotion succeeded! new promotion level is " + PSConverter.ImplicitToString(msg.newPromotionLevel));
				// Level and row index are replaced only on success, so a failed attempt keeps the
				// last known values.
				this.m_curPromotionlevel = msg.newPromotionLevel;
				this.m_promotionLevelRowInd = msg.curPromotionRowIndex;
				string titleEarned = msg.titleEarned;
				// An empty titleEarned means the promotion granted no title, and the hero is left
				// unchanged.
				if (titleEarned != string.Empty)
				{
					RxHeroLocal player = RxHeroLocal.FindPlayer();
					if (player != null)
					{
						((RxHeroLocal)player).AddNewTitleToClass(titleEarned);
					}
				}
				// Panel updates are skipped when no panel is registered. After a success the store
				// is re-fetched from the server either way.
				if (this.m_promotionpanel != null)
				{
					((RxClassPromotionPanel)this.m_promotionpanel).UpdateText();
					((RxClassPromotionPanel)this.m_promotionpanel).ShowSuccess();
				}
				((RxStore)RxStore.instance).RetrieveStoreFromServer(true, false);
			}
			else if (msg.failureFlags == 64)
			{
				trace_fn.trace("Promotion failed during the promotion lock box");
				if (this.m_promotionpanel != null)
				{
					((RxClassPromotionPanel)this.m_promotionpanel).ShowFailure(false);
				}
			}
			else
			{
				trace_fn.trace("Promotion failed with code: " + PSConverter.ImplicitToString(msg.failureFlags));
				if (this.m_promotionpanel != null)
				{
					((RxClassPromotionPanel)this.m_promotionpanel).ShowFailure(true);
				}
			}
		}
		
		public virtual void SetPromotionPanel(RxClassPromotionPanel panel)
		{
			this.m_promotionpanel = panel;
		}
		
		/// <summary>
		/// Starts from the full soul cost of the next promotion and has RxResourceCostManager turn
		/// it into an offer for what the player is missing, limited to PURCHASABLE_RESOURCES.
		/// Returns null when no soul cost is known for the next level.
		/// </summary>
		public virtual RxStore_OfferInfo GetOfferToPurchasePromotionMaterials()
		{
			RxStore_OfferInfo offer = this.GetOfferToPurchaseSouls();
			RxStore_OfferInfo deficitOffer = null;
			if (offer != null)
			{
				deficitOffer = RxResourceCostManager.instance.GetDeficitCostOffer(offer, null, PURCHASABLE_RESOURCES, 1);
			}
			return deficitOffer;
		}
		
		/// <summary>
		/// Reads the soul cost of the next promotion level from the cost CSV, keyed by the level
		/// number alone; a hero at level 2 uses the key "3". Returns -1 when there is no local
		/// player, and -1 is also the fallback passed for a missing entry.
		/// </summary>
		public virtual int GetPromotionSoulOffer()
		{
			RxStore_OfferInfo offer = null;
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player != null)
			{
				string className = ((RxHeroLocal)player).GetClass();
				int promotionLevel = ((RxHeroLocal)player).GetPromotionLevelForClass(((RxHeroLocal)player).GetPlayerClass()) + 1;
				return RxGlobalAssets.s_classPromotionCostCSV.GetMappedInt("soulcost", PSConverter.ToString(promotionLevel), -1);
			}
			return -1;
		}
		
		public virtual RxStore_OfferInfo GetOfferToPurchaseSouls()
		{
			RxStore_OfferInfo offer = null;
			int cost = this.GetPromotionSoulOffer();
			// A value of -1 from GetPromotionSoulOffer means no cost is known, so no offer is
			// built and null is returned.
			if (cost != -1)
			{
				offer = new RxStore_OfferInfo();
				RxInventory_ItemDescription itemDesc = new RxInventory_ItemDescription();
				// The offer holds a single item of souls whose quantity is the full cost; a cost
				// of 40 gives one item of quantity 40.
				itemDesc.summaryInfo.fullName = "special_promote_soul_fine";
				itemDesc.dynamicInfo.quantity = (uint)cost;
				((RxStore_OfferInfo)offer).items.push(itemDesc);
			}
			return offer;
		}
		
		/// <summary>
		/// Sends the request without waiting; its outcome arrives later through
		/// OnReceiveRequirementsPurchaseResult.
		/// </summary>
		public virtual void RequestPurchasePromotionMaterials()
		{
			RxSimulation_PurchasePromotionRequest msg = new RxSimulation_PurchasePromotionRequest();
			RxTelemetry_UIInfo telemetryInfo = RxUITelemetry.CreateUITelemetryDataObject("", "promoter", "purchasebutton", "promoter", "classpromotion_resources");
			msg.telemetryInfo = telemetryInfo;
			((RxTransactionServer)RxTransactionServer.instance).SendMessage(msg);
		}
		
		/// <summary>
		/// Returns 0 when there is no local player, otherwise the current promotion level of the
		/// player's class plus one.
		/// </summary>
		public virtual int GetNextPromotionLevel()
		{
			RxHeroLocal player = RxHeroLocal.FindPlayer();
            if (player != null)
            {
                int playerPromoLevel = player.GetPromotionLevelForClass(player.GetPlayerClass());
                return playerPromoLevel + 1;
            }
            return 0;
		}
		
		/// <summary>
		/// The level argument selects the row. "next" moves one step up unless the class is already
		/// at its maximum, "max" jumps to the maximum, and any other value keeps the current level.
		/// For class "mage" at level 3 with a maximum of 5, "next" reads row "mage4" and "max"
		/// reads "mage5". Without a player the class name stays null and the level stays 0, so the
		/// key is just "0".
		/// </summary>
		public virtual double GetPromotionStatValue(int statType, string level)
		{
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			string className = default(string);
			int playerPromotionLevel = default(int);
            int maxPromotionLevel;
            if (player != null)
			{
				className = ((RxHeroLocal)player).GetClass();
				playerPromotionLevel = ((RxHeroLocal)player).GetPromotionLevelForClass(((RxHeroLocal)player).GetPlayerClass());
				maxPromotionLevel = (int)((RxHeroLocal)player).GetPromotionMaxLevelForClass(((RxHeroLocal)player).GetPlayerClass());
				if (PSConverter.Equals(level, "next") && playerPromotionLevel != maxPromotionLevel)
				{
					playerPromotionLevel++;
				}
				if (PSConverter.Equals(level, "max"))
				{
					playerPromotionLevel = maxPromotionLevel;
				}
			}
			// The NONE stat type reads the powerScore column; every other type reads the column
			// named by GetStatColumnName.
			string columnName = (int)statType != RxAbilities_StatType.NONE ? (string)GetStatColumnName((int)statType) : (string)"powerScore";
			string lookupString = className + PSConverter.ImplicitToString(playerPromotionLevel);
			double val = RxGlobalAssets.s_classPromotionLevelsCSV.GetMappedNumber(columnName, lookupString);
			return val;
		}
		
		protected virtual string GetStatColumnName(int statType)
		{
			return RxAbilities_StatType.toString(statType);
		}
		
		/// <summary>
		/// HEALTH and DAMAGE map to total names that differ from their column names; every other
		/// type uses the same string as GetStatColumnName.
		/// </summary>
		public virtual string GetStatName(int statType)
		{
			if ((int)statType == RxAbilities_StatType.HEALTH)
			{
				return "totalHealth";
			}
			if ((int)statType == RxAbilities_StatType.DAMAGE)
			{
				return "totalDamage";
			}
			return RxAbilities_StatType.toString(statType);
		}
		
		private double GetPromotionStatVal(string className, int statType, int promotionLevel)
		{
			string columnName = (int)statType != RxAbilities_StatType.NONE ? (string)GetStatColumnName((int)statType) : (string)"powerScore";
			string lookupString = className + PSConverter.ImplicitToString(promotionLevel);
			double val = RxGlobalAssets.s_classPromotionLevelsCSV.GetMappedNumber(columnName, lookupString);
			return val;
		}
		
		public virtual double GetPowerScoreFromPromotion(string className, int promotionLevel)
		{
			double powerScore = 0;
			// Power score counts only when the server enables class promotion; otherwise the
			// result is 0.
			if (((RxServerVars)RxServerVars.instance).GetServerVars().classPromotionEnabled != 0)
			{
				string columnName = "powerScore";
				string lookupString = className + PSConverter.ImplicitToString(promotionLevel);
				powerScore += RxGlobalAssets.s_classPromotionLevelsCSV.GetMappedNumber(columnName, lookupString);
			}
			return powerScore;
		}
		
		public virtual double GetTotalStatValueFromPromotions(string className, int classPromoLevel, int statType)
		{
			double val = 0;
			if (((RxServerVars)RxServerVars.instance).GetServerVars().classPromotionEnabled != 0)
			{
				string columnName = GetStatColumnName(statType);
				// A missing column yields 0 instead of a lookup, so stat types without a promotion
				// column add nothing.
				val = PSConverter.ToNumber(!RxGlobalAssets.s_classPromotionLevelsCSV.ColExists(columnName)?0:RxGlobalAssets.s_classPromotionLevelsCSV.GetMappedNumber(columnName, className + PSConverter.ImplicitToString(classPromoLevel)));
			}
			return val;
		}
		
		/// <summary>
		/// Does the same lookup as GetTotalStatValueFromPromotions, but with the local player's
		/// class and current level. Returns 0 when promotion is disabled or there is no player.
		/// </summary>
		public virtual double GetTotalStatValFromPromotions(int statType)
		{
			double val = 0;
			if (((RxServerVars)RxServerVars.instance).GetServerVars().classPromotionEnabled != 0)
			{
				RxHeroLocal player = RxHeroLocal.FindPlayer();
				if (player != null)
				{
					string className = ((RxHeroLocal)player).GetClass();
					int promoLevel = ((RxHeroLocal)player).GetPromotionLevelForClass(((RxHeroLocal)player).GetPlayerClass());
					string columnName = GetStatColumnName(statType);
					val = PSConverter.ToNumber(!RxGlobalAssets.s_classPromotionLevelsCSV.ColExists(columnName)?0:RxGlobalAssets.s_classPromotionLevelsCSV.GetMappedNumber(columnName, className + PSConverter.ImplicitToString(promoLevel)));
				}
			}
			return val;
		}
		
		/// <summary>
		/// Re-runs the panel's promote-button handler; does nothing when no panel is registered.
		/// </summary>
		public virtual void RetryPromotion()
		{
			if (this.m_promotionpanel != null)
			{
				((RxClassPromotionPanel)this.m_promotionpanel).OnPromoteButtonClicked();
			}
		}
		
	}

	public class RxHeroTitleManager : EventDispatcher
	{
		
		/// <summary>
		/// As with the promotion manager, the instance constructed last is the one that instance
		/// returns.
		/// </summary>
		private static RxHeroTitleManager s_instance;
		
		private RxHeroLocal m_hero;
		
		public string activeTitle;

		public static RxHeroTitleManager instance
		{
			get
			{
				return s_instance;
			}
		}
		
		public RxHeroTitleManager()
		{
			s_instance = this;
		}
		
		/// <summary>
		/// activeTitle changes locally at once, before the server has answered the request.
		/// </summary>
		public virtual void SetActiveTitle(string curTitleID)
		{
			this.activeTitle = curTitleID;
			RxSimulation_SetActiveTitleRequest msg = new RxSimulation_SetActiveTitleRequest();
			msg.title = curTitleID;
			RxTransactionServer.instance.SendMessage(msg);
		}
		
		public virtual void RemoveExpiredTitle(string titleID)
		{
			RxSimulation_RemoveExpiredTitleRequest msg = new RxSimulation_RemoveExpiredTitleRequest();
			msg.title = titleID;
			RxTransactionServer.instance.SendMessage(msg);
		}
		
		/// <summary>
		/// Without a local player, the no-title label key is returned in place of a title ID.
		/// </summary>
		public virtual string GetCurrentTitleID()
		{
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player != null)
			{
				return player.GetActiveTitleIDForClass(player.GetPlayerClass());
			}
			return "label_no_title";
		}
		
		/// <summary>
		/// Falls back to an empty vector when there is no local player.
		/// </summary>
		public virtual Vector<string> GetAvailableTitleIDs()
		{
			Vector<string> unlockedTitles = new Vector<string>(0u, false);
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player != null)
			{
				unlockedTitles = player.GetAvailableTitleIDsForClass(player.GetPlayerClass());
			}
			return unlockedTitles;
		}
		
		/// <summary>
		/// Scans the levels above classPromoLevel for the first row of this class that has a
		/// non-empty title. Returns an object with titleIndex and titleName, or null if none is
		/// found. The loop stops at the CSV row count and skips missing rows. For class "mage" at
		/// level 2 it checks "mage3", then "mage4", and returns titleIndex 4 if "mage4" is the
		/// first row with a title.
		/// </summary>
		public virtual object GetNextTitleLevel(string className, int classPromoLevel)
		{
			object nextLevelTitle = Object_fn.Object();
			RxAssetCSV levelCSV = RxGlobalAssets.s_classPromotionLevelsCSV;
			for (int promotionLevel = classPromoLevel + 1; promotionLevel < levelCSV.rows; promotionLevel++)
			{
				string titleName = !levelCSV.RowExists(className + PSConverter.ImplicitToString(promotionLevel)) ? null : levelCSV.GetMappedString("title", className + PSConverter.ImplicitToString(promotionLevel));
				if (PSConverter.ToBoolean(titleName))
				{
					// Dynamic member setters are created on first use and cached in CallSites for
					// later calls.
					if (RxHeroTitleManager.CallSites.Site0 == null)
					{
						RxHeroTitleManager.CallSites.Site0 = new PSSetMember("titleIndex");
					}
					RxHeroTitleManager.CallSites.Site0.SetMemberToInt(nextLevelTitle, promotionLevel);
					if (RxHeroTitleManager.CallSites.Site1 == null)
					{
						RxHeroTitleManager.CallSites.Site1 = new PSSetMember("titleName");
					}
					RxHeroTitleManager.CallSites.Site1.SetMemberToString(nextLevelTitle, titleName);
					return nextLevelTitle;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Returns 0 for a title that has no row in the titles CSV.
		/// </summary>
		public virtual uint GetTitleColor(string title)
		{
			if (RxGlobalAssets.s_classTitlesCSV.RowExists(title))
			{
				return RxGlobalAssets.s_classTitlesCSV.GetMappedUInt("color", title, 0u);
			}
			return 0u;
		}
		
		public static string GetDisplayNameStringTableKeyForTitle(string titleID)
		{
			// Null and the no-title key both map to the no-title label, so the result of
			// GetCurrentTitleID can be passed in directly.
			if (titleID == null || titleID == "label_no_title")
			{
				return "label_no_title";
			}
			return RxGlobalAssets.s_classTitlesCSV.GetMappedString("dispName", titleID);
		}

		private static class CallSites
		{
			public static PSSetMember Site0;
			public static PSSetMember Site1;
		}
		
	}
}
