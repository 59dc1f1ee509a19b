using _root;
using engine.graphics.material;

namespace away3d.primitives
{
	/// <summary>
	/// A flat rectangle centred on the origin, lying in the x-z plane facing +y (yUp) or in the x-y
	/// plane facing -z.
	/// </summary>
	public class Plane : PrimitiveBase
	{
		public Plane(RxMaterial material, double width = 100, double height = 100, uint segmentsW = 1, uint segmentsH = 1, bool yUp = true)
			: base(material)
		{
			double hw = 0.5 * width;
			double hh = 0.5 * height;

			BeginGeometry();
			if (yUp)
			{
				AddGrid(-hw, 0, -hh, width, 0, 0, 0, 0, height, 0, 1, 0, segmentsW, segmentsH, 0, 0, 1, 1);
			}
			else
			{
				AddGrid(-hw, -hh, 0, width, 0, 0, 0, height, 0, 0, 0, -1, segmentsW, segmentsH, 0, 0, 1, 1);
			}
			EndGeometry();
		}
	}
}
