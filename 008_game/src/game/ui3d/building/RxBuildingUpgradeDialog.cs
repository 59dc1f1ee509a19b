/*
 * Drives a modal building-upgrade dialog: skin parts are bound by name as they load, their
 * callbacks are wired once all children exist, and RefreshDialogState then recomputes stats,
 * prices and button visibility on every Update tick, on each building-state event and after button
 * actions. Button handlers either send an upgrade request or open one of several offer dialogs
 * (buy missing materials, finish this upgrade, instant upgrade, or finish another building when
 * too many are upgrading). Waiting flags set by those actions disable or hide buttons until the
 * matching server response arrives. Listeners and the update-queue entry are added in
 * OnAddedToStage and removed in OnRemovedFromStage, and response handlers clear the flags, close
 * the offer dialog and may hide this dialog.
 */
using flash.display;
using flash.events;
using flash.geom;
using flash.net;
using flash.utils;
using game.actor;
using game.building;
using game.localization;
using game.network;
using game.messages.buildings;
using game.messages.store;
using game.ui;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.dialogs;
using game.ui3d.store;
using engine.core;
using engine.localization;
using engine.math;
using engine.core;
using engine.core;
using engine.math;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using System.Collections.Generic;
using System.Text;
namespace game.ui3d.building
{
	public partial class RxBuildingUpgradeDialog:RxBuildingDialog
	{
		/// <summary>
		/// Set to true by the buy callback of each offer dialog in this class, and cleared by the
		/// purchase-materials and speed-up responses. While it is true, RefreshDialogState disables
		/// the upgrade and instant buttons and hides the finish and speed-up buttons, and
		/// OnInstantUpgradeSelected opens no new instant dialog.
		/// </summary>
		private Boolean m_waitingForMaterialsPurchaseResponse;

		protected RxButton m_upgradeButton;
		protected RxButton m_finishUpgradeButton;

		protected RxButton m_instantUpgradeButton;
		protected RxTextLabel m_instantUpgradeLabel;
		protected RxButton m_speedupUpgradeButton;
		
		protected RxTextLabel m_upgradingUnavailableLabel;
		protected RxBitmap m_upgradeUnavailablePortrait;
		protected RxButton m_requiredUpgradeButton;
		
		protected RxTextLabel m_upgradeDurationLabel;

		/// <summary>
		/// Bound to the upgradingUnlocksLabel skin part; this class only gives it a locale id.
		/// </summary>
		protected RxTextLabel buc;
		
		private RxCurrencyDisplay m_currencyDisplay;
		protected RxDataGrid m_upgradeMaterialsCostDataGrid;
		/// <summary>
		/// Reused as the grid's data provider; ConfigureMaterialCostsDataGrid replaces its source
		/// each time it runs.
		/// </summary>
		protected RxArrayCollection m_upgradeMaterialCostData = new RxArrayCollection();
		/// <summary>
		/// Holds the most recently opened offer dialog, and each Show method overwrites it. The buy
		/// callbacks read this field when clicked rather than a captured local, so they act on
		/// whatever dialog it holds at that moment.
		/// </summary>
		private RxOfferDialog m_offerDialog;
		
		/// <summary>
		/// Set after OnUpgradeSelected sends Upgrade and cleared by the start-upgrade response; it
		/// keeps the upgrade and instant buttons disabled in between.
		/// </summary>
		private Boolean m_waitingForUpgradeResponse;
		/// <summary>
		/// True only after the player buys the speed-up for another building from the
		/// concurrent-upgrade dialog; OnSpeedUpResponse then retries the upgrade of this building
		/// once and resets the flag.
		/// </summary>
		private Boolean m_committedToUpgrading;
		private RxShape m_darkOverlayBG;
		
		private RxButton m_infoButton;
		
		/// <summary>
		/// -1 means no override. Any other value replaces the auto-picked row index in
		/// OnAddedToStage.
		/// </summary>
		private int m_selectedWorker = -1;

		/// <summary>
		/// selectedWorker picks the worker slot the dialog opens on (-1 lets it choose).
		/// </summary>
		public RxBuildingUpgradeDialog(RxBuilding building, int selectedWorker = -1, string xflFileName = "building_dialog", string symbolName = null) : base(building, xflFileName, symbolName)
		{
			m_selectedWorker = selectedWorker;
		}
		
		/// <summary>
		/// Runs once per named skin part and keeps a typed reference to it. Most action parts start
		/// hidden so that RefreshDialogState alone decides whether they appear.
		/// </summary>
		protected override void OnSkinPartAdded(String name, RxUI3DElement element)
		{
			// The base runs first so that the parts it owns (title, stat displays, selection view)
			// are bound as well.
			base.OnSkinPartAdded(name, element);
			
			if(name == "upgradeButton")
			{
				this.m_upgradeButton = element as RxButton;
				this.m_upgradeButton.visible = false;
				this.m_upgradeButton.SetTooltip("building_tooltip_startUpgrade", "top", null, null, null, null, -1, 0.0, 0);
				this.m_upgradeButton.SetLocaleId("building_upgrade_dialog_upgrade",null);
			}
			else if(name == "finishUpgradeButton")
			{
				this.m_finishUpgradeButton = element as RxButton;
				this.m_finishUpgradeButton.SetLocaleId("building_upgrade_dialog_finish_upgrade",null);
				this.m_finishUpgradeButton.visible = false;
			}
			else if(name == "instantButton")
			{
				this.m_instantUpgradeButton = element as RxButton;
				this.m_instantUpgradeButton.visible = false;
				this.m_instantUpgradeButton.SetTooltip("building_tooltip_instantUpgrade", "top", null, null, null, null, -1, 0.0, 0);
				this.m_instantUpgradeButton.SetLocaleId("building_upgrade_dialog_instant",null);
			}
			else if(name == "instantLabel")
			{
				this.m_instantUpgradeLabel = element as RxTextLabel;
				this.m_instantUpgradeLabel.visible = false;
				this.m_instantUpgradeLabel.SetLocaleId("building_upgrade_dialog_instant",null);
			}
			else if(name == "speedupButton")
			{
				this.m_speedupUpgradeButton = element as RxButton;
				this.m_speedupUpgradeButton.SetLocaleId("building_upgrade_dialog_speedup_button",null);
				this.m_speedupUpgradeButton.visible = false;
			}
			else if(name == "upgradingRequiresLabel")
			{
				this.m_upgradingUnavailableLabel = element as RxTextLabel;
				this.m_upgradingUnavailableLabel.visible = false;
			}
			else if(name == "upgradeMaterialsCostGrid")
			{
				this.m_upgradeMaterialsCostDataGrid = element as RxDataGrid;
				// The cost grid is display only, so mouse input is turned off for it and its
				// cells.
				this.m_upgradeMaterialsCostDataGrid.mouseEnabled = false;
				this.m_upgradeMaterialsCostDataGrid.mouseChildren = false;
				this.m_upgradeMaterialsCostDataGrid.visible = false;
			}
			else if(name == "upgradeDuration")
			{
				this.m_upgradeDurationLabel = element as RxTextLabel;
			}
			else if(name == "requiredBuildingUpgradePortrait")
			{
				this.m_upgradeUnavailablePortrait = element as RxBitmap;
			}
			else if(name == "requiredBuildingUpgradeButton")
			{
				this.m_requiredUpgradeButton = element as RxButton;
				this.m_requiredUpgradeButton.SetLocaleId("building_upgrade_dialog_upgrade",null);
			}
			else if(name == "darkOverlayBg")
			{
				this.m_darkOverlayBG = element as RxShape;
			}
			else if(name == "infoButton")
			{
				this.m_infoButton = element as RxButton;
			}
			else if(name == "upgradingUnlocksLabel")
			{
				this.buc = element as RxTextLabel;
				this.buc.SetLocaleId("building_upgrade_dialog_unlocks",null);
			}
			else if(name == "currencyDisplay")
			{
				this.m_currencyDisplay = element as RxCurrencyDisplay;
				this.m_currencyDisplay.visible = false;
			}
		}
		
		/// <summary>
		/// Runs only after every skin part has been bound through OnSkinPartAdded. On success it
		/// attaches callbacks to the parts that exist, then builds the tooltip and the cost rows,
		/// then does the first refresh. On failure nothing beyond the base runs. RefreshDialogState
		/// uses the upgrade, instant and finish buttons without null checks, so the skin must
		/// supply them.
		/// </summary>
		protected override void OnChildrenCreated(Boolean success)
		{
			base.OnChildrenCreated(success);
			
			if(success)
			{
				if(this.m_titleLabel != null)
				{
					// The title text takes the building's own title locale id as its format
					// argument.
					this.m_titleLabel.SetLocaleId("building_label_upgrade",new _root.Array(this.m_building.GetBuildingTitleLocaleId()));
				}				
				
				if(this.m_upgradeButton != null)
				{
					this.m_upgradeButton.SetCallback(this.OnUpgradeSelected);
				}
				
				if(this.m_finishUpgradeButton != null)
				{
					this.m_finishUpgradeButton.SetCallback(this.OnFinishUpgradeSelected);
				}
				
				if(this.m_speedupUpgradeButton != null)
				{
					this.m_speedupUpgradeButton.SetCallback(this.OnSpeedupUpgradeSelected);
				}
				
				
				if(this.m_instantUpgradeButton != null)
				{
					this.m_instantUpgradeButton.SetCallback(this.OnInstantUpgradeSelected);
				}
				
				if(this.m_currencyDisplay != null)
				{
					this.m_currencyDisplay.SetHero(RxHeroLocal.FindPlayer());
					// Item limits shown by the currency display come from the building manager's
					// resource limits, which are the same limits the storage checks use.
					this.m_currencyDisplay.SetCustomItemLimitFunction(RxBuildingManager.instance.GetResourceLimit);
				}

				if(this.m_requiredUpgradeButton != null)
				{
					this.m_requiredUpgradeButton.SetCallback(this.OnRequiredUpgradeButtonClicked);
				}
				
				ConfigureInfoButtonTooltip();
				
				ConfigureMaterialCostsDataGrid();

				// This is the first refresh. It must come after the grid setup so that the grid
				// visibility it sets applies to populated rows.
				RefreshDialogState();
			}
		}

		/// <summary>
		/// Reached when the building manager reports that too many buildings are already upgrading.
		/// It offers the speed-up of the first upgrading building, not this one. On buy, if the
		/// offer requirements pass, it purchases that speed-up, sets m_committedToUpgrading so
		/// OnSpeedUpResponse retries this upgrade, and puts the dialog in a busy state. If the
		/// requirements fail, the callback does nothing and the dialog stays open.
		/// </summary>
		private void ShowMaximumConcurrentUpgradesErrorDialog()
		{
			RxBuilding inProgressBuilding = RxBuildingManager.instance.GetFirstUpgradingBuilding();
			RxStore_OfferInfo offer = inProgressBuilding.GetSpeedUpOffer();
			
			this.m_offerDialog = new RxOfferDialog("purchase_dialogs", "mc/itemListDialog", true, 10);
			this.m_offerDialog.name = "buildingUpgradeFinishConfirmDialog";
			this.m_offerDialog.SetTitleId("building_finish_upgrade_in_progress_dialog_title",null);
			this.m_offerDialog.SetMessageId("building_finish_upgrade_in_progress_dialog_message",null);
			this.m_offerDialog.SetOffer(offer);
			// The single-offer dialogs hide the offer list. The materials dialog below leaves it
			// at its default.
			this.m_offerDialog.SetOfferListVisible(false);
			this.m_offerDialog.SetBuyButtonCallback(delegate(RxOfferDialog dialog) {
				if (RxPurchaseManager3D.CheckOfferRequirements(offer))
				{
					inProgressBuilding.PurchaseSpeedUpBuildingUpgrade();
					m_committedToUpgrading = true;
					m_waitingForMaterialsPurchaseResponse = true;
					m_offerDialog.ToggleBusyState(true);
				}
			});
			this.m_offerDialog.ShowModal(false);
		}

		/// <summary>
		/// Shown by OnUpgradeSelected when the player can't afford the upgrade, using the
		/// building's offer for the missing materials. A successful buy waits for
		/// OnPurchaseUpgradeMaterialsResponse, which closes this offer dialog and hides the upgrade
		/// dialog when the instance id matches.
		/// </summary>
		private void ShowPurchaseMaterialsDialog()
		{
			RxStore_OfferInfo offer = m_building.GetOfferToPurchaseUpgradeMaterials();
			
			this.m_offerDialog = new RxOfferDialog("purchase_dialogs", "mc/itemListDialog", true, 10);
			this.m_offerDialog.name = "buildingUpgradePurchaseMaterialsConfirmDialog";
			this.m_offerDialog.SetTitleId("building_purchase_materials_dialog_title",null);
			this.m_offerDialog.SetMessageId("building_purchase_materials_dialog_message",null);
			this.m_offerDialog.SetOffer(offer);
			this.m_offerDialog.SetBuyButtonCallback(delegate(RxOfferDialog dialog) {
				if (RxPurchaseManager3D.CheckOfferRequirements(offer))
				{
					this.m_building.PurchaseUpgradeMaterials();
					this.m_waitingForMaterialsPurchaseResponse = true;
					this.m_offerDialog.ToggleBusyState(true);
				}
			});
			this.m_offerDialog.ShowModal(false);
		}

		/// <summary>
		/// Opens a second upgrade dialog on top for the building whose requirement blocks this one.
		/// The button is only visible when IsUpgradeNotAvailableDueToRequirements is true, which
		/// needs at least one requirement key, so RequiredUpgradeBuildingInstanceID returns a
		/// non-null id here.
		/// </summary>
		private void OnRequiredUpgradeButtonClicked()
		{
			RxBuildingUpgradeDialog buildingUpgradeDialog = new RxBuildingUpgradeDialog(RxBuildingManager.instance.GetBuildingWithId(this.RequiredUpgradeBuildingInstanceID()), -1, "building_dialog");
			buildingUpgradeDialog.ShowModal(true);
		}
		
		/// <summary>
		/// Checks run in a fixed order: first the concurrent-upgrade limit, then the storage space
		/// for the materials, and only then affordability. A player at the limit therefore sees the
		/// limit dialog even when also short of storage or materials. OnSpeedUpResponse also calls
		/// this method to retry after the blocking upgrade is finished.
		/// </summary>
		private void OnUpgradeSelected()
		{
			if (RxBuildingManager.instance.HasTooManyUpgradingBuildingsToUpgradeMore())
			{
				ShowMaximumConcurrentUpgradesErrorDialog();
				return;
			}
			
			if (!this.m_building.HasEnoughMaterialStorageToPurchaseUpgrade(RxBuildingManager.instance.GetResourceLimits())) {
				ShowInsufficientStorageDialog();
				return;
			}

			if (this.m_building.PlayerCanAffordUpgrade())
			{
				// After the request is sent, both buttons show busy indicators and the dialog
				// waits for OnStartBuildingUpgradeResponse, which hides the dialog.
				this.m_building.Upgrade();

				this.m_upgradeButton.ToggleBusyIndicator(true);
				this.m_finishUpgradeButton.ToggleBusyIndicator(true);
				this.m_waitingForUpgradeResponse = true;
			}
			else
			{
				ShowPurchaseMaterialsDialog();
			}
		}
		
		private void OnSpeedupUpgradeSelected()
		{
			ShowSpeedupDialog();
		}
		
		/// <summary>
		/// Hands this building to the dialog manager's buildingSpeedup panel instead of building an
		/// offer dialog here.
		/// </summary>
		private void ShowSpeedupDialog()
		{
			Rx3DDialogManager.instance.ShowGamePanel("buildingSpeedup", m_building, null, -1, true);
		}
		
		private void OnFinishUpgradeSelected()
		{
			ShowFinishOfferDialog();
		}
		
		/// <summary>
		/// Offers to finish this building's running upgrade. It doesn't set m_committedToUpgrading,
		/// so OnSpeedUpResponse only clears the pending flag and closes the offer dialog, with no
		/// retry.
		/// </summary>
		private void ShowFinishOfferDialog()
		{
			RxStore_OfferInfo offer = m_building.GetSpeedUpOffer();

			this.m_offerDialog = new RxOfferDialog("purchase_dialogs", "mc/itemListDialog", true, 10);
			this.m_offerDialog.name = "buildingUpgradeFinishConfirmDialog";
			this.m_offerDialog.SetTitleId("building_finish_upgrade_dialog_title",null);
			this.m_offerDialog.SetMessageId("building_finish_upgrade_dialog_message",null);
			this.m_offerDialog.SetOffer(offer);
			this.m_offerDialog.SetOfferListVisible(false);
			this.m_offerDialog.SetBuyButtonCallback(delegate(RxOfferDialog dialog) {
				if (RxPurchaseManager3D.CheckOfferRequirements(offer))
				{
					this.m_building.PurchaseSpeedUpBuildingUpgrade();
					this.m_offerDialog.ToggleBusyState(true);
					this.m_waitingForMaterialsPurchaseResponse = true;
				}
			});
			this.m_offerDialog.ShowModal(false);
		}
		
		private void ShowInsufficientStorageDialog()
		{
			RxBuildingInsufficientStorageDialog dialog = new RxBuildingInsufficientStorageDialog(m_building, true, false, string.Empty);
			dialog.ShowModal(true);
		}
		
		/// <summary>
		/// A storage shortfall always wins and shows the storage dialog. Otherwise the instant
		/// offer opens only if no purchase is pending. The refresh runs in every case so the button
		/// states update at once.
		/// </summary>
		private void OnInstantUpgradeSelected()
		{
			if (!this.m_building.HasEnoughMaterialStorageToPurchaseUpgrade(RxBuildingManager.instance.GetResourceLimits()))
			{
				ShowInsufficientStorageDialog();
			}
			else if (!m_waitingForMaterialsPurchaseResponse)
			{
				ShowInstantUpgradeDialog();
			}

			RefreshDialogState();
		}
		
		/// <summary>
		/// On buy, InstantUpgrade is sent and the materials-pending flag is reused, which disables
		/// the upgrade and instant buttons until a response clears it.
		/// </summary>
		private void ShowInstantUpgradeDialog()
		{
			RxStore_OfferInfo offer = m_building.GetOfferToInstantUpgrade();

			this.m_offerDialog = new RxOfferDialog("purchase_dialogs", "mc/itemListDialog", true, 10);
			this.m_offerDialog.name = "buildingUpgradeInstantConfirmDialog";
			this.m_offerDialog.SetTitleId("building_instant_upgrade_dialog_title",null);
			this.m_offerDialog.SetMessageId("building_instant_upgrade_dialog_message",null);
			this.m_offerDialog.SetOffer(offer);
			this.m_offerDialog.SetOfferListVisible(false);
			this.m_offerDialog.SetBuyButtonCallback(delegate(RxOfferDialog dialog) {
				if (RxPurchaseManager3D.CheckOfferRequirements(offer)) {
					this.m_building.InstantUpgrade();
					this.m_waitingForMaterialsPurchaseResponse = true;
					this.m_offerDialog.ToggleBusyState(true);
				}
			});
			this.m_offerDialog.ShowModal(false);
		}
		
		/// <summary>
		/// Runs every frame while the dialog is in the update queue it joins in OnAddedToStage, so
		/// countdowns and button states track the building live.
		/// </summary>
		public override void Update(double deltaTime)
		{
			base.Update(deltaTime);
			RefreshDialogState();
		}
		
		/// <summary>
		/// Builds one grid row for each of the three fixed currency names that appears in the
		/// upgrade cost dictionary, in that fixed order. For example, a cost of {buildingResourceB:
		/// 500} gives a single row with amount 500. Names absent from the cost get no row, and keys
		/// outside the three names are ignored. It is called again whenever the building, its state
		/// or a purchase response may have changed the cost.
		/// </summary>
		protected virtual void ConfigureMaterialCostsDataGrid()
		{
			if (this.m_upgradeMaterialsCostDataGrid != null)
			{
				_root.Array currencies = new _root.Array(new object[]{
							"buildingResourceA",
							"buildingResourceB",
							"buildingResourceC"});

				Dictionary upgradeCost = this.m_building.GetUpgradeCostDictionary();
				_root.Vector<object> data = new _root.Vector<object>();
				string currency;
				_root.Array.ArrayEnumeratorStruct itr = _root.Array.GetValueEnumerator(currencies);
				while (itr.MoveNext())
				{
					currency = (String)(itr.Current);
					if (Support.DynamicIn(upgradeCost, currency))
					{
						// Each row is a dynamic object flagged as a non-purchasable cost display
						// and tied to the local player's hero.
						dynamic currencyCostData = _root.Object_fn.Object();
						currencyCostData.currencyItemName = currency;
						currencyCostData.amount = upgradeCost[currency];
						currencyCostData.isPurchasable = false;
						currencyCostData.hero =  RxHeroLocal.FindPlayer();
						currencyCostData.isCostDisplay = true;
						data.push(currencyCostData);
					}
				}

				m_upgradeMaterialCostData.SetSource(data, true);
				this.m_upgradeMaterialsCostDataGrid.SetDataProvider(m_upgradeMaterialCostData);
			}
		}
		
		
		/// <summary>
		/// The tooltip text is the building's description. Only the last argument depends on the
		/// platform, with one value on mobile and another elsewhere.
		/// </summary>
		private void ConfigureInfoButtonTooltip()
		{
			if(this.m_infoButton != null)
			{
				this.m_infoButton.SetTooltip(this.m_building.GetBuildingDescriptionLocaleId(),
				                             "right",
				                               null,
				                               null,
				                               null,
				                               null,
				                               -1,
				                               0.0,
				                               (RxTarget.IsMobile() ? (uint)1 : (uint)0));
			}
		}
		
		/// <summary>
		/// When the selection view switches buildings, the cost rows and tooltip are rebuilt for
		/// the current m_building before the base handler runs.
		/// </summary>
		protected override void SelectedBuildingDidChange()
		{
			ConfigureMaterialCostsDataGrid();
			ConfigureInfoButtonTooltip();
			base.SelectedBuildingDidChange ();
		}
		
		/// <summary>
		/// Recomputes every stat and button for m_building. Before the children are created it does
		/// nothing beyond the base, which keeps early Update calls harmless.
		/// </summary>
		protected override void RefreshDialogState()
		{
			base.RefreshDialogState();

			if(this.m_childrenCreated)
			{
				if(this.m_building.CanGenerateCollectibleResources())
				{	
					if(this.m_capacityDisplay != null)
					{
						// Shows the capacity gain of the next level, for example 1500 minus 1000
						// gives 500, or the improvement-unavailable sentinel when there is no next
						// level.
						double nextLevelCapacity = PSConverter.ToNumber ((this.m_building.HasNextUpgradeLevel())
						                                                 ? this.m_building.GetNextLevelCapacity() - this.m_building.GetBuildingCapacity()
						                                                 : RxBuildingUpgradeStatDisplay.s_improvementUnavailable);
						m_capacityDisplay.SetCapacityData(m_building.GetItemGenerated(),
						                                  m_building.GetBuildingCapacity(),
						                                  nextLevelCapacity);
					}

					if(this.m_productionDisplay != null)
					{
						double productionPerSecond = m_building.GetItemQuantityGeneratedPerSecond();
						// this is some pretty rough logic, but this gets around number imprecision issues:
						// - The building has a per second production, the quantity generated is 0, so we
						// have to display production in per hour and use production per second to determine
						// the rate
						// - All other cases, current production is in per hour and we can base percentage
						// calculations off of the quantity generated (something more precise)
						double productionQuantity = m_building.GetItemQuantityGenerated();
						// Worked case: at 0.5 per second with a generated quantity of 0, the base
						// uses seconds, so percentageBase is 0.5 × 3600 = 1800 per hour, and a
						// next-level rate of 0.75 gives (0.75 − 0.5) × 3600 = 900. With a quantity
						// of 100 and a next level of 150, the gain is 50.
						bool baseCalculationOffSeconds = productionPerSecond > 0.0 && productionQuantity == 0.0;
						double percentageBase = (!baseCalculationOffSeconds) ? productionQuantity : (productionPerSecond * 3600);
						double nextLevelProduction = (!baseCalculationOffSeconds)
							? m_building.GetNextLevelItemQuantityGenerated() - productionQuantity
							: (m_building.GetNextLevelItemQuantityGeneratedPerSecond() - productionPerSecond) * 3600;
						// The computed gain is replaced by the sentinel at max level, while
						// percentageBase is still passed.
						double nextLevelProductionPercentageChange = (m_building.HasNextUpgradeLevel()) ? nextLevelProduction : RxBuildingUpgradeStatDisplay.s_improvementUnavailable;

						m_productionDisplay.SetProductionData(m_building.GetItemGenerated(),
						                                      percentageBase,
						                                      nextLevelProductionPercentageChange,
						                                      baseCalculationOffSeconds);
					}
				}

				// The overlay is shown exactly while the building is upgrading.
				if (this.m_darkOverlayBG != null)
				{
					this.m_darkOverlayBG.visible = m_building.IsBuildingUpgrading();
				}

				if(this.m_protectionDisplay != null)
				{
					double protection = this.m_building.GetProtectedResourcePercentage();
					// The display hides when protection is NaN or not positive, but its data is
					// still set below.
					bool showProtectionDisplay = !double.IsNaN(protection) && protection > 0;

					this.m_protectionDisplay.visible = showProtectionDisplay;

					var protectionChange = (this.m_building.HasNextUpgradeLevel())
						? this.m_building.GetNextLevelProtectedResourcePercentage() - protection
							: RxBuildingUpgradeStatDisplay.s_improvementUnavailable;
					// Fractions become percentages here, for example 0.2 with a next level of 0.25
					// gives 20 and 5.
					this.m_protectionDisplay.SetResourceProtectionData(protection * 100, 
						protectionChange * 100);
				}

				// Walks the current storage keys and fills m_storageDisplays in order. The index
				// advances only when a display is shown, so a resource without data hides the
				// current slot and the next resource reuses it. The loop stops once every display
				// has been used, and slots past the last filled index are left as they were.
				Dictionary resourceStoragePerLevel = m_building.GetResourceStorageDictionary();
				Dictionary nextLevelResourceStoragePerLevel = m_building.GetNextLevelResourceStorageDictionary();

				int index = 0;
				var resourceKeys = Dictionary.GetKeyEnumerator(resourceStoragePerLevel);
				while (resourceKeys.MoveNext())
				{
					string resource = PSConverter.ToString(resourceKeys.Current);

					if (index >= m_storageDisplays.length)
					{
						break;
					}

					RxBuildingUpgradeStatDisplay storageStatDisplay = (RxBuildingUpgradeStatDisplay)(m_storageDisplays[index]);
					
					// This stays NaN, which hides the slot, when a next level exists but either
					// dictionary lacks this resource.
					double nextLevelStorage = double.NaN;
					
					if (m_building.HasNextUpgradeLevel())
					{
						if (nextLevelResourceStoragePerLevel.hasOwnProperty(resource) && resourceStoragePerLevel.hasOwnProperty(resource))
						{
							nextLevelStorage = PSConverter.ToNumber(nextLevelResourceStoragePerLevel[resource]) - PSConverter.ToNumber(resourceStoragePerLevel[resource]);

							// Only storage buildings of these types show the currency display.
							// Since each matching resource overwrites the item name, the last one
							// walked is the one displayed.
							if (this.m_currencyDisplay != null)
							{
								var buildingGroup = m_building.GetBuildingGroup();
								var buildingType = m_building.GetBuildingType();
								if (buildingType == "scrollStorage" ||
								    buildingGroup == "currencyStorage" ||
								    buildingGroup == "currencyStorages")
								{
									this.m_currencyDisplay.SetCurrencyItemName(resource);
									this.m_currencyDisplay.SetCanPurchase(false);
									this.m_currencyDisplay.visible = true;
								}
							}
						}
					}
					else
					{
						// At max level the sentinel is used instead of a difference.
						nextLevelStorage = RxBuildingUpgradeStatDisplay.s_improvementUnavailable;
					}
					
					if (double.IsNaN(nextLevelStorage))
					{
						storageStatDisplay.visible = false;
					}
					else
					{
						storageStatDisplay.visible = true;
						storageStatDisplay.SetStorageData(resource, 
							PSConverter.ToNumber(resourceStoragePerLevel[resource]),
							nextLevelStorage);
						index++;
					}
				}
				
				// Upgrade and instant buttons appear when the building can be upgraded, and are
				// enabled only while neither a purchase nor an upgrade response is pending.
				Boolean showUpgradeButton = m_building.IsBuildingUpgradable();
				
				this.m_upgradeButton.visible = showUpgradeButton;
				this.m_instantUpgradeButton.visible = showUpgradeButton;
				
				if(this.m_instantUpgradeLabel != null)
				{
					this.m_instantUpgradeLabel.visible = showUpgradeButton;
				}
				
				this.m_upgradeButton.enabled = this.m_instantUpgradeButton.enabled = !(this.m_waitingForMaterialsPurchaseResponse || this.m_waitingForUpgradeResponse);
				
				RxStore_OfferInfo instantOffer = m_building.GetOfferToInstantUpgrade();
				
				// The price comes from the first currency entry of the offer. With no instant
				// offer, the instant button and label are hidden even when the building is
				// upgradable.
				if(instantOffer != null)
				{
					this.m_instantUpgradeButton.SetPriceValue((int)instantOffer.currencies[0].price,
					                                          (int)instantOffer.currencies[0].currency,
					                                          false,
					                                          null,
					                                          false,
					                                          true);
				}
				else
				{
					this.m_instantUpgradeButton.visible = false;
					
					if(this.m_instantUpgradeLabel != null)
					{
						this.m_instantUpgradeLabel.visible = false;
					}
				}

				// The speed-up offer is used without a null check and its price is set even while
				// the finish button is hidden, so GetSpeedUpOffer must return an offer whenever
				// this runs.
				RxStore_OfferInfo speedupOffer = m_building.GetSpeedUpOffer();
				
				// Finish and speed-up show only during an upgrade and disappear while a purchase
				// is pending, so they can't be clicked twice.
				this.m_finishUpgradeButton.visible = this.m_building.IsBuildingUpgrading() &&
					!this.m_waitingForMaterialsPurchaseResponse;
				this.m_finishUpgradeButton.SetPriceValue((int)speedupOffer.currencies[0].price,
				                                         (int)speedupOffer.currencies[0].currency,
				                                         false,
				                                         null,
				                                         false,
				                                         true);
				if(this.m_speedupUpgradeButton != null)
				{
					this.m_speedupUpgradeButton.visible = this.m_building.IsBuildingUpgrading() &&
						!this.m_waitingForMaterialsPurchaseResponse;
				}

				// True when the building is neither upgradable nor upgrading, for example when
				// blocked by a requirement or producing.
				var upgradingUnavailable =
					!this.m_building.IsBuildingUpgradable() &&
					!this.m_building.IsBuildingUpgrading();
					
				if(this.m_upgradingUnavailableLabel != null)
				{
					if(upgradingUnavailable)
					{
						var unavailableText = GetUpgradeUnavailableText();
						this.m_upgradingUnavailableLabel.SetText(unavailableText);
					}
					this.m_upgradingUnavailableLabel.visible = upgradingUnavailable;
				}
				
				if(this.m_upgradeUnavailablePortrait != null)
				{
					string portraitUrl = null;
					if(upgradingUnavailable)
					{
						portraitUrl = GetUpgradeUnavailablePortraitURL();
						this.m_upgradeUnavailablePortrait.SetUrl(portraitUrl);
					}
					
					// The portrait shows only when a non-empty URL was found for the unavailable
					// case.
					this.m_upgradeUnavailablePortrait.visible = (upgradingUnavailable && !string.IsNullOrEmpty(portraitUrl));
					
					if(this.m_requiredUpgradeButton != null)
					{
						// Scroll library and refinery buildings show the shortcut only when they
						// are also not producing and not pending resources. Other buildings need
						// just a blocking requirement and a portrait.
						if(m_building is RxScrollLibraryBuilding || m_building is RxRefineryBuilding)
						{
							bool upgradeExists = this.IsUpgradeNotAvailableDueToRequirements() && !string.IsNullOrEmpty(portraitUrl) && !this.m_building.IsProducingResources();
							bool isLibraryBlockedByResources = m_building as RxScrollLibraryBuilding != null && (m_building as RxScrollLibraryBuilding).IsPendingResources();
							bool isRefineryBlockedByResources = m_building as RxRefineryBuilding != null && (m_building as RxRefineryBuilding).IsPendingResources();

							if (m_building as RxScrollLibraryBuilding != null)
								this.m_requiredUpgradeButton.visible = upgradeExists && !isLibraryBlockedByResources;
							else
								this.m_requiredUpgradeButton.visible = upgradeExists && !isRefineryBlockedByResources;
						}
						else
						{
							this.m_requiredUpgradeButton.visible = this.IsUpgradeNotAvailableDueToRequirements() && !string.IsNullOrEmpty(portraitUrl);
						}
					}
				}
				
				// While upgrading with no purchase pending, the label counts the remaining time,
				// converted from ms (90500 ms becomes 90 s after the int cast truncates).
				// Otherwise it shows the full upgrade time, and it is hidden when the building is
				// neither upgrading nor upgradable.
				if(this.m_upgradeDurationLabel != null && this.m_upgradeButton != null)
				{
					var buildingUpgrading = this.m_building.IsBuildingUpgrading() &&
						!this.m_waitingForMaterialsPurchaseResponse;
					this.m_upgradeDurationLabel.visible = buildingUpgrading ||
						m_building.IsBuildingUpgradable();
					this.m_upgradeDurationLabel.text =
						RxLocalizedDate.SecondsFormattedWithPreset((int)(!buildingUpgrading
						                                                 ? this.m_building.GetUpgradeTimeInSeconds()
						                                                 : this.m_building.GetBuildingUpgradeTimeRemainingMS() / 1000.0),
						                                           11);
				}
				
				if(this.m_upgradeMaterialsCostDataGrid != null)
				{
					// Cost rows are shown exactly when the upgrade button is, since they are the
					// price of that action.
					this.m_upgradeMaterialsCostDataGrid.visible = this.m_upgradeButton.visible;
				}
				
				if(this.m_buildingSelectionView != null)
				{
					// Refreshes the selection rows so the per-building state shown there matches
					// the update above.
					this.m_buildingSelectionView.GetBuildingsDataGrid().RefreshCells();
				}
			}
		}
		
		/// <summary>
		/// The cost is rebuilt before the refresh because a building state change may alter the
		/// next upgrade's cost.
		/// </summary>
		private void OnBuildingStateUpdated(Event @event)
		{
			ConfigureMaterialCostsDataGrid();
			RefreshDialogState();
		}
		
		/// <summary>
		/// The pending flag is cleared and the offer dialog is closed for any response, but this
		/// dialog hides only when the response is for its own building.
		/// </summary>
		private void OnPurchaseUpgradeMaterialsResponse(RxBuildings_PurchaseUpgradeMaterialsResponse msg)
		{
			ConfigureMaterialCostsDataGrid();
			this.m_waitingForMaterialsPurchaseResponse = false;
			
			if(this.m_offerDialog != null)
			{
				this.m_offerDialog.Hide(true);
				this.m_offerDialog = null;
			}
			
			if(msg.instanceId == this.m_building.GetInstanceId())
			{
				Hide(true);
			}
		}
		
		/// <summary>
		/// Hides the dialog on any start-upgrade response, without checking which building it
		/// names.
		/// </summary>
		private void OnStartBuildingUpgradeResponse(RxBuildings_StartBuildingUpgradeResponse msg)
		{
            ConfigureMaterialCostsDataGrid();
			this.m_waitingForUpgradeResponse = false;
			Hide(true);
		}
		
		/// <summary>
		/// Registers the building-state and server listeners and joins the update queue, then picks
		/// the initial row. That row is the first building in the ordered group with a next level,
		/// met requirements and enough storage, or row 0 if none qualifies, and a passed-in
		/// m_selectedWorker overrides it.
		/// </summary>
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			
			RxBuildingManager.instance.addEventListener("buildingStateUpdated", new Action<Event>(this.OnBuildingStateUpdated));
			
			RxTransactionServer.instance.AddListener(RxBuildings_StartBuildingUpgradeResponse.messageId, new Action<RxBuildings_StartBuildingUpgradeResponse>(this.OnStartBuildingUpgradeResponse));
			
			RxTransactionServer.instance.AddListener(RxBuildings_PurchaseUpgradeMaterialsResponse.messageId, new Action<RxBuildings_PurchaseUpgradeMaterialsResponse>(this.OnPurchaseUpgradeMaterialsResponse));
				                                         
			RxTransactionServer.instance.AddListener(RxBuildings_BuildingUpgradeSpeedUpResponse.messageId, new Action<RxBuildings_BuildingUpgradeSpeedUpResponse>(this.OnSpeedUpResponse));

			AddToUpdateQueue();
			
			if(m_buildingSelectionView != null)
			{
				int selectedIndex = 0;
				int index = 0;
				foreach (RxBuilding building in RxBuildingManager.instance.GetOrderedBuildingGroup(m_building.GetBuildingGroup()))
				{
					bool meetsRequirements = building.HasNextUpgradeLevel() && building.SatisfiesRequirementsForUpgrading()
						&& building.HasEnoughMaterialStorageToPurchaseUpgrade(RxBuildingManager.instance.GetResourceLimits());

					if (meetsRequirements)
					{
						selectedIndex = index;
						break;
					}

					index++;
				}

				// set the worker index to point to any passed in data -- this way if we are promoting leveling up a specific worker
				// we can do so and visually display that element to the player.
				if (m_selectedWorker != -1)
					selectedIndex = m_selectedWorker;

				m_buildingSelectionView.GetBuildingsDataGrid().SetSelectedIndex(selectedIndex);
			}
		}
		
		/// <summary>
		/// Undoes each registration made in OnAddedToStage and closes any open offer dialog before
		/// the base removal runs.
		/// </summary>
		protected override void OnRemovedFromStage()
		{
			RemoveFromUpdateQueue();
			RxBuildingManager.instance.removeEventListener("buildingStateUpdated", new Action<Event>(this.OnBuildingStateUpdated));
			RxTransactionServer.instance.RemoveListener(RxBuildings_PurchaseUpgradeMaterialsResponse.messageId, new Action<RxBuildings_PurchaseUpgradeMaterialsResponse>(this.OnPurchaseUpgradeMaterialsResponse));
			RxTransactionServer.instance.RemoveListener(RxBuildings_StartBuildingUpgradeResponse.messageId, new Action<RxBuildings_StartBuildingUpgradeResponse>(this.OnStartBuildingUpgradeResponse));
			RxTransactionServer.instance.RemoveListener(RxBuildings_BuildingUpgradeSpeedUpResponse.messageId, new Action<RxBuildings_BuildingUpgradeSpeedUpResponse>(this.OnSpeedUpResponse));

			
			if(this.m_offerDialog != null)
			{
				this.m_offerDialog.Hide(false);
				this.m_offerDialog = null;
			}
			
			base.OnRemovedFromStage();
		}

		/// <summary>
		/// Text for the unavailable label. A currency building whose group is producing or ready to
		/// collect gets the producing message. Otherwise the first requirement key gives a
		/// "requires building at level" message. It returns an empty string when neither applies.
		/// With several requirements, the dictionary's enumeration order decides which one is
		/// named.
		/// </summary>
		protected virtual String GetUpgradeUnavailableText()
		{
			String notAvailableText = string.Empty;

			if (this.m_building is RxCurrencyBuilding &&
			    (RxBuildingGroupUtils.IsGroupProducingResources(this.m_building) || 
			    RxBuildingGroupUtils.IsGroupReadyToCollect(this.m_building)))
			{
				notAvailableText = RxLocalizationManager.GetStringByName("building_error_currency_currentlyProducing");
			}

			if (notAvailableText.Length == 0)
			{
				// Can't be upgraded, so find out why
				var requirements = this.m_building.GetOtherBuildingRequirementsForUpgrading();
				var requirementKeys = Dictionary.GetKeyEnumerator(requirements);
				while (requirementKeys.MoveNext())
				{
					string otherBuildingId = PSConverter.ToString(requirementKeys.Current);
					var requiredLevel = requirements[otherBuildingId];
					var otherBuildingLocId = RxBuildingManager.GetBuildingTitleLocaleIdForInstanceId(otherBuildingId);
					notAvailableText = RxLocalizationManager.GetStringByName("building_error_upgradingRequires", 
					                                                         new _root.Array(otherBuildingLocId, requiredLevel.ToString()));
					break;
				}
			}

			return notAvailableText;
		}
		
		/// <summary>
		/// Follows the same branches as GetUpgradeUnavailableText. It returns false for a producing
		/// or ready currency building, and otherwise true exactly when the requirement dictionary
		/// has at least one key.
		/// </summary>
		protected virtual Boolean IsUpgradeNotAvailableDueToRequirements()
		{
			String notAvailableText = string.Empty;

			if (this.m_building is RxCurrencyBuilding &&
			    (RxBuildingGroupUtils.IsGroupProducingResources(this.m_building) || 
			    RxBuildingGroupUtils.IsGroupReadyToCollect(this.m_building)))
			{
				return false;
			}

			if (notAvailableText.Length == 0)
			{
				// Can't be upgraded, so find out why
				var requirements = this.m_building.GetOtherBuildingRequirementsForUpgrading();
				var requirementKeys = Dictionary.GetKeyEnumerator(requirements);
				while (requirementKeys.MoveNext())
				{
					string otherBuildingId = PSConverter.ToString(requirementKeys.Current);
					var requiredLevel = requirements[otherBuildingId];
					var otherBuildingLocId = RxBuildingManager.GetBuildingTitleLocaleIdForInstanceId(otherBuildingId);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// The offer dialog is hidden but its reference is kept. The pending flag is cleared before
		/// any retry so the refreshed buttons reflect the finished purchase, and the committed flag
		/// is reset after the retry so it triggers one retry at most.
		/// </summary>
		private void OnSpeedUpResponse (RxBuildings_BuildingUpgradeSpeedUpResponse msg)
		{
			if(this.m_offerDialog != null)
			{
				this.m_offerDialog.Hide(true);
			}

			this.m_waitingForMaterialsPurchaseResponse = false;

			if (this.m_committedToUpgrading) 
			{
				OnUpgradeSelected();
			}

			this.m_committedToUpgrading = false;
		}	
		
		/// <summary>
		/// Returns the first key of the requirement dictionary, or null when the dictionary is
		/// empty.
		/// </summary>
		private String RequiredUpgradeBuildingInstanceID()
		{
			String requiredBuildingInstanceId = null;
				var requirements = this.m_building.GetOtherBuildingRequirementsForUpgrading();
				var requirementKeys = Dictionary.GetKeyEnumerator(requirements);
					while (requirementKeys.MoveNext())
					{
						return PSConverter.ToString(requirementKeys.Current);
					}
			
			return requiredBuildingInstanceId;
		}

		/// <summary>
		/// A producing or ready currency building uses a portrait from a launch parameter. If that
		/// gives null or doesn't apply, the first requirement's building portrait at its required
		/// level is used. It returns null when neither gives a URL.
		/// </summary>
		protected virtual String GetUpgradeUnavailablePortraitURL()
		{
			String portraitUrl = null;
			
			if (this.m_building is RxCurrencyBuilding &&
			    (RxBuildingGroupUtils.IsGroupProducingResources(this.m_building) || 
			    RxBuildingGroupUtils.IsGroupReadyToCollect(this.m_building)))
			{
				portraitUrl = RxLaunchParameters.GetString("buildingCurrencyUpgradeUnavailableProducingPortrait");
			}

			if (portraitUrl == null)
			{
				// Can't be upgraded, so find out why
				var requirements = this.m_building.GetOtherBuildingRequirementsForUpgrading();
				var requirementKeys = Dictionary.GetKeyEnumerator(requirements);
				while (requirementKeys.MoveNext())
				{
					string otherBuildingId = PSConverter.ToString(requirementKeys.Current);
					double requiredLevel = PSConverter.ToNumber(requirements[otherBuildingId]);
					portraitUrl = RxBuildingManager.GetBuildingPortraitUrlForInstanceIdAndLevel(otherBuildingId, requiredLevel);
					break;
				}
			}

			return portraitUrl;
		}
	}
}
