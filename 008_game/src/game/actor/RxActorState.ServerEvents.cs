using System;
using System.Diagnostics.CodeAnalysis;

using flash.xml;
using flash.utils;
using flash.events;
using flash.display;
using flash.text;

using engine.core;
using engine.math;
using engine.asset;
using engine.graphics;
using engine.graphics.material;
using _root;

using game.messages;
using game.messages.simulation;
using game.core;
using game.graphics;
using game.ui3d;
using game.ui3d.hud;
using game.ui3d.store;
using game.quest;
using game.ui;
using game.network;
using game.npcscripting;
using game.graphics.vfx;
using game.pathfinding;

namespace game.actor
{
    public partial class RxActorState : RxActor
    {
        #region cleanup
        protected override void Delete()
        {
            // The quest-changed listener is removed only when at least one quest was linked.
            if (m_linkedQuests != null)
            {
                if (m_linkedQuests.length > 0)
                {
                    RxEntity.RemoveMessageListener((uint)RxMessageTypes.QUEST_HASCHANGED, this);
                }
                m_linkedQuests = null;
            }

            // nameplates (Health/Lifetime/Name)
            RemoveHealthBar();
            RemoveLifetimeBar();
            if ((object)m_namePlate3D != null)
            {
                m_namePlate3D.SetAnchorActor(null);
                m_namePlate3D.SetFriendActor(null);
                m_namePlate3D.Hide();
                m_namePlate3D = null;
            }
            if ((object)m_contextualLabel != null)
            {
                m_contextualLabel.Hide();
            }
            m_contextualLabel = null;

            //clean up npc listeners
            if ((object)m_npcScript != null)
            {
                RxEntity.RemoveMessageListener((uint)RxMessageTypes.FIRSTPERSON_ENTERED, this);
                RxEntity.RemoveMessageListener((uint)RxMessageTypes.FIRSTPERSON_HELD, this);
                RxEntity.RemoveMessageListener((uint)RxMessageTypes.FIRSTPERSON_RELEASED, this);
                RxEntity.RemoveMessageListener((uint)RxMessageTypes.FIRSTPERSON_EXITED, this);
                RxEntity.RemoveMessageListener((uint)RxMessageTypes.USE_SELECTTARGET, this);
            }
            RxEntity.RemoveMessageListener((uint)RxMessageTypes.SPELL_UPGRADE, this);

            //avoid? avaoiding executeItemChangeCallbacks in the delete of our abilities
            EnableQueueAttacks(false);

            //delete our vfx chains
            for (int i = 0; i < 3; i++)
            {
                if (m_vfxChains[i] != null)
                {
                    KillVFX(m_vfxChains[i]);
                    m_vfxChains[i] = null;
                }
                m_desiredVFXNames[i] = null;
            }

            KillAllVFXsSpawnedByName();

            if (m_loadingVFXChain != null)
            {
                KillVFX(m_loadingVFXChain);
                m_loadingVFXChain = null;
            }
            // Setting the length to zero empties the pending VFX list in place.
            m_pendingVFX.length = 0;
            //delete our pieces
            ExecuteItemChangeCallbacks();

            if (m_editorModel != null)
            {
                m_scene.RemoveModel(m_editorModel);
            }

            RxAssetManager map = RxMain.instance.GetAssetManagerCurrentMap();
            //delete our abilities
            LoadOrUnloadAbilities(false); 

            if (m_editorNeglectedMaterial != null)
            {
                m_editorNeglectedMaterial.Delete();
                m_editorNeglectedMaterial = null;
            }
            //remove passes on this actor
            EnableMaterialPass(0, true, uint.MaxValue);
            SetMaterialPass((uint)ERxModelMaterialPass.MATERIAL_PASS_TRANSPARENCY, null, false, uint.MaxValue);
            
            // Base cleanup runs last, after all listeners, nameplates, VFX and passes owned by
            // this class have been released.
            base.Delete();
        }
        #endregion

        #region debug
        /// <summary>
        /// Renders debug for this actor
        /// </summary>
        public override void DebugRender(Sprite sprite, int on)
        {
            // A value of 1 turns the debug drawing on; any other value removes every debug sprite.
            if (on == 1)
            {
                //create debug sprites if needed
                if (m_debugSprite == null)
                {
                    m_debugParent = sprite;
                    m_debugSprite = new Sprite();
                    m_debugSprite.graphics.beginFill(0x00ff00, 1.0);
                    m_debugSprite.graphics.drawCircle(0, 0, 5);
                    m_debugSprite.graphics.endFill();
                    sprite.addChild(m_debugSprite);
                }

                //if our path has changed clear it so we get a new debug path
                if (m_debugCurrentPath != m_path && m_debugPath != null)
                {
                    sprite.removeChild(m_debugPath);
                    m_debugPath = null;
                    if ((object)m_debugSpot != null)
                    {
                        sprite.removeChild(m_debugSpot);
                        m_debugSpot = null;
                    }
                }

                // The pooled vector is shared by the path, dot and sim-position drawing below and
                // is returned once at the end; returning it early would let those later steps
                // write into a freed pool entry.
                RxVector4 tempPos = RxVector4.PoolAlloc();
                // A line needs at least two nodes. Debug positions map world x/z onto sprite x/y.
                if (m_debugPath == null && m_path != null && m_path.length > 1)
                {
                    m_debugCurrentPath = m_path;
                    DebugConvert(tempPos, RxActor.s_nav.GetNodePos(m_path[0]));
                    m_debugPath = new Sprite();
                    m_debugPath.graphics.beginFill(0x00ff00, 1.0);
                    m_debugPath.graphics.lineStyle(2, 0x00ff00, 1.0, false, "normal", null, null, 3);
                    m_debugPath.graphics.moveTo(tempPos.x, tempPos.z);
                    for (int i = 1; i < m_path.length; i++)
                    {
                        DebugConvert(tempPos, RxActor.s_nav.GetNodePos(m_path[i]));
                        m_debugPath.graphics.lineTo(tempPos.x, tempPos.z);
                        // Each segment moves back to its own end point before the next lineTo, so
                        // the path is drawn as separate strokes.
                        m_debugPath.graphics.moveTo(tempPos.x, tempPos.z);
                    }
                    m_debugPath.x = 0;
                    m_debugPath.y = 0;
                    m_debugPath.graphics.endFill();
                    sprite.addChild(m_debugPath);
                }

                if (m_debugSpot == null && m_attackNode != null)
                {
                    m_debugSpot = new Sprite();
                    m_debugSpot.graphics.beginFill(0x0040ff, 1.0);
                    for (int i = 0; i < m_attackNode.GetTotalSpots(); i++)
                    {
                        RxVector4 tempPosSpot = RxVector4.PoolAlloc();
                        DebugConvert(tempPosSpot, RxActor.s_nav.GetNodePos(m_attackNode.GetDebugIndex(i)));
                        m_debugSpot.graphics.drawCircle(tempPosSpot.x, tempPosSpot.z, 1.5);
                        RxVector4.PoolFree(tempPosSpot);
                    }
                    m_debugSpot.x = 0;
                    m_debugSpot.y = 0;
                    m_debugSpot.graphics.endFill();
                    sprite.addChild(m_debugSpot);
                }

                //draw the position of the dot
                DebugConvert(tempPos, DebugGetPos());
                m_debugSprite.x = tempPos.x;
                m_debugSprite.y = tempPos.z;

                //draw the simulation position on the map
                if (m_simPosition.x != 0)
                {
                    if (m_simDebugSprite == null)
                    {
                        m_simDebugSprite = new Sprite();
                        m_simDebugSprite.graphics.beginFill(0xffff00, 1.0);
                        m_simDebugSprite.graphics.drawCircle(0, 0, 4);
                        m_simDebugSprite.graphics.endFill();
                        sprite.addChild(m_simDebugSprite);
                    }

                    DebugConvert(tempPos, m_simPosition);
                    m_simDebugSprite.x = tempPos.x;
                    m_simDebugSprite.y = tempPos.z;
                }

                //draw the simulation node on the map
                if (m_simNode != -1)
                {
                    if (m_simNodeDebugSprite == null)
                    {
                        m_simNodeDebugSprite = new Sprite();
                        m_simNodeDebugSprite.graphics.beginFill(0xff00ff, 1.0);
                        m_simNodeDebugSprite.graphics.drawCircle(0, 0, 4);
                        m_simNodeDebugSprite.graphics.endFill();
                        sprite.addChild(m_simNodeDebugSprite);
                    }

                    RxVector4 vector = RxActor.s_nav.GetNodePos(m_simNode);
                    DebugConvert(tempPos, vector);
                    m_simNodeDebugSprite.x = tempPos.x;
                    m_simNodeDebugSprite.y = tempPos.z;

                }

                RxVector4.PoolFree(tempPos);
            }
            else		//turn debug off
            {
                if (m_debugSprite != null)
                {
                    sprite.removeChild(m_debugSprite);
                    m_debugSprite = null;
                }
                if (m_debugPath != null)
                {
                    sprite.removeChild(m_debugPath);
                    m_debugPath = null;
                }
                if (m_debugSpot != null)
                {
                    sprite.removeChild(m_debugSpot);
                    m_debugSpot = null;
                }
                if (m_simDebugSprite != null)
                {
                    sprite.removeChild(m_simDebugSprite);
                    m_simDebugSprite = null;
                }
                if (m_simNodeDebugSprite != null)
                {
                    sprite.removeChild(m_simNodeDebugSprite);
                    m_simNodeDebugSprite = null;
                }
            }
        }

        /// <summary>
        /// Receives a run event from server
        /// </summary>
        /// <param name="state">Message holding the simulation time and speed</param>
        /// <param name="node">First node we want to run through</param>
        /// <param name="inputSequenceNumber">Sequence number for the input that caused this node (used for unstalling)</param>
        private void ReceiveRunEvent(RxSimulation_ActorStateMessage state, int node, int inputSequenceNumber)
        {
            // Run events are dropped before the state machine exists or has entered a state, and
            // in that case the viewer simulation time is not updated either.
            if (m_stateMachine == null)
            {
                return;
            }
            if (m_stateMachine.CurrentState == null)
            {
                return;
            }

            // The event is only stored here. The fields stay set until ClearRunToNodeEvent resets
            // them, and -1 means no node or no sequence number.
            RxSimulation.SetViewerSimulationTime(state.simTime);
            m_receivedRunToNodeEvent = true;
            m_receivedRunToNode = node;
            m_receivedRunToNodeSpeed = state.speed;
            m_receivedRunToNodeInputSequenceNumber = inputSequenceNumber;
        }

        protected virtual void ClearRunToNodeEvent()
        {
            m_receivedRunToNodeEvent = false;
            m_receivedRunToNode = -1;
            m_receivedRunToNodeSpeed = 0;
            m_receivedRunToNodeInputSequenceNumber = -1;
        }

        /// <summary>
        /// Receives a run actor event
        /// </summary>
        /// <param name="state">Message holding the attack node index, ability and speed</param>
        /// <param name="targetActor">Actor we want to run to</param>
        /// <param name="node0">First node we want to run through to get there</param>
        /// <param name="node1">Second node we want to run through to get there</param>
        /// <param name="inputSequenceNumber">Sequence number for the input that caused this run (used for unstalling)</param>
        protected virtual void ReceiveRunActorEvent(RxSimulation_ActorStateMessage state, RxActor targetActor, int node0, int node1, int inputSequenceNumber)
        {
            m_receivedRunActorEvent = true;
            m_receivedRunActor = targetActor;
            m_receivedRunActorNode0 = node0;
            m_receivedRunActorNode1 = node1;
            m_receivedRunActorAttackNodeIndex = (int)state.attackNodeIndex;
            m_receivedRunActorNodeInputSequenceNumber = inputSequenceNumber;

            // An ability id of -1 means no ability, stored as an empty name with index 0 so it
            // matches the cleared state.
            if (state.abilityId == -1)
            {
                m_receivedRunActorAbility = string.Empty;
                m_receivedRunActorAbilityIndex = 0;
            }
            else
            {
                m_receivedRunActorAbility = GetCurrentAbilityFromId((int)state.abilityId);
                m_receivedRunActorAbilityIndex = (int)state.abilityIndex;
            }
            m_receivedRunActorSpeed = state.speed;
        }

        /// <summary>
        /// This resets every run-actor field to the same "no event" values that
        /// ReceiveRunActorEvent stores for a missing ability.
        /// </summary>
        protected virtual void ClearRunActorEvent()
        {
            m_receivedRunActorEvent = false;
            m_receivedRunActor = null;
            m_receivedRunActorNode0 = -1;
            m_receivedRunActorNode1 = -1;
            m_receivedRunActorAttackNodeIndex = -1;
            m_receivedRunActorAbility = string.Empty;
            m_receivedRunActorAbilityIndex = 0;
            m_receivedRunActorSpeed = 0;
            m_receivedRunActorNodeInputSequenceNumber = -1;
        }
        private void ReceiveXPEvent(RxSimulation_ActorStateMessage state, uint xp, uint level, uint additionalSkillXP, uint xpIncrementLevel)
        {
            m_receivedXPEvent = true;
            m_receivedXP = xp;
            m_receivedAdditionalSkillXP = additionalSkillXP;
            m_receivedLevel = level;
            m_receivedXPIncrementLevel = xpIncrementLevel;
        }

        protected virtual void ClearXPEvent()
        {
            m_receivedXPEvent = false;
            m_receivedXP = 0;
            m_receivedAdditionalSkillXP = 0;
            m_receivedLevel = 0;
            m_receivedXPIncrementLevel = 0;
        }

        /// <summary>
        /// Receives attack actor event
        /// </summary>
        /// <param name="state">Message holding the ability, attack node index and speed</param>
        /// <param name="targetActor">Actor we're going to attack</param>
        /// <param name="inputSequenceNumber">Sequence number for the input that caused this attack (used for unstalling)</param>
        protected virtual void ReceiveAttackActorEvent(RxSimulation_ActorStateMessage state, RxActor targetActor, int inputSequenceNumber)
        {
            //store the actor we're going to attack
            m_receivedAttackActorEvent = true;
            m_receivedAttackActor = targetActor;

            //store the ability we should use
            if (state.abilityId == -1)
            {
                m_receivedAttackActorAbility = string.Empty;
                m_receivedAttackActorAbilityIndex = 0;
            }
            else
            {
                m_receivedAttackActorAbility = GetCurrentAbilityFromId((int)state.abilityId);
                m_receivedAttackActorAbilityIndex = (int)state.abilityIndex;
            }
            //store the attack node index so we can find the actual attack node later
            m_receivedAttackActorAttackNodeIndex = (int)state.attackNodeIndex;
            m_receivedAttackActorInputSequenceNumber = inputSequenceNumber;
            m_receivedAttackActorSpeed = state.speed;
        }

        protected virtual void ClearAttackActorEvent()
        {
            m_receivedAttackActorEvent = false;
            m_receivedAttackActor = null;
            m_receivedAttackActorAbility = string.Empty;
            m_receivedAttackActorAbilityIndex = 0;
            m_receivedAttackActorInputSequenceNumber = -1;
            m_receivedAttackActorSpeed = 0;
            m_receivedAttackActorAttackNodeIndex = -1;
        }

        /// <summary>
        /// Receives a sleep event
        /// </summary>
        protected virtual void ReceiveSleepEvent(RxSimulation_ActorStateMessage state)
        {
            Sleep();
            setModelVisible(false);
        }

        /// <summary>
        /// Receives a wake event
        /// </summary>	
        protected virtual void ReceiveWakeEvent(RxSimulation_ActorStateMessage state)
        {
            Wake();
            setModelVisible(true);
        }

        /// <summary>
        /// Receives an interaction event
        /// </summary>
        protected virtual void ReceiveInteractionEvent()
        {
            // this only gets sent with the first person controller
            string iconName = RxMaster.GetSpawnerCSV().GetMappedString("interactionStoreOffer", m_spawnerName);
            if (iconName != null && iconName.Length > 0)
            {
                RxPurchaseManager3D.HandleActorInteracted(this);
            }
        }

        /// <summary>
        /// Receives a delete event
        /// </summary>	
        /// <param name="target">The actor we're about to delete</param>
        protected virtual void ReceiveDeleteEvent(RxActor target, int death)
        {
            // Only the delete flag goes through the death transition, after all pending states are
            // popped. Any other value just queues the actor for removal.
            if (death == (int)kActDeadFlags.kActDeadFlagDelete)
            {
                target.GetStateMachine().PopAllStates();

                // The death transition exists only on RxActorState, so other actor types simply
                // have their states cleared.
                if (target is RxActorState)
                {
                    RxActorState state = target as RxActorState;
                    state.DeathTransition();
                }
            }
            else
            {
                target.QueueRemove();
            }

        }

        /// <summary>
        /// Receives break streak event from simulation
        /// </summary>
        protected virtual void ReceiveBreakStreakEvent()
        {
        }

        /// <summary>
        /// Receives break combo event from simulation
        /// </summary>
        protected virtual void ReceiveBreakComboEvent()
        {
        }

        /// <summary>
        /// Receives a speed update
        /// </summary>
        /// <param name="speed">Speed we should be running at</param>
        protected virtual void ReceiveSpeedEvent(double speed)
        {
            if (m_pathMover != null)
            {
                m_pathMover.SetSpeed(speed);
            }
            // Move-speed-scaled animations get a time scale that is the product of the size scale
            // and the ability scale times (1 + the move-speed multiplier). For example, 1.0 × 1.2
            // × (1 + 0.5) gives 1.8.
            if (m_lastAnim != null && m_lastAnim.m_scaleByMoveSpeed == true && (m_lastAnim.m_sequence != null && m_lastAnim.m_sequence.GetAnim() != null))
            {
                double timeScale = m_lastAnim.m_sequence.GetTimeScaleSize() * m_lastAnim.m_sequence.GetTimeScaleAbility() *
                                (1.0 + GetStat((uint)kActStatEnums.kActStat_MoveSpeedMult));
                m_lastAnim.m_sequence.GetAnim().SetTimeScale(timeScale);
            }
        }

        /// <summary>
        /// Receives a play sequence event
        /// </summary>
        /// <param name="sequence">Sequence (or chained list of sequences) to play</param>
        protected virtual void ReceivePlaySequenceEvent(RxActor targetActor, string sequence, int abilityId)
        {
            m_receivedPlaySequenceEvent = true;
            m_receivedSequence = sequence;
            m_receivedSequenceInteractor = targetActor;
            m_receivedSequenceAbilityId = abilityId;
        }

        /// <summary>
        /// Receives an allow movement event
        /// </summary>
        /// <param name="allowMovement">Whether we should be allowed to move</param>
        protected virtual void ReceiveSetAllowMovementEvent(bool allowMovement)
        {
            m_allowMovement = allowMovement;
        }

        /// <summary>
        /// Receives client message type, decodes, and stores in list
        /// </summary>
        /// <param name="state">Message describes the action that we need to respond to</param>
        /// <param name="node0">First node</param>
        /// <param name="node1">Second node, if used for 4-node commands</param>
        /// <param name="targetActor">Actor we are going to run or attack</param>
        /// <param name="inputSequenceNumber">Sequence number of the client state that caused this actor state</param>
        public virtual void ReceiveState(RxSimulation_ActorStateMessage state, int node0, int node1, RxActor targetActor, int inputSequenceNumber)
        {
            // Every state message is ignored until the actor is initialized.
            if (!IsInitialized())
            {
                return;
            }

            switch (state.action)
            {
                case kActState_RunNode: //!< run to node
                    ReceiveRunEvent(state, node0, inputSequenceNumber);
                    break;
                case kActState_RunActor: //!< run towards actor
                    ReceiveRunActorEvent(state, targetActor, node0, node1, inputSequenceNumber);
                    break;

                case kActState_SendXP: // Send XP and other righteous information
                    {
                        ReceiveXPEvent(state, state.xp, state.level, (uint)state.additionalxp, (uint)state.xpIncrementLevel);
                        break;
                    }
                case kActState_Attack: //!< attack this actor
                    ReceiveAttackActorEvent(state, targetActor, inputSequenceNumber);
                    break;
                case kActState_Sleep: //!< go to sleep at this node
                    ReceiveSleepEvent(state);
                    break;
                case kActState_Wake: //!< wake up at this node
                    ReceiveWakeEvent(state);
                    break;
                case kActState_Interaction: //!< interact with avatar.  only relevant for first person controller
                    ReceiveInteractionEvent();
                    break;
                // Snapping to a node also drops any pending run-to-node event, so the actor does
                // not keep heading to a stale target.
                case kActState_SetCurrentNode: //!< Snap to node
                    SetNode(node0);
                    ClearRunToNodeEvent();
                    break;
                case kActState_Delete: //!< delete this actor
                    ReceiveDeleteEvent(targetActor, (int)state.sendDeleteDeath);
                    break;
                case kActState_BreakStreak: //break streak
                    ReceiveBreakStreakEvent();
                    break;
                case kActState_BreakCombo: //break combo
                    ReceiveBreakComboEvent();
                    break;
                case kActState_SetSpeed: //!< change speed
                    ReceiveSpeedEvent(state.speed);
                    break;
                case kActState_AllowMovementEvent:
                    // The wire field is numeric, and any nonzero value allows movement.
                    ReceiveSetAllowMovementEvent(state.allowMovement != 0);
                    break;
                case kActState_PlaySequence:
                    ReceivePlaySequenceEvent(targetActor, state.sequence, state.abilityId);
                    break;
            }
        }
        #endregion
        #region interface
        /// <summary>
        /// Determines if render and renderEcho should be called
        /// </summary>
        /// <returns>Whether we should render</returns>
        public override bool DebugShouldRender()
        {
            return true;
        }

        /// <summary>
        /// This was created for RxSimulationController.  I need to call this after our model has gotten loaded to update m_debugPos
        /// </summary>
        /// <returns>Position of the model</returns>
        public override RxVector4 DebugGetPos()
        {
            // Only the first item model is read. Without it, the last stored debug position is
            // returned unchanged.
            RxModel model = m_itemModels.GetModel(0);
            if (model != null)
            {
                m_debugPos.x = (float)model.x;
                m_debugPos.z = (float)model.z;
            }
            return m_debugPos;
        }

        /// <summary>
        /// get distance of actor from player, norma;lly returns 0, 
        /// but for creeps, returns if the player is within (double) radius
        /// </summary>
        /// <param name="actor">actor</param>
        /// <param name="radius">check within radius</param>
        protected virtual int ActorDistance(RxActorState actor, double radius)
        {
            // Player-controlled actors (player index 0 or above) always return 0. Other actors
            // return 1 when the given actor is strictly inside the radius, compared using squared
            // distances.
            if (actor.GetPlayerIndex() >= 0)
            {
                return 0;
            }
            //for default, just check distance
            int d = 0;
            double distSquared = RxVector4.DistanceSquared3(actor.GetPos(), GetPos());
            if (distSquared < radius * radius)
            {
                d = 1;
            }
            return d;
        }

        
        protected virtual void _editorState(string method, double deltaTime)
        {
            switch (method)
            {
                case "enter":
                    PlaySequence(GetIdleSequence(), false, false, false);
                    break;
                case "update":
                    break;
                case "exit":
                    break;
            }
        }

        
        protected virtual void StartKnockBack(string seq)
        {
            // Knockback starts only when the transition table allows a "knockback" transition from
            // the current state. It cancels any attack in progress, and an empty sequence falls
            // back to seqKnockBackLoop.
            string newState = RxTransition.GetTransitionState(m_type, m_stateMachine.CurrentState, "knockback");
            if (newState != null)
            {
                //cancel our attack, if any
                m_attackAnimation = null;
                m_attackTransition = null;

                m_knockActive = true;
                m_knockSequence = (seq == null || seq.Length <= 0) ? "seqKnockBackLoop" : seq;
                m_knockTimeActive = false;
            }
        }

        
        protected virtual void StartStun(string seq)
        {
            // A stun also needs a positive m_knockStun, which becomes the timed knock duration.
            string newState = RxTransition.GetTransitionState(m_type, m_stateMachine.CurrentState, "stun");
            if (newState != null && m_knockStun > 0)
            {
                //cancel our attack, if any
                m_attackAnimation = null;
                m_attackTransition = null;

                m_knockActive = true;
                m_knockSequence = seq;
                m_knockTime = m_knockStun;
                m_knockTimeActive = true;
            }
        }

        
        /// <summary>
        /// Plays react animation based on hit percent
        /// </summary>
        protected virtual void PlayReact(string reactionSequence)
        {
            // NOTE: we don't react if we're attacking, knocking back, or stunned
            if (m_attackAnimation == null && m_knockActive == false && m_knockSequence == null)
            {
                // Spawners whose suppressFlinch value is set to a nonzero number never play hit
                // reactions.
                if (RxMaster.GetSpawnerCSV().GetMappedInt("suppressFlinch", m_spawnerName, 0) == 0)
                {
                    string reactSeq = string.Empty;
                    if (reactionSequence == string.Empty)
                    {
                        double medHitPercent = RxLaunchParameters.GetNumber("mediumHitPercent");
                        double largeHitPercent = RxLaunchParameters.GetNumber("largeHitPercent");

                        if (m_hitPercent >= medHitPercent)
                        {
                            if (m_hitPercent >= largeHitPercent)
                            {
                                reactSeq = "seqReactLarge";
                            }
                            else
                            {
                                reactSeq = "seqReactMedium";
                            }
                        }
                        else
                        {
                            reactSeq = "seqReactSmall";
                        }
                    }
                    else
                    {
                        reactSeq = reactionSequence;
                    }

                    PlaySequence(reactSeq, false, false, false);
                }
            }
        }

        protected virtual bool IsReactPlaying()
        {
            if (m_sequence.currentSequence == "seqReactSmall")
            {
                return true;
            }
            else if (m_sequence.currentSequence == "seqReactMedium")
            {
                return true;
            }
            else if (m_sequence.currentSequence == "seqReactLarge")
            {
                return true;

            }
            return false;
        }


        /// <summary>
        /// Determines if a sequence is playing.
        /// </summary>
        protected virtual bool IsSequencePlaying()
        {
            if (m_sequenceAnimation != null && m_sequence.currentSequence == m_sequenceAnimation)
            {
                return true;
            }
            // The stored sequence name is cleared as soon as a different sequence is current, so
            // later checks stay false until a new sequence is recorded.
            m_sequenceAnimation = null;

            return false;
        }

        
        /// <summary>
        /// check if we're charging a target
        /// at this stage, only used for wizard that have projectiles with vel = 0, poping up at target
        /// we need to accomodate for target motion or else the enemy can kite away on a projectile that hasn't been fired yet
        /// </summary>
        /// <returns></returns>
        protected virtual bool TargetIsChargingAtMe()
        {
            bool retval = false;
            // True only when the target has this actor queued and is in its chargeattack state.
            if (m_target != null && m_target.IsQueued(this))
            {
                if ((m_target.GetStateMachine().CurrentState != null) &&
                    m_target.GetStateMachine().CurrentState.Name == "chargeattack")
                {
                    retval = true;
                }
            }
            return retval;
        }

        /// <summary>
        /// special angle if gun is being shot or if mover is in middle of turn
        /// </summary>
        /// <returns></returns>
        protected virtual double GetAdjustedPathAngle(double deltaTime)
        {
            //if we're center-snapping smoothly, use custom angle
            //originally did this step by step, but you'll never reach target pos completely 
            //so we slowly lerp to the angle, until the offset is really tiny
            if (m_currentOffset.MagnitudeSquared3() > 0.0001 && m_health > 0)
            {
                m_currentAngle = m_rotMover.GetRotation();
                RxVector4 currentPos = RxVector4.PoolAlloc();

                //we need to update the current pos, 
                RxVector4.Add(currentPos, this.m_pathMover.GetPos(), m_currentOffset);
                // The target facing points from the last animation position toward the path
                // position plus the centring offset, so the actor turns toward where it is sliding
                // rather than along the path.
                m_targetAngle = RxPathMover.GetAngle(m_lastAnimationPos, currentPos);
                RxVector4.PoolFree(currentPos);

                //lerp current angle to target angle, 240 degrees per second
                double deltaAngle = m_targetAngle - m_currentAngle;
                // The turn is capped at 240 degrees per second. At 60 frames per second that is 4
                // degrees per frame, so the -20 degree turn above takes five frames.
                double rotationIncrement = 240 * deltaTime;
                if (deltaAngle > 180)
                {
                    deltaAngle -= 360;
                }
                if (deltaAngle < -180)
                {
                    deltaAngle += 360;
                }

                if (m_targetAngle != m_currentAngle)
                {
                    if (deltaAngle > 0)
                    {
                        if (deltaAngle > rotationIncrement)
                        {
                            m_currentAngle += rotationIncrement;
                            // The remainder keeps the angle under 360 after a positive step. A
                            // negative step can leave the value below zero, because the C#
                            // remainder keeps the sign of the left operand.
                            m_currentAngle %= 360;

                        }
                        else
                        {
                            // Once the remaining turn is no more than one step, snap to the target
                            // so the angle does not overshoot and swing back and forth.
                            m_currentAngle = m_targetAngle;
                        }
                    }
                    else if (deltaAngle < -rotationIncrement)
                    {
                        m_currentAngle -= rotationIncrement;
                        m_currentAngle %= 360;
                    }
                    else
                    {
                        m_currentAngle = m_targetAngle;
                    }
                }
                return m_currentAngle;
            }
            else if (m_controller == null)
            {
                return m_pathMover.GetPathAngle();
            }

            double angle = m_pathMover.GetPathAngle();
            double adjustAngle = RxPathMover.GetAngle(m_pathMover.GetPos(), m_controller.m_mousePos3D);
            // The angle between path direction and cursor direction is folded to 0..180, so 10 and
            // 350 count as 20 degrees apart.
            double diff = System.Math.Abs(angle - adjustAngle);
            if (diff > 180)
            {
                diff = 360 - diff;
            }

            //only update my angle if i'm not moving in a straight line to my dest
            if (RxMouse.leftDown == true)
            {
                // Face the cursor only while the left button is held and the path has at most two
                // nodes, and only if the cursor is within the cursorAngleDelta launch parameter of
                // the path direction. Otherwise face along the path.
                if (m_path == null || m_path.length <= 2)
                {
                    //smoothly adjust angle to adjustAngle
                    if (diff < RxLaunchParameters.GetNumber("cursorAngleDelta"))
                    {
                        return (RxPathMover.GetAngle(GetPos(), m_controller.m_mousePos3D));
                    }
                }
            }

            return m_pathMover.GetPathAngle();
        }

        protected virtual void _idleState(string method, double deltaTime)
        {
            switch (method)
            {
                case "enter":
                    PlaySequence(GetIdleSequence(), false, false, false);
                    break;
                case "update":
                    IdleStateUpdate(deltaTime);
                    break;
            }
        }
        #endregion
    }
}
