using System.Runtime.CompilerServices;
using PlayScript;
using PlayScript.DynamicRuntime;

using flash.geom;
using flash.display;
using flash.utils;


using _root;
using game.ui3d.graphics.utils;

using engine.core;
using engine.math;

namespace game.ui3d.core
{
	/// <summary>
	/// A shape whose scale comes from its width and height times a multiplier. It can own a sibling
	/// shape used as a cutout.
	/// </summary>
	public class RxShape : RxUI3DElement
	{
		private double m_scaleXMultiplier = 1;
		private double m_scaleYMultiplier = 1;
		
		private RxShape m_cutoutShape;
		
		public RxShape() {
			m_gpuVars.type = 3u;
		}
		
		public override RxMatrix2D matrix
		{
			get 
			{
				// Scale and pivot are recomputed lazily only when state flag 8 is invalidated,
				// before the base class builds the matrix.
				if (IsStateInvalidated(8u)) {
					CalculateScaleValues();
					CommitTransformCenter();
				}
				
				return base.matrix;
			}
		}
		
		#region scale
		/// <summary>
		/// scaleX and scaleY here are multipliers on the size, not the real transform scale. The
		/// real scale is set in CalculateScaleValues.
		/// </summary>
		public override double scaleX
		{
			get
			{
				return m_scaleXMultiplier;
			}
			set
			{
				if (m_scaleXMultiplier != value) {
					m_scaleXMultiplier = value;
					InvalidateBounds(false);
				}
			}
		}
		public override double scaleY
		{
			get
			{
				return m_scaleYMultiplier;
			}
			set
			{
				if (m_scaleYMultiplier != value) {
					m_scaleYMultiplier = value;
					InvalidateBounds(false);
				}
			}
		}
		#endregion
		
		public override bool visible
		{
			set {
				base.visible = value;
				
				if (m_cutoutShape != null) {
					m_cutoutShape.visible = value;
				}
			}
		}
		
		public override void Render(RxUIRenderState renderState, bool layoutOnly)
		{
		}
		
		public override bool UpdateBounds()
		{
			// Transforming a 1x1 rect works because the size is already folded into the matrix
			// scale.
			Rectangle rx = concatenatedMatrix.TransformRectAtOrigin(1, 1);
			
			return CommitNewBounds(rx);
		}

		protected override void CommitTransformCenter()
		{
			if (m_transformCenter != null)
			{
				switch (m_transformCenter)
				{
					case RxTransformCenterConstants.TOP_CENTER:
						transformCenterX = 0.5;
						transformCenterY = 0.0;
						break;
					case RxTransformCenterConstants.TOP_RIGHT:
						transformCenterX = 1.0;
						transformCenterY = 0.0;
						break;
					case RxTransformCenterConstants.CENTER_LEFT:
						transformCenterX = 0.0;
						transformCenterY = 0.5;
						break;
					case RxTransformCenterConstants.CENTER:
						transformCenterX = 0.5;
						transformCenterY = 0.5;
						break;
					case RxTransformCenterConstants.CENTER_RIGHT:
						transformCenterX = 1.0;
						transformCenterY = 0.5;
						break;
					case RxTransformCenterConstants.BOTTOM_LEFT:
						transformCenterX = 0.0;
						transformCenterY = 1.0;
						break;
					case RxTransformCenterConstants.BOTTOM_CENTER:
						transformCenterX = 0.5;
						transformCenterY = 1.0;
						break;
					case RxTransformCenterConstants.BOTTOM_RIGHT:
						transformCenterX = 1.0;
						transformCenterY = 1.0;
						break;
					case RxTransformCenterConstants.TOP_LEFT:
					default:
						transformCenterX = 0.0;
						transformCenterY = 0.0;
						break;
				}
			}
			else
			{
				transformCenterX = 0.0;
				transformCenterY = 0.0;
			}
		}
		
		private void CalculateScaleValues ()
		{
			// different from base class as RxPolygon and RxMaskedShape calculate scale differently based off sides, radius, maskScale, etc.
			base.scaleX = m_width * m_scaleXMultiplier;
			base.scaleY = m_height * m_scaleYMultiplier;
		}
		
		public override bool ValidateGPUVars(RxUIRenderState renderState) {
			
			bool changed = false;
			
			if (m_gpuVars.type != 1u) {
				if (IsStateInvalidated(INVALIDATE_SIZE)) {
					// Zero, negative or NaN sizes make the shape unrenderable. The shape only
					// counts as initialized once it has a valid size.
					m_gpuVars.canRender = !double.IsNaN(m_width) && m_width > 0 && !double.IsNaN(m_height) && m_height > 0 ;
					
					if (!IsInitialized()) {
						SetInitialized(m_gpuVars.canRender);
					}
					ValidateState (INVALIDATE_SIZE);
					
					changed = true;
				}
			}
			
			return base.ValidateGPUVars (renderState) || changed;
		}
		
		protected override void ApplyTransformToClipRect() {
			Rectangle rx = localClipRect;
			// The clip width is scaled by concatenated scale over width, which cancels the size
			// that is folded into the matrix scale.
			m_gpuVars.clipRect.setTo(concatenatedMatrix.x + rx.x, concatenatedMatrix.y + rx.y, rx.width * (concatenatedMatrix.scaleX / width), rx.height * (concatenatedMatrix.scaleY / height));
		}
		
		public virtual void SetCutoutRect(Rectangle rect)
		{
			if (rect != null)
			{
				if (m_cutoutShape == null)
				{
					m_cutoutShape = new RxShape();
					// The cutout is named after this shape when this shape has a name.
					m_cutoutShape.name = !string.IsNullOrEmpty(name) ? name + "_cutout" : "shape_cutout";
					m_cutoutShape.SetColor(1, 0, 0, 1);
					m_cutoutShape.mouseEnabled = false;
					
					// needed to get around IncludeInSubtreeBounds call in RxUIRenderGroup
					m_cutoutShape.includeInBounds = false;
					
					// this alpha value is needed to make this shape visible for blend mode debugging
					m_cutoutShape.alpha = 0.01;
					
					// needed to properly add itself to the parent
					AddCutoutToStage();
					
					// this is the layer that will cause it to be the first thing to render
					m_cutoutShape.SetZSortLayer(0);
				}



				// The cutout's position is given in the parent's coordinates, because the cutout
				// is added as a sibling rather than a child.
				m_cutoutShape.x = rect.x;
				m_cutoutShape.y = rect.y;
				m_cutoutShape.width = rect.width;
				m_cutoutShape.height = rect.height;
			}
			else if (m_cutoutShape != null)
			{
				// Passing null removes the cutout and discards it.
				m_cutoutShape.removeFromParent();
				m_cutoutShape = null;
			}
		}
		
		/// <summary>
		/// This is needed since we have special handling for the cutout shape where we don't want it
		/// to be reconnected to the RxUI3DStage when it's parent is added there.
		/// </summary>
		private void AddCutoutToStage()
		{
			if (m_cutoutShape != null && parent != null)
			{
				// The cutout is inserted right after this shape among the parent's children.
				parent.addChildAt(m_cutoutShape, parent.getChildIndex(this) + 1);
			}
		}
		
		// this must be overidden for the m_cutoutShape to be handled properly
		public override void _SetStage(RxUI3DStage value, bool updateRenderGroup = false)
		{
			// The cutout follows this shape on and off the stage as a sibling.
			base._SetStage(value, updateRenderGroup);
			
			if (m_cutoutShape != null)
			{
				if (value != null)
				{
					AddCutoutToStage();
				}
				else
				{
					m_cutoutShape.removeFromParent();
				}
			}
		}
	}
}
