namespace game.ui3d.social
{
	/// <summary>
	/// Placements for anchoring a menu to an element.
	/// </summary>
	public class RxUIMenuAnchorLocation : _root.Object
	{
		public const string RIGHT = "right";

		public RxUIMenuAnchorLocation()
		{
		}
	}
}
