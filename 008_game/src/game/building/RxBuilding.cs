/*
 * Models one player building on the client: it holds the building record last received, reads
 * per-level stats from the buildings CSV tables, and sends upgrade, speed-up, collect and purchase
 * requests to the network or to the building manager. UpdateWithBuildingData must run before any
 * other member, because almost every getter dereferences the stored record. Each update rebuilds
 * three cached lookups (unlocked building ids, upgrade requirements, resource storage) and then
 * raises events for listeners. Per-level data is keyed by row names of the form type_level, so
 * most "next level" queries just swap the level for level + 1.
 */
namespace game.building
{    
	/// <summary>
	/// Event source for one building instance. Derived data is either read live from the CSV tables
	/// on every call or taken from caches rebuilt only in UpdateWithBuildingData.
	/// </summary>
	public class RxBuilding : flash.events.EventDispatcher
	{
		/// <summary>
		/// Sentinel level meaning no record has been received yet; UpdateWithBuildingData uses it
		/// to skip the finished-upgrading event on the very first update.
		/// </summary>
		private static int s_buildingLevelNotYetInitialized = -1;
		
					/// <summary>
					/// Current record for this instance, null until the first
					/// UpdateWithBuildingData; the level, timing fields and instance id are all
					/// read from it.
					/// </summary>
					protected game.messages.buildings.RxBuildings_Building m_buildingData;
					/// <summary>
					/// Ids of buildings whose single unlock requirement is met by this instance at
					/// its current level, rebuilt on every update.
					/// </summary>
					private _root.Vector<string> m_buildingIdsUnlockedThisLevel = new _root.Vector<string>(0u, false);
					/// <summary>
					/// Same lookup as the field above, but for the next level, so the UI can show
					/// what an upgrade would unlock.
					/// </summary>
					private _root.Vector<string> m_buildingIdsUnlockedByUpgrading = new _root.Vector<string>(0u, false);
					/// <summary>
					/// Resource-to-quantity pairs for the current level's storage, parsed from the
					/// CSV on each update.
					/// </summary>
					private flash.utils.Dictionary m_cachedResourceStorageDictionary;
					/// <summary>
					/// Storage pairs for level + 1; only assigned when a next-level row exists,
					/// otherwise it keeps its earlier value (null on a fresh instance).
					/// </summary>
					private flash.utils.Dictionary m_cachedNextLevelResourceStorageDictionary;
					/// <summary>
					/// Building id to minimum level map parsed from the upgrade requirement column
					/// of the current level's row.
					/// </summary>
					private flash.utils.Dictionary m_cachedOtherBuildingRequirementsForUpgradingDictionary;
			
					/// <summary>
					/// Leaves every field unset; the instance is usable only after
					/// UpdateWithBuildingData supplies a record.
					/// </summary>
					public RxBuilding ()
					{
					}



						/// <summary>
						/// Replaces the record, refreshes caches, then notifies listeners. Example:
						/// a building at level 3 that receives a record at level 4 raises
						/// "buildingStateUpdated" and then "buildingFinishedUpgrading"; the first
						/// update ever raises only the first event.
						/// </summary>
						public virtual void UpdateWithBuildingData (game.messages.buildings.RxBuildings_Building buildingData)
						{
							// The old level has to be read before the record is overwritten below;
							// with no record yet it takes the -1 sentinel.
							double oldLevel = m_buildingData == null ? (double) s_buildingLevelNotYetInitialized : (double) m_buildingData.buildingRecord.level;
							this.m_buildingData = buildingData;
							// The caches are rebuilt before any event is raised, so listeners that
							// query them already see values for the new record.
							this.CacheBuildingIdsUnlockedByThisBuilding();
							this.CacheOtherBuildingRequirementsForUpgrading();
							this.CacheResourceStorage();
							this.dispatchEvent(new game.building.RxBuildingEvent(this, "buildingStateUpdated", false, false));
							// Compares against the level captured above, so a same-level refresh
							// or a level drop raises no finished-upgrading event.
							if (oldLevel != s_buildingLevelNotYetInitialized && this.m_buildingData.buildingRecord.level > oldLevel)
							{
								this.dispatchEvent(new game.building.RxBuildingEvent(this, "buildingFinishedUpgrading", false, false));
							}
						}
			
						/// <summary>
						/// Builds a one-line status string such as "[id]\t Lv.3\t" followed by the
						/// remaining upgrade time when upgrading and "amount/capacity" when the
						/// building has a positive capacity, ending with a newline.
						/// </summary>
						public virtual string GetDebugString ()
						{
							string debugString = "[" + this.GetInstanceId() + "]\t Lv." + this.GetLevel() + "\t";
							// A NaN upgrade start time means no upgrade is running, so the timer
							// part is left out.
							if (!_root.isNaN_fn.isNaN(this.GetUpgradeStartTime()))
							{
								debugString = debugString + "Upgd: " + engine.core.RxDate.ToTimeString(this.GetBuildingUpgradeTimeRemainingMS()) + "\t";
							}
							int buildingCapacity = this.GetBuildingCapacity();
							// Buildings with zero capacity store nothing, so no stock figure is
							// shown.
							if (buildingCapacity > 0)
							{
								debugString = debugString + _root.Number.toString(this.GetBuildingResourceAmount()) + "/" + buildingCapacity;
							}
							debugString += "\n";
							return debugString;
						}
			
						/// <summary>
						/// Base implementation always returns true; subclasses may override it.
						/// </summary>
						public virtual bool IsAutoCollectOnInteract ()
						{
							return true;
						}

						/// <summary>
						/// Wraps this single instance id in a vector because the manager's Collect
						/// takes a batch of ids.
						/// </summary>
						public virtual void Collect ()
						{
							game.core.RxGameCommandConsole.instance.Write("Collecting " + this.m_buildingData.instanceId + "\n");
							_root.Vector<string> instances = new _root.Vector<string>(0u, false);
							instances.push(this.GetInstanceId());
							game.building.RxBuildingManager.instance.Collect(instances);
						}
			
						/// <summary>
						/// Checks upgrade eligibility first and affordability second, writing a
						/// console message for whichever fails. The local record is not changed
						/// here; any new level arrives later through UpdateWithBuildingData.
						/// </summary>
						public virtual void Upgrade ()
						{
							// Fails while an upgrade is already running, when no next-level row
							// exists, or when building or mission requirements are unmet.
							if (this.IsBuildingUpgradable())
							{
								if (this.PlayerCanAffordUpgrade())
								{
									game.core.RxGameCommandConsole.instance.Write("Upgrading " + this.m_buildingData.instanceId + "\n");
									game.messages.buildings.RxBuildings_StartBuildingUpgradeMessage startUpgradeRequest = new game.messages.buildings.RxBuildings_StartBuildingUpgradeMessage();
									startUpgradeRequest.instanceId = this.m_buildingData.instanceId;
									// Only the instance id is sent; the cost is not included in
									// the request.
									game.network.RxTransactionServer.instance.SendMessage(startUpgradeRequest);
								}
								else
								{
									game.core.RxGameCommandConsole.instance.Write("Insufficient resources for upgrade.\n");
								}
							}
							else
							{
								game.core.RxGameCommandConsole.instance.Write("That building does not meet upgrade requirements. \n");
							}
						}
			
						/// <summary>
						/// Sends a speed-up request for this instance without an offer;
						/// RequestSpeedUpWithOffer is the variant that names a specific offer.
						/// </summary>
						public virtual void PurchaseSpeedUpBuildingUpgrade ()
						{
							game.messages.buildings.RxBuildings_RequestBuildingUpgradeSpeedUpMessage request = new game.messages.buildings.RxBuildings_RequestBuildingUpgradeSpeedUpMessage();
							request.instanceId = this.GetInstanceId();
							game.network.RxTransactionServer.instance.SendMessage(request);
						}
			
						/// <summary>
						/// True for a building that has just reached level 1 through a completed
						/// upgrade, i.e. it was just built; it stays true until
						/// ClearUpgradeCompletedFlag is called.
						/// </summary>
						public virtual bool IsNewlyUnlockedBuilding ()
						{
							return System.Convert.ToBoolean(this.IsUpgradeComplete()) && this.GetLevel() == 1;
						}
			
						public virtual string GetInstanceId ()
						{
							return this.m_buildingData.instanceId;
						}
			
						/// <summary>
						/// Type, group and group order come from the buildings table keyed by
						/// instance id, so they do not change with level.
						/// </summary>
						public virtual string GetBuildingType ()
						{
							return game.asset.RxGlobalAssets.s_battlePetBuildingsCSV.GetMappedString("buildingType", this.GetInstanceId());
						}
			
						public virtual string GetBuildingGroup ()
						{
							return game.asset.RxGlobalAssets.s_battlePetBuildingsCSV.GetMappedString("buildingGroup", this.GetInstanceId());
						}
			
						public virtual int GetBuildingGroupOrder ()
						{
							return game.asset.RxGlobalAssets.s_battlePetBuildingsCSV.GetMappedInt("groupOrder", this.GetInstanceId(), 0);
						}
			
						/// <summary>
						/// This getter and the ones after it read the stats table row for the
						/// current level, so their results change as soon as a new level arrives.
						/// </summary>
						public virtual string GetCollectionVfx ()
						{
							return game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedString("collectionVfx", this.GetBuildingRowName());
						}
			
						public virtual string GetWorkingVfx ()
						{
							return game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedString("workingVfx", this.GetBuildingRowName());
						}
			
						public virtual string GetBuildingTitleLocaleId ()
						{
							return game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedString("buildingTitleLocaleId", this.GetBuildingRowName());
						}
			
						public virtual string GetBuildingDescriptionLocaleId ()
						{
							return game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedString("descriptionLocaleId", this.GetBuildingRowName());
						}
			
						/// <summary>
						/// Looks up the icon name in the type_level row and turns it into an
						/// inventory image URL, choosing the large or small variant through
						/// useLargeImage.
						/// </summary>
						public static string GetBuildingWorkerPortraitURLForTypeAndLevel (string buildingType, double level, bool useLargeImage)
						{
							return game.scene.RxItemPackageAsset.GetInventoryImageUrlFromIconName(game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedString("workerPortrait", game.building.RxBuilding.GetBuildingRowNameForTypeAndLevel(buildingType, level)), useLargeImage);
						}
			
						public virtual string GetBuildingWorkerPortraitURL (bool useLargeImage)
						{
							return game.building.RxBuilding.GetBuildingWorkerPortraitURLForTypeAndLevel(this.GetBuildingType(), this.GetLevel(), useLargeImage);
						}
			
						/// <summary>
						/// Returns the raw CSV value for the current level; unlike the method
						/// above, it is not passed through the inventory image URL helper.
						/// </summary>
						public virtual string GetBuildingWorkerPortraitLargeURL ()
						{
							return game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedString("workerPortraitLarge", this.GetBuildingRowName());
						}
			
						public virtual string GetBuildingWorkerLocaleId ()
						{
							return game.building.RxBuilding.GetBuildingWorkerLocaleIdForTypeAndLevel(this.GetBuildingType(), this.GetLevel());
						}
			
						public static string GetBuildingWorkerLocaleIdForTypeAndLevel (string buildingType, double level)
						{
							return game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedString("buildingWorkerLocaleId", game.building.RxBuilding.GetBuildingRowNameForTypeAndLevel(buildingType, level));
						}
			
						/// <summary>
						/// Level is kept as a double; row-name helpers convert it to an int, so a
						/// fractional level would be truncated.
						/// </summary>
						public virtual double GetLevel ()
						{
							return this.m_buildingData.buildingRecord.level;
						}
			
						public virtual double GetUpgradeStartTime ()
						{
							return this.m_buildingData.buildingRecord.upgradeStartTime;
						}
			
						/// <summary>
						/// Base duration from the CSV, shortened by a guild skill effect used as a
						/// fraction. Example: 3600 seconds with an effect of 0.1 gives 3600 × 0.9 =
						/// 3240 seconds. An effect of 0 leaves the time unchanged.
						/// </summary>
						public virtual double GetUpgradeTimeInSeconds ()
						{
							double upgradeTimeInSeconds = game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedInt("upgradeTimeInSeconds", this.GetBuildingRowName(), 0);
							// An effect of 1 or more would bring the duration to zero or below,
							// since the value is not clamped here.
							upgradeTimeInSeconds *= 1.0 - game.managers.RxGuildSkillManager.instance.GetGuildSkillEffectForStatType(425);
							return upgradeTimeInSeconds;
						}
			
						/// <summary>
						/// The level is cast to int before the row name is built, so the key always
						/// uses a whole number.
						/// </summary>
						public virtual string GetBuildingRowName ()
						{
							return this.GetBuildingRowNameForLevel((int) this.m_buildingData.buildingRecord.level);
						}
			
						/// <summary>
						/// Row keys have the form type_level; for example type "mine" at level 3
						/// gives "mine_3". The double is converted with the ActionScript
						/// number-to-string rules, so 3.0 becomes "3".
						/// </summary>
						public static string GetBuildingRowNameForTypeAndLevel (string buildingType, double level)
						{
							return buildingType + "_" + PlayScript.DynamicRuntime.PSConverter.ImplicitToString((object) level);
						}

						public virtual string GetBuildingRowNameForLevel (int level)
						{
							return game.building.RxBuilding.GetBuildingRowNameForTypeAndLevel(this.GetBuildingType(), level);
						}
			
						public virtual int GetBuildingCapacity ()
						{
							return game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedInt("capacity", this.GetBuildingRowName(), 0);
						}
			
						public virtual int GetNextLevelCapacity ()
						{
							// Next-level lookups read row level + 1; if that row is missing, the
							// CSV default of 0 is returned.
							return game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedInt("capacity", this.GetBuildingRowNameForLevel(PlayScript.DynamicRuntime.PSConverter.ToInt(this.GetLevel() + 1)), 0);
						}
			
						/// <summary>
						/// Producing means the building generates a collectible item and has not
						/// reached capacity.
						/// </summary>
						public virtual bool IsProducingResources ()
						{
							return !System.Convert.ToBoolean(this.IsBuildingFull()) && System.Convert.ToBoolean(this.CanGenerateCollectibleResources());
						}
			
						/// <summary>
						/// Returns the milliseconds left until startTime + duration, clamped at 0
						/// so an overdue timer reads 0 instead of a negative value.
						/// </summary>
						public virtual double GetTimeRemainingForStartTimeAndDuration (double startTime, double duration)
						{
							double timeRemaining = double.NaN;
							double now = engine.core.RxDate.Now(true);
							double completionTime = startTime + duration;
							// The NaN set at declaration is always overwritten here, so the method
							// never returns NaN unless one of its inputs is NaN.
							timeRemaining = _root.Math.max(0.0, completionTime - now);
							return timeRemaining;
						}
			
						/// <summary>
						/// The CSV duration in seconds is scaled by 1000 to match the millisecond
						/// timestamps.
						/// </summary>
						public virtual double GetBuildingUpgradeTimeRemainingMS ()
						{
							// No upgrade is running, so report 0 instead of passing NaN into the
							// arithmetic.
							if (_root.isNaN_fn.isNaN(this.m_buildingData.buildingRecord.upgradeStartTime))
							{
								return 0.0;
							}
							return this.GetTimeRemainingForStartTimeAndDuration(this.m_buildingData.buildingRecord.upgradeStartTime, this.GetUpgradeTimeInSeconds() * 1000.0);
						}
			
						/// <summary>
						/// Stock accrued since the last collection: elapsed seconds × rate, rounded
						/// and capped at capacity. Example: 60000 ms at 0.5 per second gives
						/// round(30) = 30, then min(30, capacity). A NaN last collection time
						/// yields 0.
						/// </summary>
						public virtual double GetBuildingResourceAmount ()
						{
							if (_root.isNaN_fn.isNaN(this.m_buildingData.buildingRecord.lastCollectionTime))
							{
								return 0.0;
							}
							double now = engine.core.RxDate.Now(true);
							double itemQuantityGeneratedPerSecond = this.GetItemQuantityGeneratedPerSecond();
							double maxBuildingCapacity = this.GetBuildingCapacity();
							// While an upgrade runs, time is measured only up to the upgrade
							// start, so production stays frozen for the whole upgrade.
							double lastTimeCollected = (!System.Convert.ToBoolean(this.IsBuildingUpgrading()) ? now : this.m_buildingData.buildingRecord.upgradeStartTime) - this.m_buildingData.buildingRecord.lastCollectionTime;
							// Because of the cap, a building with capacity 0 always reports 0
							// here.
							return _root.Math.min(_root.Math.round((double) lastTimeCollected / 1000.0 * itemQuantityGeneratedPerSecond), maxBuildingCapacity);
						}
			
						/// <summary>
						/// Seconds until the next whole unit is produced, or -1 when there is no
						/// collection time or when the building is at capacity. It uses the same
						/// elapsed-time rule as GetBuildingResourceAmount, including the freeze
						/// during upgrades.
						/// </summary>
						public virtual double GetTimeLeftUntilNextResource ()
						{
							if (_root.isNaN_fn.isNaN(this.m_buildingData.buildingRecord.lastCollectionTime))
							{
								// -1 is the "no timer" signal here, unlike the 0 returned by the
								// amount method for the same case.
								return -1.0;
							}
							double now = engine.core.RxDate.Now(true);
							double itemQuantityGeneratedPerSecond = this.GetItemQuantityGeneratedPerSecond();
							// Seconds per unit; a rate of 0 makes this Infinity.
							double timePerUnit = (1.0 / itemQuantityGeneratedPerSecond);
							double maxBuildingCapacity = this.GetBuildingCapacity();
							double lastTimeCollected = (!System.Convert.ToBoolean(this.IsBuildingUpgrading()) ? now : this.m_buildingData.buildingRecord.upgradeStartTime) - this.m_buildingData.buildingRecord.lastCollectionTime;
							double timeSinceLastProductionMS = (double) lastTimeCollected / 1000.0;
							double amountGenerated = itemQuantityGeneratedPerSecond * timeSinceLastProductionMS;
							// Fractional part of the units produced so far. Example: rate 0.5 per
							// second and 5000 ms elapsed give 2.5 units, so dif is 0.5, the
							// inverse is 0.5, and with 2 seconds per unit the result is 1 second.
							double dif = amountGenerated - PlayScript.DynamicRuntime.PSConverter.ToInt(amountGenerated);
							double invertedFactionalComponent = 1.0 - dif;
							double timeLeftUntilNextUnit = timePerUnit * invertedFactionalComponent;
							// Uses the unrounded amount, so capacity counts as reached only once
							// the raw total reaches it.
							return PlayScript.DynamicRuntime.PSConverter.ToNumber(!System.Convert.ToBoolean(amountGenerated >= maxBuildingCapacity) ? (object) timeLeftUntilNextUnit : (object) (-1));
						}
			
						/// <summary>
						/// A running upgrade is marked only by a non-NaN upgrade start time in the
						/// record.
						/// </summary>
						public virtual bool IsBuildingUpgrading ()
						{
							return !System.Convert.ToBoolean(_root.isNaN_fn.isNaN(this.m_buildingData.buildingRecord.upgradeStartTime));
						}
			
						/// <summary>
						/// All three checks must pass: no upgrade running, a next-level row exists,
						/// and the building and mission requirements are satisfied.
						/// </summary>
						public virtual bool IsBuildingUpgradable ()
						{
							return !System.Convert.ToBoolean(this.IsBuildingUpgrading()) && System.Convert.ToBoolean(this.HasNextUpgradeLevel() && this.SatisfiesRequirementsForUpgrading());
						}
			
						public virtual bool HasNextUpgradeLevel ()
						{
							// The maximum level is not stored anywhere; it is found from whether
							// row level + 1 exists in the stats table.
							return game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.RowExists(this.GetBuildingRowNameForLevel((int) (this.m_buildingData.buildingRecord.level + 1)));
						}
			
						public virtual bool SatisfiesRequirementsForUpgrading ()
						{
							// Passes the cached building-to-minimum-level map together with the
							// current row's mission requirement string to the manager, which makes
							// the decision.
							return game.building.RxBuildingManager.instance.AreAllRequirementsSatisfiedForBuilding(this.GetOtherBuildingRequirementsForUpgrading(), game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedString("upgradeMissionReqs", this.GetBuildingRowName()));
						}
			
						public virtual flash.utils.Dictionary GetOtherBuildingRequirementsForUpgrading ()
						{
							return this.m_cachedOtherBuildingRequirementsForUpgradingDictionary;
						}
			
						/// <summary>
						/// Returns true only if the player holds at least the listed amount of
						/// every resource in the upgrade cost; an empty cost counts as affordable.
						/// Stops at the first shortfall.
						/// </summary>
						public virtual bool PlayerCanAffordUpgrade ()
						{
							bool canAffordUpgrade = true;
							flash.utils.Dictionary upgradeCostDictionary = this.GetUpgradeCostDictionary();
							string resource = default(string);
							int quantity = default(int);
							using (flash.utils.Dictionary<object, object>.KeyCollection.Enumerator enumerator_resource = (flash.utils.Dictionary<object, object>.KeyCollection.Enumerator) flash.utils.Dictionary.GetKeyEnumerator(upgradeCostDictionary))
							{
								while (enumerator_resource.MoveNext())
								{
									resource = PlayScript.DynamicRuntime.PSConverter.ToString(enumerator_resource.Current);
									// Quantities are converted to int, so any fractional cost is
									// truncated before the comparison.
									quantity = PlayScript.DynamicRuntime.PSConverter.ToInt(upgradeCostDictionary[resource]);
									if (game.building.RxBuildingManager.instance.GetCurrentResourceAmount(resource) < quantity)
									{
										canAffordUpgrade = false;
										break;
									}
								}
							}
							return canAffordUpgrade;
						}
			
						public virtual bool PlayerCanAffordResourceProduction ()
						{
							bool canAffordProductionCost = true;
							flash.utils.Dictionary productionCostDictionary = this.GetResourceProductionCostDictionary();
							string resource = default(string);
							int quantity = default(int);
							using (flash.utils.Dictionary<object, object>.KeyCollection.Enumerator enumerator_resource = (flash.utils.Dictionary<object, object>.KeyCollection.Enumerator) flash.utils.Dictionary.GetKeyEnumerator(productionCostDictionary))
							{
								while (enumerator_resource.MoveNext())
								{
									resource = PlayScript.DynamicRuntime.PSConverter.ToString(enumerator_resource.Current);
									quantity = PlayScript.DynamicRuntime.PSConverter.ToInt(productionCostDictionary[resource]);
									if (game.building.RxBuildingManager.instance.GetCurrentResourceAmount(resource) < quantity)
									{
										canAffordProductionCost = false;
										break;
									}
								}
							}
							return canAffordProductionCost;
						}
			
						/// <summary>
						/// Sends the upgrade-materials purchase with speed-up forced on; it is
						/// equivalent to PurchaseUpgradeMaterials(true).
						/// </summary>
						public virtual void InstantUpgrade ()
						{
							game.messages.buildings.RxBuildings_PurchaseUpgradeMaterialsRequest request = new game.messages.buildings.RxBuildings_PurchaseUpgradeMaterialsRequest();
							request.instanceId = this.GetInstanceId();
							request.speedUp = true;
							game.network.RxTransactionServer.instance.SendMessage(request);
						}
			
						/// <summary>
						/// Asks the server to buy the upgrade materials for this instance; speedUp
						/// also requests an instant finish.
						/// </summary>
						public virtual void PurchaseUpgradeMaterials (bool speedUp =  false)
						{
							game.messages.buildings.RxBuildings_PurchaseUpgradeMaterialsRequest request = new game.messages.buildings.RxBuildings_PurchaseUpgradeMaterialsRequest();
							request.instanceId = this.GetInstanceId();
							request.speedUp = speedUp;
							game.network.RxTransactionServer.instance.SendMessage(request);
						}
			
						/// <summary>
						/// Requests purchase of the materials needed for resource production; only
						/// the instance id is sent.
						/// </summary>
						public virtual void PurchaseResourceProductionMaterials ()
						{
							game.messages.buildings.RxBuildings_PurchaseResourceProductionMaterialsRequest request = new game.messages.buildings.RxBuildings_PurchaseResourceProductionMaterialsRequest();
							request.instanceId = this.GetInstanceId();
							game.network.RxTransactionServer.instance.SendMessage(request);
						}
			
						/// <summary>
						/// Checks whether buying the upgrade materials would overflow storage. A
						/// resource listed in resourceLimits fails if its cost exceeds that limit;
						/// a resource missing from resourceLimits fails only if the manager marks
						/// it as storage-limited. Other resources pass. Example: cost 500 against a
						/// limit of 400 returns false.
						/// </summary>
						public virtual bool HasEnoughMaterialStorageToPurchaseUpgrade (flash.utils.Dictionary resourceLimits)
						{
							bool hasEnoughStorage = true;
							flash.utils.Dictionary upgradeCostDictionary = this.GetUpgradeCostDictionary();
							string resource = default(string);
							double quantity = default(double);
							using (flash.utils.Dictionary<object, object>.KeyCollection.Enumerator enumerator_resource = (flash.utils.Dictionary<object, object>.KeyCollection.Enumerator) flash.utils.Dictionary.GetKeyEnumerator(upgradeCostDictionary))
							{
								while (enumerator_resource.MoveNext())
								{
									resource = PlayScript.DynamicRuntime.PSConverter.ToString(enumerator_resource.Current);
									quantity = PlayScript.DynamicRuntime.PSConverter.ToNumber(upgradeCostDictionary[resource]);
									// Membership is checked through the dynamic "in" operator on
									// the dictionary keys.
									if (PlayScript.Support.DynamicIn(resourceLimits, resource))
									{
										if (PlayScript.DynamicRuntime.PSBinaryOperation.GreaterThanDoubleObj(quantity, resourceLimits[resource]))
										{
											hasEnoughStorage = false;
											break;
										}
									}
									else if (PlayScript.Support.DynamicIn(game.building.RxBuildingManager.instance.GetResourceTypesLimitedByStorage(), resource))
									{
										// A storage-limited resource with no entry in
										// resourceLimits is treated as having no room at all.
										hasEnoughStorage = false;
										break;
									}
								}
							}
							return hasEnoughStorage;
						}
			
						public virtual bool HasEnoughMaterialStorageToProduceResources (flash.utils.Dictionary resourceLimits)
						{
							bool hasEnoughStorage = true;
							flash.utils.Dictionary productionCostDictionary = this.GetResourceProductionCostDictionary();
							string resource = default(string);
							double quantity = default(double);
							using (flash.utils.Dictionary<object, object>.KeyCollection.Enumerator enumerator_resource = (flash.utils.Dictionary<object, object>.KeyCollection.Enumerator) flash.utils.Dictionary.GetKeyEnumerator(productionCostDictionary))
							{
								while (enumerator_resource.MoveNext())
								{
									resource = PlayScript.DynamicRuntime.PSConverter.ToString(enumerator_resource.Current);
									quantity = PlayScript.DynamicRuntime.PSConverter.ToNumber(productionCostDictionary[resource]);
									if (PlayScript.Support.DynamicIn(resourceLimits, resource))
									{
										if (PlayScript.DynamicRuntime.PSBinaryOperation.GreaterThanDoubleObj(quantity, resourceLimits[resource]))
										{
											hasEnoughStorage = false;
											break;
										}
									}
									else if (PlayScript.Support.DynamicIn(game.building.RxBuildingManager.instance.GetResourceTypesLimitedByStorage(), resource))
									{
										hasEnoughStorage = false;
										break;
									}
								}
							}
							return hasEnoughStorage;
						}
			
						/// <summary>
						/// Applies the same rules as HasEnoughMaterialStorageToPurchaseUpgrade but
						/// does not stop at the first failure; it collects every failing resource
						/// name, and an empty vector means everything fits.
						/// </summary>
						public virtual _root.Vector<string> GetInsufficientMaterialStorageTypesToPurchaseUpgrade (flash.utils.Dictionary resourceLimits)
						{
							_root.Vector<string> resourcesThatWouldExceedLimits = new _root.Vector<string>(0u, false);
							flash.utils.Dictionary upgradeCostDictionary = this.GetUpgradeCostDictionary();
							string resource = default(string);
							double quantity = default(double);
							using (flash.utils.Dictionary<object, object>.KeyCollection.Enumerator enumerator_resource = (flash.utils.Dictionary<object, object>.KeyCollection.Enumerator) flash.utils.Dictionary.GetKeyEnumerator(upgradeCostDictionary))
							{
								while (enumerator_resource.MoveNext())
								{
									resource = PlayScript.DynamicRuntime.PSConverter.ToString(enumerator_resource.Current);
									quantity = PlayScript.DynamicRuntime.PSConverter.ToNumber(upgradeCostDictionary[resource]);
									if (PlayScript.Support.DynamicIn(resourceLimits, resource))
									{
										if (PlayScript.DynamicRuntime.PSBinaryOperation.GreaterThanDoubleObj(quantity, resourceLimits[resource]))
										{
											// A resource is pushed at most once, since each key of
											// the cost dictionary is visited once.
											resourcesThatWouldExceedLimits.push(resource);
										}
									}
									else if (PlayScript.Support.DynamicIn(game.building.RxBuildingManager.instance.GetResourceTypesLimitedByStorage(), resource))
									{
										resourcesThatWouldExceedLimits.push(resource);
									}
								}
							}
							return resourcesThatWouldExceedLimits;
						}
			
						public virtual _root.Vector<string> GetInsufficientMaterialStorageTypesToPurchaseResourceProduction (flash.utils.Dictionary resourceLimits)
						{
							_root.Vector<string> resourcesThatWouldExceedLimits = new _root.Vector<string>(0u, false);
							flash.utils.Dictionary productionCostDictionary = this.GetResourceProductionCostDictionary();
							string resource = default(string);
							double quantity = default(double);
							using (flash.utils.Dictionary<object, object>.KeyCollection.Enumerator enumerator_resource = (flash.utils.Dictionary<object, object>.KeyCollection.Enumerator) flash.utils.Dictionary.GetKeyEnumerator(productionCostDictionary))
							{
								while (enumerator_resource.MoveNext())
								{
									resource = PlayScript.DynamicRuntime.PSConverter.ToString(enumerator_resource.Current);
									quantity = PlayScript.DynamicRuntime.PSConverter.ToNumber(productionCostDictionary[resource]);
									if (PlayScript.Support.DynamicIn(resourceLimits, resource))
									{
										if (PlayScript.DynamicRuntime.PSBinaryOperation.GreaterThanDoubleObj(quantity, resourceLimits[resource]))
										{
											resourcesThatWouldExceedLimits.push(resource);
										}
									}
									else if (PlayScript.Support.DynamicIn(game.building.RxBuildingManager.instance.GetResourceTypesLimitedByStorage(), resource))
									{
										resourcesThatWouldExceedLimits.push(resource);
									}
								}
							}
							return resourcesThatWouldExceedLimits;
						}
			
						/// <summary>
						/// Prices an instant upgrade that has not started: the speed-up cost for
						/// the full duration, plus the cost of missing materials when the player
						/// cannot afford the upgrade.
						/// </summary>
						public virtual game.messages.store.RxStore_OfferInfo GetOfferToInstantUpgrade ()
						{
							// Passing true prices the full upgrade duration rather than the time
							// remaining.
							game.messages.store.RxStore_OfferInfo offer = this.GetSpeedUpOffer(true);
							if (!System.Convert.ToBoolean(this.PlayerCanAffordUpgrade()))
							{
								game.messages.store.RxStore_OfferInfo buildingMaterialOffer = this.GetOfferToPurchaseUpgradeMaterials();
								// The prices can only be added when both offers charge their first
								// entry in the same currency.
								if (offer.currencies[0].currency == buildingMaterialOffer.currencies[0].currency)
								{
									offer.currencies[0].price += buildingMaterialOffer.currencies[0].price;
								}
								else
								{
									// Mixed currencies cannot be combined into one price, so no
									// instant-upgrade offer is returned.
									return null;
								}
							}
							return offer;
						}
			
						/// <summary>
						/// Looks up the store offer for the full upgrade cost and asks the cost
						/// manager for the offer covering only the shortfall; returns null when no
						/// upgrade offer exists.
						/// </summary>
						public virtual game.messages.store.RxStore_OfferInfo GetOfferToPurchaseUpgradeMaterials ()
						{
							game.messages.store.RxStore_OfferInfo upgradeCostOffer = this.GetUpgradeOffer();
							game.messages.store.RxStore_OfferInfo deficitCostOffer = null;
							if (upgradeCostOffer != null)
							{
								deficitCostOffer = game.RxResourceCostManager.instance.GetDeficitCostOffer(upgradeCostOffer, null, null, 1);
							}
							return deficitCostOffer;
						}
			
						public virtual game.messages.store.RxStore_OfferInfo GetOfferToPurchaseResourceProductionMaterials ()
						{
							game.messages.store.RxStore_OfferInfo resourceProductionCostOffer = this.GetResourceProductionOffer();
							game.messages.store.RxStore_OfferInfo deficitCostOffer = null;
							if (resourceProductionCostOffer != null)
							{
								deficitCostOffer = game.RxResourceCostManager.instance.GetDeficitCostOffer(resourceProductionCostOffer, null, null, 1);
							}
							return deficitCostOffer;
						}
			
						public virtual string GetModel ()
						{
							return game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedString("model", this.GetBuildingRowName());
						}
			
						public virtual string GetItemGenerated ()
						{
							return this.GetItemGeneratedForLevel(this.GetLevel());
						}
			
						public virtual string GetNextLevelItemGenerated ()
						{
							return this.GetItemGeneratedForLevel((this.GetLevel() + 1));
						}
			
						public virtual string GetItemGeneratedForLevel (double level)
						{
							return game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedString("itemGenerated", this.GetBuildingRowNameForLevel(PlayScript.DynamicRuntime.PSConverter.ToInt(level)));
						}
			
						public static string GetPortraitURLForTypeAndLevel (string buildingType, double level)
						{
							return game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedString("portrait", game.building.RxBuilding.GetBuildingRowNameForTypeAndLevel(buildingType, level));
						}
			
						public virtual string GetPortraitURL ()
						{
							return game.building.RxBuilding.GetPortraitURLForTypeAndLevel(this.GetBuildingType(), this.GetLevel());
						}
			
						/// <summary>
						/// CSV rate per second, raised by a guild skill bonus only when that bonus
						/// is positive. Example: 0.5 with a bonus of 0.2 gives 0.5 × 1.2 = 0.6.
						/// </summary>
						public virtual double GetItemQuantityGeneratedPerSecond ()
						{
							double quantityGeneratedPerSecond = game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedNumber("rateInSeconds", this.GetBuildingRowName(), 0.0);
							double resourceGenerationBonus = game.managers.RxGuildSkillManager.instance.GetGuildSkillEffectForStatType(426);
							// Zero or negative bonuses are ignored, so the rate is never reduced
							// by this step.
							if (resourceGenerationBonus > 0)
							{
								quantityGeneratedPerSecond *= 1.0 + resourceGenerationBonus;
							}
							return quantityGeneratedPerSecond;
						}
			
						public virtual double GetNextLevelItemQuantityGeneratedPerSecond ()
						{
							double quantityGeneratedPerSecond = game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedNumber("rateInSeconds", this.GetBuildingRowNameForLevel(PlayScript.DynamicRuntime.PSConverter.ToInt(this.GetLevel() + 1)), 0.0);
							double resourceGenerationBonus = game.managers.RxGuildSkillManager.instance.GetGuildSkillEffectForStatType(426);
							if (resourceGenerationBonus > 0)
							{
								quantityGeneratedPerSecond *= 1.0 + resourceGenerationBonus;
							}
							return quantityGeneratedPerSecond;
						}
			
						public virtual double GetItemQuantityGenerated ()
						{
							return game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedNumber("amountGenerated", this.GetBuildingRowName(), 0.0);
						}
			
						public virtual double GetNextLevelItemQuantityGenerated ()
						{
							return game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedNumber("amountGenerated", this.GetBuildingRowNameForLevel(PlayScript.DynamicRuntime.PSConverter.ToInt(this.GetLevel() + 1)), 0.0);
						}
			
						public virtual flash.utils.Dictionary GetResourceStorageDictionary ()
						{
							return m_cachedResourceStorageDictionary;
						}
			
						public virtual flash.utils.Dictionary GetNextLevelResourceStorageDictionary ()
						{
							return m_cachedNextLevelResourceStorageDictionary;
						}

						public virtual double GetProtectedResourcePercentage ()
						{
							return game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedNumber("protectedResourcePercentage", this.GetBuildingRowName(), 0.0);
						}
			
						public virtual double GetNextLevelProtectedResourcePercentage ()
						{
							return game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedNumber("protectedResourcePercentage", this.GetBuildingRowNameForLevel(PlayScript.DynamicRuntime.PSConverter.ToInt(this.GetLevel() + 1)), 0.0);
						}
			
						/// <summary>
						/// Builds a cost offer that charges one "timeSecond" unit per second of
						/// upgrade time, then has the cost manager produce the final offer. With
						/// notStarted the full duration is priced; otherwise only the time
						/// remaining.
						/// </summary>
						public virtual game.messages.store.RxStore_OfferInfo GetSpeedUpOffer (bool notStarted =  false)
						{
							int maxUpgradeTime = PlayScript.DynamicRuntime.PSConverter.ToInt(this.GetUpgradeTimeInSeconds());
							double now = engine.core.RxDate.Now(true);
							// Example: 90000 ms remaining gives 90 units; the conversion to uint
							// below truncates any fractional second.
							double upgradeTimeRemaining = (!System.Convert.ToBoolean(notStarted) ? this.GetBuildingUpgradeTimeRemainingMS() : this.GetUpgradeTimeInSeconds() * 1000.0);
							double creditsRequired = upgradeTimeRemaining / 1000.0;
							game.messages.store.RxStore_OfferInfo costOffer = new game.messages.store.RxStore_OfferInfo();
							game.messages.inventory.RxInventory_ItemDescription creditsDescription = new game.messages.inventory.RxInventory_ItemDescription();
							// The item is identified only by this name; the manager matches it
							// with the key of the dictionary built below.
							creditsDescription.summaryInfo.fullName = "timeSecond";
							creditsDescription.dynamicInfo.quantity = PlayScript.DynamicRuntime.PSConverter.ToUInt(creditsRequired);
							costOffer.items.push(creditsDescription);
							flash.utils.Dictionary instantUpgradeCurrency = new flash.utils.Dictionary(false);
							// The second argument maps "timeSecond" to the full upgrade duration
							// in seconds, independent of how much time is left.
							instantUpgradeCurrency[(object)"timeSecond"] = (object)maxUpgradeTime;
							return game.RxResourceCostManager.instance.GetDeficitCostOffer(costOffer, instantUpgradeCurrency, null, 0);
						}
			
						/// <summary>
						/// Ready when the stored fraction is above a threshold from the launch
						/// parameters. With capacity 0 the stored amount is also 0, so 0/0 is NaN,
						/// the comparison is false, and such buildings are never ready.
						/// </summary>
						public virtual bool IsReadyToCollect ()
						{
							return (double) this.GetBuildingResourceAmount() / this.GetBuildingCapacity() > engine.core.RxLaunchParameters.GetNumber("buildingCollectionThreshold");
						}
			
						/// <summary>
						/// Finds the store offer named in the current row's upgrade cost column, in
						/// the "_special" aisle.
						/// </summary>
						public virtual game.messages.store.RxStore_OfferInfo GetUpgradeOffer ()
						{
							string upgradeTelemetryId = game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedString("upgradeCost", this.GetBuildingRowName());
							game.messages.store.RxStore_OfferInfo offer = null;
							// The string is tested with the dynamic boolean conversion, so a null
							// value skips the store lookup and leaves the result null.
							if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(upgradeTelemetryId))
							{
								offer = game.store.RxStore.instance.GetOfferByAisleAndTelemetryId("_special", upgradeTelemetryId);
							}
							return offer;
						}
			
						/// <summary>
						/// Turns the upgrade cost offer's items into a resource name to integer
						/// quantity map. An empty map is returned when the row has no cost or the
						/// store has no matching offer.
						/// </summary>
						public virtual flash.utils.Dictionary GetUpgradeCostDictionary ()
						{
							string costAssetString = game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedString("upgradeCost", this.GetBuildingRowName());
							flash.utils.Dictionary resources = new flash.utils.Dictionary(false);
							if (costAssetString != null)
							{
								game.messages.store.RxStore_OfferInfo costOffer = game.store.RxStore.instance.GetOfferByAisleAndTelemetryId("_special", costAssetString);
								if (costOffer != null)
								{
									game.messages.inventory.RxInventory_ItemDescription itemDescription = default(game.messages.inventory.RxInventory_ItemDescription);
									string resourceName = default(string);
									int quantity = default(int);
									_root.Vector<game.messages.inventory.RxInventory_ItemDescription>.VectorEnumeratorStruct enumerator_itemDescription = _root.Vector<game.messages.inventory.RxInventory_ItemDescription>.GetValueEnumerator(costOffer.items);
									while (enumerator_itemDescription.MoveNext())
									{
										itemDescription = enumerator_itemDescription.Current;
										resourceName = itemDescription.summaryInfo.fullName;
										quantity = (int) itemDescription.dynamicInfo.quantity;
										// If two items share a name, the later one overwrites the
										// earlier quantity.
										resources[(object)resourceName] = quantity;
									}
								}
							}
							return (flash.utils.Dictionary) resources;
						}
			
						public virtual game.messages.store.RxStore_OfferInfo GetResourceProductionOffer ()
						{
							string productionTelemetryId = game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedString("productionCost", this.GetBuildingRowName());
							game.messages.store.RxStore_OfferInfo offer = null;
							if (productionTelemetryId != null)
							{
								offer = game.store.RxStore.instance.GetOfferByAisleAndTelemetryId("_special", productionTelemetryId);
							}
							return offer;
						}
			
						/// <summary>
						/// Same conversion as GetUpgradeCostDictionary, but for the production cost
						/// column.
						/// </summary>
						public virtual flash.utils.Dictionary GetResourceProductionCostDictionary ()
						{
							string costAssetString = game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedString("productionCost", this.GetBuildingRowName());
							flash.utils.Dictionary resources = new flash.utils.Dictionary(false);
							if (costAssetString != null)
							{
								game.messages.store.RxStore_OfferInfo costOffer = game.store.RxStore.instance.GetOfferByAisleAndTelemetryId("_special", costAssetString);
								if (costOffer != null)
								{
									game.messages.inventory.RxInventory_ItemDescription itemDescription = default(game.messages.inventory.RxInventory_ItemDescription);
									string resourceName = default(string);
									int quantity = default(int);
									_root.Vector<game.messages.inventory.RxInventory_ItemDescription>.VectorEnumeratorStruct enumerator_itemDescription = _root.Vector<game.messages.inventory.RxInventory_ItemDescription>.GetValueEnumerator(costOffer.items);
									while (enumerator_itemDescription.MoveNext())
									{
										itemDescription = enumerator_itemDescription.Current;
										resourceName = itemDescription.summaryInfo.fullName;
										quantity = (int) itemDescription.dynamicInfo.quantity;
										resources[(object)resourceName] = quantity;
									}
								}
							}
							return (flash.utils.Dictionary) resources;
						}
			
						/// <summary>
						/// Walks upward from the current level while a row for the next level
						/// exists. Example: rows for levels 1 to 5 and a current level of 2 give 5.
						/// At the top level it returns the current level.
						/// </summary>
						public virtual double GetMaximumBuildingLevel ()
						{
							double currentBuildingLevel = this.GetLevel();
							while (game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.RowExists(this.GetBuildingRowNameForLevel(PlayScript.DynamicRuntime.PSConverter.ToInt(currentBuildingLevel + 1))))
							{
								currentBuildingLevel++;
							}
							return currentBuildingLevel;
						}
			
						/// <summary>
						/// Generation needs both a positive rate (after the bonus) and a non-null
						/// item name for the current level.
						/// </summary>
						public virtual bool CanGenerateCollectibleResources ()
						{
							return this.GetItemQuantityGeneratedPerSecond() > 0 && this.GetItemGenerated() != null;
						}
			
						public virtual bool CanCollectResources ()
						{
							return this.CanGenerateCollectibleResources();
						}

						/// <summary>
						/// Lists buildings unlocked by this instance alone at the given level. Row
						/// 0 of the buildings table is skipped. Buildings that need any mission are
						/// excluded, as are those with anything other than exactly one building
						/// requirement.
						/// </summary>
						private _root.Vector<string> GetBuildingIDsUnlockedAtLevel (double level)
						{
							_root.Vector<string> buildingIds = new _root.Vector<string>(0u, false);
							for (uint buildingIdx = 1; buildingIdx < game.asset.RxGlobalAssets.s_battlePetBuildingsCSV.rows; buildingIdx++)
							{
								string buildingId = game.asset.RxGlobalAssets.s_battlePetBuildingsCSV.GetColString("buildingId", (int) buildingIdx);
								// Any mission requirement rules the building out, even if this
								// instance would meet its building requirement.
								if (game.building.RxBuildingManager.instance.GetMissionIdsRequiredToUnlock(buildingId).length != 0)
								{
									continue;
								}
								_root.Vector<game.building.RxBuildingRequirement> buildingRequirements = game.building.RxBuildingManager.instance.GetOtherBuildingRequirementsToUnlock(buildingId);
								// The requirement object decides whether this instance id at this
								// level satisfies it.
								if (buildingRequirements.length == 1 && buildingRequirements[0].BuildingPropertiesMatchRequirement(this.GetInstanceId(), PlayScript.DynamicRuntime.PSConverter.ToInt(level)))
								{
									buildingIds.push(game.asset.RxGlobalAssets.s_battlePetBuildingsCSV.GetColString("buildingId", (int) buildingIdx));
								}
							}
							return buildingIds;
						}
			
						/// <summary>
						/// Runs the full buildings-table scan twice per update, once for the
						/// current level and once for level + 1.
						/// </summary>
						private void CacheBuildingIdsUnlockedByThisBuilding ()
						{
							this.m_buildingIdsUnlockedThisLevel = this.GetBuildingIDsUnlockedAtLevel(this.GetLevel());
							this.m_buildingIdsUnlockedByUpgrading = this.GetBuildingIDsUnlockedAtLevel((this.GetLevel() + 1));
						}
			
						public virtual _root.Vector<string> GetBuildingIdsUnlockedThisLevel ()
						{
							return this.m_buildingIdsUnlockedThisLevel;
						}
			
						public virtual _root.Vector<string> GetBuildingIdsUnlockedByUpgrading ()
						{
							return this.m_buildingIdsUnlockedByUpgrading;
						}
			
						/// <summary>
						/// Parses the resourceStorage column of the given level's row into
						/// resource-to-quantity pairs using the store's string parser.
						/// </summary>
						public virtual flash.utils.Dictionary GetResourceStorageDictionaryForLevel (double level)
						{
							return game.store.RxStore.GetStringQuantityPairsFromString(game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedString("resourceStorage", this.GetBuildingRowNameForLevel(PlayScript.DynamicRuntime.PSConverter.ToInt(level))));
						}
			
						/// <summary>
						/// Called on every update so that the storage getters match the newly
						/// received level.
						/// </summary>
						private void CacheResourceStorage ()
						{
							this.m_cachedResourceStorageDictionary = this.GetResourceStorageDictionaryForLevel(this.GetLevel());
							// Without a next-level row the next-level field is left as it was.
							if (this.HasNextUpgradeLevel())
							{
								this.m_cachedNextLevelResourceStorageDictionary = this.GetResourceStorageDictionaryForLevel((this.GetLevel() + 1));
							}
						}
			
						/// <summary>
						/// Parses a comma-separated list of id|level pairs into a dictionary.
						/// Example: "a|3,b|2" becomes {a: 3, b: 2}. A missing column value produces
						/// an empty dictionary, and a repeated id keeps the last level.
						/// </summary>
						private void CacheOtherBuildingRequirementsForUpgrading ()
						{
							flash.utils.Dictionary requirements = new flash.utils.Dictionary(false);
							string buildingReqString = game.asset.RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedString("upgradeBuildingReqsWithInstanceId", this.GetBuildingRowName());
							if (buildingReqString != null)
							{
								_root.Array buildingReqs = _root.String.split(buildingReqString, (object)",", int.MaxValue);
								string buildingReqStr = default(string);
								_root.Array splitReqGroup = default(_root.Array);
								string buildingId = default(string);
								double minLevel = default(double);
								_root.Array.ArrayEnumeratorStruct enumerator_buildingReqStr = _root.Array.GetValueEnumerator(buildingReqs);
								while (enumerator_buildingReqStr.MoveNext())
								{
									buildingReqStr = PlayScript.DynamicRuntime.PSConverter.ToString(enumerator_buildingReqStr.Current);
									splitReqGroup = _root.String.split(buildingReqStr, (object)"|", int.MaxValue);
									buildingId = PlayScript.DynamicRuntime.PSConverter.ImplicitToString(splitReqGroup[0]);
									// A radix of 0 lets parseInt pick the base from the text,
									// which is base 10 for plain digits.
									minLevel = _root.parseInt_fn.parseInt(PlayScript.DynamicRuntime.PSConverter.ToString(splitReqGroup[1]), 0u);
									requirements[(object)buildingId] = (object)minLevel;
								}
							}
							this.m_cachedOtherBuildingRequirementsForUpgradingDictionary = requirements;
						}
			
						/// <summary>
						/// Requests the speed-up through a specific store offer; the offer must not
						/// be null because its id is read.
						/// </summary>
						public virtual void RequestSpeedUpWithOffer (game.messages.store.RxStore_OfferInfo offer)
						{
							game.messages.buildings.RxBuildings_RequestBuildingUpgradeSpeedUpWithOfferMessage requestMessage = new game.messages.buildings.RxBuildings_RequestBuildingUpgradeSpeedUpWithOfferMessage();
							requestMessage.instanceId = this.GetInstanceId();
							requestMessage.offerId = offer.offerId;
							game.network.RxTransactionServer.instance.SendMessage(requestMessage);
						}
			
						public virtual bool IsUpgradeComplete ()
						{
							return this.m_buildingData.buildingRecord.upgradeCompletedFlag;
						}
			
						/// <summary>
						/// Changes the shared record in place, so anything else holding the same
						/// record object also sees the flag cleared.
						/// </summary>
						public virtual void ClearUpgradeCompletedFlag ()
						{
							this.m_buildingData.buildingRecord.upgradeCompletedFlag = false;
						}
			
						/// <summary>
						/// True as soon as any resource kept in this building's current-level
						/// storage is reported at its limit by the manager. An empty storage map
						/// gives false.
						/// </summary>
						public virtual bool IsBuildingStorageFull ()
						{
							bool atLimitOrExceedingLimit = false;
							string resourceName = default(string);
							using (flash.utils.Dictionary<object, object>.KeyCollection.Enumerator enumerator_resourceName = (flash.utils.Dictionary<object, object>.KeyCollection.Enumerator) flash.utils.Dictionary.GetKeyEnumerator(this.GetResourceStorageDictionary()))
							{
								while (enumerator_resourceName.MoveNext())
								{
									resourceName = PlayScript.DynamicRuntime.PSConverter.ToString(enumerator_resourceName.Current);
									if (game.building.RxBuildingManager.instance.IsResourceAtLimit(resourceName, 0))
									{
										atLimitOrExceedingLimit = true;
										break;
									}
								}
							}
							return atLimitOrExceedingLimit;
						}
			
						/// <summary>
						/// Full only for a building that generates items, has a positive capacity
						/// and holds at least that capacity; the capacity check short-circuits
						/// before the stock is computed.
						/// </summary>
						public virtual bool IsBuildingFull ()
						{
							bool isFull = this.CanGenerateCollectibleResources() && (this.GetBuildingCapacity() > 0 && this.GetBuildingResourceAmount() >= this.GetBuildingCapacity());
							return isFull;
						}
	}
	
}
