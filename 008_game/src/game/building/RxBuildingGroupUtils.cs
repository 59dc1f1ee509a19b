/*
 * Answers building questions for a whole building group, such as whether it is ready, producing,
 * upgrading, full, available or collectible, and can collect every building in it. Most methods
 * follow one pattern. If the building belongs to a group, they walk the manager's ordered list for
 * that group and stop at the first match. Otherwise they ask the same question of the building
 * alone. A null building gives false or null. A group whose list is empty gives false or null,
 * because nothing in the loop matches.
 */
using _root;
using game.scene;
using game.messages.store;
using PlayScript.DynamicRuntime;

namespace game.building
{
	public class RxBuildingGroupUtils : Object
	{
		public RxBuildingGroupUtils()
		{}

		/// <summary>
		/// True as soon as any group member is ready to collect.
		/// </summary>
		public static bool IsGroupReadyToCollect(RxBuilding groupMember)
		{
			if (groupMember == null)
				return false;

			bool readyToCollect = false;
			if (groupMember.GetBuildingGroup() != null)
			{
				foreach (RxBuilding groupBuilding in RxBuildingManager.instance.GetOrderedBuildingGroup(groupMember.GetBuildingGroup()))
				{
					if (groupBuilding.IsReadyToCollect())
					{
						readyToCollect = true;
						break;
					}
				}
			}
			else
			{
				readyToCollect = groupMember.IsReadyToCollect();
			}

			return readyToCollect;
		}

		/// <summary>
		/// True as soon as any group member is producing resources.
		/// </summary>
		public static bool IsGroupProducingResources(RxBuilding groupMember)
		{
			if (groupMember == null)
				return false;
			
			bool producingResources = false;
			if (groupMember.GetBuildingGroup() != null)
			{
				foreach (RxBuilding groupBuilding in RxBuildingManager.instance.GetOrderedBuildingGroup(groupMember.GetBuildingGroup()))
				{
					if (groupBuilding.IsProducingResources())
					{
						producingResources = true;
						break;
					}
				}
			}
			else
			{
				producingResources = groupMember.IsProducingResources();
			}
			
			return producingResources;
		}

		/// <summary>
		/// Returns the first member in group order that is upgrading. A building with no group is
		/// returned only if it is upgrading itself.
		/// </summary>
		public static RxBuilding GetUpgradingBuildingInGroup(RxBuilding groupMember)
		{
			if (groupMember == null)
				return null;
			
			RxBuilding retVal = null;
			if (groupMember.GetBuildingGroup() != null)
			{
				foreach (RxBuilding groupBuilding in RxBuildingManager.instance.GetOrderedBuildingGroup(groupMember.GetBuildingGroup()))
				{
					if (groupBuilding.IsBuildingUpgrading())
					{
						retVal = groupBuilding;
						break;
					}
				}
			}
			else
			{
				retVal = groupMember.IsBuildingUpgrading() ? groupMember : null;
			}
			
			return retVal;
		}

		/// <summary>
		/// Returns the first member in group order that is ready to collect, or null if none is.
		/// </summary>
		public static RxBuilding GetReadyBuildingInGroup(RxBuilding groupMember)
		{
			if (groupMember == null)
				return null;
			
			RxBuilding retVal = null;
			if (groupMember.GetBuildingGroup() != null)
			{
				foreach (RxBuilding groupBuilding in RxBuildingManager.instance.GetOrderedBuildingGroup(groupMember.GetBuildingGroup()))
				{
					if (groupBuilding.IsReadyToCollect())
					{
						retVal = groupBuilding;
						break;
					}
				}
			}
			else
			{
				retVal = groupMember.IsReadyToCollect() ? groupMember : null;
			}
			
			return retVal;
		}
		
		/// <summary>
		/// Only refinery buildings can give true. Both manager checks must hold: the item must
		/// belong in the inventory, and the inventory must be too full to take it.
		/// </summary>
		public static bool ShouldGoToInventoryAndInventoryIsFull(RxBuilding building)
		{
			if (building is RxRefineryBuilding)
			{
				string item = building.GetItemGenerated();

				// A refinery that is not generating an item cannot be blocked by the inventory.
				if (item == string.Empty)
					return false;

				bool shouldGoToInventory = RxBuildingManager.instance.IsRefineryInventoryItem(item);
				bool inventoryIsFull = RxBuildingManager.instance.IsInventoryFullToCollectRefineryItem(item);
				
				return shouldGoToInventory && inventoryIsFull;
			}
			
			return false;
		}
		
		/// <summary>
		/// Ignores the building's group. It checks only this building's generated item against this
		/// building's own resource amount, converted to an int.
		/// </summary>
		public static bool IsGroupTooFullToCollectResource(RxBuilding groupMember)
		{
			if (groupMember != null)
			{
				string resource = groupMember.GetItemGenerated();
				
				if (RxBuildingManager.instance.IsResourceAtLimit(resource, PSConverter.ToInt(groupMember.GetBuildingResourceAmount())) == true)
				{
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// Scroll libraries are tested with their shared static item name and with the amount from
		/// their currently producing slot. Other group members are tested with an amount of zero.
		/// The first member at the limit makes the result true.
		/// </summary>
		public static bool IsGroupTooFullToCollectAll(RxBuilding groupMember)
		{
			if (groupMember == null)
				return false;
			
			bool tooFullToCollect = false;
			int amount = 0;
			RxScrollLibraryBuilding libraryBuilding = null;
			string item;

			if (groupMember.GetBuildingGroup() != null)
			{
				foreach (RxBuilding groupBuilding in RxBuildingManager.instance.GetOrderedBuildingGroup(groupMember.GetBuildingGroup()))
				{
					item = (groupBuilding is RxScrollLibraryBuilding)
						? RxScrollLibraryBuilding.s_scrollLibraryItemGenerated
						: groupBuilding.GetItemGenerated();
					
					// Reset on every pass so that a scroll library's amount does not carry over
					// into the next member's test.
					amount = 0;
					if (groupBuilding is RxScrollLibraryBuilding)
					{
						libraryBuilding = groupBuilding as RxScrollLibraryBuilding;
						amount = libraryBuilding.GetProductionAmountForSlot(libraryBuilding.GetScrollLibraryState().slotIndexCurrentlyProducing);
					}
					
					if (RxBuildingManager.instance.IsResourceAtLimit(item, amount))
					{
						tooFullToCollect = true;
						break;
					}
				}
			}
			else
			{
				item = (groupMember is RxScrollLibraryBuilding)
					? RxScrollLibraryBuilding.s_scrollLibraryItemGenerated
					: groupMember.GetItemGenerated();
				
				amount = 0;
				// Only for a lone building is a refinery's generated quantity used as the amount.
				// Inside a group, a refinery is tested with zero.
				if (groupMember is RxRefineryBuilding)
				{
					amount = PSConverter.ToInt(groupMember.GetItemQuantityGenerated());
				}
				else if (groupMember is RxScrollLibraryBuilding)
				{
					libraryBuilding = groupMember as RxScrollLibraryBuilding;
					amount = libraryBuilding.GetProductionAmountForSlot(libraryBuilding.GetScrollLibraryState().slotIndexCurrentlyProducing);
				}
				
				tooFullToCollect = RxBuildingManager.instance.IsResourceAtLimit(item, amount);
			}
			
			return tooFullToCollect;	
		}
		
		/// <summary>
		/// Gathers the instance ids of every group member, whether or not it is ready, and sends
		/// them to the manager in a single Collect call. A building with no group sends only its
		/// own id.
		/// </summary>
		public static void CollectGroup(RxBuilding groupMember)
		{
			if (groupMember == null)
				return;
			
			Vector<string> collectibleBuildings = new Vector<string>();
			
			if (groupMember.GetBuildingGroup() != null)
			{
				foreach (RxBuilding groupBuilding in RxBuildingManager.instance.GetOrderedBuildingGroup(groupMember.GetBuildingGroup()))
				{
					collectibleBuildings.push(groupBuilding.GetInstanceId());
				}
			}
			else
			{
				collectibleBuildings.push(groupMember.GetInstanceId());
			}

			RxBuildingManager.instance.Collect(collectibleBuildings);
		}
		
		public static bool IsGroupCollectible(RxBuilding groupMember)
		{
			if (groupMember == null)
				return false;
			
			bool collectible = false;
			if (groupMember.GetBuildingGroup() != null)
			{
				foreach (RxBuilding groupBuilding in RxBuildingManager.instance.GetOrderedBuildingGroup(groupMember.GetBuildingGroup()))
				{
					// A member counts as collectible once its stored resource amount reaches at
					// least one.
					if (groupBuilding.GetBuildingResourceAmount() >= 1)
					{
						collectible = true;
						break;
					}
				}
			}
			else
			{
				collectible = groupMember.GetBuildingResourceAmount() >= 1;
			}

			return collectible;
		}
		
		/// <summary>
		/// True if any member can still be upgraded further, so a group counts as upgradable until
		/// every member is at its last level.
		/// </summary>
		public static bool GroupHasNextUpgradeLevel(RxBuilding groupMember)
		{
			if (groupMember == null)
				return false;
			
			bool hasNextUpgradeLevel = false;
			if (groupMember.GetBuildingGroup() != null)
			{
				foreach (RxBuilding groupBuilding in RxBuildingManager.instance.GetOrderedBuildingGroup(groupMember.GetBuildingGroup()))
				{
					if (groupBuilding.HasNextUpgradeLevel())
					{
						hasNextUpgradeLevel = true;
						break;
					}
				}
			}
			else
			{
				hasNextUpgradeLevel = groupMember.HasNextUpgradeLevel();
			}
			
			return hasNextUpgradeLevel;
		}
		
		/// <summary>
		/// Returns the speed-up offer of the first upgrading member in group order, passing false
		/// to it. Returns null when nothing is upgrading.
		/// </summary>
		public static RxStore_OfferInfo GetSpeedUpOfferForUpgradingGroup(RxBuilding groupMember)
		{
			if (groupMember == null)
				return null;
			
			RxStore_OfferInfo speedUpOffer = null;
			if (groupMember.GetBuildingGroup() != null)
			{
				foreach (RxBuilding groupBuilding in RxBuildingManager.instance.GetOrderedBuildingGroup(groupMember.GetBuildingGroup()))
				{
					if (groupBuilding.IsBuildingUpgrading())
					{
						speedUpOffer	= groupBuilding.GetSpeedUpOffer(false);
						break;
					}
				}
			}
			else if (groupMember.IsBuildingUpgrading())
			{
				speedUpOffer = groupMember.GetSpeedUpOffer(false);
			}
			
			return speedUpOffer;
		}
		
		/// <summary>
		/// True as soon as any member reports its storage as full. This is a separate check from
		/// IsGroupFull below.
		/// </summary>
		public static bool IsGroupStorageFull(RxBuilding groupMember)
		{
			if (groupMember == null)
				return false;
			
			bool storageIsFull = false;
			if (groupMember.GetBuildingGroup() != null)
			{
				foreach (RxBuilding groupBuilding in RxBuildingManager.instance.GetOrderedBuildingGroup(groupMember.GetBuildingGroup()))
				{
					if (groupBuilding.IsBuildingStorageFull())
					{
						storageIsFull = true;
						break;
					}
				}
			}
			else
			{
				storageIsFull = groupMember.IsBuildingStorageFull();
			}
			
			return storageIsFull;
		}
		
		/// <summary>
		/// True as soon as any member reports itself full.
		/// </summary>
		public static bool IsGroupFull(RxBuilding groupMember)
		{
			if (groupMember == null)
				return false;
			
			bool buildingIsFull = false;
			if (groupMember.GetBuildingGroup() != null)
			{
				foreach (RxBuilding groupBuilding in RxBuildingManager.instance.GetOrderedBuildingGroup(groupMember.GetBuildingGroup()))
				{
					if (groupBuilding.IsBuildingFull())
					{
						buildingIsFull = true;
						break;
					}
				}
			}
			else
			{
				buildingIsFull = groupMember.IsBuildingFull();
			}
			
			return buildingIsFull;
		}
		
		/// <summary>
		/// Only currency buildings are considered. A group is available when at least one currency
		/// member is available and no currency member is producing or waiting to be collected. For
		/// example, with one member available and another producing, foundUsed becomes true and the
		/// result is false. A group with no currency buildings gives false.
		/// </summary>
		public static bool IsGroupAvailable(RxBuilding groupMember)
		{
			if (groupMember == null)
				return false;
			
			bool groupIsAvailable = false;
			if (groupMember.GetBuildingGroup() != null)
			{
				bool foundAvailable = false;
				bool foundUsed = false;
				RxCurrencyBuilding currencyBuilding;
				
				foreach (RxBuilding groupBuilding in RxBuildingManager.instance.GetOrderedBuildingGroup(groupMember.GetBuildingGroup()))
				{
					if (groupBuilding is RxCurrencyBuilding)
					{
						currencyBuilding = groupBuilding as RxCurrencyBuilding;
						if (currencyBuilding.IsAvailable())
						{
							foundAvailable = true;
						}
						if (currencyBuilding.IsProducingResources()
							|| currencyBuilding.IsReadyToCollect())
						{
							foundUsed = true;
						}
					}
				}
				
				// Both flags are gathered over the full loop, with no early break, because a later
				// member can still mark the group as used.
				groupIsAvailable = (foundAvailable && foundUsed == false);
			}
			else if (groupMember is RxCurrencyBuilding)
			{
				groupIsAvailable = (groupMember as RxCurrencyBuilding).IsAvailable();
			}
			
			return groupIsAvailable;
		}
		
		/// <summary>
		/// Returns an inventory image URL for the item made by the first ready member in group
		/// order. For a building with no group, the URL is built from its item even when it is not
		/// ready.
		/// </summary>
		public static string GetReadyItem(RxBuilding groupMember)
		{
			if (groupMember == null)
				return null;
			
			string groupReadyItemUrl = null;
			
			if (groupMember.GetBuildingGroup() != null)
			{
				foreach (RxBuilding groupBuilding in RxBuildingManager.instance.GetOrderedBuildingGroup(groupMember.GetBuildingGroup()))
				{
					if (groupBuilding.IsReadyToCollect())
					{
						groupReadyItemUrl = RxItemPackageAsset.GetInventoryImageUrl(groupBuilding.GetItemGenerated(), true, 3, false);
						break;
					}
				}
			}
			else
			{
				groupReadyItemUrl = RxItemPackageAsset.GetInventoryImageUrl(groupMember.GetItemGenerated(), true, 3, false);
			}
			
			return groupReadyItemUrl;
		}
	}
}
