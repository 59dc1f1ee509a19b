namespace game.inventory
{
	/// <summary>
	/// Quality identifiers as the item tables write them, lowest to highest.
	/// </summary>
	public class RxItemQuality : _root.Object
	{
		public const string NORMAL = "normal";
		public const string GOOD = "good";
		public const string SUPERIOR = "superior";
		public const string EPIC = "epic";
		public const string LEGENDARY = "legendary";
		public const string ARTIFACT = "artifact";
		public const string RELIC = "relic";
		public const string MYTHIC = "mythic";
		public const string FABLED = "fabled";

		public RxItemQuality()
		{
		}
	}
}
