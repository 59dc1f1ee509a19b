/*
 * Bottom-of-screen action menu for the selected building, kept as one shared instance. Open
 * creates the instance or retargets it, and Close hides it. Named buttons and labels are captured
 * as the layout loads and wired to handlers that open game panels, collect, or start an
 * instant-finish purchase. Each Update reruns ConfigureButtonsForSelectedBuilding, so visibility,
 * level, title and price follow the building. While on stage, the menu listens for speed-up
 * responses and building manager events, and it unhooks them and clears the shared instance when
 * removed.
 */
using System;
using game.messages.store;
using game.actor;
using PlayScript;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.store;
using game.ui3d.dialogs;
using game.messages.buildings;
using flash.events;
using game.building;
using game.network;
using game.ui;
using game.ui.events;
using _root;
namespace game.ui3d.building
{
	public class RxBuildingButtons : RxTooltipBase
	{
		/// <summary>
		/// Set in Open and cleared only in OnRemovedFromStage. IsOpen therefore stays true after
		/// Hide until the menu actually leaves the stage.
		/// </summary>
		private static RxBuildingButtons s_instance;

		private RxButton m_infoButton;

		private RxButton m_upgradeButton;

		private RxButton m_instantButton;

		private RxButton m_speedUpButton;

		private RxButton m_makeScrollsButton;

		private RxButton m_collectButton;

		private RxButton m_storageButton;

		private RxTextLabel m_buildingTitleLabel;

		private RxTextLabel m_buildingLevelLabel;

		private RxUIElementContainer m_buttonsGroup;

		/// <summary>
		/// The layout parts read this field while loading, and Open can replace it on a live
		/// instance.
		/// </summary>
		private RxBuildingActor m_selectedBuildingActor;

		/// <summary>
		/// The instant-finish confirmation currently shown, if any. OnSpeedUpResponse hides it and
		/// sets this field back to null.
		/// </summary>
		private RxOfferDialog m_offerDialog;

		public RxBuildingButtons(RxBuildingActor buildingActor)  : base()
		{
			m_selectedBuildingActor = buildingActor;
			m_centerAligned = true;
			mouseChildren = true;
			// The layout is made once the building is set: its skin parts read it, and a layout already loaded adds them at once.
			CreateFromXFL("building_buttons", null, false);
		}

		public static bool IsOpen()
		{
			return s_instance != null;
		}

		public static void Close()
		{
			bool isOpen = s_instance != null;
			if (isOpen)
			{
				s_instance.Hide(false);
			}
		}

		/// <summary>
		/// When a menu is already open, only the actor is swapped and the buttons are reconfigured;
		/// the layout is not rebuilt. Otherwise a new instance is created, named and shown.
		/// </summary>
		public static void Open(RxBuildingActor buildingActor)
		{
			bool isOpen = s_instance != null;
			if (isOpen)
			{
				s_instance.m_selectedBuildingActor = buildingActor;
				s_instance.ConfigureButtonsForSelectedBuilding();
			}
			else
			{
				s_instance = new RxBuildingButtons(buildingActor);
				s_instance.name = "buildingActorMenu";
				s_instance.Show(false, 2, true, -1);
			}
		}

		/// <summary>
		/// Every hide path, including a building state reset, deselects all buildings before the
		/// base hide runs.
		/// </summary>
		public override void Hide(bool animate = false)
		{
			RxBuildingManager.instance.OnAllBuildingsDeselected();
			base.Hide(animate);
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			// Both dimensions are set to NaN (0/0). The buttons are then configured at once, so
			// the first frame already matches the building.
			m_width = (0.0 / 0.0);
			m_height = (0.0 / 0.0);
			ConfigureButtonsForSelectedBuilding();
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			// All buttons share bottom alignment for their tooltips. Each button gets a callback,
			// fixed label layout, tooltip text and a locale label.
			string tooltipAlign = "bottom";
			bool isInfoButton = name == "infoButton";
			if (isInfoButton)
			{
				m_infoButton = (((object)element) as RxButton);
				m_infoButton.SetCallback(new Action(OnInfoSelected), null);
				m_infoButton.SetAutoLayoutLabel(false, false);
				m_infoButton.SetTooltip("building_tooltip_info", tooltipAlign, null, null, null, null, -1, 0.0, 0u);
				m_infoButton.SetLocaleId("building_button_info", null);
			}
			else
			{
				bool isUpgradeButton = name == "upgradeButton";
				if (isUpgradeButton)
				{
					m_upgradeButton = (((object)element) as RxButton);
					m_upgradeButton.SetCallback(new Action(OnUpgradeSelected), null);
					m_upgradeButton.SetAutoLayoutLabel(false, false);
					m_upgradeButton.SetTooltip("building_tooltip_upgrade", tooltipAlign, null, null, null, null, -1, 0.0, 0u);
					m_upgradeButton.SetLocaleId("building_button_upgrade", null);
				}
				else
				{
					bool isInstantButton = name == "instantButton";
					if (isInstantButton)
					{
						m_instantButton = (((object)element) as RxButton);
						m_instantButton.SetCallback(new Action(OnInstantSelected), null);
						m_instantButton.SetAutoLayoutLabel(false, false);
						m_instantButton.SetTooltip("building_label_instant", tooltipAlign, null, null, null, null, -1, 0.0, 0u);
						m_instantButton.SetLocaleId("building_button_instant", null);
					}
					else
					{
						bool isSpeedUpButton = name == "speedUpButton";
						if (isSpeedUpButton)
						{
							m_speedUpButton = (((object)element) as RxButton);
							m_speedUpButton.SetCallback(new Action(OnSpeedUpSelected), null);
							m_speedUpButton.SetAutoLayoutLabel(false, false);
							m_speedUpButton.SetTooltip("building_tooltip_speedup", tooltipAlign, null, null, null, null, -1, 0.0, 0u);
							m_speedUpButton.SetLocaleId("building_button_speedup", null);
						}
						else
						{
							bool isMakeScrollsButton = name == "makeScrollsButton";
							if (isMakeScrollsButton)
							{
								m_makeScrollsButton = (((object)element) as RxButton);
								m_makeScrollsButton.SetCallback(new Action(OnMakeSelected), null);
								m_makeScrollsButton.SetAutoLayoutLabel(false, false);
								// The make button's text depends on the kind of building. A
								// building that is not a scroll library, currency building or
								// refinery leaves it with no tooltip or label.
								bool isScrollLibrary = m_selectedBuildingActor.GetBuilding() is RxScrollLibraryBuilding;
								if (isScrollLibrary)
								{
									m_makeScrollsButton.SetTooltip("building_tooltip_makeScrolls", tooltipAlign, null, null, null, null, -1, 0.0, 0u);
									m_makeScrollsButton.SetLocaleId("building_button_makeScrolls", null);
								}
								else
								{
									bool isCurrencyBuilding = m_selectedBuildingActor.GetBuilding() is RxCurrencyBuilding;
									if (isCurrencyBuilding)
									{
										m_makeScrollsButton.SetTooltip("building_tooltip_makeCurrency", tooltipAlign, null, null, null, null, -1, 0.0, 0u);
										m_makeScrollsButton.SetLocaleId("building_button_makeCurrency", null);
									}
									else
									{
										bool isRefinery = m_selectedBuildingActor.GetBuilding() is RxRefineryBuilding;
										if (isRefinery)
										{
											m_makeScrollsButton.SetTooltip("building_tooltip_makeRefinery", tooltipAlign, null, null, null, null, -1, 0.0, 0u);
											m_makeScrollsButton.SetLocaleId("building_button_makeRefinery", null);
										}
									}
								}
							}
							else
							{
								bool isCollectButton = name == "collectButton";
								if (isCollectButton)
								{
									m_collectButton = (((object)element) as RxButton);
									m_collectButton.SetCallback(new Action(OnCollectSelected), null);
									m_collectButton.SetAutoLayoutLabel(false, false);
									m_collectButton.SetTooltip("building_tooltip_collect", tooltipAlign, null, null, null, null, -1, 0.0, 0u);
									m_collectButton.SetLocaleId("building_button_collect", null);
								}
								else
								{
									bool isStorageButton = name == "storageButton";
									if (isStorageButton)
									{
										m_storageButton = (((object)element) as RxButton);
										m_storageButton.SetCallback(new Action(OnStorageSelected), null);
										m_storageButton.SetAutoLayoutLabel(false, false);
										m_storageButton.SetTooltip("building_tooltip_storage", tooltipAlign, null, null, null, null, -1, 0.0, 0u);
										m_storageButton.SetLocaleId("building_button_storage", null);
									}
									else
									{
										bool isTitleLabel = name == "buildingTitle";
										if (isTitleLabel)
										{
											m_buildingTitleLabel = (((object)element) as RxTextLabel);
											m_buildingTitleLabel.SetLocaleId(GetBuilding().GetBuildingTitleLocaleId(), null, false);
										}
										else
										{
											bool isButtonsGroup = name == "buttonsGroup";
											if (isButtonsGroup)
											{
												m_buttonsGroup = (((object)element) as RxUIElementContainer);
												// Any resize of the button row recenters it, because
												// buttons appear and disappear with the building's
												// state.
												m_buttonsGroup.addEventListener("resize", new Action<RxUIEvent>(RecenterButtonsGroup), false, 0, true);
											}
											else
											{
												bool isLevelLabel = name == "singleBuildingLevelLabel";
												if (isLevelLabel)
												{
													m_buildingLevelLabel = (((object)element) as RxTextLabel);
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			// Each listener added here is removed in OnRemovedFromStage.
			RxTransactionServer.instance.AddListener(RxBuildings_BuildingUpgradeSpeedUpResponse.messageId, new Action<RxBuildings_BuildingUpgradeSpeedUpResponse>(OnSpeedUpResponse));
			RxBuildingManager.instance.addEventListener("buildingStateReset", new Action<Event>(OnBuildingStateReset), false, 0, false);
			RxBuildingManager.instance.addEventListener("buildingSelected", new Action<RxBuildingEvent>(OnBuildingSelected), false, 0, false);
			AddToUpdateQueue();
		}

		protected override void OnRemovedFromStage()
		{
			// Clearing the shared instance first means the next Open builds a fresh menu rather
			// than reusing this one.
			s_instance = null;
			RemoveFromUpdateQueue();
			RxBuildingManager.instance.removeEventListener("buildingSelected", new Action<RxBuildingEvent>(OnBuildingSelected), false);
			RxBuildingManager.instance.removeEventListener("buildingStateReset", new Action<Event>(OnBuildingStateReset), false);
			RxTransactionServer.instance.RemoveListener(RxBuildings_BuildingUpgradeSpeedUpResponse.messageId, new Action<RxBuildings_BuildingUpgradeSpeedUpResponse>(OnSpeedUpResponse));
			bool hasButtonsGroup = m_buttonsGroup != null;
			if (hasButtonsGroup)
			{
				m_buttonsGroup.removeEventListener("resize", new Action<RxUIEvent>(RecenterButtonsGroup), false);
			}
			base.OnRemovedFromStage();
		}

		protected virtual void OnBuildingStateReset(Event @event)
		{
			Hide(false);
		}

		protected virtual void OnBuildingSelected(RxBuildingEvent @event)
		{
		}

		protected override void PositionDialog()
		{
			// The menu docks only while it has a parent and has not been dragged; m_draggedX stays
			// NaN until a drag sets it.
			bool shouldDock = parent != null && isNaN_fn.isNaN(m_draggedX);
			if (shouldDock)
			{
				AnchorToStage();
				RecenterButtonsGroup(null);
			}
		}

		public virtual void OnBuildingTargeted()
		{
		}

		/// <summary>
		/// Centers the menu horizontally with its bottom edge 6 units above the stage bottom. For
		/// example, a 1000 by 600 stage and 400 by 100 bounds give x 300 and y 494.
		/// </summary>
		private void AnchorToStage()
		{
			x = RxUI3DStage.instance.width * 0.5 - m_bounds.width / 2.0;
			y = (double)RxUI3DStage.instance.height - m_bounds.height - 6.0;
		}

		private void AnchorToBuilding()
		{
			RxBuildingActor selectedBuildingActor = m_selectedBuildingActor;
			bool hasSelectedActor = selectedBuildingActor != null;
			if (hasSelectedActor)
			{
				AnchorToActor(selectedBuildingActor, "bottom", null, true);
			}
		}

		private RxBuilding GetBuilding()
		{
			return m_selectedBuildingActor.GetBuilding();
		}

		/// <summary>
		/// Reconfiguring every frame keeps the buttons in step with upgrade timers and readiness
		/// without listening for specific changes.
		/// </summary>
		public override void Update(double deltaTime)
		{
			base.Update(deltaTime);
			ConfigureButtonsForSelectedBuilding();
		}

		/// <summary>
		/// Centers the button row inside the menu. For example, a menu 500 wide with a row 300 wide
		/// puts the row at x 100. Nothing happens before the children exist.
		/// </summary>
		private void RecenterButtonsGroup(RxUIEvent @event = null)
		{
			bool childrenCreated = m_childrenCreated;
			if (childrenCreated)
			{
				m_buttonsGroup.x = width / 2.0 - m_buttonsGroup.width / 2.0;
			}
		}

		private void ConfigureButtonsForSelectedBuilding()
		{
			bool childrenCreated = m_childrenCreated;
			if (childrenCreated)
			{
				RxBuildingActor selectedBuildingActor = m_selectedBuildingActor;
				bool hasInfoButton = m_infoButton != null;
				if (hasInfoButton)
				{
					// Info and upgrade are mutually exclusive: info shows only when the group has
					// no next upgrade level.
					m_infoButton.visible = !RxBuildingGroupUtils.GroupHasNextUpgradeLevel(GetBuilding());
				}
				bool hasLevelLabel = m_buildingLevelLabel != null;
				if (hasLevelLabel)
				{
					m_buildingLevelLabel.SetLocaleId("building_label_level", Array_fn.Array(new double[]
					{
						GetBuilding().GetLevel()
					}), false);
				}
				bool hasTitleLabel = m_buildingTitleLabel != null;
				if (hasTitleLabel)
				{
					m_buildingTitleLabel.SetLocaleId(GetBuilding().GetBuildingTitleLocaleId(), null, false);
				}
				RxStore_OfferInfo rxStore_OfferInfo = null;
				bool isUpgrading = selectedBuildingActor.IsUpgrading();
				if (isUpgrading)
				{
					// A speed-up offer is looked up only while upgrading. Its first currency entry
					// sets the instant button's price.
					rxStore_OfferInfo = RxBuildingGroupUtils.GetSpeedUpOfferForUpgradingGroup(GetBuilding());
				}
				bool hasUpgradeButton = m_upgradeButton != null;
				if (hasUpgradeButton)
				{
					m_upgradeButton.visible = RxBuildingGroupUtils.GroupHasNextUpgradeLevel(GetBuilding());
				}
				bool hasInstantButton = m_instantButton != null;
				if (hasInstantButton)
				{
					m_instantButton.visible = selectedBuildingActor.IsUpgrading();
					bool hasSpeedUpOffer = rxStore_OfferInfo != null;
					if (hasSpeedUpOffer)
					{
						m_instantButton.SetPriceValue((int)rxStore_OfferInfo.currencies[0].price, (int)rxStore_OfferInfo.currencies[0].currency, false, null, false, true);
					}
				}
				bool hasSpeedUpButton = m_speedUpButton != null;
				if (hasSpeedUpButton)
				{
					m_speedUpButton.visible = selectedBuildingActor.IsUpgrading();
				}
				bool hasMakeScrollsButton = m_makeScrollsButton != null;
				if (hasMakeScrollsButton)
				{
					// The make button needs one of the three producing kinds and no upgrade in
					// progress.
					m_makeScrollsButton.visible = (!selectedBuildingActor.IsUpgrading() && (GetBuilding() is RxScrollLibraryBuilding || GetBuilding() is RxCurrencyBuilding || GetBuilding() is RxRefineryBuilding));
				}
				bool hasCollectButton = m_collectButton != null;
				if (hasCollectButton)
				{
					// The collect button is visible whenever the building can collect, but it is
					// enabled only once the actor is also ready.
					m_collectButton.visible = GetBuilding().CanCollectResources();
					m_collectButton.enabled = (GetBuilding().CanCollectResources() && selectedBuildingActor.IsReadyToCollect());
				}
				bool hasStorageButton = m_storageButton != null;
				if (hasStorageButton)
				{
					m_storageButton.visible = (GetBuilding().GetBuildingType() == "fishStorage");
				}
			}
		}

		/// <summary>
		/// Fish storage gets its own info panel, and every other building uses the general one.
		/// </summary>
		private void OnInfoSelected()
		{
			RxBuilding building = GetBuilding();
			bool isFishStorage = building.GetBuildingType() == "fishStorage";
			if (isFishStorage)
			{
				Rx3DDialogManager.instance.ShowGamePanel("buildingFishstorageInfo", GetBuilding(), null, -1, true);
			}
			else
			{
				Rx3DDialogManager.instance.ShowGamePanel("buildingInfoPanel", GetBuilding(), null, -1, true);
			}
		}

		/// <summary>
		/// Picks the upgrade panel by kind. The scroll library is matched by class and the others
		/// by building type string, with the general upgrade panel as the fallback.
		/// </summary>
		private void OnUpgradeSelected()
		{
			RxBuilding building = GetBuilding();
			bool isScrollLibrary = building is RxScrollLibraryBuilding;
			if (isScrollLibrary)
			{
				Rx3DDialogManager.instance.ShowGamePanel("buildingUpgradeScrollLibrary", building, null, -1, true);
			}
			else
			{
				bool isFishery = building.GetBuildingType() == "fishery";
				if (isFishery)
				{
					Rx3DDialogManager.instance.ShowGamePanel("buildingFisheryUpgrade", building, null, -1, true);
				}
				else
				{
					bool isFishStorage = building.GetBuildingType() == "fishStorage";
					if (isFishStorage)
					{
						Rx3DDialogManager.instance.ShowGamePanel("buildingFishstorageUpgrade", building, null, -1, true);
					}
					else
					{
						bool isRefinery = building.GetBuildingType() == "refinery";
						if (isRefinery)
						{
							Rx3DDialogManager.instance.ShowGamePanel("buildingRefineryUpgrade", building, null, -1, true);
						}
						else
						{
							Rx3DDialogManager.instance.ShowGamePanel("buildingUpgrade", building, null, -1, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Opens the production panel for the three producing kinds. Any other building opens
		/// nothing.
		/// </summary>
		private void OnMakeSelected()
		{
			RxBuilding building = GetBuilding();
			bool isScrollLibrary = building is RxScrollLibraryBuilding;
			if (isScrollLibrary)
			{
				Rx3DDialogManager.instance.ShowGamePanel("buildingScrollProduction", building, null, -1, true);
			}
			else
			{
				bool isCurrencyBuilding = building is RxCurrencyBuilding;
				if (isCurrencyBuilding)
				{
					Rx3DDialogManager.instance.ShowGamePanel("buildingCurrencyProduction", building, null, -1, true);
				}
				else
				{
					bool isRefinery = building is RxRefineryBuilding;
					if (isRefinery)
					{
						Rx3DDialogManager.instance.ShowGamePanel("buildingRefineryProduction", building, null, -1, true);
					}
				}
			}
		}

		private void OnStorageSelected()
		{
			RxBuilding building = GetBuilding();
			bool isFishStorage = building.GetBuildingType() == "fishStorage";
			if (isFishStorage)
			{
				Rx3DDialogManager.instance.ShowGamePanel("buildingFishstorage", building, null, -1, true);
			}
		}

		private void OnCollectSelected()
		{
			m_selectedBuildingActor.CollectBuildingActor();
		}

		private void OnInstantSelected()
		{
			ShowInstantDialog();
		}

		private void OnSpeedUpSelected()
		{
			ShowSpeedupDialog();
		}

		private void OnBuildingDialogButtonClicked(RxAlert dialog, int result)
		{
			bool isConfirmed = result == 0;
			if (isConfirmed)
			{
				GetBuilding().Upgrade();
			}
		}

		/// <summary>
		/// The speed-up panel targets the building that is upgrading in the group, which may not be
		/// the selected one. If no building is upgrading, nothing opens.
		/// </summary>
		private void ShowSpeedupDialog()
		{
			RxBuilding upgradingBuildingInGroup = RxBuildingGroupUtils.GetUpgradingBuildingInGroup(GetBuilding());
			bool hasUpgradingBuilding = upgradingBuildingInGroup != null;
			if (hasUpgradingBuilding)
			{
				Rx3DDialogManager.instance.ShowGamePanel("buildingSpeedup", upgradingBuildingInGroup, null, -1, true);
			}
		}

		/// <summary>
		/// Builds a modal offer dialog for finishing the group's upgrade at once. The dialog stays
		/// open through the purchase and is closed by OnSpeedUpResponse.
		/// </summary>
		private void ShowInstantDialog()
		{
			RxBuilding buildingToSpeedUp = RxBuildingGroupUtils.GetUpgradingBuildingInGroup(GetBuilding());
			bool hasBuildingToSpeedUp = buildingToSpeedUp != null;
			if (hasBuildingToSpeedUp)
			{
				RxStore_OfferInfo speedUpOffer = buildingToSpeedUp.GetSpeedUpOffer(false);
				m_offerDialog = new RxOfferDialog("purchase_dialogs", "mc/itemListDialog", true, 10);
				m_offerDialog.name = "buildingButtonInstantConfirmDialog";
				m_offerDialog.SetTitleId("building_finish_upgrade_dialog_title", null);
				m_offerDialog.SetMessageId("building_finish_upgrade_dialog_message", null);
				m_offerDialog.SetOffer(speedUpOffer, null, null, null);
				m_offerDialog.SetOfferListVisible(false);
				m_offerDialog.SetBuyButtonCallback(delegate(RxOfferDialog dialog)
				{
					// The buy callback checks the offer requirements again at click time. On
					// success, it requests the purchase and puts the dialog into its busy state
					// while the server answers.
					bool canBuy = speedUpOffer != null && buildingToSpeedUp != null && m_offerDialog != null && RxPurchaseManager3D.CheckOfferRequirements(speedUpOffer, null, false, null);
					if (canBuy)
					{
						buildingToSpeedUp.PurchaseSpeedUpBuildingUpgrade();
						m_offerDialog.ToggleBusyState(true, null, true);
					}
				}, null);
				m_offerDialog.ShowModal(false, false, -1, false);
			}
		}

		/// <summary>
		/// Any speed-up response closes the open dialog, whatever the response contains.
		/// </summary>
		private void OnSpeedUpResponse(RxBuildings_BuildingUpgradeSpeedUpResponse msg)
		{
			bool hasOfferDialog = m_offerDialog != null;
			if (hasOfferDialog)
			{
				m_offerDialog.Hide(true);
				m_offerDialog = null;
			}
		}
	}
}
