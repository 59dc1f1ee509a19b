using _root;
using engine.graphics.material;

namespace away3d.primitives
{
	/// <summary>
	/// A box centred on the origin. With tile6 the texture is split in a 3 x 2 grid and each face
	/// takes one cell; otherwise every face shows the whole texture.
	/// </summary>
	public class Cube : PrimitiveBase
	{
		public Cube(RxMaterial material, double width = 100, double height = 100, double depth = 100, uint segmentsW = 1, uint segmentsH = 1, uint segmentsD = 1, bool tile6 = true)
			: base(material)
		{
			double hw = 0.5 * width;
			double hh = 0.5 * height;
			double hd = 0.5 * depth;

			BeginGeometry();
			// front (-z), back (+z)
			AddFace(0, tile6, -hw, -hh, -hd, width, 0, 0, 0, height, 0, 0, 0, -1, segmentsW, segmentsH);
			AddFace(1, tile6, hw, -hh, hd, -width, 0, 0, 0, height, 0, 0, 0, 1, segmentsW, segmentsH);
			// top (+y), bottom (-y)
			AddFace(2, tile6, -hw, hh, -hd, width, 0, 0, 0, 0, depth, 0, 1, 0, segmentsW, segmentsD);
			AddFace(3, tile6, -hw, -hh, hd, width, 0, 0, 0, 0, -depth, 0, -1, 0, segmentsW, segmentsD);
			// left (-x), right (+x)
			AddFace(4, tile6, -hw, -hh, hd, 0, 0, -depth, 0, height, 0, -1, 0, 0, segmentsD, segmentsH);
			AddFace(5, tile6, hw, -hh, -hd, 0, 0, depth, 0, height, 0, 1, 0, 0, segmentsD, segmentsH);
			EndGeometry();
		}

		private void AddFace(uint face, bool tile6, double ox, double oy, double oz, double ux, double uy, double uz, double vx, double vy, double vz,
			double nx, double ny, double nz, uint segsU, uint segsV)
		{
			double u0 = 0, v0 = 0, du = 1, dv = 1;
			if (tile6)
			{
				du = 1.0 / 3.0;
				dv = 0.5;
				u0 = (face % 3) * du;
				v0 = (face / 3) * dv;
			}
			AddGrid(ox, oy, oz, ux, uy, uz, vx, vy, vz, nx, ny, nz, segsU, segsV, u0, v0, du, dv);
		}
	}
}
