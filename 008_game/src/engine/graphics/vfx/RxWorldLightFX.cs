/*
 * World effect that drives a point light. Instances come from a static pool or from new. A
 * template instance reads its range from XML, and AllocInstance clones the template into an
 * instance that has its own copy of the light but shares the mesh. Each frame, UpdateVisibility
 * places the light at the translation of the accumulated world matrix and frustum-tests a sphere
 * of scale times range. UpdateVisuals then pushes an alpha-premultiplied colour. AddRenderable
 * queues the instance with the mesh's shader family, and Render draws it with the range scaled
 * only for that call.
 */
#region

using System;
using engine.core;
using engine.math;
using engine.asset;
using engine.graphics;
using engine.graphics.shader;
using engine.graphics.animation;
using away3d;


using engine.graphics.camera;
using engine.graphics.lighting;
using PlayScript;
using PlayScript.DynamicRuntime;

#endregion

namespace engine.graphics.vfx
{
    public class RxWorldLightFX : RxWorldBaseFX
    {
        /// <summary>
        /// CreatePool must run before PoolAlloc, PoolFree or any pooled AllocInstance, because all
        /// of them dereference this field.
        /// </summary>
        private static RxObjectPool s_pool;
        /// <summary>
        /// Created lazily on the first ParseFromXML and then shared by all instances.
        /// </summary>
        private static PSGetIndex s_getIndex;
        private RxPointLight m_pointLight;
        private RxPointLightMesh m_pointLightMesh;

        public RxWorldLightFX(RxPointLight pointLight, RxPointLightMesh pointLightMesh)
        {
            InitLightFX(pointLight, pointLightMesh);
        }

        public static void CreatePool(uint initSize, uint growSize)
        {
            // The pool factory passes null light and mesh, so InitLightFX gives each pooled object
            // a blank RxPointLight of its own.
            s_pool = new RxObjectPool(new Func<object>(() => new RxWorldLightFX(null, null)), null, initSize, growSize, "WorldLightFXPool");
        }

        public static void DeletePool()
        {
            s_pool.Delete();
            s_pool = null;
        }

        public static RxWorldLightFX PoolAlloc()
        {
            RxWorldLightFX fx;

            // Alloc may return null, and in that case null is passed on to the caller without
            // initialisation.
            fx = (RxWorldLightFX)s_pool.Alloc();
            if (fx != null)
            {
                fx.InitBaseFX();
                // Passing nulls keeps the existing light object and its previous values and clears
                // the mesh. AllocInstance then copies the template's light and mesh over them.
                fx.InitLightFX(null, null);
            }
            return fx;
        }

        public static void PoolFree(RxWorldLightFX obj)
        {
            s_pool.Free(obj);
        }


        public override RxWorldBaseFX AllocInstance(bool usePool, RxWorldFXParamsBase @params)
        {
            RxWorldLightFX fx;

            fx = usePool == true ? PoolAlloc() : new RxWorldLightFX(null, null);
            if (fx != null)
            {
                fx.m_usePool = usePool;
                fx.InitLightFX(m_pointLight, m_pointLightMesh);
                // The || operator stops early, so InstanceAnimParams does not run when CopyFX
                // fails. On either failure the half-built instance is returned through
                // DeleteInstance and null is returned.
                if (fx.CopyFX(this) == false || fx.InstanceAnimParams(@params) == false)
                {
                    fx.DeleteInstance();
                    fx = null;
                }
            }
            return fx;
        }

        public override void DeleteInstance()
        {
            // The object goes back to the pool before the base cleanup runs.
            if (m_usePool == true)
                PoolFree(this);
            base.DeleteInstance();
        }

        public override bool ParseFromXML(RxXMLNode node, string xmlURL, object imageMap, object spriteSheetMap, RxAssetManager assetManager)
        {
            object attributes;
            double range;

            attributes = node.GetAttributes();
            if (s_getIndex == null)
                s_getIndex = new PSGetIndex();
            range = PSConverter.ToNumber(s_getIndex.GetIndexImplicitToString(attributes, "range"));
            // Any range that is not greater than 0 becomes 1; NaN also fails the test. For
            // example, range "0" gives 1 and range "5" gives 5.
            m_pointLight.SetRange(range > 0.0f ? range : 1.0f);
            return true;
        }

        public override bool UpdateVisibility(RxCamera3D camera)
        {
            double x, y, z;
            double radius;

            // m30, m31 and m32 are taken as the effect's world position.
            x = m_accumWorldMatrix.m30;
            y = m_accumWorldMatrix.m31;
            z = m_accumWorldMatrix.m32;
            m_pointLight.SetPosition(x, y, z);
            // The culling radius grows with the effect scale. For example, scale 2 with range 5
            // tests a sphere of radius 10.
            radius = m_scale * m_pointLight.GetRange();
            m_visible = camera.IsSphereInFrustum(x, y, z, radius, null);
            return m_visible;
        }

        public override void UpdateVisuals(double scaledDeltaTime)
        {
            base.UpdateVisuals(scaledDeltaTime);
            // The RGB values are multiplied by alpha. For example, colour (1, 0.5, 0, 0.5) becomes
            // (0.5, 0.25, 0, 0.5).
            m_pointLight.SetColorRGBA(m_color.x * m_color.w, m_color.y * m_color.w, m_color.z * m_color.w, m_color.w);
        }

        public override uint AddRenderable(uint pipelineStage, uint passIndex)
        {
            uint count = 0;
            // Returns 0 renderables unless the effect is in the rendering state and passed the
            // last visibility test.
            if (m_state != STATE_RENDERING || m_visible == false)
                return count;
            RxShaderFamilyBase shaderFamily = m_pointLightMesh.GetShaderFamily();
            if (shaderFamily != null)
            {
                uint shaderFeatures = m_pointLightMesh.GetShaderFeatures();
                count += shaderFamily.AddRenderable(m_renderable, shaderFeatures, pipelineStage, passIndex);
            }
            return count;
        }

        public override void Render(Stage3DProxy stage3DProxy, RxCamera3D camera, uint permutation, uint passIndex)
        {
            double range;

            // The range is scaled only for the draw and then restored. Without the restore, the
            // stored range would be multiplied by the scale again every frame.
            range = m_pointLight.GetRange();
            m_pointLight.SetRange(m_scale * range);
            m_pointLightMesh.Render(stage3DProxy, m_pointLight, camera, permutation);
            m_pointLight.SetRange(range);
        }

        public override void Spawn(RxWorldFXSpawnParamsBase spawnParams)
        {
            base.Spawn(spawnParams);
            // After the base spawn sets up the accumulated matrix and colour, the light takes that
            // position and colour straight away.
            m_pointLight.SetPosition(m_accumWorldMatrix.m30, m_accumWorldMatrix.m31, m_accumWorldMatrix.m32);
            m_pointLight.SetColor(m_color);
        }

        public virtual RxPointLight GetPointLight()
        {
            return m_pointLight;
        }

        protected override bool CopyFX(RxWorldBaseFX src)
        {
            bool result;
            RxWorldLightFX lightFX;

            // A source that is not a light effect is logged and rejected, so AllocInstance
            // discards the instance.
            lightFX = src as RxWorldLightFX;
            if (lightFX == null)
            {
                RxLog.Error("RxWorldLightFX.CopyFX() invalid src vfx", null);
                return false;
            }
            if ((result = base.CopyFX(lightFX)) == true)
            {
                // The light's values are copied into this instance's own light object, while the
                // mesh reference is shared with the template.
                m_pointLight.Copy(lightFX.m_pointLight);
                m_pointLightMesh = lightFX.m_pointLightMesh;
            }
            return result;
        }

        private void InitLightFX(RxPointLight pointLight, RxPointLightMesh pointLightMesh)
        {
            // The light object is created once and then reused across pool cycles; a null argument
            // leaves its current values untouched.
            if (m_pointLight == null)
                m_pointLight = new RxPointLight();
            if (pointLight != null)
                m_pointLight.Copy(pointLight);
            m_pointLightMesh = pointLightMesh;
        }
    }
}
