/*
 * Handles an actor's buff lookups, counters, state-machine transitions, range and line-of-sight
 * checks, contextual quest VFX, hit reactions and incoming messages. Message is the main entry
 * point. It sends deaths, hit reactions, attacks, quest updates, model, social and health-bar
 * changes to the handlers below. UpdateHitReaction either forces death (pop all states, then
 * DeathTransition) or copies knock data into shared m_knock* fields before starting a react,
 * knockback or stun, and then always runs ConsiderHitReactInterrupt. Quest and tutorial changes
 * only set m_reevaluateContextualScript, and UpdateContextualScript does the actual VFX recompute.
 * canDist and canLOS write m_runAbilityPath from CreateMeetingPointPath when the target is out of
 * reach.
 */
using engine.math;
using engine.core;
using engine.asset;
using game.core;
using game.messages;
using game.messages.simulation;
using game.quest;
using game.pathfinding;
using game.asset;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;


namespace game.actor
{	
	public partial class RxActorState : RxActor
	{
		/////////////////////////////////////////////////////////////////////////////////////////////////
		// Buffs
		/////////////////////////////////////////////////////////////////////////////////////////////////

		public virtual double GetRemainingBuffTime(string buffGroupId)
		{
			// Ids with the "Ability*" prefix are matched by skill name across all buffs instead of
			// by key. For example, "Ability*X" drops the 8 prefix characters and searches for "X".
			if (buffGroupId.BeginsWith("Ability*"))
			{
				// 8 is the length of the "Ability*" prefix, as the inline note says.
				string searchAbilityName = buffGroupId.substring(8/*"Ability*".Length*/);
				string twoPlayerBuffAbility = RxServerVars.instance.GetServerVars().twoPlayerBuffAbility;
				string threePlayerBuffAbility = RxServerVars.instance.GetServerVars().threePlayerBuffAbility;
				// If the ability matches either configured shared-buff ability, -1 is returned
				// even when no such buff exists. Callers therefore see a negative value rather
				// than the 0 used for "not found".
				if ((twoPlayerBuffAbility.Length > 0 && searchAbilityName.BeginsWith(twoPlayerBuffAbility))
				    || (threePlayerBuffAbility.Length > 0 && searchAbilityName.BeginsWith(RxServerVars.instance.GetServerVars().threePlayerBuffAbility)))
				{
					// Special case: always allow twoPlayerBuffAbility or threePlayerBuffAbility skill buff to be considered active
					return -1;
				}
				// Both the searched name and each buff source go through AbilityNameToSkillName,
				// so different ability names that map to one skill match each other.
				searchAbilityName = RxAbilities.AbilityNameToSkillName(searchAbilityName);
				// Linear scan over buff values. Sources without the prefix are skipped, and the
				// first match in iteration order supplies the remaining duration.
				foreach (RxActorStateBuffData b in PlayScript.Dynamic.ValueList(m_buffs))
				{
					string id = b.m_sourceName;
					if (!id.BeginsWith("Ability*"))
						continue;
					id = id.substring(8/*"Ability*".Length*/);
					id = RxAbilities.AbilityNameToSkillName(id);
					if (id == searchAbilityName)
						return b.m_remainingDuration;
				}
			}
			else
			{
				// Any other id is a direct key lookup. A missing key, or a value that is not
				// RxActorStateBuffData, yields null.
				RxActorStateBuffData buff = ((dynamic)m_buffs)[buffGroupId] as RxActorStateBuffData;
				if (buff != null)
					return buff.m_remainingDuration;
			}
			
			// 0 is the "no matching buff" result for both branches.
			return 0;
		}
		
		/// <summary>
		/// Only exact keys are looked up here; the "Ability*" skill matching in
		/// GetRemainingBuffTime does not apply. Returns null when the buff is absent.
		/// </summary>
		public virtual string GetBuffSource(string buffGroupId)
		{
			RxActorStateBuffData buff = ((dynamic)m_buffs)[buffGroupId] as RxActorStateBuffData;
			if (buff != null)
				return buff.m_sourceName;
			return null;
		}
		
		/// <summary>
		/// With ignoreSuffix, any key that begins with buffGroupId counts. For example, "Haste"
		/// matches a stored key "Haste2".
		/// </summary>
		public virtual bool HasBuff(string buffGroupId, bool ignoreSuffix = false)
		{
			if (ignoreSuffix)
			{
				foreach (string potentialBuffGroupId in RxUtilities.GetKeys(m_buffs))
				{
					// indexOf at position 0 means the key starts with the searched id. A match
					// found later in the key does not count.
					if (_root.String.indexOf(potentialBuffGroupId, buffGroupId, 0) == 0)
						return true;
				}
			}
			else
			{
				// Without ignoreSuffix only an exact own-property key matches.
				if (m_buffs.hasOwnProperty(buffGroupId))
					return true;
			}
			return false;
		}

		#region Messages ///////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// A positive value stores the counter, while zero or a negative value removes it.
		/// m_counters is created lazily only on the positive path, so the removal path does
		/// nothing until it has been created.
		/// </summary>
		public virtual void ReceiveCounterUpdateMessage(RxSimulation_ActorCounterUpdate msg)
		{
			if (msg.counterValue > 0)
			{
				if (m_counters == null)
					m_counters = Object_fn.Object();

				// Overwrites any earlier value stored under the same counter name.
				m_counters[msg.counterName] = msg.counterValue;
			}
			else
			{
				if (m_counters != null && m_counters.hasOwnProperty(msg.counterName))
					m_counters.delete(msg.counterName);
			}
			// Logged for both the store and the remove path.
			RxLog.Debug( "actor '" + m_spawnerName + "' counter update " + msg.counterValue + "  '" + msg.counterName + "'" );
		}
		#endregion

		#region Transitions ////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Do transition.
		/// </summary>
		/// <returns>True if the transition succeeded.</returns>
		virtual protected bool Transition(string transition)
		{
			// Stays false unless a target state is found or the null-state fallback reports
			// success.
			bool success = false;

			// find the new state
			string state = RxTransition.GetTransitionState(m_type, m_stateMachine.CurrentState, transition);
			// GetTransitionState returns null when this actor type has no such transition from the
			// current state.
			if (state != null)
			{
				if (m_stateVerboseDebug)
				{
					RxLog.Info("transition " + transition + " state " + state + " current state " + (m_stateMachine.CurrentState == null ? "null" : m_stateMachine.CurrentState.Name));
				}
				// push it
				m_lastState = m_stateMachine.CurrentState;
				// Previous state and transition are recorded before the change, so
				// GetTransitionParamString later reads the parameters of the transition that led
				// into the new state.
				m_lastTransition = transition;
				// Replaces the current state, unlike PushTransition, which stacks on top of it.
				m_stateMachine.ChangeState(state);
				success = true;
			}
			else if (DeathTransitionFromNullStateFixer(transition))
			{
				success = true;
			}
			// Extra logging for the local hero's death transition, whether or not it succeeded.
			if (("death" == transition) && this is RxHeroLocal)
			{
				RxLog.Info( "hero death transition", Object_fn.Object( "transition", transition, "currentState", m_stateMachine == null || m_stateMachine.CurrentState == null ? "null" : m_stateMachine.CurrentState.Name, "state", state, "returnValue", success ) );
			}

			return success;
		}

		/// <summary>
		/// The base version only logs and returns false. An override that returns true makes
		/// Transition report success even though no state was found.
		/// </summary>
		virtual protected bool DeathTransitionFromNullStateFixer(string transition)
		{
			if (m_stateVerboseDebug)
			{
				RxLog.Info("transition " + transition + " state null current state " + (m_stateMachine.CurrentState == null ? "null" : m_stateMachine.CurrentState.Name));
			}
			return false;
		}

		/// <summary>
		/// A null transition, such as from GetAttackTransition with no current ability, returns
		/// false without touching the state machine.
		/// </summary>
		virtual protected bool PushTransition(string transition)
		{
			bool success = false;

			// look up string in actor typed transition list
			if (transition != null)
			{
				// find the new state
				string state = RxTransition.GetTransitionState(m_type, m_stateMachine.CurrentState, transition);
				// Optional second state. When both exist they are pushed together with
				// Push2States; otherwise only the first is pushed.
				string state2 = RxTransition.GetTransitionState2(m_type, m_stateMachine.CurrentState, transition);

				if (state != null)
				{
					// push it
					m_lastState = m_stateMachine.CurrentState;
					m_lastTransition = transition;
                    if (state2 != null)
                        m_stateMachine.Push2States(state, state2);
                    else
					    m_stateMachine.PushState(state);

					success = true;
				}
			}

			return success;
		}

		/// <summary>
		/// The transition name is the "attackType" column of the current ability, or null when no
		/// ability is current.
		/// </summary>
		virtual protected string GetAttackTransition()
		{
			string attackType = null;
			
			string ability = GetCurrentAbility();
			if (ability != null)
			{
				// look up skill for attack transition
				attackType = GetStringFromAbilitiesData("attackType", ability);
			}

			return attackType;
		}

		/// <summary>
		/// Gets the attack transition for an ability value directly.
		/// </summary>
		/// <returns>The attack transition for ability.</returns>
		/// <param name="ability">Ability.</param>
		virtual protected string GetAttackTransitionForAbility(string ability)
		{
			string attackType = null;

			if (ability != null)
			{
				// look up skill for attack transition
				attackType = GetStringFromAbilitiesData("attackType", ability);
			}

			return attackType;
		}

		/// <summary>
		/// Returns null once m_currentAttackIndex is 1 or more. Otherwise it reads column "attack"
		/// + (abilityIndex + 1), so index 0 reads "attack1".
		/// </summary>
		virtual public string GetAttackSequence(string abilityName, int abilityIndex)
		{
			if ((m_currentAttackIndex >= 1))
				return null;

			string columnName = "attack" + RxString.ToString(1 + abilityIndex);
			return GetStringFromAbilitiesData( columnName, abilityName );
		}

		virtual public string GetAbilitySequence(string abilityName)
		{
			// When mimicking a hero, the hero's sequence is used instead of this actor's own
			// ability data.
			if (m_actorToMimic != null && m_actorToMimic is RxHero) 
				return (m_actorToMimic as RxHero).GetAbilitySequence(abilityName);
            
			return GetStringFromAbilitiesData("abilitySeq", abilityName);
		}

		virtual protected double GetAttackRadius(string abilityName)
		{
			// Falls back to 0 when the ability has no "radius" value.
			return GetNumberFromAbilitiesData("radius", abilityName, 0);
		}

		/// <summary>
		/// The base class has no start sequence; subclasses may override this.
		/// </summary>
		virtual protected string GetAbilityStartSequence(string ability)
		{
			return null;
		}

		/// <summary>
		/// The base class has no end sequence; subclasses may override this.
		/// </summary>
		virtual protected string GetAbilityEndSequence(string ability)
		{
			return null;
		}

		/// <summary>
		/// Sets m_currentAbilityPackage to the index of the first m_specialAbility entry equal to
		/// the current ability, or -1 when there is no match or no list.
		/// </summary>
		private void SetAbilityIndexFromCurrentAbility()
		{
			m_currentAbilityPackage = -1;
			if (m_specialAbility != null)
			{
				for(uint i = 0; i < m_specialAbility.length; i++)
				{
					if (RxString.ToString(m_specialAbility[i]) == GetCurrentAbility())
					{
						m_currentAbilityPackage = (int)i;
						break;
					}
				}
			}
		}
		
		#endregion

		#region Contextual

		public virtual void SetAsTutorialTarget(bool enabled)
		{
			// Only a real change invalidates the contextual script.
			if (m_tutorialTarget != enabled)
			{
				m_tutorialTarget = enabled;
				InvalidateContextualScript();
			}
		}

		public virtual void LinkedQuestsChanged(Vector<string> questIds)
		{
			// The list is stored as given; null or empty lists are accepted.
			m_linkedQuests = questIds;
			if (m_linkedQuests != null && m_linkedQuests.length > 0) {
				// Registers for quest-updated messages, so Message can invalidate when one of
				// these quests changes.
				RxEntity.AddMessageListener( RxMessageTypes.MSG_QUEST_UPDATED, this );
			}
			InvalidateContextualScript();
		}

		public override void OnActorTriggeredQuest()
		{
			base.OnActorTriggeredQuest();
			InvalidateContextualScript();
		}

		public virtual bool HasQuest()
		{
			// Any non-zero m_questVFXState counts as having a quest.
			return (m_questVFXState != 0);			
		}
		
		/// <summary>
		/// Returns the launch-parameter VFX name for the first linked quest that passes all checks,
		/// or null. A null quest list is treated as empty.
		/// </summary>
		private string UpdateQuestVFX()
		{
    		string vfxName = null;
    		foreach (string questId in m_linkedQuests ?? new Vector<string>())
			{
				string checkVFX = null;

				// Quests with VFX disabled are skipped entirely.
				if (RxQuestManager.IsVFXDisabledForQuest(questId))
				{
					continue;
				}

				// Only quests in progress that this actor has not yet triggered can mark it.
				if (RxQuestManager.IsQuestInProgress(questId) && !RxQuestManager.HasActorTriggeredQuest(this, questId))
				{
					string questType = RxQuestManager.GetQuestType(questId);					
					if (questType == "kill")
					{
						// Kill targets are marked only when the actor is on team 0. On other teams
						// this quest gives no VFX, and the loop moves on to the next quest.
						if (GetTeam() == 0)
						{
							checkVFX = "npcQuestKillTaskTargetVFX";
						}
					}
					else if (questType == "use")
					{
						checkVFX = "npcQuestUseTaskTargetVFX";
					}
					else if (questType == "talk")
					{
						checkVFX = "npcQuestTalkTaskTargetVFX";
					}
					else if (questType == "proximitynpc")
					{
						checkVFX = "npcQuestProximityTaskTargetVFX";
					}
				}

				// The first quest that yields a VFX key wins, and the key is resolved through the
				// launch parameters.
				if (checkVFX != null)
				{
					vfxName = RxLaunchParameters.GetString(checkVFX);
					break;
				}
							
			}
			return vfxName;
		}

		/// <summary>
		/// Only raises a flag; the VFX and label are recomputed in UpdateContextualScript.
		/// </summary>
		protected virtual void InvalidateContextualScript()
		{
			// HACK: This would be better as an event driven callback when the state actually changes.
			m_reevaluateContextualScript = true;
		}

		protected virtual void UpdateContextualScript()
		{
			string contextualVFX = null;
			// Quest VFX is computed even when the actor is dying or hidden, but it is then
			// discarded.
			string questVFX = UpdateQuestVFX();
			// While dying or while the model is hidden (m_hideModelCount above 0), contextualVFX
			// stays null.
			if (!isDying() && m_hideModelCount == 0)
			{
				// Priority is tutorial target, then quest VFX, then the NPC script's own VFX.
				if (m_tutorialTarget)
				{
					contextualVFX = RxLaunchParameters.GetString( "npcQuestTalkTaskTargetVFX" );
				}
				else if (questVFX != null)
				{
					contextualVFX = questVFX;
				}
				else if (m_npcScript != null)
				{
					contextualVFX = m_npcScript.GetContextualVFX(this);
				}
				
				// The label is handled separately from the VFX choice. The label object is created
				// lazily on the first truthy label and reused after that.
				if (m_npcScript != null)
				{
					var label = m_npcScript.GetContextualLabel(this);
					if (PSConverter.ToBoolean(label))
					{
						if (m_contextualLabel == null)
						{
							m_contextualLabel = new game.ui3d.hud.RxApprenticeLabel();
						}
						m_contextualLabel.UpdateLabel(this, label);
					}
				}
			}
			
			// Always called, so channel 0 receives whatever was chosen, null included.
			PlayVFXOnChannel(0, contextualVFX, true /*loop*/, false);
		}

		#endregion

		/// <summary>
		/// Builds a node path from this actor toward a spot within radius of m_target. It returns
		/// null when no direct path to the target's node exists.
		/// </summary>
		virtual protected Vector<int> CreateMeetingPointPath(double radius, bool needLOS)
		{
			int i;
			double distanceSq;

			RxVector4 targetPos = m_target.m_pathMover.GetPos();
			int targetClosestNode = m_target.m_pathMover.GetClosestNode();
			RxVector4 ourPos = RxActor.s_nav.GetNodePos(m_pathMover.GetClosestNode() );

			int startI = 0;
			
			Vector<int> shortPath = null;

			// The line-of-sight search with an attack node collects candidate nodes from several
			// rings around the target node. Each ring's maximum radius is 150 smaller than the one
			// before, starting at radius + 300.
			if (needLOS && (m_attackNode != null))
			{
				Array fullRadiusArray = new Array();
				double projectileRadiusMax = radius + 300;
				double distanceFromTargetPos = RxVector4.Distance3(ourPos, targetPos);
				// The ring count is 3 + (radius - distance)/150. For example, radius 600 at
				// distance 300 gives 5 rings with maxima 900, 750, 600, 450 and 300. A large
				// enough distance makes the count 0 or less, and then no rings are built.
				for( i = 3 + RxConverter.ToInt((radius-distanceFromTargetPos)/150); i > 0; --i)
				{
					fullRadiusArray = fullRadiusArray.concat(attackNode.CreateProjectileRadiusNodeArray(targetClosestNode, projectileRadiusMax, -1, 100.0));
					projectileRadiusMax -= 150.0;
				}

				// Picks the candidate node nearest to our own node position. The -1 check makes
				// the first candidate always win initially, since the NaN start can never compare
				// smaller.
				int bestNode = -1;
				double bestNodeDistance = double.NaN;
				double distanceFromPosition;
				for (i = 0; i < fullRadiusArray.length; ++i)
				{
					distanceFromPosition = RxVector4.Distance3(RxActor.s_nav.GetNodePos( RxConverter.ToInt(fullRadiusArray[i]) ), ourPos);
					if ((bestNode == -1) || (distanceFromPosition < bestNodeDistance))
					{
						bestNodeDistance = distanceFromPosition;
						bestNode = RxConverter.ToInt(fullRadiusArray[i]);
					}
				}

				if (bestNode != -1)
				{
					// A failed path only logs, and the code falls through to the direct-path
					// branch below.
					shortPath = RxPath.CreateNoSimplify(RxActor.s_nav, m_pathMover.GetClosestNode(), bestNode);
					if (shortPath == null)
					{
						RxLog.Warning( "No Path found.  Will Try again...", Object_fn.Object( "spawnerName", m_spawnerName, "map", RxMaster.GetMapName(), "closestNode", m_pathMover.GetClosestNode(), "bestNode", bestNode ) );
					}
				}
			}

			// Fallback: a direct path to the target's closest node, which is then trimmed by
			// speed, by radius and, for line of sight, by projectile visibility.
			if (shortPath == null)
			{
				shortPath = RxPath.CreateNoSimplify(RxActor.s_nav, m_pathMover.GetClosestNode(), m_target.m_pathMover.GetClosestNode());
				if( shortPath == null ) return null;
				Vector<int> simplified = null;
				Vector<int> clipped = null;
				// For line of sight, simplified keeps a simplified copy minus its last node (when
				// it has more than 2), and clipped is a full unsimplified copy, since the slice
				// end exceeds any length.
				if (needLOS)
				{
					// Get the simplified path (speed altering corners removed)
					simplified = game.pathfinding.RxPath.Simplify(RxActor.s_nav, shortPath, true);
					// Remove the ending node
					if (simplified.length > 2)
						simplified.length -= 1;

					// 'clipped' is the path cut down to just the LOS nodes
					clipped = shortPath.slice(0, 0x00ffffff);
				}
				double activeRadius = GetActiveRadius();
				double activeRadiusSq = activeRadius * activeRadius;
				// startI is the first path node inside the active radius of the target. It stays 0
				// if none is.
				for( i = 0; i < shortPath.length; ++i)
				{
					distanceSq = RxVector4.DistanceSquared3(RxActor.s_nav.GetNodePos(shortPath[i]), targetPos);
					if (distanceSq < activeRadiusSq)
					{
						startI = i;
						break;
					}
				}
	
				// Accounts for a moving target. With target speed 100 and ours 400, the ratio is 1
				// - 0.25 = 0.75, and it is clamped to 0..1.
				double speedRatio = 1.0 - (m_target.m_pathMover.GetSpeed()/m_pathMover.GetSpeed());
				speedRatio = Math.min(Math.max(speedRatio, 0.0), 1.0);
				
				int shortPathRemainder = RxConverter.ToInt(shortPath.length - startI);
				// Keeps a share of the nodes after startI equal to the speed ratio. With length 12
				// and startI 4, the remainder 8 × 0.75 = 6 gives a cutoff of 10 and a new length
				// of 11.
				int remainderAcceptableStartI = startI + RxConverter.ToInt(shortPathRemainder * speedRatio);
				
				shortPath.length = (uint)(remainderAcceptableStartI + 1);
				
				// Walking back from the end, the first node at or outside radius is found. The
				// path keeps that node plus one node inside the radius when one exists, so the
				// path ends just within range.
				double radsq = radius * radius;
				if (radius > 0)
				{
					for( i = RxConverter.ToInt(shortPath.length - 1); i > 0; --i)
					{
						distanceSq = RxVector4.DistanceSquared3(RxActor.s_nav.GetNodePos(shortPath[i]), targetPos);
						if (distanceSq >= radsq)
						{
							if (i + 1 < shortPath.length)
								shortPath.length = (uint)(i+2);
							else
								shortPath.length = (uint)(i+1);
							break;
						}
					}
				}
				
				// Walks clipped backward from its second-to-last node down to index 2. It moves
				// newIndex to each node (within radius, or any node when radius is 0 or less)
				// whose projectile path reaches the target's node, and stops at the first node
				// that fails.
				if (needLOS)
				{
					int newIndex = RxConverter.ToInt(clipped.length-1);
					for (i = RxConverter.ToInt(clipped.length - 2); i > 1; i--)
					{
						int last = clipped[i];
						bool generatedV4Path = false;
	
						if (radius <= 0 || RxVector4.DistanceSquared3(RxActor.s_nav.GetNodePos(last), targetPos) < radsq)
						{
							Vector<int> projectilePath = RxPath.GenerateProjectilePath(RxActor.s_nav, last, null, 0, targetClosestNode);
							// The node counts as having line of sight when the projectile path
							// ends exactly on the target's closest node.
							generatedV4Path = projectilePath[RxConverter.ToInt(projectilePath.length - 1)] == targetClosestNode;
							if (generatedV4Path)
							{
								newIndex = RxConverter.ToInt(i);
							}
						}
	
						if (!generatedV4Path)
						{
							break;
						}
					}
	
					// If no earlier node had line of sight, the simplified path is used. Otherwise
					// clipped is cut just after the earliest clear node. Either way this replaces
					// the speed- and radius-trimmed path.
					if (newIndex == (clipped.length - 1))
					{
						shortPath = simplified;
					}
					else
					{
						clipped.length = (uint)(newIndex + 1);
						shortPath = clipped;
					}
				}
			}
			
			// Every non-null result is simplified once more before it is returned.
			shortPath = game.pathfinding.RxPath.Simplify(RxActor.s_nav, shortPath, true);
			return shortPath;
		}

		/// <summary>
		/// Pushes the attack transition.
		/// </summary>
		virtual public void PushAttackTransition()
		{
			// Same as AttackTransition, except the attack state is pushed rather than replacing
			// the current one.
			if (m_stateVerboseDebug)
			{
				RxLog.Info("push attack transition");
			}
			PushTransition(GetAttackTransition());
		}

		virtual protected void AttackTransition()
		{
			if (m_stateVerboseDebug)
			{
				RxLog.Info("attack transition");
			}
			Transition(GetAttackTransition());
		}

		virtual public bool canDist(string ability)
		{
			// Without a target, the answer is always false.
			if (m_target != null)
			{
				double dist = GetNumberFromAbilitiesData("rangeRadius", ability);
				
				// the target can be 'all', which implies no range restrictions
				if (dist == -1)
				{
					return true;
				}
					
				// new range it is:
				RxVector4 targetPos = m_target.GetPos();
				double distanceFromTargetSq = RxVector4.DistanceSquared3(targetPos, m_pathMover.GetPos() );
				// The range is scaled by the attack-range stat. A range of 300 with stat 0.2
				// becomes 360 and is compared squared against 129600.
				dist += dist * GetStat(RxModStats.RX_MODSTAT_ID_ATTACKRANGE);

				if (distanceFromTargetSq <= (dist*dist))
				{
					return true;
				}
				else if (m_pathMover.AtPathEnd() == 1)
				{
					// find a path from current hero position to some place nearest the target, but within the given range
					m_runAbilityPath = CreateMeetingPointPath(dist, false);
				}
			}
				
			return false;
		}

		/// <summary>
		/// Needs both range and a projectile path that reaches the target's node. Unlike canDist,
		/// there is no -1 shortcut for unlimited range.
		/// </summary>
		virtual public bool canLOS(string ability)
		{
			if (m_target != null)
			{
				double dist = GetNumberFromAbilitiesData("rangeRadius", ability);

				// new range it is:
				RxVector4 targetPos = m_target.GetPos();
				double distanceSq = RxVector4.DistanceSquared3(targetPos, m_pathMover.GetPos() );
				dist += dist * GetStat(RxModStats.RX_MODSTAT_ID_ATTACKRANGE);
				if (distanceSq <= (dist*dist))
				{
					int closestNode = m_pathMover.GetClosestNode();
					int targetClosestNode = m_target.m_pathMover.GetClosestNode();
					Vector<int> projectilePath = RxPath.GenerateProjectilePath(RxActor.s_nav, closestNode, null, 0, targetClosestNode);

					if( projectilePath[RxConverter.ToInt(projectilePath.length-1)] == targetClosestNode )
					{
						// Charge abilities, named with the "abilityCharge" prefix, remember the
						// target node as their end node; all others reset it to -1.
						if( _root.String.indexOf( ability, "abilityCharge", 0) == 0 )
							m_chargeEndNode = targetClosestNode;
						else
							m_chargeEndNode = -1;
						return true;
					}
				}

				// Out of reach or blocked: if this actor is at its path end and can move, it plans
				// a line-of-sight meeting path.
				if ((m_pathMover.AtPathEnd() == 1) && CanMove())
				{
					m_runAbilityPath = CreateMeetingPointPath(dist, true);
					// A two-node path whose nodes are the same means the actor already stands on
					// the meeting point, so the path is dropped and the check succeeds.
					if ((m_runAbilityPath != null) && (m_runAbilityPath.length == 2) && (m_runAbilityPath[0] == m_runAbilityPath[1]))
					{
						m_runAbilityPath = null;
						return true;
					}
				}
			}

			return false;
		}

		virtual public void preMelee()
		{
			// Snapshots the static counter that canMelee increments. postMelee logs a cheat entry
			// when no canMelee call happened in between.
			s_meleeTracker = s_meleeCount;
		}

		virtual public void postMelee()
		{
			if (s_meleeTracker == s_meleeCount)
			{
				RxLog.Cheat("meleeMod");
			}
		}

		virtual public bool canMelee(string ability)
		{
			// Incremented on every call, even when there is no target.
			s_meleeCount++;

			if (m_target != null)
			{				
				// Without its own attack node, the actor succeeds only if the target's attack node
				// reports an index for it that equals its current closest node.
				if (m_attackNode == null)
				{
					if( m_target.attackNode != null )
					{
						int index = m_target.attackNode.GetIndex(this);
						if (index != -1)
						{
							if (index == m_pathMover.GetClosestNode())
							{
								return true;
							}
						}
					}
				}
				else
				{
					if (m_pathMover.AtPathEnd() == 1)
					{
						double meleeRadius;

						// Squared-distance thresholds: 193600 (440 units) when either actor is
						// large, otherwise 57600 (240 units), checked only once the actor is at
						// its path end.
						if (m_target.IsLarge() || IsLarge())
						{
							meleeRadius = 193600;
						}
						else
						{
							meleeRadius = 57600;
						}

						double distanceSq = RxVector4.DistanceSquared3(m_target.GetPos(), GetPos());
						if (distanceSq <= meleeRadius)
						{
							return true;
						}
					}
				}
			}

			return false;
		}
		
		virtual protected string GetTransitionParamString(string name)
		{
			// Reads parameters of the transition recorded by Transition or PushTransition: the
			// state it left and the transition name.
			return RxTransition.GetTransitionParamString(m_type, m_lastState, m_lastTransition, name);
		}

		/// <summary>
		/// Empty hook in this class, called for every attack message.
		/// </summary>
		virtual protected void UpdateStreak(int streak)
		{
		}

		virtual protected void UpdateCombo(int combo)
		{
		}
		
		virtual protected string GetInterruptType(int hitType)
		{
			// s_hitInterruptTypes is indexed directly by hit type.
			return s_hitInterruptTypes[hitType];
		}

		virtual protected void UpdateHitReaction(int hitType, string reactSequence, RxMessage_HitReaction reactionMessage, RxMessage_Attack attackMessage)
		{
			// Every case first checks health. At 0 or below, all states are popped and death runs
			// instead of a reaction, which covers repeated hit messages arriving while dying.
			switch (hitType)
			{
			case 1: // NORMAL:
			default:
				if (m_health <= 0)
				{
					// cases for when a React sequence is playing and player hits actor again (i.e., when this code was called more than once). This happens frequently, since we get multiple hit messages with different "streak" counts.
					// 1. react sequence is playing and player has not died yet (health <= 0). React is still playing and we should clear everything and transition to death.
					// 2. the actor is dying and that players transition to death is delayed(for bystander players) or a crit death transition is waiting for a crit death message that will be sent come later on streak == 5
					m_stateMachine.PopAllStates();
					DeathTransition();
				}
				else
				{
					// The react name comes from the reaction message when there is one, and is
					// empty otherwise.
					string react = string.Empty;
					if (reactionMessage != null)
						react = reactionMessage.sequenceName;
					m_reactFlashTime = RxLaunchParameters.GetNumber("reactFlashTime");
					PlayReact(react); 
				}
			break;

			case 3: // KNOCKBACK:
				if (m_health <= 0)
				{
					m_stateMachine.PopAllStates();
					DeathTransition();
				}
				else
				{
					// Knock data is copied from the message, with a start of 0.1 and a NaN angle
					// defaulting to 180. Without a message the previous m_knock* values are
					// reused.
					if (reactionMessage != null)
					{
						m_knockPath = RxPath2.Create2( m_pathMover.GetClosestNode(), reactionMessage.knockbackDestNode);
						m_knockSpeed = reactionMessage.knockSpeed;
						m_knockStart = 0.1;
						m_knockStun = reactionMessage.duration;
						m_knockHeight = reactionMessage.knockHeight;
						m_knockAngle = reactionMessage.knockAngle;
						if (_root.isNaN_fn.isNaN(m_knockAngle))
							m_knockAngle = 180;
					}
					StartKnockBack(reactSequence);
				}
			break;

			case 4: // STUN:
				// Called when actor should react to stun
				if (m_health <= 0)
				{
					m_stateMachine.PopAllStates();
					DeathTransition();
				}
				else
				{
					if (reactionMessage != null)
					{
						m_knockPath = RxPath2.Create2(m_pathMover.GetClosestNode(), reactionMessage.knockbackDestNode);
						m_knockSpeed = reactionMessage.knockSpeed;
						m_knockStart = 0.1;
						m_knockStun = reactionMessage.duration;
						m_knockHeight = reactionMessage.knockHeight;
						m_knockAngle = reactionMessage.knockAngle;
						if (_root.isNaN_fn.isNaN(m_knockAngle))
							m_knockAngle = 180;
					}
					// The down-stun always uses this fixed sequence name, whatever reactSequence
					// holds.
					StartStun("seqStunDown");
				}

				break;

			case 5: // STUN_BACK:
			
				// Called when actor should react to stun
				if (m_health <= 0)
				{
					m_stateMachine.PopAllStates();
					DeathTransition();
				}
				else
				{
					if (reactionMessage != null)
					{
						m_knockPath = RxPath2.Create2(m_pathMover.GetClosestNode(), reactionMessage.knockbackDestNode);
						m_knockSpeed = reactionMessage.knockSpeed;
						m_knockStart = 0.1;
						m_knockStun = reactionMessage.duration;
						m_knockHeight = reactionMessage.knockHeight;
						m_knockAngle = reactionMessage.knockAngle;
						if (_root.isNaN_fn.isNaN(m_knockAngle))
							m_knockAngle = 180;
					}
					StartStun("seqStunBackDown");
				}

				break;

			case 6: // STUN_ENDED:
			
				// Called when stun ends.
				if (m_health <= 0)
				{
					m_stateMachine.PopAllStates();
					DeathTransition();
				}
				else
				{
					if (reactionMessage != null)
					{
						m_knockPath = RxPath2.Create2(m_pathMover.GetClosestNode(), reactionMessage.knockbackDestNode);
						m_knockSpeed = reactionMessage.knockSpeed;
						m_knockStart = 0.1;
						m_knockStun = reactionMessage.duration;
						m_knockHeight = reactionMessage.knockHeight;
						m_knockAngle = reactionMessage.knockAngle;
						if (_root.isNaN_fn.isNaN(m_knockAngle))
							m_knockAngle = 180;
					}
					string react = reactSequence;
					if (reactionMessage != null)
					{
						m_knockStun = reactionMessage.duration;
					}
					// An empty react defaults to "seqStun". When the attack's ability id is within
					// the abilities table, that ability's "reactSeq" is used instead.
					if (react == string.Empty)
					{
						react = "seqStun";
						if (attackMessage.attackAbilityId < RxGlobalAssets.s_abilitiesCSV.rows)
						{
							react = GetStringFromAbilitiesDataById("reactSeq", (int)attackMessage.attackAbilityId);
						}
					}
					StartStun(react);
				}

				break;

			case 8: // ABILITY_KNOCKBACK:

				if (m_health <= 0)
				{
					m_stateMachine.PopAllStates();
					DeathTransition();
				}
				else
				{
					// KnockBacks or other messages coming from Attacker
					if (reactionMessage != null)
					{
						m_knockPath = RxPath2.Create2( m_pathMover.GetClosestNode(), reactionMessage.knockbackDestNode);
						m_knockSpeed = reactionMessage.knockSpeed;
						m_knockStart = 0.1;
						m_knockStun = reactionMessage.duration;
						m_knockHeight = reactionMessage.knockHeight;
						m_knockAngle = reactionMessage.knockAngle;
						if (_root.isNaN_fn.isNaN(m_knockAngle))
							m_knockAngle = 180;
					}
					
					// The react sequence is played as an ability sequence named after the ability
					// id in the message. Without a message, only the knock fields are left as they
					// were and no sequence plays.
					if (reactionMessage != null)
					{
						string abilityName = GetStringFromAbilitiesDataById("name", (int)reactionMessage.abilityId);

						PlayAbilitySequence(reactSequence, this, this, abilityName, reactionMessage.parentEventUniqueID, 0);
					}
				}
				break;

			case 9: // ABILITY_SILENCE: 
				// Called when actor should react to silence
				if (m_health <= 0)
				{
					m_stateMachine.PopAllStates();
					DeathTransition();
				}
				else
				{
					double duration = reactionMessage != null ? reactionMessage.duration : 0;
					// Silence starts only when the duration is positive and no silence is already
					// running, so an active silence is not extended or restarted.
					if (duration > 0 && m_silenceTimeRemaining <= 0)
					{
						m_silenceTimeRemaining = duration;
						
						// Play Silence Sequence
						string abilityName = GetStringFromAbilitiesDataById("name", (int)reactionMessage.abilityId);
						PlayAbilitySequence(reactSequence, this, this, abilityName, reactionMessage.parentEventUniqueID, 0);
					}
				}
				break;
			}
			// Runs after every hit type, including the death path, where it does nothing because
			// health is 0 or below.
			ConsiderHitReactInterrupt(hitType);
		}
		
		virtual protected void ConsiderHitReactInterrupt(int hitType)
		{
			// Only living actors consider interrupts. Hit type 3 and above also raise
			// "specialHitReact", and a knockback (3) that stuns also raises "knockdown".
			if (0 < m_health)
			{
				ConsiderInterrupt( GetInterruptType((int)hitType) );
				ConsiderInterrupt( "hitReactIncludingNormal" );
				if (3 <= hitType)
				{
					ConsiderInterrupt( "specialHitReact" );
				}
				if (hitType == 3 && m_knockStun > 0)
				{
					ConsiderInterrupt("knockdown");
				}
			}
			return;
		}

		override protected void Message(RxMessage message)
		{
			// Messages reaching an uninitialized actor are dropped with a warning.
			if (!IsInitialized())
			{
				RxLog.Warning("message to uninitialized actor");
				return;
			}
			switch (message.type)
			{
			case game.core.RxMessageTypes.MSG_ACTOR_DIED:
				RxMessage_Died msgDied = message as RxMessage_Died;
				if (msgDied != null && msgDied.actor != null)
				{
					// This actor's own death runs once; an actor that is already dying ignores
					// repeats.
					if (msgDied.actor == this && !isDying())
					{
						// cases where message 1 would be processed, then message 2 with a more important react type:
						// 1. two actors are damaging each other, and both die - is that possible?, execute this first if it is possible,
						// 2. this actor is dying and was able to finish the attack chain. next attack message with higher attack chain number (e.g. massive strike #5) returns from HandleOnDamagedNetworkResult before the
						// sequence is stopped (called from HandleOnDamagedNetworkResult). Here, the higher attack chain message would dispatch damage message #5 (e.g. knockdown or knockback), but already transition to death. This signals the actor 
						m_stateMachine.PopAllStates();
						DeathTransition();
					}
					else if (msgDied.actor == m_target)
					{
						SetTarget(null);
						m_controller.SetActionFlag(false);
						if (RxBound.GetTargetedActor() == null)
						{
							m_controller.m_held = 0;
							m_controller.SetTargetNav(false);
						}
						if (m_attackNode != null)
							m_attackNode.FreeAttackNode(msgDied.actor);
						ConsiderInterrupt("targetDeath");
					}
					// If target dies and this character is a Hero bystander, play death ability sequence
					if (msgDied.actor is RxHero && msgDied.actor != this && !isDying())
					{
						RxAssetCSV spawnerCSV = RxMaster.GetSpawnerCSV();
						string abilityNames = spawnerCSV.GetMappedString("onHeroDeathAbility", m_spawnerName);
						if (abilityNames != null && _root.String.get_length(abilityNames) > 0)
						{
							var abilityNameArray = _root.String.split(abilityNames, ",");
							foreach (string abilityName in abilityNameArray)
							{
								string abilitySequence = GetAbilitySequence(abilityName);
								PlayAbilitySequence(abilitySequence, this, this, abilityName, null, 0, null, true);
							}
						}
					}
				}
				
				break;
			case game.core.RxMessageTypes.MSG_ACTOR_HIT_REACTION:
				RxMessage_HitReaction hitReactionMessage = message as RxMessage_HitReaction;
				// Hit reactions come with no attack message, so attackMessage is null in
				// UpdateHitReaction.
				UpdateHitReaction((int)hitReactionMessage.hitType, hitReactionMessage.sequenceName, hitReactionMessage, null);
				break;
			case game.core.RxMessageTypes.MSG_ACTOR_ATTACK:
				RxMessage_Attack attackMessage = message as RxMessage_Attack;
				UpdateStreak((int)attackMessage.streak);
				UpdateCombo((int)attackMessage.combo);
				// A NaN knock angle on a knockback attack is set to 180 before the reaction reads
				// it.
				if (_root.isNaN_fn.isNaN(m_knockAngle) && attackMessage.hitType == 3)
				{
					m_knockAngle = 180;
				}
				UpdateHitReaction((int)attackMessage.hitType,string.Empty , null, attackMessage);

				// Non-projectile actors play the attacking ability's "impact" sequence when the
				// ability id is within the table, and queue a "supDone" event at offset 0.
				if ( GetEntityType() != RxActorType.ACTOR_PROJECTILE &&
					(attackMessage.attackAbilityId < RxGlobalAssets.s_abilitiesCSV.rows)) 
				{
					if (attackMessage.attacker != null)
					{
						SetAttackerObject(attackMessage.attacker.GetModel());
					}
					else
					{
						SetAttackerObject(null);
					}

					string sequence = GetStringFromAbilitiesDataById("impact", (int)attackMessage.attackAbilityId);

					if (sequence != null)
					{
						double SupOffset = 0;
						game.core.RxSequence hitSequence = PlayAbilitySequence(sequence,
						                                                       this, this,
						                                                       GetStringFromAbilitiesDataById("name", (int)attackMessage.attackAbilityId), null, 0);
						if (hitSequence != null)
							hitSequence.PushEvent("supDone", SupOffset);
					}
				}

				// Crit death is set once, when the actor is dead and either of the two low
				// attack-flag bits is set, unless the spawner's "suppressCritDeath" value is
				// non-zero.
				if (!m_critDeath && m_health <= 0.0 && ((attackMessage.attackFlags & 3U) != 0U ))
				{
					// crit death dependent queries
					RxAssetCSV spawnerCSV = RxMaster.GetSpawnerCSV();
					int suppress = spawnerCSV.GetMappedInt("suppressCritDeath", m_spawnerName, 0);
					m_critDeath = suppress == 0;
				}
				
				break;
			case game.core.RxMessageTypes.MSG_QUEST_UPDATED:
				RxMessage_QuestUpdated msgQuestUpdated = message as RxMessage_QuestUpdated;
				// Only quests linked to this actor invalidate its contextual script.
				if ((null != msgQuestUpdated) && (null != m_linkedQuests) && (-1 != m_linkedQuests.indexOf( msgQuestUpdated.questId )))
				{
					// HACK: This would be better as an event driven callback when the state actually changes.
					InvalidateContextualScript();
				}
				break;

			case game.core.RxMessageTypes.MSG_ACTOR_MODEL_UPDATED:
				// A model change re-evaluates the NPC script when there is one, and always
				// refreshes the equipment models.
				if (m_npcScript != null)
				{
					m_reevaluateNPCScript = true;
				}
				RefreshEquipmentModels();
				break;

			case RxMessageTypes.MSG_ACTOR_SOCIAL_STATE_UPDATED:
			case game.core.RxMessageTypes.MSG_ACTOR_PARTY_LEFT:
			case game.core.RxMessageTypes.MSG_ACTOR_PARTY_INVITE_DECLINED:
			case game.core.RxMessageTypes.MSG_ACTOR_DUEL_DECLINED:
				if (m_npcScript != null)
				{
					m_reevaluateNPCScript = true;
				}
				break;

			case game.core.RxMessageTypes.MSG_ACTOR_HEALTH_BAR_PARAMS_CHANGED:
				// The health bar is created only if allowed and not already present; otherwise it
				// is removed.
				if (CanCreateHealthBar())
				{
					if (!IsHealthBarVisible())
					{
						InitHealthBar();
					}
				}
				else
				{
					RemoveHealthBar();
				}
				break;

			default:
				break;
			}
		}

		virtual protected bool IsHealthBarVisible()
		{
			return (m_healthBar3D != null);
		}

		/// <summary>
		/// Hides the bar, detaches this actor from it and drops the reference, so
		/// IsHealthBarVisible then reports false.
		/// </summary>
		virtual protected void RemoveHealthBar()
		{
			if (m_healthBar3D != null)
			{
				m_healthBar3D.Hide();
				m_healthBar3D.SetActor(null);
				m_healthBar3D = null;
			}
		}

		/// <summary>
		/// Same teardown as RemoveHealthBar, applied to the lifetime bar.
		/// </summary>
		private void RemoveLifetimeBar()
		{
			if (m_lifetimeBar3D != null)
			{
				m_lifetimeBar3D.Hide();
				m_lifetimeBar3D.SetActor(null);
				m_lifetimeBar3D = null;
			}
		}
	}
}
