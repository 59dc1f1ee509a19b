namespace game.ui3d.core
{
	/// <summary>
	/// Values for RxUI3DElement.transformCenter, the same keys as RxTransformCenterConstants.
	/// </summary>
	public class RxTransformCenter : _root.Object
	{
		public const string CENTER = RxTransformCenterConstants.CENTER;

		public RxTransformCenter()
		{
		}
	}
}
