using _root;
using away3d;
using engine.graphics.postfx;

namespace engine.ui.filters
{
	/// <summary>
	/// Texture filter that passes the sampled colour through a 4x5 colour matrix: rows are the
	/// output r, g, b, a, column 4 is an offset in 0..255 units. The alpha punch pair scales and
	/// offsets the resulting alpha. Fragment constants: register 0 the tint colour, registers 1 to 4
	/// the matrix rows, register 5 the offsets (divided by 255), register 6 the alpha punch.
	/// </summary>
	public class RxColorMatrixFilter : RxFilter
	{
		public double m00 = 1;
		public double m01 = 0;
		public double m02 = 0;
		public double m03 = 0;
		public double m04 = 0;

		public double m10 = 0;
		public double m11 = 1;
		public double m12 = 0;
		public double m13 = 0;
		public double m14 = 0;

		public double m20 = 0;
		public double m21 = 0;
		public double m22 = 1;
		public double m23 = 0;
		public double m24 = 0;

		public double m30 = 0;
		public double m31 = 0;
		public double m32 = 0;
		public double m33 = 1;
		public double m34 = 0;

		public double alphaPunchScale = 0;
		public double alphaPunchOffset = 0;

		public RxColorMatrixFilter()
		{
		}

		protected override void SetupFragmentShaderConstants(Stage3DProxy stage3DProxy)
		{
			engine.graphics.shader.RxConstantBuffer buffer = stage3DProxy.fsConstBuffer;
			buffer.SetVector4(0, m_color);
			buffer.SetFloat4(1, m00, m01, m02, m03);
			buffer.SetFloat4(2, m10, m11, m12, m13);
			buffer.SetFloat4(3, m20, m21, m22, m23);
			buffer.SetFloat4(4, m30, m31, m32, m33);
			buffer.SetFloat4(5, m04 / 255.0, m14 / 255.0, m24 / 255.0, m34 / 255.0);
			buffer.SetFloat4(6, alphaPunchScale, alphaPunchOffset, 0, 0);
			buffer.BindForFragmentShader(stage3DProxy, 0, 7);
		}
	}
}
