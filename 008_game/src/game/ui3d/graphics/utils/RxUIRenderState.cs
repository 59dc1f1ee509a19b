/*
 * Carries per-element render flags and accumulated state (visibility, alpha, matrix, color matrix,
 * clip rectangle) that is handed from one element to the next while the UI tree is updated.
 * CopyFrom copies a parent's state into a child's state, and each object owns its own matrix.
 */
using game.ui3d.core;
using flash.geom;
using engine.math;
using engine.graphics.resources;

using PlayScript;
using _root;
namespace game.ui3d.graphics.utils
{
	public class RxUIRenderState : Object
	{
		
		public bool updateRenderOrder;
		public bool updateMatrix;
		public bool updateChildAlpha;
		public bool updateVisibility;
		public bool updateColorMatrix;
		public bool updateClipRect;
		public Rectangle clipRect;
		public RxColorMatrix colorMatrix;
		public bool checkMouse = true;
		public bool visible = true;
		public double totalAlpha = 1;
		/// <summary>
		/// Owned instance; CopyFrom writes into it and never replaces it.
		/// </summary>
		public RxMatrix2D matrix = new RxMatrix2D();
		public RxUIRenderState() : base()
		{
		}
		/// <summary>
		/// Does not copy updateRenderOrder. clipRect and colorMatrix are shared by reference, and
		/// the matrix is copied into this object's own instance only when copyMatrix2d is true;
		/// otherwise the current matrix stays.
		/// </summary>
		public virtual void CopyFrom(RxUIRenderState src, bool copyMatrix2d = false)
		{
			checkMouse = src.checkMouse;
			updateMatrix = src.updateMatrix;
			updateChildAlpha = src.updateChildAlpha;
			updateVisibility = src.updateVisibility;
			updateColorMatrix = src.updateColorMatrix;
			updateClipRect = src.updateClipRect;
			visible = src.visible;
			totalAlpha = src.totalAlpha;
			clipRect = src.clipRect;
			colorMatrix = src.colorMatrix;
			if (copyMatrix2d)
			{
				matrix.Copy(src.matrix);
			}
		}
		public virtual bool HasColorMatrix()
		{
			// Null and identity matrices both count as none.
			return colorMatrix != null && colorMatrix.IsIdentity() == false;
		}
	}
}
