/*
 * String names for nine transform-center anchors; RxShape maps each to transformCenterX/Y
 * fractions from 0 (left, top) to 1 (right, bottom), and treats unknown strings as top left.
 */
using System;
using PlayScript;


namespace game.ui3d.core
{	
	public class RxTransformCenterConstants : _root.Object
	{
		// Constants indicating transformCenter values
		public const String TOP_LEFT = "topLeft";
		public const String TOP_CENTER = "top";
		public const String TOP_RIGHT = "topRight";
		public const String CENTER_LEFT = "middleLeft";
		public const String CENTER = "center";
		public const String CENTER_RIGHT = "middleRight";
		public const String BOTTOM_LEFT = "bottomLeft";
		public const String BOTTOM_CENTER = "bottom";
		public const String BOTTOM_RIGHT = "bottomRight";
	}
}
