namespace game.ui3d.building
{
	/// <summary>
	/// Portrait urls used by the building dialogs.
	/// </summary>
	public class RxAssetPath : _root.Object
	{
		/// <summary>
		/// Shown when an upgrade is refused while the building is still producing.
		/// </summary>
		public const string PORTAIT_GARRIC_WARNING = "garric_warning";

		public RxAssetPath()
		{
		}
	}
}
