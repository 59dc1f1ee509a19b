/*
 * Renders a mesh as a world effect, drawing each submesh through the shader family of its material
 * pass, using the effect's colours and emissive value. Instances are built from a prototype parsed
 * from XML. AllocInstance takes an object from the static pool or constructs one, resets its mesh
 * fields and copies the prototype. If the prototype has a model asset, SetModel attaches its mesh
 * at once or when the asset reports ready. Each frame, visibility is tested against the mesh
 * bounds, and RenderMesh draws nothing until a mesh is set. CreatePool must run before PoolAlloc
 * or PoolFree, which use s_pool directly.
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
using game.asset;
using game.graphics.shader;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using String = System.String;
using Object = System.Object;

namespace game.graphics.vfx
{
	public class RxWorldMeshFX : RxWorldMeshBaseFX
	{
		/// <summary>
		/// Shared by all instances; null before CreatePool and after DeletePool.
		/// </summary>
		private static RxObjectPool s_pool;
		/// <summary>
		/// Created on first use by GetAttribute and then reused for every attribute read.
		/// </summary>
		private static PSGetIndex s_attribIndex;
		
		private Mesh m_mesh;
		private Stage3DProxy m_stage3DProxy;
		private RxAssetModel m_model;
		/// <summary>
		/// Listener given to SetModel; OnModelLoaded calls it with this effect as its only
		/// argument.
		/// </summary>
		private Delegate m_onLoadListener;
		
		
		// constructor
		public RxWorldMeshFX(Mesh mesh, Stage3DProxy stage3DProxy)
		{
			InitMeshFX(mesh, stage3DProxy);
		}
		
		
		// create a pool of vfx objects
		public static void CreatePool(uint initSize, uint growSize)
		{
			// The factory makes blank effects with no mesh or stage proxy; PoolAlloc resets them
			// before each use.
			s_pool = new engine.core.RxObjectPool(new Func<object>(() => new RxWorldMeshFX(null, null)), null, initSize, growSize, "WorldMeshFXPool");
		}
		
		
		// delete the pool of vfx objects
		public static void DeletePool()
		{
			s_pool.Delete();
			s_pool = null;
		}
		
		
		// allocate a vfx object from the pool
		public static RxWorldMeshFX PoolAlloc()
		{
			// A pooled object may still hold state from its last use, so the base, mesh-base and
			// mesh fields are reset in that order. A null from the pool is passed straight back.
			RxWorldMeshFX vfx = (RxWorldMeshFX)s_pool.Alloc();
			if (vfx != null)
			{
				vfx.InitBaseFX();
				vfx.InitMeshBaseFX();
				vfx.InitMeshFX(null, null);
			}
			return vfx;
		}
		
		
		// free a vfx object back to the pool
		public static void PoolFree(RxWorldMeshFX obj)
		{
			s_pool.Free(obj);
		}
		
		
		// allocate a vfx instance
		override public RxWorldBaseFX AllocInstance(bool usePool, RxWorldFXParamsBase _params)
		{
			// The constructor already sets the mesh and proxy, but InitMeshFX runs on both paths
			// so pooled and new objects end up alike: prototype mesh and proxy, with no model or
			// listener.
			RxWorldMeshFX vfx = usePool ? PoolAlloc() : new RxWorldMeshFX(m_mesh, m_stage3DProxy);
			if (vfx != null)
			{
				vfx.m_usePool = usePool;
				vfx.InitMeshFX(m_mesh, m_stage3DProxy);
				// If copying or animation instancing fails, DeleteInstance releases the object,
				// returning it to the pool if pooled, and the caller gets null.
				if (!vfx.CopyFX(this) || !vfx.InstanceAnimParams(_params))
				{
					vfx.DeleteInstance();
					vfx = null;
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
			base.DeleteInstance();
		}
		
		
		// release the resources of a vfx
		override public void Delete()
		{
			if (m_model != null)
			{
				// Removes the ready callback that SetModel may have registered, so a model that
				// finishes loading later does not call OnModelLoaded on this deleted effect.
				m_model.RemoveReadyCallback(new Action(OnModelLoaded));
			}
			
			m_mesh = null;
			m_model = null;
			base.Delete();
		}
		
		
		// parse a vfx element from xml
		override public bool ParseFromXML(RxXMLNode node, String xmlURL, Object imageMap, Object spriteSheetMap, RxAssetManager assetManager)
		{
			// Texture parsing supplies the starting shader feature bits. Frame blend and lighting
			// are OR'd in below.
			uint shaderFeatures = ParseTexturesFromXML(node, xmlURL, imageMap, spriteSheetMap);
			
			Object attribs = node.GetAttributes();
			
			string refractionScaleStr = GetAttribute(attribs, "refractionScale");
			string blendModeStr = GetAttribute(attribs, "blendMode");
			
			string frameBlendStr = GetAttribute(attribs, "frameBlend");
			// Only the exact value "1" turns either flag on.
			bool twoSided = (GetAttribute(attribs, "twoSided") == "1");
			bool lighting = (GetAttribute(attribs, "lighting") == "1");
			
			if (PSConverter.ToBoolean(refractionScaleStr))
			{
				SetRefractionBumpScale(PSConverter.ToNumber(refractionScaleStr));
			}
			
			// A value must also parse to a nonzero integer. For example, frameBlend="0" leaves the
			// flag off and "2" sets OutputFrameBlend.
			if (PSConverter.ToBoolean(frameBlendStr) && PSConverter.ToInt(frameBlendStr) != 0)
			{
				shaderFeatures |= RxShaderFamilyModel.ShaderFeatures.OutputFrameBlend;
			}
			
			if (lighting)
			{
				shaderFeatures |= RxShaderFamilyModel.ShaderFeatures.Lighting;
			}
			
			// The first two entries of the parsed blend mode are passed as the pair to
			// SetBlendMode.
			Vector<uint> blendMode = Stage3DProxy.GetBlendModeEnums(blendModeStr);
			SetBlendMode(blendMode[0], blendMode[1]);
			SetTwoSided(twoSided);
			SetShaderFeatures(shaderFeatures);
			return true;
		}
		
		
		// update the whether vfx or it's individual elements are visible
		override public bool UpdateVisibility(RxCamera3D camera)
		{
			if (m_mesh != null && m_mesh.bounds != null)
			{
				// Builds the mesh's world matrix in m_meshMatrix: the scene transform, scaled
				// uniformly by m_scale, then combined with the accumulated world matrix.
				m_meshMatrix.Copy(m_mesh.sceneTransform);
				m_meshMatrix.PostMulScale(m_scale, m_scale, m_scale);
				RxMatrix4x4.Mul4x3(m_meshMatrix, m_meshMatrix, m_accumWorldMatrix);
				m_visible = camera.IsBoundingBoxInFrustum(m_mesh.bounds, m_meshMatrix);
			}
			else
			{
				// With no mesh or no bounds, for example while a model is still loading, the
				// effect counts as invisible.
				m_visible = false;
			}
			return m_visible;
		}
		
		
		// set the model
		virtual public void SetModel(RxAssetModel model, Delegate onLoadListener = null)
		{
			m_model = model;
			m_onLoadListener = onLoadListener;
			RxModel modelAsset = m_model.GetAsset();
			Mesh mesh = (modelAsset != null) ? modelAsset.mesh : null;
			// If the asset's mesh is not available yet, OnModelLoaded waits for the ready
			// callback. Otherwise it runs now, so the listener is called on both paths.
			if (mesh == null)
			{
				model.OnReady(new Action(OnModelLoaded));
			}
			else
			{
				OnModelLoaded();
			}
		}
		
		
		// set the mesh
		virtual public void SetMesh(Mesh mesh)
		{
			m_mesh = mesh;
			// A texture is taken only when none is set yet. It comes from the first submesh's
			// material and gets a reference added.
			if (m_mesh != null && m_texture0 == null)
			{
				Vector<SubMesh> submeshes = m_mesh.subMeshes;
				if (submeshes != null && submeshes.length > 0)
				{
					RxMaterial material = submeshes[0].material;
					if (material != null)
					{
						m_texture0 = material.GetTexture();
						if (m_texture0 != null)
						{
							m_texture0.AddReference();
						}
					}
				}
			}
		}
		
		
		// return the mesh
		virtual public Mesh GetMesh()
		{
			return m_mesh;
		}
		
		
		// copy the vfx
		override protected bool CopyFX(RxWorldBaseFX src)
		{
			RxWorldMeshFX vfx = src as RxWorldMeshFX;
			if (vfx == null)
			{
				RxLog.Error("RxWorldMeshFX.CopyFX() invalid src vfx");
				return false;
			}
			
			bool status = base.CopyFX(vfx);
			// Only a prototype that has a model passes it on. The copy then attaches the mesh, or
			// waits for it, through its own SetModel.
			if (status && vfx.m_model != null)
			{
				SetModel(vfx.m_model, vfx.m_onLoadListener);
			}
			return status;
		}
		
		
		// draw the vfx on a pass - called from the parent vfx
		override protected void RenderMesh(Stage3DProxy stage3DProxy, RxCamera3D camera, uint permutation, uint passIndex)
		{
			if (m_mesh == null)
			{
				return;
			}
			
			// Each submesh is drawn with its material's pass for passIndex; submeshes without a
			// material are skipped. Emissive RGB is fixed at 1, and m_emissive goes in the alpha.
			foreach (SubMesh subMesh in m_mesh.subMeshes)
			{
				RxMaterial material = subMesh.material;
				if (material == null)
				{
					continue;
				}
				
				RxMaterialPass pass = material.GetPass(passIndex);
				RxShaderFamilyBaseFX shaderFamily = (RxShaderFamilyBaseFX)pass.GetShaderFamily();
				shaderFamily.SetColor(m_color);
				shaderFamily.SetColor1(m_color1);
				shaderFamily.SetEmissiveRGBA(1.0, 1.0, 1.0, m_emissive);
				
				// Draws only when both steps succeed. Because of &&, BindResources is skipped if
				// SetupConstants fails.
				if (shaderFamily.SetupConstants(stage3DProxy, permutation, subMesh) && shaderFamily.BindResources(stage3DProxy, permutation, subMesh))
				{
					stage3DProxy.DrawTriangles(0, (int)subMesh.mesh.GetNumTriangles());
				}
			}
		}
		
		
		// initialize the vfx
		private void InitMeshFX(Mesh mesh, Stage3DProxy stage3DProxy)
		{
			m_stage3DProxy = stage3DProxy;
			// Clears any model and listener left from an earlier use, so a reused object does not
			// inherit them.
			m_model = null;
			m_onLoadListener = null;
			SetMesh(mesh);
		}
		
		
		// function invoked when an external model asset has finished loading
		private void OnModelLoaded()
		{
			// Runs either at once from SetModel or as the asset's ready callback. The listener is
			// called even when no asset was found.
			if (m_model != null)
			{
				RxModel modelAsset = m_model.GetAsset();
				if (modelAsset != null)
				{
					Mesh mesh = modelAsset.mesh;
					SetMesh(mesh);
				}
			}
			if (m_onLoadListener != null)
			{
				// DynamicInvoke passes one argument, so the listener must accept exactly one
				// parameter.
				m_onLoadListener.DynamicInvoke(this);
			}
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
