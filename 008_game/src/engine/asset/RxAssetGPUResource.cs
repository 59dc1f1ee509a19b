using System;
using engine.core;


namespace engine.asset
{
	/// <summary>
	/// Base for assets holding GPU data. Refresh logs an error when no asset of this kind is
	/// registered under the url.
	/// </summary>
	public class RxAssetGPUResource : RxAsset
	{
		public RxAssetGPUResource() : base()
		{
		}

		/** This function will reload the resource ASAP, resulting in the asset listener's
		 * complete function to be called again. Not implemented for all asset types. **/
		public static void Refresh(string url)
		{
			RxAssetGPUResource asset = LookupIgnoreType(url) as RxAssetGPUResource;
			if (asset != null)
			{
				asset.Reload();
			} else {
				RxLog.Error("RxAssetGPUResource: Unable to find asset", _root.Object_fn.Object(new string[] { "url" }, new object[] { url }));
			}
		}

	}
}
