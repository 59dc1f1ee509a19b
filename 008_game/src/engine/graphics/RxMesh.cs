/*
 * Pairs a GPU vertex buffer and index buffer in a reference-counted mesh. When the proxy uses
 * vertex array objects, it keeps one VAO slot per subset of vertex components, indexed by a bit
 * mask. PrepareForBinding must run before Bind, because it stores the proxy, builds the VAOs and
 * counts triangles. Bind then either binds the VAO for a component mask or hands the buffers to
 * the proxy. Delete releases both buffers and disposes the VAOs.
 */
using System.Runtime.CompilerServices;

using flash.display3D;
using _root;
using engine.graphics.resources;
using away3d;

namespace engine.graphics
{
	public class RxMesh : core.RxRefCountedObject
	{
		private RxGPUVertexBuffer m_vertexBuffer;
		private RxGPUIndexBuffer m_indexBuffer;
		private uint m_numTriangles;
		private Vector<uint> m_vertexArrayObjects;
		/// <summary>
		/// Counts VAOs across all meshes: it rises by one per VAO created in PrepareForBinding and
		/// falls by one per VAO disposed in Delete.
		/// </summary>
		private static int s_numVAOs;
		private away3d.Stage3DProxy m_stage3DProxy;

		/// <summary>
		/// A passed buffer gets an extra reference because Delete releases it; a missing buffer is
		/// replaced with a new empty one.
		/// </summary>
		public RxMesh(RxGPUVertexBuffer vertexBuffer = null, RxGPUIndexBuffer indexBuffer = null)
		{
			if (vertexBuffer != null)
			{
				m_vertexBuffer = vertexBuffer;
				m_vertexBuffer.AddReference();
			}
			else
			{
				m_vertexBuffer = new RxGPUVertexBuffer();
			}

			if (indexBuffer != null)
			{
				m_indexBuffer = indexBuffer;
				m_indexBuffer.AddReference();
			}
			else
			{
				m_indexBuffer = new RxGPUIndexBuffer();
			}

			m_vertexArrayObjects = new Vector<uint>(0,false);
			m_stage3DProxy = null;
		}

		protected override void Delete()
		{
			if (m_vertexBuffer != null)
			{
				m_vertexBuffer.Release();
				m_vertexBuffer = null;
			}

			if (m_indexBuffer != null)
			{
				m_indexBuffer.Release();
				m_indexBuffer = null;
			}

			if (m_vertexArrayObjects != null)
			{
				foreach(uint vao in m_vertexArrayObjects)
				{
					if (vao != 0)
					{
						// VAOs are only created inside PrepareForBinding, which also stores
						// m_stage3DProxy, so the proxy is set whenever a nonzero entry exists
						// here.
						m_stage3DProxy.context3D.disposeVertexArray((int)vao);
						s_numVAOs--;
					}
				}
				m_vertexArrayObjects = null;
			}

			m_stage3DProxy = null;
		}

		public virtual bool PrepareForBinding(Stage3DProxy stage3DProxy, Vector<uint> vertComponentCombos)
		{
			if (stage3DProxy.GetUseVAO())
			{
				Context3D context = stage3DProxy.context3D;

				uint numComponents = (uint)m_vertexBuffer.GetNumComponents();
				// One slot per subset of components: with 3 components, 1 << 3 gives 8 slots, and
				// bit j of a slot index means component j is bound.
				uint numVertexArrayObjects = (uint)(1 << (int)numComponents);
				VertexBuffer3D vertexBuffer = m_vertexBuffer.GetVertexBuffer();
				IndexBuffer3D indexBuffer = m_indexBuffer.GetIndexBuffer();
				// The slot array is rebuilt only when its length differs, so a later call with
				// another vertComponentCombos list creates no new VAOs for the same component
				// count.
				if (m_vertexArrayObjects.length != numVertexArrayObjects)
				{
					m_vertexArrayObjects.length = numVertexArrayObjects;
					for (uint i=0; i < numVertexArrayObjects; ++i)
					{
						// Only odd masks, which include component 0, get VAOs; with a null combo
						// list every odd mask gets one, otherwise only masks listed there.
						if (0 != (i & 1))
						{
							if (m_vertexArrayObjects[i] == 0) // odd are create on-demand
							{
								if (vertComponentCombos == null || vertComponentCombos.indexOf(i) != -1)
								{
									m_vertexArrayObjects[i] = (uint)context.createVertexArray();
									++s_numVAOs;
								}
							}
						}
						else // even ones are invalid, don't allocate them
						{
							m_vertexArrayObjects[i] = 0;
						}
					}
				}

				// fill the array objects that we have
				for (uint i = 1; i < numVertexArrayObjects; ++i)
				{
					if (m_vertexArrayObjects[i] != 0)
					{
						context.bindVertexArray((int)m_vertexArrayObjects[i]);
						
						uint attribIndex = 0;
						for (uint j = 0; j < numComponents; ++j)
						{
							if ((1 << (int)j & i) != 0)
							{
								context.setVertexBufferAt((int)attribIndex, vertexBuffer, m_vertexBuffer.GetComponentOffset((int)j), m_vertexBuffer.GetComponentFormat((int)j));
								++attribIndex;
							}
						}
						context.setIndexBuffer(indexBuffer);

						context.bindVertexArray(0);    
					}
				}    

				context.bindVertexArray(0);    
			}

			// For example, 36 indices give 12 triangles.
			m_numTriangles = PlayScript.DynamicRuntime.PSConverter.ToUInt(m_indexBuffer.GetNumIndices() / 3d);
			m_stage3DProxy = stage3DProxy;
			return true;
		}

		public virtual void UnBind()
		{
			if (m_stage3DProxy.GetUseVAO())
			{
				m_stage3DProxy.context3D.bindVertexArray(0);
			}
		}

		/// <summary>
		/// Returns false before PrepareForBinding has stored a proxy. In VAO mode the mask is
		/// clipped to the existing components: with 3 components, uint.MaxValue becomes 7. The call
		/// fails if that slot holds no VAO, as with even masks or combos that were not requested.
		/// </summary>
		public virtual bool Bind(uint index = 0, uint componentsMask = uint.MaxValue)
		{
			if (m_stage3DProxy == null)
				return false;

			if (m_stage3DProxy.GetUseVAO())
			{
				if (m_vertexArrayObjects == null || m_vertexArrayObjects.length == 0)
					return false;

				componentsMask &= (uint)((1 << m_vertexBuffer.GetNumComponents()) - 1);
				uint meshVertexArrayObject = m_vertexArrayObjects[componentsMask];
				if (meshVertexArrayObject == 0)
					return false;

				m_stage3DProxy.context3D.bindVertexArray((int)meshVertexArrayObject);
			}
			else
			{
				if (!m_stage3DProxy.SetVertexBuffer(index, m_vertexBuffer, componentsMask))
					return false;

				if (!m_stage3DProxy.SetIndexBuffer(m_indexBuffer))
					return false;
			}

			return true;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[InlineAttribute]
		public virtual RxGPUVertexBuffer GetVertexBuffer()
		{
			return m_vertexBuffer;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[InlineAttribute]
		public virtual RxGPUIndexBuffer GetIndexBuffer()
		{
			return m_indexBuffer;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[InlineAttribute]
		public virtual uint GetVertexArrayObject(uint componentsMask)
		{
			// A mask past the end of the slot array passes null to the converter instead of
			// indexing out of range.
			return PlayScript.DynamicRuntime.PSConverter.ToUInt(componentsMask >= m_vertexArrayObjects.length ? null : (object)m_vertexArrayObjects[ componentsMask ]);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[InlineAttribute]
		public virtual uint GetNumVertices()
		{
			// Both counts become 0 once Delete has dropped the buffers.
			return (uint)(m_vertexBuffer == null ? 0: m_vertexBuffer.GetNumVertices());
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[InlineAttribute]
		public virtual uint GetNumIndices()
		{
			return (uint)(m_indexBuffer == null ? 0 : m_indexBuffer.GetNumIndices());
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[InlineAttribute]
		public virtual uint GetNumTriangles()
		{
			return m_numTriangles;
		}
		
		public static int GetNumVAOs()
		{
			return s_numVAOs;
		}
	}
}
