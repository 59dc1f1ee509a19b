/*
 * Integer x and y point tagged with an edge string; every constructor argument is optional.
 */
using System;
using PlayScript;
using engine.math;

namespace _AS3_RxHud_1351
{
	public class IntersectionPoint : _root.Object
	{
		public int x;

		public int y;

		public string edge;

		public IntersectionPoint(int x = (int)0, int y = (int)0, string edge = null) : base()
		{
			this.x = x;
			this.y = y;
			this.edge = edge;
		}
	}
}
