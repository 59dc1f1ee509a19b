/*
 * String names for building classes, held as constants on a class that has no serialized fields.
 */
using engine.network;

namespace game.messages.buildings
{
	public class RxBuildings_BuildingClasses : RxNetMessageBase
	{
		public const string FISH_STORAGE = "fishStorage";
		public const string SCROLL_LIBRARY = "scrollLibrary";
		public const string FISHERY = "fishery";
		/// <summary>
		/// The constant name and its value differ, so any code comparing against DRAGON_KEEP
		/// matches the string "stables".
		/// </summary>
		public const string DRAGON_KEEP = "stables";
		public const string SCROLL_STORAGE = "scrollStorage";
		public const string REFINERY = "refinery";
		public const string CURRENCY = "currency";
		public const string CURRENCY_STORAGE = "currencyStorage";
		public const string VAULT = "vault";

		public RxBuildings_BuildingClasses()
		{
		}
	}
}
