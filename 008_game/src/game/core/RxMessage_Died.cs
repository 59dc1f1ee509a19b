/*
 * Death message naming an actor; the optional flag lets the same type also report died = false.
 */
using engine.core;
using game.actor;

namespace game.core
{
	public class RxMessage_Died : game.core.RxMessage
	{
		public RxMessage_Died(RxActor actor, bool died = true)
		{
			this.m_actor = actor;
			// Stored as 1 or 0; Died() converts it back by testing for nonzero.
			this.m_died = died ? 1 : 0;
		}

		public override uint type
		{
			get
			{
				return 0u;
			}
		}
		
		public virtual RxActor actor
		{
			get
			{
				return this.m_actor;
			}
		}
		
		public virtual bool Died()
		{
			return this.m_died != 0;
		}

		private RxActor m_actor;
		private int m_died;
	}
}
