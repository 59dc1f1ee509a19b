/*
 * Drives an orthographic game camera on each update. It sizes the lens from launch parameters and
 * zoom, and rebuilds boundary planes from the level's projected world extent. It then picks a new
 * position, either by following a targeted actor or by free keyboard, mouse-drag or capture
 * panning, clamps that position inside the planes, and pushes it plus any shake offset into the
 * view's camera. ParseFromXML loads the saved pose and lens and derives the world center and
 * extent that SetBoundaryClipPlanes reads; until it runs the extent is zero and the bounds shrink
 * to their 10-unit minimum. Temporary vectors and matrices come from pools and are returned within
 * the same call, except the drag anchors, which live until the button is released.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using flash.ui;
using game.graphics.away3d;
using game.actor;
using game.pathfinding;
using engine.core;
using away3d;
using game.core;
using game.graphics;
using engine.graphics;
using engine.graphics.camera;
using engine.math;
using engine.sound;
using _root;
using game.ui.core;

namespace game.scene {
	public class RxGameCamera : RxEntity {
		/// <summary>
		/// Update's switch compares m_state against these two strings; any other value leaves the
		/// camera position unchanged.
		/// </summary>
		public const string STATE_FOLLOW = "follow";
		public const string STATE_FREE = "free";

		/// <summary>
		/// Overwritten by every constructor call, so the most recently built camera is the one
		/// exposed.
		/// </summary>
		private static RxGameCamera s_instance;
		public static RxGameCamera instance { get { return s_instance; } }

		private View3D m_view;
		private string m_state;
		private bool m_isDragging;
		/// <summary>
		/// World extent seen through the saved projection, filled by ParseFromXML; zero until then.
		/// </summary>
		private double m_worldProjWidth = Double.NaN;
		private double m_worldProjHeight = Double.NaN;
		/// <summary>
		/// Overrides for the parsed extent; only values above zero take effect, and -1 means no
		/// override.
		/// </summary>
		private double m_explicitWorldProjWidth = -1.0f;
		private double m_explicitWorldProjHeight = -1.0f;
		/// <summary>
		/// Lens size before zoom and pixel scaling; Update replaces it with the launch-parameter
		/// sizes when those are positive.
		/// </summary>
		private double m_unscaledOrthoWidth = Double.NaN;
		private double m_unscaledOrthoHeight= Double.NaN;
		private double m_zoomScale = Double.NaN;
		private double m_heading = Double.NaN;
		private double m_pitch = Double.NaN;
		/// <summary>
		/// Shake amplitude and remaining time; the shake runs only in follow state and only while
		/// the time is above zero.
		/// </summary>
		private double m_shakeSize = Double.NaN;
		private double m_shakeTime = Double.NaN;
		/// <summary>
		/// Drag anchors, allocated from the pool on the first frame of a drag and freed on release;
		/// m_initialMousePos being null marks that no drag is running.
		/// </summary>
		private RxVector4 m_initialCameraPos2D;
		private RxVector4 m_initialCameraPos;
		private RxVector4 m_initialMousePos;
		/// <summary>
		/// Center of the world extent in camera-aligned space, computed by ParseFromXML;
		/// m_explicitWorldCenterCamera replaces it while non-null.
		/// </summary>
		private RxVector4 m_worldCenterCamera;
		private RxVector4 m_explicitWorldCenterCamera;
		/// <summary>
		/// The clamped camera position; shake offsets are added only when it is written to the view
		/// camera.
		/// </summary>
		private RxVector4 m_cameraWorldPos;
		private RxVector4 m_targetWorldPos;
		private RxVector4 m_actorWorldPos;
		/// <summary>
		/// Six planes built by SetBoundaryClipPlanes; SetPosition clamps against the first four.
		/// </summary>
		private Vector<RxPlane> m_boundaryClipPlanes;
		private RxActor m_targetedActor;

		public RxGameCamera(View3D view):base(RxEntityPhase.ENTITY_PHASE_CAMERA, RxEntityType.ENTITY_TYPE_CAMERA, null, 0x808080) {
			s_instance = this;

			m_view = view;

			// create world-aligned frustum bounds
			m_worldCenterCamera = new RxVector4(0, 0, 0, 1);
			m_worldProjWidth = 0;
			m_worldProjHeight = 0;

			m_cameraWorldPos = new RxVector4(0, 0, 0, 1);
			m_targetWorldPos = null;
			m_actorWorldPos = null;

			// ResetView writes into m_cameraWorldPos and reads m_view, so it must come after both
			// are set.
			ResetView();

			// The second argument makes the vector fixed-length, so it always holds exactly six
			// planes.
			m_boundaryClipPlanes = new Vector<RxPlane>(6, true);
			m_boundaryClipPlanes[0] = new RxPlane(0, 0, 0, 0);
			m_boundaryClipPlanes[1] = new RxPlane(0, 0, 0, 0);
			m_boundaryClipPlanes[2] = new RxPlane(0, 0, 0, 0);
			m_boundaryClipPlanes[3] = new RxPlane(0, 0, 0, 0);
			m_boundaryClipPlanes[4] = new RxPlane(0, 0, 0, 0);
			m_boundaryClipPlanes[5] = new RxPlane(0, 0, 0, 0);

			m_state = STATE_FOLLOW;
		}

		public virtual bool IsDragging() {
			return m_isDragging;
		}

		/// <summary>
		/// Clearing m_actorWorldPos means follow mode will not reposition the camera until Update
		/// copies a target model position again.
		/// </summary>
		public virtual void Reset() {
			m_isDragging = false;
			m_actorWorldPos = null;
			ResetView();
		}

		/// <summary>
		/// The time counts down by Update's deltaTime, so both must use the same unit.
		/// </summary>
		public virtual void SetShake(double size, double time) {
			m_shakeSize = size;
			m_shakeTime = time;
		}

		public virtual void SetState(string state) {
			m_state = state;
		}

		/// <summary>
		/// Clearing the target position lets the next follow frame seed it from the new actor's
		/// model position.
		/// </summary>
		public virtual void SetTarget(RxActor actor) {
			m_targetedActor = actor;
			m_targetWorldPos = null;
		}

		public virtual RxActor GetTarget() {
			return m_targetedActor;
		}

		/// <summary>
		/// Allocates the target vector lazily; a null argument logs an error and falls back to the
		/// origin, and w is always forced to 1 so it is a point.
		/// </summary>
		public virtual void SetTargetPosition(RxVector4 pos) {
			if (m_targetWorldPos == null) {
				m_targetWorldPos = new RxVector4(0, 0, 0, 0);
			}

			if (pos != null) {
				m_targetWorldPos.Set(pos.x, pos.y, pos.z, 1);
			} else {
				RxLog.Error("Invalid camera target position");
				m_targetWorldPos.Set(0, 0, 0, 1);
			}
		}

		/// <summary>
		/// Pushes the default pose and lens straight into the view camera; the cast requires the
		/// camera's lens to be an RxOrthographicLens.
		/// </summary>
		private void ResetView() {
			m_cameraWorldPos.Set(0, 0, 0, 1);
			m_pitch = -30 * RxMath.DEGREES_TO_RADIANS;
			m_heading = 45 * RxMath.DEGREES_TO_RADIANS;

			RxCamera3D cam = m_view.camera;
			cam.moveTo(m_cameraWorldPos.x, m_cameraWorldPos.y, m_cameraWorldPos.z);
			cam.rotateTo(m_pitch, m_heading, 0);

			RxOrthographicLens lens = (RxOrthographicLens)cam.lens;
			m_unscaledOrthoWidth = 1200;
			m_unscaledOrthoHeight = 1200;
			m_zoomScale = 1;
			lens.SetOrthoWidth(m_unscaledOrthoWidth);
			lens.SetOrthoHeight(m_unscaledOrthoHeight);
			lens.near = 1;
			lens.far = 10000;
		}

		public virtual void SetWorldProjWidth(double worldProjWidth) {
			m_explicitWorldProjWidth = worldProjWidth;
		}

		public virtual void SetWorldProjHeight(double worldProjHeight) {
			m_explicitWorldProjHeight = worldProjHeight;
		}

		public virtual void ResetWorldProjWidth() {
			m_explicitWorldProjWidth = -1.0f;
		}

		public virtual void ResetWorldProjHeight() {
			m_explicitWorldProjHeight = -1.0f;
		}

		/// <summary>
		/// Builds the box in which the camera may move: the world extent minus what the lens
		/// already shows, with a minimum of 10. For example, an extent width of 3000 with ortho
		/// width 1200 at aspect 1.5 leaves 3000 - 1800 = 1200. An orthographic frustum of that
		/// size, centered on the world center with the camera's pitch and heading, supplies the
		/// clip planes.
		/// </summary>
		public virtual void SetBoundaryClipPlanes(RxOrthographicLens lens) {
			double worldProjWidth = (m_explicitWorldProjWidth > 0.0f) ? m_explicitWorldProjWidth : m_worldProjWidth;
			double worldProjHeight = (m_explicitWorldProjHeight > 0.0f) ? m_explicitWorldProjHeight : m_worldProjHeight;
			double maxViewWidth = RxMath.MaxNumber(10,  worldProjWidth - (lens.GetOrthoWidth() * lens.GetAspectRatio()));
			double maxViewHeight = RxMath.MaxNumber(10, worldProjHeight - lens.GetOrthoHeight());

			RxMatrix4x4 viewMatrix = RxMatrix4x4.PoolAlloc();
			RxMatrix4x4 projViewMatrix = RxMatrix4x4.PoolAlloc();
			RxMatrix4x4 projMatrix = RxMatrix4x4.PoolAlloc();
			RxVector4 cameraWorldCenter = (m_explicitWorldCenterCamera == null) ? m_worldCenterCamera : m_explicitWorldCenterCamera;
			RxCamera3D.CreateOrthoViewProjectionMatrix(viewMatrix, projViewMatrix, cameraWorldCenter, m_pitch, m_heading, 0, maxViewWidth, maxViewHeight, lens.near, lens.far);
			// Combines the two matrices into projMatrix, which is what the plane extraction reads.
			RxMatrix4x4.Mul4x4(projMatrix, viewMatrix, projViewMatrix);
			RxCamera3D.CreateFrustumPlanes(m_boundaryClipPlanes, projMatrix);

			// All three matrices are returned to the pool here; none is kept past this call.
			RxMatrix4x4.PoolFree(viewMatrix);
			RxMatrix4x4.PoolFree(projViewMatrix);
			RxMatrix4x4.PoolFree(projMatrix);
		}

		/// <summary>
		/// A NaN position is logged but still copied and clamped.
		/// </summary>
		public virtual void SetPosition(RxVector4 newPosition) {
			// assign the new position, and apply soft constraints to keep the camera in the playable area
			if (double.IsNaN(newPosition.x + newPosition.y + newPosition.z)) {
				RxLog.Error("Camera SetPosition to NaN");
			}

			m_cameraWorldPos.Copy(newPosition);

			// projection frustum boundary clipping
			for (uint i = 0; i < 4; i++) {
				RxPlane plane = m_boundaryClipPlanes[i];
				double distToPlane = plane.Distance(m_cameraWorldPos);
				if (distToPlane < -0.001) {
					RxVector4.MulScalarAdd(m_cameraWorldPos, plane.v, -distToPlane, m_cameraWorldPos);
					// MulScalarAdd also scales w, so it is reset to 1 to keep the vector a point.
					m_cameraWorldPos.w = 1.0f;
				}
			}

			// we need to update the listener position immediately, while the camera is still safe, so that sounds are at the correct positional offset during update
			RxSoundChannel.SetListenerPosition(m_cameraWorldPos);
		}

		/// <summary>
		/// Freezes the current position as the bounds center, used by SetBoundaryClipPlanes until
		/// ResetWorldCenterCamera clears it.
		/// </summary>
		public virtual void SetWorldCenterCameraToCameraWorldPos() {
			m_explicitWorldCenterCamera = new RxVector4(0, 0, 0, 0);
			m_explicitWorldCenterCamera.Copy(m_cameraWorldPos);
		}

		public virtual void ResetWorldCenterCamera() {
			m_explicitWorldCenterCamera = null;
		}

		/// <summary>
		/// Does nothing if the actor or its model is null.
		/// </summary>
		public virtual void SetPositionFromActor(RxActor actor) {
			if (actor != null) {
				RxModel model = actor.GetModel();
				if (model != null) {
					RxVector4 actorPos = model.position;
					SetPositionFromModelPos(actorPos);
				}
			}
		}

		/// <summary>
		/// Slides the point along the camera's forward axis onto the plane through the camera, so
		/// the camera keeps its depth and moves only across the screen. For example, with the
		/// camera at the origin looking along +z (unit forward, w 0) and the actor at (10, 0, 250,
		/// 1), t is -250 and the result is (10, 0, 0).
		/// </summary>
		public virtual void SetPositionFromModelPos(RxVector4 actorPos) {
			// camera plane: solve for ray-plane intersection given plane n: pNormal and p: pOrigin
			// (p-pOrigin).pNormal = 0;	(p = point on plane)
			// p = t*camera.direction + camera.position
			// (t*camera.direction + camera.position - pOrigin).pNormal = 0;
			// (t*camera.direction).pNormal + (camera.position - pOrigin).pNormal = 0;
			// t = -((camera.position - pOrigin).pNormal)/(camera.direction.pNormal)
			RxCamera3D cam = m_view.camera;
			RxVector4 pos = cam.GetPosition();
			RxVector4 right = cam.GetXAxis();
			RxVector4 up = cam.GetYAxis();
			RxVector4 forward = cam.GetZAxis();

			// The plane and intersection vectors are pooled and freed before returning;
			// SetPosition copies the result rather than keeping it.
			RxPlane plane = RxPlane.PoolAlloc();
			plane.v.x = forward.x;
			plane.v.y = forward.y;
			plane.v.z = forward.z;
			plane.v.w = (float)-RxVector4.DotProduct3(pos, forward);

			double t = (-RxVector4.DotProduct4(actorPos, plane.v)) / RxVector4.DotProduct4(forward, plane.v);
			RxVector4 intersectPos = RxVector4.PoolAlloc();
			RxVector4.MulScalarAdd(intersectPos, forward, t, actorPos);
			SetPosition(intersectPos);

			RxVector4.PoolFree(intersectPos);
			RxPlane.PoolFree(plane);
		}

		/// <summary>
		/// Takes effect on the next Update, which multiplies the lens size by it, so values above 1
		/// show more of the world.
		/// </summary>
		public virtual void SetZoomScale(double scale) {
			m_zoomScale = scale;
		}

		/// <summary>
		/// Returns the stored vector itself, so changing it moves the camera without clamping.
		/// </summary>
		public virtual RxVector4 GetPosition() {
			return m_cameraWorldPos;
		}

		protected override void Update(double deltaTime) {
			RxCamera3D cam = m_view.camera;
			RxOrthographicLens lens = (RxOrthographicLens)cam.lens;

			// Launch-parameter sizes replace the base lens size only when they are positive.
			double myUnscaledOrthoWidth = RxLaunchParameters.GetNumber("viewWidthInCentimeters");
			double myUnscaledOrthoHeight = RxLaunchParameters.GetNumber("viewHeightInCentimeters");
			double viewHeightInPixels = RxLaunchParameters.GetNumber("viewHeightInPixels");
			double viewHeightMaxPixels = RxLaunchParameters.GetNumber("viewHeightMaxPixels");
			if (myUnscaledOrthoWidth > 0) {
				m_unscaledOrthoWidth = myUnscaledOrthoWidth;
			}
			if (myUnscaledOrthoHeight > 0) {
				m_unscaledOrthoHeight = myUnscaledOrthoHeight;
			}
			double orthoWidth = m_zoomScale * m_unscaledOrthoWidth;
			double orthoHeight = m_zoomScale * m_unscaledOrthoHeight;
			// Scales the view by the actual view height, capped at viewHeightMaxPixels, relative
			// to the reference height. For example, a reference of 720 with a view height of 1080
			// and a cap of 900 gives 900 / 720 = 1.25, so a 1200 lens becomes 1500.
			if (viewHeightInPixels > 0) {
				double myViewHeightInPixels = RxMath.MinNumber(viewHeightMaxPixels, m_view.height);
				double myPixelScale = myViewHeightInPixels / viewHeightInPixels;
				orthoWidth *= myPixelScale;
				orthoHeight *= myPixelScale;
			}
			lens.SetOrthoWidth(orthoWidth);
			lens.SetOrthoHeight(orthoHeight);

			// Rebuilt every frame because the lens size, and with it the free space, can change
			// from frame to frame.
			SetBoundaryClipPlanes(lens);

			RxMatrix4x4 matV = cam.GetViewMatrix();
			RxMatrix4x4 matVInv = cam.GetViewMatrixInverse();
			RxVector4 cameraWorldPos = cam.GetPosition();
			RxVector4 cameraXAxis = cam.GetXAxis();
			RxVector4 cameraYAxis = cam.GetYAxis();
			RxVector4 cameraZAxis = cam.GetZAxis();
			RxModel model;

			// update camera target if necessary
			if (m_state == STATE_FOLLOW && m_targetedActor != null) {
				model = m_targetedActor.GetModel();
				if (model != null) {
					if (m_actorWorldPos == null) {
						m_actorWorldPos = new RxVector4(0, 0, 0, 1);
					}
					m_actorWorldPos.Copy(model.position);
					if (m_targetWorldPos == null) {
						m_targetWorldPos = new RxVector4(0, 0, 0, 1);
						m_targetWorldPos.Copy(m_actorWorldPos);
					}
				}
			}

			RxVector4 newPosition = null;
			double positionXOffset = 0;
			double positionYOffset = 0;
			double positionZOffset = 0;

			uint videoCaptureSetup = (uint)RxLaunchParameters.GetInt("videoCaptureSetup");

			switch (m_state) {
				case STATE_FOLLOW:
					// stay at current position in X and Y, and point camera at target in Z
					if (m_actorWorldPos != null) {
						newPosition = RxVector4.PoolAlloc();
						ConvertWorldPosToCameraXYPlane(newPosition, m_actorWorldPos);
					}

					// shake dat biznacious!
					if (m_shakeTime > 0) {
						positionXOffset = (_root.Math.random() - 0.5) * m_shakeSize * 2;
						positionYOffset = (_root.Math.random() - 0.5) * m_shakeSize * 2;
						positionZOffset = (_root.Math.random() - 0.5) * m_shakeSize * 2;
						m_shakeTime -= deltaTime;
					}

					break;
				// Free mode always starts from the current clamped position, so the moves below
				// are relative to it.
				case STATE_FREE:
					// default to current position, so vertical clip panning doesn't cause a disjointed camera movement
					if (newPosition == null) {
						newPosition = RxVector4.PoolAlloc();
					}
					newPosition.Copy(m_cameraWorldPos);
					
					bool isInPetHub = RxMaster.IsInPetHub();
					if (isInPetHub) {
						// Panning moves 2000 units per second along the camera axes. Shift cuts
						// this to 400, Control raises it to 10000, and both together give 2000. It
						// runs only in the pet hub, when keyboardMove is 0 or the layout editor is
						// on, and while Tab is not held.
						if ((RxLaunchParameters.GetInt("keyboardMove") == 0) || RxLaunchParameters.GetBoolean("layoutEditor")) {
							if (RxKeyboard.IsDown((int)Keyboard.TAB) == false) {
								double moveUnits = 2000 * deltaTime;
								if (RxKeyboard.IsDown((int)Keyboard.SHIFT)) {
									moveUnits *=  0.2f;
								}
								if (RxKeyboard.IsDown((int)Keyboard.CONTROL)) {
									moveUnits *= 5;
								}
								if (RxKeyboard.IsDown((int)Keyboard.LEFT)) {
									RxVector4.MulScalarAdd(newPosition, cameraXAxis, -moveUnits, newPosition);
								}
								if (RxKeyboard.IsDown((int)Keyboard.RIGHT)) {
									RxVector4.MulScalarAdd(newPosition, cameraXAxis, moveUnits, newPosition);
								}
								if (RxKeyboard.IsDown((int)Keyboard.DOWN)) {
									RxVector4.MulScalarAdd(newPosition, cameraYAxis, -moveUnits, newPosition);
								}
								if (RxKeyboard.IsDown((int)Keyboard.UP)) {
									RxVector4.MulScalarAdd(newPosition, cameraYAxis, moveUnits, newPosition);
								}
							}
						}
					}

					// Dragging needs the left button, a local player, and a controller in
					// environment navigation.
					if (RxMaster.IsInPetHub()) {
						RxHeroLocal player = RxHeroLocal.FindPlayer();
						if (RxMouse.leftDown && player != null && player.GetController().IsEnvNav()) {
							// start dragging
							if (m_initialMousePos == null) {
								m_isDragging = true;
								m_initialCameraPos =  RxVector4.PoolAlloc();
								m_initialCameraPos.Copy(m_cameraWorldPos);
								m_initialCameraPos2D = RxVector4.PoolAlloc();
								cam.TransformToViewport(m_initialCameraPos2D, m_initialCameraPos, 0, 0, m_view.width, m_view.height);
								m_initialMousePos = RxVector4.PoolAlloc();
								m_initialMousePos.x = RxMouse.x;
								m_initialMousePos.y = RxMouse.y;
								RxUICursor.SetState("dragging", 0);
							} else {
								// update current camera position based on mouse motion
								cam.moveTo(m_initialCameraPos.x, m_initialCameraPos.y, m_initialCameraPos.z);
								cam.rotateTo(m_pitch, m_heading, 0);
								cam.Update();

								// The anchor's screen point moves against the mouse motion.
								// Dragging right by 50 pixels samples a point 50 pixels left of
								// the anchor, so the world follows the cursor.
								double mouseDeltaX = m_initialMousePos.x - RxMouse.x;
								double mouseDeltaY = m_initialMousePos.y - RxMouse.y;
								RxVector4 mouseXYMoveWorld = RxVector4.PoolAlloc();
								RxNavMesh.Get3DFrom2D(mouseXYMoveWorld, m_view, null, m_initialCameraPos2D.x + mouseDeltaX, m_initialCameraPos2D.y + mouseDeltaY);
								mouseXYMoveWorld.w = 1;
								// The unprojected point is flattened onto y = 0 before being moved
								// into the camera plane.
								mouseXYMoveWorld.y = 0;
						
								ConvertWorldPosToCameraXYPlane(newPosition, mouseXYMoveWorld);
							}
						} else if (m_initialCameraPos != null) {
							m_isDragging = false;
							RxVector4.PoolFree(m_initialCameraPos);
							m_initialCameraPos = null;

							RxVector4.PoolFree(m_initialMousePos);
							m_initialMousePos = null;

							RxVector4.PoolFree(m_initialCameraPos2D);
							m_initialCameraPos2D = null;
							RxUICursor.SetState("draggable", 0);
						}
					}
					
					// capture mouse
					if (RxKeyboard.IsDown((int)Keyboard.C) && videoCaptureSetup != 0) {
						double xCenterOffset = RxMouse.x - m_view.width/2;
						double yCenterOffset = -(RxMouse.y - m_view.height/2);
						xCenterOffset *= deltaTime;
						yCenterOffset *= deltaTime;
						RxVector4.MulScalarAdd(newPosition, cameraXAxis, xCenterOffset, newPosition);
						RxVector4.MulScalarAdd(newPosition, cameraYAxis, yCenterOffset, newPosition);
					}

					break;
			}

			if (newPosition != null) {
					// When the new position is NaN, it is logged before and after a recovery
					// attempt that projects the player's position; if that also fails, the NaN
					// goes on to SetPosition.
					if (double.IsNaN(newPosition.x + newPosition.y + newPosition.z)) {
						dynamic logData = Object_fn.Object();
						logData.newPositionX1 = PSConverter.ImplicitToString(newPosition.x);
						logData.newPositionY1 = PSConverter.ImplicitToString(newPosition.y);
						logData.newPositionZ1 = PSConverter.ImplicitToString(newPosition.z);
						RxHeroLocal player = RxHeroLocal.FindPlayer();
						if (player != null) {
							RxModel playerModel = player.GetModel();
							if (playerModel != null) {
								RxVector4 playerPosition = playerModel.position;
								if (!double.IsNaN(playerPosition.x + playerPosition.y + playerPosition.z)) {
									ConvertWorldPosToCameraXYPlane(newPosition, playerPosition);
								}
							}
						}
						logData.newPositionX2 = PSConverter.ImplicitToString(newPosition.x);
						logData.newPositionY2 = PSConverter.ImplicitToString(newPosition.y);
						logData.newPositionZ2 = PSConverter.ImplicitToString(newPosition.z);
						RxLog.Error("Camera update newPosition is NaN - setting to model position", (object)logData);
					}

				SetPosition(newPosition);
				// Frees the pooled position after SetPosition has copied it.
				RxVector4.PoolFree(newPosition);
				newPosition = null;
			}

			// position must include offsets, but camera cannot move outside of bounds
			cam.moveTo(m_cameraWorldPos.x + positionXOffset, m_cameraWorldPos.y + positionYOffset, m_cameraWorldPos.z + positionZOffset);
			cam.rotateTo(m_pitch, m_heading, 0);

			if (double.IsNaN(m_cameraWorldPos.x + m_cameraWorldPos.y + m_cameraWorldPos.z +
				positionXOffset + positionYOffset + positionZOffset +
				m_pitch + m_heading)) {
				RxLog.Error("Camera went NaN", Object_fn.Object(new string[]{"x", "y", "z", "map"},
														new object[]{PSConverter.ImplicitToString(m_cameraWorldPos.x),
														PSConverter.ImplicitToString(m_cameraWorldPos.y),
														PSConverter.ImplicitToString(m_cameraWorldPos.z),
														RxMaster.GetMapName()}));
			}
			cam.Update();

			// In the layout editor, having a target forces free state after the first follow
			// frame.
			if (RxLaunchParameters.GetBoolean("layoutEditor") && m_targetedActor != null) {
				m_state = STATE_FREE;
			}
		}

		/// <summary>
		/// Moves pos into dst using the same plane math as SetPositionFromModelPos, with the
		/// camera's current pose; during a drag that pose is the anchor pose.
		/// </summary>
		private void ConvertWorldPosToCameraXYPlane(RxVector4 dst, RxVector4 pos) {

			RxCamera3D cam = m_view.camera;
			RxVector4 cameraWorldPos = cam.GetPosition();
			RxVector4 cameraZAxis = cam.GetZAxis();
			RxPlane worldPlane = RxPlane.PoolAlloc();
			worldPlane.v.x = cameraZAxis.x;
			worldPlane.v.y = cameraZAxis.y;
			worldPlane.v.z = cameraZAxis.z;
			worldPlane.v.w = (float)-RxVector4.DotProduct3(cameraWorldPos, cameraZAxis);

			// (ax + by + cz + d) + t(ax' + by' + cz') = 0
			// t = -(ax + by + cz + d) / (ax' + by' + cz')
			double t = -RxVector4.DotProduct4(pos, worldPlane.v) / RxVector4.DotProduct4(cameraZAxis, worldPlane.v);
			RxVector4.MulScalarAdd(dst, cameraZAxis, t, pos);

			RxPlane.PoolFree(worldPlane);
			worldPlane = null;
		}

		/// <summary>
		/// Switches to free state on an arrow press when keyboardMove is 0 and Tab is up, or on C
		/// in capture setup; Space resets the zoom outside capture setup.
		/// </summary>
		private void CheckForDebugArrowKeys() {
			uint videoCaptureSetup = (uint)RxLaunchParameters.GetInt("videoCaptureSetup");

			if (RxLaunchParameters.GetInt("keyboardMove") == 0 &&
				RxKeyboard.IsDown((int)Keyboard.TAB) == false) {

				if (RxKeyboard.IsPressed((int)Keyboard.LEFT) ||
					RxKeyboard.IsPressed((int)Keyboard.RIGHT) ||
					RxKeyboard.IsPressed((int)Keyboard.UP) ||
					RxKeyboard.IsPressed((int)Keyboard.DOWN)) {

					m_state = STATE_FREE;
				}
			}

			// capture mouse
			if (videoCaptureSetup != 0) {
				if (RxKeyboard.IsPressed((int)Keyboard.C)) {
					m_state = STATE_FREE;
				}
			}

			if (RxKeyboard.IsPressed((int)Keyboard.SPACE) && videoCaptureSetup == 0) {
				m_zoomScale = 1;
			}
		}

		/// <summary>
		/// Does nothing; all camera work happens in Update.
		/// </summary>
		protected override void PostUpdate(double deltaTime) {
		}

		/// <summary>
		/// Rotations are stored in degrees and converted to radians. In capture setup the lens
		/// becomes a square of videoCaptureOrtho, but the saved sizes are still kept as the
		/// unscaled size. It returns true in every case.
		/// </summary>
		public virtual bool ParseFromXML(RxXMLNode node) {
			string attr;
			dynamic savedGameData = node.GetAttributes();

			RxCamera3D cam = m_view.camera;
			RxOrthographicLens lens = (RxOrthographicLens)cam.lens;

			attr = savedGameData["posX"];
			m_cameraWorldPos.x = (float)PSConverter.ToNumber(attr);
			attr = savedGameData["posY"];
			m_cameraWorldPos.y = (float)PSConverter.ToNumber(attr);
			attr = savedGameData["posZ"];
			m_cameraWorldPos.z = (float)PSConverter.ToNumber(attr);
			attr = savedGameData["rotX"];
			m_pitch = PSConverter.ToNumber(attr);
			attr = savedGameData["rotY"];
			m_heading = PSConverter.ToNumber(attr);

			m_pitch *= RxMath.DEGREES_TO_RADIANS;
			m_heading *= RxMath.DEGREES_TO_RADIANS;

			attr = savedGameData["viewWidth"];
			m_unscaledOrthoWidth = PSConverter.ToNumber(attr);
			attr = savedGameData["viewHeight"];
			m_unscaledOrthoHeight = PSConverter.ToNumber(attr);

			uint videoCaptureSetup = (uint)RxLaunchParameters.GetInt("videoCaptureSetup");
			double videoCaptureOrtho = RxLaunchParameters.GetNumber("videoCaptureOrtho");
			if (videoCaptureSetup == 0) {
				lens.SetOrthoWidth(m_unscaledOrthoWidth);
				lens.SetOrthoHeight(m_unscaledOrthoHeight);
			} else {
				lens.SetOrthoWidth(videoCaptureOrtho);
				lens.SetOrthoHeight(videoCaptureOrtho);
			}

			attr = savedGameData["projWidth"];
			double projWidth = PSConverter.ToNumber(attr);
			attr = savedGameData["projHeight"];
			double projHeight = PSConverter.ToNumber(attr);
			attr = savedGameData["minY"];
			double minY = PSConverter.ToNumber(attr);
			attr = savedGameData["minX"];
			double minX = PSConverter.ToNumber(attr);

			attr = savedGameData["nearClip"];
			lens.near = PSConverter.ToNumber(attr);
			attr = savedGameData["farClip"];
			lens.far = PSConverter.ToNumber(attr);

			cam.moveTo(m_cameraWorldPos.x, m_cameraWorldPos.y, m_cameraWorldPos.z);
			cam.rotateTo(m_pitch, m_heading, 0);
			// Updated before the renderer and axis reads below, so they see the loaded pose.
			cam.Update();

			RxRenderer renderer = (RxRenderer)m_view.renderer;
			renderer.SetUVProjection(m_cameraWorldPos, m_pitch, m_heading, 0, projWidth, projHeight, lens.near, lens.far, minY, minX);

			// corners facing view axes
			RxVector4 viewAlignedMinWorldSpace = renderer.GetMinViewAlignedPosition();
			RxVector4 viewAlignedMaxWorldSpace = renderer.GetMaxViewAlignedPosition();
			double xMin = viewAlignedMinWorldSpace.x;
			double xMax = viewAlignedMaxWorldSpace.x;
			double yMin = viewAlignedMinWorldSpace.y;
			double yMax = viewAlignedMaxWorldSpace.y;
			// The extent is the span between the renderer's view-aligned corners. For example,
			// xMin -500 and xMax 1500 give a width of 2000 and a center of 500 along the camera X
			// axis.
			m_worldProjWidth = xMax - xMin;
			m_worldProjHeight = yMax - yMin;

			// compute camera-aligned world center
			double xCenter = 0.5f * (xMax + xMin);
			double yCenter = 0.5f * (yMax + yMin);
			RxVector4 deltaPosX = RxVector4.PoolAlloc();
			RxVector4 deltaPosY = RxVector4.PoolAlloc();
			deltaPosX.Copy(cam.GetXAxis());
			deltaPosY.Copy(cam.GetYAxis());
			RxVector4.MulScalar(deltaPosX, deltaPosX, xCenter);
			RxVector4.MulScalar(deltaPosY, deltaPosY, yCenter);
			// The world center is the camera position offset by the extent center along the
			// camera's X and Y axes.
			RxVector4.Add(m_worldCenterCamera, m_cameraWorldPos, deltaPosX);
			RxVector4.Add(m_worldCenterCamera, m_worldCenterCamera, deltaPosY);

			RxVector4.PoolFree(deltaPosX);
			deltaPosX = null;
			RxVector4.PoolFree(deltaPosY);
			deltaPosY = null;

			return true;
		}
	}
}
