using _root;
using away3d;
using flash.geom;
using engine.graphics;
using engine.graphics.resources;
using engine.graphics.shader;
using engine.math;
using game.ui3d.graphics.utils;

namespace game.ui3d.graphics
{
	/// <summary>
	/// Draws the quads of a dynamic vertex set in one call: subclasses write each vertex's data
	/// (WriteInfoForVertex) when the set rebuilds its buffer, and the constants all quads share
	/// (WriteReservedConstants).
	/// </summary>
	public class RxUIDynamicVertexRenderer : _root.Object
	{
		protected static RxVector4 s_tmpColor = new RxVector4(0, 0, 0, 0);

		protected RxGPUShaderProgram m_shader;

		public RxUIDynamicVertexRenderer()
		{
			m_shader = null;
		}

		public virtual void SetShaders(Stage3DProxy stage3DProxy, string vertexShaderUrl, string pixelShaderUrl)
		{
			if (m_shader != null)
			{
				RxGPUShaderProgram.ReleaseShader(m_shader);
			}
			m_shader = RxGPUShaderProgram.Lookup(stage3DProxy, vertexShaderUrl, pixelShaderUrl);
		}

		/// <summary>
		/// Rebuilds the set's vertex data if it changed, then draws its quads with the set's
		/// texture.
		/// </summary>
		public virtual void Render(Stage3DProxy stage3DProxy, RxUIDynamicVertexSet vertexSet)
		{
			int numQuads = vertexSet.UpdateVertexBuffer(false);
			if (numQuads <= 0 || m_shader == null || vertexSet.mesh == null)
			{
				return;
			}

			RxConstantBuffer buffer = stage3DProxy.vsConstBuffer;
			WriteReservedConstants(numQuads, buffer);
			buffer.BindForVertexShader(stage3DProxy, 0, 1);

			RxGPUTexture2D texture = vertexSet.texture != null ? vertexSet.texture : stage3DProxy.GetNullTexture2D();
			stage3DProxy.SetTexture(0, texture);
			stage3DProxy.SetSamplerState(0, Stage3DProxy.SAMPLER_FILTER_LINEAR | texture.m_mipFilter);
			if (!stage3DProxy.SetShaderProgram(m_shader))
			{
				return;
			}
			if (vertexSet.mesh.Bind(0, uint.MaxValue))
			{
				stage3DProxy.DrawTriangles(0, 2 * numQuads);
			}
		}

		protected virtual void WriteReservedConstants(int totalQuads, RxConstantBuffer buffer)
		{
		}

		public virtual void WriteInfoForVertex(Point vertexPosition, RxUIGPUSpriteInfo quadInfo, engine.graphics.cs.ByteArray buffer, uint flags = 0)
		{
		}
	}
}
