/*
 * Gives the inventory panel's filter ids names in this namespace by copying each from
 * RxInventoryCollection, so changing a value there changes it here; only kINVALID is a literal of
 * its own.
 */
using game.ui.data;

namespace game.inventory
{
	/// <summary>
	/// Filter ids for the inventory panel, the same numbers as RxInventoryCollection.FILTER_*.
	/// kINVALID matches no filter.
	/// </summary>
	public class RxInventoryFilterType : _root.Object
	{
		/// <summary>
		/// Declared as an int like the copied ids, so it can be compared with any of them directly.
		/// </summary>
		public const int kINVALID = -1;
		/// <summary>
		/// This is a filter id taken from the collection, not the invalid marker above; the two are
		/// not interchangeable.
		/// </summary>
		public const int kTYPE_NONE = RxInventoryCollection.FILTER_NONE;
		public const int kTYPE_WEAPONS = RxInventoryCollection.FILTER_WEAPONS;
		public const int kTYPE_ARMOR = RxInventoryCollection.FILTER_ARMOR;
		public const int kTYPE_RINGS = RxInventoryCollection.FILTER_RINGS;
		public const int kTYPE_CONSUMABLES = RxInventoryCollection.FILTER_CONSUMABLES;
		public const int kTYPE_QUALITY = RxInventoryCollection.FILTER_QUALITY;
		public const int kTYPE_ENCHANTING_SOCKETING_MAIN = RxInventoryCollection.FILTER_ENCHANTING_SOCKETING_MAIN;
		public const int kTYPE_ENCHANTING_SOCKETING_INGREDIENT = RxInventoryCollection.FILTER_ENCHANTING_SOCKETING_INGREDIENT;
		public const int kTYPE_ENCHANTING_FUSION = RxInventoryCollection.FILTER_ENCHANTING_FUSION;
		public const int kTYPE_ENCHANTING_RETROFIT = RxInventoryCollection.FILTER_ENCHANTING_RETROFIT;
		/// <summary>
		/// The kTYPE_MAIN_ ids each forward one RxInventoryCollection.FILTER_MAIN_ value under the
		/// same suffix.
		/// </summary>
		public const int kTYPE_MAIN_EQUIPMENT = RxInventoryCollection.FILTER_MAIN_EQUIPMENT;
		public const int kTYPE_MAIN_CLOTHING = RxInventoryCollection.FILTER_MAIN_CLOTHING;
		public const int kTYPE_MAIN_DRAGONSOUL = RxInventoryCollection.FILTER_MAIN_DRAGONSOUL;
		public const int kTYPE_MAIN_CONSUMABLES = RxInventoryCollection.FILTER_MAIN_CONSUMABLES;
		public const int kTYPE_MAIN_ENCHANTING = RxInventoryCollection.FILTER_MAIN_ENCHANTING;
		public const int kTYPE_MAIN_OTHER = RxInventoryCollection.FILTER_MAIN_OTHER;
		public const int kTYPE_NEW = RxInventoryCollection.FILTER_NEW;

		/// <summary>
		/// Holds no state; the constants are read through the class name.
		/// </summary>
		public RxInventoryFilterType()
		{
		}
	}
}
