/*
 * Skinned scroll bar whose track, step buttons and thumb are found by part name as an XFL skin
 * builds. Its state is an integer m_scrollPosition clamped to 0..(m_contentSize − m_visibleSize).
 * UpdateBounds places the buttons, derives m_trackRect between them, then sizes the thumb and
 * positions it in proportion to the scroll position. Pressing the thumb or a step button puts the
 * bar on the update queue. Update then turns mouse travel or elapsed time into new positions
 * through SetScrollPosition, which can dispatch "change". Mouse-up handlers and EndScroll leave
 * the queue and call SnapToClosestStepSize, which is empty here and left for subclasses.
 */
using _root;
using PlayScript.DynamicRuntime;
using flash.geom;
using flash.events;

using engine.core;
using engine.math;
using engine.tween;

using game.ui.core;
using game.ui3d.core;
using game.ui3d.graphics;
using game.ui.events;


namespace game.ui3d.controls
{
	public class RxScrollBarBase : RxXFLElement
	{
		
		
		/// <summary>
		/// Minimum thumb length in pixels when the thumb is auto-sized along the scroll axis.
		/// </summary>
		private const int MIN_THUMB_SIZE = 20;
		
		private const double SNAP_DURATION = 0.2;
		/// <summary>
		/// Scroll units per second while a step button is held: a 0.05 s frame moves 400 × 0.05 =
		/// 20 units.
		/// </summary>
		private const int AUTO_SCROLL_SPEED = 400;

		/// <summary>
		/// Stores the thumb auto-size flag for OnChildrenCreated and sets the default skin file and
		/// symbol names.
		/// </summary>
		public RxScrollBarBase(string xflFileName = null, string symbolName = null, bool autoSizeThumb = true) : base(xflFileName, symbolName, false, 0u)
		{
			m_autoSizeThumb = autoSizeThumb;
			m_defaultXFLFileName = "globals";
			m_defaultXFLSymbolName = "controls/(scrollbar)scrollBar";
		}

		/// <summary>
		/// The track jumps the position on click, while both step buttons and the thumb start
		/// scrolling on mouseDown through ConfigureButton.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "track")
			{
				m_track = element as RxBitmap;
				m_track.mouseChildren = true;
				m_track.mouseEnabled = true;
				m_track.addEventListener("click", new System.Action<RxMouseEvent>(OnTrackClicked), false, 0, true);
			}
			else if (name == "decrementButton")
			{
				m_decrementButton = element as RxButton;
				ConfigureButton(m_decrementButton, new System.Action<RxMouseEvent>(OnDecrementButtonDown));
			}
			else if (name == "incrementButton")
			{
				m_incrementButton = element as RxButton;
				ConfigureButton(m_incrementButton, new System.Action<RxMouseEvent>(OnIncrementButtonDown));
			}
			else if (name == "thumb")
			{
				m_thumb = element as RxButton;
				ConfigureButton(m_thumb, new System.Action<RxMouseEvent>(OnThumbDown));
			}
		}

		/// <summary>
		/// Thumb auto-layout is applied only after a successful skin build, because m_thumb is null
		/// before then.
		/// </summary>
		protected override void OnChildrenCreated(bool success) 
		{
			base.OnChildrenCreated(success);
			
			if (success)
			{
				// this will setup the thumb layout
				SetAutoSizeThumb(m_autoSizeThumb);
			}
		}

		/// <summary>
		/// Removes the mouseDown handlers that ConfigureButton added, before the base class cleans
		/// up the parts.
		/// </summary>
		protected override void CleanUpSkinParts()
		{
			if (m_decrementButton != null)
				UnconfigureButton(m_decrementButton, new System.Action<RxMouseEvent>(OnDecrementButtonDown));
			if (m_incrementButton != null)
				UnconfigureButton(m_incrementButton, new System.Action<RxMouseEvent>(OnIncrementButtonDown));
			if (m_thumb != null)
				UnconfigureButton(m_thumb, new System.Action<RxMouseEvent>(OnThumbDown));

			base.CleanUpSkinParts();
		}

		/// <summary>
		/// The first two auto-size arguments follow orientation: a vertical bar passes (false,
		/// true), so only the thumb's scroll-axis size is driven.
		/// </summary>
		public virtual void SetAutoSizeThumb(bool value)
		{
			m_autoSizeThumb = value;
			if (value && m_thumb != null)
			{
				m_thumb.SetAutoSizeEnabled(!m_isVertical, m_isVertical, true);
				m_thumb.SetAutoLayoutIcon(true);
			}
		}

		/// <summary>
		/// Orientation is set from code after the skin may already exist, so the thumb auto-layout
		/// is reapplied here.
		/// </summary>
		public virtual void SetIsVertical(bool value)
		{
			m_isVertical = value;
			// updates the autolayout because it depends on vertical or not, which is set code-side
			SetAutoSizeThumb(m_autoSizeThumb);
		}

		public virtual void SetScrollHelper(RxScrollHelper scrollHelper)
		{
			m_scrollHelper = scrollHelper;
		}

		/// <summary>
		/// Sizes are stored as ints, and the bounds are invalidated so the thumb is resized and
		/// repositioned on the next UpdateBounds.
		/// </summary>
		public virtual void SetContentSize(double visibleSize, double contentSize)
		{
			m_visibleSize = PSConverter.ToInt(visibleSize);
			m_contentSize = PSConverter.ToInt(contentSize);

			InvalidateBounds(false);
		}
		
		public virtual int GetScrollPosition()
		{
			return m_scrollPosition;
		}
		
		/// <summary>
		/// Clamp example: content 100 and visible 40 give maxScroll 60, so 75 becomes 60 and −5
		/// becomes 0. If content is smaller than visible, maxScroll is negative and the result is
		/// 0. The change test runs on the double before the int conversion.
		/// </summary>
		public virtual void SetScrollPosition(double value, bool sendEvent = false, bool layoutThumb = true)
		{
			int maxScroll = m_contentSize - m_visibleSize;
			value = Math.max(0, Math.min(maxScroll, value));
			bool changed = value != m_scrollPosition;
			if (changed)
			{
				m_scrollPosition = PSConverter.ToInt(value);
				if (layoutThumb)
					LayoutThumb();
				
				// Each step button shows only while there is room to move in its direction.
				if (m_autoHideButtons)
				{
					if (m_decrementButton != null)
						m_decrementButton.visible = m_scrollPosition > 0;
					if (m_incrementButton != null)
						m_incrementButton.visible = m_scrollPosition < maxScroll;
				}
				
				if (sendEvent && hasEventListener("change"))
					dispatchEvent(new RxUIEvent("change", false, false, null));
			}
		}
		
		public virtual void SnapToClosestStepSize(int snapDirection = 0)
		{
			// implemented in child classes
		}

		/// <summary>
		/// The listener is weak, matching the other listeners in this class.
		/// </summary>
		protected virtual void ConfigureButton(RxButton button, System.Delegate mouseDownCallback)
		{
			button.SetClickableWhileDragging(true);
            if (mouseDownCallback != null)
			    button.addEventListener("mouseDown", mouseDownCallback, false, 0, true);
		}

		protected virtual void UnconfigureButton(RxButton button, System.Delegate mouseDownCallback)
		{
			button.SetClickableWhileDragging(true);
            if (mouseDownCallback != null)
			    button.removeEventListener("mouseDown", mouseDownCallback, false);
		}

		/// <summary>
		/// scrollDir is −1 or 1. A stage-level mouseUp ends the auto-scroll even if the pointer has
		/// left the button.
		/// </summary>
		private void PrepareAutoScroll(int scrollDir)
		{
			m_autoScrollDir = scrollDir;
			AddToUpdateQueue();
            stage.addEventListener("mouseUp", new System.Action<RxMouseEvent>(OnScrollButtonMouseUp), false, 0, true);
		}

		/// <summary>
		/// Drops both stage mouseUp listeners because either a thumb drag or a button hold may be
		/// active.
		/// </summary>
		public virtual void EndScroll()
		{
			m_focusedButton = null;
			
			m_thumbMoving = false;
			
			RemoveFromUpdateQueue();
			if (stage != null)
			{
                stage.removeEventListener("mouseUp", new System.Action<RxMouseEvent>(OnThumbUp), false);
                stage.removeEventListener("mouseUp", new System.Action<RxMouseEvent>(OnScrollButtonMouseUp), false);
			}
			
			SnapToClosestStepSize();
			
			if (hasEventListener("RxScrollEnd"))
				dispatchEvent(new RxUIEvent("RxScrollEnd", false, false, null));
		}
		
		/// <summary>
		/// Snaps in the direction of travel, then zeroes m_autoScrollDir so Update stops stepping.
		/// </summary>
		private void OnScrollButtonMouseUp(RxMouseEvent @event)
		{
			RemoveFromUpdateQueue();
			if (stage != null)
                stage.removeEventListener("mouseUp", new System.Action<RxMouseEvent>(OnScrollButtonMouseUp), false);
			SnapToClosestStepSize(m_autoScrollDir);
			
			m_focusedButton = null;
			m_autoScrollDir = 0;
		}
		
		protected virtual void OnThumbUp(RxMouseEvent @event)
		{
			EndScroll();
		}

		/// <summary>
		/// Captures the mouse and thumb coordinates along the scroll axis; Update later measures
		/// the drag from these. Any running tween on this bar is killed so it cannot fight the
		/// drag.
		/// </summary>
		protected virtual void OnThumbDown(RxMouseEvent @event)
		{
            stage.addEventListener("mouseUp", new System.Action<RxMouseEvent>(OnThumbUp), false, 0, true);
			
			m_focusedButton = m_thumb;
			
			if (m_currentTween != null)
			{
				Tween.killTweensOf(this, false);
				m_currentTween = null;
			}

			if (hasEventListener("RxScrollStart"))
				dispatchEvent(new RxUIEvent("RxScrollStart", false, false, null));

			if (m_isVertical)
				m_initMousePos = stage.mouseY;
			else
				m_initMousePos = stage.mouseX;
			
			m_totalDragDelta = 0;
			
			if (m_isVertical)
				m_initThumbPos = m_thumb.y;
			else
				m_initThumbPos = m_thumb.x;

			m_thumbMoving = true;
			AddToUpdateQueue();
		}
		
		protected virtual void OnDecrementButtonDown(RxMouseEvent @event)
		{
			m_focusedButton = m_decrementButton;
			PrepareAutoScroll(-1);
		}
		
		protected virtual void OnIncrementButtonDown(RxMouseEvent @event)
		{
			m_focusedButton = m_incrementButton;
			PrepareAutoScroll(1);
		}

		/// <summary>
		/// The stage mouse point is converted to local space, and a click outside the track span
		/// along the axis is ignored. A hit moves the thumb's leading edge to the click point.
		/// </summary>
		protected virtual void OnTrackClicked(RxMouseEvent @event)
		{
			RxVector4 globalPos = globalToLocal(stage.mouseX, stage.mouseY);
			if (m_isVertical)
			{
				if (globalPos.y >= m_trackRect.y && globalPos.y <= m_trackRect.bottom)
					SetScrollPosition(GetScrollPositionForPixel(PSConverter.ToInt((double)globalPos.y)), true);
			}
			else
			{
				if (globalPos.x >= m_trackRect.x && globalPos.x <= m_trackRect.right)
					SetScrollPosition(GetScrollPositionForPixel(PSConverter.ToInt((double)globalPos.x)), true);
			}
		}
		
		/// <summary>
		/// Drag example: the thumb started at y 76 and the mouse has moved +24, so pixel 100 goes
		/// to GetScrollPositionForPixel. In auto-scroll the step is cast to int before being
		/// applied.
		/// </summary>
		public override void Update(double deltaTime)
		{
			if (stage == null) 
				return;
			if (m_thumbMoving)
			{
				if (m_isVertical)
					m_totalDragDelta = stage.mouseY - m_initMousePos;
				else
					m_totalDragDelta = stage.mouseX - m_initMousePos;
				
				SetScrollPosition(GetScrollPositionForPixel(PSConverter.ToInt(m_initThumbPos + m_totalDragDelta)), true);
			}
			else if (m_autoScrollDir != 0)
			{
				int move = PSConverter.ToInt(deltaTime * AUTO_SCROLL_SPEED * m_autoScrollDir);
				SetScrollPosition(m_scrollPosition + move, true);
			}
		}
		
		public virtual bool IsScrolling()
		{
			return m_thumbMoving || (m_autoScrollDir != 0);
		}

		/// <summary>
		/// Example: track 200, visible 40, content 100 gives ratio 0.4 and a thumb of 80. Content
		/// smaller than visible caps the ratio at 1, so the thumb fills the track. Without
		/// auto-size the skin's thumb size is only read back.
		/// </summary>
		private void CalculateThumbSize()
		{
			if (m_thumb != null)
			{
				if (m_autoSizeThumb)
				{
					double ratio = Math.min(1, (double)m_visibleSize/(double)m_contentSize);

					if (m_isVertical)
					{
						m_thumbSize = PSConverter.ToInt(Math.max(MIN_THUMB_SIZE, (double)PSConverter.ToInt((double)m_trackRect.height*ratio)));
						m_thumb.height = m_thumbSize;
					}
					else
					{
						m_thumbSize = PSConverter.ToInt(Math.max(MIN_THUMB_SIZE, (double)PSConverter.ToInt((double)m_trackRect.width*ratio)));
						m_thumb.width = m_thumbSize;
					}
				}
				else
					m_thumbSize = PSConverter.ToInt(m_isVertical ? m_thumb.height : m_thumb.width);
			}
			else
				m_thumbSize = 0;
		}
		
		/// <summary>
		/// Example: track y 16, height 200, thumb 80 gives a span of 120. Position 30 of 60 places
		/// the thumb at 16 + floor(120 × 0.5) = 76.
		/// </summary>
		private void LayoutThumb()
		{
			if (m_thumb == null)
				return;

			// Zero when all content fits. The thumb then stays at the track start.
			int numScrolls = PSConverter.ToInt(Math.max(0, m_contentSize - m_visibleSize));
			
			if (m_isVertical)
			{
				int pixelSpan = PSConverter.ToInt(m_trackRect.height - m_thumbSize);
				m_thumb.y = m_trackRect.y + (numScrolls > 0 ? Math.floor(pixelSpan*((double)m_scrollPosition/(double)numScrolls)) : 0);
			}
			else
			{
				int pixelSpan = PSConverter.ToInt(m_trackRect.width - m_thumbSize);
				m_thumb.x = m_trackRect.x + (numScrolls > 0 ? Math.floor(pixelSpan*((double)m_scrollPosition/(double)numScrolls)) : 0);
			}
		}
		
		/// <summary>
		/// Inverse of LayoutThumb: pixel 76 on that track gives (76 − 16) / 120 = 0.5, so the
		/// result is 30. Values past the end are capped at 1 here, while negative results are
		/// clamped later by SetScrollPosition.
		/// </summary>
		private double GetScrollPositionForPixel(int pixelPosition)
		{
			int pixelSpan;
			if (m_isVertical)
			{
				pixelPosition = PSConverter.ToInt(pixelPosition - m_trackRect.y);
				pixelSpan = PSConverter.ToInt(m_trackRect.height - m_thumbSize);
			}
			else
			{
				pixelPosition = PSConverter.ToInt(pixelPosition - m_trackRect.x);
				pixelSpan = PSConverter.ToInt(m_trackRect.width - m_thumbSize);
			}
			
			double amt = Math.min(1, (double)(pixelPosition) / (double)pixelSpan);
			return amt*(m_contentSize - m_visibleSize);
		}
		
		/// <summary>
		/// Vertical example: height 200, 16-pixel buttons and top and bottom padding of 1 give a
		/// track rect at y 16 with height 200 − 16 − 16 − 1 − 1 = 166. The thumb must be sized
		/// before it is laid out, because LayoutThumb reads m_thumbSize.
		/// </summary>
		public override bool UpdateBounds()
		{
			int paddingEnd = 0;
			int paddingStart = 0;
			if (m_track != null)
			{
				if (!double.IsNaN(explicitWidth))
					m_track.width = width;
				if (!double.IsNaN(explicitHeight))
					m_track.height = height;

				m_measuredWidth = m_track.width;
				m_measuredHeight = m_track.height;
			}
			
			if (m_isVertical)
			{
				if (m_decrementButton != null)
				{
					m_decrementButton.x = m_paddingLeft;
					m_decrementButton.y = m_paddingTop;
					paddingStart = PSConverter.ToInt(m_decrementButton.height);
				}
				
				if (m_incrementButton != null)
				{
					paddingEnd = PSConverter.ToInt(m_incrementButton.height);
					m_incrementButton.x = m_paddingLeft;
					m_incrementButton.y = height - paddingEnd - m_paddingBottom;
				}
				
				if (m_thumb != null)
					m_thumb.x = m_paddingLeft;
				
				m_trackRect.setTo(0, paddingStart, width, height - paddingEnd - paddingStart - m_paddingTop - m_paddingBottom);
			}
			else
			{
				if (m_decrementButton != null)
				{
					m_decrementButton.x = m_paddingLeft;
					m_decrementButton.y = m_paddingTop;
					paddingStart = PSConverter.ToInt(m_decrementButton.width);
				}
				
				if (m_incrementButton != null)
				{
					paddingEnd = PSConverter.ToInt(m_incrementButton.width);
					m_incrementButton.x = width - paddingEnd - m_paddingRight;
					m_incrementButton.y = m_paddingTop;
				}
				
				if (m_thumb != null)
					m_thumb.y = m_paddingTop;
				
				m_trackRect.setTo(paddingStart, 0, width - paddingEnd - paddingStart - m_paddingLeft - m_paddingRight, height);
			}

			CalculateThumbSize();
			LayoutThumb();
			
			return base.UpdateBounds();
		}

		/// <summary>
		/// Leaves the update queue so a drag or hold that is still active stops once the bar is off
		/// stage.
		/// </summary>
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RemoveFromUpdateQueue();
		}





		protected bool m_isVertical = true;
		protected RxButton m_thumb;
		protected RxButton m_decrementButton;
		protected RxButton m_incrementButton;
		
		protected RxBitmap m_track;

		protected RxScrollHelper m_scrollHelper;
		
		/// <summary>
		/// Always within 0..(m_contentSize − m_visibleSize) after SetScrollPosition.
		/// </summary>
		protected int m_scrollPosition;
		/// <summary>
		/// Equal defaults mean everything fits, so there is no scroll range until SetContentSize
		/// runs.
		/// </summary>
		protected int m_contentSize = 24;
		protected int m_visibleSize = 24;
		protected int m_stepSize = 1;
		
		protected int m_paddingLeft = 2;
		protected int m_paddingTop = 1;
		protected int m_paddingBottom = 1;
		protected int m_paddingRight = 1;
		
		protected bool m_autoHideButtons;
		protected int m_autoScrollDir;
		protected bool m_snapScrollPosition = true;
		
		// new dragging
		protected bool m_thumbMoving;
		protected double m_initMousePos = double.NaN; // only use when m_thumbMoving is true
		/// <summary>
		/// Thumb coordinate along the scroll axis when the drag began; Update adds the mouse travel
		/// to it.
		/// </summary>
		protected double m_initThumbPos = double.NaN;
		protected double m_totalDragDelta = double.NaN;

		protected bool m_autoSizeThumb;
		protected int m_thumbSize;
		protected Rectangle m_trackRect = new Rectangle (0, 0, 0, 0);
		
		protected Tween m_currentTween;
		/// <summary>
		/// The part currently held down; cleared when the drag or hold ends.
		/// </summary>
		protected RxUI3DElement m_focusedButton;
	}
}
