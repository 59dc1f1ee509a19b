/*
 * A utility actor in the navigation phase whose per-frame Update override does nothing.
 */
using game.core;
using game.pathfinding;
using game.scene;
using game.messages;

namespace game.actor
{
	public class RxNullActor : RxActor
	{
		public RxNullActor() : base(RxEntityPhase.ENTITY_PHASE_NAV, RxEntityType.ENTITY_TYPE_UTILITY, null, 0x808080, null, -1) { }

		override protected void Update(double deltaTime) { }
	}
}
