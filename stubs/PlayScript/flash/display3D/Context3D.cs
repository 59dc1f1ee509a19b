// Stands in for the PlayScript runtime (flash API): flash.display3D. The GPU renderer is a plain
// stand-in: Context3D takes every call, keeps the sizes and state the game reads back (back
// buffer, profile, driver info, culling, front face, bound program/buffers/textures), counts the
// draw calls, and draws nothing. Buffers, textures and programs keep their sizes and uploaded
// data sizes; programs work out which attribute and sampler registers their shaders use.
using System;
using System.Collections;
using flash.display3D.textures;
using flash.events;
using flash.geom;
using flash.utils;

namespace flash.display3D
{
	public static class Context3DProfile
	{
		public const string BASELINE = "baseline";
		public const string BASELINE_CONSTRAINED = "baselineConstrained";
		public const string BASELINE_EXTENDED = "baselineExtended";
		public const string STANDARD = "standard";
		public const string STANDARD_CONSTRAINED = "standardConstrained";
		public const string STANDARD_EXTENDED = "standardExtended";
	}

	public static class Context3DRenderMode
	{
		public const string AUTO = "auto";
		public const string SOFTWARE = "software";
	}

	public static class Context3DBufferUsage
	{
		public const string STATIC_DRAW = "staticDraw";
		public const string DYNAMIC_DRAW = "dynamicDraw";
	}

	public static class Context3DClearMask
	{
		public const uint COLOR = 1;
		public const uint DEPTH = 2;
		public const uint STENCIL = 4;
		public const uint ALL = 7;
	}

	public static class Context3DBlendFactor
	{
		public const string DESTINATION_ALPHA = "destinationAlpha";
		public const string DESTINATION_COLOR = "destinationColor";
		public const string ONE = "one";
		public const string ONE_MINUS_DESTINATION_ALPHA = "oneMinusDestinationAlpha";
		public const string ONE_MINUS_DESTINATION_COLOR = "oneMinusDestinationColor";
		public const string ONE_MINUS_SOURCE_ALPHA = "oneMinusSourceAlpha";
		public const string ONE_MINUS_SOURCE_COLOR = "oneMinusSourceColor";
		public const string SOURCE_ALPHA = "sourceAlpha";
		public const string SOURCE_COLOR = "sourceColor";
		public const string ZERO = "zero";
	}

	public static class Context3DCompareMode
	{
		public const string ALWAYS = "always";
		public const string EQUAL = "equal";
		public const string GREATER = "greater";
		public const string GREATER_EQUAL = "greaterEqual";
		public const string LESS = "less";
		public const string LESS_EQUAL = "lessEqual";
		public const string NEVER = "never";
		public const string NOT_EQUAL = "notEqual";
	}

	public static class Context3DTriangleFace
	{
		public const string BACK = "back";
		public const string FRONT = "front";
		public const string FRONT_AND_BACK = "frontAndBack";
		public const string NONE = "none";
	}

	public static class Context3DStencilAction
	{
		public const string DECREMENT_SATURATE = "decrementSaturate";
		public const string DECREMENT_WRAP = "decrementWrap";
		public const string INCREMENT_SATURATE = "incrementSaturate";
		public const string INCREMENT_WRAP = "incrementWrap";
		public const string INVERT = "invert";
		public const string KEEP = "keep";
		public const string SET = "set";
		public const string ZERO = "zero";
	}

	public static class Context3DProgramType
	{
		public const string FRAGMENT = "fragment";
		public const string VERTEX = "vertex";
	}

	public static class Context3DVertexBufferFormat
	{
		public const string BYTES_4 = "bytes4";
		public const string FLOAT_1 = "float1";
		public const string FLOAT_2 = "float2";
		public const string FLOAT_3 = "float3";
		public const string FLOAT_4 = "float4";
	}

	public static class Context3DTextureFormat
	{
		public const string BGRA = "bgra";
		public const string BGRA_PACKED = "bgraPacked4444";
		public const string BGR_PACKED = "bgrPacked565";
		public const string COMPRESSED = "compressed";
		public const string COMPRESSED_ALPHA = "compressedAlpha";
		public const string RGBA_HALF_FLOAT = "rgbaHalfFloat";
	}

	public static class Context3DWrapMode
	{
		public const string CLAMP = "clamp";
		public const string REPEAT = "repeat";
	}

	public static class Context3DTextureFilter
	{
		public const string LINEAR = "linear";
		public const string NEAREST = "nearest";
	}

	public static class Context3DMipFilter
	{
		public const string MIPLINEAR = "miplinear";
		public const string MIPNEAREST = "mipnearest";
		public const string MIPNONE = "mipnone";
	}

	public class Context3D : EventDispatcher
	{
		private readonly string m_profile;
		private bool m_disposed;
		private int m_backBufferWidth;
		private int m_backBufferHeight;
		private int m_antiAlias;
		private bool m_depthAndStencil = true;
		private bool m_frontFaceCCW;
		private string m_culling = Context3DTriangleFace.NONE;
		private int m_nextVertexArray = 1;
		private int m_boundVertexArray;
		private readonly TextureBase[] m_textures = new TextureBase[8];
		private readonly VertexBuffer3D[] m_vertexBuffers = new VertexBuffer3D[8];
		private Program3D m_program;
		private IndexBuffer3D m_indexBuffer;
		private TextureBase m_renderTarget;
		private Rectangle m_scissor;
		private int m_drawCalls;
		private int m_frameDrawCalls;

		/// <summary>Whether the context answers true to SupportsVAO.</summary>
		public static bool VertexArraysSupported = true;

		internal Context3D(string profile)
		{
			m_profile = profile;
		}

		public bool enableErrorChecking { get; set; }

		public string profile
		{
			get { return m_profile; }
		}

		public string driverInfo
		{
			get { return m_disposed ? "Disposed" : "OpenGL (stand-in renderer, draws nothing)"; }
		}

		public int backBufferWidth
		{
			get { return m_backBufferWidth; }
		}

		public int backBufferHeight
		{
			get { return m_backBufferHeight; }
		}

		public int maxBackBufferWidth
		{
			get { return 4096; }
		}

		public int maxBackBufferHeight
		{
			get { return 4096; }
		}

		/// <summary>Draw calls made since the context was created, and during the last presented frame.</summary>
		public int DrawCallCount
		{
			get { return m_drawCalls; }
		}

		public int LastFrameDrawCallCount
		{
			get { return m_frameDrawCalls; }
		}

		public void configureBackBuffer(int width, int height, int antiAlias, bool enableDepthAndStencil = true, bool wantsBestResolution = false, bool wantsBestResolutionOnBrowserZoom = false)
		{
			m_backBufferWidth = width;
			m_backBufferHeight = height;
			m_antiAlias = antiAlias;
			m_depthAndStencil = enableDepthAndStencil;
		}

		public void clear(double red = 0, double green = 0, double blue = 0, double alpha = 1, double depth = 1, uint stencil = 0, uint mask = Context3DClearMask.ALL)
		{
		}

		public void present()
		{
			m_frameDrawCalls = m_drawCalls - m_frameDrawCalls;
		}

		public void dispose(bool recreate = true)
		{
			m_disposed = true;
		}

		// --- resources --------------------------------------------------------------------------

		public VertexBuffer3D createVertexBuffer(int numVertices, int data32PerVertex, string bufferUsage = Context3DBufferUsage.STATIC_DRAW)
		{
			return new VertexBuffer3D(numVertices, data32PerVertex, bufferUsage);
		}

		public IndexBuffer3D createIndexBuffer(int numIndices, string bufferUsage = Context3DBufferUsage.STATIC_DRAW)
		{
			return new IndexBuffer3D(numIndices, bufferUsage);
		}

		public Program3D createProgram()
		{
			return new Program3D();
		}

		public Shader3D createShader(bool isFragment)
		{
			return new Shader3D(isFragment);
		}

		public Texture createTexture(int width, int height, string format, bool optimizeForRenderToTexture, int streamingLevels = 0)
		{
			return new Texture(width, height, format, optimizeForRenderToTexture, streamingLevels);
		}

		public RectangleTexture createRectangleTexture(int width, int height, string format, bool optimizeForRenderToTexture)
		{
			return new RectangleTexture(width, height, format, optimizeForRenderToTexture);
		}

		public CubeTexture createCubeTexture(int size, string format, bool optimizeForRenderToTexture, int streamingLevels = 0)
		{
			return new CubeTexture(size, format, optimizeForRenderToTexture, streamingLevels);
		}

		/// <summary>Creates the stencil buffer of the back buffer.</summary>
		public void createStencilBuffer(bool enable)
		{
			m_depthAndStencil = m_depthAndStencil || enable;
		}

		// --- vertex array objects ---------------------------------------------------------------

		public bool SupportsVAO()
		{
			return VertexArraysSupported;
		}

		public int createVertexArray()
		{
			return m_nextVertexArray++;
		}

		public void bindVertexArray(int vertexArray)
		{
			m_boundVertexArray = vertexArray;
		}

		public void disposeVertexArray(int vertexArray)
		{
			if (m_boundVertexArray == vertexArray) m_boundVertexArray = 0;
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
			m_culling = triangleFaceToCull;
		}

		public string culling
		{
			get { return m_culling; }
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

		public void setStencilActions(string triangleFace = Context3DTriangleFace.FRONT_AND_BACK, string compareMode = Context3DCompareMode.ALWAYS,
			string actionOnBothPass = Context3DStencilAction.KEEP, string actionOnDepthFail = Context3DStencilAction.KEEP,
			string actionOnDepthPassStencilFail = Context3DStencilAction.KEEP)
		{
		}

		public void setStencilReferenceValue(uint referenceValue, uint readMask = 255, uint writeMask = 255)
		{
		}

		public void setScissorRectangle(Rectangle rectangle)
		{
			m_scissor = rectangle == null ? null : rectangle.clone();
		}

		public void setProgram(Program3D program)
		{
			m_program = program;
		}

		public void setProgramConstantsFromVector(string programType, int firstRegister, IList data, int numRegisters = -1)
		{
		}

		public void setProgramConstantsFromByteArray(string programType, int firstRegister, int numRegisters, ByteArray data, uint byteArrayOffset)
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

		public void setVertexBufferAt(int index, VertexBuffer3D buffer, int bufferOffset = 0, string format = Context3DVertexBufferFormat.FLOAT_4)
		{
			m_vertexBuffers[index] = buffer;
		}

		public void setIndexBuffer(IndexBuffer3D indexBuffer)
		{
			m_indexBuffer = indexBuffer;
		}

		public void setTextureAt(int sampler, TextureBase texture)
		{
			m_textures[sampler] = texture;
		}

		public void setSamplerStateAt(int sampler, string wrap, string filter, string mipfilter)
		{
		}

		public void setRenderToBackBuffer(bool clearDepthStencil = true)
		{
			m_renderTarget = null;
		}

		public void setRenderToTexture(TextureBase texture, bool enableDepthAndStencil = false, int antiAlias = 0, int surfaceSelector = 0, bool clearDepthStencil = true)
		{
			m_renderTarget = texture;
		}

		// --- drawing (counted, nothing is drawn) ------------------------------------------------

		public void drawTriangles(IndexBuffer3D indexBuffer, int firstIndex = 0, int numTriangles = -1)
		{
			m_drawCalls++;
		}

		public void drawTrianglesVAO(int firstIndex = 0, int numTriangles = -1)
		{
			m_drawCalls++;
		}

		public void drawToBitmapData(flash.display.BitmapData destination)
		{
		}
	}

	/// <summary>One compiled shader stage (vertex or fragment), from AGAL bytecode or GLSL source.</summary>
	public class Shader3D
	{
		private readonly bool m_isFragment;

		/// <summary>The registers of each kind the shader reads (one bit per register).</summary>
		internal uint AttributeMask;
		internal uint SamplerMask;
		internal bool Loaded;

		internal Shader3D(bool isFragment)
		{
			m_isFragment = isFragment;
		}

		public bool isFragment
		{
			get { return m_isFragment; }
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

		public void upload(ByteArray vertexProgram, ByteArray fragmentProgram)
		{
			var vs = new Shader3D(false);
			vs.FromAGAL(vertexProgram);
			var fs = new Shader3D(true);
			fs.FromAGAL(fragmentProgram);
			uploadFromShaders(vs, fs);
		}

		/// <summary>Links two shaders; false when either is missing or was never loaded.</summary>
		public bool uploadFromShaders(Shader3D vertexShader, Shader3D fragmentShader)
		{
			if (vertexShader == null || fragmentShader == null || !vertexShader.Loaded || !fragmentShader.Loaded) return false;
			m_attributeUsageMask = vertexShader.AttributeMask;
			m_samplerUsageMask = fragmentShader.SamplerMask;
			return true;
		}

		public void dispose()
		{
		}
	}

	public class VertexBuffer3D
	{
		private readonly int m_numVertices;
		private readonly int m_data32PerVertex;
		private readonly string m_usage;
		private int m_uploadedVertices;

		internal VertexBuffer3D(int numVertices, int data32PerVertex, string usage)
		{
			m_numVertices = numVertices;
			m_data32PerVertex = data32PerVertex;
			m_usage = usage;
		}

		public int numVertices
		{
			get { return m_numVertices; }
		}

		public int data32PerVertex
		{
			get { return m_data32PerVertex; }
		}

		/// <summary>The highest vertex written so far.</summary>
		public int UploadedVertices
		{
			get { return m_uploadedVertices; }
		}

		public void uploadFromVector(IList data, int startVertex, int numVertices)
		{
			m_uploadedVertices = Math.Max(m_uploadedVertices, startVertex + numVertices);
		}

		public void uploadFromByteArray(ByteArray data, int byteArrayOffset, int startVertex, int numVertices)
		{
			m_uploadedVertices = Math.Max(m_uploadedVertices, startVertex + numVertices);
		}

		public void dispose()
		{
		}
	}

	public class IndexBuffer3D
	{
		private readonly int m_numIndices;
		private int m_uploadedIndices;

		internal IndexBuffer3D(int numIndices, string usage)
		{
			m_numIndices = numIndices;
		}

		public int numIndices
		{
			get { return m_numIndices; }
		}

		/// <summary>The highest index written so far.</summary>
		public int UploadedIndices
		{
			get { return m_uploadedIndices; }
		}

		public void uploadFromVector(IList data, int startOffset, int count)
		{
			m_uploadedIndices = Math.Max(m_uploadedIndices, startOffset + count);
		}

		public void uploadFromByteArray(ByteArray data, int byteArrayOffset, int startOffset, int count)
		{
			m_uploadedIndices = Math.Max(m_uploadedIndices, startOffset + count);
		}

		public void dispose()
		{
		}
	}
}
