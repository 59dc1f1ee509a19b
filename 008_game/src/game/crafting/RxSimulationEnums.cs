namespace game.crafting
{
	/// <summary>
	/// Result codes of the simulation's requests. MapChangeError holds the results of
	/// RxSimulation.RequestMapChange: 0 while a map change is already under way, 1 (NONE) when the
	/// map was set, 2 when a party vote was sent and 3 when a vote is already running.
	/// </summary>
	public class RxSimulationEnums : _root.Object
	{
		public class MapChangeError : _root.Object
		{
			public const int NONE = 1;

			public MapChangeError()
			{
			}
		}

		public RxSimulationEnums()
		{
		}
	}
}
