using _root;

namespace engine.resource
{
	/// <summary>
	/// Stats that affect resources, by their stat ids (game.messages.abilities.RxAbilities_StatType).
	/// </summary>
	public class RxResourceType : _root.Object
	{
		/// <summary>
		/// Fraction by which the wait for the next duel (PvP) energy point is shortened.
		/// </summary>
		public const uint AFFECT_DUEL_ENERGY_REGEN_TIME_BONUS = (uint)game.messages.abilities.RxAbilities_StatType.increasedPvPEnergyRecovery;

		public RxResourceType() : base()
		{
		}
	}
}
