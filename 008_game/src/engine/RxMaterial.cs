/*
 * Material asset made of an optional GPU texture and an ordered list of render passes, starting
 * with one default pass. The texture is either set directly or resolved lazily from an image asset
 * on a GetTexture call, and a reference is added whenever the material takes hold of one. Instance
 * makes a render copy that shares the id, texture and asset but has instanced passes. Delete
 * releases the texture, deletes the passes and negates the id.
 */
using PlayScript;

using PlayScript.Expando;
using _root;
using away3d;



using away3d.containers;




using away3d.library.assets;




using engine.asset;
using engine.resource;
using engine.core;


namespace engine
{
	namespace graphics
	{
		namespace material
		{
			using engine.graphics.resources;
			public class RxMaterial : Object, IAsset
			{
				private static int s_id = 0;
				private int m_id;
				private RxAssetImage m_textureAsset;
				private RxGPUTexture2D m_texture;
				private Vector<RxMaterialPass> m_passes;

				public virtual string assetType
				{
					get
					{
						return AssetType.MATERIAL;
					}
				}

				public RxMaterial(RxGPUTexture2D texture = null)
				{
					// Ids come from a static counter that is incremented on each construction, so
					// the first material gets 1.
					m_id = ++s_id;
					m_textureAsset = null;
					m_texture = texture;
					if (m_texture != null) m_texture.AddReference();
					m_passes = new Vector<RxMaterialPass>(0, false);
					RxMaterialPass pass = new RxMaterialPass();
					m_passes.push(pass);
				}

				// This function generates a secondary instance used for rendering. Said object shares the same
				// loaded/manager-shared resources (shared contexts, textures, geometries, etc)
				// while owning its render methods.
				public virtual RxMaterial Instance(bool useAllPasses)
				{
					RxMaterial result = new RxMaterial(null);
					// Undoes the counter step the constructor just took, so the instance keeps its
					// source's id without using up a new one.
					s_id--;
					result.m_id = m_id;
					result.m_textureAsset = m_textureAsset;
					result.m_texture = m_texture;
					if (result.m_texture != null) result.m_texture.AddReference();
					if (m_passes == null)
					{
						RxLog.Warning("Material being instanced has previously been deleted!");
					}
					else
					{
						// Keeps the source's pass count even when only pass 0 is instanced; the
						// other slots are not filled here.
						result.m_passes.length = m_passes.length;
						if (useAllPasses)
						{
							for (uint i = 0; i < m_passes.length; ++i)
							{
								result.m_passes[i] = m_passes[i] == null ? null : m_passes[i].Instance();
							}
						}
						else if (m_passes[0] != null)
						{
							result.m_passes[0] = m_passes[0].Instance();
							// The single instanced pass is forced on.
							result.m_passes[0].Enable(true);
						}
						else
						{
							result.m_passes[0] = (RxMaterialPass) null;
						}
					}
					return result;
				}

				public virtual int GetID()
				{
					return m_id;
				}

				public virtual void SetTextureAsset(RxAssetImage asset)
				{
					m_textureAsset = asset;
				}

				public virtual RxAssetImage GetTextureAsset()
				{
					return m_textureAsset;
				}

				public virtual void SetTexture(RxGPUTexture2D texture)
				{
					// The held texture becomes ChangeRefs' result. Clearing the asset stops
					// GetTexture from later replacing it.
					m_texture = (RxGPUTexture2D)RxGPUResource.ChangeRefs(m_texture, texture);
					m_textureAsset = null;
				}

				public virtual RxGPUTexture2D GetTexture()
				{
					// Resolves lazily: while no texture is held, each call asks the asset. Once
					// the asset returns one, it gets a reference and the asset is dropped, so the
					// lookup stops.
					if (m_texture == null && m_textureAsset != null)
					{
						m_texture = m_textureAsset.GetGPUTexture();
						if (m_texture != null)
						{
							m_texture.AddReference();
							m_textureAsset = null;
						}
					}
					return m_texture;
				}

				public virtual void SetPass(uint passIndex, RxMaterialPass pass)
				{
					// Grows the list to passIndex+1. For example, setting index 3 on a one-pass
					// list makes four slots, with the gap slots left unfilled.
					if (passIndex >= m_passes.length)
						m_passes.length = passIndex + 1;
					m_passes[passIndex] = pass;
				}

				public virtual void AddPass(RxMaterialPass pass)
				{
					SetPass(m_passes.length, pass);
				}

				public virtual bool RemovePass(RxMaterialPass pass)
				{
					bool result = false;
					for (uint i = 0; i < m_passes.length; ++i)
					{
						if (m_passes[i] == pass)
						{
							result = true;
							// Shifts later passes down one and shortens the list, which keeps
							// their order; only the first match is removed.
							for (int j = (int)i; j < m_passes.length - 1; ++j)
							{
								m_passes[j] = m_passes[j + 1];
							}
							m_passes.length--;
							break;
						}
					}
					return result;
				}

				public virtual RxMaterialPass GetPass(uint passIndex)
				{
					RxMaterialPass result = null;

					if (passIndex < m_passes.length)
					{
						result = m_passes[passIndex];
					}

					return result;
				}

				public virtual uint GetNumPasses()
				{
					return m_passes.length;
				}

				public virtual int GetPassIndex(RxMaterialPass pass)
				{
					int result = -1;

					for (int i = 0; i < m_passes.length; ++i)
					{
						if (m_passes[i] == pass)
						{
							result = i;
							break;
						}
					}

					return result;
				}

				public virtual uint AddRenderable(Stage3DProxy stage3DProxy, SubMesh subMesh, uint pipelineStage, bool translucent)
				{
					if (m_passes == null)
						return 0;
					uint numPasses = 0;
					for (uint i = 0; i < m_passes.length; ++i)
					{
						RxMaterialPass matPass = m_passes[i];
						if (matPass != null)
							numPasses += matPass.AddRenderable(stage3DProxy, subMesh, pipelineStage, translucent, i);
					}
					return numPasses;
				}

				public virtual void Delete()
				{
					// After deletion, GetID returns the negated id, for example -5 for material 5.
					m_id = -m_id;
					if (m_texture != null)
					{
						m_texture.Release();
						m_texture = null;
					}
					if (m_passes != null)
					{
						foreach (var pass in m_passes)
						{
							if (pass != null)
							{
								pass.Delete();
							}
						}
						// A null pass list is what Instance and AddRenderable check to detect a
						// deleted material.
						m_passes = null;
					}
				}
			}
		}
	}
}
