/*
 * A projectile actor that carries an optional item model along a path supplied by the caller and
 * releases the hits of the ability that fired it. Setup, from a create-actor message or directly,
 * initializes the base actor, places the attach object and item model 50 units up, and creates
 * path and rotation movers; SetOffsetValues then sets the heights and advances the mover to a
 * start distance. A state machine drives the flight: "moving" follows the path and then goes to
 * "delay", "comeback" or "colliding", and "comeback" ends in "hitend". Hits go out through
 * ReleaseHits, which uses the projectile's own queued hit sequence when it has an event ID and the
 * owner's hits otherwise. Update places the models each frame, and after death it waits 3 seconds
 * before queuing removal.
 */
using System;
using System.Linq;
using System.Text;

using _root;
using away3d;
using engine.asset;
using engine.core;
using engine.math;
using game.asset;
using game.core;
using game.graphics;
using game.graphics.away3d;
using game.messages;
using game.messages.simulation;
using game.pathfinding;
using game.scene;

namespace game.actor
{
	public class RxProjectile : RxActor
	{
		//--------------------------------------------------
		// Ctor
		//--------------------------------------------------
		public RxProjectile() : base(RxEntityPhase.ENTITY_PHASE_SCENE, RxEntityType.ENTITY_TYPE_PROJECTILE, null, 0xFFFF, null, -1)
		{
			// Both vectors come from the RxVector4 pool and are returned to it in Delete.
			m_pos = RxVector4.PoolAlloc();
			m_startPos = RxVector4.PoolAlloc();
		}
		
		//--------------------------------------------------
		// Interface for setup
		//--------------------------------------------------
		public virtual void InitializeProjectileFromCreateActorMessage(	View3D view, RxGameCamera gameCamera, 
																				RxSimulation_CreateActorMessage createActor, 
																				string itemName, Vector<int> path, double speed,
																				RxActor target, RxActor owner, string abilityName, string eventUniqueID, RxSequenceEventParams eventParams,
																				string className, int spawnNode)
		{
			InitializeProjectile(view, gameCamera,
													createActor.entityX, createActor.entityY,
													itemName, path, speed,
													target, owner, abilityName, eventUniqueID, eventParams,
													className, spawnNode, createActor.faction);
		}
		
		public virtual void InitializeProjectile(	View3D view, RxGameCamera gameCamera,
																			double x, double y, string itemName, Vector<int> path, double speed,
																			RxActor target, RxActor owner, string abilityName, string eventUniqueID, RxSequenceEventParams eventParams,
																			string className, int spawnNode, int faction)
		{
			InitializeActor(view, gameCamera, 2, faction, x, y, -1, "projectile", 1, 1, spawnNode);
			
			m_owner = owner;
			m_eventUniqueID = eventUniqueID;
			m_eventParams = eventParams;
			m_abilityName = abilityName;
			m_target = target;
			// m_target keeps the actor passed in. m_targetActor starts equal to it, but the delay
			// state replaces it with each next hit actor.
			m_targetActor = m_target;
			m_class = className;
			
			m_character = "projectile";

			// The item model is found through the item CSV's model_base column and the asset
			// lookup. A null item name or a missing asset leaves the projectile with no item
			// model, and every later weapon update is skipped.
			RxModel weaponModel = null;
			if (itemName != null)
			{
				string modelName = RxGlobalAssets.s_itemCSV.GetMappedString("model_base", itemName);
				string modelUrl = RxItemPackageAsset.GetItemModelUrl(modelName);
				RxAssetModel model = RxAssetModel.Lookup(modelUrl);
				if ( model != null ) weaponModel = model.GetInstance();
			}
			
			// Attach Object
			m_attachObject = new RxModel();
			m_scene.AddModel(m_attachObject);
			
			// Item Model
			if (weaponModel != null)
			{
				// Slot 0 holds the item model, and Update and SetOffsetValues read it back from
				// that slot.
				m_itemModels.SetModel(0, weaponModel);
				
				m_scene.AddModel(weaponModel);
				
				weaponModel.addChild(AttachShadow(1));
			}
			
			// m_character was just set to "projectile". The anim suite comes from the character
			// CSV if that name is valid, or becomes CHARACTER_NONE if the name equals that
			// constant.
			if (IsCharacterValid())
			{
				m_animSuite = RxGlobalAssets.s_characterCSV.GetMappedString("animSuite", GetCharacter());
				
			}
			else if(CHARACTER_NONE == GetCharacter())
			{
				m_animSuite = CHARACTER_NONE;
			}
			
			// anim sequence
			m_sequence = new RxSequence(this, null, null, null, null, null);
			m_animSequence = m_sequence;
			m_sequence.SetTrackedObject(m_attachObject);
								
			// Position
			m_pos.x = (float)x;
			// The start point is 50 units up, with the map's y coordinate going into z.
			m_pos.y = 50;
			m_pos.z = (float)y;
			
			if (weaponModel != null)
			{
				weaponModel.x = m_pos.x;
				weaponModel.y = m_pos.y;
				weaponModel.z = m_pos.z;
			}
			
			m_attachObject.x = m_pos.x;
			m_attachObject.y = m_pos.y;
			m_attachObject.z = m_pos.z;
			
			m_path = path;
			m_pathMover = new RxPathMover(path, speed, this);
			
			// The rotation mover starts facing along the path's angle.
			m_rotMover = new RxRotMover(m_pathMover.GetPathAngle(), 1);
			
			// Until this flag is set, Update follows the path; afterwards it pins the models to
			// the target.
			m_collided = false;
		}
		
		override protected void AddStateMachineStates()
		{
			base.AddStateMachineStates();
				
			// Registers the five projectile states on top of the ones the base adds.
			m_stateMachine.AddState("moving", _movingState);
			m_stateMachine.AddState("delay", _delayState);
			m_stateMachine.AddState("comeback", _comebackState);
			m_stateMachine.AddState("colliding", _collidingState);
			m_stateMachine.AddState("hitend", _hitendState);
		}
		
		override protected void SetInitialState()
		{
			base.SetInitialState();
			
			// Every projectile starts in "moving".
			m_stateMachine.ChangeState("moving");
		}
		
		override public RxModel GetTargetObject()
		{
			if ( m_targetActor != null )
			{
				return m_targetActor.GetModel();
			}

			return null;
		}
		
		public virtual void SetRotationValues(double xrot, double yrot, double zrot,
										  double xinc, double yinc, double zinc)
		{
			m_xrot = xrot;
			m_yrot = yrot;
			m_zrot = zrot;
			
			m_xinc = xinc;
			m_yinc = yinc;
			m_zinc = zinc;
		}
		
		public virtual void SetOffsetValues(double height, double impactHeight, double dist)
		{
			m_height = height;
			m_impactHeight = impactHeight;
			
			// dist is a distance along the path, converted to time so the mover can be advanced by
			// it. Example: totalDist 200, speed 100 and dist 50 give ratio 0.25 and a total time
			// of 2, so the mover advances by 0.5. A zero-length path gets Update(0).
			double totalDist = m_pathMover.GetTotalDistance();
			double deltaTime = 0;
			
			if ( totalDist > 0 )
			{
				double ratio = dist / totalDist;
				double totalTime = totalDist / m_pathMover.GetSpeed();
				deltaTime = ratio * totalTime;
			}
			
			m_pathMover.Update(deltaTime);
			
			RxModel weapon = m_itemModels.GetModel(0);
			
			if ( weapon != null )
			{
				weapon.x = m_pathMover.GetPos().x;
				// The item model takes the flight height m_height instead of the path's y.
				weapon.y = m_height;
				weapon.z = m_pathMover.GetPos().z;
			}
			
		}
		
		//--------------------------------------------------
		// Overridable Update callback
		//--------------------------------------------------
		override protected void Update(double deltaTime)
		{
			RxModel weapon = m_itemModels.GetModel(0);
			
			// Once SetDead has run, movement stops. After 3 units of accumulated time the actor
			// marks itself dying and queues removal; the isDying check keeps this from happening
			// twice.
			if ( m_isDead == true )
			{
				m_deadTimer += deltaTime;
				
				if ( m_deadTimer >= 3 )
				{
					if ( isDying() == false )
					{
					    SetDying(true);
						QueueRemove();
					}
				}
				
				return;
			}
					
			m_rotMover.Update(deltaTime);
			
			RxVector4 pos;
			double posy;
			
			// After a collision the models sit on the target's current position at the impact
			// height.
			if (m_collided == true)
			{
				pos = m_target.GetPos();
				posy = m_impactHeight;
				
				if ( weapon != null )
				{
					weapon.x = pos.x;
					weapon.y = posy;
					weapon.z = pos.z;
				}
				
				m_attachObject.x = pos.x;
				m_attachObject.y = posy;
				m_attachObject.z = pos.z;
			}
			else
			{
				string pathType = m_eventParams != null ? m_eventParams.GetString("pathType") : string.Empty;
				// An arc follows a sine curve, and projectileStartAngle, a fraction of π, sets
				// where on the curve travel begins. Example: startAngle 0.25 and m_height 30 give
				// sin ≈ 0.707 and arcHeight ≈ 42.4. The offset is progress·0.75+0.25, so the
				// height starts at 30, peaks at 42.4 when progress is 1/3 (offset 0.5) and reaches
				// 0 at progress 1.
				if (pathType == "arc")
				{
					double startAngle = RxLaunchParameters.GetNumber("projectileStartAngle");
					
					double sinMaxProgress = _root.Math.sin(System.Math.PI * startAngle);
					double arcHeight = m_height / sinMaxProgress;
					double arcProgress = m_pathMover.GetDistanceTravelled();
					
					double arcRange = 1.0 - startAngle;
					double arcProgressOffset = arcProgress * arcRange + startAngle;
					
					posy = arcHeight * _root.Math.sin(System.Math.PI * arcProgressOffset);
					
					// Pitch is zero at the peak and grows with distance from it. Example: offset 1
					// with projectileAngleScale 0.5 gives 0.5·0.5·π = 0.25π.
					double angle_offset = (arcProgressOffset-0.5) * RxLaunchParameters.GetNumber("projectileAngleScale") * System.Math.PI;
					
					double arcRot = (m_rotMover.GetRotation() + 180) * (System.Math.PI/180);  
					if ( weapon != null )
					{
						weapon.rotationX = angle_offset;
						weapon.rotationY = arcRot;
						weapon.rotationZ = 0;
					}
					
					m_attachObject.rotationX = angle_offset;
					m_attachObject.rotationY = arcRot;
					m_attachObject.rotationZ = 0;
		   		}
				else
				{
					// Straight paths fly at m_height. The item model spins by the
					// SetRotationValues increments (in degrees per unit of deltaTime), while the
					// attach object only turns to follow the path.
					posy = m_height;
					
					m_xrot += m_xinc * deltaTime;
					m_yrot += m_yinc * deltaTime;
					m_zrot += m_zinc * deltaTime;
					
					if ( weapon != null )
					{
						weapon.rotationX = m_xrot * (System.Math.PI/180);
						
				   		weapon.rotationY = (m_rotMover.GetRotation() + 180 + m_yrot) * (System.Math.PI/180);
				   		
						weapon.rotationZ = m_zrot * (System.Math.PI/180);
					}       					

					m_attachObject.rotationX = 0;
					m_attachObject.rotationY = (m_rotMover.GetRotation() + 180) * (System.Math.PI/180);
					m_attachObject.rotationZ = 0;
				}
				
				pos = m_pathMover.GetPos();
				
				if ( weapon != null )
				{
					weapon.x = pos.x;
					weapon.y = posy;
					weapon.z = pos.z;
				}
				
				m_attachObject.x = pos.x;
				m_attachObject.y = posy;
				m_attachObject.z = pos.z;
			}
			
			if ( m_shadowplane != null )
			{
				// Example: projectileShadowY 2 and posy 40 give -38. Under a parent placed at
				// posy, the shadow stays at projectileShadowY whatever the flight height.
				double projShadowOffset = RxLaunchParameters.GetNumber("projectileShadowY");
				m_shadowplane.y = projShadowOffset - posy;
			}
			
			base.Update(deltaTime);

			// The sequence is updated after this frame's positions have been set.
			m_sequence.Update(deltaTime);
		}
	
		override protected void PostUpdate(double deltaTime)
		{

		}
	
		override protected void Message(RxMessage message)
		{
					
		}
		
		override protected void Delete()
		{
			base.Delete();

			// Queued attacks are disabled on both the projectile and its owner. The pooled vectors
			// are returned, so m_pos and m_startPos must not be used after this.
			EnableQueueAttacks(false);
			if(m_owner != null)
			{
				m_owner.EnableQueueAttacks(false);
			}
			RxVector4.PoolFree(m_pos);
			RxVector4.PoolFree(m_startPos);
			m_scene.RemoveModel(m_attachObject);
			m_targetActor = null;
		}
		
		override public bool DebugShouldRender()
		{
			return true;
		}
		
		override public RxVector4 DebugGetPos()
		{
			return m_pos;
		}
		
		public virtual string GetEventUniqueID()
		{
			return m_eventUniqueID;
		}
		
		public virtual int GetAbilityId()
		{
			return RxActor.GetAbilityId(m_abilityName);
		}
		
		/// <summary>
		/// With an event ID the projectile plays its own queued hit sequence up to the given travel
		/// time; otherwise the owner releases its hits up to that time. The returned flag says
		/// whether hits went out, and the delay state uses it to step to the next target.
		/// </summary>
		private bool ReleaseHits(double percentTraveled)
		{
			if (m_eventUniqueID != null)
			{
				return PlayQueuedHitTimeSequence(percentTraveled);
			}
			else
			{
				return m_owner.ReleaseHitsAfterTime(percentTraveled);
			}
		}
		
		/// <summary>
		/// Same split as ReleaseHits. Without a queued sequence the result is -1 here, null in
		/// GetNextHitActorAfterTime and 0 in GetRemainingHitsAfterTime.
		/// </summary>
		override public double GetNextHitTimeAfterTime(double time)
		{
			if (m_eventUniqueID != null)
			{
				return m_queuedHitTimeSequence == null ? -1 : m_queuedHitTimeSequence.GetNextHitTimeAfterTime(time);
			}
			else
			{
				return m_owner.GetNextHitTimeAfterTime(time);
			}
		}
		
		override public RxActor GetNextHitActorAfterTime(double time)
		{
			if (m_eventUniqueID != null)
			{
				return m_queuedHitTimeSequence == null ? null : m_queuedHitTimeSequence.GetNextHitActorAfterTime(time);
			}
			else
			{
				return m_owner.GetNextHitActorAfterTime(time);
			}
		}
		
		public virtual int GetRemainingHitsAfterTime(double time)
		{
			if (m_eventUniqueID != null)
			{
				return m_queuedHitTimeSequence == null ? 0 : m_queuedHitTimeSequence.GetRemainingHitsAfterTime(time);
			}
			else
			{
				return m_owner.GetRemainingHits();
			}
		}
		
		// state machine
		private void _movingState(string method, double deltaTime)
		{
			string pathType = m_eventParams != null ? m_eventParams.GetString("pathType") : string.Empty;
			
			switch (method)
			{
				case "enter":
				{
					if(m_eventParams != null)
					{
						string onSpawnSeq = m_eventParams.GetString("onSpawnSequence");
						if(onSpawnSeq != string.Empty)
						{
							PlayAbilitySequence(onSpawnSeq, this, this, m_abilityName, m_eventUniqueID);
						}
					}
					// m_delay holds the full flight time, distance over speed, which step paths
					// count down.
					m_delay = m_pathMover.GetTotalDistance() / m_pathMover.GetSpeed();
				} break;
				case "update":
				{
					double dt = deltaTime;
					double distTraveled = m_pathMover.GetDistanceTravelled();
					// Past slowDownStart of travel, dt is reduced by ratio·speedUpAmount. Example:
					// slowDownStart 0.5, speedUpAmount 1 and 0.75 travelled give ratio 0.5, which
					// halves dt. Without event params slowDownStart is 0 and the change is
					// skipped; with params but no value it defaults to 1.
					double slowDownStart = m_eventParams != null ? m_eventParams.GetNumber("slowDownStart", 1) : 0;
					double speedUpAmount = m_eventParams != null ? m_eventParams.GetNumber("speedUpAmount", 0) : 0;
					
					// speedup
					if(slowDownStart > 0 && distTraveled > slowDownStart)
					{
						double ratio = (distTraveled-slowDownStart)/slowDownStart;
						dt -= (dt*(ratio*speedUpAmount));
					}
					
					// A step projectile stays still until its flight time has run down, then
					// covers the whole path in one update.
					if(pathType == "step")
					{
						m_delay -= dt;
						if(m_delay <= 0)
						{
							m_pathMover.Update(m_pathMover.GetTotalDistance()/m_pathMover.GetSpeed());
						}
					}
					else
					{
						m_pathMover.Update(dt);
						// Path progress from 0 to 1 maps to hit times 0 to 0.5, using the progress
						// from before this frame's move. The 0.5 to 1 range belongs to the delay
						// state.
						ReleaseHits(distTraveled * 0.5);
					}
					
					if (m_pathMover.AtPathEnd() == 1)
					{
						double impactDelay = m_eventParams != null ? m_eventParams.GetNumber("impactDelay", 0) : 0;
						if(impactDelay > 0)
						{
							m_stateMachine.ChangeState("delay");
						}
						else
						{
							ReleaseHits(1);
							if(pathType == "boomerang")
							{
								m_stateMachine.ChangeState("comeback");
							}
							else
							{
								m_stateMachine.ChangeState("colliding");
							}
						}
					}
				} break;
				case "exit":
				{
					// Leaving "moving" always releases hits up to time 0.5, the point where the
					// delay state begins.
					ReleaseHits(0.5);
				} break;
			}
		}
		
		private void _delayState(string method, double deltaTime)
		{
			// These checks only log; the state continues either way.
			if(m_owner == null)
			{
				RxLog.Error("Projectile owner not found");
			}
			if(m_pathMover == null)
			{
				RxLog.Error("Projectile pathmover not found");
			}
			if(m_rotMover == null)
			{
				RxLog.Error("Projectile rotmover not found");
			}
			if(m_sequence == null)
			{
				RxLog.Error("Projectile sequence not found");
			}
			if(m_startPos == null)
			{
				RxLog.Error("Projectile startpos not found");
			}
			string pathType = m_eventParams != null ? m_eventParams.GetString("pathType") : string.Empty;
			
			switch (method)
			{
				case "enter":
				{
					m_delay = 0;
					double impactDelay = m_eventParams != null ? m_eventParams.GetNumber("impactDelay", 0) : 0;
					// The delay scales with the hits still due after time 0.5. Example:
					// impactDelay 0.2 with 3 remaining hits gives 0.6. With no remaining hits the
					// total is 0, and the first update leaves the state before any division.
					m_delayTotal = impactDelay * GetRemainingHitsAfterTime(0.5);
					m_targetMoveTime = 0.5;
					m_targetMoveTimeStart = 0.5;
					// Time from 0.5 to 1 is split into segments between hits. The first segment
					// runs from 0.5 to the next hit time, and its hit actor becomes the current
					// target.
					m_targetMoveTimeEnd = GetNextHitTimeAfterTime(0.5);
					m_targetActor = GetNextHitActorAfterTime(0.5);
					m_startPos.Copy(GetPos());
					PushEvent("impact");
				} break;
				case "update":
				{
					if (m_delay >= m_delayTotal)
					{
						if (pathType == "boomerang")
						{
							m_stateMachine.ChangeState("comeback");
						}
						else
						{
							m_stateMachine.ChangeState("colliding");
						}
					}
					else
					{
						// Maps elapsed delay onto hit time 0.5 to 1. Example: m_delay 0.3 of 0.6
						// gives 0.75. It is read before m_delay grows, so it trails by one frame.
						double distTraveled = m_delay/m_delayTotal*0.5+0.5;
						
						m_delay += deltaTime;
						m_targetMoveTime += deltaTime;
						
						// Release hits
						if(ReleaseHits(distTraveled) == true)
						{
							// Each release moves to the next segment: the new segment starts where
							// the old one ended, the projectile snaps to the target it reached,
							// and the next hit actor becomes the target.
							m_targetMoveTimeStart = m_targetMoveTimeEnd;
							m_targetMoveTimeEnd = GetNextHitTimeAfterTime(m_targetMoveTimeEnd);
							if(m_targetActor != null)
							{
								m_startPos.Copy(m_targetActor.GetPos());
							}
							
							m_pathMover.SetPos(m_startPos);
							m_targetActor = GetNextHitActorAfterTime(m_targetMoveTimeEnd);
							PushEvent("impact");
						}
						
						if(pathType != "step" && m_targetActor != null)
						{
							// Between hits the projectile is interpolated from m_startPos toward
							// the moving target. Example: a segment from 0.5 to 0.9 at time 0.7
							// gives ratio 0.5, halfway. Step paths skip this and stay where they
							// snapped.
							double timeRange = m_targetMoveTimeEnd - m_targetMoveTimeStart;
							double targetMoveRatio = (distTraveled-m_targetMoveTimeStart)/timeRange;
							RxVector4 diff = RxVector4.PoolAlloc();
							RxVector4.Sub(diff, m_targetActor.GetPos(), m_startPos);
							RxVector4.MulScalar(diff, diff, targetMoveRatio);
							RxVector4.Add(diff, diff, m_startPos);
							m_pathMover.SetPos(diff);
							RxVector4.PoolFree(diff);
						}
						
						if ( m_targetActor != null )
						{
							// The projectile faces from the segment start toward the current
							// target.
							m_rotMover.SetCurrentRotation(RxPathMover.GetAngle(m_startPos, m_targetActor.GetPos()));
						}
					}
				} break;
				case "exit":
				{
					ReleaseHits(1.0);
				} break;
			}
			
		}
		
		private void _comebackState(string method, double deltaTime)
		{
			switch (method)
			{
				case "enter":
				{
					// The path is reversed in place, so m_path now leads back toward the start;
					// Update(0) runs the mover once on the new path without advancing time.
					m_path.reverse();
					m_pathMover.NewPath(m_path);
					
					m_pathMover.Update(0);
					
					PushEvent("comeBack");
				} break;
				
				case "update":
				{
					double dt = deltaTime;
					// Progress is flipped, so the speed change counts from the far end. Unlike in
					// "moving", slowDownStart defaults to 0 here, so with no value set dt is not
					// changed.
					double distTraveled = 1-m_pathMover.GetDistanceTravelled();
					double slowDownStart = m_eventParams != null ? m_eventParams.GetNumber("slowDownStart", 0) : 0;
					double speedUpAmount = m_eventParams != null ? m_eventParams.GetNumber("speedUpAmount", 0) : 0;
					
					// speedup
					if(slowDownStart > 0 && distTraveled > slowDownStart)
					{
						double ratio = (distTraveled-slowDownStart)/slowDownStart;
						dt -= (dt*(ratio*speedUpAmount));
					}
					
					// Release hits
					if (m_eventUniqueID != null) ReleaseHits(1);
					
					// Advance projectile
					m_pathMover.Update(dt);
					
					// Check end condition
					if (m_pathMover.AtPathEnd() == 1)
					{
						m_stateMachine.ChangeState("hitend");
					}
				} break;
				
				case "exit":
				{

				} break;
			}			
		}
		
		/// <summary>
		/// Sets the collided flag so Update pins the models to the target, plays the ability's
		/// onDeathSequence if one is named, and calls SetDead once the sequence stops running.
		/// </summary>
		private void _collidingState(string method, double deltaTime)
		{
			switch (method)
			{
				case "enter":
				{
					m_collided = true;
					if(m_eventParams != null)
					{
						string deathSeq = m_eventParams.GetString("onDeathSequence");
						if(deathSeq != string.Empty)
						{
							PlayAbilitySequence(deathSeq, this, this, m_abilityName, m_eventUniqueID);
						}
					}
				} break;
				
				case "update":
				{
					if(m_sequence.IsRunning() == false)
					{
						SetDead();
					}
				} break;
				
				case "exit":
				{

				} break;
			}
		}
		
		/// <summary>
		/// Behaves like the colliding state; it is entered only from "comeback".
		/// </summary>
		private void _hitendState(string method, double deltaTime)
		{
			switch (method)
			{
				case "enter":
				{
					m_collided = true;
					if(m_eventParams != null)
					{
						string deathSeq = m_eventParams.GetString("onDeathSequence");
						if(deathSeq != string.Empty)
						{
							PlayAbilitySequence(deathSeq, this, this, m_abilityName, m_eventUniqueID);
						}
					}
				} break;
				
				case "update":
				{
					if(m_sequence.IsRunning() == false)
					{
						SetDead();
					}
				} break;
				
				case "exit":
				{

				} break;
			}			
		}
		
		//--------------------------------------------------
		private void SetDead()
		{
			m_isDead = true;

			if(GetModel() != null && GetModel().mesh != null)
			{
				GetModel().mesh.visible = false;	
			}
			

    		if( m_eventParams == null || m_queuedHitTimeSequence != null)
    		{
    			SetDying(true);
    			QueueRemove();
    		}
		}
	
		override public void AddQueuedHitTimeSequence(RxQueuedSequence qs)
		{
			// A sequence that arrives after death releases all its hits at once and reruns
			// SetDead, which can now queue removal if the base call stored
			// m_queuedHitTimeSequence.
			base.AddQueuedHitTimeSequence(qs);
			
			if (m_isDead)
			{
				ReleaseHits(1);
				SetDead();
			}
		}
		
		//--------------------------------------------------
		// Member Variables
		//--------------------------------------------------
		private string m_abilityName;
		private RxVector4 m_pos;
		private RxVector4 m_startPos;
		private bool m_over;
		private bool m_collided;
		/// <summary>
		/// Reused: the remaining flight time for step paths in "moving", and the elapsed time in
		/// "delay".
		/// </summary>
		private double m_delay;
		private double m_delayTotal;
		private double m_targetMoveTime;
		private double m_targetMoveTimeStart;
		/// <summary>
		/// Start and end hit times of the current delay segment, on the 0.5 to 1 scale.
		/// </summary>
		private double m_targetMoveTimeEnd;
		private RxActor m_targetActor;
		
		/// <summary>
		/// In degrees; set by SetRotationValues and increased on every straight-path frame.
		/// </summary>
		private double m_xrot = double.NaN;
		private double m_yrot = double.NaN;
		private double m_zrot = double.NaN;
		
		private double m_xinc = double.NaN;
		private double m_yinc = double.NaN;
		private double m_zinc = double.NaN;
		
		/// <summary>
		/// Set by SetOffsetValues: the flight height and the height at impact.
		/// </summary>
		private double m_height = double.NaN;
		private double m_impactHeight = double.NaN;
		private RxModel m_attachObject;

		private string m_eventUniqueID;
		private RxSequenceEventParams m_eventParams;
		
		private bool m_isDead;
		private double m_deadTimer;
	}
}
