/*
 * Attack message holding the hit type, flags, ability id, streak, combo and attacking actor. All
 * of them are set once in the constructor and exposed through read-only properties.
 */
using engine.core;
using game.actor;

namespace game.core
{
	public class RxMessage_Attack : game.core.RxMessage
	{
		/// <summary>
		/// streak and combo arrive as int and are stored as uint, so a negative value wraps; for
		/// example, -1 becomes 4294967295.
		/// </summary>
		public RxMessage_Attack(uint hitType, uint attackFlags, uint attackAbilityId, int streak, int combo, RxActor attacker)
		{
			this.m_hitType = hitType;
			this.m_attackFlags = attackFlags;
			this.m_attackAbilityId = attackAbilityId;
			this.m_streak = (uint)streak;
			this.m_combo = (uint)combo;
			this.m_attacker = attacker;
		}

		public override uint type
		{
			get
			{
				return 1u;
			}
		}
		
		public virtual uint hitType
		{
			get
			{
				return this.m_hitType;
			}
		}
		
		public virtual uint attackFlags
		{
			get
			{
				return this.m_attackFlags;
			}
		}
		
		public virtual uint attackAbilityId
		{
			get
			{
				return this.m_attackAbilityId;
			}
		}
		
		public virtual uint streak
		{
			get
			{
				return this.m_streak;
			}
		}
		
		public virtual uint combo
		{
			get
			{
				return this.m_combo;
			}
		}
		
		public virtual RxActor attacker
		{
			get
			{
				return this.m_attacker;
			}
		}

		private uint m_hitType;
		private uint m_attackFlags;
		private uint m_attackAbilityId;
		private uint m_streak;
		private uint m_combo;
		private RxActor m_attacker;
	}
}
