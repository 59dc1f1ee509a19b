/*
 * Represents one building in the scene as an actor and ties it to the building data that
 * RxBuildingManager holds under this actor's entity id, which every query looks up again through
 * GetBuilding. InitializeActorState creates the status tooltip and subscribes to the manager and
 * game event dispatcher, and Delete unsubscribes from the same three events. Every frame
 * PostUpdate decides whether the model is shown and tracks whether the building group is
 * producing, so it can start or stop the working effect. Player interaction either collects the
 * group's output or selects the building. When storage or inventory is too full, it shows a
 * warning or a dialog instead.
 */
using game.building;
using game.graphics;
using game.ui3d.building;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.panels;
using game.ui3d.store;
using game.battlepets;
using game.core;
using game.scene;
using engine.core;
using away3d;
using flash.events;
using PlayScript.DynamicRuntime;
using _root;
using System;

namespace game.actor
{
	public class RxBuildingActor : RxActorState
	{
		/// <summary>
		/// Production states of the building group, kept in m_buildingGroupProductionState and
		/// compared each frame in PostUpdate.
		/// </summary>
		private const int BUILDING_GROUP_PROUDCTION_STATE_UNINITIALIZED = 0;
		private const int BUILDING_GROUP_PRODUCTION_STATE_FULL = 1;
		private const int BUILDING_GROUP_PRODUCTION_STATE_PRODUCING = 2;

		private const string UPGRADING_VFX = "building_upgrading";
		private const string ROLLOVER_VFX = "building_rollover";
		private const string SELECT_VFX = "building_select";

		private const string UPGRADE_COMPLETE_VFX = "building_upgrade_complete";
		private const string NEW_BUILDING_ADDED_VFX = "building_add_building";

		private RxBuildingActorStatusTooltip m_buildingActorTooltip = null;
		private RxBuildingActorNameplate m_buildingName = null;

		/// <summary>
		/// Starts at the uninitialized state (0), which neither computed state uses, so the first
		/// visible PostUpdate always counts as a change and sets the working effect.
		/// </summary>
		private int m_buildingGroupProductionState = 0;

		public RxBuildingActor(int phase, int entityType, string entityId, RxActor owner)
			: base(phase, entityType, entityId, owner, -1)
		{
		}

		protected override void InitializeActorState(View3D view, RxGameCamera gameCamera, double x, double y, double maxLifetime, double triggerX, double triggerY, int ownerId, double angle, Vector<uint> idlePath, string spawnerName, int team, int faction, int level, int xpIncrementLevel, int spawnNode, int dead, string controllerName)
		{
			// The base state must be initialized before the tooltip is built on this actor.
			base.InitializeActorState(view, gameCamera, x, y, maxLifetime, triggerX, triggerY, ownerId, angle, idlePath, spawnerName, team, faction, level, xpIncrementLevel, spawnNode, dead, controllerName);

			m_buildingActorTooltip = new RxBuildingActorStatusTooltip(this);
			m_buildingActorTooltip.Show(false, 1, false, -1);

			RxBuildingManager.instance.addEventListener("buildingStateUpdated", new Action<Event>(OnBuildingStateUpdated));
			RxBuildingManager.instance.addEventListener("buildingFinishedUpgrading", new Action<RxBuildingEvent>(OnBuildingFinishedUpgrading));
			// The final flash-style arguments are useCapture, priority and useWeakReference, so
			// only this listener is registered weakly.
			RxGameEventDispatcher.instance.addEventListener("buildingShowNewlyUpgradedEffects", new Action<Event>(OnBuildingCanShowNewlyUpgradedEffects), false, 0, true);
		}

		public virtual RxBuilding GetBuilding()
		{
			// Nothing is cached, so the result reflects the manager's current data and is null if
			// no building has this id.
			return RxBuildingManager.instance.GetBuildingWithId(
				m_entityId
			);
		}

		/// <summary>
		/// Reports seconds left on whichever building in this group is upgrading, not necessarily
		/// this building. For example, 90000 ms remaining gives 90. It returns 0 when nothing is
		/// upgrading or no time is left.
		/// </summary>
		public virtual double GetUpgradeTimeRemaining()
		{
			RxBuilding upgradingBuilding = RxBuildingGroupUtils.GetUpgradingBuildingInGroup(GetBuilding());
			if (upgradingBuilding!=null && upgradingBuilding.GetBuildingUpgradeTimeRemainingMS()>0)
			{
				return (upgradingBuilding.GetBuildingUpgradeTimeRemainingMS()) / 1000;
			}
			return 0;
		}

		public virtual double GetUpgradeTimePassed()
		{
			// For example, a 120 s upgrade with 90 s remaining gives 30. With no upgrade in the
			// group, both values are 0, so the result is 0.
			return GetTotalUpgradeTime() - GetUpgradeTimeRemaining();
		}

		public virtual double GetTotalUpgradeTime()
		{
			RxBuilding upgradingBuilding = RxBuildingGroupUtils.GetUpgradingBuildingInGroup(GetBuilding());
			if (upgradingBuilding!=null) {
				return upgradingBuilding.GetUpgradeTimeInSeconds();
			}

			return 0;
		}

		/// <summary>
		/// Auto-collect buildings try to collect first. The building is selected only if nothing
		/// was collected, so a blocked collection still opens the selection.
		/// </summary>
		public virtual void OnBuildingInteract()
		{
			RxBuilding building = GetBuilding();
			if (building != null) {
				bool collectedBuildingAutomatically = false;
				if (building.IsAutoCollectOnInteract()) {
					collectedBuildingAutomatically = CollectBuildingActor();
				}

				if (!collectedBuildingAutomatically) {
					RxBuildingManager.instance.OnBuildingSelected(this);
				}
			}
		}

		/// <summary>
		/// Returns true only when the group was actually collected. Currency buildings test the
		/// capacity of the group's ready building, and other buildings test the whole group. A full
		/// inventory takes precedence over full storage when choosing which dialog to show.
		/// </summary>
		public virtual bool CollectBuildingActor()
		{
			bool collected = false;
			RxBuilding building = GetBuilding();

			if (IsReadyToCollect()) {
				bool collectingTooFullToCollectAll = false;
				if (building is RxCurrencyBuilding) {
					collectingTooFullToCollectAll = IsTooFullToCollectResource();
				} else {
					collectingTooFullToCollectAll = IsTooFullToCollectAll();
				}

				bool collectingIntoInventoryAndInventoryIsFull = ShouldGoToInventoryAndInventoryIsFull(building);

				if (collectingTooFullToCollectAll || collectingIntoInventoryAndInventoryIsFull) {
					// Only these three kinds get a dialog that offers a remedy. Any other building
					// just shows a floating "full" warning.
					if (building is RxScrollLibraryBuilding || building is RxRefineryBuilding || building is RxCurrencyBuilding) {
						if (collectingIntoInventoryAndInventoryIsFull) {
							ShowInventoryPurchaseSlotDialog(building);
						} else {
							ShowCannotCollectDialog(building);
						}
					} else {
						DisplayFullWarning();
					}
				} else {
					collected = true;
					PlayCollectVfx();
					RxBuildingGroupUtils.CollectGroup(GetBuilding());
				}
			} else if (building is RxRefineryBuilding && RxBattlePetsManager.instance.GetExcessiveClaws().length > 0) {
				Rx3DDialogManager.instance.ShowGamePanel("buildingRefineryProduction", building);
			}

			return collected;
		}

		public virtual void PlayCollectVfx()
		{
			// The effect comes from the group's ready building, so nothing plays when no building
			// in the group is ready.
			RxBuilding readyBuilding = RxBuildingGroupUtils.GetReadyBuildingInGroup(GetBuilding());
			if (readyBuilding != null) {
				PlayVFXByName(readyBuilding.GetCollectionVfx(),false);
			}
		}

		private void DisplayFullWarning()
		{
			RxFloatingTextTooltip tooltip = new RxBuildingFullFloatingTextTooltip(3, "building_dialog", "buildingErrorText", false);
			tooltip.SetTextLocaleId("building_error_full");
			tooltip.AnchorToActor(this, "top");
			tooltip.Show();
		}

		/// <summary>
		/// Picks the storage building that limits this kind of building and builds a one-button
		/// alert. If that storage can still be upgraded, the button opens its upgrade dialog.
		/// Otherwise it points elsewhere: the pets shop for currency, the pet list for scrolls.
		/// Refinery storage gets a message only, with no callback.
		/// </summary>
		private void ShowCannotCollectDialog(RxBuilding b)
		{
			RxBuilding storageBuilding = null;
			RxAlert alert = new RxAlert();
			alert.SetTitleId("building_insufficient_storage");

			if (b is RxCurrencyBuilding) {
				// Assumes a currency storage exists for this building's instance id; the next line
				// dereferences it without a null check.
				storageBuilding = RxBuildingManager.instance.GetCurrencyStorage(b.GetInstanceId());
				if (storageBuilding.HasNextUpgradeLevel()) {
					alert.SetMessageId("building_error_insufficient_currencyStorage");
					alert.SetButtonClickCallback(new Action(() =>
					{
						string currencyId = storageBuilding.GetInstanceId();
						// The last character of the storage id selects the upgrade option: "A"
						// gives 0, "B" gives 1, "C" gives 2, and anything else leaves -1.
						string lastLetter = _root.String.charAt(currencyId, currencyId.Length - 1);
						int optionIndex = -1;
						if(lastLetter == "A" || lastLetter == "B" || lastLetter == "C"){
							optionIndex = lastLetter[0] - 'A';
						}
						RxBuildingUpgradeDialog dialog = new RxBuildingUpgradeDialog(storageBuilding, optionIndex);
						dialog.ShowModal();
					}));
				} else {
					alert.SetMessageId("building_error_cannotCollect_currencyStorage");
					alert.SetButtonClickCallback(new Action(() =>
					{
						RxShopPanel.ToggleShop(false,"pets","hud_shop",-1,"");
					}));
				}
			} else if (b is RxScrollLibraryBuilding) {
				storageBuilding = RxBuildingManager.instance.GetBuildingWithId("scrollStorage");
				if (storageBuilding.HasNextUpgradeLevel()) {
					alert.SetMessageId("building_error_insufficient_scrollStorage");
					alert.SetButtonClickCallback(new Action(() =>
					{
						RxBuildingUpgradeDialog dialog = new RxBuildingUpgradeDialog(storageBuilding);
						dialog.ShowModal();
					}));
				} else {
					alert.SetMessageId("building_error_cannotCollect_scrollStorage");
					alert.SetButtonClickCallback(new Action(() =>
					{
						Rx3DDialogManager.instance.ShowGamePanel("battlepets_list");
					}));
				}
			} else {
				alert.SetMessageId("building_error_cannotCollect_refineryStorage");
			}

			alert.SetAutoCloseOnButtonClick(true);
			alert.ConfigureButtonVisiblity(true, false, false);
			alert.SetAcceptButtonLabel("button_label_okay");
			alert.ShowModal();

		}

		private void ShowInventoryPurchaseSlotDialog(RxBuilding building)
		{
			// Asks for as many extra inventory slots as the building generates items, converted to
			// an int.
			int spaceToRequest = PSConverter.ToInt(building.GetItemQuantityGenerated());

			RxPurchaseManager3D.ShowAddInventoryCapacityDialog(false,spaceToRequest,"dialog_message_not_enough_inventory_space_to_collect");
		}

		/// <summary>
		/// Queues the building's model for loading as soon as it is asked for. Without a building,
		/// the base actor's character is used.
		/// </summary>
		public override string GetCharacter()
		{
			RxBuilding building = GetBuilding();
			if (building != null) {
				string model = building.GetModel();
				if (model!=null)
				{
					RxActorLoad.instance.QueueCharacterLoad(model);
				}
				return model;
			}

			return base.GetCharacter();
		}

		protected override void PostUpdate(double deltaTime)
		{
			base.PostUpdate(deltaTime);

			// Visibility is left alone while a script has hidden the actor.
			if (m_hiddenDueToScript == false)
			{
				RxBuilding b = GetBuilding();
				// A newly unlocked building stays hidden until it has no upgrade start time (NaN).
				// The global debug flag or the layoutEditor launch parameter forces every building
				// visible.
				bool visible = b != null && (!b.IsNewlyUnlockedBuilding() || double.IsNaN(b.GetUpgradeStartTime()));
				if (RxMaster.AlwaysShowAllRxBuildingActors() || RxLaunchParameters.GetBoolean("layoutEditor")) {
					visible = true;
				}

				if (isModelVisible() != visible) {
					setModelVisible(visible);
				}

				// Production state is tracked only while visible, so hidden buildings neither
				// start nor stop working effects.
				if (visible) {
					int previousBuildingProductionState = m_buildingGroupProductionState;
					m_buildingGroupProductionState = IsBuildingProducing() ? BUILDING_GROUP_PRODUCTION_STATE_PRODUCING : BUILDING_GROUP_PRODUCTION_STATE_FULL;
					if (previousBuildingProductionState != m_buildingGroupProductionState) {
						BuildingGroupProductionStateChanged();
					}
				}
			}
		}

		public override bool SetIsTargeted(bool t)
		{
			bool result = base.SetIsTargeted(t);

			// The rollover effect is kept on un-target if this actor is the selected building, so
			// selection stays highlighted.
			if (t) {
				PlayVFXByName(ROLLOVER_VFX, true);
			} else if ((object)RxBuildingManager.instance.GetCurrentlySelectedBuildingActor() != (object)this) {
				KillVFXByName(ROLLOVER_VFX);
			}

			if (m_buildingName != null) {
				// The nameplate shows on hover only for unselected buildings, because OnSelected
				// hides it.
				if (t && (object)RxBuildingManager.instance.GetCurrentlySelectedBuildingActor() != (object)this) {
					m_buildingName.Show(false, 2);
				} else {
					m_buildingName.Hide(false);
				}
			}

			return result;
		}

		protected override void UpdateContextualScript()
		{
			base.UpdateContextualScript();

			// Paired with OnBuildingStateUpdated, which kills this looping effect once no building
			// in the group is upgrading.
			if (IsUpgrading()) {
				PlayVFXByName(RxBuildingActor.UPGRADING_VFX, true);
			}
		}

		public virtual void OnSelected()
		{
			PlayVFXByName(RxBuildingActor.SELECT_VFX, true);

			if (m_buildingName != null) {
				m_buildingName.Hide(false);
			}

			RxBuildingButtons.Open(this);
		}

		public virtual void OnUnselected()
		{
			KillVFXByName(RxBuildingActor.SELECT_VFX);
			KillVFXByName(RxBuildingActor.ROLLOVER_VFX);
		}

		/// <summary>
		/// Runs for every building state update from the manager, not only ones about this
		/// building. It marks the contextual script for re-evaluation.
		/// </summary>
		protected virtual void OnBuildingStateUpdated(Event @event)
		{
			RxBuilding building = GetBuilding();
			InvalidateContextualScript();

			if (!IsUpgrading()) {
				KillVFXByName(RxBuildingActor.UPGRADING_VFX);
			}
		}

		/// <summary>
		/// A full group stops the looping working effect and a producing group starts it. Buildings
		/// with no working effect are skipped, which also covers a missing building.
		/// </summary>
		protected virtual void BuildingGroupProductionStateChanged()
		{
			RxBuilding buildingForGroup = GetBuilding();
			string workingVfx = buildingForGroup == null ? null : buildingForGroup.GetWorkingVfx();
			if (!string.IsNullOrEmpty(workingVfx)) {
				if (m_buildingGroupProductionState == BUILDING_GROUP_PRODUCTION_STATE_FULL) {
					KillVFXByName(GetBuilding().GetWorkingVfx());
				} else {
					PlayVFXByName(GetBuilding().GetWorkingVfx(), true);
				}
			}
		}

		public virtual bool IsUpgrading()
		{
			return RxBuildingGroupUtils.GetUpgradingBuildingInGroup(GetBuilding()) != null;
		}

		public virtual bool IsReadyToCollect()
		{
			return RxBuildingGroupUtils.IsGroupReadyToCollect(GetBuilding());
		}

		public virtual bool ShouldGoToInventoryAndInventoryIsFull(RxBuilding b)
		{
			return RxBuildingGroupUtils.ShouldGoToInventoryAndInventoryIsFull(b);
		}

		public virtual bool IsTooFullToCollectResource()
		{
			return RxBuildingGroupUtils.IsGroupTooFullToCollectResource(RxBuildingGroupUtils.GetReadyBuildingInGroup(GetBuilding()));
		}

		public virtual bool IsTooFullToCollectAll()
		{
			return RxBuildingGroupUtils.IsGroupTooFullToCollectAll(GetBuilding());
		}

		public virtual bool IsStorageFull()
		{
			return RxBuildingGroupUtils.IsGroupStorageFull(GetBuilding());
		}

		public virtual bool IsBuildingFull()
		{
			return RxBuildingGroupUtils.IsGroupFull(GetBuilding());
		}

		public virtual bool IsBuildingProducing()
		{
			return RxBuildingGroupUtils.IsGroupProducingResources(GetBuilding());
		}

		/// <summary>
		/// Mirrors the subscriptions made in InitializeActorState, and the tooltip is hidden before
		/// the base actor is torn down.
		/// </summary>
		protected override void Delete()
		{
			RxBuildingManager.instance.removeEventListener("buildingStateUpdated", new Action<Event>(OnBuildingStateUpdated));
			RxBuildingManager.instance.removeEventListener("buildingFinishedUpgrading", new Action<RxBuildingEvent>(OnBuildingFinishedUpgrading));
			RxGameEventDispatcher.instance.removeEventListener("buildingShowNewlyUpgradedEffects", new Action<Event>(OnBuildingCanShowNewlyUpgradedEffects));

			if (m_buildingActorTooltip != null) {
				m_buildingActorTooltip.Hide(true);
				m_buildingActorTooltip = null;
			}

			base.Delete();
		}

		private void OnBuildingCanShowNewlyUpgradedEffects(Event @event)
		{
			// Acts only on newly unlocked buildings. The manager's upgrade-completed flag is
			// cleared before the unlock effect plays.
			if (GetBuilding() != null && GetBuilding().IsNewlyUnlockedBuilding()) {
				RxBuildingManager.instance.ClearUpgradeCompletedFlag(GetBuilding());
				ShowNewlyUnlockedBuildingVfx();
			}
		}

		private void OnBuildingFinishedUpgrading(RxBuildingEvent @event)
		{
			RxBuilding b = GetBuilding();
			if (b != null)
			{
				// An upgrade anywhere in this building's group, or of this exact building,
				// triggers the swap. A null group never matches by group.
				if ((b.GetBuildingGroup() != null && b.GetBuildingGroup() == @event.GetBuilding().GetBuildingGroup()) ||
					b.GetInstanceId() == @event.GetBuilding().GetInstanceId())
				{
					RxCharacterSwapData d = new RxCharacterSwapData();
					d.m_forever = true;
					// GetCharacter now returns the upgraded building's model and queues it for
					// loading, so the actor swaps to the new level's mesh permanently.
					d.m_character = GetCharacter();
					d.m_hideAttachments = false;
					d.m_useSpawnerScale = true;
					SwapCharacter(d, 4);

					PlayVFXByName(UPGRADE_COMPLETE_VFX, false);
				}
			}
		}

		public virtual void ShowNewlyUnlockedBuildingVfx()
		{
			PlayVFXByName(RxBuildingActor.NEW_BUILDING_ADDED_VFX, false);
		}
	}
}
