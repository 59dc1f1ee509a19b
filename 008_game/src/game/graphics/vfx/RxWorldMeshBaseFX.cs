/*
 * Base for world effects drawn as meshes: it owns a world matrix, a blend-factor pair and a
 * two-sided flag on top of the shared texture and shader state of RxWorldBaseFX. Render resolves
 * the diffuse texture and pushes matrices, textures, refraction settings, blend factors, color
 * mask and culling to the shader family and stage. It then hands the draw to RenderMesh, which
 * subclasses override.
 */
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;

using away3d;
using engine.core;
using engine.math;
using engine.graphics;
using engine.graphics.shader;
using engine.graphics.camera;
using engine.graphics.resources;
using engine.graphics.vfx;

namespace game.graphics.vfx
{
	public class RxWorldMeshBaseFX : RxWorldBaseFX
	{
		protected RxMatrix4x4 m_meshMatrix;

		protected uint m_srcBlend;
		protected uint m_dstBlend;
		protected bool m_blendEnabled;
		protected bool m_twoSided;

		public RxWorldMeshBaseFX()
		{
			// InitMeshBaseFX is virtual, so an override runs here before the subclass constructor
			// body.
			InitMeshBaseFX();
		}

		public virtual void InitMeshBaseFX()
		{
			// An existing matrix is reused and reset to identity, so calling this again on the
			// same object does not allocate.
			if(m_meshMatrix == null) {
				m_meshMatrix = new engine.math.RxMatrix4x4();
			} else {
				m_meshMatrix.Identity();
			}

			m_texture0 = null;
			m_animTexture0 = null;

			m_texture1 = null;
			m_animTexture1 = null;

			m_srcBlend = (uint)RxAwayEnums.BLEND_FACTORS.ONE;
			m_dstBlend = (uint)RxAwayEnums.BLEND_FACTORS.ONE_MINUS_SOURCE_ALPHA;
			m_blendEnabled = false;

			m_twoSided = false;
		}

		protected override bool CopyFX(RxWorldBaseFX src)
		{
			// Any source that is not a mesh effect is logged and rejected. The mesh fields are
			// copied only if the base copy succeeds.
			var mesh = src as RxWorldMeshBaseFX;
			if(mesh == null) {
				RxLog.Error("RxWorldMeshBaseFX.CopyFX() invalid src vfx");
				return false;
			}

			var copyOk = base.CopyFX(mesh);
			if(copyOk) {
				m_meshMatrix.Copy(mesh.m_meshMatrix);

				m_srcBlend = mesh.m_srcBlend;
				m_dstBlend = mesh.m_dstBlend;
				m_blendEnabled = mesh.m_blendEnabled;

				m_twoSided = mesh.m_twoSided;
			}
			return copyOk;
		}

		public override void Delete()
		{
			m_meshMatrix = null;
			base.Delete();
		}

		protected virtual void RenderMesh(global::away3d.Stage3DProxy stage3DProxy, RxCamera3D camera, uint permutation, uint passIndex)
		{
			// to be overridden by subclasses
		}

		public override void Render(global::away3d.Stage3DProxy stage3DProxy, RxCamera3D camera, uint permutation, uint passIndex)
		{
			var texture0 = m_texture0;
			double frameBlendRatio = 0.0;
			// A static texture0 wins. The animated one is used only when no static texture is set,
			// and only it supplies a frame-blend ratio.
			if(texture0 == null && m_animTexture0 != null) {
				texture0 = m_animTexture0.GetTexture();
				frameBlendRatio = m_animTexture0.GetFrameBlendRatio();
			}
			// Nothing is drawn without a diffuse texture.
			if(texture0 == null) {
				return;
			}

			var texture1 = GetAnimOrNonAnimTexture1();
			var texture2 = GetAnimOrNonAnimRefractionTexture();

			var cameraDir = camera.GetZAxis();

			// Moves the matrix along the negative camera Z axis by m_depthBias; the translation is
			// applied to m_meshMatrix itself.
			m_meshMatrix.PostMulTranslate(-m_depthBias * cameraDir.x, -m_depthBias * cameraDir.y, -m_depthBias * cameraDir.z);

			// Set position
			m_shaderFamily.SetWorldMatrix(m_meshMatrix);
			m_shaderFamily.SetTexcMatrix0(m_texcMatrix0);
			m_shaderFamily.SetTexcMatrix1(m_texcMatrix1);
			m_shaderFamily.SetFrameBlend(frameBlendRatio);

			// Set diffuse and opacity maps
			m_shaderFamily.SetTexture0(texture0);
			m_shaderFamily.SetTexture1(texture1);

			m_shaderFamily.SetEnvDepthBias(m_envDepthBias);
			var sharedParams = m_shaderFamily.GetShaderParameters();
			sharedParams.SetRefractionTexture(texture2);
			sharedParams.SetRefractionBumpScale(m_refractionBumpScale);

			stage3DProxy.SetBlendFactors(m_srcBlend, m_dstBlend);
			// Alpha is written only when m_emissive is positive; RGB is always written.
			stage3DProxy.SetColorMask((uint)(AgalConstants.COLOR_MASK_R | AgalConstants.COLOR_MASK_G | AgalConstants.COLOR_MASK_B) | (m_emissive > 0.0 ? (uint)AgalConstants.COLOR_MASK_A : 0u));
			// Back faces are culled with NEGATIVE unless the effect is two-sided.
			stage3DProxy.SetCulling(m_twoSided ? (uint)AgalConstants.CULLING_MODES.NONE : (uint)AgalConstants.CULLING_MODES.NEGATIVE);

			RenderMesh(stage3DProxy, camera, permutation, passIndex);
		}

		public virtual void SetBlendMode(uint srcBlend, uint dstBlend)
		{
			m_srcBlend = srcBlend;
			m_dstBlend = dstBlend;
			// Blending counts as enabled for any pair other than ONE with ONE_MINUS_SOURCE_ALPHA,
			// which are the defaults set in InitMeshBaseFX.
			m_blendEnabled = m_srcBlend != (uint)RxAwayEnums.BLEND_FACTORS.ONE || m_dstBlend != (uint)RxAwayEnums.BLEND_FACTORS.ONE_MINUS_SOURCE_ALPHA;
		}

		public virtual uint GetSrcBlend()
		{
			return m_srcBlend;
		}

		public virtual uint GetDstBlend()
		{
			return m_dstBlend;
		}

		public override bool IsBlendEnabled()
		{
			return m_blendEnabled;
		}

		public virtual void SetTwoSided(bool enabled)
		{
			m_twoSided = enabled;
		}

		public virtual bool GetTwoSided()
		{
			return m_twoSided;
		}
	}
}
