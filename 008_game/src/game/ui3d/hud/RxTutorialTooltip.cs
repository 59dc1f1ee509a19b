/*
 * A tutorial tooltip with an optional accept button, a mission icon and a bouncing arrow aimed at
 * its target. Setters called before the skin exists are queued with AddInternalInitCallback and
 * replayed later with the same argument. LayoutChildren stacks the title, description and button,
 * sizes the background, then places the container beside the arrow for the current placement and
 * shifts it to stay on stage. It stores the arrow's rest position, and ToggleBounceAnimation
 * restarts an endless yoyo tween from there. Showing scales and fades the container in; hiding
 * completes at once.
 */
using System;

using playscript;

using game.ui.events;

using flash.events;
using flash.geom;

using game.ui3d.core;
using game.ui3d.events;
using game.ui3d.controls;
using game.ui.core;

using engine.tween;
using engine.tween.easing;
using engine.math;


namespace game.ui3d.hud
{
	public class RxTutorialTooltip : RxTooltip 
	{
		private const double BOUNCE_DISTANCE = 25;

		/// <summary>
		/// The arrow's rest position, set by LayoutChildren; the bounce tween starts here and
		/// offsets from it.
		/// </summary>
		private double m_calculatedArrowX;
		private double m_calculatedArrowY;
		private bool m_buttonClicked;
		/// <summary>
		/// An explicit placement; when it is null or empty, GetPlacement falls back to the anchor.
		/// </summary>
		private string m_placement;
		private RxButton m_acceptButton;
		private RxBitmap m_missionIcon;
		private RxBitmap m_missionFrame;

		public RxTutorialTooltip(string xflFileName="tooltips", string symbolName="tutorialTooltip/tutorialTooltip", bool preloadBitmaps=false) : base(xflFileName, symbolName, preloadBitmaps)
		{
			SetAnimationsEnabled(true);
			addEventListener("resize", OnResize, false, 0, true);
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// Each part starts hidden. The icon, frame and arrow are kept out of bounds so they do
			// not change the measured size. The arrow is captured here rather than in the base
			// handler, and any unmatched name goes to the base.
			if(name == "acceptButton")
			{
				m_acceptButton = element as RxButton;
				m_acceptButton.visible = false;
			}
			else if(name == "missionIcon")
			{
				m_missionIcon = element as RxBitmap;
				m_missionIcon.visible = false;
				m_missionIcon.includeInBounds = false;
			}
			else if(name == "missionFrame")
			{
				m_missionFrame = element as RxBitmap;
				m_missionFrame.visible = false;
				m_missionFrame.includeInBounds = false;
			}
			else if(name == "arrow")
			{
				m_arrow = element as RxBitmap;
				m_arrow.visible = false;
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}

		protected override void CreateAnchor()
		{
			base.CreateAnchor();
			// Lets the tooltip's target lie outside the stage bounds.
			if(m_anchor != null) m_anchor.SetKeepTargetInsideStageBounds(false);
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);

			if(success)
			{
				if(m_background != null && m_titleField != null)
				{
					// Right padding comes from the skin art and is reused by LayoutChildren to
					// size the background. Example: a background right edge of 300 and a title
					// right edge of 270 give 30.
					m_paddingRight = m_background.right - m_titleField.right;
				}


				if(m_container != null) m_container.transformCenter = "center";
				if(m_arrow != null) m_arrow.includeInBounds = false;
				m_paddingBottom = 15;

			}
		}
		
		public virtual void SetArrowVisible(bool visible)
		{
			if(m_childrenCreated)
			{
				if(m_arrow != null)
				{
					m_arrow.visible = visible;
					if(!visible) ToggleBounceAnimation(false);
				}
			}
			else
			{
				// Before children exist, the call is queued and rerun with the same value once
				// they do.
				AddInternalInitCallback(SetArrowVisible, _root.Array_fn.Array(visible));
			}
		}

		public virtual void SetButtonLabelId(string labelId)
		{
			if(m_childrenCreated)
			{
				if(m_acceptButton != null)
				{
					mouseChildren = true; //Gotta make sure this is set in case we arrive here after this object's made non-interactive during a show/hide animation.
					m_acceptButton.SetLocaleId(labelId);
					m_acceptButton.SetCallback(OnAcceptButtonClicked);
					// A null label id hides the button.
					m_acceptButton.visible = labelId != null;
					SetBackKeyEnabled(true);
				}
			}
			else
			{
				AddInternalInitCallback(SetButtonLabelId, _root.Array_fn.Array(labelId));
			}
		}

		public virtual void SetIconUrl(string url)
		{
			if(m_childrenCreated)
			{
				if(m_missionIcon != null)
				{
					m_missionIcon.SetUrl(url, true);
					// A null url hides both the icon and its frame.
					m_missionIcon.visible = url != null;
				}

				if(m_missionFrame != null)
				{
					m_missionFrame.visible = url != null;
				}
			}
			else
			{
				AddInternalInitCallback(SetIconUrl, _root.Array_fn.Array(url));
			}
		}

		/// <summary>
		/// Becomes true once the accept button or the back key has triggered the accept action;
		/// nothing here resets it.
		/// </summary>
		public virtual bool WasButtonClicked()
		{
			return m_buttonClicked;
		}

		private void OnAcceptButtonClicked()
		{
			m_buttonClicked = true;
			Hide();
		}

		public virtual string GetPlacement()
		{
			if(m_placement != null && m_placement != "") return m_placement;
			if(m_anchor != null) return m_anchor.GetPlacement();
			return "top";
		}

		public virtual void SetPlacement(string placement)
		{
			m_placement = placement;
		}

		/// <summary>
		/// "top" sets rotation to zero, since the arrow art points down by default. Rotation is
		/// set, not added, so repeat calls are stable.
		/// </summary>
		private void OrientArrow()
		{
			string placement = GetPlacement();

			if(m_arrow != null)
			{
				// Placements other than these four, such as "up" or "down", leave the rotation
				// unchanged.
				switch(placement)
				{
					case "top"		: m_arrow.rotation = 0; break;
					case "right"	: 
					{
						m_arrow.rotation = 90;
					} break;
					case "left"		: 
					{
						m_arrow.rotation = -90;
					} break;
					case "bottom"	: 
					{
						m_arrow.rotation = 180;
					} break;
				}
			}
		}

		protected override void LayoutChildren()
		{
			double containerWidth = 0;
			double containerHeight = 0;

			double currentY = 0; //Used to layout children
			double currentX = 0; //Used to layout children

			if(m_titleField != null)
			{
				// currentY tracks the bottom of the stacked content, and currentX tracks the
				// rightmost edge of any part.
				currentY = m_titleField.bottom;
				currentX = m_titleField.right;
			}

			if(m_descriptionField != null)
			{
				m_descriptionField.y = currentY;
				currentY = m_descriptionField.bottom;
				currentX = RxMath.MaxNumber(currentX, m_descriptionField.right);
			}

			if(m_acceptButton != null && m_acceptButton.visible)
			{
				m_acceptButton.y = currentY;
				currentY = m_acceptButton.bottom;
				currentX = RxMath.MaxNumber(currentX, m_acceptButton.right);
			}

			if (m_background != null) 
			{
				// Example: a widest right edge of 250, right padding of 30 and background x of 0
				// give a width of 280; the height likewise adds the fixed bottom padding of 15.
				m_background.width = currentX + m_paddingRight - m_background.x;
				m_background.height = currentY + m_paddingBottom - m_background.y;
			}

			if(m_container != null)
			{
				if( m_arrow != null && m_arrow.visible )
				{
					OrientArrow();

					string placement = GetPlacement();

					Rectangle arrowbounds = m_arrow.GetBounds();





					if(placement == "left" || placement == "right")
					{
						if(placement == "right") 
						{
							// For "right" the arrow sits at x 0 and the container is pushed right
							// by the arrow's width; for "left" the arrow goes past the container's
							// right edge.
							m_calculatedArrowX = 0;
							m_container.x = arrowbounds.width;
							
							//Don't use arrow.right since scaleX!=1 would affect it.
							m_measuredWidth = m_container.right;


						}
						else if( placement == "left" )
						{		
							m_container.x = 0;
							m_calculatedArrowX = (m_container.right + m_arrow.width);
									
							//Don't use arrow.x since scaleX!=1 would affect it.
							m_measuredWidth = m_calculatedArrowX;
						}

						m_calculatedArrowY = m_container.height * 0.5;

						m_arrow.y = m_calculatedArrowY;



						// Keeps the container on stage vertically: a negative y is undone, and
						// overflow past the stage bottom shifts the container up. Example: y 500,
						// container height 200 and stage height 600 give endY 700 and container.y
						// -100.
						if(y < 0) m_container.y = -y;
						else
						{

							double endY = y + m_container.height;

							if(endY > RxUI3DStage.instance.height) m_container.y = RxUI3DStage.instance.height - endY;
							else m_container.y = 0;
						}


						m_measuredHeight = m_container.height;
					}
					else if(placement == "top" || placement == "bottom")
					{

						if(placement == "bottom") 
						{
							m_calculatedArrowY = 0;
							m_container.y = m_arrow.height;

							
							//Don't use bottom since scaleY!=1 would affect it.
							m_measuredHeight = m_container.bottom;
						}
						else
						{
							m_container.y = 0;
							m_calculatedArrowY = m_container.bottom + m_arrow.height;
							
							//Don't use arrow.y since scaleY!=1 would affect it.
							m_measuredHeight = m_calculatedArrowY;
						}

						m_calculatedArrowX = m_container.width*0.5;

						m_arrow.x = m_calculatedArrowX;


						// The same clamp applied horizontally; for example, x -40 moves the
						// container to x 40.
						if(x < 0) m_container.x = -x;
						else
						{
							double endX = x + m_container.width;

							if(endX > RxUI3DStage.instance.width) m_container.x = RxUI3DStage.instance.width - endX;
							else m_container.x = 0;
						}

						m_measuredWidth = m_container.width;
					}
				}
				else
				{
					m_container.x = 0;
					m_container.y = 0;
					m_measuredWidth = m_container.width;
					m_measuredHeight = m_container.height;
				}
			}
		}

		protected virtual void OnResize(RxUIEvent @event)
		{
			// Restarting the bounce resets the arrow to its latest calculated position before it
			// tweens again.
			if(stage != null && m_arrow != null && m_arrow.visible)
			{
				ToggleBounceAnimation(true);
			}
		}

		protected override void RunShowAnimation()
		{
			if(m_arrow != null)
			{
				// Zero alpha makes ToggleBounceAnimation fade the arrow in after a short delay.
				m_arrow.alpha = 0;
				ToggleBounceAnimation(true);
			}
			if(m_container != null)
			{
				m_container.scaleX = 0.1;
				m_container.scaleY = 0.1;
				m_container.alpha = 0;
				Tween.to(m_container, 0.3, _root.Object_fn.Object("alpha", 1f));
				// Only the scale tween calls OnShowAnimationComplete, so showing ends after 0.4
				// seconds even though alpha finishes at 0.3.
				Tween.to(m_container, 0.4, _root.Object_fn.Object("scaleX", 1f, "scaleY", 1f, "ease", Back.easeOut, "onComplete", OnShowAnimationComplete));
			}
			else
			{
				OnShowAnimationComplete();
			}
		}

		protected override void OnShowAnimationComplete()
		{
			base.OnShowAnimationComplete();
		}

		protected override void RunHideAnimation()
		{
			OnHideAnimationComplete();
		}

		public virtual void ToggleBounceAnimation(bool value)
		{

			if(m_arrow != null)
			{
				// Every call first kills all arrow tweens, so passing false just stops the bounce
				// wherever the arrow is.
				Tween.killTweensOf(m_arrow);

				if( value && m_arrow != null && m_arrow.visible )
				{
					m_arrow.x = m_calculatedArrowX;
					m_arrow.y = m_calculatedArrowY;

					if(m_arrow.alpha == 0)
					{
						Tween.to(m_arrow, 0.3, _root.Object_fn.Object("delay", 0.2,"autoAlpha", 1));
					}

					double xOffsetAmount = 0;
					double yOffsetAmount = 0;
					double scaleX = 1;
					double scaleY = 1;

					// Bounce the arrow.
					switch(GetPlacement())
					{
						case "bottom":
						case "down":
							// The arrow moves 25 units away from the content and squashes to 95
							// percent along that axis. Example: "top" with a rest y of 120 bounces
							// between 120 and 145. Unknown placements behave like "bottom".
							yOffsetAmount = -BOUNCE_DISTANCE;
							scaleY = 0.95;
							break;

						case "left":
							xOffsetAmount = BOUNCE_DISTANCE;
							scaleX = 0.95;
							break;

						case "right":
							xOffsetAmount = -BOUNCE_DISTANCE;
							scaleX = 0.95;
							break;

						case "top":
						case "up":
							yOffsetAmount = BOUNCE_DISTANCE;
							scaleY = 0.95;
							break;

						default:
							yOffsetAmount = -BOUNCE_DISTANCE;
							scaleY = 0.95;
						break;
					}

					// With yoyo, a repeat of -1 makes the tween loop back and forth without end,
					// starting after a 0.3 second delay.
					Tween.to(m_arrow, 0.4, _root.Object_fn.Object("delay", 0.3, "yoyo", true, "repeat", -1, "x", m_calculatedArrowX + xOffsetAmount, "y", m_calculatedArrowY + yOffsetAmount,
						"scaleX", scaleX, "scaleY", scaleY, "ease", Sine.easeInOut));
				}
			}
		}

		protected override bool OnBackKeyPressed()
		{
			// The back key acts as the accept button only while that button is visible; the method
			// returns true in every case.
			if(m_acceptButton != null && m_acceptButton.visible) OnAcceptButtonClicked();
			return true;
		}

		protected override void OnRemovedFromStage()
		{
			// Stops the endless arrow tween before the base removal runs.
			ToggleBounceAnimation(false);
			base.OnRemovedFromStage();
		}

		public virtual RxButton GetAcceptButton()
		{
			return m_acceptButton;
		}
	}
}
