using _root;
using away3d;

namespace game.graphics.vfx
{
	/// <summary>
	/// Render state numbers in the numbering Stage3DProxy takes: colour mask bits for SetColorMask
	/// and culled faces for SetCulling.
	/// </summary>
	public class AgalConstants : _root.Object
	{
		public const uint COLOR_MASK_R = Stage3DProxy.COLOR_MASK_R;
		public const uint COLOR_MASK_G = Stage3DProxy.COLOR_MASK_G;
		public const uint COLOR_MASK_B = Stage3DProxy.COLOR_MASK_B;
		public const uint COLOR_MASK_A = Stage3DProxy.COLOR_MASK_A;

		/// <summary>
		/// NONE draws both faces; NEGATIVE culls the back faces.
		/// </summary>
		public enum CULLING_MODES : uint
		{
			NONE = Stage3DProxy.TRIANGLE_FACE_NONE,
			NEGATIVE = Stage3DProxy.TRIANGLE_FACE_BACK
		}
	}
}
