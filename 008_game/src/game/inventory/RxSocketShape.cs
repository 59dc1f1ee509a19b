/*
 * Gives the five socket shape names as static string fields; the class has no other members.
 */
using PlayScript;
using _root;

namespace game.inventory
{	
	public class RxSocketShape : Object
	{
		public static string SOCKET_SHAPE_TRIANGLE = "triangle";
		public static string SOCKET_SHAPE_CIRCLE = "circle";
		public static string SOCKET_SHAPE_SQUARE = "square";
		public static string SOCKET_SHAPE_CRESCENT = "crescent";
		public static string SOCKET_SHAPE_STAR = "star";
	}
}
