using game.messages.abilities;

namespace game.ui3d.inventory
{
	/// <summary>
	/// Stat ids the inventory screens read from the hero that the server's stat list does not
	/// carry. They lie past the last protocol stat, so RxHero.GetStat gives only what buffs add for
	/// them.
	/// </summary>
	public class RxStats : _root.Object
	{
		/// <summary>
		/// Added to 1 as a multiplier on identify costs; -0.25 makes identifying 25% cheaper.
		/// </summary>
		public const uint STAT_IDENTIFY_COST_PERCENT_REDUCTION = (uint)RxAbilities_StatType.__ENUM_MEMBER_COUNT;

		public RxStats()
		{
		}
	}
}
