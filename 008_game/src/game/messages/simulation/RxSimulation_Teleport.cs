//
//  RxSimulation_Teleport.cs
//
//  This is a C# implementation of the ActionScript RxSimulation_Teleport class.
//

using _global = _root.__global;
using flash.utils;
using _root;

namespace game.messages.simulation
{
	/// <summary>
	/// This class declares no fields and overrides no serialization members.
	/// </summary>
	public class RxSimulation_Teleport : engine.network.RxNetMessageBase
	{
		public RxSimulation_Teleport()
		{
		}
	}
}
