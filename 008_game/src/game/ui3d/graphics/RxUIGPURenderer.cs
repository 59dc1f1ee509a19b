using _root;
using away3d;
using flash.geom;
using engine.graphics;
using engine.graphics.resources;
using engine.graphics.shader;
using game.ui3d.core;
using game.ui3d.graphics.utils;

namespace game.ui3d.graphics
{
	/// <summary>
	/// Draws UI sprites in batches through vertex constants: each sprite's data takes a fixed
	/// number of registers after the reserved ones (written by WriteReservedConstants and
	/// WriteInfoForSprite), and a batch mesh of quads whose vertices carry the corner and the
	/// sprite's slot in the batch lets the shader find them. Sprites of one batch share texture and
	/// clip rect.
	/// </summary>
	public class RxUIGPURenderer : _root.Object
	{
		private static Vector<RxMesh> s_meshesToRelease = new Vector<RxMesh>(0, false);

		protected Stage3DProxy m_stage3DProxy;
		protected RxGPUShaderProgram m_shader;
		protected int m_numReservedConstants;
		protected int m_numConstantsPerSprite;
		protected int m_numVertexComponents;
		protected bool m_requiresTexture;
		protected int m_maxSpritesPerBatch;
		private RxMesh m_batchMesh;

		/// <param name="numReservedConstants">Vertex registers before the first sprite.</param>
		/// <param name="numConstantsPerSprite">Vertex registers each sprite takes.</param>
		/// <param name="numVertexComponents">Floats per batch vertex: corner x, corner y, slot.</param>
		public RxUIGPURenderer(Stage3DProxy stage3DProxy, string vertexShaderUrl, string pixelShaderUrl, int numReservedConstants, int numConstantsPerSprite, int numVertexComponents)
		{
			m_stage3DProxy = stage3DProxy;
			m_numReservedConstants = numReservedConstants;
			m_numConstantsPerSprite = numConstantsPerSprite;
			m_numVertexComponents = numVertexComponents;
			m_requiresTexture = false;
			m_maxSpritesPerBatch = ((int)Stage3DProxy.MAX_VS_CONSTANTS - numReservedConstants) / numConstantsPerSprite;
			m_shader = RxGPUShaderProgram.Lookup(stage3DProxy, vertexShaderUrl, pixelShaderUrl);
			CreateBatchMesh();
		}

		/// <summary>
		/// The mesh is released by DeleteUnusedMeshes, once the frame that may still draw it is
		/// over.
		/// </summary>
		public static void QueueMeshForRelease(RxMesh mesh)
		{
			s_meshesToRelease.push(mesh);
		}

		public static void DeleteUnusedMeshes()
		{
			while (s_meshesToRelease.length > 0)
			{
				s_meshesToRelease.pop().Release();
			}
		}

		/// <summary>
		/// Draws count sprites of the list starting at first, all with the texture and clip rect of
		/// the first one. A renderer that requires a texture draws nothing without one.
		/// </summary>
		public virtual void RenderBatch(Stage3DProxy stage3DProxy, Vector<RxUIGPUSpriteInfo> sprites, int first, int count)
		{
			if (count <= 0 || m_batchMesh == null)
			{
				return;
			}
			RxUIGPUSpriteInfo head = sprites[first];
			RxGPUTexture2D texture = head.texture;
			if (texture == null)
			{
				if (m_requiresTexture)
				{
					return;
				}
				texture = stage3DProxy.GetNullTexture2D();
			}

			for (int start = first; start < first + count; start += m_maxSpritesPerBatch)
			{
				int batchCount = System.Math.Min(m_maxSpritesPerBatch, first + count - start);

				RxConstantBuffer buffer = stage3DProxy.vsConstBuffer;
				WriteReservedConstants(batchCount, buffer);
				for (int i = 0; i < batchCount; ++i)
				{
					RxUIGPUSpriteInfo info = sprites[start + i];
					// A sprite with no colour matrix (none on it or above it) draws with the
					// identity, and one with no texture coordinates (a shape) with the full range.
					if (info.colorMatrix == null)
					{
						info.colorMatrix = RxColorMatrixConstants.IDENTITY;
					}
					if (info.uvCoords == null)
					{
						info.uvCoords = new RxUVCoords();
					}
					WriteInfoForSprite(info, buffer, m_numReservedConstants + i * m_numConstantsPerSprite);
				}
				buffer.BindForVertexShader(stage3DProxy, 0, m_numReservedConstants + batchCount * m_numConstantsPerSprite);

				stage3DProxy.SetTexture(0, texture);
				stage3DProxy.SetSamplerState(0, Stage3DProxy.SAMPLER_FILTER_LINEAR | texture.m_mipFilter);
				if (!stage3DProxy.SetShaderProgram(m_shader))
				{
					return;
				}
				if (m_batchMesh.Bind(0, uint.MaxValue))
				{
					stage3DProxy.DrawTriangles(0, 2 * batchCount);
				}
			}
		}

		protected virtual void WriteReservedConstants(int totalQuads, RxConstantBuffer buffer)
		{
		}

		protected virtual void WriteInfoForSprite(RxUIGPUSpriteInfo info, RxConstantBuffer buffer, int index)
		{
		}

		private void CreateBatchMesh()
		{
			if (m_maxSpritesPerBatch <= 0)
			{
				return;
			}
			int numVertices = 4 * m_maxSpritesPerBatch;
			Vector<double> vertices = new Vector<double>((uint)(numVertices * m_numVertexComponents), true);
			Vector<uint> indices = new Vector<uint>((uint)(6 * m_maxSpritesPerBatch), true);
			for (int s = 0; s < m_maxSpritesPerBatch; ++s)
			{
				for (int corner = 0; corner < 4; ++corner)
				{
					int at = (4 * s + corner) * m_numVertexComponents;
					vertices[at] = (corner == 1 || corner == 2) ? 1 : 0;
					vertices[at + 1] = (corner >= 2) ? 1 : 0;
					if (m_numVertexComponents > 2)
					{
						vertices[at + 2] = s;
					}
				}
				uint index = (uint)(6 * s);
				uint vertex = (uint)(4 * s);
				indices[index] = vertex;
				indices[index + 1] = vertex + 1;
				indices[index + 2] = vertex + 2;
				indices[index + 3] = vertex;
				indices[index + 4] = vertex + 2;
				indices[index + 5] = vertex + 3;
			}

			m_batchMesh = new RxMesh(null, null);
			Vector<string> formats = new Vector<string>(1, true);
			formats[0] = "float" + m_numVertexComponents;
			RxGPUVertexBuffer vertexBuffer = m_batchMesh.GetVertexBuffer();
			vertexBuffer.Create(m_stage3DProxy, numVertices, formats, false);
			vertexBuffer.UploadFromVector(vertices, 0, 0);
			RxGPUIndexBuffer indexBuffer = m_batchMesh.GetIndexBuffer();
			indexBuffer.Create(m_stage3DProxy, 6 * m_maxSpritesPerBatch);
			indexBuffer.UploadFromVector(indices);
			Vector<uint> combos = new Vector<uint>(1, true);
			combos[0] = 1;
			m_batchMesh.PrepareForBinding(m_stage3DProxy, combos);
		}
	}
}
