using _root;
using away3d;
using engine.core;
using engine.graphics.material;
using engine.graphics.shader;
using game.graphics;
using game.graphics.shader;

namespace game.asset
{
	/// <summary>
	/// A scene model drawn as water: the base pass of each of its materials is handed to the
	/// "water" shader family with the water settings read from the instance node. Without render
	/// targets the scene behind cannot be sampled, so the water is alpha blended over it instead.
	/// </summary>
	public class RxWaterModelInstance : RxModelInstance
	{
		private static bool s_rtsDisabled = false;

		private RxWaterShaderParameters m_waterParameters;

		public RxWaterModelInstance(RxModel model) : base(model)
		{
			m_waterParameters = new RxWaterShaderParameters();
		}

		public static void SetRTsDisabled(bool disabled)
		{
			s_rtsDisabled = disabled;
		}

		public override void ParseFromXMLNode(RxXMLNode node)
		{
			base.ParseFromXMLNode(node);
			if (m_model == null || m_model.mesh == null)
			{
				return;
			}

			m_waterParameters.ParseFromXMLNode(node);

			RxShaderFamilyBase waterFamily = RxShaderFamilyManager.GetShaderFamily("water");
			Mesh mesh = m_model.mesh;
			SetupMaterial(mesh.material, waterFamily);
			foreach (SubMesh subMesh in mesh.subMeshes)
			{
				if (subMesh.material != mesh.material)
				{
					SetupMaterial(subMesh.material, waterFamily);
				}
			}
		}

		private void SetupMaterial(RxMaterial material, RxShaderFamilyBase waterFamily)
		{
			if (material == null)
			{
				return;
			}
			RxMaterialPass pass = material.GetPass(0);
			if (pass == null)
			{
				return;
			}
			pass.SetShaderFamily(waterFamily);
			pass.SetShaderFeatures(RxShaderFamilyWater.FEATURE_DEFAULT);
			pass.SetParams(m_waterParameters);
			if (s_rtsDisabled)
			{
				pass.SetBlendMode(Context3DBlendFactor.SOURCE_ALPHA, Context3DBlendFactor.ONE_MINUS_SOURCE_ALPHA);
			}
		}
	}
}
