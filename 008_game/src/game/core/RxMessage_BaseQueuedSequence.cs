/*
 * Common record for queued sequence events: target actor, origin actor, ability id and event
 * unique id. Each InitFrom method copies these same four fields from a different simulation
 * message type, so the record can be filled from any of them.
 */
using engine.core;
using game.messages.simulation;
using game.network;
using _root;

namespace game.core
{
	public class RxMessage_BaseQueuedSequence : Object
	{
		/// <summary>
		/// Starts as -1 for both actors, 0 for the ability and an empty id, and keeps these values
		/// until an InitFrom call overwrites them.
		/// </summary>
		public RxMessage_BaseQueuedSequence()
		{
			this.targetActorId = -1;
			this.originActorId = -1;
			this.abilityId = 0u;
			this.eventUniqueId = string.Empty;
		}
		
		/// <summary>
		/// Every InitFrom method overwrites all four fields, so calling a second one fully replaces
		/// the first. Passing null throws NullReferenceException on the first field read. The
		/// methods are virtual so subclasses can copy more fields.
		/// </summary>
		public virtual void InitFrom_QueueSequenceOnTargets(RxSimulation_QueueSequenceOnTargets message)
		{
			this.targetActorId = message.targetActorId;
			this.originActorId = message.originActorId;
			this.abilityId = message.abilityId;
			this.eventUniqueId = message.eventUniqueId;
		}
		
		public virtual void InitFrom_QueueHitReactionOnTarget(RxSimulation_QueueHitReactionOnTarget message)
		{
			this.targetActorId = message.targetActorId;
			this.originActorId = message.originActorId;
			this.abilityId = message.abilityId;
			this.eventUniqueId = message.eventUniqueId;
		}
		
		public virtual void InitFrom_QueueDamageOnTarget(RxSimulation_QueueDamageOnTarget message)
		{
			this.targetActorId = message.targetActorId;
			this.originActorId = message.originActorId;
			this.abilityId = message.abilityId;
			this.eventUniqueId = message.eventUniqueId;
		}
		
		public virtual void InitFrom_QueueBasicAbilityOverride(RxSimulation_QueueBasicAbilityOverride message)
		{
			this.targetActorId = message.targetActorId;
			this.originActorId = message.originActorId;
			this.abilityId = message.abilityId;
			this.eventUniqueId = message.eventUniqueId;
		}
		
		public virtual void InitFrom_QueueStopInfiniteVFX(RxSimulation_QueueStopInfiniteVFX message)
		{
			this.targetActorId = message.targetActorId;
			this.originActorId = message.originActorId;
			this.abilityId = message.abilityId;
			this.eventUniqueId = message.eventUniqueId;
		}
		
		public virtual void InitFrom_QueueStopInfiniteOverridePartVFX(RxSimulation_QueueStopInfiniteOverridePartVFX message)
		{
			this.targetActorId = message.targetActorId;
			this.originActorId = message.originActorId;
			this.abilityId = message.abilityId;
			this.eventUniqueId = message.eventUniqueId;
		}
		
		public virtual void InitFrom_QueueStopInfiniteOverrideSound(RxSimulation_QueueStopInfiniteOverrideSound message)
		{
			this.targetActorId = message.targetActorId;
			this.originActorId = message.originActorId;
			this.abilityId = message.abilityId;
			this.eventUniqueId = message.eventUniqueId;
		}

		/// <summary>
		/// Public and writable, so code holding the record can change these after initialization.
		/// </summary>
		public int targetActorId;
		public int originActorId;
		public uint abilityId;
		public string eventUniqueId;
	}
}
