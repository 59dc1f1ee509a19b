namespace game.ui3d.layouts
{
	/// <summary>
	/// Values for RxLayoutBase.align.
	/// </summary>
	public class RxHorizontalAlign : _root.Object
	{
		public const string CENTER = "center";

		public RxHorizontalAlign()
		{
		}
	}
}
