/*
 * Keeps a static registry of screen-pickable bounds, one per constructed instance, and once per
 * frame turns the mouse position into a selected actor or extra object. Update casts a ray and
 * projects each registered bound to a screen rectangle. It picks a winner either by
 * ray-versus-model hits or by rectangle containment weighted by click priority and distance. The
 * winner feeds shared static state (targeted, last-targeted, hover and locked actors) plus a lock
 * state that switches the controller's navigation mode. The constructor adds instances to the list
 * and only Remove takes them out; retarget coordinates stand in for the mouse until an Update
 * reaches its end and clears the flag.
 */
using System.Linq;
using PlayScript.DynamicRuntime;
using PlayScript;
using PlayScript.Expando;


using away3d;

using away3d.containers;
using game.scene;
using game.core;
using engine.core;
using _root;
using game.graphics;
using game.graphics.vfx;
using engine.math;
using engine.graphics.camera;
using engine.graphics;
using game.ui.core;



using flash.display;
using flash.text;

namespace game.actor
{
	/// <summary>
	/// Each instance holds a world-space box (base point, height and width) tied to an actor, an
	/// extra object, or both; all selection logic is static and walks s_boundList.
	/// </summary>
	public class RxBound : Object
	{
		public static object extra { get { return s_extra; } }

		public const uint STATE_LOCK_NONE = 0;
		public const uint STATE_LOCK_MOVE = 1;
		public const uint STATE_LOCK_ATTACK = 2;
		
		/// <summary>
		/// Clears selection and lock state only; registered bounds, the controller, the disable
		/// flag and the retarget coordinates are kept.
		/// </summary>
		public static void Reset()
		{
			s_targetedActor = null;
			s_lastTargetedActor = null;
			s_lockedTarget = null;
			s_extra = null;
			s_state = STATE_LOCK_NONE;
			
			s_hoverActor = null;
		}
		
		public static void DisableSelection(bool disableSelection)
		{
			s_disableSelection = disableSelection;
		}
		
		public static bool IsSelectionDisabled()
		{
			return s_disableSelection;
		}
		
		/// <summary>
		/// The bound vector is (width, height, -width), so its radius is sqrt(2w²+h²); for example
		/// width 1 and height 2 give about 2.449. The stored y is lowered by offset, and
		/// UpdatePosition keeps applying the same offset, so m_pos is the base point of the box.
		/// </summary>
		public RxBound(double width, double height, double offset, double scale, RxVector4 pos, double depthBias, RxActor actor, object extra = null)
		{
			m_bound = new RxVector4(width, height, -width, 0.0f);
			m_boundRadius = m_bound.Magnitude3();
			
			m_pos = new RxVector4(pos.x, pos.y, pos.z, 1.0f);
			
			m_offset = offset;
			m_scale = scale;
			
			m_pos.y = (float)((double)m_pos.y - offset);
			m_depthBias = depthBias;

			m_actor = actor;
			m_extra = extra;
			m_enabled = true;
			
			s_boundList.push(this);
		}

		public virtual double GetRadius()
		{
			return m_boundRadius;
		}

		/// <summary>
		/// Returns a new vector, so callers can change it without moving the bound.
		/// </summary>
		public virtual RxVector4 GetTopCenter ()
		{
			RxVector4 topCenter;
			
			topCenter = new RxVector4(0.0f, 0.0f, 0.0f, 0.0f);
			topCenter.Copy(m_pos);
			topCenter.y += m_bound.y;
			
			return topCenter;
		}
		
		public virtual void UpdatePosition(RxVector4 pos)
		{
			m_pos.x = pos.x;
			m_pos.y = (float)((double)pos.y - m_offset);
			m_pos.z = pos.z;
		}

		/// <summary>
		/// Drops the shared target or extra if they belong to this bound, then finds this instance
		/// by linear search and removes it.
		/// </summary>
		public virtual void Remove()
		{
			if(m_debugSprite != null)
			{
				m_debugParent.removeChild(m_debugSprite);
				m_debugSprite = null;
			}
			
			if(m_debugStats != null)
			{
				m_debugParent.removeChild(m_debugStats);
				m_debugStats = null;
			}
			
			if(s_targetedActor == m_actor)
			{
				SetTargetedActor(null);
			}
			
			if(s_extra == m_extra)
			{
				s_extra = null;
			}
			
			for(int n = 0; n < (double)s_boundList.length; ++n)
			{
				if((Object)s_boundList[n] == (Object)this)
				{
					int l = (int)((double)s_boundList.length - 1);
					
					if(n != l)
					{
						// Moves the last entry into the freed slot before shortening, so list
						// order is not kept; removing B from [A,B,C] gives [A,C].
						s_boundList[n] = s_boundList[l];
					}
					
					Array a = s_boundList; a.length = PSUInt.cast(a.length - 1);						
					break;
				}
			}
		}
		
		public virtual void Enable(bool enabled)
		{
			m_enabled = enabled;
		}
		
		public virtual bool IsEnabled()
		{
			return m_enabled;
		}
		
		public virtual object GetExtraData()
		{
			return m_extra;
		}
		
		public virtual void SetDepthBias(double bias)
		{
			m_depthBias = bias;
		}
		
		public virtual double GetDepthBias()
		{
			return m_depthBias;
		}

		/// <summary>
		/// Runs once per frame with the 3D view and the 2D overlay sprite. Selection updates only
		/// when the game world owns the mouse and the camera is not being dragged.
		/// </summary>
		public static void Update(View3D view, Sprite sprite)
		{
			bool updateSelection = false;
			
			if(RxMouse.GameWorldHasMouseFocus() && RxGameCamera.instance.IsDragging() == false)
			{
				// While an attack lock has a target and either button is held, the current target
				// is frozen.
				if(s_state != STATE_LOCK_ATTACK || s_targetedActor == null || (RxMouse.leftDown == false && RxMouse.rightDown == false))
				{
					updateSelection = true;				
				}
			}
			
			int showBounds = RxLaunchParameters.GetInt("showBounds");
			int showStats = RxLaunchParameters.GetInt("showStats");
			int showVFX = RxLaunchParameters.GetInt("showVFX");
			int showSequences = RxLaunchParameters.GetInt("showSequences");
			int showCounters = RxLaunchParameters.GetInt("showCounters");
			string spawnerFilter = RxLaunchParameters.GetString("spawnerFilter");

			double mouseX = RxMouse.x;
			double mouseY = RxMouse.y;
			
			// Retarget coordinates replace the mouse only when there was no left click this frame,
			// so a real click takes precedence.
			bool retargetting = s_retargetCoordinatesSetThisFrame && RxMouse.leftClicked == false;
			if(retargetting)
			{
				mouseX = s_retargetCoordinates.x;
				mouseY = s_retargetCoordinates.y;
			}			
			
			RxVector4 tmpVec = RxVector4.PoolAlloc();
			RxVector4 tmpVec2 = RxVector4.PoolAlloc();

			RxCamera3D camera = view.camera;
			
			RxVector4 cameraPosition = camera.GetPosition();
			RxVector4 cameraDirection = camera.GetZAxis();

			RxVector4 tmpFrustumNear = RxVector4.PoolAlloc();
			RxVector4 tmpFrustumFar = RxVector4.PoolAlloc();
			RxVector4 tmpUnprojectedNear = RxVector4.PoolAlloc();
			RxVector4 tmpUnprojectedFar = RxVector4.PoolAlloc();
			RxVector4 tmpUnprojectedRayDir = RxVector4.PoolAlloc();

			// Maps pixels to the -1..1 range; for example mouseX 600 in an 800-wide view gives
			// 0.5. The near and far points differ only in z, which is 0 for near and 1 for far.
			tmpFrustumNear.x = (float)(((double)mouseX * 2.0 / (double)view.width) - 1.0);
			tmpFrustumNear.y = (float)(((double)mouseY * 2.0 / (double)view.height) - 1.0);
			tmpFrustumNear.z = 0.0f;
			tmpFrustumNear.w = 1.0f;

			tmpFrustumFar.x = tmpFrustumNear.x;
			tmpFrustumFar.y = tmpFrustumNear.y;
			tmpFrustumFar.z = 1.0f;
			tmpFrustumFar.w = 1.0f;

			camera.TransformFrustumToWorld(tmpFrustumNear, tmpUnprojectedNear);
			camera.TransformFrustumToWorld(tmpFrustumFar, tmpUnprojectedFar);
			// The factor -near.y / dir.y is the step along the camera direction that brings the
			// near point's y to zero. The ray built below therefore aims at the y = 0 point under
			// the cursor.
			RxVector4.MulScalarAdd(tmpUnprojectedFar, cameraDirection, (double)(-tmpUnprojectedNear.y / (double)cameraDirection.y), tmpUnprojectedNear);
			
			RxVector4.Sub(tmpUnprojectedRayDir, tmpUnprojectedFar, cameraPosition);
			RxVector4.Normalize3(tmpUnprojectedRayDir, tmpUnprojectedRayDir);

			RxActor targetedActor = null;
			
			double lowestBBoxPosDistanceSq = double.MaxValue;
			int lowestClickPriority = 0;
			
			object newExtra = null;
			double extraDistanceSq = double.NaN;

			double lowestGeomDist = double.MaxValue;
			
			double selectionScale = RxLaunchParameters.GetNumber("selectionScale");

			bool useAccurateBounds = RxLaunchParameters.GetBoolean("useAccurateBounds");
			
			// An autoplaying or stunned local hero ends Update here, before any bound is examined,
			// so targeting, lock state and the retarget flag stay as they were.
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if(hero != null)
			{
				if(((hero.GetController() != null && hero.GetController().GetIsAutoplaying()) || hero.IsStunned()))
				{
					return;
				}
			}
			
			if(RxMaster.GetSceneAsset() != null)
			{
				Vector<RxVFXChainInstance> vfxChainInstances = RxMaster.GetSceneAsset().GetVFXChainInstances();
				
				foreach(RxVFXChainInstance instance in vfxChainInstances)
				{
					if(showVFX == 1)
					{
						instance.UpdateDebugText(sprite, camera, view, tmpVec, tmpVec2);
					}
					else
					{
						instance.DisableDebugText();
					}
				}
			}
			
			for(int n = 0; n < (double)s_boundList.length; ++n)
			{
				RxBound bound = (RxBound)(s_boundList[n]);
				
				RxActor actor = bound.m_actor;
				
				bool skip = false;
				
				if(actor == null || actor.IsAsleep() || actor.isVisible() == false)
				{
					skip = true;
				}

				// Projects the base point and the top corner (base plus bound vector). The
				// rectangle is centred horizontally on the base projection, with its half-width
				// taken from the horizontal gap; base x 400 and corner x 440 give x 380..420.
				// Vertically it runs between the two projected y values.
				camera.TransformToViewport(tmpVec, bound.m_pos, 0.0f, 0.0f, view.width, view.height);
				RxVector4.Add(tmpVec2, bound.m_pos, bound.m_bound);
				camera.TransformToViewport(tmpVec2, tmpVec2, 0.0f, 0.0f, view.width, view.height);
					
				double midWidth = (tmpVec2.x - tmpVec.x) / 2.0;
					
				double posX0 = tmpVec.x - midWidth;
				double posX1 = tmpVec.x + midWidth;
				double posY0 = tmpVec2.y;
				double posY1 = tmpVec.y;
				

				// Labels appear when any stats, VFX, sequence or counter flag or the UI actor-info
				// option is on. When spawnerFilter is set, only actors from that spawner get them.
				// This runs before the skip test, so sleeping, hidden or disabled actors are still
				// labelled.
				if((spawnerFilter == null || (actor != null && spawnerFilter == actor.GetSpawnerName())) && (showStats == 1 || showVFX == 1 || showSequences == 1 || showCounters == 1 || RxUI.GetDisplayActorInfo()))
				{
					if(bound.m_debugStats == null)
					{
						bound.m_debugParent = sprite;
						bound.m_debugStats = new TextField();
						bound.m_debugStats.textColor = 0xffff00;
						bound.m_debugStats.scaleX = 1.0;
						bound.m_debugStats.scaleY = 1.0;
						bound.m_debugStats.background = true;
						bound.m_debugStats.backgroundColor = 0x000000;
						bound.m_debugStats.alpha = 0.75;
						bound.m_debugStats.autoSize = TextFieldAutoSize.LEFT;
						sprite.addChild(bound.m_debugStats);
					}
					
					bound.m_debugStats.mouseEnabled = false;
	
					bound.m_debugStats.x = (posX0 + posX1) / 2 - 50;
					bound.m_debugStats.y = posY1;

					// VFX text takes precedence, then sequences, then counters, then the general
					// debug text.
					if(actor != null)
					{
						if(showVFX == 1)
						{
							bound.m_debugStats.text = actor.GetVFXDebugText();
						}
						else if(showSequences == 1)
						{
							bound.m_debugStats.text = actor.GetSequenceDebugText();
						}
						else if(showCounters == 1)
						{
							bound.m_debugStats.text = actor.GetCounterDebugText();
						}
						else
						{
							bound.m_debugStats.text = actor.GetDebugText();
						}
					}
					else
					{
						bound.m_debugStats.text = string.Empty;
					}
					
					bound.m_debugStats.visible = true;
				}
				else
				{
					if(bound.m_debugStats != null)
					{
						bound.m_debugStats.visible = false;
					}
				}
				

				if(skip || bound.m_enabled == false)
				{
					skip = true;
				}
				
				
				if(actor != null)
				{
					// Screen bounds are stored on every actor, skipped ones included.
					actor.Set2DBounds((int)posX0, (int)posY0, (int)(posX1 - posX0), (int)(posY1 - posY0));
				}
				
				// Skipped bounds stop here unless they have no actor but carry extra data; those
				// actor-less bounds go on to the extra hit test below.
				if(skip && (actor != null || bound.m_extra == null))
				{
					continue;
				}
				
				// Retargeting widens every rectangle by 125 pixels on each side.
				if(retargetting)
				{
					posX0 -= 125;
					posX1 += 125;
					posY0 -= 125;
					posY1 += 125;
				}				

				if(showBounds == 1 || RxUI.GetDisplayActorBounds())
				{
					double width = posX1 - posX0;
					double height = posY1 - posY0;
					
					// The sprite is filled once at its first size; later frames only move and
					// resize it through x, y, width and height.
					if(bound.m_debugSprite == null)
					{
						bound.m_debugParent = sprite;
						bound.m_debugSprite = new Sprite();
						bound.m_debugSprite.graphics.beginFill(0x00ff00, 1.0);
						bound.m_debugSprite.graphics.drawRect(0.0, 0.0, width, height);
						bound.m_debugSprite.alpha = 0.3;
						bound.m_debugSprite.graphics.endFill();
						sprite.addChild(bound.m_debugSprite);
					}
					
					bound.m_debugSprite.mouseEnabled = false;

					bound.m_debugSprite.x = posX0;
					bound.m_debugSprite.y = posY0;
					bound.m_debugSprite.width = width;
					bound.m_debugSprite.height = height;
				}
				else
				{
					if(bound.m_debugSprite != null)
					{
						sprite.removeChild(bound.m_debugSprite);
						bound.m_debugSprite = null;
					}
				}
				
				// Overlays are drawn for every bound, but actor and extra hit tests are skipped
				// when selection is frozen this frame.
				if(updateSelection == false)
				{
					continue;
				}
					
				if(actor != null)
				{
					// The ray origin is the camera position pushed along the view direction by
					// this bound's depth bias. tmpVec2 is reused because the projected corner is
					// no longer needed.
					tmpVec2.x = (float)((double)cameraPosition.x + bound.m_depthBias * cameraDirection.x);
					tmpVec2.y = (float)((double)cameraPosition.y + bound.m_depthBias * cameraDirection.y);
					tmpVec2.z = (float)((double)cameraPosition.z + bound.m_depthBias * cameraDirection.z);
					
					double scale = bound.m_scale * selectionScale;

					RxModel model = actor.GetModel();
					if(useAccurateBounds && model != null)
					{						
						// After a hit, the w of the first vector is read as the hit value compared
						// against lowestGeomDist, and the smaller value wins.
						if(model.RayIntersectsModel(tmpUnprojectedFar, tmpVec2, tmpUnprojectedRayDir, scale))
						{
							double tmpGeom = tmpUnprojectedFar.w;
							
							// With an existing candidate, both models are re-tested against their
							// sub-geometries. An actor whose sub-geometry is hit beats one that is
							// not hit; if both or neither are hit, the smaller hit value wins. A
							// current candidate without a model counts as a sub-geometry hit.
							if(targetedActor != null)
							{
								bool hitGeomOurActor = model.RayIntersectsModelSubGeoms(tmpUnprojectedFar, tmpVec2, tmpUnprojectedRayDir, 1.0); // bias set to avoid tiny offsets (like from the handle) being problematic.
								model = targetedActor.GetModel();
								bool hitGeomTargetedActor = (model != null) ? model.RayIntersectsModelSubGeoms(tmpUnprojectedFar, tmpVec2, tmpUnprojectedRayDir, 1.0) : true;
								
								if(hitGeomOurActor == true && hitGeomTargetedActor == false)
								{
									targetedActor = actor;
									lowestGeomDist = tmpGeom;
								}
								else if(hitGeomOurActor == false && hitGeomTargetedActor == true)
								{
									// keep the current target
								}
								else if(tmpGeom < lowestGeomDist)
								{
									targetedActor = actor;
									lowestGeomDist = tmpGeom;
								}
							}
							else
							{
								targetedActor = actor;
								lowestGeomDist = tmpGeom;
							}
						}
					}
					else if(mouseX >= posX0 && mouseX <= posX1 && mouseY  >= posY0 && mouseY <= posY1)
					{
						// biased towards bottom of actor (i.e. feet)
						double dx = (posX1 + posX0) / 2 - mouseX;
						// The reference point sits a quarter of the rectangle's height from posY0.
						// For example, posY0 100, posY1 200 and the cursor at centre x with y 130
						// give dy -5 and dist 25.
						double dy = (posY1 - posY0) * 0.25 + posY0 - mouseY;
						double dist = dx * dx + dy * dy;

						int mouseClickPriority = actor.GetClickPriority();
						
						bool ignore = false;
						
						// While retargeting, heroes are never picked through the rectangle test.
						if(actor.GetActorType() == ActorType.HERO && retargetting)
						{
							ignore = true;
						}
						
						if(ignore == false)
						{
							// A higher click priority wins outright, a smaller squared distance
							// breaks ties, and the first candidate is always accepted. For
							// example, priority 1 at distance 900 beats priority 0 at distance 4.
							if(targetedActor == null || ((dist < lowestBBoxPosDistanceSq && mouseClickPriority == lowestClickPriority) || mouseClickPriority > lowestClickPriority))
							{
								targetedActor = actor;
								lowestBBoxPosDistanceSq = dist;
								lowestClickPriority = mouseClickPriority;
							}
						}
					}
				}

				// Extra objects use the same rectangle and distance rule without priority, and are
				// tracked apart from the actor winner, so one frame can choose both.
				if(bound.m_extra != null && mouseX >= posX0 && mouseX <= posX1 && mouseY  >= posY0 && mouseY <= posY1)
				{
					// biased towards bottom of actor (i.e. feet)
					double dx = (posX1 + posX0) / 2 - mouseX;
					double dy = (posY1 - posY0) * 0.25 + posY0 - mouseY;
					double dist = dx * dx + dy * dy;
					
					if(newExtra == null || dist < extraDistanceSq)
					{
						newExtra = bound.m_extra;
						extraDistanceSq = dist;
					}
				}
			}
			
			
			
			// When the hero controller's auto-attack option is on, a chosen target is committed
			// only on a left click or during retargeting.
			bool allowTargetAutomatically = hero != null && (hero.GetController() != null && hero.GetController().GetAutoAttackOption() == true);
			bool allowTargetAutomaticallyOrRetargetting = true;
			
			if(allowTargetAutomatically == true)
			{
				allowTargetAutomaticallyOrRetargetting = RxMouse.leftClicked ? true : retargetting;
			}
				
			// In this mode, on non-mobile targets, the rectangle or ray winner becomes the hover
			// actor and is sent to the UI every frame without a click. Its targeted flag is
			// withheld while selection is disabled.
			if(allowTargetAutomatically == true && RxTarget.IsMobile() == false)
			{
				RxUI.SetHeroTarget(targetedActor);
				if(s_hoverActor != null)
				{
					s_hoverActor.SetIsTargeted(false);
				}
				
				s_hoverActor = targetedActor;
				
				if(s_hoverActor != null && !s_disableSelection)
				{
					s_hoverActor.SetIsTargeted(true);
				}
			}
			
			if(allowTargetAutomatically == true)
			{	
				// The squared radius is cached for FindNextTarget. Until this first runs it is
				// NaN, and since every comparison with NaN is false, FindNextTarget rejects all
				// candidates.
				double autoAttackSelectionRadius = RxLaunchParameters.GetNumber("autoAttackRadius");
				s_autoTargetRadiusSqr = autoAttackSelectionRadius * autoAttackSelectionRadius;
			}
			
			if(updateSelection == true)
			{
				if(allowTargetAutomaticallyOrRetargetting == true)
				{
					// While a spotlight is visible, only an actor for which IsActorEventResponder
					// is true may become the target; otherwise target, extra, lock and hover are
					// all cleared.
					if(!RxUI.IsSpotlightVisible() || RxUI.IsActorEventResponder(targetedActor) == true)
					{
						SetTargetedActor(targetedActor);
						s_extra = newExtra;
					}
					else
					{
						SetTargetedActor(null);
						targetedActor = null;
						s_extra = null;
						s_lockedTarget = null;
						s_hoverActor = null;
					}
				}
			}
			
			// Disabling selection or a right click drops the target and lock but still records the
			// extra found under the cursor.
			if(s_disableSelection == true || RxMouse.rightClicked)
			{
				SetTargetedActor(null);
				s_extra = newExtra;
				s_lockedTarget = null;
			}
			
		#region locking
			
			// Lock handling runs while the world has mouse focus or a lock is held, so a lock
			// survives the cursor leaving the world.
			if(RxMouse.GameWorldHasMouseFocus() == true || s_lockedTarget != null)
			{
				if(RxMouse.leftClicked)
				{
					s_skipMove = false;
					
					if(s_targetedActor != null)
					{
						uint entityType = (uint)s_targetedActor.GetEntityType();
						
						// A left click on an opponent starts an attack lock. A click on an item
						// sets s_skipMove, so holding the button does not start a move lock.
						if(hero != null && hero.IsOpponent(s_targetedActor) == true)
						{
							s_lockedTarget = s_targetedActor;
						}
						else if(entityType == EntityType.ITEM)
						{
							s_skipMove = true;
						}
					}
				}
				else if(RxMouse.leftDown == false || (s_lockedTarget != null && s_lockedTarget.isDying() == true))
				{
					// The lock ends when the button is up or the locked actor starts dying.
					s_lockedTarget = null;
				}
	
				// With the button held, an attack lock outranks a move lock. If nothing is locked
				// and s_skipMove is set, the state is left unchanged.
				if(RxMouse.leftDown == true)
				{
					if(s_lockedTarget != null)
					{
						SetState(STATE_LOCK_ATTACK);
					}
					else if(s_lockedTarget == null && !s_skipMove)
					{
						SetState(STATE_LOCK_MOVE);
					}
				}
				else
				{
					SetState(STATE_LOCK_NONE);
				}
			}
			else
			{
				// Without focus or lock, the target is cleared only when committing is allowed
				// this frame; the lock state always returns to none.
				if(allowTargetAutomaticallyOrRetargetting == true)
				{
					SetTargetedActor(null);
					s_lockedTarget = null;
				}
				
				SetState(STATE_LOCK_NONE);
			}
			
		#endregion
			

			// Returns every pooled vector allocated above.
			RxVector4.PoolFree(tmpUnprojectedRayDir);
			tmpUnprojectedRayDir = null;
			RxVector4.PoolFree(tmpUnprojectedFar);
			tmpUnprojectedFar = null;			
			RxVector4.PoolFree(tmpUnprojectedNear);
			tmpUnprojectedNear = null;
			RxVector4.PoolFree(tmpFrustumFar);
			tmpFrustumFar = null;
			RxVector4.PoolFree(tmpFrustumNear);
			tmpFrustumNear = null;			
			RxVector4.PoolFree(tmpVec2);
			tmpVec2 = null;
			RxVector4.PoolFree(tmpVec);
			tmpVec = null;
			
			// Retarget coordinates apply to a single frame.
			s_retargetCoordinatesSetThisFrame = false;
		}
		
		/// <summary>
		/// Draws model bounds for each awake, visible actor at the same scale the accurate ray test
		/// uses.
		/// </summary>
		public static void Render(Stage3DProxy stage3DProxy, RxDebugRender debugRender, RxCamera3D camera, RxVector4 color, bool showBBox, bool showSubMeshes)
		{
			double selectionScale = RxLaunchParameters.GetNumber("selectionScale");
			
			for(int n = 0; n < (double)s_boundList.length; ++n)
			{
				RxBound bound = (RxBound)(s_boundList[n]);
				
				RxActor actor = bound.m_actor;
				
				if(actor == null || actor.IsAsleep() || actor.isVisible() == false)
				{
					continue;
				}

				double scale = bound.m_scale * selectionScale;
				
				RxModel model = actor.GetModel();
				if(model != null)
				{
					if(showSubMeshes)
					{
						model.RenderSubMeshBounds(stage3DProxy, debugRender, camera, color, scale, showBBox, false);
					}
					else
					{
						model.RenderMeshBounds(stage3DProxy, debugRender, camera, color, scale, showBBox, false);
					}
				}
			}
		}

		public static uint GetNumBounds()
		{
			return s_boundList.length;
		}

		/// <summary>
		/// Picks among awake, visible, targetable, non-dying, non-hero opponents that are
		/// RxActorState instances within the cached auto-attack radius. Higher click priority wins,
		/// then nearness. If none qualifies, the target is cleared.
		/// </summary>
		public static void FindNextTarget() 
		{
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			
			RxVector4 currentPosition = hero.GetPosition();
			
			double closestDistance = double.MaxValue;
			double closestDistanceSq = double.MaxValue;
			
			RxActor closestActor = null;
			int highestClickPriority = 0;
			
			for(int n = 0; n < (double)s_boundList.length; ++n)
			{
				RxBound bound = (RxBound)(s_boundList[n]);
				
				RxActor actor = bound.m_actor;
				
				if(actor == null || actor.isDying())
				{
					continue;
				}
			
				if(hero.IsOpponent(actor) == false || actor.GetActorType() == ActorType.HERO || actor.IsAsleep() || actor.isVisible() == false ||  actor.IsTargetable() == false)
				{
					continue;
				}
				
				RxActorState state = actor as RxActorState;
				
				if(state != null)
				{
					RxVector4 actorPos = state.GetPosition();
					
					// A missing position gives distance MaxValue, which passes only if the radius
					// allows it.
					if(actorPos == null || currentPosition == null)
					{
						closestDistanceSq = double.MaxValue;
					}
					else
					{
						closestDistanceSq = RxVector4.DistanceSquared3(currentPosition, state.GetPosition());
					}

					int clickPriority = actor.GetClickPriority();
					
					// && binds tighter than ||, so a higher priority is accepted whatever its
					// distance, though the radius check below still applies.
					if(closestDistanceSq < closestDistance && clickPriority == highestClickPriority || clickPriority > highestClickPriority)
					{
						if(closestDistanceSq <= s_autoTargetRadiusSqr)
						{
							closestActor = actor;
							closestDistance = closestDistanceSq;
							highestClickPriority = clickPriority;
						}
					}
				}
			}
			
			SetTargetedActor(closestActor);
		}
		
		public static RxVector4 GetRetargetCoordinates()
		{
			return s_retargetCoordinates;
		}
		
		/// <summary>
		/// Only x and y are stored; the flag makes the next Update use them instead of the mouse.
		/// </summary>
		public static void SetRetargetCoordinates(double targetX, double targetY)
		{
			s_retargetCoordinates.x = (float)targetX;
			s_retargetCoordinates.y = (float)targetY;
			s_retargetCoordinatesSetThisFrame = true;
		}
		
		public static bool GetRetargetCoordinatesSetThisFrame()
		{
			return s_retargetCoordinatesSetThisFrame;
		}
		
		public static RxActor GetTargetedActor()
		{
			return s_targetedActor;
		}
		
		public static RxActor GetHoverActor()
		{
			return s_hoverActor;
		}
		
		public static RxActor GetLastTarget()
		{
			return s_lastTargetedActor;
		}
		
		/// <summary>
		/// A dying target counts as null, and an unchanged target does nothing. Otherwise the old
		/// target loses its flag, and the previous target becomes the last target (the new one if
		/// there was none). Auto-pickup items get a pickup request, and the UI is told.
		/// </summary>
		public static void SetTargetedActor(RxActor target)
		{
			if(target != null)
			{
				if(target.isDying() == true)
				{
					target = null;
				}
			}
			
			if(target != s_targetedActor)
			{
				if(s_targetedActor != null)
				{
					s_targetedActor.SetIsTargeted(false);
				}

				s_lastTargetedActor = s_targetedActor;
				
				s_targetedActor = target;
				
				if(s_lastTargetedActor == null)
				{
					s_lastTargetedActor = s_targetedActor;
				}
				
				if(s_targetedActor != null)
				{
					if(s_targetedActor.GetEntityType() == EntityType.ITEM && ((RxItem)s_targetedActor).IsAutoPickUp())
					{
						s_targetedActor.QueueMessage(new RxMessage_PickupRequested());
					}
					
					s_targetedActor.SetIsTargeted(true);
				}
				
				RxUI.SetHeroTarget(s_targetedActor);
			}
		}

		/// <summary>
		/// A targetLock launch parameter of 0 forces every request to none. Only the move lock
		/// turns environment navigation on; with no controller, only the stored state changes.
		/// </summary>
		public static void SetState(uint state)
		{
			int targetLockMode = RxLaunchParameters.GetInt("targetLock");
			
			if(targetLockMode == 0)
			{
				state = STATE_LOCK_NONE;
			}
			
			s_state = state;
			
			switch(s_state)
			{
				case STATE_LOCK_NONE:
				{
					if(s_controller != null)
					{
						s_controller.SetEnvNav(false);
					}
					break;
				}
				case STATE_LOCK_MOVE:
				{
					if(s_controller != null)
					{
						s_controller.SetEnvNav(true);
					}
					break;
				}
				case STATE_LOCK_ATTACK:
				{
					if(s_controller != null)
					{
						s_controller.SetEnvNav(false);
					}
					break;
				}
			}
		}
		
		
		public static uint GetState()
		{
			return s_state;
		}
		
		public static void SetController(RxController controller)
		{
			s_controller = controller;
		}

		public static RxController GetController()
		{
			return s_controller;
		}

		/// <summary>
		/// Clears lock, target and last-target fields directly rather than through
		/// SetTargetedActor, so the actor's targeted flag and the UI are not updated here.
		/// </summary>
		public static void BreakAttackLockForActor(RxActor actor)
		{
			if(s_state == STATE_LOCK_ATTACK)
			{
				if(actor == s_targetedActor || actor == s_lockedTarget)
				{
					SetState(STATE_LOCK_NONE);
					s_lockedTarget = null;
					s_targetedActor = null;
					s_lastTargetedActor = null;
				}
			}
		}
		
		/// <summary>
		/// Offset from the base point to the top corner of the box.
		/// </summary>
		private RxVector4 m_bound;
		private RxVector4 m_pos;
		private RxActor m_actor;
		private object m_extra;
		private bool m_enabled;
		private Sprite m_debugSprite;
		private TextField m_debugStats;
		private Sprite m_debugParent;
		private double m_boundRadius = double.NaN;
		private double m_offset = double.NaN;
		private double m_scale = double.NaN;
		private double m_depthBias = double.NaN;
			
		/// <summary>
		/// Every live bound, appended by the constructor and shrunk only by Remove.
		/// </summary>
		private static Array s_boundList = new Array();
		private static RxActor s_targetedActor = null;
		private static RxActor s_lastTargetedActor = null;
		private static RxActor s_lockedTarget = null;
		
		private static bool s_skipMove = false;
		
		/// <summary>
		/// Extra object last chosen under the cursor; Remove clears it when it belongs to the
		/// removed bound.
		/// </summary>
		private static object s_extra = null;
		
		private static uint s_state = STATE_LOCK_NONE;
		
		private static RxController s_controller = null;
		
		private static bool s_disableSelection = false;
		
		private static RxVector4 s_retargetCoordinates = new RxVector4(0.0, 0.0, 0.0, 0.0);
		private static bool s_retargetCoordinatesSetThisFrame = false;
		
		private static double s_autoTargetRadiusSqr = double.NaN;
		
		/// <summary>
		/// Set by Update's auto-attack branch; cleared by Reset and by the spotlight branch.
		/// </summary>
		private static RxActor s_hoverActor = null;
	}
}
