using _root;

namespace engine.social
{
	/// <summary>
	/// The party's player-versus-player mode, as RxPartyManager.GetPvPMode returns it. NONE means
	/// the party is not in a PvP match.
	/// </summary>
	public class PartyMode : _root.Object
	{
		public const int NONE = RxPartyManager.PVP_MODE_NONE;

		public PartyMode() : base()
		{
		}
	}
}
