/*
 * Owns up to four render targets for a G-buffer, indexed by the GBUFFER_ constants and all created
 * with one size and format. Create must run before Resize, Delete or SetViewport, which walk the
 * list and skip null entries.
 */
using PlayScript;

using PlayScript.Expando;
using _root;

using engine.math;
using away3d;

namespace engine
{
	namespace graphics
	{
		namespace lighting
		{
			public class RxGBuffer : Object
			{
				public const uint GBUFFER_ALBEDO = 0;
				public const uint GBUFFER_DEPTH = 1;
				public const uint GBUFFER_NORMALS = 2;
				public const uint GBUFFER_LIGHT_ACCUM = 3;
				public const uint MAX_GBUFFER_TEXTURES = 4;
				private Vector<RxRenderTarget> m_gbufferTextures;

				public RxGBuffer()
				{
					m_gbufferTextures = null;
				}

				public virtual bool Create(Stage3DProxy stage3DProxy, uint width, uint height, uint format, uint numTextures)
				{
					// Requests above the maximum are clamped, so asking for 6 makes 4.
					if (numTextures > MAX_GBUFFER_TEXTURES) numTextures = MAX_GBUFFER_TEXTURES;

					m_gbufferTextures = new Vector<RxRenderTarget>(numTextures, true);

					for (int i = 0; i < m_gbufferTextures.length; i++)
					{
						m_gbufferTextures[i] = new RxRenderTarget();
						// Creation stops at the first target that fails. Later slots stay null,
						// and the other methods skip null entries.
						if (!m_gbufferTextures[i].Create(stage3DProxy, width, height, format)) return false;
					}

					return true;
				}

				public virtual void Resize(Stage3DProxy stage3DProxy, uint width, uint height)
				{
					foreach (var texture in m_gbufferTextures)
					{
						if (texture != null)
							texture.Resize(stage3DProxy, width, height);
					}
				}

				public virtual void Delete()
				{
					foreach (var texture in m_gbufferTextures)
					{
						if (texture != null)
							texture.Delete();
					}
				}

				public virtual void SetViewport(uint width, uint height)
				{
					foreach (var texture in m_gbufferTextures)
					{
						if (texture != null)
							texture.SetViewport(width, height, 0, 0);
					}
				}

				public virtual RxRenderTarget GetRenderTarget(uint index)
				{
					// Returns null before Create, or when zero targets were made. Otherwise index
					// must be below the created count.
					if (m_gbufferTextures != null && m_gbufferTextures.length > 0)
						return m_gbufferTextures[index];
					return null;
				}
			}
		}
	}
}
