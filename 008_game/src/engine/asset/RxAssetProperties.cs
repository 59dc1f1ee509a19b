using _root;

namespace engine.asset
{
	/// <summary>
	/// Load categories of assets, given as the load priority that assets of the category use.
	/// </summary>
	public class RxAssetProperties : _root.Object
	{
		/// <summary>
		/// Data files of the user interface (layouts, tutorials).
		/// </summary>
		public const int RX_ASSET_CATEGORY_UI_DATA = RxAsset.PRIORITY_NORMAL;

		public RxAssetProperties() : base()
		{
		}
	}
}
