using game.messages.simulation;

namespace game.actor
{
	/// <summary>
	/// Actor types as RxActor.GetActorType reports them, which are the simulation's
	/// RxSimulation_ActorType values.
	/// </summary>
	public class ActorType : _root.Object
	{
		public const int HERO = RxSimulation_ActorType.hero;

		public ActorType()
		{
		}
	}
}
