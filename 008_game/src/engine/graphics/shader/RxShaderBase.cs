using System;
using _root;
using away3d;
using engine.core;
using engine.asset;
using game.asset;

namespace engine.graphics.shader
{
	/// <summary>
	/// Common part of vertex and fragment shaders: loads the GLSL source named by a URL through a
	/// shader asset (bundled or loaded on its own), compiles it and reports back, and keeps the
	/// register usage word (attribute bits low, sampler bits from bit 16) of the built program.
	/// </summary>
	public class RxShaderBase : _root.Object
	{
		protected uint m_regUsage;
		private RxAssetShader m_asset;
		private Action m_assetCallback;

		/// <summary>
		/// References to the shader sources used so far, held until
		/// ReleaseShaderCompilingResources so that shaders sharing a source do not load it again.
		/// </summary>
		private static Vector<RxAssetShader> s_sourceAssets = new Vector<RxAssetShader>(0, false);

		public RxShaderBase()
		{
			m_regUsage = 0;
			m_asset = null;
			m_assetCallback = null;
		}

		/// <summary>
		/// Compiles the source once its asset is loaded; onSuccess or onFail is then called once
		/// with this shader and param. A source already loaded (for example from a bundle) is
		/// compiled before Load returns.
		/// </summary>
		public virtual void Load(Stage3DProxy stage3DProxy, string url, Action<RxShaderBase, object> onSuccess, Action<RxShaderBase, object> onFail, object param)
		{
			ReleaseAsset();
			m_asset = RxAssetShader.Load(url, RxAsset.PRIORITY_HIGHEST);
			RxAssetShader asset = m_asset;
			m_assetCallback = () =>
			{
				m_assetCallback = null;
				bool compiled = false;
				if (asset.IsLoaded() && asset.GetCode() != null)
				{
					compiled = CompileGLSL(stage3DProxy, asset.GetCode());
				}
				// This shader's reference to the source passes to the shared list, which keeps
				// the source until ReleaseShaderCompilingResources.
				s_sourceAssets.push(asset);
				m_asset = null;
				if (compiled)
				{
					if (onSuccess != null) onSuccess(this, param);
				}
				else
				{
					RxLog.Error("RxShaderBase: Failed to load shader", Object_fn.Object(new string[] { "url" }, new object[] { url }));
					if (onFail != null) onFail(this, param);
				}
			};
			asset.OnReady(m_assetCallback);
		}

		public virtual bool CompileGLSL(Stage3DProxy stage3DProxy, string code)
		{
			return false;
		}

		/// <summary>
		/// GLSL shaders carry their literal constants in their code, so a shader has no constant
		/// registers of its own to upload before it is used; all constants come from the
		/// Stage3DProxy constant buffers that the callers bind.
		/// </summary>
		public virtual void BindShaderConstants(Stage3DProxy stage3DProxy, string programType)
		{
		}

		public virtual uint GetRegUsage()
		{
			return m_regUsage;
		}

		public virtual void SetRegUsage(uint regUsage)
		{
			m_regUsage = regUsage;
		}

		public virtual void Delete()
		{
			ReleaseAsset();
			m_regUsage = 0;
		}

		/// <summary>
		/// Gives back the references the built shaders held to their sources, so sources loaded
		/// on their own are freed. Sources unpacked from a bundle stay with the bundle's reference,
		/// so a shader built later can still use them.
		/// </summary>
		public static void ReleaseShaderCompilingResources(Stage3DProxy stage3DProxy)
		{
			for (int i = 0; i < s_sourceAssets.length; ++i)
			{
				s_sourceAssets[i].Unload();
			}
			s_sourceAssets.length = 0;
		}

		private void ReleaseAsset()
		{
			if (m_asset != null)
			{
				if (m_assetCallback != null)
				{
					m_asset.RemoveReadyCallback(m_assetCallback);
					m_assetCallback = null;
				}
				m_asset.Unload();
				m_asset = null;
			}
		}
	}
}
