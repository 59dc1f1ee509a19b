using _root;
using away3d;
using flash.geom;
using engine.core;
using engine.graphics.resources;
using engine.math;

namespace engine.graphics.postfx
{
	/// <summary>
	/// Draws one screen-aligned quad with a filter shader: the quad covers the destination rect
	/// of the current target and samples each bound texture through its source rect, tinted by
	/// the colour, at the given depth. Rects are in 0..1 units of the target or texture, y down.
	/// Vertex constants: register 0 maps the quad to clip space, register 1 holds the depth,
	/// registers 2 and up hold the source rects; fragment register 0 holds the colour.
	/// </summary>
	public class RxFilter : _root.Object
	{
		public const uint MAX_TEXTURES = 8;

		protected RxGPUShaderProgram m_shader;
		protected uint m_numTextures;
		protected bool m_flipSrcY;
		protected Vector<RxGPUTextureBase> m_textures;
		protected Vector<Rectangle> m_srcRects;
		protected Rectangle m_dstRect;
		protected RxVector4 m_color;
		protected double m_depth;

		private static RxMesh s_quadMesh = null;
		private static Stage3DProxy s_quadStage3DProxy = null;

		public RxFilter()
		{
			m_shader = null;
			m_numTextures = 0;
			m_flipSrcY = false;
			m_textures = new Vector<RxGPUTextureBase>(MAX_TEXTURES, true);
			m_srcRects = new Vector<Rectangle>(MAX_TEXTURES, true);
			for (uint i = 0; i < MAX_TEXTURES; ++i)
			{
				m_srcRects[i] = new Rectangle(0, 0, 1, 1);
			}
			m_dstRect = new Rectangle(0, 0, 1, 1);
			m_color = new RxVector4(1, 1, 1, 1);
			m_depth = 0.0;
		}

		/// <summary>
		/// Loads the filter's shader program and sets how many textures it samples. With flipSrcY
		/// the source rects are read upside down.
		/// </summary>
		public virtual void CreateFromURLs(Stage3DProxy stage3DProxy, string vertexShaderURL, string fragmentShaderURL, uint numTextures, bool flipSrcY = false)
		{
			if (m_shader != null)
			{
				RxGPUShaderProgram.ReleaseShader(m_shader);
			}
			m_shader = RxGPUShaderProgram.Lookup(stage3DProxy, vertexShaderURL, fragmentShaderURL);
			m_numTextures = numTextures;
			m_flipSrcY = flipSrcY;
			CreateQuad(stage3DProxy);
		}

		public virtual void SetTexture(uint index, RxGPUTextureBase texture)
		{
			m_textures[index] = texture;
		}

		/// <summary>
		/// A null rect means the whole texture.
		/// </summary>
		public virtual void SetSrcRect(uint index, Rectangle rect)
		{
			if (rect == null)
			{
				m_srcRects[index].setTo(0, 0, 1, 1);
			}
			else
			{
				m_srcRects[index].copyFrom(rect);
			}
		}

		public virtual void SetSrcRectCoords(uint index, double x, double y, double width, double height)
		{
			m_srcRects[index].setTo(x, y, width, height);
		}

		/// <summary>
		/// A null rect means the whole target.
		/// </summary>
		public virtual void SetDstRect(Rectangle rect)
		{
			if (rect == null)
			{
				m_dstRect.setTo(0, 0, 1, 1);
			}
			else
			{
				m_dstRect.copyFrom(rect);
			}
		}

		public virtual void SetDstRectCoords(double x, double y, double width, double height)
		{
			m_dstRect.setTo(x, y, width, height);
		}

		public virtual void SetColor(RxVector4 color)
		{
			m_color.Copy(color);
		}

		public virtual void SetColorRGBA(double r, double g, double b, double a)
		{
			m_color.Set(r, g, b, a);
		}

		public virtual void SetDepth(double depth)
		{
			m_depth = depth;
		}

		/// <summary>
		/// Draws the quad into the current target with the current state. Nothing is drawn until
		/// the shader program is built.
		/// </summary>
		public virtual void Render(Stage3DProxy stage3DProxy)
		{
			if (m_shader == null || s_quadMesh == null)
			{
				return;
			}

			// Textures first: their formats choose the program permutation.
			for (uint i = 0; i < m_numTextures; ++i)
			{
				stage3DProxy.SetTexture((int)i, m_textures[i]);
			}

			if (!stage3DProxy.SetShaderProgram(m_shader))
			{
				return;
			}

			SetupVertexShaderConstants(stage3DProxy);
			SetupFragmentShaderConstants(stage3DProxy);

			if (s_quadMesh.Bind(0, uint.MaxValue))
			{
				stage3DProxy.DrawTriangles(0, 2);
			}
		}

		/// <summary>
		/// Filters src into dst: dst (when given) is bound as the render target and cleared by
		/// clearMask (it always clears colour), and src's texture is sampled through its viewport.
		/// With a null dst the current target is drawn to.
		/// </summary>
		public virtual void Filter(Stage3DProxy stage3DProxy, RxRenderTarget dst, RxRenderTarget src, bool enableDepthAndStencil = false, uint clearMask = 0)
		{
			if (dst != null)
			{
				dst.BindAsRenderTarget(stage3DProxy, enableDepthAndStencil, 0, clearMask, false);
			}
			if (src != null)
			{
				SetTexture(0, src.GetTexture());
				SetSrcRect(0, src.GetNormalizedViewportRect());
			}
			Render(stage3DProxy);
		}

		protected virtual void SetupVertexShaderConstants(Stage3DProxy stage3DProxy)
		{
			engine.graphics.shader.RxConstantBuffer buffer = stage3DProxy.vsConstBuffer;
			WriteQuadPlacement(stage3DProxy, m_dstRect, m_depth);
			for (uint i = 0; i < m_numTextures; ++i)
			{
				Rectangle rect = m_srcRects[i];
				if (m_flipSrcY)
				{
					buffer.SetFloat4(2 + i, rect.x, 1.0 - rect.y, rect.width, -rect.height);
				}
				else
				{
					buffer.SetFloat4(2 + i, rect.x, rect.y, rect.width, rect.height);
				}
			}
			buffer.BindForVertexShader(stage3DProxy, 0, (int)(2 + m_numTextures));
		}

		protected virtual void SetupFragmentShaderConstants(Stage3DProxy stage3DProxy)
		{
			engine.graphics.shader.RxConstantBuffer buffer = stage3DProxy.fsConstBuffer;
			buffer.SetVector4(0, m_color);
			buffer.BindForFragmentShader(stage3DProxy, 0, 1);
		}

		/// <summary>
		/// The unit quad shared by all filters: corners (0,0) to (1,1) as float2, two triangles.
		/// </summary>
		private static void CreateQuad(Stage3DProxy stage3DProxy)
		{
			if (s_quadMesh != null && s_quadStage3DProxy == stage3DProxy)
			{
				return;
			}
			if (s_quadMesh != null)
			{
				s_quadMesh.Release();
			}

			RxMesh mesh = new RxMesh(null, null);

			Vector<double> vertices = new Vector<double>(8, true);
			vertices[0] = 0; vertices[1] = 0;
			vertices[2] = 1; vertices[3] = 0;
			vertices[4] = 1; vertices[5] = 1;
			vertices[6] = 0; vertices[7] = 1;
			Vector<string> formats = new Vector<string>(1, true);
			formats[0] = "float2";
			RxGPUVertexBuffer vertexBuffer = mesh.GetVertexBuffer();
			vertexBuffer.Create(stage3DProxy, 4, formats, false);
			vertexBuffer.UploadFromVector(vertices, 0, 0);

			Vector<uint> indices = new Vector<uint>(6, true);
			indices[0] = 0; indices[1] = 1; indices[2] = 2;
			indices[3] = 0; indices[4] = 2; indices[5] = 3;
			RxGPUIndexBuffer indexBuffer = mesh.GetIndexBuffer();
			indexBuffer.Create(stage3DProxy, 6);
			indexBuffer.UploadFromVector(indices);

			Vector<uint> combos = new Vector<uint>(1, true);
			combos[0] = 1;
			mesh.PrepareForBinding(stage3DProxy, combos);

			s_quadMesh = mesh;
			s_quadStage3DProxy = stage3DProxy;
		}

		/// <summary>
		/// Writes the quad placement registers 0 and 1 shared by all filters.
		/// </summary>
		protected static void WriteQuadPlacement(Stage3DProxy stage3DProxy, Rectangle dstRect, double depth)
		{
			// Corner (u, v) lands at clip (ox + sx * u, oy + sy * v). Rects run y down, so the top
			// edge is clip +1 when the target is flipped and -1 when it is not.
			double sx = 2.0 * dstRect.width;
			double ox = 2.0 * dstRect.x - 1.0;
			double sy = -2.0 * dstRect.height;
			double oy = 1.0 - 2.0 * dstRect.y;
			if (!stage3DProxy.GetFlipY())
			{
				sy = -sy;
				oy = -oy;
			}
			engine.graphics.shader.RxConstantBuffer buffer = stage3DProxy.vsConstBuffer;
			buffer.SetFloat4(0, sx, sy, ox, oy);
			buffer.SetFloat4(1, depth, 0.0, 0.0, 1.0);
		}
	}
}
