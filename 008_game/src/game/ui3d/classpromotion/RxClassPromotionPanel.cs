/*
 * Runs the class promotion screen for the local hero. Skin parts are stored and set up as they are
 * added. Once the children exist and the panel is on stage, it shows the current, next and maximum
 * promotion levels and the next title. It then fills up to three cost rows from a per-level cost
 * table and a store offer, recording whether the hero can afford each currency. The promote button
 * reads those flags to open a buy dialog or send the promotion request and open the calculating
 * panel. Currency-update and class-change events repeat the refresh until the panel leaves the
 * stage.
 */
using engine.core;
using engine.math;
using game.actor;
using game.asset;
using game.classpromotion;
using game.core;
using game.inventory;
using game.localization;
using game.messages.store;
using game.messages.simulation;
using game.messages.telemetry;
using game.network;
using game.scene;
using game.store;
using game.ui.core;
using game.ui.events;
using game.ui3d.core;
using game.ui3d.classpromotion;
using game.ui3d.controls;
using game.ui3d.dialogs;
using game.ui3d.inventory;
using game.ui3d.store;
using PlayScript;
using _root;

namespace game.ui3d.classpromotion
{
	public class RxClassPromotionPanel : RxPanel
	{
		private RxOfferDialog m_offerDialog;

		private RxTextLabel m_titleField;
		private RxButton m_promoteButton;
		private RxBitmap m_classImg;
		private RxTextLabel m_classTitle;
		private RxTextLabel m_nextTitleLabel;
		private RxButton m_faqButton;
		private RxBusyIndicator m_busyIndicator;
		private RxTextLabel m_curPromoLevel;
		private RxTextLabel m_nextPromoLevel;
		private RxTextLabel m_maxPromoLevel;


		protected RxPromotionStatsView m_promotionStatsView;
		protected RxTextLabel m_requirementsLabel;
		protected RxCurrencyDisplay m_requirement1;
		protected RxCurrencyDisplay m_requirement2;
		protected RxCurrencyDisplay m_requirement3;
		protected RxCurrencyDisplay m_goldCurrency;
		protected RxCurrencyDisplay m_gemCurrency;
		protected RxCurrencyDisplay m_soulCurrency;

		private RxHero m_hero;

		// fields for checking if the hero has enough requiremnts
		// we default to true if we have no cost
		bool hasEnoughGold = true;
		bool hasEnoughGem = true;
		bool hasEnoughSoul = true;
		
		public RxClassPromotionPanel() : base("class_promotion", null, true, 0u)
		{
			transformCenter = "center";
		}

		/// <summary>
		/// Each known part name is cast, stored and, for some parts, configured on the spot. Names
		/// not listed here are dropped and not passed to the base class. m_closeButton is a field
		/// inherited from RxPanel.
		/// </summary>
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "closeButton")
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetApplyDisabledFilters(true);
				m_closeButton.SetCallback(OnCloseButtonClicked, null);
			}
			else if (name == "titleField")
			{
				m_titleField = element as RxTextLabel;
				m_titleField.SetLocaleId("label_promote_class", null);
			}
			else if (name == "faqButton")
			{
				m_faqButton = element as RxButton;
				m_faqButton.SetCallback(OnFAQButtonClicked, null);
			}
			else if (name == "goldCurrencyDisplay")
			{
				m_goldCurrency = element as RxCurrencyDisplay;
				m_goldCurrency.SetCurrencyItemName("gold");
			}
			else if (name == "gemCurrencyDisplay")
			{
				m_gemCurrency = element as RxCurrencyDisplay;
				m_gemCurrency.SetCurrencyItemName("platinum");
			}
			else if (name == "soulCurrencyDisplay")
			{
				m_soulCurrency = element as RxCurrencyDisplay;
				m_soulCurrency.SetCurrencyItemName("special_promote_soul_fine");
				// The soul display only shows the hero's balance; soul material is bought through
				// ShowPurchaseRequirementsDialog instead.
				m_soulCurrency.SetCanPurchase(false);
			}
			else if (name == "curPromotionLabel")
			{
				m_curPromoLevel = element as RxTextLabel;
			}
			else if (name == "nextPromotionLabel")
			{
				m_nextPromoLevel = element as RxTextLabel;
			}
			else if (name == "maxPromotionLabel")
			{
				m_maxPromoLevel = element as RxTextLabel;
			}
			else if (name == "statsView")
			{
				m_promotionStatsView = element as RxPromotionStatsView;
				m_promotionStatsView.SetLevel();
			}
			else if (name == "classPortrait")
			{
				m_classImg = element as RxBitmap;
			}
			else if (name == "classTitle")
			{
				m_classTitle = element as RxTextLabel;
			}
			else if (name == "nextTitleLabel")
			{
				m_nextTitleLabel = element as RxTextLabel;
			}
			else if (name == "requirementsLabel")
			{
				m_requirementsLabel = element as RxTextLabel;
				m_requirementsLabel.SetLocaleId("label_promote_requirements", null);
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
			else if (name == "promoteButton")
			{
				m_promoteButton = element as RxButton;
				m_promoteButton.name = "promoteButton";
				m_promoteButton.SetCallback(OnPromoteButtonClicked, null);
				m_promoteButton.SetLocaleId("label_promote_hero", null);
			}
			else if (name == "busyIndicator")
			{
				m_busyIndicator = element as RxBusyIndicator;
			}
		}

		/// <summary>
		/// Refreshes only if creation succeeded and the panel is already on stage. If it is not yet
		/// on stage, OnAddedToStage does the refresh once m_childrenCreated is set, so the refresh
		/// runs whichever of the two happens last.
		/// </summary>
		override protected void OnChildrenCreated(bool success)
		{
			if (success && stage != null)
			{
				SetValues();
				SetCurrencyDisplays();
			}
		}

		 public virtual void  OnPlayerClassChanged(RxUIEvent @event)
        {
            RxLog.Debug("Class Promotion Panel OnPlayerClassChanged");
            SetValues();
            SetCurrencyDisplays();
		}

		override protected void OnAddedToStage()
		{
			base.OnAddedToStage();
			if (m_childrenCreated)
			{
				// This listener is added on each add to stage and removed in OnRemovedFromStage.
				RxUI.addEventListener("PlayerClassChanged", this.OnPlayerClassChanged);
				
                SetValues();
                SetCurrencyDisplays();
			}
		}

		override protected void OnRemovedFromStage()
		{
			// Removes the listeners added in OnAddedToStage and SetPromotionLevels, so events that
			// fire while the panel is off stage do not refresh hidden labels.
			RxUI.removeEventListener("PlayerClassChanged", OnPlayerClassChanged);
			if (m_hero != null)
			{
				m_hero.removeEventListener("RxCurrencyUpdated", OnCurrencyUpdated);
			}
			base.OnRemovedFromStage();
		}

		private void SetValues()
		{
			// Hands this panel to the promotion manager before the labels are recomputed.
			RxClassPromotionManager.instance.SetPromotionPanel(this);
			SetPromotionLevels();
			SetPromotionRequirements();
		}

		/// <summary>
		/// Must run after SetValues, because m_hero is only assigned in SetPromotionLevels. If no
		/// local player is found, m_hero keeps its earlier value, or null on the first call.
		/// </summary>
		private void SetCurrencyDisplays()
		{
			m_goldCurrency.SetHero(m_hero);
			m_gemCurrency.SetHero(m_hero);
			m_soulCurrency.SetHero(m_hero);
		}

		/// <summary>
		/// The next level is clamped between the current and maximum levels. For example, current 3
		/// and max 5 gives next 4, while current 5 and max 5 gives next 5. SetPromotionRequirements
		/// relies on these label texts to tell when the hero is at max.
		/// </summary>
		private void SetPromotionLevels()
		{
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (hero != null)
			{
				uint calssType = hero.GetPlayerClass();
				int curPromoLevel = hero.GetPromotionLevelForClass(calssType);
				// Temporary text: SetNextTitleInformation below either replaces it with the next
				// title's locale string or clears it.
				m_classTitle.text = hero.GetClass();

				SetCharacterIcon(calssType);
				m_curPromoLevel.text = curPromoLevel.ToString();
				m_nextPromoLevel.text = RxMath.ClampInt(curPromoLevel + 1, curPromoLevel, hero.GetPromotionMaxLevelForClass(calssType)).ToString();
				m_maxPromoLevel.text = hero.GetPromotionMaxLevelForClass(calssType).ToString();
				SetNextTitleInformation(hero.GetClass(), curPromoLevel);

				m_hero = hero;
				if (m_hero != null)
				{
					m_hero.addEventListener("RxCurrencyUpdated", OnCurrencyUpdated);
				}
			}
		}

		private void SetNextTitleInformation(string className, int curPromLevel)
		{
			// The returned object is read for titleIndex and titleName. A null result means there
			// is no next title, so both labels are cleared.
			dynamic nextTitleLevelInfo = RxHeroTitleManager.instance.GetNextTitleLevel(className, curPromLevel);
			if (nextTitleLevelInfo != null)
			{
				m_nextTitleLabel.text = RxLocalizationManager.GetStringByName("label_next_title", Array_fn.Array(new object[] { nextTitleLevelInfo.titleIndex }));
				m_classTitle.SetLocaleId((string)nextTitleLevelInfo.titleName, null);
			}
			else
			{
				m_nextTitleLabel.text = string.Empty;
				m_classTitle.text = string.Empty;
			}
		}

		private void SetCharacterIcon(uint playerClass)
		{
			m_classImg.SetUrl(RxPlayerClassUtils.GetIconForClassWithBkg(playerClass), false);
		}

		/// <summary>
		/// Fills the requirement rows in order: first the store-offer cost (gold or platinum), then
		/// the soul cost, then hides the rows left over. For example, a gold offer of 500 plus a
		/// soul cost of 3 shows row 1 as 500 gold and row 2 as 3 souls, and hides row 3. At max
		/// level, the current and max label texts match, so index stays 0 and every row is hidden.
		/// </summary>
		private void SetPromotionRequirements()
		{
			Array requirements = new Array(m_requirement1, m_requirement2, m_requirement3);
			int index = 0;
			if (m_curPromoLevel.text != m_maxPromoLevel.text)
			{
				// The next level is parsed back from the label text set by SetPromotionLevels, so
				// SetPromotionLevels must run first.
				int nextPromoLevel = int.Parse(m_nextPromoLevel.text);

				// All flags start as true, so a currency with no cost row never blocks promotion.
				hasEnoughGem = hasEnoughGold = hasEnoughSoul = true;
				m_requirementsLabel.visible = true;
				m_promoteButton.enabled = true;

				// get rows col data from csv of cost per level
				string costColString = RxGlobalAssets.s_classPromotionCostCSV.GetColString("currencycost", nextPromoLevel) as string;

				RxStore_OfferInfo offer = null;
				if (costColString != null)
				{
					// The cost column holds a telemetry id, which picks the offer within the
					// special promote aisle.
					offer = RxStore.instance.GetOfferByAisleAndTelemetryId("_special_promote", costColString);
					if (offer != null)
					{
						string currency;
						int reqAmount;
						// Only the offer's first currency entry is read. Code 0 is shown as gold
						// and code 1 as platinum; any other code adds no row and leaves both flags
						// true.
						if (offer.currencies[0].currency == 0u)
						{
							currency = "gold";
							reqAmount = (int)offer.currencies[0].price;
							requirements[index].visible = true;
							hasEnoughGold = SetPromotionRequirement(requirements[index] as RxCurrencyDisplay, currency, reqAmount);
							index++;
						}
						else if (offer.currencies[0].currency == 1u)
						{
							currency = "platinum";
							reqAmount = (int)offer.currencies[0].price;
							requirements[index].visible = true;
							hasEnoughGem = SetPromotionRequirement(requirements[index] as RxCurrencyDisplay, currency, reqAmount);
							index++;
						}
					}
				}

				// The string lookup only tests whether the level has a soul cost; the amount is
				// then read as an int, defaulting to 0.
				string soulCostColString = RxGlobalAssets.s_classPromotionCostCSV.GetColString("soulcost", nextPromoLevel) as string;
				if (soulCostColString != null)
				{
					string currency = "special_promote_soul_fine";
					int soulAmount = RxGlobalAssets.s_classPromotionCostCSV.GetColInt("soulcost", nextPromoLevel, 0);
					requirements[index].visible = true;
					hasEnoughSoul = SetPromotionRequirement(requirements[index] as RxCurrencyDisplay, currency, soulAmount, true);
					index++;
				}
			}
			else
			{
				m_requirementsLabel.visible = false;
				m_promoteButton.enabled = false;
			}

			for (int i = index; i < requirements.length; i++)
			{
				// Null check, because a skin may not provide all three requirement parts.
				if (requirements[i] != null)
				{
					requirements[i].visible = false;
				}
			}
		}

		/// <summary>
		/// Marks the row as a cost display that cannot be bought from. It sets the price and icon
		/// for the currency, then returns whether the local hero holds at least reqAmount of it,
		/// which feeds the hasEnough flags.
		/// </summary>
		private bool SetPromotionRequirement(RxCurrencyDisplay req, string reqCurrency, int reqAmount, bool soulCurrency = false)
		{
			dynamic data = new Object();
			data["currencyItemName"] = reqCurrency;
			data["amount"] = reqAmount;
			data["isPurchasable"] = false;
			data["hero"] = RxHeroLocal.FindPlayer();
			data["isCostDisplay"] = true;

			req.SetData((object)data);
			req.SetPriceValue(reqAmount, -1, true, RxItemPackageAsset.GetInventoryImageUrl(reqCurrency, true, (uint)0x3, false), false, true);

			return RxPurchaseManager3D.LocalHeroHasEnoughCurrency((uint)RxStore.GetCurrencyFromString(reqCurrency) , (uint)reqAmount);
		}

		/// <summary>
		/// A balance change may flip a hasEnough flag, so the whole requirement block is rebuilt.
		/// </summary>
		private void OnCurrencyUpdated(flash.events.Event @event)
		{
			SetPromotionRequirements();
		}

		/// <summary>
		/// Checks the shortfalls in a fixed order: gold, then platinum, then soul material. The
		/// promotion request is sent only when all three flags are true. The busy state hides the
		/// promote button until ShowSuccess or ShowFailure restores it.
		/// </summary>
		public virtual void OnPromoteButtonClicked()
		{
			if (!hasEnoughGold)
			{
				RxPurchaseManager3D.ShowBuyGoldDialog(true);
			}
			else if (!hasEnoughGem)
			{
				RxPurchaseManager3D.ShowBuyPlatinumDialog(true);
			}
			else if (!hasEnoughSoul)
			{
				ShowPurchaseRequirementsDialog();
			}
			else
			{
				ToggleBusyState(true, false);
				RxTransactionServer.instance.SendMessage(new RxSimulation_BuyNextPromotion());
				ShowCalculatingResult();
			}
		}

		private void ShowPurchaseRequirementsDialog() 
		{
			RxStore_OfferInfo materialsOffer = RxClassPromotionManager.instance.GetOfferToPurchasePromotionMaterials();
			// The dialog is kept in m_offerDialog so PurchaseRequirementsResultReceived can close
			// it later.
			m_offerDialog = new RxOfferDialog("purchase_dialogs", "mc/itemListDialog", true, 10);
			m_offerDialog.name = "classPromotionPurchaseMaterialsConfirmDialog";
			m_offerDialog.SetTitleId("promotion_purchase_requirements_dialog_title", null);
			m_offerDialog.SetMessageId("promotion_purchase_requirements_dialog_message", null);
			m_offerDialog.SetOffer(materialsOffer, null, null, null);
			m_offerDialog.SetBuyButtonCallback(OnPurchaseRequirements, null);
			m_offerDialog.ShowModal(false, false, -1, false);
		}

		/// <summary>
		/// If the offer's requirements check fails, nothing further happens here. On success, the
		/// dialog shows as busy while the materials purchase is requested.
		/// </summary>
		private static void OnPurchaseRequirements(RxOfferDialog dialog)
		{
			RxStore_OfferInfo offer = dialog.GetOffer();
			if (RxPurchaseManager3D.CheckOfferRequirements(offer, new RxTelemetry_UIInfo(), false, null))
			{
				dialog.ToggleBusyState(true, null, true);
				RxClassPromotionManager.instance.RequestPurchasePromotionMaterials();
			}
		}

		 public virtual   void PurchaseRequirementsResultReceived(bool success)
		{
			// Closes and forgets the materials dialog whatever the outcome of the purchase.
			if (m_offerDialog != null)
			{
				m_offerDialog.Hide(false);
				m_offerDialog = null;
			}
		}

		/// <summary>
		/// When busy is turned on, the indicator starts and the promote button is hidden. When it
		/// is turned off, the indicator stops and the button's visibility follows
		/// showConfirmButton.
		/// </summary>
		private void ToggleBusyState(bool value, bool showConfirmButton = true)
		{
			if (m_busyIndicator != null)
			{
				if (value)
				{
					m_busyIndicator.Start();
				}
				else
				{
					m_busyIndicator.Stop();
				}
			}

			if (m_promoteButton != null)
			{
				m_promoteButton.visible = value ? false : showConfirmButton;
			}
		}

		private void OnCloseButtonClicked()
		{
			Hide(true);
		}

		public virtual void UpdateText()
		{
			m_promotionStatsView.SetLevel();
			// Only the stats view and labels are refreshed; the currency displays keep the hero
			// they were given earlier.
			SetValues();
		}

		private void OnFAQButtonClicked()
		{
			// Records this panel as the last one seen before the FAQ opens, then the panel closes
			// itself.
			Rx3DDialogManager.instance.SetLastPanelSeen("classPromo", string.Empty);
			Rx3DDialogManager.instance.ShowFAQDialog("classPromo_faq", "class_promotion_faq_title", "class_promotion_faq_description");
			Hide(true);
		}

		private void ShowCalculatingResult()
		{
			Rx3DDialogManager.instance.ShowGamePanel("classPromoCalc", null, null, -1, true);
		}
	
		public virtual void ShowSuccess()
		{
			// Stops the busy state and shows the promote button again before opening the result
			// panel.
			ToggleBusyState(false);
			Rx3DDialogManager.instance.ShowGamePanel("classPromoSuccess", null, null, -1, true);
		}

		public virtual void ShowFailure(bool showErrorMsg = false)
		{
			// Same as ShowSuccess, except that it opens the failure panel.
			ToggleBusyState(false);
			Rx3DDialogManager.instance.ShowGamePanel("classPromoFailure", null, null, -1, true);
		}
	}
}
