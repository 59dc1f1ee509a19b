using _root;

namespace away3d.library.assets
{
	/// <summary>
	/// An asset read from a model file: it names its kind with one of the AssetType strings and
	/// frees what it holds on Delete.
	/// </summary>
	public interface IAsset
	{
		string assetType { get; }

		void Delete();
	}
}
