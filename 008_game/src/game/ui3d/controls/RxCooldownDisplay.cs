/*
 * Draws a radial cooldown wipe from two halves, each a shape inside a container clipped to one
 * side of the control, plus an optional text label. The skin's background gives the size and
 * colour and is then removed. CreateRotator builds the two halves, and UpdateBounds centres the
 * containers and sets their clip rectangles. SetDegrees rotates the shapes around the centre line
 * so the covered area follows the angle, and SetColor tints both halves.
 */
using System;

namespace game.ui3d.controls
{
	public class RxCooldownDisplay : game.ui3d.core.RxXFLElement
	{
		/// <summary>
		/// Starts at -1 so the first SetCooldownValue with any other value updates the label.
		/// </summary>
		protected double m_cooldown = -1.0;

		protected double m_angle;

		/// <summary>
		/// Last requested angle. OnChildrenCreated reapplies it once the halves exist.
		/// </summary>
		protected double m_degrees;

		protected bool m_animate = true;

		protected game.ui3d.core.RxUI3DElement m_leftContainer;

		protected game.ui3d.core.RxShape m_leftShape;

		protected game.ui3d.core.RxUI3DElement m_rightContainer;

		protected game.ui3d.core.RxShape m_rightShape;

		protected RxTextLabel m_labelField;

		protected game.ui3d.core.RxShape m_background;

		public RxCooldownDisplay(string xflFileName = null, string symbolName = null) : base(xflFileName, symbolName, false, 0u)
		{
		}

		protected override void RegisterSkinParts()
		{
			this.DefineSkinPart("labelField", true, new Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				this.m_labelField = element;
				this.m_labelField.text = null;
				this.m_labelField.includeInBounds = false;
			}));
			// The background's size becomes the control's size. CreateRotator reads its colour
			// before OnChildrenCreated removes it.
			this.DefineSkinPart("background", true, new Action<game.ui3d.core.RxShape>(delegate(game.ui3d.core.RxShape element)
			{
				this.m_background = element;
				this.width = this.m_background.width;
				this.height = this.m_background.height;
			}));
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				// CreateRotator must run before the background is removed, because it reads the
				// background's colour.
				this.CreateRotator();
				this.SetDegrees(this.m_degrees);
				if (this.m_background != null)
				{
					this.m_background.removeFromParent();
					this.m_background = null;
				}
			}
		}

		protected virtual void CreateRotator()
		{
			this.m_leftContainer = new game.ui3d.core.RxUI3DElement();
			this.m_leftContainer.name = "leftContainer";
			this.m_leftContainer.includeInBounds = false;
			// The left half goes to index 0 and the right half to index 1, at the bottom of the
			// child list.
			this.addChildAt(this.m_leftContainer, 0);
			this.m_leftShape = new game.ui3d.core.RxShape();
			this.m_leftShape.name = "leftShape";
			this.m_leftShape.includeInBounds = false;
			// Pivots on the middle of its right edge, and the right shape pivots on its left edge,
			// so both rotate about the control's centre line.
			this.m_leftShape.transformCenter = "middleRight";
			this.m_leftShape.SetZSortLayer(2);
			this.m_leftContainer.addChild(this.m_leftShape);
			this.m_rightContainer = new game.ui3d.core.RxUI3DElement();
			this.m_rightContainer.name = "rightContainer";
			this.m_rightContainer.includeInBounds = false;
			this.addChildAt(this.m_rightContainer, 1);
			this.m_rightShape = new game.ui3d.core.RxShape();
			this.m_rightShape.includeInBounds = false;
			this.m_rightShape.transformCenter = "middleLeft";
			this.m_rightShape.SetZSortLayer(2);
			this.m_rightShape.name = "rightShape";
			this.m_rightContainer.addChild(this.m_rightShape);
			if (this.m_background != null)
			{
				this.SetColorVec4(this.m_background.color);
				this.m_background.alpha = 0.0;
			}
			else
			{
				// Without a background, the control falls back to 50 by 50 and black at 0.7 alpha.
				this.width = 50.0;
				this.height = 50.0;
				this.SetColor(0.0, 0.0, 0.0, 0.7);
			}
		}

		public virtual void SetCooldownValue(double value)
		{
			// Only a changed value rewrites the label and invalidates the display state.
			if (this.m_cooldown != value)
			{
				this.m_cooldown = value;
				if (this.m_labelField != null)
				{
					this.m_labelField.text = PlayScript.DynamicRuntime.PSConverter.ToString(this.m_cooldown);
				}
				this.InvalidateDisplayState();
			}
		}

		public virtual void SetAnimationEnabled(bool value)
		{
			this.m_animate = value;
		}

		public virtual void SetDegrees(double value)
		{
			this.m_degrees = value;
			if (this.m_leftContainer == null || this.m_rightContainer == null)
			{
				return;
			}
			if (this.m_animate)
			{
				// Exactly 360 is kept instead of wrapping to 0, so a full turn hides both halves;
				// e.g. 450 becomes 90.
				this.m_angle = (value == 360.0) ? value : value % 360.0;
				// Below 180, the right shape rotates by the value and the left stays unrotated.
				// From 180 up to 360, the right half is hidden and the left rotates by angle minus
				// 180; e.g. 270 gives 90.
				if (this.m_angle < 180.0)
				{
					this.m_leftContainer.visible = true;
					this.m_leftShape.rotation = 0.0;
					this.m_rightContainer.visible = true;
					this.m_rightShape.rotation = value;
				}
				else if (this.m_angle < 360.0)
				{
					this.m_leftContainer.visible = true;
					this.m_leftShape.rotation = this.m_angle - 180.0;
					this.m_rightContainer.visible = false;
				}
				else if (this.m_angle == 360.0)
				{
					this.m_rightContainer.visible = false;
					this.m_leftContainer.visible = false;
				}
			}
			else
			{
				// With animation off, both halves are shown whatever the angle.
				this.m_rightContainer.visible = true;
				this.m_leftContainer.visible = true;
			}
		}

		public override void SetColor(double r, double g, double b, double a)
		{
			if (this.m_leftShape != null)
			{
				this.m_leftShape.SetColor(r, g, b, a);
			}
			if (this.m_rightShape != null)
			{
				this.m_rightShape.SetColor(r, g, b, a);
			}
		}

		public override bool UpdateBounds()
		{
			// E.g. a 50 by 50 control puts both containers at (25,25). The left clip starts at x
			// -25 and the right clip at x 0, each 25 wide and 50 tall. Shapes are twice the height
			// so rotated halves still cover their clip.
			double halfWidth = this.width * 0.5;
			double halfHeight = this.height * 0.5;
			if (this.m_leftContainer != null)
			{
				this.m_leftContainer.x = halfWidth;
				this.m_leftContainer.y = halfHeight;
				this.m_leftContainer.SetClipRect(-halfWidth, -halfHeight, halfWidth, this.height, true);
				this.m_leftShape.width = this.width;
				this.m_leftShape.height = this.height * 2.0;
			}
			if (this.m_rightContainer != null)
			{
				this.m_rightContainer.x = halfWidth;
				this.m_rightContainer.y = halfHeight;
				this.m_rightContainer.SetClipRect(0.0, -halfHeight, halfWidth, this.height, true);
				this.m_rightShape.width = this.width;
				this.m_rightShape.height = this.height * 2.0;
			}
			return base.UpdateBounds();
		}
	}
}
