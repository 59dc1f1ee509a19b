/*
 * Holds the shared state and per-frame logic of a world-space visual effect: colors, emissive
 * strength, up to three textures with optional animated sprite sheets, UV transforms, scale, depth
 * biases and timing. The constructor calls InitBaseFX to set defaults. The effect is then filled
 * either from XML, through ParseTexturesFromXML plus a subclass's ParseFromXML, or from a template
 * through CopyFX and InstanceAnimParams, and is started with Spawn. Each frame, Update advances
 * the age and moves the state from alive to rendering to dead; it refreshes animated parameters
 * and, when tracking, targeting or animated translation is active, rebuilds the world matrix
 * through AccumulateMatrix. AddRenderable then hands the renderable to the shader family, and
 * DeleteInstance or Delete drops textures, animated instances and owned vectors and matrices.
 */
using System;
using System.Runtime.CompilerServices;
using _root;
using away3d;
using engine.asset;
using engine.core;
using engine.graphics.animation;
using engine.graphics.camera;
using engine.graphics.renderable;
using engine.graphics.resources;
using engine.graphics.shader;
using engine.graphics.sprite;
using engine.math;
using flash.geom;

namespace engine.graphics.vfx
{
	public class RxWorldBaseFX : _root.Object
	{
		/// <summary>
		/// State values returned by Update and GetState. STATE_DEAD has no initializer, so it is 0;
		/// InitBaseFX starts every effect in that state and Spawn moves it to STATE_ALIVE.
		/// </summary>
		public static uint STATE_ALIVE = 1;
		public static uint STATE_RENDERING = 2;
		public static uint STATE_DEAD;
		
		/// <summary>
		/// Current lifecycle state, one of the STATE_ constants; AddRenderable only submits while
		/// it is STATE_RENDERING.
		/// </summary>
		protected uint m_state;
		/// <summary>
		/// Cleared at the start of every Update and set again only by UpdateVisibility, so it
		/// reflects the last frame in which the effect was rendering.
		/// </summary>
		protected bool m_visible;
		/// <summary>
		/// Passed to every AllocInstance and DeleteInstance call on animated parameters and sprite
		/// sheets; InitBaseFX sets it to false.
		/// </summary>
		protected bool m_usePool;
		protected RxShaderFamilyBaseFX m_shaderFamily;
		/// <summary>
		/// Bit mask of shader features handed to the shader family in AddRenderable; UpdateVisuals
		/// tests FEATURE_FRAME_BLEND in it.
		/// </summary>
		protected uint m_shaderFeatures;
		/// <summary>
		/// Static parameters are paired with animated ones: when the animated field is non-null,
		/// UpdateVisuals or Update overwrites the static value from it on every rendering frame.
		/// </summary>
		protected RxVector4 m_color;
		protected RxAnimatedParamVector4 m_animColor;
		protected RxVector4 m_color1;
		protected RxAnimatedParamVector4 m_animColor1;
		/// <summary>
		/// The NaN initializers on the double fields are replaced by InitBaseFX, which the
		/// constructor calls.
		/// </summary>
		protected double m_emissive = Double.NaN;
		protected RxAnimatedParamScalar m_animEmissive;
		/// <summary>
		/// Each texture slot has a plain GPU texture and an optional sprite-sheet animation; the
		/// GetAnimOrNonAnim getters prefer the sheet's texture.
		/// </summary>
		protected RxGPUTexture2D m_texture0;
		protected RxAnimTextureSheet m_animTexture0;
		protected RxGPUTexture2D m_texture1;
		protected RxAnimTextureSheet m_animTexture1;
		protected RxGPUTexture2D m_refractionTexture;
		protected RxAnimTextureSheet m_refractionAnimTexture;
		protected double m_refractionBumpScale = Double.NaN;
		/// <summary>
		/// Blend ratio between the current and next sprite-sheet frame, written only when
		/// FEATURE_FRAME_BLEND is set and a primary sprite sheet exists.
		/// </summary>
		protected double m_frameBlend = Double.NaN;
		protected RxUVTransform m_uvTransform0;
		protected RxAnimatedParamUVTransform m_animUVTransform0;
		protected RxUVTransform m_uvTransform1;
		protected RxAnimatedParamUVTransform m_animUVTransform1;
		protected double m_scale = Double.NaN;
		protected RxAnimatedParamScalar m_animScale;
		protected RxAnimatedParamVector4 m_animTranslate;
		protected double m_depthBias = Double.NaN;
		protected double m_envDepthBias = Double.NaN;
		/// <summary>
		/// Matrix chain: m_initWorldMatrix is the spawn placement and m_worldMatrix adds the
		/// animated translation to it. m_trackedMatrix follows the tracked object or joint,
		/// m_targetedMatrix holds pivot, distance scale and facing toward the target, and
		/// m_accumWorldMatrix is their combination built by AccumulateMatrix.
		/// </summary>
		protected RxMatrix4x4 m_initWorldMatrix;
		protected RxMatrix4x4 m_worldMatrix;
		protected RxMatrix4x4 m_trackedMatrix;
		protected RxMatrix4x4 m_targetedMatrix;
		protected RxMatrix4x4 m_accumWorldMatrix;
		/// <summary>
		/// Texture-coordinate matrices for the primary and secondary slots, built in UpdateVisuals
		/// from UV transforms and sprite-sheet frame rectangles.
		/// </summary>
		protected RxMatrix4x4 m_texcMatrix0;
		protected RxMatrix4x4 m_texcMatrix1;
		protected RxModelBase m_trackedObject;
		/// <summary>
		/// Index of the tracked joint, or -1 to follow the tracked object's scene transform alone.
		/// </summary>
		protected int m_trackedJointIndex;
		/// <summary>
		/// When false, Spawn clears the tracked object after the first AccumulateMatrix, so the
		/// placement stays fixed at its spawn-time value.
		/// </summary>
		protected bool m_keepTracking;
		protected bool m_ignoreOrientation;
		protected RxModelBase m_targetedObject;
		protected bool m_keepTargeting;
		/// <summary>
		/// Extra world-space offset added to the target position; it is only set by Spawn when
		/// targeting is on. AccumulateMatrix runs its targeting step when either this or
		/// m_targetedObject is non-null.
		/// </summary>
		protected RxVector4 m_targetOffset;
		protected RxVector4 m_targetPivotOffset;
		/// <summary>
		/// Per-axis factors that are multiplied by the target distance and then passed through
		/// RxMath.ClampNumber with the Min and Max components, to scale the effect along each axis.
		/// </summary>
		protected RxVector4 m_targetDistScale;
		protected RxVector4 m_targetDistScaleMin;
		protected RxVector4 m_targetDistScaleMax;
		/// <summary>
		/// Times in scaled seconds. The effect starts rendering once m_age reaches m_startTime and
		/// dies once m_age exceeds m_endTime; an m_endTime of 0 or below means no end.
		/// </summary>
		protected double m_startTime = Double.NaN;
		protected double m_endTime = Double.NaN;
		protected double m_age = Double.NaN;
		/// <summary>
		/// Multiplier applied to every delta time in Update before it reaches the age and the
		/// animations.
		/// </summary>
		protected double m_timeScale = Double.NaN;
		/// <summary>
		/// Created once in the constructor and linked back to this effect; Delete drops it, while
		/// DeleteInstance keeps it.
		/// </summary>
		protected RxRenderableWorldFX m_renderable;
		protected RxTimerWorkerCallback m_spawnCallback;
		/// <summary>
		/// Invoked once through DynamicInvoke, with this effect as the only argument, during
		/// DeleteInstance and then cleared.
		/// </summary>
		private Delegate m_deleteCallback;
		/// <summary>
		/// Assets resolved from XML, kept so the OnReady handlers can fetch the GPU texture once it
		/// exists.
		/// </summary>
		private RxAssetImage m_texture0Asset;
		private RxAssetImage m_texture1Asset;
		private RxAssetImage m_textureRefractionAsset;

		/// <summary>
		/// Runs InitBaseFX before the renderable exists, so the default vectors and matrices are in
		/// place first. Because InitBaseFX is virtual, a subclass override runs here before the
		/// subclass constructor body.
		/// </summary>
		public RxWorldBaseFX()
		{
			InitBaseFX();
			
			m_renderable = new RxRenderableWorldFX();
			m_renderable.SetWorldFX(this);
		}

		/// <summary>
		/// Creates per-effect instances of each animated parameter that the template params define,
		/// using m_usePool. Every present parameter is attempted even after a failure, and the
		/// result is false if any AllocInstance returned null. Example: params with color and
		/// scale, where the color allocation fails, still allocate scale and return false.
		/// </summary>
		public virtual bool InstanceAnimParams(RxWorldFXParamsBase @params)
		{
			bool ret = true;
			RxAnimatedParamVector4 animColor = @params.GetAnimColor();
			if (animColor != null)
			{
				m_animColor = (RxAnimatedParamVector4) animColor.AllocInstance(m_usePool);
				ret = ret && m_animColor != null;
			}
			RxAnimatedParamVector4 animColor2 = @params.GetAnimColor2();
			if (animColor2 != null)
			{
				m_animColor1 = (RxAnimatedParamVector4) animColor2.AllocInstance(m_usePool);
				ret = ret && m_animColor1 != null;
			}
			RxAnimatedParamScalar animEmissive = @params.GetAnimEmissive();
			if (animEmissive != null)
			{
				m_animEmissive = (RxAnimatedParamScalar) animEmissive.AllocInstance(m_usePool);
				ret = ret && m_animEmissive != null;
			}
			RxAnimatedParamUVTransform animUVTransform = @params.GetAnimUVTransform();
			if (animUVTransform != null)
			{
				m_animUVTransform0 = (RxAnimatedParamUVTransform) animUVTransform.AllocInstance(m_usePool);
				ret = ret && m_animUVTransform0 != null;
			}
			RxAnimatedParamUVTransform animUVTransform2 = @params.GetAnimUVTransform2();
			if (animUVTransform2 != null)
			{
				m_animUVTransform1 = (RxAnimatedParamUVTransform) animUVTransform2.AllocInstance(m_usePool);
				ret = ret && m_animUVTransform1 != null;
			}
			RxAnimatedParamScalar animScale = @params.GetAnimScale();
			if (animScale != null)
			{
				m_animScale = (RxAnimatedParamScalar) animScale.AllocInstance(m_usePool);
				ret = ret && m_animScale != null;
			}
			RxAnimatedParamVector4 animTranslate = @params.GetAnimTranslate();
			if (animTranslate != null)
			{
				m_animTranslate = (RxAnimatedParamVector4) animTranslate.AllocInstance(m_usePool);
				ret = ret && m_animTranslate != null;
			}
			return ret;
		}
		
		/// <summary>
		/// The base version creates nothing and returns null.
		/// </summary>
		public virtual RxWorldBaseFX AllocInstance(bool usePool, RxWorldFXParamsBase @params)
		{
			return null;
		}
		
		/// <summary>
		/// The delegate must accept this effect as its single argument, since DeleteInstance passes
		/// it through DynamicInvoke.
		/// </summary>
		public virtual void SetDeleteCallback(Delegate func)
		{
			m_deleteCallback = func;
		}
		
		/// <summary>
		/// Releases the three textures and hands every sprite-sheet and animated-parameter instance
		/// back through DeleteInstance. It uses the current m_usePool, so the flag must still match
		/// the one used when they were allocated.
		/// </summary>
		public virtual void DeleteInstance()
		{
			if (m_texture0 != null)
			{
				m_texture0.Release();
				m_texture0 = null;
			}
			
			if (m_animTexture0 != null)
			{
				m_animTexture0.DeleteInstance(m_usePool);
				m_animTexture0 = null;
			}
			
			if (m_texture1 != null)
			{
				m_texture1.Release();
				m_texture1 = null;
			}
			
			if (m_animTexture1 != null)
			{
				m_animTexture1.DeleteInstance(m_usePool);
				m_animTexture1 = null;
			}
			
			if (m_refractionTexture != null)
			{
				m_refractionTexture.Release();
				m_refractionTexture = null;
			}
			
			if (m_refractionAnimTexture != null)
			{
				m_refractionAnimTexture.DeleteInstance(m_usePool);
				m_refractionAnimTexture = null;
			}
			
			if (m_animColor != null)
			{
				m_animColor.DeleteInstance(m_usePool);
				m_animColor = null;
			}
			
			if (m_animColor1 != null)
			{
				m_animColor1.DeleteInstance(m_usePool);
				m_animColor1 = null;
			}
			
			if (m_animEmissive != null)
			{
				m_animEmissive.DeleteInstance(m_usePool);
				m_animEmissive = null;
			}
			
			if (m_animUVTransform0 != null)
			{
				m_animUVTransform0.DeleteInstance(m_usePool);
				m_animUVTransform0 = null;
			}
			
			if (m_animUVTransform1 != null)
			{
				m_animUVTransform1.DeleteInstance(m_usePool);
				m_animUVTransform1 = null;
			}
			
			if (m_animScale != null)
			{
				m_animScale.DeleteInstance(m_usePool);
				m_animScale = null;
			}
			
			if (m_animTranslate != null)
			{
				m_animTranslate.DeleteInstance(m_usePool);
				m_animTranslate = null;
			}
			
			// The callback runs after the textures and animated instances are gone, but while the
			// matrices, vectors and tracked objects are still set.
			if (m_deleteCallback != null)
			{
				m_deleteCallback.DynamicInvoke(this);
				m_deleteCallback = null;
			}
			
			// Clears every reference, including the vectors and matrices this effect allocated;
			// InitBaseFX reallocates any that are null, so it must run before the effect is used
			// again.
			m_shaderFamily = null;
			m_color = null;
			m_animColor = null;
			m_color1 = null;
			m_animColor1 = null;
			m_animEmissive = null;
			m_texture0 = null;
			m_animTexture0 = null;
			m_texture1 = null;
			m_animTexture1 = null;
			m_refractionTexture = null;
			m_refractionAnimTexture = null;
			m_uvTransform0 = null;
			m_animUVTransform0 = null;
			m_uvTransform1 = null;
			m_animUVTransform1 = null;
			m_animScale = null;
			m_animTranslate = null;
			m_initWorldMatrix = null;
			m_worldMatrix = null;
			m_trackedMatrix = null;
			m_targetedMatrix = null;
			m_accumWorldMatrix = null;
			m_texcMatrix0 = null;
			m_texcMatrix1 = null;
			m_trackedObject = null;
			m_targetedObject = null;
			m_targetOffset = null;
			m_targetPivotOffset = null;
			m_targetDistScale = null;
			m_targetDistScaleMin = null;
			m_targetDistScaleMax = null;
			m_spawnCallback = null;
			m_deleteCallback = null;
			m_texture0Asset = null;
			m_texture1Asset = null;
			m_textureRefractionAsset = null;
		}

		/// <summary>
		/// Subclasses must override this; the base throws RxAbstractMethodError.
		/// </summary>
		public virtual bool ParseFromXML(RxXMLNode node, string xmlURL, dynamic imageMap,
			dynamic spriteSheetMap, RxAssetManager assetManager)
		{
			throw new RxAbstractMethodError();
		}

		/// <summary>
		/// Advances the effect by deltaTime scaled by m_timeScale and returns the resulting state.
		/// Example with deltaTime 0.25, timeScale 2, startTime 1 and endTime 2: the ages 0.5, 1.0,
		/// 1.5, 2.0 and 2.5 give ALIVE, RENDERING, RENDERING, RENDERING and DEAD. A dead effect
		/// keeps its age and returns STATE_DEAD without doing other work.
		/// </summary>
		public virtual uint Update(double deltaTime, RxCamera3D camera)
		{
			double scaledDeltaTime = deltaTime * m_timeScale;
			// Visibility is per frame: an effect that is not rendering this frame reports
			// invisible, so AddRenderable skips it.
			m_visible = false;
			
			if (m_state != STATE_DEAD)
			{
				m_age += scaledDeltaTime;
				
				// The end check comes first, so an effect whose age passes m_endTime dies even if
				// it never reached STATE_RENDERING.
				if (m_endTime > 0 && m_age > m_endTime) // Check if life time is finished.
				{
					m_state = STATE_DEAD;
				}
				else if (m_state == STATE_ALIVE && m_age >= m_startTime)	// Check if time is reached to actually spawn.
				{
					m_state = STATE_RENDERING;
				}
				
				// The switch to STATE_RENDERING happens in this same call, so the first rendering
				// frame already updates the animations and visuals.
				if (m_state == STATE_RENDERING)	// Regardless of time, do only update if active.
				{
					if (m_animScale != null)
					{
						m_animScale.Update(scaledDeltaTime);
						m_scale = m_animScale.GetValue();
					}
					
					if (m_animTranslate != null)
					{
						m_animTranslate.Update(scaledDeltaTime);
						RxVector4 translate = m_animTranslate.GetValue();
						
						// The translation is applied to a fresh copy of the spawn matrix each
						// frame, so it does not build up over frames.
						m_worldMatrix.Copy(m_initWorldMatrix);
						m_worldMatrix.PostMulTranslate(translate.x, translate.y, translate.z);
					}
					
					// Only re-accumulate world matrix, if a parameter is animated or the tracking flag is set.
					if (m_animTranslate != null || m_trackedObject != null || m_targetedObject != null)
					{
						// Without tracking, targeting or animated translation, the matrix computed
						// at Spawn is reused unchanged.
						AccumulateMatrix();
					}
					
					// UpdateVisibility also sets m_visible; visuals are not updated for effects it
					// rejects.
					if (UpdateVisibility(camera))
					{
						UpdateVisuals(scaledDeltaTime);
					}
				}
			}
			
			return m_state;
		}

		/// <summary>
		/// The base version treats every rendering effect as visible. An override must set
		/// m_visible itself, since Update cleared it and AddRenderable reads it.
		/// </summary>
		public virtual bool UpdateVisibility(RxCamera3D camera)
		{
			m_visible = true;
			return m_visible;
		}
		
		/// <summary>
		/// Pulls the current value of each animated visual parameter into its static field and
		/// rebuilds the texture-coordinate matrices. Colors and UV transforms are copied into the
		/// owned objects, so references returned by GetColor or GetUVTransform0 stay valid across
		/// frames.
		/// </summary>
		public virtual void UpdateVisuals(double scaledDeltaTime)
		{
			if (m_animColor != null)
			{
				m_animColor.Update(scaledDeltaTime);
				m_color.Copy(m_animColor.GetValue());
			}
			
			if (m_animColor1 != null)
			{
				m_animColor1.Update(scaledDeltaTime);
				m_color1.Copy(m_animColor1.GetValue());
			}
			
			if (m_animEmissive != null)
			{
				m_animEmissive.Update(scaledDeltaTime);
				m_emissive = m_animEmissive.GetValue();
			}
			
			if (m_animUVTransform0 != null)
			{
				m_animUVTransform0.Update(scaledDeltaTime);
				m_uvTransform0.Copy(m_animUVTransform0.GetValue());
				// The animated UV transform is written into m_texcMatrix0 first, so the
				// sprite-sheet frame below can be pre-multiplied onto it.
				m_uvTransform0.FillMatrix4x4(m_texcMatrix0);
			}
			
			if (m_animUVTransform1 != null)
			{
				m_animUVTransform1.Update(scaledDeltaTime);
				m_uvTransform1.Copy(m_animUVTransform1.GetValue());
				m_uvTransform1.FillMatrix4x4(m_texcMatrix1);
			}
			
			if (m_animTexture0 != null)
			{
				m_animTexture0.Update(scaledDeltaTime);
				
				// Setup texture matrix for primary texture.
				Rectangle rect = m_animTexture0.GetCurrentFrameRect();
				// With an animated UV transform, the frame's offset and size are pre-multiplied
				// onto that transform; without one, Translate is applied to the matrix from the
				// frame rectangle and the frame size is then pre-multiplied as a scale.
				if (m_animUVTransform0 != null)
				{
					m_texcMatrix0.PreMulTranslate(rect.x, rect.y, 0);
					m_texcMatrix0.PreMulScale(rect.width, rect.height, 1);
				}
				else
				{
					m_texcMatrix0.Translate(rect.x, rect.y, 0);
					m_texcMatrix0.PreMulScale(rect.width, rect.height, 1);
				}
				
				// Setup texture matrix for secondary primary texture.
				if ((m_shaderFeatures & RxShaderFamilyBaseFX.FEATURE_FRAME_BLEND) != 0)
				{
					// Frame blending samples the next frame through m_texcMatrix1, replacing what
					// the secondary UV block wrote. The secondary sprite-sheet and refraction
					// blocks below write the same matrix, so the order of these blocks decides its
					// final value.
					rect = m_animTexture0.GetNextFrameRect();
					if (m_animUVTransform0 != null)
					{
						// The primary UV transform is refilled here because m_texcMatrix1 held the
						// secondary transform at this point.
						m_uvTransform0.FillMatrix4x4(m_texcMatrix1);
						m_texcMatrix1.PreMulTranslate(rect.x, rect.y, 0);
						m_texcMatrix1.PreMulScale(rect.width, rect.height, 1);
					}
					else
					{
						m_texcMatrix1.Translate(rect.x, rect.y, 0);
						m_texcMatrix1.PreMulScale(rect.width, rect.height, 1);
					}
					
					// Count frame blend only when anim frames are actually blended.
					m_frameBlend = m_animTexture0.GetFrameBlendRatio();
				}
			}
			
			if (m_animTexture1 != null)
			{
				m_animTexture1.Update(scaledDeltaTime);
				
				// Setup texture matrix for secondary texture.
				Rectangle rect = m_animTexture1.GetCurrentFrameRect();
				if (m_animUVTransform1 != null)
				{
					m_texcMatrix1.PreMulTranslate(rect.x, rect.y, 0);
					m_texcMatrix1.PreMulScale(rect.width, rect.height, 1);
				}
				else
				{
					m_texcMatrix1.Translate(rect.x, rect.y, 0);
					m_texcMatrix1.PreMulScale(rect.width, rect.height, 1);
				}
			}
			
			// The refraction sheet's frame is placed in m_texcMatrix1, and the branch is chosen by
			// m_animUVTransform1, the same as for the secondary slot.
			if (m_refractionAnimTexture != null)
			{
				m_refractionAnimTexture.Update(scaledDeltaTime);
				
				// Setup texture matrix for refraction texture.
				Rectangle rect = m_refractionAnimTexture.GetCurrentFrameRect();
				if (m_animUVTransform1 != null)
				{
					m_texcMatrix1.PreMulTranslate(rect.x, rect.y, 0);
					m_texcMatrix1.PreMulScale(rect.width, rect.height, 1);
				}
				else
				{
					m_texcMatrix1.Translate(rect.x, rect.y, 0);
					m_texcMatrix1.PreMulScale(rect.width, rect.height, 1);
				}
			}
		}

		/// <summary>
		/// Returns 0 without submitting when the effect is not rendering, was not visible in the
		/// last Update, or has no shader family. Otherwise it returns the shader family's result
		/// for this renderable and feature mask.
		/// </summary>
		public virtual uint AddRenderable(uint pipelineStage, uint passIndex)
		{
			if (m_state != STATE_RENDERING || !m_visible || m_shaderFamily == null)
			{
				return 0;
			}

			return m_shaderFamily.AddRenderable(m_renderable, m_shaderFeatures, pipelineStage, passIndex);
		}

		/// <summary>
		/// The base versions of Render and RenderBounds do nothing.
		/// </summary>
		public virtual void Render(Stage3DProxy stage3DProxy, RxCamera3D camera, uint permutation, uint passIndex)
		{
		}
		
		public virtual void RenderBounds(Stage3DProxy stage3DProxy, RxDebugRender debugRender, RxCamera3D camera, RxVector4 color, bool showBBox)
		{
		}

		/// <summary>
		/// Starts the effect from the spawn parameters. It copies tracking, targeting, bias and
		/// time settings, restarts every animated parameter, builds the spawn placement and
		/// accumulates the first world matrix. Tracked and targeted objects are kept past this call
		/// only when the params ask to keep them.
		/// </summary>
		public virtual void Spawn(RxWorldFXSpawnParamsBase spawnParams)
		{
			m_state = STATE_ALIVE;
			
			RxWorldFXParamsBase @params = spawnParams.m_params;
			
			m_keepTracking = @params.GetTracking();
			m_trackedObject = spawnParams.m_trackedObject;
			m_trackedJointIndex = @params.GetJointID();
			m_ignoreOrientation = @params.GetIgnoreOrientation();
			
			m_keepTargeting = @params.GetTargeting();
			
			if (m_keepTargeting)
			{
				// The target object, offset, pivot and distance settings are only taken when
				// targeting is on.
				m_targetedObject = spawnParams.m_targetedObject;
				if (spawnParams.m_targetOffset != null)
				{
					// The offset is copied into a new vector, so later changes to the spawn
					// parameters do not move the effect.
					m_targetOffset = new RxVector4(spawnParams.m_targetOffset.x, spawnParams.m_targetOffset.y,
						spawnParams.m_targetOffset.z, spawnParams.m_targetOffset.w);
				}
				m_targetPivotOffset.Copy(@params.GetTargetPivotOffset());
				m_targetDistScale.Copy(@params.GetTargetDistScale());
				m_targetDistScaleMin.Copy(@params.GetTargetDistScaleMin());
				m_targetDistScaleMax.Copy(@params.GetTargetDistScaleMax());
			}
			
			m_depthBias = @params.GetDepthBias();
			m_envDepthBias = @params.GetEnvDepthBias();
			m_timeScale = @params.GetTimeScale();
			
			// Restarting the animations makes a reused effect run each curve from its beginning.
			if (m_animColor != null)
			{
				m_animColor.Restart();
			}
			
			if (m_animColor1 != null)
			{
				m_animColor1.Restart();
			}
			
			if (m_animEmissive != null)
			{
				m_animEmissive.Restart();
			}
			
			if (m_animUVTransform0 != null)
			{
				m_animUVTransform0.Restart();
			}
			
			if (m_animUVTransform1 != null)
			{
				m_animUVTransform1.Restart();
			}
			
			if (m_animScale != null)
			{
				m_animScale.Restart();
			}
			
			if (m_animTranslate != null)
			{
				m_animTranslate.Restart();
			}
			
			// Placement order: the params world matrix first, then the spawn offset as a
			// post-translation, then the spawn matrix through Mul4x3. m_worldMatrix starts as this
			// result, and Update rebuilds it from the same result when translation is animated.
			m_initWorldMatrix.Copy(@params.GetWorldMatrix());
			if (spawnParams.m_offset != null)
			{
				m_initWorldMatrix.PostMulTranslate(spawnParams.m_offset.x, spawnParams.m_offset.y, spawnParams.m_offset.z);
			}
			if (spawnParams.m_matrix != null)
			{
				RxMatrix4x4.Mul4x3(m_initWorldMatrix, m_initWorldMatrix, spawnParams.m_matrix);
			}
			m_worldMatrix.Copy(m_initWorldMatrix);
			
			// Forcing m_ignoreOrientation makes AccumulateMatrix take only the tracked
			// translation, leaving the rotation to the facing built toward the target.
			if (m_keepTargeting) // If an object is tracked, rotation needs to be zero as the orientation is determined by the targeting.
			{
				m_ignoreOrientation = true;
			}
			
			// The first accumulation runs while the tracked and targeted objects are still set, so
			// even tracking that is not kept positions the effect once.
			AccumulateMatrix();
			
			// After calling creation methods, clear temporary parameters.
			if (!m_keepTargeting)
			{
				m_targetedObject = null;
			}
			if (!m_keepTracking)
			{
				m_trackedObject = null;
			}
			
			// Timing is set last and the age is reset to 0; the state stays STATE_ALIVE until an
			// Update reaches m_startTime.
			m_startTime = @params.GetStartTime();
			m_endTime = @params.GetEndTime();
			m_age = 0;
		}

		/// <summary>
		/// The next Update returns STATE_DEAD and does no further work; resources stay held until
		/// Delete or DeleteInstance.
		/// </summary>
		public virtual void Kill()
		{
			m_state = STATE_DEAD;
		}
		
		/// <summary>
		/// Drops the renderable and the owned vectors and matrices, and releases the three plain
		/// textures. The sprite-sheet references of slots 0 and 1 are cleared without a
		/// DeleteInstance call.
		/// </summary>
		public virtual void Delete()
		{
			m_renderable = null;
			m_color = null;
			m_color1 = null;
			m_uvTransform0 = null;
			m_uvTransform1 = null;
			m_initWorldMatrix = null;
			m_worldMatrix = null;
			m_trackedMatrix = null;
			m_targetedMatrix = null;
			m_accumWorldMatrix = null;
			m_texcMatrix0 = null;
			m_texcMatrix1 = null;
			m_spawnCallback = null;
			m_targetOffset = null;
			m_targetPivotOffset = null;
			m_targetDistScale = null;
			m_targetDistScaleMin = null;
			m_targetDistScaleMax = null;
			
			if (m_texture0 != null)
			{
				m_texture0.Release();
				m_texture0 = null;
			}
			m_animTexture0 = null;
			
			if (m_texture1 != null)
			{
				m_texture1.Release();
				m_texture1 = null;
			}
			m_animTexture1 = null;
			
			if (m_refractionTexture != null)
			{
				m_refractionTexture.Release();
				m_refractionTexture = null;
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual uint GetState()
		{
			return m_state;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual bool IsVisible()
		{
			return m_visible;
		}
		
		/// <summary>
		/// The shader family and the feature mask together decide how AddRenderable submits the
		/// effect; without a family nothing is submitted.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetShaderFamily(RxShaderFamilyBaseFX shaderFamily)
		{
			m_shaderFamily = shaderFamily;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxShaderFamilyBaseFX GetShaderFamily()
		{
			return m_shaderFamily;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetShaderFeatures(uint features)
		{
			m_shaderFeatures = features;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual uint GetShaderFeatures()
		{
			return m_shaderFeatures;
		}

		/// <summary>
		/// Copies into the owned vector, so the caller keeps its own instance; m_color must exist,
		/// which InitBaseFX ensures.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetColor(RxVector4 color)
		{
			m_color.Copy(color);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxVector4 GetColor()
		{
			return m_color;
		}

		/// <summary>
		/// Stores the reference directly, without AllocInstance; DeleteInstance later returns
		/// whatever is stored here using m_usePool.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetAnimColor(RxAnimatedParamVector4 animColor)
		{
			m_animColor = animColor;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxAnimatedParamVector4 GetAnimColor()
		{
			return m_animColor;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetColor1(RxVector4 color)
		{
			m_color1.Copy(color);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxVector4 GetColor1()
		{
			return m_color1;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetAnimColor1(RxAnimatedParamVector4 animColor)
		{
			m_animColor1 = animColor;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxAnimatedParamVector4 GetAnimColor1()
		{
			return m_animColor1;
		}

		/// <summary>
		/// Overwritten on each rendering frame while m_animEmissive is set.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetEmissive(double emissive)
		{
			m_emissive = emissive;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual double GetEmissive()
		{
			return m_emissive;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetAnimEmissive(RxAnimatedParamScalar animEmissive)
		{
			m_animEmissive = animEmissive;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxAnimatedParamScalar GetAnimEmissive()
		{
			return m_animEmissive;
		}

		/// <summary>
		/// Passes the old and new texture through RxGPUResource.ChangeRefs and stores the result;
		/// DeleteInstance and Delete call Release on whatever is stored.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetTexture0(RxGPUTexture2D texture)
		{
			m_texture0 = (RxGPUTexture2D) RxGPUResource.ChangeRefs(m_texture0, texture);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxGPUTexture2D GetTexture0()
		{
			return m_texture0;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetAnimTexture0(RxAnimTextureSheet animTexture)
		{
			m_animTexture0 = animTexture;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxAnimTextureSheet GetAnimTexture0()
		{
			return m_animTexture0;
		}
		
		/// <summary>
		/// The sprite sheet's texture takes precedence, so a slot with both a sheet and a plain
		/// texture returns the sheet's texture.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxGPUTexture2D GetAnimOrNonAnimTexture0()
		{
			RxGPUTexture2D tex = m_texture0;
			if (m_animTexture0 != null) { tex = m_animTexture0.GetTexture(); }
			return tex;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetTexture1(RxGPUTexture2D texture)
		{
			m_texture1 = (RxGPUTexture2D) RxGPUResource.ChangeRefs(m_texture1, texture);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxGPUTexture2D GetTexture1()
		{
			return m_texture1;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetAnimTexture1(RxAnimTextureSheet animTexture)
		{
			m_animTexture1 = animTexture;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxAnimTextureSheet GetAnimTexture1()
		{
			return m_animTexture1;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxGPUTexture2D GetAnimOrNonAnimTexture1()
		{
			RxGPUTexture2D tex = m_texture1;
			if (m_animTexture1 != null) { tex = m_animTexture1.GetTexture(); }
			return tex;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetRefractionTexture(RxGPUTexture2D texture)
		{
			m_refractionTexture = (RxGPUTexture2D) RxGPUResource.ChangeRefs(m_refractionTexture, texture);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxGPUTexture2D GetRefractionTexture()
		{
			return m_refractionTexture;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetRefractionAnimTexture(RxAnimTextureSheet animTexture)
		{
			m_refractionAnimTexture = animTexture;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxAnimTextureSheet GetRefractionAnimTexture()
		{
			return m_refractionAnimTexture;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxGPUTexture2D GetAnimOrNonAnimRefractionTexture()
		{
			RxGPUTexture2D tex = m_refractionTexture;
			if (m_refractionAnimTexture != null) { tex = m_refractionAnimTexture.GetTexture(); }
			return tex;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetRefractionBumpScale(double scale)
		{
			m_refractionBumpScale = scale;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual double GetRefractionBumpScale()
		{
			return m_refractionBumpScale;
		}

		/// <summary>
		/// UpdateVisuals overwrites this on each frame while frame blending is active with a
		/// primary sprite sheet.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetFrameBlend(double frameBlend)
		{
			m_frameBlend = frameBlend;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual double GetFrameBlend()
		{
			return m_frameBlend;
		}

		/// <summary>
		/// Like SetColor, this copies into the owned transform; UpdateVisuals rebuilds the texture
		/// matrix from it only when an animated transform exists.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetUVTransform0(RxUVTransform uvTransform)
		{
			m_uvTransform0.Copy(uvTransform);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxUVTransform GetUVTransform0()
		{
			return m_uvTransform0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetAnimUVTransform0(RxAnimatedParamUVTransform animUVTransform)
		{
			m_animUVTransform0 = animUVTransform;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxAnimatedParamUVTransform GetAnimUVTransform0()
		{
			return m_animUVTransform0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetUVTransform1(RxUVTransform uvTransform)
		{
			m_uvTransform1.Copy(uvTransform);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxUVTransform GetUVTransform1()
		{
			return m_uvTransform1;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetAnimUVTransform1(RxAnimatedParamUVTransform animUVTransform)
		{
			m_animUVTransform1 = animUVTransform;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxAnimatedParamUVTransform GetAnimUVTransform1()
		{
			return m_animUVTransform1;
		}

		/// <summary>
		/// Overwritten on every rendering frame while m_animScale is set; otherwise it keeps the
		/// value set here, which is 1 after InitBaseFX.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetScale(double scale)
		{
			m_scale = scale;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual double GetScale()
		{
			return m_scale;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetAnimScale(RxAnimatedParamScalar animScale)
		{
			m_animScale = animScale;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxAnimatedParamScalar GetAnimScale()
		{
			return m_animScale;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetAnimTranslate(RxAnimatedParamVector4 animTranslate)
		{
			m_animTranslate = animTranslate;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxAnimatedParamVector4 GetAnimTranslate()
		{
			return m_animTranslate;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetDepthBias(double depthBias)
		{
			m_depthBias = depthBias;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual double GetDepthBias()
		{
			return m_depthBias;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetEnvDepthBias(double depthBias)
		{
			m_envDepthBias = depthBias;
		}

		/// <summary>
		/// Returns the environment depth bias set by Spawn or SetEnvDepthBias.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual double GetDenvDepthBias()
		{
			return m_envDepthBias;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual double GetStartTime()
		{
			return m_startTime;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual double GetEndTime()
		{
			return m_endTime;
		}

		/// <summary>
		/// The difference of the end and start times. With startTime 0.5 and endTime 3 it is 2.5,
		/// while an endTime of 0, which Update treats as no end, gives -startTime.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual double GetLifeTime()
		{
			return m_endTime - m_startTime;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual void SetTimeScale(double timeScale)
		{
			m_timeScale = timeScale;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual double GetTimeScale()
		{
			return m_timeScale;
		}
		
		/// <summary>
		/// m_worldMatrix excludes tracking and targeting; GetAccumWorldMatrix returns the combined
		/// result of AccumulateMatrix.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxMatrix4x4 GetWorldMatrix()
		{
			return m_worldMatrix;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxMatrix4x4 GetTrackedMatrix()
		{
			return m_trackedMatrix;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxMatrix4x4 GetTargetedMatrix()
		{
			return m_targetedMatrix;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxMatrix4x4 GetAccumWorldMatrix()
		{
			return m_accumWorldMatrix;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxMatrix4x4 GetTexcMatrix0()
		{
			return m_texcMatrix0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxMatrix4x4 GetTexcMatrix1()
		{
			return m_texcMatrix1;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)][Inline]
		public virtual RxRenderableWorldFX GetRenderable()
		{
			return m_renderable;
		}
		
		/// <summary>
		/// Stored here, copied by CopyFX and cleared by InitBaseFX, Delete and DeleteInstance.
		/// </summary>
		public virtual void SetSpawnCallback(RxTimerWorkerCallback callback)
		{
			m_spawnCallback = callback;
		}
		
		public virtual RxTimerWorkerCallback GetSpawnCallback()
		{
			return m_spawnCallback;
		}

		/// <summary>
		/// A non-null object makes Update rerun AccumulateMatrix on every rendering frame; null
		/// stops the following and leaves m_trackedMatrix at its last value.
		/// </summary>
		public virtual void ChangeTrackedObject(RxModelBase trackedObject)
		{
			m_trackedObject = trackedObject;
		}
		
		public virtual RxModelBase GetTrackedObject()
		{
			return m_trackedObject;
		}
		
		/// <summary>
		/// Base effects report no blending.
		/// </summary>
		public virtual bool IsBlendEnabled()
		{
			return false;
		}

		/// <summary>
		/// Resets every field to its default, reusing the existing vector and matrix objects when
		/// present so a recycled effect keeps its allocations. Defaults: state dead, white colors,
		/// emissive 0, scale and time scale 1, identity transforms, no textures, no tracking, and a
		/// pivot offset with w set to 1.
		/// </summary>
		protected virtual void InitBaseFX()
		{
			m_state = STATE_DEAD;
			m_visible = true;
			m_usePool = false;
			
			m_shaderFamily = null;
			m_shaderFeatures = 0;
			
			if (m_color == null)
			{
				m_color = new RxVector4(1.0, 1.0, 1.0, 1.0);
			}
			else
			{
				m_color.Set(1.0, 1.0, 1.0, 1.0);
			}
			
			m_animColor = null;
			
			if (m_color1 == null)
			{
				m_color1 = new RxVector4(1.0, 1.0, 1.0, 1.0);
			}
			else
			{
				m_color1.Set(1.0, 1.0, 1.0, 1.0);
			}
			
			m_animColor1 = null;
			m_emissive = 0;
			m_animEmissive = null;
			m_texture0 = null;
			m_animTexture0 = null;
			m_texture1 = null;
			m_animTexture1 = null;
			m_refractionTexture = null;
			m_refractionAnimTexture = null;
			m_refractionBumpScale = 1;
			m_frameBlend = 0;
			
			if (m_uvTransform0 == null)
			{
				m_uvTransform0 = new RxUVTransform();
			}
			else
			{
				m_uvTransform0.Identity();
			}
			
			m_animUVTransform0 = null;
			
			if (m_uvTransform1 == null)
			{
				m_uvTransform1 = new RxUVTransform();
			}
			else
			{
				m_uvTransform1.Identity();
			}
			
			m_animUVTransform1 = null;
			m_scale = 1;
			m_animScale = null;
			m_animTranslate = null;
			m_depthBias = 0;
			m_envDepthBias = 0;
			
			if (m_initWorldMatrix == null)
			{
				m_initWorldMatrix = new RxMatrix4x4();
			}
			else
			{
				m_initWorldMatrix.Identity();
			}
			
			if (m_worldMatrix == null)
			{
				m_worldMatrix = new RxMatrix4x4();
			}
			else
			{
				m_worldMatrix.Identity();
			}
			
			if (m_trackedMatrix == null)
			{
				m_trackedMatrix = new RxMatrix4x4();
			}
			else
			{
				m_trackedMatrix.Identity();
			}
			
			if (m_targetedMatrix == null)
			{
				m_targetedMatrix = new RxMatrix4x4();
			}
			else
			{
				m_targetedMatrix.Identity();
			}
			
			if (m_accumWorldMatrix == null)
			{
				m_accumWorldMatrix = new RxMatrix4x4();
			}
			else
			{
				m_accumWorldMatrix.Identity();
			}
			
			if (m_texcMatrix0 == null)
			{
				m_texcMatrix0 = new RxMatrix4x4();
			}
			else
			{
				m_texcMatrix0.Identity();
			}
			
			if (m_texcMatrix1 == null)
			{
				m_texcMatrix1 = new RxMatrix4x4();
			}
			else
			{
				m_texcMatrix1.Identity();
			}
			
			m_trackedObject = null;
			// -1 means no joint; AccumulateMatrix then uses the object's scene transform alone.
			m_trackedJointIndex = -1;
			m_keepTracking = false;
			m_ignoreOrientation = false;
			m_targetedObject = null;
			m_keepTargeting = false;
			m_targetOffset = null;
			
			if (m_targetPivotOffset == null)
			{
				m_targetPivotOffset = new RxVector4(0.0, 0.0, 0.0, 1.0);
			}
			else
			{
				m_targetPivotOffset.Set(0.0, 0.0, 0.0, 1.0);
			}
			
			// Zero distance scales; AccumulateMatrix multiplies them by the distance before
			// clamping, so these defaults alone yield a product of 0.
			if (m_targetDistScale == null)
			{
				m_targetDistScale = new RxVector4(0.0, 0.0, 0.0, 0.0);
			}
			else
			{
				m_targetDistScale.Set(0.0, 0.0, 0.0, 0.0);
			}
			
			if (m_targetDistScaleMin == null)
			{
				m_targetDistScaleMin = new RxVector4(0.0, 0.0, 0.0, 0.0);
			}
			else
			{
				m_targetDistScaleMin.Set(0.0, 0.0, 0.0, 0.0);
			}
			
			if (m_targetDistScaleMax == null)
			{
				m_targetDistScaleMax = new RxVector4(0.0, 0.0, 0.0, 0.0);
			}
			else
			{
				m_targetDistScaleMax.Set(0.0, 0.0, 0.0, 0.0);
			}
			
			m_startTime = 0;
			m_endTime = 0;
			m_age = 0;
			m_timeScale = 1.0;
			m_spawnCallback = null;
		}
		
		/// <summary>
		/// Copies a template effect into this one. Animated parameters and sprite sheets get new
		/// instances through AllocInstance with this effect's m_usePool, so each copy animates on
		/// its own. Textures go through ChangeRefs, and vectors and matrices are copied into this
		/// effect's own objects, which must already exist. Tracked and targeted objects, the target
		/// offset vector and the spawn callback are shared by reference, and the result is false if
		/// any instance allocation returned null.
		/// </summary>
		protected virtual bool CopyFX(RxWorldBaseFX src)
		{
			bool ret = true;
			m_state = src.m_state;
			m_visible = src.m_visible;
			m_shaderFamily = src.m_shaderFamily;
			m_shaderFeatures = src.m_shaderFeatures;
			m_color.Copy(src.m_color);
			// Each animated field is cleared before its allocation, so a missing source or a
			// failed allocation leaves it null rather than pointing at an older instance.
			m_animColor = null;
			
			if (src.m_animColor != null)
			{
				m_animColor = (RxAnimatedParamVector4) src.m_animColor.AllocInstance(m_usePool);
				ret = ret && m_animColor != null;
			}
			
			m_color1.Copy(src.m_color1);
			m_animColor1 = null;
			
			if (src.m_animColor1 != null)
			{
				m_animColor1 = (RxAnimatedParamVector4) src.m_animColor1.AllocInstance(m_usePool);
				ret = ret && m_animColor1 != null;
			}
			
			m_emissive = src.m_emissive;
			m_animEmissive = null;
			
			if (src.m_animEmissive != null)
			{
				m_animEmissive = (RxAnimatedParamScalar) src.m_animEmissive.AllocInstance(m_usePool);
				ret = ret && m_animEmissive != null;
			}
			
			m_texture0 = (RxGPUTexture2D) RxGPUResource.ChangeRefs(m_texture0, src.m_texture0);
			m_animTexture0 = null;
			
			if (src.m_animTexture0 != null)
			{
				m_animTexture0 = src.m_animTexture0.AllocInstance(m_usePool);
				ret = ret && m_animTexture0 != null;
			}
			
			m_texture1 = (RxGPUTexture2D) RxGPUResource.ChangeRefs(m_texture1, src.m_texture1);
			m_animTexture1 = null;
			
			if (src.m_animTexture1 != null)
			{
				m_animTexture1 = src.m_animTexture1.AllocInstance(m_usePool);
				ret = ret && m_animTexture1 != null;
			}
			
			m_refractionTexture = (RxGPUTexture2D) RxGPUResource.ChangeRefs(m_refractionTexture, src.m_refractionTexture);
			m_refractionAnimTexture = null;
			
			if (src.m_refractionAnimTexture != null)
			{
				m_refractionAnimTexture = src.m_refractionAnimTexture.AllocInstance(m_usePool);
				ret = ret && m_refractionAnimTexture != null;
			}
			
			m_refractionBumpScale = src.m_refractionBumpScale;
			m_frameBlend = src.m_frameBlend;
			m_uvTransform0.Copy(src.m_uvTransform0);
			m_animUVTransform0 = null;
			
			if (src.m_animUVTransform0 != null)
			{
				m_animUVTransform0 = (RxAnimatedParamUVTransform) src.m_animUVTransform0.AllocInstance(m_usePool);
				ret = ret && m_animUVTransform0 != null;
			}
			
			m_uvTransform1.Copy(src.m_uvTransform1);
			m_animUVTransform1 = null;
			
			if (src.m_animUVTransform1 != null)
			{
				m_animUVTransform1 = (RxAnimatedParamUVTransform) src.m_animUVTransform1.AllocInstance(m_usePool);
				ret = ret && m_animUVTransform1 != null;
			}
			
			m_scale = src.m_scale;
			m_animScale = null;
			
			if (src.m_animScale != null)
			{
				m_animScale = (RxAnimatedParamScalar) src.m_animScale.AllocInstance(m_usePool);
				ret = ret && m_animScale != null;
			}
			
			m_animTranslate = null;
			
			if (src.m_animTranslate != null)
			{
				m_animTranslate = (RxAnimatedParamVector4) src.m_animTranslate.AllocInstance(m_usePool);
				ret = ret && m_animTranslate != null;
			}
			
			m_depthBias = src.m_depthBias;
			m_envDepthBias = src.m_envDepthBias;
			m_initWorldMatrix.Copy(src.m_initWorldMatrix);
			m_worldMatrix.Copy(src.m_worldMatrix);
			m_trackedMatrix.Copy(src.m_trackedMatrix);
			m_targetedMatrix.Copy(src.m_targetedMatrix);
			m_accumWorldMatrix.Copy(src.m_accumWorldMatrix);
			m_texcMatrix0.Copy(src.m_texcMatrix0);
			m_texcMatrix1.Copy(src.m_texcMatrix1);
			m_trackedObject = src.m_trackedObject;
			m_trackedJointIndex = src.m_trackedJointIndex;
			m_keepTracking = src.m_keepTracking;
			m_ignoreOrientation = src.m_ignoreOrientation;
			m_targetedObject = src.m_targetedObject;
			m_keepTargeting = src.m_keepTargeting;
			m_targetOffset = src.m_targetOffset;
			m_targetPivotOffset.Copy(src.m_targetPivotOffset);
			m_targetDistScale.Copy(src.m_targetDistScale);
			m_targetDistScaleMin.Copy(src.m_targetDistScaleMin);
			m_targetDistScaleMax.Copy(src.m_targetDistScaleMax);
			m_startTime = src.m_startTime;
			m_endTime = src.m_endTime;
			m_age = src.m_age;
			m_timeScale = src.m_timeScale;
			m_spawnCallback = src.m_spawnCallback;
			return ret;
		}
		
		/// <summary>
		/// Returns FEATURE_DUAL_TEXTURE when a second texture is present and FEATURE_REFRACTING when
		/// a refraction texture is present. A plain texture takes priority over a sprite sheet for
		/// each slot. Without a primary texture the method warns and returns 0, and the other slots
		/// are not set.
		/// </summary>
		protected virtual uint ParseTexturesFromXML(RxXMLNode node, string xmlURL, dynamic imageMap, dynamic spriteSheetMap)
		{
			uint texFlags = 0;
			
			// Attributes are read by name; a null or empty value counts as absent for that slot.
			dynamic attributes = node.GetAttributes();
			
			string texture = attributes["texture"];
			string sprite_sheet = attributes["spriteSheet"];
			string texture2 = attributes["texture2"];
			string sprite_sheet2 = attributes["spriteSheet2"];
			string refraction_texture = attributes["refractionTexture"];
			string refraction_sprite_sheet = attributes["refractionSpriteSheet"];
			
			// Within a slot, the plain texture attribute wins over the sprite-sheet attribute, and
			// the asset field is set to null when neither is given.
			if (!string.IsNullOrEmpty(texture))
			{
				m_texture0Asset = imageMap[texture];
			}
			else if (!string.IsNullOrEmpty(sprite_sheet))
			{
				m_texture0Asset = spriteSheetMap[sprite_sheet];
			}
			else
			{
				m_texture0Asset = null;
			}

			if (!string.IsNullOrEmpty(texture2))
			{
				m_texture1Asset = imageMap[texture2];
			}
			else if (!string.IsNullOrEmpty(sprite_sheet2))
			{
				m_texture1Asset = spriteSheetMap[sprite_sheet2];
			}
			else
			{
				m_texture1Asset = null;
			}
			
			if (!string.IsNullOrEmpty(refraction_texture))
			{
				m_textureRefractionAsset = imageMap[refraction_texture];
			}
			else if (!string.IsNullOrEmpty(refraction_sprite_sheet))
			{
				m_textureRefractionAsset = spriteSheetMap[refraction_sprite_sheet];
			}
			else
			{
				m_textureRefractionAsset = null;
			}

			if (m_texture0Asset != null)
			{
				// A sprite-sheet asset becomes a new animated sheet. Any other asset supplies a
				// GPU texture, which may still be null while the image is not available; in that
				// case a handler is registered with OnReady to fetch it later.
				if (m_texture0Asset is RxAssetSpriteSheet)
				{
					SetAnimTexture0(new RxAnimTextureSheet((RxAssetSpriteSheet) m_texture0Asset));
				}
				else
				{
					RxGPUTexture2D tex = m_texture0Asset.GetGPUTexture();

					SetTexture0(tex);
					
					if (tex == null)
					{
						m_texture0Asset.OnReady(new Action(OnTexture0Ready));
					}
				}
			}
			else
			{
				string name = attributes["name"];
				RxLog.Warning("No textures or spritesheets specified for model: " + xmlURL + " (" + name + ")", null);
				// Returning here leaves the texture1 and refraction assets resolved but not
				// applied, and the result 0 carries no feature flags.
				return texFlags;
			}
			
			// Other textures and sprite sheets are optional. If not specified, they are set explicitly to null
			// (although probably already are, if no parent is specified).
			
			if (m_texture1Asset != null)
			{
				// Flags are added for each optional slot that is present; for example, texture2
				// given with no refraction texture gives FEATURE_DUAL_TEXTURE alone.
				texFlags |= RxShaderFamilyBaseFX.FEATURE_DUAL_TEXTURE;
				
				if (m_texture1Asset is RxAssetSpriteSheet)
				{
					SetAnimTexture1(new RxAnimTextureSheet((RxAssetSpriteSheet) m_texture1Asset));
				}
				else
				{
					RxGPUTexture2D tex = m_texture1Asset.GetGPUTexture();
					
					SetTexture1(tex);

					if (tex == null)
					{
						m_texture1Asset.OnReady(new Action(OnTexture1Ready));
					}
				}
			}
			
			if (m_textureRefractionAsset != null)
			{
				texFlags |= RxShaderFamilyBaseFX.FEATURE_REFRACTING;
				
				if (m_textureRefractionAsset is RxAssetSpriteSheet)
				{
					SetRefractionAnimTexture(new RxAnimTextureSheet((RxAssetSpriteSheet) m_textureRefractionAsset));
				}
				else
				{
					RxGPUTexture2D tex = m_textureRefractionAsset.GetGPUTexture();
					
					SetRefractionTexture(tex);

					if (tex == null)
					{
						m_textureRefractionAsset.OnReady(new Action(OnRefractionTextureReady));
					}
				}
			}

			return texFlags;
		}
		
		/// <summary>
		/// Rebuilds m_accumWorldMatrix from the world, tracked and targeted matrices. Tracking
		/// refreshes m_trackedMatrix from the object or joint, and targeting rebuilds
		/// m_targetedMatrix so the effect faces the target. The final product applies the tracked
		/// matrix fully, or only its translation when m_ignoreOrientation is set. Every pooled
		/// temporary is freed before the method returns.
		/// </summary>
		protected virtual void AccumulateMatrix()
		{
			if (m_trackedObject != null)
			{
				RxMatrix4x4 obj_matrix = m_trackedObject.sceneTransform;
				RxMatrix4x4 joint_matrix = null;
				
				// A joint is used only when a joint index is set, the object has a mesh and a
				// skeleton, the mapped index is below the skeleton's joint count and
				// GetJointSpaceMatrix succeeds. Otherwise the object's scene transform is used
				// alone.
				if (m_trackedJointIndex != -1 && m_trackedObject.mesh != null && m_trackedObject.GetSkeleton() != null)
				{
					uint jointIndex = m_trackedObject.GetJointIndex((uint) m_trackedJointIndex);
					
					if (jointIndex < m_trackedObject.GetSkeleton().GetNumJoints())
					{
						joint_matrix = RxMatrix4x4.PoolAlloc();
						
						if (!m_trackedObject.GetJointSpaceMatrix(joint_matrix, jointIndex))
						{
							RxMatrix4x4.PoolFree(joint_matrix);
							joint_matrix = null;
						}
					}
				}
				
				if (joint_matrix != null)
				{
					// The joint-space matrix is combined with the object's scene transform into
					// m_trackedMatrix.
					RxMatrix4x4.Mul4x3(m_trackedMatrix, joint_matrix, obj_matrix);
				}
				else
				{
					m_trackedMatrix.Copy(obj_matrix);
				}
				
				if (joint_matrix != null)
				{
					RxMatrix4x4.PoolFree(joint_matrix);
					joint_matrix = null;
				}
			}
			
			// The target point is the targeted object's position plus m_targetOffset, each skipped
			// when null; with only an offset, the target is that world point.
			if (m_targetedObject != null || m_targetOffset != null)
			{
				RxVector4 face = RxVector4.PoolAlloc();
				RxVector4 side = RxVector4.PoolAlloc();
				RxVector4 dirn = RxVector4.PoolAlloc();
				RxVector4 targ = RxVector4.PoolAlloc();
				RxVector4 diff = RxVector4.PoolAlloc();
				
				// Compute desired position.
				targ.x = 0;
				targ.y = 0;
				targ.z = 0;
				
				if (m_targetedObject != null)
				{
					targ.x += m_targetedObject.position.x;
					targ.y += m_targetedObject.position.y;
					targ.z += m_targetedObject.position.z;
				}
				
				if (m_targetOffset != null)
				{
					targ.x += m_targetOffset.x;
					targ.y += m_targetOffset.y;
					targ.z += m_targetOffset.z;
				}
				
				// Compute face/side based on current accumulated world matrix,
				// however use only orientation for that, ignore scale and translation.
				// Besides that, the computed side/face vectors define the final transformation orientation.
				if (m_ignoreOrientation)
				{
					// This temporary accumulation supplies the current axes and position; the
					// final product at the end of the method overwrites it.
					m_accumWorldMatrix.Copy(m_worldMatrix);
					m_accumWorldMatrix.PostMulTranslate(m_trackedMatrix.m30, m_trackedMatrix.m31, m_trackedMatrix.m32);
				}
				else
				{
					RxMatrix4x4.Mul4x3(m_accumWorldMatrix, m_worldMatrix, m_trackedMatrix);
				}
				
				// Row 0 gives the current facing axis, row 1 the side axis and row 3 the current
				// position.
				face.x = m_accumWorldMatrix.m00;
				face.y = m_accumWorldMatrix.m01;
				face.z = m_accumWorldMatrix.m02;
				side.x = m_accumWorldMatrix.m10;
				side.y = m_accumWorldMatrix.m11;
				side.z = m_accumWorldMatrix.m12;
				dirn.x = m_accumWorldMatrix.m30;
				dirn.y = m_accumWorldMatrix.m31;
				dirn.z = m_accumWorldMatrix.m32;
				
				// diff points from the effect to the target; with the effect at (0,0,0) and the
				// target at (0,3,4), d2 is 25 and dabs is 5.
				RxVector4.Sub(diff, targ, dirn);
				double d2 = diff.MagnitudeSquared3();
				double dabs = 0;
				
				// Avoid division by 0 and skip work with very close objects.
				if (d2 > 0.1 * 0.1)
				{
					dabs = _root.Math.sqrt(d2);
					RxVector4.DivScalar(diff, diff, dabs);
					
					// face becomes side cross direction, normalized, and side is rebuilt as
					// direction cross face, giving three perpendicular unit rows with the
					// direction as the third axis. When the target is within 0.1 units none of
					// this runs, and m_targetedMatrix keeps its previous value.
					RxVector4.CrossProduct3(face, side, diff);
					RxVector4.Normalize3(face, face);
					RxVector4.CrossProduct3(side, diff, face);
					
					RxMatrix4x4 orientation = RxMatrix4x4.PoolAlloc();
						
					orientation.m00 = face.x;
					orientation.m01 = face.y;
					orientation.m02 = face.z;
					orientation.m03 = 0;
						
					orientation.m10 = side.x;
					orientation.m11 = side.y;
					orientation.m12 = side.z;
					orientation.m13 = 0;
						
					orientation.m20 = diff.x;
					orientation.m21 = diff.y;
					orientation.m22 = diff.z;
					orientation.m23 = 0;
						
					orientation.m30 = 0;
					orientation.m31 = 0;
					orientation.m32 = 0;
					orientation.m33 = 1;
					
					// The pivot offset comes first, then the distance-based scale, then the
					// orientation. With m_targetDistScale.x at 0.5 and a distance of 4, the x
					// scale is 2 before clamping with the Min and Max x components.
					m_targetedMatrix.Translate(-m_targetPivotOffset.x, -m_targetPivotOffset.y, -m_targetPivotOffset.z);
					
					double sx = RxMath.ClampNumber(m_targetDistScale.x * dabs, m_targetDistScaleMin.x, m_targetDistScaleMax.x);
					double sy = RxMath.ClampNumber(m_targetDistScale.y * dabs, m_targetDistScaleMin.y, m_targetDistScaleMax.y);
					double sz = RxMath.ClampNumber(m_targetDistScale.z * dabs, m_targetDistScaleMin.z, m_targetDistScaleMax.z);
					
					m_targetedMatrix.PostMulScale(sx, sy, sz);
					
					RxMatrix4x4.Mul4x3(m_targetedMatrix, m_targetedMatrix, orientation);
					
					RxMatrix4x4.PoolFree(orientation);
					orientation = null;
				}
				
				RxVector4.PoolFree(targ);
				targ = null;
				
				RxVector4.PoolFree(diff);
				diff = null;

				RxVector4.PoolFree(dirn);
				dirn = null;
				
				RxVector4.PoolFree(side);
				side = null;
				
				RxVector4.PoolFree(face);
				face = null;
			}

			// Final result: the world matrix combined with the targeted matrix, then the tracked
			// transform. With m_ignoreOrientation, only the tracked position m30..m32 is added, so
			// the effect follows the object without turning with it.
			RxMatrix4x4.Mul4x3(m_accumWorldMatrix, m_worldMatrix, m_targetedMatrix);

			if (m_ignoreOrientation)
			{
				m_accumWorldMatrix.PostMulTranslate(m_trackedMatrix.m30, m_trackedMatrix.m31, m_trackedMatrix.m32);
			}
			else
			{
				RxMatrix4x4.Mul4x3(m_accumWorldMatrix, m_accumWorldMatrix, m_trackedMatrix);
			}
		}

		/// <summary>
		/// Registered with the asset's OnReady when the texture was not yet available during
		/// parsing; it fetches the texture again and stores it through SetTexture0.
		/// </summary>
		private void OnTexture0Ready()
		{
			SetTexture0(m_texture0Asset.GetGPUTexture());
		}
		
		/// <summary>
		/// Same as OnTexture0Ready, for the secondary slot through SetTexture1.
		/// </summary>
		private void OnTexture1Ready()
		{
			SetTexture1(m_texture1Asset.GetGPUTexture());
		}
		
		/// <summary>
		/// Same as OnTexture0Ready, for the refraction slot through SetRefractionTexture.
		/// </summary>
		private void OnRefractionTextureReady()
		{
			SetRefractionTexture(m_textureRefractionAsset.GetGPUTexture());
		}
	}
}
