/*
 * Hit reaction message telling an actor which reaction sequence to play for a hit. It carries the
 * ability id and parent event id of the hit, an optional duration, and knockback parameters. All
 * values are fixed at construction and exposed through read-only properties.
 */
using engine.core;
using game.actor;

namespace game.core
{
	public class RxMessage_HitReaction : game.core.RxMessage
	{
		/// <summary>
		/// Only hitType, reactionSequence, abilityId, parentEventUniqueID and actor are required.
		/// The rest default to a duration of 0, knockback node -1, speed 0, height 0 and angle 180,
		/// and these defaults match the field initializers below.
		/// </summary>
		public RxMessage_HitReaction(uint hitType, string reactionSequence, uint abilityId, string parentEventUniqueID, RxActor actor, double duration = 0.0, int knockbackDestNode = -1, double knockSpeed = 0.0, double knockHeight = 0.0, double knockAngle = 180.0)
		{
			this.m_hitType = hitType;
			this.m_sequenceName = reactionSequence;
			this.m_actor = actor;
			this.m_duration = duration;
			this.m_knockbackDestNode = knockbackDestNode;
			this.m_knockSpeed = knockSpeed;
			this.m_knockHeight = knockHeight;
			this.m_knockAngle = knockAngle;
			this.m_abilityId = abilityId;
			this.m_parentEventUniqueID = parentEventUniqueID;
		}

		public override uint type
		{
			get
			{
				return 10u;
			}
		}
		
		public virtual uint hitType
		{
			get
			{
				return this.m_hitType;
			}
		}
		
		public virtual double duration
		{
			get
			{
				return this.m_duration;
			}
		}
		
		public virtual string sequenceName
		{
			get
			{
				return this.m_sequenceName;
			}
		}
		
		public virtual RxActor actor
		{
			get
			{
				return this.m_actor;
			}
		}
		
		public virtual uint abilityId
		{
			get
			{
				return this.m_abilityId;
			}
		}
		
		public virtual string parentEventUniqueID
		{
			get
			{
				return this.m_parentEventUniqueID;
			}
		}
		
		public virtual int knockbackDestNode
		{
			get
			{
				return this.m_knockbackDestNode;
			}
		}
		
		public virtual double knockSpeed
		{
			get
			{
				return this.m_knockSpeed;
			}
		}
		
		public virtual double knockHeight
		{
			get
			{
				return this.m_knockHeight;
			}
		}
		
		public virtual double knockAngle
		{
			get
			{
				return this.m_knockAngle;
			}
		}

		private uint m_hitType;
		private RxActor m_actor;
		private double m_duration;
		/// <summary>
		/// The constructor assigns every field, so these initializers never survive construction;
		/// the constructor's parameter defaults are what take effect.
		/// </summary>
		private string m_sequenceName = string.Empty;
		private int m_knockbackDestNode = -1;
		private double m_knockSpeed;
		private double m_knockHeight;
		private double m_knockAngle = 180.0;
		private uint m_abilityId;
		private string m_parentEventUniqueID;
	}
}
