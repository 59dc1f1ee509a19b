/*
 * Wraps one simulation network message so it can be held in a queue and applied to actors later.
 * The constructor copies the message's common fields into m_baseMessage and records the creation
 * time; IsPastDue reads both to decide whether the entry should be dropped. Each action method
 * casts the raw m_message back to one concrete message type and applies it to actors. The hit-time
 * queries scan the message's hitTimes array, which is read by index alongside actorIds.
 */
using System;
using engine.core;
using engine.network;
using game.actor;
using game.network;
using game.messages.simulation;
using _root;

namespace game.core
{
	public class RxQueuedSequence : _root.Object
	{
		/// <summary>
		/// Common fields (origin and target actor ids) taken from whichever message type was passed
		/// in; IsPastDue reads it for any kind of queued message.
		/// </summary>
		public RxMessage_BaseQueuedSequence m_baseMessage;
		public RxNetMessageBase m_message;
		/// <summary>
		/// Creation time from RxDate.Now; IsPastDue measures the 3000 limit from this value.
		/// </summary>
		public double m_timestamp = double.NaN;
		public double m_lastHitTime = double.NaN;
		
		public RxQueuedSequence(RxNetMessageBase message)
		{
			this.m_baseMessage = new RxMessage_BaseQueuedSequence();
			this.m_message = message;
			this.m_timestamp = RxDate.Now(false);
			this.m_lastHitTime = -1;  //not the best comparison (could have a next hit at -1)
			// Dispatches on the runtime type of the message to fill m_baseMessage; a message of
			// any other type leaves m_baseMessage as freshly constructed.
			if (message is RxSimulation_QueueSequenceOnTargets) {
				m_baseMessage.InitFrom_QueueSequenceOnTargets(message as RxSimulation_QueueSequenceOnTargets);
			} else if (message is RxSimulation_QueueHitReactionOnTarget) {
				m_baseMessage.InitFrom_QueueHitReactionOnTarget(message as RxSimulation_QueueHitReactionOnTarget);
			} else if (message is RxSimulation_QueueDamageOnTarget) {
				m_baseMessage.InitFrom_QueueDamageOnTarget(message as RxSimulation_QueueDamageOnTarget);
			} else if (message is RxSimulation_QueueBasicAbilityOverride) {
				m_baseMessage.InitFrom_QueueBasicAbilityOverride(message as RxSimulation_QueueBasicAbilityOverride);
			} else if (message is RxSimulation_QueueStopInfiniteVFX) {
				m_baseMessage.InitFrom_QueueStopInfiniteVFX(message as RxSimulation_QueueStopInfiniteVFX);
			} else if (message is RxSimulation_QueueStopInfiniteOverridePartVFX) {
				m_baseMessage.InitFrom_QueueStopInfiniteOverridePartVFX(message as RxSimulation_QueueStopInfiniteOverridePartVFX);
			} else if (message is RxSimulation_QueueStopInfiniteOverrideSound) {
				m_baseMessage.InitFrom_QueueStopInfiniteOverrideSound(message as RxSimulation_QueueStopInfiniteOverrideSound);
			}
		}
		
		/// <summary>
		/// Returns true at once, without touching s_sequencePastDueCount, when either actor is
		/// missing or dying; only the age test increments the counter.
		/// </summary>
		public virtual bool IsPastDue()
		{
			RxActor originActor = RxSimulation.GetRxActorForActorId(this.m_baseMessage.originActorId);
			RxActor targetActor = RxSimulation.GetRxActorForActorId(this.m_baseMessage.targetActorId);
			
			// No sequence if the actors are not in the game yet or are dying
			if ((null == originActor) || originActor.isDying() || (null == targetActor) || targetActor.isDying()) {
				return true;
			}
			
			double time = RxDate.Now(false);
			// Strict comparison: with m_timestamp 10000, a time of 13000 is not past due but 13001
			// is.
			bool pastDue = (m_timestamp + 3000) < time;  //3 seconds past due
			if (pastDue) RxSimulation.s_sequencePastDueCount++;
			return pastDue;
		}
		
		/// <summary>
		/// Expects m_message to be a RxSimulation_QueueSequenceOnTargets; for any other type the
		/// cast yields null. Targets whose id no longer resolves are skipped, and the rest each
		/// play the same sequence.
		/// </summary>
		public virtual void PlayQueuedSequence(RxActor originActor, double timeElapsed, RxSequence parentSequence = null)
		{			
			RxSimulation_QueueSequenceOnTargets message = this.m_message as RxSimulation_QueueSequenceOnTargets;
			foreach (int actorId in message.actorIds)
			{
				RxActor targetActor = RxSimulation.GetRxActorForActorId(actorId);
				if (null != targetActor)
				{
					// The ability id is turned into its name through the abilities data, and
					// playIfDead is passed as true for any nonzero value.
					targetActor.PlayAbilitySequence(message.seqName, originActor, null, RxActor.GetStringFromAbilitiesDataById("name", (int)message.abilityId), message.eventUniqueId, timeElapsed, parentSequence, message.playIfDead != 0);
				}
			}
		}
		
		/// <summary>
		/// These single-target methods rely on the caller choosing the method that matches
		/// m_message's type.
		/// </summary>
		public virtual void OverrideBasicAbility(RxActor targetActor)
		{
			RxSimulation_QueueBasicAbilityOverride message = this.m_message as RxSimulation_QueueBasicAbilityOverride;
			targetActor.SetOverrideBasicAbility(message.abilityName);
		}
		
		public virtual void StopVFX(RxActor targetActor)
		{
			RxSimulation_QueueStopInfiniteVFX message = this.m_message as RxSimulation_QueueStopInfiniteVFX;
			targetActor.KillSequenceVFXByName(message.vfxName);
		}
		
		public virtual void ClearOverridePartVFX(RxActor targetActor)
		{
			RxSimulation_QueueStopInfiniteOverridePartVFX message = this.m_message as RxSimulation_QueueStopInfiniteOverridePartVFX;
			targetActor.RemovePartVFXOverride(message.partName, message.vfxName);
		}
		
		public virtual void ClearOverrideSound(RxActor targetActor)
		{
			RxSimulation_QueueStopInfiniteOverrideSound message = this.m_message as RxSimulation_QueueStopInfiniteOverrideSound;
			targetActor.RemoveSoundOverride(message.partName, message.soundName);
		}
		
		/// <summary>
		/// Each resolvable actor in the message's actorIds has the message's sequence stopped,
		/// keyed by the message's sequence name, ability name and event id.
		/// </summary>
		public virtual void StopAbilitySequence(string seqName, RxActor originActor, int abilityId, string eventUniqueId)
		{
			RxSimulation_QueueSequenceOnTargets message = this.m_message as RxSimulation_QueueSequenceOnTargets;
			foreach (int actorId in message.actorIds)
			{
				RxActor targetActor = RxSimulation.GetRxActorForActorId(actorId);
				if (null != targetActor)
				{
					targetActor.StopAbilitySequence(message.seqName, originActor, RxActor.GetStringFromAbilitiesDataById("name", (int)message.abilityId), message.eventUniqueId);
				}
			}
		}

		
		public virtual void PlayHitReaction(RxActor targetActor)
		{
			RxSimulation_QueueHitReactionOnTarget message = this.m_message as RxSimulation_QueueHitReactionOnTarget;
			// The hit reaction is queued on the actor rather than played at once, and the
			// hit-reaction text is handled right after.
			targetActor.QueueMessage(new RxMessage_HitReaction((uint)message.reactionType, message.sequenceName, message.abilityId, message.eventUniqueId, targetActor, message.duration, (int)message.knockbackDestNode, message.knockSpeed, message.knockHeight, message.knockAngle));
			targetActor.HandleHitReactionText(message.reactionType, message.originalReactionType, message.attackFlags);
		}
		
		/// <summary>
		/// The actor for originActorId gets originHealthStateAfterAttack, and the actor for
		/// targetActorId gets targetHealthStateAfterAttack; each is updated with the other as the
		/// second argument, and either may be null.
		/// </summary>
		public virtual void PlayDamageEvent(RxActor targetActor)
		{
			RxSimulation_QueueDamageOnTarget message = this.m_message as RxSimulation_QueueDamageOnTarget;
			RxActor originActor = RxSimulation.GetRxActorForActorId (message.originActorId);
			RxActor attackerActor = RxSimulation.GetRxActorForActorId (message.targetActorId);
			if (null != originActor)
			{
				originActor.UpdateFromHealthState(message.originHealthStateAfterAttack, attackerActor);
				
				// An extra attack message with uint.MaxValue in place of the ability id is queued
				// on the origin actor only when bit 256 of flags is set.
				if ((message.flags & 256) != 0)
				{
					originActor.QueueMessage(new RxMessage_Attack(0, (uint)message.flags, uint.MaxValue, (int)message.streakCount, (int)message.comboCount, attackerActor));
				}
				
				originActor.HandleCombatText((uint)message.flags, message.baseAmount, attackerActor, message.damageType, PlayScript.DynamicRuntime.PSConverter.ToInt(message.elementalBonus));
			}
			
			if (null != attackerActor)
			{
				// The invisible-attack check and distance tracking run only when the target-id
				// actor belongs to the local player and the origin actor exists.
				if (attackerActor.GetPlayerIndex() == RxSimulation.GetPlayerIndex() && null != originActor)
				{
					RxCharacterModels originCharacterModel = originActor.GetCharacterModels();
					if (null != originCharacterModel && null == originCharacterModel.GetModel(0))
					{
						RxSimulation.InvisibleAttack(originActor, attackerActor);
					}
					RxSimulation.TrackAttackDistance(originActor, message.attackingNode);
				}
				// Health is read before the update so the drop can be measured as a percentage of
				// max health.
				double hp = attackerActor.GetHealth();
				
				attackerActor.UpdateFromHealthState(message.targetHealthStateAfterAttack, originActor);
				
				// Example: health 800 before, 650 after, max 1000 gives (800 - 650) / 1000 * 100 =
				// 15.
				attackerActor.SetHitPercent(((hp - attackerActor.GetHealth()) / attackerActor.GetMaxHealth())*100);
				attackerActor.QueueMessage(new RxMessage_Attack(0, (uint)message.flags, message.abilityId, (int)message.streakCount, (int)message.comboCount, originActor));
			}
		}
		
		/// <summary>
		/// Returns the earliest hit time strictly after time, or -1 when none remain. Example:
		/// hitTimes [100, 250, 180] with time 150 skips 100, takes 250, then replaces it with 180.
		/// </summary>
		public virtual double GetNextHitTimeAfterTime(double time)
		{
			RxSimulation_QueueSequenceOnTargets message = this.m_message as RxSimulation_QueueSequenceOnTargets;
			double nextHit = -1;  // -1 means no hit found; NaN and 0 are not usable as markers
			foreach (double hitTime in message.hitTimes)
			{
				if (hitTime <= time)
				{
					continue;
				}
				else if (nextHit < 0 || hitTime < nextHit)
				{
					nextHit = hitTime;
				}
			}
			return nextHit;
		}
		
		/// <summary>
		/// Finds the same earliest later hit as GetNextHitTimeAfterTime but returns the actor at
		/// the same index in actorIds. Equal times keep the first index because the test is strict.
		/// The result is null when no hit remains or the id no longer resolves.
		/// </summary>
		public virtual RxActor GetNextHitActorAfterTime(double time)
		{
			RxSimulation_QueueSequenceOnTargets message = this.m_message as RxSimulation_QueueSequenceOnTargets;
			RxActor actor = null;
			double nextHit = -1;  // -1 means no hit found; NaN and 0 are not usable as markers
			for (int i = 0; i < message.hitTimes.length; i++)
			{
				double hitTime = message.hitTimes[i]; 
				if (hitTime <= time )
				{
					continue;
				}
				else if (nextHit < 0 || hitTime < nextHit)
				{
					nextHit = hitTime;
					actor = RxSimulation.GetRxActorForActorId (message.actorIds[i]);
				}
			}
			return actor;
		}
		
		/// <summary>
		/// Counts hit times strictly greater than time; with hitTimes [100, 250, 180] and time 150
		/// the result is 2, and a hit exactly at time is not counted.
		/// </summary>
		public virtual int GetRemainingHitsAfterTime(double time)
		{
			RxSimulation_QueueSequenceOnTargets message = this.m_message as RxSimulation_QueueSequenceOnTargets;
			int numHits = 0;
			for (int i = 0; i < message.hitTimes.length; i++)
			{
				double hitTime = message.hitTimes[i];
				if (hitTime <= time)
				{
					continue;
				}
				numHits++;
			}
			return numHits;
		}
	}
}
