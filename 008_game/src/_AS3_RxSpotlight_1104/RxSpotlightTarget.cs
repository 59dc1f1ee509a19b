/*
 * Describes a spotlight target: a UI element or actor, an offset, a type string and a shape. The
 * radius stays NaN until set.
 */
namespace _AS3_RxSpotlight_1104
{
	public class RxSpotlightTarget : _root.Object
	{
		public double radius = double.NaN;
		public    RxSpotlightTarget()
		{
		}

		public game.ui3d.core.RxUI3DElement uiElement;
		public game.actor.RxActor entity;
		public flash.geom.Point offset;
		public string type;
		public game.ui3d.core.RxShape shape;
	}
}
