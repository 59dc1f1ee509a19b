using System;

using _root;
using engine.core;
using engine.math;
using away3d.primitives;
using engine.graphics;
using engine.graphics.camera;
using engine.graphics.vfx;
using engine.graphics.material;
using engine.asset;
using game.actor;
using game.graphics.shader;

namespace game.graphics.vfx
{
    /// <summary>
    /// Effect that puts an extra material pass into slot 1 of each material on a tracked model and
    /// can switch off the base pass. Instances can come from a shared pool.
    /// </summary>
    public class RxWorldMaterialFX : RxWorldBaseFX
    {
		#region CONSTANTS
		private static RxObjectPool s_pool;
		#endregion
		#region PRIVATE MEMBERS

		#pragma warning disable 1591
        private actor.RxActor			m_actor;
        private int						m_materialType;
		private RxModelBase				m_model;
		private RxMaterialPass			m_materialPass;
        private RxWorldMaterialFXParams	m_materialParams;
		#pragma warning restore 1591
		#endregion

		#region INIT/DEINIT

        public RxWorldMaterialFX(RxMaterialPass materialPass = null) : base()
        {
			InitMaterialFX(materialPass);
		}

		/// <summary>
		/// Create class pools
		/// </summary>
		public static void CreatePool(uint initSize, uint growSize)
		{
			// Pooled objects are built with no material pass; PoolAlloc sets them up again on each
			// allocation.
			s_pool = new RxObjectPool(new Func<object>(delegate(){ return new RxWorldMaterialFX(null); }),
				null, initSize, growSize, "WorldMaterialFXPool");
		} // CreatePool()

		/// <summary>
		/// Delete class pools
		/// </summary>
		public static void DeletePool()
		{
			// Must not be called before CreatePool, because s_pool would be null.
			s_pool.Delete();
			s_pool = null;
		} // DeletePool()

		/// <summary>
		/// Allocate an object from the pool
		/// </summary>
		public static RxWorldMaterialFX PoolAlloc()
		{
			var obj = (RxWorldMaterialFX)s_pool.Alloc();
			if(obj != null)
			{
				obj.InitBaseFX();
				obj.InitMaterialFX(null);
			}
			return obj;
		} // PoolAlloc()

		/// <summary>
		/// Free an object to the pool
		/// </summary>
		public static void PoolFree(RxWorldMaterialFX obj)
		{
			s_pool.Free(obj);
		} // PoolFree()

        public override RxWorldBaseFX AllocInstance(bool usePool, RxWorldFXParamsBase @params)
        {
            // The template's pass and params are instanced into the new object, so each spawned
            // effect owns its own copies. On failure the object goes back through DeleteInstance
            // and null is returned.
            var obj = !usePool ? new RxWorldMaterialFX(null) : PoolAlloc();
            if(obj != null)
            {
                obj.m_usePool = usePool;
				obj.InitMaterialFX(null);
				if (!obj.CopyFX(this) || !obj.InstanceAnimParams(@params))
				{
					obj.DeleteInstance();
					obj = null;
				}
            }//if(obj!=null)
            return obj;
        } // AllocInstance()

        public override void DeleteInstance()
        {
            if(m_usePool)
            {
                // The object is returned to the pool first and then cleaned up; Delete still runs
                // on it.
                PoolFree(this);
            }
            Delete();
            base.DeleteInstance();
        }//DeleteInstance()

        public override void Delete()
        {
			if (m_model != null)
                {
                    // Passing null clears slot 1 and turns the base pass back on for every node
                    // and submesh, undoing Apply no matter which masks were used.
                    var callback = new RxCallback(new Action<RxCallback, RxMaterial>(this.SetMaterialPassCallback), null);
                    m_model.ForAllMaterials(callback, uint.MaxValue, uint.MaxValue);
                    m_model = null;
                }

                if (m_materialPass != null)
                {
                    m_materialPass.Delete();
                    m_materialPass = null;
                }

				if(m_materialParams != null)
				{
					m_materialParams.Delete();
					m_materialParams = null;
				}

                if (m_actor != null)
                {
                    // Only detached from the actor when it was registered through one during
                    // Spawn.
                    m_actor.ClearMaterialFX(this, m_materialType);
                    m_actor = null;
                }

            base.Delete();
        } // Delete()

		#endregion
		
		#region MAIN METHODS

		/// <summary>
		/// Parses all fx definitions from an xml node
		/// </summary>
		/// <param name="node"> An instance of RxXMLNode to be parsed </param>
		/// <param name="xmlURL"> An URL corresponding to wherever these particle params are defined (for debugging purposes) </param>
		/// <param name="imageMap"> A map of image assets, keyed by texture name </param>
		/// <param name="spriteSheetMap"> A sprite sheet map </param>
        public override bool ParseFromXML(RxXMLNode node, string xmlURL, object imageMap, object spriteSheetMap, RxAssetManager assetManager)
        {
			dynamic attr = node.GetAttributes();

			// Set material pass and texture 
            m_materialPass = new RxMaterialPass();
            string strBuffer = attr["texture"];
			RxAssetImage texture;
			// imageMap is indexed by the texture attribute; the result is used as it is.
			texture = ((dynamic)imageMap)[strBuffer];
			m_materialPass.SetTextureAsset(texture);

            m_materialPass.ParseFromXML(node, assetManager, false);

            strBuffer = attr["shader"];
            var shaderFeatures = RxShaderFamilyWorldObject.GetShaderFeaturesFromName(strBuffer);
            m_materialPass.SetShaderFeatures(shaderFeatures);
			
			return true;
        } // ParseFromXML()

		/// <summary>
		/// Updates the fx visibility status depending on the current camera
		/// </summary>
		/// <param name="camera"> The active camera</param>
		/// <returns> True if visible, false otherwise </returns>
		public override bool UpdateVisibility(RxCamera3D camera)
		{
            // The effect counts as visible only while the model it is attached to is visible.
            m_visible = (m_model != null) && m_model.IsVisible();
			return m_visible;

		} // UpdateVisibility()

		/// <summary>
		/// Updates this fx visuals with the delta time supplied
		/// </summary>
		/// <param name="scaledDeltaTime"> The frame delta time with applied time scale </param>
		public override void UpdateVisuals(double scaledDeltaTime)
		{
            if (m_materialPass == null)
                return;

            base.UpdateVisuals(scaledDeltaTime);

            // The animated colour and emissive value are pushed into the pass every frame after
            // the base update has advanced them.
            m_materialPass.SetColor(m_color);
            m_materialPass.SetEmissiveRGBA(0.0, 0.0, 0.0, m_emissive);

            if(m_materialParams != null)
                m_materialParams.Update(scaledDeltaTime);

		} // UpdateVisuals()

        /// <summary>
        /// Spawns a new instance of this fx.
        /// </summary>
        /// <param name="spawnParams"> VFX spawn parameters </param>
		public override void Spawn(RxWorldFXSpawnParamsBase spawnParams)
		{
            // Spawning quietly does nothing when there is no model, mesh or material. In that case
            // the base Spawn never runs.
            m_model = spawnParams.m_trackedObject;
            if(m_model == null)
                return;

            var mesh = m_model.mesh;
            if(mesh == null)
                return;

            var material = mesh.material;
            if(material == null)
                return;

            base.Spawn(spawnParams);

            m_actor = ((RxWorldFXSpawnParams)spawnParams).m_actor;
            m_materialType = ((RxWorldFXSpawnParams)spawnParams).m_materialType;

            var matFXParams = spawnParams.m_params as RxWorldFXParams;
            if(m_materialParams != null)
                m_materialParams.Delete();
            m_materialParams = matFXParams.GetMaterialParams();

            // The params are instanced so that scaling and timing from this spawn do not
            // change the shared definition.
            if(m_materialParams != null)
                m_materialParams = m_materialParams.Instance();

            if(m_materialParams != null && m_materialPass != null)
            {

                var fadePlane = m_materialParams.GetFadePlane();
                if(fadePlane != null)
                {
                    var bb = mesh.bounds;
                    // Fade distances are scaled by the extent of the mesh bounds along the
                    // fade-plane normal: twice the sum of the absolute products of the normal
                    // components with the half extents. For example, normal (0,1,0) and half
                    // extents (1,3,2) give 6.
                    double maxDim = 2.0 * (_root.Math.abs(fadePlane.v.x * bb._halfExtentsX) + _root.Math.abs(fadePlane.v.y * bb._halfExtentsY) + _root.Math.abs(fadePlane.v.z * bb._halfExtentsZ));
                    m_materialParams.ScaleFadeDistances(maxDim);
                }

                m_materialParams.Start();

                m_materialPass.SetParams(m_materialParams);
            }

            // When an actor is set, it decides when to call Apply through SetMaterialFX; without
            // an actor, the effect is applied straight away.
            if(m_actor != null)
            {
                m_actor.SetMaterialFX(this, m_materialType);
            }
            else
            {
                Apply();
            }

		} // Spawn()

        public virtual void Apply()
        {
            if(m_model == null)
                return;

            var mesh = m_model.mesh;
            if(mesh == null)
                return;

            // Full masks mean every node and submesh, unless the material params narrow them down.
            uint nodeIDMask = uint.MaxValue;
            uint subMeshIDMask = uint.MaxValue;

            if(m_materialParams != null && m_materialPass != null)
            {
                nodeIDMask = m_materialParams.GetNodeIDsMask();
                subMeshIDMask = m_materialParams.GetSubMeshIDsMask();
            }

            var callback = new RxCallback(new Action<RxCallback, RxMaterial>(this.SetMaterialPassCallback), m_materialPass);
            m_model.ForAllMaterials(callback, nodeIDMask, subMeshIDMask);
        }

        public override void Kill()
        {
            base.Kill();

            // Removes the pass from every material straight away. The owned pass itself is only
            // freed in Delete.
            if(m_model != null && m_materialPass != null)
            {
                var callback = new RxCallback(new Action<RxCallback, RxMaterial>(this.SetMaterialPassCallback), null);
                m_model.ForAllMaterials(callback, uint.MaxValue, uint.MaxValue);
            }
        }
        
		/// <summary>
		/// Returns the attached node3d object
		/// </summary>
		/// <returns> The attached node3d object </returns> 
		public virtual RxModelBase GetModel()
		{
			return m_model;
		} // GetModel()

        /// <summary>
        /// Sets the material pass to be used as fx target.
        /// </summary>
        /// <param name="materialPass"> The target material pass </param>
        public virtual void SetMaterialPass(RxMaterialPass materialPass)
        {
            if (m_materialPass != null)
                m_materialPass.Delete();

            // The effect keeps its own instance of the pass, and the previous one is deleted.
            // Callers still own the pass they passed in.
            m_materialPass = materialPass == null ? null : materialPass.Instance();
        }

        public virtual RxMaterialPass GetMaterialPass()
        {
            return m_materialPass;
        }

		#endregion
		#region STATIC METHODS
		#endregion
		#region METHODS
		
		/// <summary>
		/// Copy fx properties from another fx instance.
		/// </summary>
		/// <param name="src"> The object to be copied </param>
		protected override bool CopyFX(RxWorldBaseFX src)
		{
			var fx = src as RxWorldMaterialFX;
			if(fx == null)
			{
				RxLog.Error("RxWorldMaterialFX.CopyFX() invalid src vfx", null);
				return false;
			}

			var result = base.CopyFX(fx);
			if(result)
			{
				SetMaterialPass(fx.m_materialPass);
				// The model reference is shared with the source and not copied.
				m_model = fx.m_model;

                m_materialParams = null;
                if(fx.m_materialParams != null)
                {
                    m_materialParams = fx.m_materialParams.Instance();
                    // Copying fails when the params instance could not be created.
                    result &= m_materialParams != null;
                }
			}
			return result;
		} // CopyFX()

        private void InitMaterialFX(RxMaterialPass materialPass)
        {
            SetMaterialPass(materialPass);
            m_model = null;
			m_materialParams = null;
        }

        private void SetMaterialPassCallback(RxCallback callback, RxMaterial material)
        {
            // Materials with only one pass have no slot 1 and are left untouched.
            if (material.GetNumPasses() <= 1)
                return;

            var pass = callback.m_data as RxMaterialPass;

            // Check if the base pass needs to be disabled 
            if (m_materialParams != null)
            {
                var basePass = material.GetPass(0);
                if (basePass != null)
                {
                    // The base pass is switched off only when a pass is being installed and the
                    // params ask for it; clearing with null always switches it back on.
                    bool enablePass = (pass == null) || !m_materialParams.IsBasePassDisabled();
                    basePass.Enable(enablePass);
                }
            }

            material.SetPass((uint)1, pass);
        }

		#endregion
	
    } // RxWorldMaterialFX
}
