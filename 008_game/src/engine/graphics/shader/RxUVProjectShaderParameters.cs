/*
 * Holds the state a projected-texture shader needs: the projector's matrix and position, a
 * sub-rectangle, height and distance limits, the depth-encoding and depth-range vectors, textures,
 * a sun light and a G-buffer. Setters keep derived values current as they go. SetProjMatrix and
 * SetSubRect both rebuild the combined projection and sub-rect matrix, and SetMaxPlaneDistance
 * caches its square root. SetupConstants reads the camera, derives the view-dependent vectors and
 * writes the common vertex and fragment constant blocks. That block layout is the one the shader
 * family binds.
 */
using System;

using _root;
using System.Runtime.CompilerServices;

using away3d.containers;


using away3d;

using flash.geom;
using flash.display;
using flash.utils;
using flash.events;

using engine.math;
using engine.core;
using engine.resource;

using engine.graphics.lighting;
using engine.graphics.material;
using engine.graphics.camera;
using engine.graphics.resources;

namespace engine.graphics.shader
{
    public class RxUVProjectShaderParameters : _root.Object
    {
	    internal RxVector4 m_projCamPos;
        internal RxVector4 m_projCamPosLocal;
        internal RxMatrix4x4 m_projMatrix;
        /// <summary>
        /// m_subRectMatrix maps the sub-rectangle onto the unit range. m_projSubRectMatrix is
        /// m_projMatrix times it, and only this product is uploaded.
        /// </summary>
        internal RxMatrix4x4 m_subRectMatrix;
        internal RxMatrix4x4 m_projSubRectMatrix;

        internal Rectangle m_subRect;

        /// <summary>
        /// NaN until the constructor sets these to 0.
        /// </summary>
        internal double m_minWorldHeight = double.NaN;
        internal double m_maxWorldHeight = double.NaN;
        internal double m_maxPlaneDistance = double.NaN;
        internal double m_sqrtMaxPlaneDistance = double.NaN;

        // near/far depth encoding
        internal RxVector4 m_zbufferEncode;
        /// <summary>
        /// Holds the constructor values until SetupConstants overwrites x, y and w from the
        /// camera's near and far.
        /// </summary>
        internal RxVector4 m_zbufferDecode;

	    /// <summary>
	    /// Plane (0, 1, 0, -minHeight). Its dot product with a point (x, y, z, 1) is y - minHeight.
	    /// </summary>
	    internal RxVector4 m_lowerXZPlane;
	    internal RxVector4 m_lowerXZPlaneViewDist;
	    /// <summary>
	    /// Filled in SetupConstants, so that depth = raw * x + y and raw = depth * z + w.
	    /// </summary>
	    internal RxVector4 m_depthRange;
	    /// <summary>
	    /// The default suits a unit viewport. SetupConstants replaces it from the camera viewport.
	    /// </summary>
	    internal RxVector4 m_refractionTexcScaleOffset;
	    /// <summary>
	    /// Written as a multiply-add pair: with scale s, an input of 0 maps to -s and 1 maps to +s.
	    /// </summary>
	    internal RxVector4 m_refractionBumpScaleOffset;


	    internal RxGPUTexture2D m_colorTexture;
	    internal RxGPUTexture2D m_depthTexture;
	    internal RxGPUTexture2D m_noiseTexture;
	    internal RxGPUTextureCube m_environmentCubeTexture;
	    internal RxDirectionalLight m_sunLight;
	    internal RxGPUTexture2D m_refractionTexture;
	    internal RxGBuffer m_gbuffer;


        /// <summary>
        /// Counts of the common constant registers written by SetupConstants. The vertex slots run
        /// 0 to 20 and the fragment slots 0 to 15.
        /// </summary>
        public const uint MAX_COMMON_VS_CONSTS = 21;
        public const uint MAX_COMMON_FS_CONSTS = 16;

        public RxUVProjectShaderParameters()
        {
	        m_projCamPos = new RxVector4(0.0, 0.0, 0.0, 1.0);
            m_projCamPosLocal = new RxVector4(0.0, 0.0, 0.0, 1.0);
            m_projMatrix = new RxMatrix4x4();
            m_subRectMatrix = new RxMatrix4x4();
            m_projSubRectMatrix = new RxMatrix4x4();

            m_subRect = new Rectangle(0.0, 0.0, 1.0, 1.0);
            
            m_zbufferDecode = new RxVector4(0.9961089494163424, 0.0038910505836575876, 0.0, 0.0);
            m_zbufferEncode = new RxVector4(0.99609375, 255.99609375, 0.0, 0.0);

            // camera height range
            m_minWorldHeight = 0.0;
            m_maxWorldHeight = 0.0;

            // max plane distance
            m_maxPlaneDistance = 0f;
            m_sqrtMaxPlaneDistance = 0f;

            m_lowerXZPlane = new RxVector4(0.0, 1.0, 0.0, 0.0);
            m_lowerXZPlaneViewDist = new RxVector4(0.0, 0.0, 0.0, 0.0);
            m_depthRange = new RxVector4(0.0, 0.0, 0.0, 0.0);

            m_colorTexture = null;
            m_depthTexture = null;
            m_noiseTexture = null;
            m_environmentCubeTexture = null;
            m_sunLight = null;
            m_refractionBumpScaleOffset = new RxVector4(0.0, 0.0, 0.0, 0.0);
            m_refractionTexture = null;
            // Runs after m_refractionBumpScaleOffset is allocated, because it writes into that
            // vector. The result is (2, -1, 0, 0).
            SetRefractionBumpScale(1.0);

            m_refractionTexcScaleOffset = new RxVector4(0.5, -0.5, 0.5, 0.5);

            m_gbuffer = null;
        }

        /// <summary>
        /// Copies only x, y and z, so w keeps its constructor value of 1.
        /// </summary>
        public virtual void SetProjCamPos(RxVector4 pos)
        {
            m_projCamPos.x = pos.x;
            m_projCamPos.y = pos.y;
            m_projCamPos.z = pos.z;
        }

        public virtual void SetProjCamPosXYZ(double x, double y, double z)
        {
            m_projCamPos.x = (float)x;
            m_projCamPos.y = (float)y;
            m_projCamPos.z = (float)z;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual RxVector4 GetProjCamPos()
        {
            return m_projCamPos;
        }

        /// <summary>
        /// The matrix is copied, so later changes to the caller's matrix have no effect until this
        /// is called again.
        /// </summary>
        public virtual void SetProjMatrix(RxMatrix4x4 matrix)
	    {
            m_projMatrix.Copy(matrix);
            RxMatrix4x4.Mul4x4(m_projSubRectMatrix, m_projMatrix, m_subRectMatrix);
	    }

	    [MethodImpl(MethodImplOptions.AggressiveInlining)]
	    public virtual RxMatrix4x4 GetProjMatrix()
	    {
	    	return m_projMatrix;
	    }

	    /// <summary>
	    /// The matrix carries the rect's corner to 0 and its far edge to 1. For example, a rect
	    /// (0.25, 0.25, 0.5, 0.5) maps 0.25 to 0 and 0.75 to 1. A zero width or height divides by
	    /// zero. The product is rebuilt here and in SetProjMatrix, so the setters may be called in
	    /// either order.
	    /// </summary>
	    public virtual void SetSubRect(Rectangle rect)
	    {
            m_subRect.copyFrom(rect);
            m_subRectMatrix.Translate(-m_subRect.x, -m_subRect.y, 0.0);
            m_subRectMatrix.PostMulScale(1.0 / m_subRect.width, 1.0 / m_subRect.height, 1.0);
            RxMatrix4x4.Mul4x4(m_projSubRectMatrix, m_projMatrix, m_subRectMatrix);
	    }

	    [MethodImpl(MethodImplOptions.AggressiveInlining)]
	    public virtual Rectangle GetSubRect()
	    {
		    return m_subRect;
	    }

        public virtual void SetColorTexture(RxGPUTexture2D texture)
	    {
		    m_colorTexture = texture;
	    }

	    [MethodImpl(MethodImplOptions.AggressiveInlining)]
	    public virtual RxGPUTexture2D GetColorTexture()
	    {
		    return m_colorTexture;
	    }

	    public virtual void SetDepthTexture(RxGPUTexture2D texture)
	    {
		    m_depthTexture = texture;
	    }

	    [MethodImpl(MethodImplOptions.AggressiveInlining)]
	    public virtual RxGPUTexture2D GetDepthTexture()
	    {
		    return m_depthTexture;
	    }

	    public virtual void SetNoiseTexture(RxGPUTexture2D noiseTexture)
	    {
		    m_noiseTexture = noiseTexture;
	    }

	    [MethodImpl(MethodImplOptions.AggressiveInlining)]
	    public virtual RxGPUTexture2D GetNoiseTexture()
	    {
		    return m_noiseTexture;
	    }

	    public virtual void SetEnvironmentCubeTexture(RxGPUTextureCube cubeTexture)
	    {
		    m_environmentCubeTexture = cubeTexture;
	    }

	    [MethodImpl(MethodImplOptions.AggressiveInlining)]
	    public virtual RxGPUTextureCube GetEnvironmentCubeTexture()
	    {
		    return m_environmentCubeTexture;
	    }

	    public virtual void SetSunLight(RxDirectionalLight sunLight)
	    {
		    m_sunLight = sunLight;
	    }

	    [MethodImpl(MethodImplOptions.AggressiveInlining)]
	    public virtual RxDirectionalLight GetSunLight()
	    {
		    return m_sunLight;
	    }

	    public virtual void SetRefractionTexture(RxGPUTexture2D texture)
	    {
		    m_refractionTexture = texture;
	    }

	    [MethodImpl(MethodImplOptions.AggressiveInlining)]
	    public virtual RxGPUTexture2D GetRefractionTexture()
	    {
		    return m_refractionTexture;
	    }

	    public virtual void SetRefractionBumpScale(double scale)
	    {
		    m_refractionBumpScaleOffset.x = (float)(2.0 * scale);
		    m_refractionBumpScaleOffset.y = (float)(-1.0 * scale);
		    m_refractionBumpScaleOffset.z = 0.0f;
		    m_refractionBumpScaleOffset.w = 0.0f;
	    }

	    [MethodImpl(MethodImplOptions.AggressiveInlining)]
	    public virtual RxVector4 GetRefractionBumpScaleOffset()
	    {
		    return m_refractionBumpScaleOffset;
	    }

	    [MethodImpl(MethodImplOptions.AggressiveInlining)]
	    public virtual RxVector4 GetRefractionTexcoordScaleOffset()
	    {
		    return m_refractionTexcScaleOffset;
	    }

	    public virtual void SetGBuffer(RxGBuffer gbuffer)
	    {
		    m_gbuffer = gbuffer;
	    }

	    [MethodImpl(MethodImplOptions.AggressiveInlining)]
	    public virtual RxGBuffer GetGBuffer()
	    {
		    return m_gbuffer;
	    }

	    public virtual void SetMinWorldHeight(double minHeight)
	    {
		    m_minWorldHeight = minHeight;
	    }

	    [MethodImpl(MethodImplOptions.AggressiveInlining)]
	    public virtual double GetMinWorldHeight()
	    {
		    return m_minWorldHeight;
	    }

	    public virtual void SetMaxWorldHeight(double maxHeight)
	    {
		    m_maxWorldHeight = maxHeight;
	    }

	    [MethodImpl(MethodImplOptions.AggressiveInlining)]
	    public virtual double GetMaxWorldHeight()
	    {
		    return m_maxWorldHeight;
	    }

	    /// <summary>
	    /// The square root is cached here rather than computed per use. A negative distance gives
	    /// NaN.
	    /// </summary>
	    public virtual void SetMaxPlaneDistance(double maxDist)
	    {
		    m_maxPlaneDistance = maxDist;
		    m_sqrtMaxPlaneDistance = _root.Math.sqrt(m_maxPlaneDistance);
	    }

	    [MethodImpl(MethodImplOptions.AggressiveInlining)]
	    public virtual double GetMaxPlaneDistance()
	    {
		    return m_maxPlaneDistance;
	    }

	    [MethodImpl(MethodImplOptions.AggressiveInlining)]
	    public virtual double GetSqrtMaxPlaneDistance()
	    {
		    return m_sqrtMaxPlaneDistance;
	    }

        /// <summary>
        /// Dereferences m_depthTexture and m_sunLight, so both must be set first. It writes into
        /// the proxy's shared constant buffers, which the shader family then binds.
        /// </summary>
        public virtual void SetupConstants(Stage3DProxy stage3DProxy, RxCamera3D camera, bool ignoreEnvironmentDepth)
        {
            double near = camera.lens.near;
	        double far = camera.lens.far;
            RxVector4 zAxis = camera.GetZAxis();

            m_lowerXZPlane.w = (float)(-m_minWorldHeight);
            // When the view axis has no vertical part, the distance vector is zeroed instead of
            // dividing by zero.
            if (zAxis.y != 0.0)
            {
                m_lowerXZPlaneViewDist.x = 0.0f;
                // With a = zAxis.y, the dot product with (x, y, z, 1) gives (minHeight - y) / -a.
                // For a = -0.5, minHeight 0 and y 10, that is -20.
                m_lowerXZPlaneViewDist.y = (float)(-1.0 / (-zAxis.y));
                m_lowerXZPlaneViewDist.z = 0.0f;
                m_lowerXZPlaneViewDist.w = (float)(m_minWorldHeight / (-zAxis.y));
            }
            else
            {
                m_lowerXZPlaneViewDist.x = 0.0f;
                m_lowerXZPlaneViewDist.y = 0.0f;
                m_lowerXZPlaneViewDist.z = 0.0f;
                m_lowerXZPlaneViewDist.w = 0.0f;
            }

            // near/far depth encoding
            m_zbufferDecode.x = (float)((far - near) * 256.0 * 0.0038910505836575876);
            m_zbufferDecode.y = (float)((far - near) * 255.0 / 65535.0);
            m_zbufferDecode.z = 0.0f;
            m_zbufferDecode.w = (float)(near);

            // zb = rawDepth * (far-near) + near
            m_depthRange.x = (float)(far - near);
            m_depthRange.y = (float)(near);
            // Example with near 1 and far 101: the vector is (100, 1, 0.01, -0.01), and a depth of
            // 51 maps to a raw value of 0.5.
            m_depthRange.z = (float)(1.0 / (far - near));
            m_depthRange.w = (float)(-near / (far - near));

            // Puts the projector position into view space for fragment register 15.
            RxVector4.MulMatrix4x3W1(m_projCamPosLocal, m_projCamPos, camera.GetViewMatrix());

            RxConstantBuffer vsConstants = stage3DProxy.vsConstBuffer;
	        RxConstantBuffer fsConstants = stage3DProxy.fsConstBuffer;

	        // Vertex layout: view at 0 to 2, view-projection at 3 to 6, view-projection-viewport
	        // at 7 to 10 and viewport scale-offset at 11.
	        vsConstants.SetMatrix3x4(0u, camera.GetViewMatrixTransposed());
	        vsConstants.SetMatrix4x4(3u, camera.GetViewProjMatrixTransposed());
	        vsConstants.SetMatrix4x4(7u, camera.GetViewProjViewportMatrixTransposed());
	        vsConstants.SetVector4(11u, camera.GetViewportScaleOffset());

	        // The two-row matrix fills registers 12 and 13.
	        vsConstants.SetMatrix4x2Transposed(12u, m_projSubRectMatrix);

	        vsConstants.SetVector4(14u, m_lowerXZPlane);
	        vsConstants.SetVector4(15u, m_lowerXZPlaneViewDist);


	        double depthWidth = m_depthTexture.GetWidth();
            double depthHeight = m_depthTexture.GetHeight();
	        // Goes to vertex register 16, the value of MAX_COMMON_FS_CONSTS: width, height and
	        // their reciprocals. A zero size divides by zero.
	        vsConstants.SetFloat4(MAX_COMMON_FS_CONSTS, depthWidth, depthHeight, 1.0 / depthWidth, 1.0 / depthHeight);

            Rectangle viewport = camera.GetViewportRect();
	        // Example: viewport (0, 0, 800, 600) gives (400, -300, 400, 300), that is,
	        // half-extents with a flipped y and the viewport centre.
	        m_refractionTexcScaleOffset.x = (float)(0.5 * viewport.width);
	        m_refractionTexcScaleOffset.y = (float)(-0.5 * viewport.height);
	        m_refractionTexcScaleOffset.z = (float)(viewport.x + 0.5 * viewport.width);
	        m_refractionTexcScaleOffset.w = (float)(viewport.y + 0.5 * viewport.height);


            vsConstants.SetVector4(17u, m_refractionTexcScaleOffset);

	        // The sun is written to both vertex registers 18 to 20 and fragment registers 12 to
	        // 14.
	        vsConstants.SetVector4(18u, m_sunLight.GetDirection());
	        vsConstants.SetVector4(19u, m_sunLight.GetColor());
	        vsConstants.SetVector4(20u, m_sunLight.GetAmbient());


	        // Fragment layout: inverse view at 0 to 2, inverse projection at 3 to 6 and pitch at 7
	        // to 9.
	        fsConstants.SetMatrix4x3Transposed(0u, camera.GetViewMatrixInverse());
	        fsConstants.SetMatrix4x4Transposed(3u, camera.GetProjMatrixInverse());
	        fsConstants.SetMatrix4x3Transposed(7u, camera.GetPitchMatrix());

            // A zero decode vector is uploaded in place of the real one when environment depth is
            // to be ignored.
            if (ignoreEnvironmentDepth)
		        fsConstants.SetFloat4(10u, 0.0, 0.0, 0.0, 0.0);
	        else
		        fsConstants.SetVector4(10u, m_zbufferDecode);

	        fsConstants.SetVector4(11u, m_depthRange);
	        fsConstants.SetVector4(12u, m_sunLight.GetDirection());
	        fsConstants.SetVector4(13u, m_sunLight.GetColor());
	        fsConstants.SetVector4(14u, m_sunLight.GetAmbient());
	        fsConstants.SetVector4(15u, m_projCamPosLocal);
        }
	   
    }
}
