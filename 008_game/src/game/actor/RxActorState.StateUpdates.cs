/*
 * Runs an actor's per-frame behaviour while idle, and its knockdown and death states.
 * IdleStateUpdate consumes events latched in the m_received* fields (a queued sequence, run to
 * node, run to actor, attack actor). It turns each into a path for m_pathMover, a target, an
 * ability and a sequence, and clears each latch it handles so that event is acted on once. It then
 * advances any knockback, then any running attack or charge, and finally picks a run, walk, strafe
 * or idle animation and a facing from how the actor moved. The state methods branch on a method
 * string such as "enter" or "update"; knockdown's update hands over to death through
 * DeathTransition, and death's update calls OnDeathUpdate until the actor queues its own removal.
 */
using PlayScript;

using System;
using _root;

using PlayScript.DynamicRuntime;
using engine.core;
using engine.math;
using game.pathfinding;


namespace game.actor
{
	public partial class RxActorState:RxActor
	{
		/// <summary>
		/// Called each frame while idle; deltaTime drives charge progress, the knock timer and turn
		/// smoothing. Events are handled first so the knockback, attack and locomotion blocks below
		/// see, in the same frame, the path, target and sequences those events set.
		/// </summary>
		virtual protected void IdleStateUpdate (double deltaTime)
		{
			// A latched sequence is played once: the fields are reset right after, so the next
			// frame does not replay it. An ability id of -1 marks a plain sequence; any other id
			// is looked up for the ability name.
			if (PSConverter.ToBoolean(this.m_receivedSequence))
			{
				this.SetTarget(this.m_receivedSequenceInteractor);
				if (this.m_receivedSequenceAbilityId == -1)
				{
					this.PlaySequence(this.m_receivedSequence, false, false, false);
				}
				else
				{
					this.PlayAbilitySequence(this.m_receivedSequence, this, this, RxActor.GetStringFromAbilitiesDataById("name", this.m_receivedSequenceAbilityId), null, 0, null, false);
				}
				this.m_sequenceAnimation = this.m_receivedSequence;
				this.m_receivedSequence = null;
				this.m_receivedSequenceAbilityId = -1;
				this.m_receivedSequenceInteractor = null;
			}
			// While a charge attack runs, the event is neither applied nor cleared here, so it
			// waits until the charge state is dropped; during a knock it is cleared without being
			// applied.
			if (this.m_receivedRunToNodeEvent && this.m_attackTransition != "chargeattack")
			{
				if (!this.m_knockActive)
				{
					this.SetSpeed(this.m_receivedRunToNodeSpeed);
					this.m_path = RxPath.Create(RxActor.s_nav, this.m_pathMover.GetClosestNode(), this.m_receivedRunToNode);
					this.m_pathMover.NewPath(this.m_path);
					// Update(0) applies the new path at once without advancing time, so path state
					// is valid for the rest of this frame.
					this.m_pathMover.Update(0);
					// A movable actor drops its attack state only when no sequence is playing; an
					// immovable one always drops it so the move can start.
					if (this.m_movable)
					{
						if (this.m_sequence.currentSequence == null)
						{
							this.m_attackAnimation = null;
							this.m_attackTransition = null;
						}
					}
					else
					{
						this.m_attackAnimation = null;
						this.m_attackTransition = null;
					}
				}
				this.ClearRunToNodeEvent();
			}
			if (this.m_receivedRunActorEvent)
			{
				// Skipped while knocked or while the target is charging at this actor, but the
				// event is still cleared below.
				if (!this.m_knockActive && !this.TargetIsChargingAtMe())
				{
					this.SetSpeed(this.m_receivedRunActorSpeed);
					this.SetTarget(this.m_receivedRunActor);
					this.SetCurrentAbility(this.m_receivedRunActorAbility);
					this.m_currentAttackIndex = this.m_receivedRunActorAbilityIndex;
					this.SetAbilityIndexFromCurrentAbility();
					int destinationNode = this.m_receivedRunActorNode0;
					if (this.m_target != null && this.m_target.attackNode != null)
					{
						// Reserves the received attack node slot on the target for this actor
						// before any path is built.
						this.m_target.attackNode.AllocateSpecificAttackNode(this, this.m_receivedRunActorAttackNodeIndex, destinationNode);
					}
					// A node1 of -1 means no waypoint. A null or single-node result leaves m_path
					// unchanged, so the previous path is handed to the mover again.
					if (this.m_receivedRunActorNode1 == -1)
					{
						_root.Vector<int> directPath = RxPath.Create(RxActor.s_nav, this.m_pathMover.GetClosestNode(), this.m_receivedRunActorNode0);
						if (directPath != null && directPath.length > 1)
						{
							this.m_path = directPath;
						}
					}
					else
					{
						_root.Vector<int> pathToWaypoint = RxPath.Create(RxActor.s_nav, this.m_pathMover.GetClosestNode(), this.m_receivedRunActorNode1);
						_root.Vector<int> pathFromWaypoint = RxPath.Create(RxActor.s_nav, this.m_receivedRunActorNode1, this.m_receivedRunActorNode0);
						if (pathToWaypoint != null)
						{
							// Drops the last entry of the first leg before joining the legs. If
							// each leg lists both of its end nodes, [a,b,w] and [w,c,d] become
							// [a,b] plus [w,c,d], giving [a,b,w,c,d] with the waypoint once. With
							// no second leg, the trimmed first leg is used alone.
							pathToWaypoint.length = PSConverter.ToUInt(pathToWaypoint.length - 1d);
							if (pathFromWaypoint != null)
							{
								pathToWaypoint = pathToWaypoint.concat(new object[]
								{
									pathFromWaypoint
								});
								pathFromWaypoint = null;
							}
							if (pathToWaypoint.length > 1)
							{
								this.m_path = pathToWaypoint;
							}
						}
					}
					this.m_pathMover.NewPath(this.m_path);
					this.m_pathMover.Update(0);
					this.m_attackAnimation = null;
					this.m_attackTransition = null;
				}
				this.ClearRunActorEvent();
			}
			// Unlike the run events, an attack event is applied even during a knock. The current
			// ability goes into package 0 and slot 0 of m_specialAbility.
			if (this.m_receivedAttackActorEvent)
			{
				this.SetSpeed(this.m_receivedAttackActorSpeed);
				this.SetTarget(this.m_receivedAttackActor);
				this.SetCurrentAbility(this.m_receivedAttackActorAbility);
				this.m_currentAttackIndex = this.m_receivedAttackActorAbilityIndex;
				this.m_currentAbilityPackage = 0;
				this.m_specialAbility[0] = this.GetCurrentAbility();
				string attackTransition = this.GetAttackTransition();
				string attackSequence;
				int chargeNode;
				// The charge destination is chosen as follows. With no target it is the received
				// node index. With a target in PVP and a received index, it is that index.
				// Otherwise it is the target's closest node. If the result is still -1, no charge
				// path is built.
				if (attackTransition == "chargeattack")
				{
					attackSequence = this.GetAbilityStartSequence(this.GetCurrentAbility());
					chargeNode = -1;
					if (this.m_target == null && this.m_receivedAttackActorAttackNodeIndex != -1)
					{
						chargeNode = this.m_receivedAttackActorAttackNodeIndex;
					}
					if (this.m_target != null && this.m_target.m_pathMover != null)
					{
						if (RxMaster.IsPVP() && this.m_receivedAttackActorAttackNodeIndex != -1)
						{
							chargeNode = this.m_receivedAttackActorAttackNodeIndex;
						}
						else
						{
							chargeNode = this.m_target.m_pathMover.GetClosestNode();
						}
					}
					if (chargeNode != -1)
					{
						this.m_path = RxPath.Create(RxActor.s_nav, this.m_pathMover.GetClosestNode(), chargeNode);
						this.m_pathMover.NewPath(this.m_path);
						this.m_pathMover.Update(0);
					}
				}
				else
				{
					attackSequence = this.GetAttackSequence(this.GetCurrentAbility(), this.GetCurrentAbilityIndex());
				}
				this.m_attackTransition = attackTransition;
				string abilitySequence = null;
				double angleToTarget;
				// Under a hit react the attack still plays, but m_attackAnimation is not set, so
				// the attack block below does not track it.
				if (this.m_knockSequence != null)
				{
					RxLog.Warning("Getting a message from the server that this entity is attacking, while under the effects of a hit react");
					abilitySequence = this.GetAbilitySequence(this.GetCurrentAbility());
					if (abilitySequence != null)
					{
						this.PlayAbilitySequence(abilitySequence, this, this, this.GetCurrentAbility(), null, 0, null, false);
					}
					else
					{
						this.m_sequence.PlayInstant(attackSequence);
					}
				}
				else
				{
					abilitySequence = this.GetAbilitySequence(this.GetCurrentAbility());
					if (abilitySequence != null)
					{
						this.PlayAbilitySequence(abilitySequence, this, this, this.GetCurrentAbility(), null, 0, null, false);
						// m_attackAnimation is kept only if the ability sequence actually became
						// the current sequence; otherwise it is null and the attack block is
						// skipped.
						this.m_attackAnimation = ((this.m_sequence.currentSequence == null || this.m_sequence.currentSequence != abilitySequence) ? null : this.m_sequence.currentSequence);
					}
					else
					{
						this.PlaySequence(attackSequence, false, false, false);
						this.m_attackAnimation = this.m_sequence.currentSequence;
					}
					this.m_sequenceAnimation = this.m_attackAnimation;
					if (this.m_target != null && this.m_target.m_pathMover != null)
					{
						angleToTarget = RxPathMover.GetAngle(this.m_pathMover.GetPos(), this.m_target.GetPos());
						this.m_rotMover.SetRotation(angleToTarget);
					}
				}
				// Only the "select" pick type leaves the actor movable; the run-to-node handler
				// above reads this flag.
				string pickType = RxActor.GetStringFromAbilitiesData("pickType", this.GetCurrentAbility());
				if (pickType == "select")
				{
					this.m_movable = true;
				}
				else
				{
					this.m_movable = false;
				}
				this.ClearAttackActorEvent();
			}
			// m_knockActive marks a newly started knock. Comparing against m_knockPath swaps the
			// path and starts the knock sequence only once, and the flag is cleared at the end of
			// this block.
			if (this.m_knockSequence != null)
			{
				if (this.m_knockActive)
				{
					if (this.m_knockSpeed > 0)
					{
						if (this.m_path != this.m_knockPath)
						{
							this.SetSpeed(this.m_knockSpeed);
							this.m_path = this.m_knockPath;
							this.m_pathMover.NewPath(this.m_path);
							this.m_pathMover.Update(0);
							this.PlaySequence(this.m_knockSequence, false, false, false);
							this.m_sequence.PushEvent("stunDone", this.m_knockStun);
							if (this.m_pathMover.AtPathEnd() == 0)
							{
								// Example: a path angle of 350 and a knock angle of 180 give 530 %
								// 360 = 170. The facing is applied only if it differs from the
								// current rotation by less than s_knockbackDeltaAngleLimitDeg.
								double knockRotation = (this.m_pathMover.GetPathAngle() + this.m_knockAngle) % 360;
								double rotationDelta = knockRotation - this.m_rotMover.GetRotation();
								if (RxActorState.s_knockbackDeltaAngleLimitDeg > _root.Math.abs(rotationDelta))
								{
									this.m_rotMover.SetRotation(knockRotation);
								}
							}
						}
						// Reaching the end of the knock path ends a moving knock.
						if (this.m_pathMover.AtPathEnd() == 1)
						{
							this.m_knockSequence = null;
							this.m_knockSpeed = 0;
						}
					}
					else
					{
						this.PlaySequence(this.m_knockSequence, false, false, false);
						this.m_sequence.PushEvent("stunDone", this.m_knockStun);
					}
					this.m_knockActive = false;
				}
				// The knock ends in two cases. In the first, its sequence has stopped, unless it
				// is a timed knock in PVP. In the second, a timed knock's timer has run out. A
				// timed PVP knock therefore lasts m_knockTime and not the length of the animation.
				if ((!this.m_sequence.IsRunning() && (!this.m_knockTimeActive || !RxMaster.IsPVP())) || (this.m_knockTime <= 0 && this.m_knockTimeActive))
				{
					this.PlaySequence(this.m_idleSequenceName, false, false, false);
					this.m_knockSequence = null;
				}
				// Decremented after the check, so the check sees the value left by the previous
				// frame.
				this.m_knockTime -= deltaTime;
			}
			// Runs only when no knock is in progress: first the attack, then locomotion, possibly
			// in the same frame the attack ended.
			if (this.m_knockSequence == null)
			{
				if (this.m_attackAnimation != null)
				{
					if (this.m_attackTransition == "chargeattack")
					{
						// A charge advances along its path, and the distance travelled decides
						// which hits are released and which queued attacker sequences play.
						this.UpdateChargePathDelta(deltaTime, this.GetCurrentAbility());
						double distanceTravelled = this.m_pathMover.GetDistanceTravelled();
						this.ReleaseHitsAfterTime(distanceTravelled);
						if (this.m_sequence.GetChargeEventParams() != null)
						{
							this.PlayQueuedHitTimeSequence(distanceTravelled, this.m_sequence.GetChargeEventParams().GetString("attackersequence", null));
						}
						if (this.m_pathMover.AtPathEnd() == 0)
						{
							this.m_rotMover.SetRotation(this.GetAdjustedPathAngle(deltaTime));
						}
						// At the path end, if the start or main ability sequence is still current,
						// the charge's onEndSequence is played. Once no sequence runs, the actor
						// returns to idle and the attack state is cleared.
						if (this.m_pathMover.AtPathEnd() == 1)
						{
							if (this.m_sequence.currentSequence != null && (this.m_sequence.currentSequence == this.GetAbilityStartSequence(this.GetCurrentAbility()) || this.m_sequence.currentSequence == this.GetAbilitySequence(this.GetCurrentAbility())))
							{
								this.PlayAbilitySequence(this.m_sequence.GetChargeEventParams().GetString("onEndSequence", null), this, this, this.GetCurrentAbility(), this.m_sequence.GetSequenceEventUniqueID(this.m_sequence.GetChargeIndex(), 1u), 0, null, false);
							}
							else if (!this.m_sequence.IsRunning())
							{
								this.PlaySequence(this.GetIdleSequence(), false, false, false);
								this.m_attackAnimation = null;
								this.m_attackTransition = null;
							}
						}
					}
					else
					{
						// A normal attack ends when its sequence stops; until then the actor keeps
						// facing its target.
						if (!this.m_sequence.IsRunning())
						{
							this.m_attackAnimation = null;
							this.m_attackTransition = null;
						}
						if (this.m_target != null && this.m_target.m_pathMover != null)
						{
							this.m_rotMover.SetRotation(RxPathMover.GetAngle(this.m_pathMover.GetPos(), this.m_target.GetPos()));
						}
					}
				}
				if (this.m_attackAnimation == null)
				{
					if (this.m_knockActive)
					{
						if (this.m_knockSpeed > 0)
						{
							if (this.m_path != this.m_knockPath)
							{
								this.SetSpeed(this.m_knockSpeed);
								this.m_path = this.m_knockPath;
								this.m_pathMover.NewPath(this.m_path);
								this.m_pathMover.Update(0);
								this.PlaySequence(this.m_knockSequence, false, false, false);
								if (this.m_pathMover.AtPathEnd() == 0)
								{
									double knockRotation = (this.m_pathMover.GetPathAngle() + this.m_knockAngle) % 360;
									double rotationDelta = knockRotation - this.m_rotMover.GetRotation();
									if (RxActorState.s_knockbackDeltaAngleLimitDeg > _root.Math.abs(rotationDelta))
									{
										this.m_rotMover.SetRotation(knockRotation);
									}
								}
							}
							if (this.m_pathMover.AtPathEnd() == 1)
							{
								this.m_knockSequence = null;
								this.m_knockSpeed = 0;
								if (this.m_knockStun > 0)
								{
									this.PlaySequence("seqKnockBack", false, false, false);
								}
								else
								{
									this.PlaySequence("seqKnockBackNoStunNPC", false, false, false);
								}
							}
						}
						else if (this.m_sequence.currentSequence != "seqKnockBack")
						{
							this.m_knockActive = false;
						}
					}
					else if (!this.IsSequencePlaying() || this.m_sequence.BaseAnimsEnabled())
					{
						double positionDeltaSq = RxVector4.DistanceSquared3(this.m_lastRealPos, this.GetPos());
						double offsetDeltaSq = RxVector4.DistanceSquared3(this.m_currentOffset, this.m_targetOffset);
						// Squared distances are compared with 0.0001, so the actor counts as
						// moving when its position or offset changed by more than 0.01 units.
						if (positionDeltaSq > 0.0001 || offsetDeltaSq > 0.0001)
						{
							// Large actors use twice the radius. The radius is squared to match
							// DistanceSquared3 without taking a root.
							double aggroRadius = RxLaunchParameters.GetNumber("aggroAnimRadius");
							if (this.IsLarge())
							{
								aggroRadius *= 2;
							}
							double aggroRadiusSq = aggroRadius * aggroRadius;
							RxActor chaseTarget = this.m_target;
							// A target without a path mover is treated as no target.
							if (chaseTarget != null && chaseTarget.m_pathMover == null)
							{
								chaseTarget = null;
							}
							if (this.m_type == 3 && this.m_owner != null && this.m_owner.m_pathMover != null)
							{
								double angleToOwner = RxPathMover.GetAngle(this.GetPos(), this.m_owner.GetPos());
								this.m_rotMover.SetRotation(angleToOwner);
							}
							// A plain forward run or walk is used for the viewer's hero, when
							// there is no target, for types 1, 7 and 14, for a type 3 that is
							// mimicking, or when the target is outside the aggro radius. Otherwise
							// the actor strafes relative to its target.
							if (PSBinaryOperation.AsStrictEqualityObjObj(this.IsViewerHero(), true) || chaseTarget == null || (this.m_type == 1 || this.m_type == 7 || this.m_type == 14) || (this.m_type == 3 && this.m_actorToMimic != null || chaseTarget != null && RxVector4.DistanceSquared3(this.GetPos(), chaseTarget.GetPos()) > aggroRadiusSq))
							{
								if (this.m_pathMover.AtPathEnd() == 0)
								{
									this.m_rotMover.SetRotation(this.GetAdjustedPathAngle(deltaTime));
								}
								// The 5% margin lets a near-run speed use the run sequence. With a
								// run speed of 100, a speed of 96 gives 100.8 and runs, while 95
								// gives 99.75 and walks.
								double currentSpeed = this.m_pathMover.GetSpeed() * 1.05;
								double runSpeed = this.GetRunSpeed();
								if (currentSpeed >= runSpeed)
								{
									this.PlaySequence(this.m_runSequenceName, false, false, false);
								}
								else
								{
									this.PlaySequence("seqWalk", false, false, false);
								}
							}
							else
							{
								int runDirection = 0;
								// If a strafe sequence is already playing, its direction is kept,
								// so a new direction is computed only when the actor starts
								// strafing.
								switch (this.m_sequence.currentSequence)
								{
								case "seqRunForward":
								{
									runDirection = 0;
									break;
								}
								case "seqRunRight":
								{
									runDirection = 1;
									break;
								}
								case "seqRunBack":
								{
									runDirection = 2;
									break;
								}
								case "seqRunLeft":
								{
									runDirection = 3;
									break;
								}
								default:
								{
									if (this.m_target != null && this.m_target.m_pathMover != null)
									{
										// The target angle is measured from the path's start node.
										// The path angle is lifted by 360 when it is smaller, so
										// the difference is non-negative: a path angle of 10 and a
										// target angle of 350 give 370 - 350 = 20. The offset is
										// then added, and the sum is divided by 90 and taken mod 4
										// to pick a direction from 0 to 3.
										double targetAngle = RxPathMover.GetAngle(RxActor.s_nav.GetNodePos(this.m_pathMover.GetStartNode()), this.m_target.GetPos());
										if (this.m_pathMover.AtPathEnd() == 0)
										{
											double pathAngle = this.GetAdjustedPathAngle(deltaTime);
											if (pathAngle < targetAngle)
											{
												pathAngle += 360;
											}
											int relativeAngle = PSConverter.ToInt(pathAngle - targetAngle);
											runDirection = PSConverter.ToInt(((relativeAngle + TOOLTIP_Y_OFFSET_WITH_NAME_PLATE) / 90d % 4d));
										}
									}
									break;
								}
								}
								if (this.m_pathMover.AtPathEnd() == 0)
								{
									// Each direction plays its strafe sequence and turns the body
									// to the path angle plus 0, -90, 180 or +90, so the legs match
									// the motion while the actor faces the target.
									switch (runDirection)
									{
									case 0:
									{
										this.PlaySequence("seqRunForward", false, false, false);
										this.m_rotMover.SetRotation(this.m_pathMover.GetPathAngle());
										break;
									}
									case 1:
									{
										this.PlaySequence("seqRunRight", false, false, false);
										this.m_rotMover.SetRotation((this.m_pathMover.GetPathAngle() - 90) % 360);
										break;
									}
									case 2:
									{
										this.PlaySequence("seqRunBack", false, false, false);
										this.m_rotMover.SetRotation((this.m_pathMover.GetPathAngle() + 180) % 360);
										break;
									}
									case 3:
									{
										this.PlaySequence("seqRunLeft", false, false, false);
										this.m_rotMover.SetRotation((this.m_pathMover.GetPathAngle() + 90) % 360);
										break;
									}
									}
								}
							}
						}
						else
						{
							// When standing still the actor idles unless a react is playing. It
							// faces the target only while it holds one of the target's attack
							// nodes, and a type 2 actor faces the nearest hero instead.
							if (!this.IsReactPlaying())
							{
								this.PlaySequence(this.GetIdleSequence(), false, false, false);
							}
							if (this.m_target != null && this.m_target.m_pathMover != null && this.m_target.attackNode != null && this.m_target.attackNode.GetIndex(this) != -1)
							{
								this.m_rotMover.SetRotation(RxPathMover.GetAngle(this.m_pathMover.GetPos(), this.m_target.GetPos()));
							}
							if (this.m_type == 2)
							{
								RxActor nearestHero = RxSpawner.GetNearestHero(this.m_pathMover.GetPos());
								if (nearestHero != null && nearestHero.m_pathMover != null)
								{
									double angleToHero = RxPathMover.GetAngle(this.m_pathMover.GetPos(), nearestHero.GetPos());
									this.m_rotMover.SetRotation(angleToHero);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// On enter it follows the knock path if there is one with positive speed, and otherwise a
		/// one-node path at its closest node; the mover only gets the new path when the speed is
		/// positive. Update hands off to death at the path end, or at once if there is no speed,
		/// and lifts the first item model along an arc. Exit restores the walk speed and the model
		/// height.
		/// </summary>
		private void _knockdownState (string method, double deltaTime)
		{
			if (method != null)
			{
				if (method == "enter")
				{
					this.PlaySequence(this.m_knockSequence, false, false, false);
					if (this.m_knockPath != null && this.m_knockSpeed > 0)
					{
						this.m_path = this.m_knockPath;
					}
					else
					{
						int closestNode = this.m_pathMover.GetClosestNode();
						this.m_path = RxPath2.Create2(closestNode, closestNode);
					}
					if (this.m_knockSpeed > 0)
					{
						this.SetSpeed(this.m_knockSpeed);
						this.m_pathMover.NewPath(this.m_path);
						this.m_pathMover.Update(0);
					}
				}
				else if (method == "update")
				{
					if (this.m_pathMover.AtPathEnd() == 1 || this.m_knockSpeed <= 0)
					{
						// All states are popped before the transition, so leaving knockdown this
						// way always leads to the death state.
						this.m_stateMachine.PopAllStates();
						this.DeathTransition();
					}
					game.graphics.RxModel itemModel = this.m_itemModels.GetModel(0);
					if (itemModel != null)
					{
						double distanceTravelled = this.m_pathMover.GetDistanceTravelled();
						// The height follows a sine arc over the distance travelled: 0 gives 20,
						// 0.5 gives 20 + m_knockHeight, and 1 returns to 20.
						itemModel.y = 20 + (_root.Math.sin((distanceTravelled * _root.Math.PI)) * this.m_knockHeight);
					}
				}
				else if (method == "exit")
				{
					this.SetWalkSpeed();
					this.m_knockSequence = null;
					game.graphics.RxModel itemModel = this.m_itemModels.GetModel(0);
					if (itemModel != null)
					{
						itemModel.y = 20;
					}
				}
			}
		}

		private void DeathTransition ()
		{
			this.Transition("death");
		}

		private void _deathState (string method, double deltaTime)
		{
			// Read for every method, but only enter and onvisual use it, to look up the spawner's
			// onDeathAbility.
			engine.asset.RxAssetCSV spawnerCSV = RxMaster.GetSpawnerCSV();
			if (method != null)
			{
				if (method == "enter")
				{
					if (this is RxHeroLocal)
					{
						RxLog.Info("hero enter death state");
					}
					// Entering death stops silence and queued attacks, marks the actor dying, and
					// ends every ability sequence and the anim sequence before the death animation
					// is chosen.
					this.m_silenceTimeRemaining = 0;
					this.ForceDisableQueueAttacks();
					this.SetDying(true);
					this.InvalidateContextualScript();
					if (this.m_critDeath)
					{
						game.graphics.RxModel deathModel = this.m_itemModels == null ? null : this.m_itemModels.GetModel(0);
						this.SpawnVFX(RxLaunchParameters.GetString(!this.IsLarge() ? "npcCritDeathVFX" : "npcCritDeathVFXLarge"), deathModel, null, null, null, 0, 1, 0, -1, 0);
					}
					if (this.m_loadingVFXChain != null)
					{
						this.KillVFX(this.m_loadingVFXChain);
						this.m_loadingVFXChain = null;
					}
					{
						_root.Vector<game.core.RxSequence>.VectorEnumeratorStruct sequenceEnumerator = _root.Vector<game.core.RxSequence>.GetValueEnumerator(this.AbilitySequences());
						while (sequenceEnumerator.MoveNext())
						{
							game.core.RxSequence abilitySequence = sequenceEnumerator.Current;
							abilitySequence.EndSequence();
						}
					}
					if (this.m_animSequence != null)
					{
						this.m_animSequence.EndSequence();
					}
					string onDeathAbility = spawnerCSV.GetMappedString("onDeathAbility", this.m_spawnerName);
					// m_dead takes precedence over onDeathAbility: the actor plays seqSpawnDead
					// with a random facing from 0 to 360.
					if (this.m_dead)
					{
						this.PlaySequence("seqSpawnDead", false, false, true);
						this.m_rotMover.SetRotation((_root.Math.random() * 360));
					}
					else if (onDeathAbility != null && _root.String.get_length(onDeathAbility) > 0)
					{
						// The comma-separated list plays one ability sequence per entry, so "a,b"
						// plays two.
						_root.Array abilityNames = _root.String.split(onDeathAbility, ",", int.MaxValue);
						_root.Array.ArrayEnumeratorStruct abilityEnumerator = _root.Array.GetValueEnumerator(abilityNames);
						while (abilityEnumerator.MoveNext())
						{
							string abilityName = PSConverter.ToString(abilityEnumerator.Current);
							string deathSequence = this.GetAbilitySequence(abilityName);
							this.PlayAbilitySequence(deathSequence, this, this, abilityName, null, 0, null, true);
						}
					}
					else
					{
						// With neither m_dead nor an onDeathAbility, the sequence comes from the
						// transition's "seq" parameter.
						this.PlaySequence(this.GetTransitionParamString("seq"), false, false, true);
					}
					this.m_stunTimer = 0;
					this.ClearBounds();
					game.core.RxMessage_Died diedMessage = new game.core.RxMessage_Died(this, true);
					// The same died message object is queued under three message types here, and
					// under type 5 later when the actor is removed.
					game.core.RxEntity.QueueMessageByType(1, diedMessage);
					game.core.RxEntity.QueueMessageByType(2, diedMessage);
					game.core.RxEntity.QueueMessageByType(0, diedMessage);
					int closestNode = this.m_pathMover.GetClosestNode();
					// A one-node path at the closest node stops all movement, and the target's
					// attack node is freed for other attackers.
					this.m_path = RxPath2.Create2(closestNode, closestNode);
					this.m_newPathDest = closestNode;
					this.m_pathMover.NewPath(this.m_path);
					this.m_pathMover.Update(0);
					if (this.m_target != null && this.m_target.attackNode != null)
					{
						this.m_target.attackNode.FreeAttackNode(this);
					}
					if (this.m_shadowplane != null)
					{
						// Records the shadow scale before the update step starts growing it.
						this.m_origShadowPlaneX = this.m_shadowplane.scaleX;
						this.m_origShadowPlaneZ = this.m_shadowplane.scaleZ;
					}
					this.RemoveHealthBar();
					if (this.m_speechBubble3D != null && this.m_hideSpeechBubbleOnDeath)
					{
						this.HideSpeechBubble(false);
					}
					RxHero player = RxHero.FindPlayer();
					if (player != null && player.GetController() != null && player.GetController().GetAutoAttackOption())
					{
						// With auto-attack on, if this actor was the player's current, targeted or
						// last target, the next target is picked, but only when it has a 2D bound.
						if (player.GetTarget() == this || RxBound.GetTargetedActor() == this || RxBound.GetLastTarget() == this)
						{
							if (this.m_bound2D != null)
							{
								RxBound.FindNextTarget();
							}
						}
					}
					this.ExecuteDeathEventCallbacks();
				}
				else if (method == "update")
				{
					// m_stunTimer is reused here as time since death. During the first second the
					// shadow scale grows by 1.5 per second on both axes.
					this.m_stunTimer += deltaTime;
					if (this.m_shadowplane != null)
					{
						if (this.m_stunTimer <= 1)
						{
							this.m_shadowplane.scaleX += (.15 * deltaTime) * 10;
							this.m_shadowplane.scaleZ += (.15 * deltaTime) * 10;
						}
					}
					this.OnDeathUpdate();
				}
				else if (method == "onvisual")
				{
					// Repeats enter's animation choice without its other effects, passing true for
					// the third PlaySequence flag.
					string onDeathAbility = spawnerCSV.GetMappedString("onDeathAbility", this.m_spawnerName);
					if (this.m_dead)
					{
						this.PlaySequence("seqSpawnDead", false, true, true);
						this.m_rotMover.SetRotation((_root.Math.random() * 360));
					}
					else if (onDeathAbility != null && _root.String.get_length(onDeathAbility) > 0)
					{
						_root.Array abilityNames = _root.String.split(onDeathAbility, ",", int.MaxValue);
						_root.Array.ArrayEnumeratorStruct abilityEnumerator = _root.Array.GetValueEnumerator(abilityNames);
						while (abilityEnumerator.MoveNext())
						{
							string abilityName = PSConverter.ToString(abilityEnumerator.Current);
							string deathSequence = this.GetAbilitySequence(abilityName);
							this.PlayAbilitySequence(deathSequence, this, this, abilityName, null, 0, null, true);
						}
					}
					else
					{
						this.PlaySequence(this.GetTransitionParamString("seq"), false, true, true);
					}
				}
			}
		}

		/// <summary>
		/// Removal happens at once for a crit death, and otherwise when the death timer reaches the
		/// spawner's deathTime. A positive override can only shorten it: a deathTime of 5 with an
		/// override of 3 becomes 3, while an override of 8, 0 or below leaves 5.
		/// </summary>
		virtual protected void OnDeathUpdate ()
		{
			double deathTimeOverride = RxLaunchParameters.GetNumber("deathTimeOverride");
			double deathTime = PSConverter.ToNumber(this.GetSpawnerValue(this.m_spawnerName, "deathTime"));
			if (deathTimeOverride > 0 && deathTime > deathTimeOverride)
			{
				deathTime = deathTimeOverride;
			}
			if (this.m_critDeath || this.m_stunTimer >= deathTime)
			{
				game.core.RxMessage_Died diedMessage = new game.core.RxMessage_Died(this, true);
				game.core.RxEntity.QueueMessageByType(5, diedMessage);
				this.QueueRemove();
			}
		}
	}
}
