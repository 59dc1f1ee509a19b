// Stands in for the PlayScript runtime (flash API): flash.display3D. The GPU renderer is a plain
// stand-in: Context3D takes every call, keeps the state the game reads back (profile, driver
// info, error checking, front face, vertex array ids) and draws nothing. Programs work out which
// attribute and sampler registers their shaders use, which the game reads back.
using System;
using System.Collections;
using flash.display3D.textures;
using flash.events;
using flash.geom;
using flash.utils;

namespace flash.display3D
{
	public static class Context3DBufferUsage
	{
		public const string STATIC_DRAW = "staticDraw";
	}

	public static class Context3DClearMask
	{
		public const uint COLOR = 1;
	}

	public class Context3D : EventDispatcher
	{
		private readonly string m_profile;
		private bool m_frontFaceCCW;
		private int m_nextVertexArray = 1;

		internal Context3D(string profile)
		{
			m_profile = profile;
		}

		/// <summary>
		/// Only stored and read back: nothing in this class checks it, whereas in Flash turning it
		/// on makes rendering errors throw at the call that caused them.
		/// </summary>
		public bool enableErrorChecking { get; set; }

		public string profile
		{
			get { return m_profile; }
		}

		public string driverInfo
		{
			// A fixed string, where Flash reports the actual driver in use.
			get { return "OpenGL (stand-in renderer, draws nothing)"; }
		}

		/// <summary>
		/// Does nothing, and neither do clear and present below: no back buffer is sized, filled or
		/// shown, where Flash's versions size, clear and display it.
		/// </summary>
		public void configureBackBuffer(int width, int height, int antiAlias, bool enableDepthAndStencil = true, bool wantsBestResolution = false)
		{
		}

		public void clear(double red = 0, double green = 0, double blue = 0, double alpha = 1, double depth = 1, uint stencil = 0, uint mask = 0xFFFFFFFF)
		{
		}

		public void present()
		{
		}

		// --- resources --------------------------------------------------------------------------

		public VertexBuffer3D createVertexBuffer(int numVertices, int data32PerVertex, string bufferUsage = Context3DBufferUsage.STATIC_DRAW)
		{
			// Ignores the size and usage arguments and reserves nothing, where Flash allocates GPU
			// memory for that many vertices.
			return new VertexBuffer3D();
		}

		public IndexBuffer3D createIndexBuffer(int numIndices, string bufferUsage = Context3DBufferUsage.STATIC_DRAW)
		{
			return new IndexBuffer3D();
		}

		public Program3D createProgram()
		{
			return new Program3D();
		}

		public Shader3D createShader(bool isFragment)
		{
			return new Shader3D();
		}

		public Texture createTexture(int width, int height, string format, bool optimizeForRenderToTexture, int streamingLevels = 0)
		{
			// Accepts any width and height and ignores optimizeForRenderToTexture and
			// streamingLevels, whereas Flash throws for a Texture whose sides are not powers of
			// two.
			return new Texture(width, height, format);
		}

		public RectangleTexture createRectangleTexture(int width, int height, string format, bool optimizeForRenderToTexture)
		{
			return new RectangleTexture(width, height, format);
		}

		public CubeTexture createCubeTexture(int size, string format, bool optimizeForRenderToTexture, int streamingLevels = 0)
		{
			return new CubeTexture(size, format);
		}

		/// <summary>Gives the back buffer a stencil buffer.</summary>
		public void createStencilBuffer(bool enable)
		{
		}

		// --- vertex array objects ---------------------------------------------------------------

		public bool SupportsVAO()
		{
			return true;
		}

		public int createVertexArray()
		{
			return m_nextVertexArray++;
		}

		public void bindVertexArray(int vertexArray)
		{
		}

		public void disposeVertexArray(int vertexArray)
		{
		}

		// --- state ------------------------------------------------------------------------------

		public void setBlendFactors(string sourceFactor, string destinationFactor)
		{
		}

		public void setColorMask(bool red, bool green, bool blue, bool alpha)
		{
		}

		public void setCulling(string triangleFaceToCull)
		{
		}

		public void setFrontFaceCCW(bool ccw)
		{
			m_frontFaceCCW = ccw;
		}

		public bool getFrontFaceCCW()
		{
			return m_frontFaceCCW;
		}

		public void setDepthTest(bool depthMask, string passCompareMode)
		{
		}

		public void setStencilActions(string triangleFace = "frontAndBack", string compareMode = "always", string actionOnBothPass = "keep",
			string actionOnDepthFail = "keep", string actionOnDepthPassStencilFail = "keep")
		{
		}

		public void setStencilReferenceValue(uint referenceValue, uint readMask = 255, uint writeMask = 255)
		{
		}

		public void setScissorRectangle(Rectangle rectangle)
		{
		}

		public void setProgram(Program3D program)
		{
		}

		/// <summary>
		/// Keeps no constants, unlike Flash, which copies the values into the program's constant
		/// registers.
		/// </summary>
		public void setProgramConstantsFromVector(string programType, int firstRegister, IList data, int numRegisters = -1)
		{
		}

		/// <summary>Hands the whole vertex constant table over at once.</summary>
		public void SetVertexConstants(IList constants)
		{
		}

		/// <summary>Hands the whole fragment constant table over at once.</summary>
		public void SetFragmentConstants(IList constants)
		{
		}

		public void setVertexBufferAt(int index, VertexBuffer3D buffer, int bufferOffset = 0, string format = "float4")
		{
		}

		public void setIndexBuffer(IndexBuffer3D indexBuffer)
		{
		}

		public void setTextureAt(int sampler, TextureBase texture)
		{
		}

		public void setSamplerStateAt(int sampler, string wrap, string filter, string mipfilter)
		{
		}

		public void setRenderToBackBuffer(bool clearDepthStencil = true)
		{
		}

		public void setRenderToTexture(TextureBase texture, bool enableDepthAndStencil = false, int antiAlias = 0, int surfaceSelector = 0, bool clearDepthStencil = true)
		{
		}

		// --- drawing (nothing is drawn) ---------------------------------------------------------

		public void drawTriangles(IndexBuffer3D indexBuffer, int firstIndex = 0, int numTriangles = -1)
		{
		}

		public void drawTrianglesVAO(int firstIndex = 0, int numTriangles = -1)
		{
		}
	}

	/// <summary>One compiled shader stage, from AGAL bytecode or GLSL source.</summary>
	public class Shader3D
	{
		/// <summary>The registers of each kind the shader reads (one bit per register).</summary>
		internal uint AttributeMask;
		internal uint SamplerMask;
		internal bool Loaded;

		internal Shader3D()
		{
		}

		/// <summary>AGAL: a 7-byte header then 24-byte tokens (opcode, destination, two sources).</summary>
		public void FromAGAL(ByteArray agal)
		{
			byte[] code = agal.getRawArray();
			AttributeMask = 0;
			SamplerMask = 0;
			for (int at = 7; at + 24 <= code.Length; at += 24)
			{
				ReadSource(code, at + 8);
				ReadSource(code, at + 16);
			}
			Loaded = true;
		}

		private void ReadSource(byte[] code, int at)
		{
			int register = code[at] | (code[at + 1] << 8);
			int type = code[at + 4] & 0x0F;
			if (register >= 32) return;
			if (type == 0) AttributeMask |= 1u << register;
			else if (type == 5) SamplerMask |= 1u << register;
		}

		/// <summary>GLSL: attributes named va0..va7 and samplers fs0..fs7 mark their registers.</summary>
		public void FromGLSL(string source)
		{
			AttributeMask = 0;
			SamplerMask = 0;
			if (source != null)
			{
				foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(source, @"\b(va|fs)([0-7])\b"))
				{
					int register = m.Groups[2].Value[0] - '0';
					if (m.Groups[1].Value == "va") AttributeMask |= 1u << register;
					else SamplerMask |= 1u << register;
				}
			}
			Loaded = true;
		}

		public void Delete()
		{
			Loaded = false;
		}
	}

	public class Program3D
	{
		/// <summary>Trace each upload.</summary>
		public static bool Verbose;

		private uint m_attributeUsageMask;
		private uint m_samplerUsageMask;

		public int attributeUsageMask
		{
			get { return (int)m_attributeUsageMask; }
		}

		public int samplerUsageMask
		{
			get { return (int)m_samplerUsageMask; }
		}

		/// <summary>Links two shaders; false when either is missing or holds no code.</summary>
		public bool uploadFromShaders(Shader3D vertexShader, Shader3D fragmentShader)
		{
			if (vertexShader == null || fragmentShader == null || !vertexShader.Loaded || !fragmentShader.Loaded) return false;
			m_attributeUsageMask = vertexShader.AttributeMask;
			m_samplerUsageMask = fragmentShader.SamplerMask;
			return true;
		}

		/// <summary>
		/// Frees nothing, while Flash's dispose releases the program's GPU resources.
		/// </summary>
		public void dispose()
		{
		}
	}

	public class VertexBuffer3D
	{
		internal VertexBuffer3D()
		{
		}

		/// <summary>
		/// Stores nothing, like the upload methods of IndexBuffer3D below, where Flash copies the
		/// data into the GPU buffer.
		/// </summary>
		public void uploadFromVector(IList data, int startVertex, int numVertices)
		{
		}

		public void uploadFromByteArray(ByteArray data, int byteArrayOffset, int startVertex, int numVertices)
		{
		}

		public void dispose()
		{
		}
	}

	public class IndexBuffer3D
	{
		internal IndexBuffer3D()
		{
		}

		public void uploadFromVector(IList data, int startOffset, int count)
		{
		}

		public void uploadFromByteArray(ByteArray data, int byteArrayOffset, int startOffset, int count)
		{
		}

		public void dispose()
		{
		}
	}
}
