using _root;
using engine.graphics.material;

namespace away3d.primitives
{
	/// <summary>
	/// A cylinder or cone centred on the origin along y (yUp) or z, with the top at +height/2. A
	/// zero radius closes that end in a point; closed ends with a radius get a cap.
	/// </summary>
	public class Cylinder : PrimitiveBase
	{
		public Cylinder(RxMaterial material, double topRadius = 50, double bottomRadius = 50, double height = 100, uint segmentsW = 16, uint segmentsH = 1, bool topClosed = true, bool bottomClosed = true, bool yUp = true)
			: base(material)
		{
			if (segmentsW < 3) segmentsW = 3;
			if (segmentsH < 1) segmentsH = 1;

			m_yUp = yUp;
			double halfHeight = 0.5 * height;
			// Side normals lean by the slope of the side, so a cone is shaded as a cone.
			double slope = (bottomRadius - topRadius) / (height == 0 ? 1 : height);

			BeginGeometry();

			uint row = segmentsW + 1;
			uint first = 0;
			for (uint j = 0; j <= segmentsH; ++j)
			{
				double fv = (double)j / segmentsH;
				double radius = bottomRadius + fv * (topRadius - bottomRadius);
				double h = -halfHeight + fv * height;
				for (uint i = 0; i <= segmentsW; ++i)
				{
					double fu = (double)i / segmentsW;
					double angle = 2.0 * System.Math.PI * fu;
					double c = System.Math.Cos(angle);
					double s = System.Math.Sin(angle);
					double len = System.Math.Sqrt(1.0 + slope * slope);
					uint index = Vertex(radius * c, h, radius * s, c / len, slope / len, s / len, fu, 1.0 - fv);
					if (i == 0 && j == 0) first = index;
				}
			}
			for (uint j = 0; j < segmentsH; ++j)
			{
				for (uint i = 0; i < segmentsW; ++i)
				{
					uint a = first + j * row + i;
					uint b = a + 1;
					uint c = a + row;
					uint d = c + 1;
					AddTriangle(a, b, d);
					AddTriangle(a, d, c);
				}
			}

			if (topClosed && topRadius > 0)
			{
				AddCap(topRadius, halfHeight, 1.0, segmentsW);
			}
			if (bottomClosed && bottomRadius > 0)
			{
				AddCap(bottomRadius, -halfHeight, -1.0, segmentsW);
			}

			EndGeometry();
		}

		private bool m_yUp;

		private void AddCap(double radius, double h, double side, uint segmentsW)
		{
			uint center = Vertex(0, h, 0, 0, side, 0, 0.5, 0.5);
			uint first = 0;
			for (uint i = 0; i <= segmentsW; ++i)
			{
				double angle = 2.0 * System.Math.PI * i / segmentsW;
				double c = System.Math.Cos(angle);
				double s = System.Math.Sin(angle);
				uint index = Vertex(radius * c, h, radius * s, 0, side, 0, 0.5 + 0.5 * c, 0.5 + 0.5 * s);
				if (i == 0) first = index;
			}
			for (uint i = 0; i < segmentsW; ++i)
			{
				if (side > 0)
				{
					AddTriangle(center, first + i + 1, first + i);
				}
				else
				{
					AddTriangle(center, first + i, first + i + 1);
				}
			}
		}

		/// <summary>
		/// Adds a vertex given along y, turned onto the z axis when the cylinder is not y-up.
		/// </summary>
		private uint Vertex(double x, double y, double z, double nx, double ny, double nz, double u, double v)
		{
			if (m_yUp)
			{
				return AddVertex(x, y, z, nx, ny, nz, u, v);
			}
			return AddVertex(x, -z, y, nx, -nz, ny, u, v);
		}
	}
}
