namespace game.ui3d.building
{
	/// <summary>
	/// Locale ids of the scroll library dialogs, named like the matching refinery and fishery ids.
	/// </summary>
	public class RxStringTable : _root.Object
	{
		/// <summary>
		/// Takes the building title as its one parameter.
		/// </summary>
		public const string BUILDING_ERROR_SCROLL_LIBRARY_CURRENTLY_PRODUCING = "building_error_scrollLibrary_currentlyProducing";
		public const string BUILDING_LABEL_READY_IN = "building_label_readyIn";
		public const string BUILDING_LABEL_SCROLL_LIBRARY_TIP = "building_label_scrollLibraryTip";
		public const string BUILDING_LABEL_UNLOCKS_SCROLL = "building_label_unlocksScroll";
		public const string BUILDING_TOOLTIP_SCROLL_LIBRARY_UPGRADE_SLOT = "building_tooltip_scrollLibraryUpgradeSlot";

		public RxStringTable()
		{
		}
	}
}
