/*
 * Shows the class-promotion failure view and fills its cost slots for the next promotion level. As
 * skin parts arrive it binds a close button, a retry button, a title label and three currency
 * displays. It then reads the promotion cost table, which it does only once the children exist and
 * the panel is on stage, whichever of OnChildrenCreated or OnAddedToStage happens second. Close
 * just hides the panel. Retry hides it, reopens the "classPromo" game panel and asks the promotion
 * manager to retry.
 */
using _root;
using engine.core;
using engine.resource;
using engine.sound;
using flash.display;
using flash.events;
using flash.external;
using flash.filters;
using flash.geom;
using flash.media;
using flash.net;
using flash.text;
using flash.ui;
using game.actor;
using game.asset;
using game.classpromotion;
using game.core;
using game.messages.abilities;
using game.scene;
using game.ui.core;
using game.ui.data;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using PlayScript;
using PlayScript.DynamicRuntime;
using System.Runtime.CompilerServices;

namespace game.ui3d.classpromotion
{	
	public class RxPromotionFailurePanel : RxPanel
	{		
		protected RxButton m_failretryButton;
		
		protected RxButton m_failcloseButton;
		
		protected RxTextLabel m_failTitle;
		
		/// <summary>
		/// The three requirement slots are filled from the front in the order gold, platinum, soul,
		/// so a slot's index does not fix which currency it shows.
		/// </summary>
		protected RxCurrencyDisplay m_requirement1;
		
		protected RxCurrencyDisplay m_requirement2;
		
		protected RxCurrencyDisplay m_requirement3;
		
		public RxPromotionFailurePanel() : base("class_promotion", "failureView", true, 0u)
		{
			transformCenter = "center";
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			
			if (name == "resultcloseButton")
			{
				m_failcloseButton = element as RxButton;
				m_failcloseButton.SetCallback(OnCloseButtonClicked);
				m_failcloseButton.SetLocaleId("LABEL_CLOSE");
			}
			if (name == "resultButton")
			{
				m_failretryButton = element as RxButton;
				m_failretryButton.SetCallback(OnRetryButtonClicked);
				m_failretryButton.SetLocaleId("LABEL_RETRY");
			}
			else if (name == "resultFailText") {
				m_failTitle = element as RxTextLabel;
				m_failTitle.SetLocaleId("label_promotion_failed");
			}
			else if (name == "requirement1")
			{
				m_requirement1 = element as RxCurrencyDisplay;
				
			}
			else if (name == "requirement2")
			{
				m_requirement2 = element as RxCurrencyDisplay;
				
			}
			else if (name == "requirement3")
			{
				m_requirement3 = element as RxCurrencyDisplay;
				
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			
			// The stage check defers the work when the panel is not shown yet; OnAddedToStage runs
			// SetCurrencyValues later in that case.
			if (success && (stage != null))
			{
				SetCurrencyValues();
			}
		}
		
		/// <summary>
		/// Builds the data object the display reads: a non-purchasable cost entry for the local
		/// hero. It then sets the shown price and an inventory icon looked up by the currency name.
		/// </summary>
		private void SetPromotionRequirement(RxCurrencyDisplay req, string reqCurrency, int reqAmount, bool soulCurrency = false)
		{
			
			var data = new PlayScript.Expando.ExpandoObject();

			data["currencyItemName"] = reqCurrency;
			data["amount"] = reqAmount;
			data["isPurchasable"] = false;
			data["hero"] = RxHeroLocal.FindPlayer();
			data["isCostDisplay"] = true;
			req.SetData(data);
			req.SetPriceValue(reqAmount, -1, true, RxItemPackageAsset.GetInventoryImageUrl(reqCurrency, true, 3u), false, true);
			
		}
		
		private void SetCurrencyValues()
		{
			
			// The array order is the fill order. For example, a level with only platinum and soul
			// costs puts platinum in slot 1 and soul in slot 2, and hides slot 3.
			var currencyToDisplaySet = new []
			{
				m_requirement1,
				m_requirement2,
				m_requirement3
			};

			string currency;
			int amount;
			int nextLevel = RxClassPromotionManager.instance.GetNextPromotionLevel();
			var shownCount = 0;
			// A cost counts as present when its column's string for the level row is non-null;
			// only then is the integer read and a slot used.
			if (RxGlobalAssets.s_classPromotionCostCSV.GetColString("goldcost", nextLevel) != null)
			{
				currency = "gold";
				amount = RxGlobalAssets.s_classPromotionCostCSV.GetColInt("goldcost", nextLevel, 0);
				
				currencyToDisplaySet[shownCount].visible = true;
				
				SetPromotionRequirement(currencyToDisplaySet[shownCount] as RxCurrencyDisplay, currency, amount);
				shownCount++;
			}
			if (RxGlobalAssets.s_classPromotionCostCSV.GetColString("platinumcost", nextLevel) != null)
			{
				currency = "platinum";
				amount = RxGlobalAssets.s_classPromotionCostCSV.GetColInt("platinumcost", nextLevel, 0);
				
				currencyToDisplaySet[shownCount].visible = true;
				SetPromotionRequirement(currencyToDisplaySet[shownCount] as RxCurrencyDisplay, currency, amount);
				shownCount++;
			}
			// Soul costs take the currency item from the "soulname" column and the amount from a
			// separate "soulcost" column.
			if (RxGlobalAssets.s_classPromotionCostCSV.GetColString("soulname", nextLevel) != null)
			{
				currency = RxGlobalAssets.s_classPromotionCostCSV.GetColString("soulname", nextLevel);
				amount = RxGlobalAssets.s_classPromotionCostCSV.GetColInt("soulcost", nextLevel, 0);
				
				currencyToDisplaySet[shownCount].visible = true;
				SetPromotionRequirement(currencyToDisplaySet[shownCount] as RxCurrencyDisplay, currency, amount, true);
				shownCount++;
			}
			// Hides every slot after the last filled one. For example, gold only gives shownCount
			// 1, so slots 2 and 3 are hidden; null slots are skipped.
			var index = shownCount;
			while (index < currencyToDisplaySet.Length)
			{
				
				if (currencyToDisplaySet[index] != null)
				{
					
					currencyToDisplaySet[index].visible = false;
				}
				index++;
			}
		}
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			// When children are not created yet, OnChildrenCreated does the filling instead.
			if (m_childrenCreated)
			{
				SetCurrencyValues();
			}
		}
		
		private void OnCloseButtonClicked()
		{
			Hide();
		}
		
		private void OnRetryButtonClicked()
		{
			// The panel hides before the promotion panel reopens and the retry request is sent.
			Hide();
			Rx3DDialogManager.instance.ShowGamePanel("classPromo", null, null, -1, true);
			RxClassPromotionManager.instance.RetryPromotion();
		}
	}
}
