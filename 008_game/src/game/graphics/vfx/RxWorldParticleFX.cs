/*
 * Runs a particle emitter as a world effect. ParseFromXML creates the prototype's emitter with a
 * particle count, facing flag and blend mode. AllocInstance builds an instance, pooled or new;
 * CopyFX gives it its own emitter through the prototype emitter's AllocInstance, and the new
 * emitter is then pointed at the instance. Spawn fills the emitter's base-particle and randomness
 * records from the spawn and emitter params, emits, and may cap the end time. Render passes
 * matrices, colours, the emitter and refraction settings to the particle shader family, and the
 * emitter does the draw.
 */
using System;
using away3d;
using engine.asset;
using engine.core;
using engine.math;
using engine.graphics;
using engine.graphics.animation;
using engine.graphics.vfx;
using engine.graphics.material;
using engine.graphics.shader;
using engine.graphics.camera;
using game.graphics.shader;
using game.graphics.particles;
using game.actor;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using String = System.String;
using Object = System.Object;

namespace game.graphics.vfx
{
	public class RxWorldParticleFX : RxWorldBaseFX
	{
		private Stage3DProxy m_stage3DProxy;
		private RxParticleEmitter m_particleEmitter;
		/// <summary>
		/// Copied from the prototype in CopyFX and replaced at Spawn with the params from the spawn
		/// data.
		/// </summary>
		private RxParticleEmitterParams m_emitterParams;
		
		private static RxObjectPool s_pool;
		private static PSGetIndex s_attribIndex;
		
		
		// constructor
		public RxWorldParticleFX(RxParticleEmitter particleEmitter, Stage3DProxy stage3DProxy)
		{
			InitParticleFX(particleEmitter, stage3DProxy);
		}
		
		
		// initialize the vfx
		private void InitParticleFX(RxParticleEmitter particleEmitter, Stage3DProxy stage3DProxy)
		{
			m_stage3DProxy = stage3DProxy;
			m_particleEmitter = particleEmitter;
			m_emitterParams = null;
		}
		
	
		// copy the vfx
		override protected bool CopyFX(RxWorldBaseFX src)
		{
			RxWorldParticleFX vfx = src as RxWorldParticleFX;
			if (vfx == null)
			{
				RxLog.Error("RxWorldParticleFX.CopyFX() invalid src vfx");
				return false;
			}
			
			bool status = base.CopyFX(vfx);
			if (status)
			{
				// The emitter instance uses this object's pool flag, which AllocInstance sets
				// before calling CopyFX. A null emitter makes the copy fail.
				m_particleEmitter = vfx.m_particleEmitter.AllocInstance(m_usePool);
				m_emitterParams = vfx.m_emitterParams;
				status = status && (m_particleEmitter != null);
			}
			return status;
		}
		
		
		// allocate a vfx instance
		override public RxWorldBaseFX AllocInstance(bool usePool, RxWorldFXParamsBase _params)
		{
			RxWorldParticleFX vfx = usePool ? PoolAlloc() : new RxWorldParticleFX(null, m_stage3DProxy);
			if (vfx != null)
			{
				vfx.m_usePool = usePool;
				vfx.InitParticleFX(null, m_stage3DProxy);
				// If copying or animation instancing fails, DeleteInstance releases the object and
				// null is returned.
				if (!vfx.CopyFX(this) || !vfx.InstanceAnimParams(_params))
				{
					vfx.DeleteInstance();
					vfx = null;
				}
				else
				{
					// The copied emitter is pointed at the new instance rather than the prototype
					// whose emitter it came from.
					vfx.m_particleEmitter.SetWorldFX(vfx);
				}
			}
			return vfx;
		}
		
		
		// free an intance of a vfx
		override public void DeleteInstance()
		{
			if (m_usePool)
			{
				PoolFree(this);
			}
			
			// An instance releases its emitter with DeleteInstance, while Delete below uses the
			// emitter's Delete.
			if (m_particleEmitter != null)
			{
				m_particleEmitter.DeleteInstance();
				m_particleEmitter = null;
			}
			base.DeleteInstance();
		}
		
		
		// release the resources of a vfx
		override public void Delete()
		{
			if (m_particleEmitter != null)
			{
				m_particleEmitter.Delete();
				m_particleEmitter = null;
			}
			base.Delete();
		}
		
		
		// parse a vfx element from xml
		override public bool ParseFromXML(RxXMLNode node, String xmlURL, Object imageMap, Object spriteSheetMap, RxAssetManager assetManager)
		{
			uint shaderFeatures = ParseTexturesFromXML(node, xmlURL, imageMap, spriteSheetMap);
			
			Object attribs = node.GetAttributes();
			
			string refractionScaleStr = GetAttribute(attribs, "refractionScale");
			string blendModeStr = GetAttribute(attribs, "blendMode");
			string numParticlesStr = GetAttribute(attribs, "numParticles");
			uint numParticles = PSConverter.ToUInt(numParticlesStr);
			
			// Facing stays on unless the attribute is exactly "0".
			bool facing = (GetAttribute(attribs, "facing") != "0");
			
			// Counts below 1 are raised to 1, so the emitter always has at least one particle; for
			// example, numParticles="0" gives 1.
			if (numParticles < 1)
			{
				numParticles = 1;
			}
				
			// The emitter is created on the prototype with this effect as its owner. The blend
			// mode below is set on the emitter, not on the effect.
			m_particleEmitter = new RxParticleEmitter(this);
			m_particleEmitter.Create(numParticles, facing);
			
			if (PSConverter.ToBoolean(refractionScaleStr))
			{
				SetRefractionBumpScale(PSConverter.ToNumber(refractionScaleStr));
			}
			
			Vector<uint> blendMode = Stage3DProxy.GetBlendModeEnums(blendModeStr);
			m_particleEmitter.SetBlendMode(blendMode[0], blendMode[1]);
			SetShaderFeatures(shaderFeatures);
			return true;
		}
		
		
		// update the whether vfx or it's individual elements are visible
		override public bool UpdateVisibility(RxCamera3D camera)
		{
			// Tests the emitter's bounding box, placed by the accumulated world matrix, against
			// the camera frustum. An emitter must exist.
			m_visible = camera.IsBoundingBoxInFrustum(m_particleEmitter.GetBBox(), m_accumWorldMatrix);
			return m_visible;
		}
		
		
		// update the animated secondary color
		override public void UpdateVisuals(double scaledDeltaTime)
		{
			// Only the secondary colour is animated here; without an animation this does nothing.
			if (m_animColor1 != null)
			{
				m_animColor1.Update(scaledDeltaTime);
				m_color1.Copy(m_animColor1.GetValue());
			}
		}
		
		
		// draw the vfx on a pass - called from the parent vfx
		override public void Render(Stage3DProxy stage3DProxy, RxCamera3D camera, uint permutation, uint passIndex)
		{
			// Draws only while the effect is in the rendering state and was found visible.
			if (m_state != RxWorldBaseFX.STATE_RENDERING || !m_visible)
			{
				return;
			}
			
			RxShaderFamilyParticle shaderFamily = (RxShaderFamilyParticle)m_shaderFamily;
			shaderFamily.SetWorldMatrix(m_accumWorldMatrix);
			shaderFamily.SetTexcMatrix0(m_texcMatrix0);
			shaderFamily.SetTexcMatrix1(m_texcMatrix1);
			shaderFamily.SetColor(m_color);
			shaderFamily.SetColor1(m_color1);
			shaderFamily.SetEmitter(m_particleEmitter);
			shaderFamily.SetEmitterParams(m_emitterParams);
			shaderFamily.SetDepthBias(m_depthBias);
			// The shader parameters are cast to the UV-project type to set the refraction texture,
			// animated or static, and the bump scale.
			RxUVProjectShaderParameters projShader = (RxUVProjectShaderParameters)m_shaderFamily.GetShaderParameters();
			projShader.SetRefractionTexture(GetAnimOrNonAnimRefractionTexture());
			projShader.SetRefractionBumpScale(m_refractionBumpScale);
			
			// Because of &&, binding is skipped when constant setup fails, and the emitter draws
			// only when both succeed.
			if (shaderFamily.SetupConstants(stage3DProxy, permutation, null) && shaderFamily.BindResources(stage3DProxy, permutation, null))
			{
				m_particleEmitter.Render(stage3DProxy, shaderFamily, permutation, camera);
			}
		}
		
		
		// draw debug bounding box
		override public void RenderBounds(Stage3DProxy stage3DProxy, RxDebugRender debugRender, RxCamera3D camera, RxVector4 color, bool showBBox)
		{
			AxisAlignedBoundingBox bbox = m_particleEmitter.GetBBox();
			RxMatrix4x4 transform;
			transform = RxMatrix4x4.PoolAlloc();
			// Scales a unit shape to the box's full size and moves it to the box centre, then
			// applies the world matrix. For example, half extents (1, 2, 0.5) give a scale of (2,
			// 4, 1).
			transform.Scale(2.0 * (double)bbox._halfExtentsX, 2.0 * (double)bbox._halfExtentsY, 2.0 * (double)bbox._halfExtentsZ);
			transform.PostMulTranslate((double)bbox._centerX, (double)bbox._centerY, (double)bbox._centerZ);
			RxMatrix4x4.Mul4x3(transform, transform, m_accumWorldMatrix);
			
			if (showBBox)
				debugRender.DrawCube(stage3DProxy, camera, transform, color);
			else
				debugRender.DrawSphere(stage3DProxy, camera, transform, color);
				
			// The temporary matrix came from the matrix pool and is returned to it here.
			RxMatrix4x4.PoolFree(transform);
			transform = null;
		}
		
		
		/// <summary>
		/// Without an emitter or a base particle, Spawn returns before base.Spawn, so the effect
		/// does not start.
		/// </summary>
		override public void Spawn(RxWorldFXSpawnParamsBase spawnParams)
		{
			if (m_particleEmitter == null)
			{
				return;
			}
			
			RxWorldFXParams particleParams = spawnParams.m_params as RxWorldFXParams;
			// The spawn params must be RxWorldFXParams; this takes the emitter params that Render
			// later gives the shader.
			m_emitterParams = particleParams.GetEmitterParams();
			
			RxParticle particleBase = m_particleEmitter.GetParticleBase();
			if (particleBase == null)
			{
				return;
			}
			
			base.Spawn(spawnParams);
			
			// The base particle starts at the effect's origin; per-particle offsets come from the
			// randomness record below.
			particleBase.m_initPosX = 0;
			particleBase.m_initPosY = 0;
			particleBase.m_initPosZ = 0;
			
			RxVector4 velocity = m_emitterParams.m_velocity;
			particleBase.m_initVelX = velocity.x;
			particleBase.m_initVelY = velocity.y;
			particleBase.m_initVelZ = velocity.z;
			particleBase.m_initAngle = m_emitterParams.m_angle;
			particleBase.m_initAngularVel = m_emitterParams.m_angularVel;
			particleBase.m_width = particleParams.GetQuadWidth();
			particleBase.m_height = particleParams.GetQuadHeight();
			// The three times are start time, half life and lifetime. They match the start, mid
			// and end keys of scale and colour.
			particleBase.m_time0 = particleParams.GetStartTime();
			particleBase.m_time1 = m_emitterParams.m_halfLife;
			particleBase.m_time2 = m_emitterParams.m_lifeTime;
			
			RxAnimatedParamScalar animScale = particleParams.GetAnimScale();
			if (animScale != null)
			{
				particleBase.m_scale0 = animScale.GetValueStart();
				particleBase.m_scale1 = animScale.GetValueMid();
				particleBase.m_scale2 = animScale.GetValueEnd();
			}
			else
			{
				// With no animation, the scale is 1 and all three colours are opaque white.
				particleBase.m_scale0 = particleBase.m_scale1 = particleBase.m_scale2 = 1;
			}
			
			RxAnimatedParamVector4 animColor = particleParams.GetAnimColor();
			if (animColor != null)
			{
				particleBase.m_color0.Copy(animColor.GetValueStart());
				particleBase.m_color1.Copy(animColor.GetValueMid());
				particleBase.m_color2.Copy(animColor.GetValueEnd());
			}
			else
			{
				particleBase.m_color0.x = particleBase.m_color0.y = particleBase.m_color0.z = particleBase.m_color0.w = 1;
				particleBase.m_color1.x = particleBase.m_color1.y = particleBase.m_color1.z = particleBase.m_color1.w = 1;
				particleBase.m_color2.x = particleBase.m_color2.y = particleBase.m_color2.z = particleBase.m_color2.w = 1;
			}
			
			RxAnimatedParamScalar animEmissive = particleParams.GetAnimEmissive();
			if (animEmissive != null)
			{
				// Emissive is multiplied into each key colour's alpha. It is enabled only if the
				// three keys sum above 0: keys 0, 0.5 and 0 enable it, while all zeros disable it.
				particleBase.m_color0.w *= (float)animEmissive.GetValueStart();
				particleBase.m_color1.w *= (float)animEmissive.GetValueMid();
				particleBase.m_color2.w *= (float)animEmissive.GetValueEnd();
				m_particleEmitter.EnableEmissive(animEmissive.GetValueStart() + animEmissive.GetValueMid() + animEmissive.GetValueEnd() > 0);
			}
			else
			{
				m_particleEmitter.EnableEmissive(false);
			}
			
			// The same variable now fills the randomness record, whose fields hold random ranges
			// instead of base values.
			particleBase = m_particleEmitter.GetParticleRandomness();
			
			RxVector4 randPos = m_emitterParams.m_randPos;
			particleBase.m_initPosX = randPos.x;
			particleBase.m_initPosY = randPos.y;
			particleBase.m_initPosZ = randPos.z;
			
			RxVector4 randVel = m_emitterParams.m_randVel;
			particleBase.m_initVelX = randVel.x;
			particleBase.m_initVelY = randVel.y;
			particleBase.m_initVelZ = randVel.z;
			
			particleBase.m_initAngle = m_emitterParams.m_randAngle;
			particleBase.m_initAngularVel = m_emitterParams.m_randAngularVel;
			particleBase.m_width = 0;
			particleBase.m_height = 0;
			// Width and height get no randomness. One random time range covers all three times,
			// and one random scale range covers all three scales.
			particleBase.m_time0 = particleBase.m_time1 = particleBase.m_time2 = m_emitterParams.m_randTime;
			particleBase.m_scale0 = particleBase.m_scale1 = particleBase.m_scale2 = m_emitterParams.m_randScale;
			
			RxVector4 randColor = m_emitterParams.m_randColor;
			particleBase.m_color0.Copy(randColor);
			particleBase.m_color1.Copy(randColor);
			particleBase.m_color2.Copy(randColor);
			
			// Emits only after both the base and randomness records are filled.
			m_particleEmitter.Emit(m_emitterParams);
			
			if (m_emitterParams.m_repeat == 0)
			{
				// For a non-repeating emitter, the end time becomes the emitter lifetime if it is
				// unset (0 or less) or longer than that lifetime. With a lifetime of 3: an end
				// time of 5 becomes 3, 2 stays 2, and 0 becomes 3.
				if (m_endTime <= 0 || m_endTime > m_particleEmitter.GetLifeTime())
				{
					m_endTime = m_particleEmitter.GetLifeTime();
				}
			}
		}
		
		
		override public bool IsBlendEnabled()
		{
			// Blending is decided by the emitter, because ParseFromXML stores the blend mode
			// there.
			return m_particleEmitter.IsBlendEnabled();
		}
		
		
		virtual public RxParticleEmitter GetParticleEmitter()
		{
			return m_particleEmitter;
		}
		
		
		// create a pool of vfx objects
		public static void CreatePool(uint initSize, uint growSize)
		{
			// The factory makes effects with no emitter or proxy; ParseFromXML or CopyFX supplies
			// the emitter.
			s_pool = new engine.core.RxObjectPool(new Func<object>(() => new RxWorldParticleFX(null, null)), null, initSize, growSize, "WorldParticleFXPool");
		}
		
		
		// delete the pool of vfx objects
		public static void DeletePool()
		{
			s_pool.Delete();
			s_pool = null;
		}
		
		
		// allocate a vfx object from the pool
		public static RxWorldParticleFX PoolAlloc()
		{
			// A pooled object may keep state from earlier use, so the base and particle fields are
			// reset before return.
			RxWorldParticleFX vfx = (RxWorldParticleFX)s_pool.Alloc();
			if (vfx != null)
			{
				vfx.InitBaseFX();
				vfx.InitParticleFX(null, null);
			}
			return vfx;
		}
		
		
		// free a vfx object back to the pool
		public static void PoolFree(RxWorldParticleFX obj)
		{
			s_pool.Free(obj);
		}
		
		
		// read an xml attribute as a string
		private static string GetAttribute(Object attribs, string name)
		{
			if (s_attribIndex == null)
			{
				s_attribIndex = new PSGetIndex();
			}
			return s_attribIndex.GetIndexImplicitToString(attribs, name);
		}
	}
}
