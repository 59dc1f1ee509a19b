/*
 * Keeps a list of UI sprite quads and packs them into one dynamic GPU mesh with four vertices and
 * six indices per quad, and grows that mesh in steps. AddQuad and RemoveQuad edit the list and set
 * refresh flags. When the list reaches the pending capacity, the set queues itself on a static
 * list, and PreFlushAll later rebuilds the mesh at the larger size through Create.
 * UpdateVertexBuffer walks the list, has the renderer write each vertex's fields for the flagged
 * bits, pads the remaining bytes, uploads them and clears the flags. Until Create has run there is
 * no mesh, and an update reports zero quads.
 */
using _root;
using away3d;
using flash.geom;
using game.ui3d.graphics.utils;
using engine.core;
using engine.graphics;
using engine.graphics.resources;
using engine.profile;

namespace game.ui3d.graphics
{
	public class RxUIDynamicVertexSet : _root.Object
	{
		/// <summary>
		/// These bits accumulate in m_updateFlags and are passed to the renderer, which writes only
		/// the vertex fields whose bit is set; REFRESH_ALL is the OR of the five bits (1+2+4+8+16 =
		/// 31).
		/// </summary>
		public const uint REFRESH_TRANSFORM = 1;
		public const uint REFRESH_UV = 2;
		public const uint REFRESH_DEPTH = 4;
		public const uint REFRESH_SMOOTHING = 8;
		public const uint REFRESH_COLOR = 16;
		public const uint REFRESH_ALL = 31;

		/// <summary>
		/// Capacity grows by this many quads each time the list fills, e.g. 0 to 128 to 256.
		/// </summary>
		private const uint RESIZE_STEP_SIZE = 128;

		/// <summary>
		/// Unit quad corners, used both as the written vertex position and as the UV interpolation
		/// factor; their order matches the index pattern (0,1,2) and (0,2,3) built in Create.
		/// </summary>
		private static readonly Point[] VERTEX_POSITIONS = new Point[]
		{
			new Point(0, 0),
			new Point(1, 0),
			new Point(1, 1),
			new Point(0, 1)
		};

		/// <summary>
		/// A set can be pushed more than once before a flush; later pops do nothing because
		/// PreFlush only rebuilds while the pending capacity exceeds the built one.
		/// </summary>
		private static Vector<RxUIDynamicVertexSet> s_needsCreate = new Vector<RxUIDynamicVertexSet>(0, false);

		private Stage3DProxy m_stage3DProxy;
		private RxUIGPUSpriteInfoList m_spriteInfoList;
		private RxMesh m_mesh;
		private uint m_maxQuads;
		/// <summary>
		/// Pending capacity; it runs ahead of m_maxQuads until PreFlush rebuilds the mesh.
		/// </summary>
		private uint m_newMaxQuads;
		private Vector<string> m_vertexFormats;
		private int m_vertexSizeInBytes;
		private Vector<uint> m_vertComponentCombos;
		private Rectangle m_clipRect;
		private RxGPUTexture2D m_texture;
		private uint m_updateFlags;
		private RxUIDynamicVertexRenderer m_renderer;
		private bool m_changedSinceLastFrame;
		private uint m_numQuadsToRender;

		public RxUIDynamicVertexSet(Stage3DProxy stage3DProxy, Vector<string> formats, RxUIDynamicVertexRenderer renderer)
		{
			m_stage3DProxy = stage3DProxy;
			m_vertexFormats = formats;
			m_vertexSizeInBytes = RxGPUVertexBuffer.GetVertexBufferSize(m_vertexFormats);
			m_vertComponentCombos = new Vector<uint>(1, true);
			// One bit per vertex format with all bits set, e.g. three formats give (1 << 3) - 1 =
			// 7.
			m_vertComponentCombos[0] = (uint)((1 << (int)formats.length) - 1);
			m_renderer = renderer;
			m_spriteInfoList = new RxUIGPUSpriteInfoList();
		}

		public virtual RxMesh mesh
		{
			get { return m_mesh; }
		}

		public virtual Rectangle clipRect
		{
			get { return m_clipRect; }
			set { m_clipRect = value; }
		}

		public virtual uint numQuadsToRender
		{
			get { return m_numQuadsToRender; }
		}

		public virtual uint numTotalQuads
		{
			get { return (uint)m_spriteInfoList.size; }
		}

		public virtual uint maxQuads
		{
			get { return m_maxQuads; }
		}

		public virtual RxUIGPUSpriteInfoList quadList
		{
			get { return m_spriteInfoList; }
		}

		public virtual RxGPUTexture2D texture
		{
			get { return m_texture; }
			set { m_texture = value; }
		}

		/// <summary>
		/// Bits OR together until the next UpdateVertexBuffer consumes and clears them.
		/// </summary>
		public virtual void FlagForRefresh(uint flags = REFRESH_ALL)
		{
			m_changedSinceLastFrame = true;
			m_updateFlags |= flags;
		}

		/// <summary>
		/// Must run before updating, so that queued sets have a buffer large enough for their
		/// quads.
		/// </summary>
		public static void PreFlushAll()
		{
			while (s_needsCreate.length > 0)
			{
				RxUIDynamicVertexSet vertexSet = s_needsCreate.pop();
				vertexSet.PreFlush();
			}
		}

		private void PreFlush()
		{
			if (m_newMaxQuads > m_maxQuads)
			{
				Create(m_newMaxQuads);
			}
		}

		public virtual void AddQuad(RxUIGPUSpriteInfo quad)
		{
			// A refresh is flagged only if the list accepted the item, but the quad's
			// back-reference is set either way.
			if (m_spriteInfoList.AddItem(quad))
			{
				m_changedSinceLastFrame = true;
				FlagForRefresh(REFRESH_ALL);
			}
			quad.vertexSet = this;

			// Because m_newMaxQuads starts at 0, the first add schedules 128; with 128 pending,
			// adding the 128th quad schedules 256.
			if (m_spriteInfoList.size >= m_newMaxQuads)
			{
				uint newSize = m_newMaxQuads + RESIZE_STEP_SIZE;
				string groupName = quad.owner == null ? "unknown" : quad.owner.GetRenderGroup().name;
				RxLog.Debug("DynamicVertexSet: Resizing Vertex Buffer (RenderGroup: " + groupName + " Layer: " + quad.layerIndex + " From: " + m_maxQuads + " To: " + newSize + ")", null);
				m_newMaxQuads = newSize;
				s_needsCreate.push(this);
			}
		}

		public virtual void RemoveQuad(RxUIGPUSpriteInfo quad)
		{
			if (m_spriteInfoList.RemoveItem(quad))
			{
				FlagForRefresh(REFRESH_ALL);
			}
			quad.vertexSet = null;
		}

		/// <summary>
		/// Example: 128 quads give a zero-filled byte array of 512 vertices times the vertex size,
		/// plus 768 indices.
		/// </summary>
		public virtual void Create(uint numQuads)
		{
			RxProfiler.BeginSection("DynVtxCreate");

			m_maxQuads = numQuads;
			m_newMaxQuads = numQuads;

			if (m_mesh != null)
			{
				// The old mesh is handed to the renderer's release queue instead of being freed
				// here.
				RxUIGPURenderer.QueueMeshForRelease(m_mesh);
				m_mesh = null;
			}

			m_mesh = new RxMesh(null, null);

			int numVertices = (int)(m_maxQuads * 4);
			flash.utils.ByteArray vertexData = new flash.utils.ByteArray();
			vertexData.endian = "littleEndian";
			vertexData.mLeakDebug = "DynamicVertex 163";
			vertexData.length = (uint)(numVertices * m_vertexSizeInBytes);

			RxGPUVertexBuffer vertexBuffer = m_mesh.GetVertexBuffer();
			vertexBuffer.Create(m_stage3DProxy, numVertices, m_vertexFormats, true);
			vertexBuffer.UploadFromByteArray(vertexData, 0, numVertices);

			int numIndices = (int)(m_maxQuads * 6);
			Vector<uint> indices = new Vector<uint>((uint)numIndices, false);
			// Quad 1 yields indices 4,5,6 and 4,6,7.
			for (int quadIndex = 0; quadIndex < m_maxQuads; quadIndex++)
			{
				uint index = (uint)(6 * quadIndex);
				uint vertex = (uint)(4 * quadIndex);
				indices[index] = vertex;
				indices[index + 1] = vertex + 1;
				indices[index + 2] = vertex + 2;
				indices[index + 3] = vertex;
				indices[index + 4] = vertex + 2;
				indices[index + 5] = vertex + 3;
			}

			RxGPUIndexBuffer indexBuffer = m_mesh.GetIndexBuffer();
			indexBuffer.Create(m_stage3DProxy, numIndices);
			indexBuffer.UploadFromVector(indices);

			m_mesh.PrepareForBinding(m_stage3DProxy, m_vertComponentCombos);

			RxProfiler.EndSection("DynVtxCreate");
		}

		public virtual int UpdateVertexBuffer(bool force = false)
		{
			// When nothing has changed and the update is not forced, the count from the last write
			// is reused.
			if (!force && !m_changedSinceLastFrame)
			{
				return (int)m_numQuadsToRender;
			}

			if (m_mesh == null || m_mesh.GetVertexBuffer() == null || m_mesh.GetVertexBuffer().GetSrcByteArray() == null)
			{
				m_numQuadsToRender = 0;
				return 0;
			}

			RxProfiler.BeginSection("DynVtxUpdate");

			RxGPUVertexBuffer vertexBuffer = m_mesh.GetVertexBuffer();
			flash.utils.ByteArray srcData = vertexBuffer.GetSrcByteArray();
			engine.graphics.cs.ByteArray buffer = new engine.graphics.cs.ByteArray(srcData.getRawArray());
			buffer.position = 0;

			uint numVertices = (uint)VERTEX_POSITIONS.Length;

			m_spriteInfoList.ResetCursor();
			uint quadCount = 0;
			// Quads beyond m_maxQuads are not written until a pending rebuild enlarges the mesh.
			for (; quadCount < m_maxQuads && m_spriteInfoList.hasNext(); quadCount++)
			{
				RxUIGPUSpriteInfo info = m_spriteInfoList.next();
				// A quad that cannot render still keeps its four-vertex slot: the cursor skips it,
				// so later quads stay at their list positions.
				if (!info.canRender)
				{
					buffer.position = (uint)(buffer.position + m_vertexSizeInBytes * numVertices);
				}
				else
				{
					for (int vertexIndex = 0; vertexIndex < numVertices; vertexIndex++)
					{
						m_renderer.WriteInfoForVertex(VERTEX_POSITIONS[vertexIndex], info, buffer, m_updateFlags);
					}
				}
			}

			// Bytes after the last written quad are zero-filled before the upload; when no quad
			// was written, nothing is uploaded.
			if (quadCount > 0)
			{
				while (buffer.position < buffer.length)
				{
					buffer.writeFloat(0f);
				}

				RxProfiler.BeginSection("DynVtxUpload");
				vertexBuffer.UploadFromByteArray(srcData, 0, 0);
				m_mesh.PrepareForBinding(m_stage3DProxy, m_vertComponentCombos);
				RxProfiler.EndSection("DynVtxUpload");
			}

			// The flags are cleared, so the next update rewrites only fields flagged after this
			// point.
			m_changedSinceLastFrame = false;
			m_numQuadsToRender = quadCount;
			m_updateFlags = 0;

			RxProfiler.EndSection("DynVtxUpdate");
			return (int)quadCount;
		}

		public virtual void Dispose()
		{
			// After the mesh is cleared, a second call does nothing.
			if (m_mesh != null)
			{
				RxUIGPURenderer.QueueMeshForRelease(m_mesh);
				m_mesh = null;
			}
		}
	}
}
