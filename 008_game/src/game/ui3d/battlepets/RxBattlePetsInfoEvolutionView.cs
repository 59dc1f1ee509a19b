/*
 * Shows a battle pet's next evolution or hatch step: whether it can happen, what it costs, how
 * long it takes, and buttons that start it. OnSkinPartAdded stores each skin part hidden, then
 * SetPetState and the building, hero and server events call UpdateDisplay, which rebuilds text and
 * visibility from the pet's battle pets CSV row and the failure-reason bitmask from
 * RxBattlePetsManager. The evolve button either requests evolution, opens an offer to buy missing
 * resources and then evolve, or opens a storage dialog. Response listeners are added as each
 * request is sent, removed by their handlers or on leaving the stage, and m_evolutionInProgress
 * keeps the button disabled while a request is pending.
 */
using System;
using _root;
using playscript;
using engine.core;
using game.actor;
using game.asset;
using game.battlepets;
using game.building;
using game.events;
using game.inventory;
using game.messages.inventory;
using game.messages.battlepets;
using game.messages.store;
using game.messages.telemetry;
using game.scene;
using game.ui.core;
using game.ui3d.building;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.dialogs;
using engine.localization;
using flash.events;

namespace game.ui3d.battlepets
{
	public class RxBattlePetsInfoEvolutionView : RxXFLElement
	{
		/// <summary>
		/// Null until SetPetState. UpdateDisplay and the click handlers check it, but
		/// GetEvolveFailureReasons reads it directly, so it must be set before that method runs.
		/// </summary>
		protected RxBattlePets_PetState m_petState;
		
		/// <summary>
		/// One reference shared by the resource-deficit and instant (time-deficit) offers. Opening
		/// either offer replaces it, and the response handlers hide it and set it back to null.
		/// </summary>
		protected RxOfferDialog m_deficitPurchaseOfferDialog;

		protected RxTextLabel m_titleLabel;
		protected RxTextLabel m_headerLabel;
		protected RxTextLabel m_descLabel;
		
		protected RxCurrencyDisplay m_evoResourceDisplay;
		protected RxCurrencyDisplay m_dragonResourceDisplay;
		
		protected RxTextLabel m_durationHeaderLabel;
		protected RxTextLabel m_durationLabel;
		
		protected RxTextLabel m_timeRemainingLabel;
		protected RxTextLabel m_timeRemainingTimeLabel;
		
		protected RxProgressBar m_progressBar;
		
		protected RxButton m_evolveButton;
		protected RxButton m_evolveInstantButton;
		
		protected RxTextLabel m_costHeaderLabel;
		protected RxCurrencyDisplay m_evoResourceCostInfo;
		protected RxCurrencyDisplay m_dragonResourceCostInfo;
		
		/// <summary>
		/// Storage dialog opened when only storage capacity blocks evolving. UpdateDisplay closes
		/// it and clears it once no failure reasons remain.
		/// </summary>
		RxBuildingInsufficientStorageDialog alert;

		/// <summary>
		/// Set when an evolve or buy-then-evolve request is sent and cleared by its response
		/// handler. UpdateDisplay checks it, so a refresh before the reply cannot re-enable the
		/// button.
		/// </summary>
		private bool m_evolutionInProgress;
				
		public RxBattlePetsInfoEvolutionView () : base()
		{
		}
		
		#region UI3D

		/// <summary>
		/// Every known part starts hidden and UpdateDisplay reveals the ones that apply. Names not
		/// handled here go to the base class. Members are used right after the as cast, so the skin
		/// must supply each named part as that type.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{				
			switch (name)
			{
				case "titleLabel":
					m_titleLabel = element as RxTextLabel;
					m_titleLabel.SetLocaleId("battlepet_evolution_title");
					m_titleLabel.visible = false;
					break;
				case "headerLabel":
					m_headerLabel = element as RxTextLabel;
					m_headerLabel.visible = false;
					break;
				case "descLabel":
					m_descLabel = element as RxTextLabel;
					m_descLabel.visible = false;
					break;
				case "evoResourceDisplay":
					m_evoResourceDisplay = element as RxCurrencyDisplay;
					m_evoResourceDisplay.SetCanPurchase(false);
					m_evoResourceDisplay.visible = false;
					break;
				case "dragonResourceDisplay":
					m_dragonResourceDisplay = element as RxCurrencyDisplay;
					m_dragonResourceDisplay.SetCanPurchase(false);
					m_dragonResourceDisplay.visible = false;
					break;
				case "durationHeaderLabel":
					m_durationHeaderLabel = element as RxTextLabel;
					m_durationHeaderLabel.SetLocaleId("battlepet_evolution_duration_header");
					m_durationHeaderLabel.visible = false;
					break;
				case "durationLabel":
					m_durationLabel = element as RxTextLabel;
					m_durationLabel.visible = false;
					break;
				case "timeRemainingLabel":
					m_timeRemainingLabel = element as RxTextLabel;
					m_timeRemainingLabel.SetLocaleId("battlepet_evolution_time_remaining_header");
					m_timeRemainingLabel.visible = false;
					break;
				case "timeRemainingTimeLabel":
					m_timeRemainingTimeLabel = element as RxTextLabel;
					m_timeRemainingTimeLabel.visible = false;
					break;
				case "progressBar":
					m_progressBar = element as RxProgressBar;
					m_progressBar.SetValueLabelVisible(false);
					m_progressBar.visible = false;
					break;
				case "evolveButton":
					m_evolveButton = element as RxButton;
					// Starts disabled as well as hidden. Only UpdateDisplay enables it, once the
					// failure reasons allow it.
					m_evolveButton.SetCallback(OnEvolveButtonClicked, null);
					m_evolveButton.visible = false;
					m_evolveButton.enabled = false;
					break;
				case "evolveInstantButton":
					m_evolveInstantButton = element as RxButton;
					m_evolveInstantButton.SetLocaleId("battlepet_evolution_evolve_instant_button");
					m_evolveInstantButton.SetCallback(OnEvolveInstantButtonClicked, null);
					m_evolveInstantButton.visible = false;
					break;
				case "costHeaderLabel":
					m_costHeaderLabel = element as RxTextLabel;
					m_costHeaderLabel.SetLocaleId("battlepet_evolution_cost_header");
					m_costHeaderLabel.visible = false;
					break;
				case "evoResourceCostInfo":
					m_evoResourceCostInfo = element as RxCurrencyDisplay;
					// Cost displays only show a price, so they ignore the mouse.
					m_evoResourceCostInfo.mouseChildren = false;
					m_evoResourceCostInfo.mouseEnabled = false;
					m_evoResourceCostInfo.SetAutoLayoutLabel(false, false);
					m_evoResourceCostInfo.visible = false;
					break;
				case "dragonResourceCostInfo":
					m_dragonResourceCostInfo = element as RxCurrencyDisplay;
					m_dragonResourceCostInfo.mouseChildren = false;
					m_dragonResourceCostInfo.mouseEnabled = false;
					m_dragonResourceCostInfo.SetAutoLayoutLabel(false, false);
					m_dragonResourceCostInfo.visible = false;
					break;
				default:
					base.OnSkinPartAdded(name, element);
					break;
			}
		}
		
		/// <summary>
		/// Skin parts exist only after this point, so the first hero binding and display pass run
		/// here. They are skipped if creation failed.
		/// </summary>
		protected override void OnChildrenCreated(Boolean success)
		{
			base.OnChildrenCreated(success);
			
			if (success)
			{
				InitializeHero();
				UpdateDisplay();
			}
		}
		
		/// <summary>
		/// The hero event covers a local hero that appears after the view. Building state changes
		/// can change the failure reasons, so they trigger a full redraw.
		/// </summary>
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			
			RxHero.AddGlobalEventListener("RxLocalInitialized", OnHeroInitialized);
			RxBuildingManager.instance.addEventListener("buildingStateUpdated", OnBuildingStateUpdated);
		}
		
		/// <summary>
		/// Also removes the manager response listeners that may still be pending, so a late reply
		/// does not reach a view that has left the stage. With flash events, removing a listener
		/// that was never added does nothing.
		/// </summary>
		protected override void OnRemovedFromStage()
		{
			RxHero.RemoveGlobalEventListener("RxLocalInitialized", OnHeroInitialized);
			RxBuildingManager.instance.removeEventListener("buildingStateUpdated", OnBuildingStateUpdated);
			RxBattlePetsManager.instance.removeEventListener("evolutionResponse", OnEvolutionResponseEvent);
			RxBattlePetsManager.instance.removeEventListener("evolutionResponse", OnDeficitPurchaseThenEvolveResponseEvent);
			RxBattlePetsManager.instance.removeEventListener("timeDeficitPurchaseResponse", OnTimeDeficitPurchaseResponseEvent);

			base.OnRemovedFromStage();
		}
		
		#endregion
		
		#region Event handlers
		
		void OnBuildingStateUpdated(Event @event)
		{
			UpdateDisplay();
		}

		protected virtual void OnHeroInitialized(RxHeroEvent @event)
		{
			InitializeHero();
		}
		
		#endregion

		#region API
		
		/// <summary>
		/// Binds both balance displays to the local player. If there is no player yet, they stay
		/// hidden until OnHeroInitialized calls this again.
		/// </summary>
		protected virtual void InitializeHero()
		{
			var hero = RxHeroLocal.FindPlayer();
			
			if (m_evoResourceDisplay != null)
			{
				if (hero != null)
				{
					m_evoResourceDisplay.SetHero(hero);
					m_evoResourceDisplay.visible = true;
				}
				else
				{
					m_evoResourceDisplay.visible = false;
				}
			}
			
			if (m_dragonResourceDisplay != null)
			{
				if (hero != null)
				{
					m_dragonResourceDisplay.SetHero(hero);
					m_dragonResourceDisplay.visible = true;
				}
				else
				{
					m_dragonResourceDisplay.visible = false;
				}
			}
		}
		
		/// <summary>
		/// Every pet change triggers a full redraw. No state from a previous pet is kept apart from
		/// the flag and dialogs.
		/// </summary>
		public virtual void SetPetState(RxBattlePets_PetState petState)
		{
			m_petState = petState;
			
			UpdateDisplay();
		}
				
		public virtual void Reset()
		{
		}
		
		public override void Update(double deltaTime)
		{
			base.Update(deltaTime);
		}
		
		/// <summary>
		/// Without a pet state only InvalidateDisplayState runs. Otherwise the failure reasons are
		/// read with purchasable resources exempt, so a shortage the player can buy does not block
		/// the button here. The branches below pair bit 16 with the capacity messages and bit 32
		/// with the resources messages.
		/// </summary>
		protected virtual void UpdateDisplay()
		{
			if (m_petState != null)
			{
				var petsCSV = RxGlobalAssets.s_battlePetsCSV;
				var tableGroup = (string)(petsCSV.GetColString("group", m_petState.csvRow));
				var hatchLevel = (int)(petsCSV.GetColInt("level", m_petState.csvRow, 0));
				var failureReasons = GetEvolveFailureReasons(true);
				var onlyStorageFailureReason = (16u == failureReasons);
				var noFailureReasons = (0 == failureReasons);
								
				if (m_evolveButton != null)
				{
					// Enabled only when no request is pending and either nothing blocks evolving
					// or storage alone does, because that click opens the storage dialog. For
					// example, reasons 16 enables it, reasons 48 disables it, and reasons 0
					// disables it while a request is pending.
					m_evolveButton.enabled = !m_evolutionInProgress && (noFailureReasons || onlyStorageFailureReason);
					
					if (noFailureReasons)
					{
						// Counter 1 when evolving is possible right now, else 0. Becoming ready
						// also closes a storage dialog that is still open.
						m_evolveButton.SetCounterValue(1, true);
						
						if (alert != null)
						{
							alert.Hide(true);
							alert = null;
						}
					}
					else
					{
						m_evolveButton.SetCounterValue(0, true);
					}
				}
				
				if (m_titleLabel != null)
				{
					// Hatch level 0 means the pet has not hatched yet, so hatch wording is used
					// instead of evolution wording.
					m_titleLabel.SetLocaleId(hatchLevel != 0 ? "battlepet_evolution_title" : "battlepet_evolution_hatch_title");
					m_titleLabel.visible = true;
				}
				
				// Header and description are hidden on every pass. The branches below then show
				// whichever one applies, so old text does not stay on screen.
				if (m_headerLabel != null)
				{
					m_headerLabel.visible = false;
				}
				
				if (m_descLabel != null)
				{
					m_descLabel.visible = false;
				}
				
				if (m_evolveButton != null)
				{
					m_evolveButton.SetLocaleId(hatchLevel > 0 ? "battlepet_evolution_evolve_button" : "battlepet_evolution_hatch_button");
					m_evolveButton.visible = true;
				}
				
				// evoResult names the CSV row this pet turns into. A null value means no further
				// step from this row.
				var evoRow = (string)(petsCSV.GetColString("evoResult", m_petState.csvRow));
				string localeId = null;

				if (evoRow == null)
				{	
					var quality = (string)(petsCSV.GetColString("quality", m_petState.csvRow));
					// A non-negative CompareQuality result means this row's quality has reached
					// the pet state's maxQuality. In that case the button is hidden. Below the
					// cap, a "not max level" message is shown and the button stays visible.
					var atMaxLevel = (RxInventoryUtils.CompareQuality(quality, m_petState.maxQuality) >= 0);

					if (m_descLabel != null)
					{
						if (! atMaxLevel)
						{
							m_descLabel.SetLocaleId("battlepet_evolution_not_max_level");
						}
						else
						{
							m_descLabel.SetLocaleId("battlepet_evolution_max_quality", new [] { RxInventoryUtils.GetLocIdForQualityIdentifier(quality) });
						}
						
						m_descLabel.visible = true;
					}

					if (m_evolveButton != null)
					{
						if (atMaxLevel)
						{
							m_evolveButton.visible = false;
						}
					}
				}
				else
				{
					// Hatched pet. If ready, the header shows the target row's quality, styled to
					// match. Resources are checked before capacity, so with reasons 48 the
					// resources message is the one shown. That message uses the row's own string
					// id if it has one, else a default.
					if (hatchLevel > 0)
					{
						if (noFailureReasons)
						{
							if (m_headerLabel != null)
							{
								var qualityIdentifier = (string)(petsCSV.GetMappedString("quality", evoRow));
								
								m_headerLabel.SetLocaleId("battlepet_evolution_header", new [] { RxInventoryUtils.GetLocIdForQualityIdentifier(qualityIdentifier) });
								m_headerLabel.StyleForItemQuality(qualityIdentifier);
								m_headerLabel.visible = true;
							}
						}
						else if ((32u & failureReasons) != 0)
						{
							localeId = (string)(petsCSV.GetColString("insufficientResourcesToEvolveStringId", m_petState.csvRow));
							
							if (localeId == null)
							{
								localeId = "battlepet_evolution_insufficient_resources_evolve";
							}
							
							m_descLabel.SetLocaleId(localeId);
							m_descLabel.visible = true;
						}
						else if ((16u & failureReasons) != 0)
						{
							m_descLabel.SetLocaleId("battlepet_evolution_insufficient_capacity_evolve");
							m_descLabel.visible = true;
						}
					}
					else
					{
						// Pet not yet hatched. If the target row has a level above 0, this step
						// finishes the hatch; otherwise it only starts it. Both headers show the
						// pet's display name.
						if (noFailureReasons)
						{
							if (m_headerLabel != null)
							{
								var displayName = (string)(petsCSV.GetColString("displayName", m_petState.csvRow));
								var level = (int)(petsCSV.GetMappedInt("level", evoRow, 0));
								
								if (level > 0)
								{
									m_headerLabel.SetLocaleId("battlepet_evolution_hatch_finish_header", new [] { displayName });
								}
								else
								{
									m_headerLabel.SetLocaleId("battlepet_evolution_hatch_start_header", new [] { displayName });
								}
								
								m_headerLabel.visible = true;
							}
						}
						else if ((32u & failureReasons) != 0)
						{
							localeId = (string)(petsCSV.GetColString("insufficientResourcesToEvolveStringId", m_petState.csvRow));
							
							if (localeId == null)
							{
								localeId = "battlepet_evolution_insufficient_resources_hatch";
							}
							
							m_descLabel.SetLocaleId(localeId);
							m_descLabel.visible = true;
						}
						else if ((16u & failureReasons) != 0)
						{
							m_descLabel.SetLocaleId("battlepet_evolution_insufficient_capacity_hatch");
							m_descLabel.visible = true;
						}
					}
				}
				
				// Resource display
				var evolutionResourceItemName = "battlepet_evolution_" + tableGroup;
				
				// The evolution resource item name is "battlepet_evolution_" plus the pet's group.
				// Its owned amount comes from GetEvolutionResourceAmount, read again on the
				// manager's stateReceived event, not from the hero's inventory.
				if (m_evoResourceDisplay != null)
				{
					m_evoResourceDisplay.SetCurrencyItemName(evolutionResourceItemName);
					m_evoResourceDisplay.SetCustomCurrencyData(RxBattlePetsManager.instance, "stateReceived", GetEvolutionResourceAmount);
					m_evoResourceDisplay.visible = true;
				}
				
				if (m_dragonResourceDisplay != null)
				{
					m_dragonResourceDisplay.SetCurrencyItemName("dragonResource");
					m_dragonResourceDisplay.visible = true;
				}

				// Cost display
				if (m_costHeaderLabel != null)
				{
					// Cost parts are hidden on every pass and shown only for items in the current
					// offer, so an item that leaves the offer also leaves the screen.
					m_costHeaderLabel.visible = false;
				}
				
				if (m_evoResourceCostInfo != null)
				{
					m_evoResourceCostInfo.visible = false;
				}
				
				if (m_dragonResourceCostInfo != null)
				{
					m_dragonResourceCostInfo.visible = false;
				}
				
				// A null offer for the group leaves the whole cost section hidden.
				var evoCostOffer = RxBattlePetsManager.instance.GetEvolutionCostOffer(tableGroup);
				
				if (evoCostOffer != null)
				{
					if (m_costHeaderLabel != null)
					{
						m_costHeaderLabel.visible = true;
					}
					
					dynamic costDisplayData = null;
					
					// Only the group's evolution resource and dragonResource get a display; other
					// offer items are skipped. If the same item appears more than once, the later
					// entry overwrites the earlier one.
					foreach (RxInventory_ItemDescription item in evoCostOffer.items)
					{
						var itemName = item.summaryInfo.fullName;
						var itemAmount = (int)(item.dynamicInfo.quantity);
						var itemUriBase = RxItemPackageAsset.GetInventoryImageUrl(itemName, true, 3u);
						
						if (itemName == evolutionResourceItemName)
						{
							// Evolution resource
							if (m_evoResourceCostInfo != null)
							{
								costDisplayData = _root.Object_fn.Object();
								costDisplayData["currencyItemName"] = itemName;
								costDisplayData["amount"] = itemAmount;
								costDisplayData["isPurchasable"] = false;
								costDisplayData["hero"] = RxHeroLocal.FindPlayer();
								costDisplayData["isCostDisplay"] = true;
								
								m_evoResourceCostInfo.SetData(costDisplayData);
								// Reads its amount through the same custom source as the evolution
								// balance display. The dragon cost display gets no such source.
								m_evoResourceCostInfo.SetCustomCurrencyData(RxBattlePetsManager.instance, "stateReceived", GetEvolutionResourceAmount);
								m_evoResourceCostInfo.SetPriceValue(itemAmount, -1, true, itemUriBase);
								m_evoResourceCostInfo.visible = true;
							}
						}
						else if (itemName == "dragonResource")
						{
							// Dragon resource
							if (m_dragonResourceCostInfo != null)
							{
								costDisplayData = _root.Object_fn.Object();
								costDisplayData["currencyItemName"] = itemName;
								costDisplayData["amount"] = itemAmount;
								costDisplayData["isPurchasable"] = false;
								costDisplayData["hero"] = RxHeroLocal.FindPlayer();
								costDisplayData["isCostDisplay"] = true;
								
								m_dragonResourceCostInfo.SetData(costDisplayData);
								m_dragonResourceCostInfo.SetPriceValue(itemAmount, -1, true, itemUriBase);
								m_dragonResourceCostInfo.visible = true;
							}
						}
					}
				}
				
				// Duration display
				if (evoRow != null)
				{
					// evoDuration comes from the target row and is formatted as seconds. A value
					// of 0 or less, or a missing value, hides both duration parts. These parts are
					// left as they were when evoRow is null.
					var evoDuration = (int)(petsCSV.GetMappedInt("evoDuration", evoRow, 0));

					if (m_durationHeaderLabel != null)
					{
						m_durationHeaderLabel.visible = evoDuration > 0;
					}
					
					if (m_durationLabel != null)
					{
						if (evoDuration > 0)
						{
							m_durationLabel.SetLocaleId("battlepet_evolution_duration_value", new [] 
														{ RxLocalizedDate.SecondsFormattedWithPreset(evoDuration, 11) });
							m_durationLabel.visible = true;
						}
						else
						{
							m_durationLabel.visible = false;
						}
					}
				}
			}
			
			// Runs even without a pet state, so the hidden initial layout is still redrawn.
			InvalidateDisplayState();
		}
		
		/// <summary>
		/// Amount source passed to the currency displays. It returns 0 while no pet is set.
		/// </summary>
		public virtual int GetEvolutionResourceAmount()
		{
			if (m_petState != null)
			{
				return m_petState.numEvolutionResource;
			}
			
			return 0;
		}
		
		/// <summary>
		/// With exemptItems false every missing item counts. With true, purchasable resources are
		/// ignored, so CanEvolve(true) &amp;&amp; !CanEvolve() means the only shortage is something
		/// the player can buy.
		/// </summary>
		protected virtual Boolean CanEvolve(Boolean exemptItems = false)
		{
			return (0 == GetEvolveFailureReasons(exemptItems));
		}
		
		/// <summary>
		/// True only when storage is the sole remaining reason after purchasable resources are
		/// exempted; the reasons must be exactly 16.
		/// </summary>
		protected virtual Boolean HasToUpgradeStorageForEvolving()
		{
			return (16u == GetEvolveFailureReasons(true));
		}
		
		/// <summary>
		/// The check runs per pet group in the manager. Passing the purchasable item names leaves
		/// those items out of the bitmask; passing null checks everything.
		/// </summary>
		protected virtual uint GetEvolveFailureReasons(Boolean exemptItems = false)
		{
			var petsCSV = RxGlobalAssets.s_battlePetsCSV;
			var tableGroup = (string)(petsCSV.GetColString("group", m_petState.csvRow));

			if (exemptItems)
			{
				return RxBattlePetsManager.instance.GetEvolveFailureReasons(tableGroup, RxBattlePetsManager.GetPurchasableResourceItemNames());
			}

			return RxBattlePetsManager.instance.GetEvolveFailureReasons(tableGroup, null); 
		}

		/// <summary>
		/// Tries the options in order: evolve now, then buy the shortfall and evolve, then upgrade
		/// storage, then log an error. For example, lacking only a purchasable resource fails the
		/// first check and passes the second.
		/// </summary>
		protected virtual void OnEvolveButtonClicked()
		{
			RxLog.Debug("RxBattlePetsInfoEvolutionView.OnEvolveButtonClicked");
			
			if (m_petState != null)
			{
				var petsCSV = RxGlobalAssets.s_battlePetsCSV;
				var tableGroup = (string)(petsCSV.GetColString("group", m_petState.csvRow));
				
				if (CanEvolve())
				{
					RxBattlePetsManager.instance.RequestEvolve(tableGroup);
					// Removed by OnEvolutionResponseEvent after the first reply, or by
					// OnRemovedFromStage.
					RxBattlePetsManager.instance.addEventListener("evolutionResponse", OnEvolutionResponseEvent);

					if (m_evolveButton != null)
					{
						m_evolveButton.enabled = false;
					}
					
					// Keeps the button disabled through any UpdateDisplay that runs before the
					// reply.
					m_evolutionInProgress = true;
				}
				else if (CanEvolve(true /* exemptItems */))
				{
					var hatchLevel = (int)(petsCSV.GetColInt("level", m_petState.csvRow, 0));
					var deficitCostOffer = RxBattlePetsManager.instance.GetEvolutionDeficitCostOffer(tableGroup);
					
					m_deficitPurchaseOfferDialog = new RxOfferDialog("purchase_dialogs", "mc/itemListDialog", true, 10);
					m_deficitPurchaseOfferDialog.SetTitleId(hatchLevel > 0 ? "battlepet_evolution_purchase_resources_then_evolve_confirm_title" : "battlepet_evolution_purchase_resources_then_hatch_confirm_title");
					m_deficitPurchaseOfferDialog.SetMessageId(hatchLevel > 0 ? "battlepet_evolution_purchase_resources_then_evolve_confirm_desc" : "battlepet_evolution_purchase_resources_then_hatch_confirm_desc");
					m_deficitPurchaseOfferDialog.SetOffer(deficitCostOffer);
					m_deficitPurchaseOfferDialog.SetBuyButtonCallback(OnDeficitOfferBuyThenEvolveButtonClicked);
					m_deficitPurchaseOfferDialog.ShowModal();
				}
				else if (HasToUpgradeStorageForEvolving())
				{
					// Storage dialog for the building with id "silverStorage_a". If that building
					// does not exist, the click does nothing visible.
					var building = RxBuildingManager.instance.GetBuildingWithId("silverStorage_a");
					
					if (building != null)
					{
						alert = new RxBuildingInsufficientStorageDialog(building);
						alert.ShowModal(true);
					}
				}
				else
				{
					// Reached when none of the three paths applies; the pet group is included in
					// the log.
					RxLog.Error("can not evolve", _root.Object_fn.Object(new [] { "petGroup" }, new object[] { tableGroup }));
				}
			}
		}
		
		/// <summary>
		/// Offers to buy the remaining time for the group. No failure check is made here, and the
		/// dialog hides its item list.
		/// </summary>
		protected virtual void OnEvolveInstantButtonClicked()
		{
			RxLog.Debug("RxBattlePetsInfoEvolutionView.OnEvolveInstantButtonClicked");
			
			if (m_petState != null)
			{
				var petsCSV = RxGlobalAssets.s_battlePetsCSV;
				var tableGroup = (string)(petsCSV.GetColString("group", m_petState.csvRow));
				
				var timeDeficitCostOffer = RxBattlePetsManager.instance.GetEvolutionTimerDeficitCostOffer(tableGroup);
				
				m_deficitPurchaseOfferDialog = new RxOfferDialog("purchase_dialogs", "mc/itemListDialog", true, 10);
				m_deficitPurchaseOfferDialog.SetTitleId("battlepet_evolution_instant_confirm_title");
				m_deficitPurchaseOfferDialog.SetMessageId("battlepet_evolution_instant_confirm_desc");
				m_deficitPurchaseOfferDialog.SetOffer(timeDeficitCostOffer);
				m_deficitPurchaseOfferDialog.SetBuyButtonCallback(OnEvolveInstantOfferBuyButtonClicked);
				m_deficitPurchaseOfferDialog.SetOfferListVisible(false);
				m_deficitPurchaseOfferDialog.ShowModal();
			}
		}
		
		/// <summary>
		/// The dialog stays open in its busy state until OnTimeDeficitPurchaseResponseEvent closes
		/// it.
		/// </summary>
		protected virtual void OnEvolveInstantOfferBuyButtonClicked(RxOfferDialog dialog)
		{
			RxLog.Debug("RxBattlePetsInfoEvolutionView.OnEvolveInstantOfferBuyButtonClicked");
			
			if (m_petState != null)
			{
				var petsCSV = RxGlobalAssets.s_battlePetsCSV;
				var tableGroup = (string)(petsCSV.GetColString("group", m_petState.csvRow));
				
				RxBattlePetsManager.instance.RequestPurchaseTimeDeficit(tableGroup);
				m_deficitPurchaseOfferDialog.ToggleBusyState();
				
				RxBattlePetsManager.instance.addEventListener("timeDeficitPurchaseResponse", OnTimeDeficitPurchaseResponseEvent);
			}
		}
		
		/// <summary>
		/// Closes the dialog whatever the outcome. The display is not redrawn here.
		/// </summary>
		protected virtual void OnTimeDeficitPurchaseResponseEvent(RxBattlePetsEvent @event)
		{
			RxLog.Debug("RxBattlePetsInfoEvolutionView.OnTimeDeficitPurchaseResponseEvent");
			
			RxBattlePetsManager.instance.removeEventListener("timeDeficitPurchaseResponse", OnTimeDeficitPurchaseResponseEvent);
			
			if (m_deficitPurchaseOfferDialog != null)
			{
				m_deficitPurchaseOfferDialog.Hide();
				m_deficitPurchaseOfferDialog = null;
			}
		}
		
		/// <summary>
		/// Purchase only, no evolve. The listener is added and the dialog set busy only when the
		/// manager accepts the request; otherwise the dialog stays open as it was.
		/// </summary>
		protected virtual void OnDeficitOfferBuyButtonClicked(RxOfferDialog dialog)
		{
			RxLog.Debug("RxBattlePetsInfoEvolutionView.OnDeficitOfferBuyButtonClicked");
			
			if (m_petState != null)
			{
				var petsCSV = RxGlobalAssets.s_battlePetsCSV;
				var tableGroup = (string)(petsCSV.GetColString("group", m_petState.csvRow));
				
				RxTelemetry_UIInfo telemetryData = RxUITelemetry.CreateUITelemetryDataObject(string.Empty, "petInfo",
					"evolutionbutton", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName());
				
				if (RxBattlePetsManager.instance.RequestPurchaseDeficitEvolutionResources(tableGroup, telemetryData))
				{
					m_deficitPurchaseOfferDialog.ToggleBusyState();

					RxBattlePetsManager.instance.addEventListener("deficitPurchaseResponse", OnDeficitPurchaseResponseEvent);
				}
			}
		}
		
		/// <summary>
		/// Detaches itself and closes the dialog on any reply.
		/// </summary>
		protected virtual void OnDeficitPurchaseResponseEvent(RxBattlePetsEvent @event)
		{
			RxLog.Debug("RxBattlePetsInfoEvolutionView.OnDeficitPurchaseResponseEvent");
			
			RxBattlePetsManager.instance.removeEventListener("deficitPurchaseResponse", OnDeficitPurchaseResponseEvent);
			
			if (m_deficitPurchaseOfferDialog != null)
			{
				m_deficitPurchaseOfferDialog.Hide();
				m_deficitPurchaseOfferDialog = null;
			}
		}
		
		/// <summary>
		/// One combined request buys the shortfall and evolves. Its reply arrives as
		/// "evolutionResponse", so it gets its own handler that also closes the dialog. If the
		/// manager rejects the request, the button, flag and dialog stay unchanged.
		/// </summary>
		protected virtual void OnDeficitOfferBuyThenEvolveButtonClicked(RxOfferDialog dialog)
		{
			RxLog.Debug("RxBattlePetsInfoEvolutionView.OnDeficitOfferBuyThenEvolveButtonClicked");
			
			if (m_petState != null)
			{
				var petsCSV = RxGlobalAssets.s_battlePetsCSV;
				var tableGroup = (string)(petsCSV.GetColString("group", m_petState.csvRow));
				
				RxTelemetry_UIInfo telemetryData = RxUITelemetry.CreateUITelemetryDataObject(string.Empty, "petInfo",
					"evolutionbutton", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName());
				
				if (RxBattlePetsManager.instance.RequestPurchaseDeficitEvolutionResourcesThenEvolve(tableGroup, telemetryData))
				{
					if (m_evolveButton != null)
					{
						m_evolveButton.enabled = false;
					}
					
					m_evolutionInProgress = true;
					
					m_deficitPurchaseOfferDialog.ToggleBusyState();

					RxBattlePetsManager.instance.addEventListener("evolutionResponse", OnDeficitPurchaseThenEvolveResponseEvent);
				}
			}
		}
		
		/// <summary>
		/// The flag is cleared and the display redrawn before checking success, so a failed evolve
		/// also re-enables the button. After success, a level of 1 or less in the pet's current row
		/// opens the modal hatch-result panel.
		/// </summary>
		protected virtual void OnEvolutionResponseEvent(RxBattlePetsEvent @event)
		{
			RxLog.Debug("RxBattlePetsInfoEvolutionView.OnEvolutionResponseEvent");
			
			m_evolutionInProgress = false;
			
			UpdateDisplay();

			RxBattlePetsManager.instance.removeEventListener("evolutionResponse", OnEvolutionResponseEvent);

			if (@event.GetSuccess() && m_petState != null)
			{
				var petsCSV = RxGlobalAssets.s_battlePetsCSV;
				var level = (int)(petsCSV.GetColInt("level", m_petState.csvRow, 0));
				
				if (level <= 1)
				{
					Rx3DDialogManager.instance.ShowGamePanel("battlepets_hatch_result", m_petState, null /* useAssetName */, -1 /* layer */, true /* showModal */);
				}
			}
		}
		
		/// <summary>
		/// Same as OnEvolutionResponseEvent, and also closes the deficit offer, which stayed busy
		/// until this reply.
		/// </summary>
		protected virtual void OnDeficitPurchaseThenEvolveResponseEvent(RxBattlePetsEvent @event)
		{
			RxLog.Debug("RxBattlePetsInfoEvolutionView.OnDeficitPurchaseThenEvolveResponseEvent");
			
			m_evolutionInProgress = false;
			
			UpdateDisplay();
			
			if (m_deficitPurchaseOfferDialog != null)
			{
				m_deficitPurchaseOfferDialog.Hide();
				m_deficitPurchaseOfferDialog = null;
			}
			
			RxBattlePetsManager.instance.removeEventListener("evolutionResponse", OnDeficitPurchaseThenEvolveResponseEvent);

			if (@event.GetSuccess() && m_petState != null)
			{
				var petsCSV = RxGlobalAssets.s_battlePetsCSV;
				var level = (int)(petsCSV.GetColInt("level", m_petState.csvRow, 0));
				
				if (level <= 1)
				{
					Rx3DDialogManager.instance.ShowGamePanel("battlepets_hatch_result", m_petState, null /* useAssetName */, -1 /* layer */, true /* showModal */);
				}
			}
		}
		
		#endregion
	}
}
