using _root;
using away3d;
using engine.graphics.camera;

namespace engine.graphics.renderable
{
	/// <summary>
	/// Owns a mesh of its own (vertex and index buffer) that callers fill, and draws all of its
	/// triangles once the shader family has set up the draw.
	/// </summary>
	public class RxRenderableVertexBuffer : _root.Object, RxIRenderable
	{
		private RxMesh m_mesh;

		public RxRenderableVertexBuffer()
		{
			m_mesh = new RxMesh(null, null);
		}

		public virtual RxMesh GetMesh()
		{
			return m_mesh;
		}

		public virtual bool IsSkinned()
		{
			return false;
		}

		public virtual bool IsTranslucent(uint passIndex)
		{
			return false;
		}

		/// <summary>
		/// Binds every vertex component of the mesh and draws it; nothing is drawn when the buffers
		/// are not ready.
		/// </summary>
		public virtual void Render(Stage3DProxy stage3DProxy, uint permutation, uint passIndex, RxCamera3D camera)
		{
			if (m_mesh != null && m_mesh.Bind(0, uint.MaxValue))
			{
				stage3DProxy.DrawTriangles(0, (int)m_mesh.GetNumTriangles());
			}
		}
	}
}
