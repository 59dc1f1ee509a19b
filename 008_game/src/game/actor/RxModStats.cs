using game.messages.abilities;

namespace game.actor
{
	/// <summary>
	/// Stat ids for RxActor.GetStat, as the server's RxAbilities_StatType numbers them.
	/// </summary>
	public class RxModStats : _root.Object
	{
		public const uint RX_MODSTAT_ID_ATTACKRANGE = (uint)RxAbilities_StatType.attackRange;

		public RxModStats()
		{
		}
	}
}
