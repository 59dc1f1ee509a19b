/*
 * Holds the state of one 3D sprite (position, width, height, depth bias, color, emissive value and
 * blend factors) and draws it as the quad held by a shared RxSprite3DResources, using the
 * textures, texture matrices and colors of its RxWorldBaseFX. Sprites are either constructed
 * directly or taken from a static object pool, which CreatePool must set up before PoolAlloc,
 * PoolFree or DeletePool are used. Init resets the state both at construction and on every pool
 * allocation, and AllocInstance clones an existing sprite through Copy. Render pushes the sprite's
 * values into the resource's shader family, binds it and then draws the resource's vertex buffer.
 */
using System;
using System.Runtime.CompilerServices;
using _root;
using away3d;
using engine.core;
using engine.graphics.camera;
using engine.graphics.renderable;
using engine.graphics.shader;
using engine.graphics.vfx;
using engine.math;
using PlayScript;


namespace engine.graphics.sprite
{
    public class RxSprite3D : _root.Object
    {
        public RxSprite3D(RxWorldBaseFX worldFX)
        {
            m_worldFX = worldFX;
            // Field initializers run before Init, so the NaN defaults of the double fields never
            // survive construction.
            Init();
        }

        public static void CreatePool(uint initSize, uint growSize)
        {
            // Pooled sprites are built with a null world effect, so one must be supplied through
            // SetWorldFX or Copy; otherwise Render logs an error and returns without drawing.
            s_pool = new RxObjectPool(new Func<object>(delegate() { return new RxSprite3D(null); }), null, initSize, growSize,
                                      "Sprite3DPool");
        }

        public static void DeletePool()
        {
            // Requires CreatePool to have run, and s_pool is null afterwards, so any pool call
            // made before the next CreatePool dereferences null.
            s_pool.Delete();
            s_pool = null;
        }

        public static RxSprite3D PoolAlloc()
        {
            var sprite = (RxSprite3D) s_pool.Alloc();
            if (sprite != null)
            {
                // Init resets geometry, color and blend state but not m_worldFX, so a recycled
                // sprite still refers to the world effect it had before it was freed.
                sprite.Init();
            }

            return sprite;
        }

        public static void PoolFree(RxSprite3D obj)
        {
            // Only hands the sprite back; Delete is not called, so its vectors are kept for the
            // next PoolAlloc to reuse.
            s_pool.Free(obj);
        }

        public virtual void Init()
        {
            // The vectors are created once and then overwritten in place, so re-initialising a
            // pooled sprite allocates nothing, and Init also recreates them after Delete.
            if (m_position == null)
            {
                m_position = new RxVector4(0.0, 0.0, 0.0, 0.0);
            }

            // w is set to 1 here, while SetPosition only ever writes x, y and z.
            m_position.Set(0.0, 0.0, 0.0, 1.0);
            m_depthBias = 0.0;
            m_width = 0.0;
            m_height = 0.0;
            if (m_color == null)
            {
                m_color = new RxVector4(0.0, 0.0, 0.0, 0.0);
            }

            m_color.Set(1.0, 1.0, 1.0, 1.0);
            m_emissive = 0.0;
            // Under SetBlendMode's rule this default pair also means blending is on, because only
            // the pair 2 and 9 turns it off.
            m_srcBlend = 7;
            m_dstBlend = 5;
            m_blendEnabled = true;
        }

        public virtual RxSprite3D AllocInstance(bool usePool)
        {
            // A directly created instance gets this sprite's world effect through its constructor,
            // and a pooled one gets it from Copy; if the pool returns null, null is passed back.
            RxSprite3D spr = !usePool ? new RxSprite3D(m_worldFX) : PoolAlloc();
            if (spr != null)
                spr.Copy(this, usePool);
            return spr;
        }

        public virtual void DeleteInstance(bool usePool)
        {
            // The sprite goes back to the pool only when usePool is true, so the flag must match
            // how AllocInstance created it; a direct instance is left for the caller to drop.
            if (usePool)
            {
                PoolFree(this);
            }
        }

        public virtual void Delete()
        {
            // With the vectors null, SetPosition, SetColor and Copy would dereference null until
            // Init runs again.
            m_worldFX = null;
            m_position = null;
            m_color = null;
        }


        public virtual void Update(double deltaTime)
        {
        }

        public virtual void Render(Stage3DProxy stage3DProxy, RxSprite3DResources resources, RxCamera3D camera,
                                   uint permutation, uint passIndex)
        {
            // Each missing dependency is logged and the sprite is skipped for this pass; nothing
            // is thrown.
            if (stage3DProxy == null)
            {
                RxLog.Error("RxSprite3D: stage3DProxy is null");
                return;
            }

            if (resources == null)
            {
                RxLog.Error("RxSprite3D: resources is null");
                return;
            }

            // The blend factors and color mask are applied before the later checks, so they stay
            // set on the proxy even when a later check returns without drawing.
            stage3DProxy.SetBlendFactors(m_srcBlend, m_dstBlend);

            // Bits 0 to 2 are always set and bit 3 is added only for a positive emissive value:
            // emissive 0.5 gives mask 15, while emissive 0 or less gives 7.
            stage3DProxy.SetColorMask(7u | ((m_emissive > 0.0) ? 8u : 0u));

            RxShaderFamilySpriteBaseFX shaderFamily = resources.GetShaderFamily();
            if (shaderFamily == null)
            {
                RxLog.Error("RxSprite3D: shaderFamily is null");
                return;
            }

            if (m_worldFX == null)
            {
                RxLog.Error("RxSprite3D: m_worldFX is null");
                return;
            }

            // Only position, width, height and depth bias come from the sprite; the texture
            // matrices, frame blend, both colors and all textures come from the world effect, and
            // the world matrix is passed as null.
            shaderFamily.SetPosition(m_position);
            shaderFamily.SetWidth(m_width);
            shaderFamily.SetHeight(m_height); ;
            shaderFamily.SetDepthBias(m_depthBias);
            shaderFamily.SetWorldMatrix(null);
            shaderFamily.SetTexcMatrix0(m_worldFX.GetTexcMatrix0());
            shaderFamily.SetTexcMatrix1(m_worldFX.GetTexcMatrix1());
            shaderFamily.SetFrameBlend(m_worldFX.GetFrameBlend());
            // The color checks run after the matrices and the frame blend are already set on the
            // shader family, so an early return here leaves those values in place.
            if (m_worldFX.GetColor() == null)
            {
                RxLog.Error("RxSprite3D: GetColor() is null");
                return;
            }

            if (m_worldFX.GetColor1() == null)
            {
                RxLog.Error("RxSprite3D: GetColor1() is null");
                return;
            }

            shaderFamily.SetColor(m_worldFX.GetColor());
            shaderFamily.SetColor1(m_worldFX.GetColor1());
            shaderFamily.SetTexture0(m_worldFX.GetAnimOrNonAnimTexture0());
            shaderFamily.SetTexture1(m_worldFX.GetAnimOrNonAnimTexture1());

            RxUVProjectShaderParameters shaderParams = shaderFamily.GetShaderParameters();
            if (shaderParams == null)
            {
                RxLog.Error("RxSprite3D: shaderParams is null");
                return;
            }

            shaderParams.SetRefractionTexture(m_worldFX.GetAnimOrNonAnimRefractionTexture());
            // The bump scale-offset vector is only checked for null; the scale that is written
            // comes from the world effect.
            if (shaderParams.GetRefractionBumpScaleOffset() == null)
            {
                RxLog.Error("RxSprite3D: GetRefractionBumpScaleOffset() is null");
                return;
            }

            shaderParams.SetRefractionBumpScale(m_worldFX.GetRefractionBumpScale());

            // The && short-circuits, so BindResources runs only after SetupConstants succeeds, and
            // the renderable is fetched and drawn only when both return true.
            if (shaderFamily.SetupConstants(stage3DProxy, permutation, null) &&
                shaderFamily.BindResources(stage3DProxy, permutation, null))
            {
                RxRenderableVertexBuffer renderable = resources.GetRenderable();
                if (renderable == null)
                {
                    RxLog.Error("RxSprite3D: renderable is null");
                    return;
                }

                renderable.Render(stage3DProxy, permutation, passIndex, camera);
            }
        }

        /* inline */

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual void SetWorldFX(RxWorldBaseFX worldFX)
        {
            m_worldFX = worldFX;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual RxWorldBaseFX GetWorldFX()
        {
            return m_worldFX;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual void SetPosition(double x, double y, double z)
        {
            // Each component is narrowed from double to float, and w is left as Init set it.
            m_position.x = (float) x;
            m_position.y = (float) y;
            m_position.z = (float) z;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual RxVector4 GetPosition()
        {
            return m_position;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual void SetWidth(double width)
        {
            m_width = width;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual double GetWidth()
        {
            return m_width;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual void SetHeight(double height)
        {
            m_height = height;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual double GetHeight()
        {
            return m_height;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual void SetDepthBias(double depthBias)
        {
            m_depthBias = depthBias;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual double GetDepthBias()
        {
            return m_depthBias;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual void SetColor(RxVector4 color)
        {
            // Calls Copy on the sprite's own m_color object instead of storing the argument's
            // reference.
            m_color.Copy(color);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual RxVector4 GetColor()
        {
            return m_color;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual void SetEmissive(double emissive)
        {
            m_emissive = emissive;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual double GetEmissive()
        {
            return m_emissive;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual void SetBlendMode(uint srcBlend, uint dstBlend)
        {
            m_srcBlend = srcBlend;
            m_dstBlend = dstBlend;
            // Blending is reported as off only for the exact pair source 2 and destination 9; any
            // other pair, such as the Init defaults 7 and 5, leaves it on.
            m_blendEnabled = (m_srcBlend != 2) ||
                             (m_dstBlend != 9);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual uint GetSrcBlend()
        {
            return m_srcBlend;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual uint GetDstBlend()
        {
            return m_dstBlend;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual bool IsBlendEnabled()
        {
            return m_blendEnabled;
        }

        protected virtual void Copy(RxSprite3D sprite, bool usePool)
        {
            // Both vectors are filled through Copy on this sprite's own objects, so m_position and
            // m_color must be non-null, which Init ensures for constructed and pooled sprites.
            m_worldFX = sprite.m_worldFX;
            m_position.Copy(sprite.m_position);
            m_depthBias = sprite.m_depthBias;
            m_width = sprite.m_width;
            m_height = sprite.m_height;
            m_color.Copy(sprite.m_color);
            m_emissive = sprite.m_emissive;
            m_srcBlend = sprite.m_srcBlend;
            m_dstBlend = sprite.m_dstBlend;
            m_blendEnabled = sprite.m_blendEnabled;
        }

        protected RxWorldBaseFX m_worldFX;
        protected RxVector4 m_position;

        /// <summary>
        /// These NaN values last only until the constructor calls Init.
        /// </summary>
        protected double m_depthBias = double.NaN;
        protected double m_width = double.NaN;
        protected double m_height = double.NaN;

        protected RxVector4 m_color;
        protected double m_emissive = double.NaN;

        protected uint m_srcBlend;
        protected uint m_dstBlend;
        protected bool m_blendEnabled;

        /// <summary>
        /// Shared by every RxSprite3D; null until CreatePool runs and again after DeletePool.
        /// </summary>
        private static RxObjectPool s_pool;
    }
}
