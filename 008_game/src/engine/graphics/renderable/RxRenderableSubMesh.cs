using _root;
using away3d;
using engine.graphics.camera;
using engine.graphics.material;
using engine.graphics.shader;

namespace engine.graphics.renderable
{
	/// <summary>
	/// Queues a submesh with the shader families of its material passes and draws it for a pass:
	/// the pass hands its values to its family, the family sets its constants and binds the
	/// submesh, and the submesh's triangles are drawn.
	/// </summary>
	public class RxRenderableSubMesh : _root.Object, RxIRenderable
	{
		private SubMesh m_subMesh;

		public RxRenderableSubMesh()
		{
			m_subMesh = null;
		}

		public virtual void SetSubMesh(SubMesh subMesh)
		{
			m_subMesh = subMesh;
		}

		public virtual void Delete()
		{
			m_subMesh = null;
		}

		public virtual bool IsSkinned()
		{
			return m_subMesh != null && m_subMesh.animationState != null && m_subMesh.subGeometry is SkinnedSubGeometry;
		}

		public virtual bool IsTranslucent(uint passIndex)
		{
			RxMaterialPass pass = GetPass(passIndex);
			return pass != null && pass.IsTranslucent();
		}

		public virtual void Render(Stage3DProxy stage3DProxy, uint permutation, uint passIndex, RxCamera3D camera)
		{
			RxMaterialPass pass = GetPass(passIndex);
			if (pass == null)
			{
				return;
			}

			RxShaderFamilyBase shaderFamily = pass.GetShaderFamily();
			if (shaderFamily == null)
			{
				return;
			}

			pass.ApplyToShaderFamily(stage3DProxy, m_subMesh.material, m_subMesh.sceneTransform);

			if (shaderFamily.SetupConstants(stage3DProxy, permutation, m_subMesh) && shaderFamily.BindResources(stage3DProxy, permutation, m_subMesh))
			{
				stage3DProxy.DrawTriangles(0, (int)m_subMesh.mesh.GetNumTriangles());
			}
		}

		private RxMaterialPass GetPass(uint passIndex)
		{
			if (m_subMesh == null)
			{
				return null;
			}
			RxMaterial material = m_subMesh.material;
			return (material == null) ? null : material.GetPass(passIndex);
		}
	}
}
