using _root;
using engine.asset;
using flash.utils;

namespace game.asset
{
	/// <summary>
	/// A GLSL shader source file (.vsh or .psh), loaded on its own or unpacked from a bundle.
	/// </summary>
	public class RxAssetShader : RxAsset
	{
		private string m_code;

		public RxAssetShader()
		{
			m_code = null;
		}

		/// <summary>
		/// Reuses an asset already registered under the URL; each call adds a reference that the
		/// caller gives back with Unload.
		/// </summary>
		public static RxAssetShader Load(string url, int priority = PRIORITY_NORMAL)
		{
			RxAssetShader asset = Lookup(url) ?? new RxAssetShader();
			asset.Queue(url, priority);
			return asset;
		}

		public static RxAssetShader Lookup(string url)
		{
			return RxAsset.LookupWithType(url, typeof(RxAssetShader)) as RxAssetShader;
		}

		public virtual string GetCode()
		{
			return m_code;
		}

		protected override bool Parse(ByteArray data, int size)
		{
			data.position = 0;
			m_code = data.readUTFBytes((uint)size);
			UpdateCPUSize(size);
			data.clear();
			return true;
		}

		protected override void Delete()
		{
			m_code = null;
			base.Delete();
		}
	}
}
