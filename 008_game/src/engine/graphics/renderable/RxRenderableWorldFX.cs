using _root;
using away3d;
using engine.graphics.camera;
using engine.graphics.vfx;

namespace engine.graphics.renderable
{
	/// <summary>
	/// Lets a world effect be queued with a shader family; drawing hands back to the effect. An
	/// effect with blending is drawn with the translucent objects.
	/// </summary>
	public class RxRenderableWorldFX : _root.Object, RxIRenderable
	{
		private RxWorldBaseFX m_worldFX;

		public RxRenderableWorldFX()
		{
			m_worldFX = null;
		}

		public virtual void SetWorldFX(RxWorldBaseFX worldFX)
		{
			m_worldFX = worldFX;
		}

		public virtual bool IsSkinned()
		{
			return false;
		}

		public virtual bool IsTranslucent(uint passIndex)
		{
			return m_worldFX != null && m_worldFX.IsBlendEnabled();
		}

		public virtual void Render(Stage3DProxy stage3DProxy, uint permutation, uint passIndex, RxCamera3D camera)
		{
			if (m_worldFX != null)
			{
				m_worldFX.Render(stage3DProxy, camera, permutation, passIndex);
			}
		}
	}
}
