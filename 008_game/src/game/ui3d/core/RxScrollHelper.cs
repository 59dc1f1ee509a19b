/*
 * Scrolls a content element, or a scroll proxy that supplies its size and takes its position,
 * inside a view rectangle. Scrolling can be driven by scroll bars, tweens, the mouse wheel and
 * touch drags. Positions live in m_hScrollPosition and m_vScrollPosition, are limited by
 * ClampPosition, and are applied by UpdateScrollRect, which moves the content, runs the update
 * callback and syncs the bars. A touch gesture goes from a stage press on the content, through a
 * 15-pixel threshold test in Update, to DoDrag, which follows the pointer and records samples in a
 * five-slot ring buffer. On release the helper either tweens an overshoot back, or starts a throw
 * or bounce that DoThrow runs from those samples. A static slot lets only one helper touch-scroll
 * at a time, and limits are computed only once both SetViewRect and SetContent have been called.
 */
using engine.core;
using engine.math;
using engine.tween;
using flash.system;
using flash.geom;
using flash.events;
using game.ui.core;
using game.ui.events;
using game.ui3d.controls;
using System.Linq;
using System;
using PlayScript.Expando;
using PlayScript;
namespace game.ui3d.core {
	/// <summary>
	/// Update runs while the helper is in RxUI's update queue. It joins that queue on a press over
	/// the content and when a throw starts, and leaves it on release or when the throw ends.
	/// </summary>
	public class RxScrollHelper : _root.Object, RxIUpdatableElement {
		/// <summary>
		/// Size of the ring buffer in m_positionDeltas and m_timeDeltas; RecordMousePosition writes
		/// slot m_numScrollEvents % 5.
		/// </summary>
		private const    int MAX_SCROLL_EVENTS = 5;
		/// <summary>
		/// Share of the proxy's viewport size that a pull may overshoot past either edge; a
		/// 500-pixel viewport caps the overshoot at 150.
		/// </summary>
		private const    double VIEWPORT_MULTIPLIER = 0.3;
		/// <summary>
		/// Weight of the leftover throw velocity in the bounce acceleration computed by
		/// CreateBounceEffect.
		/// </summary>
		private const    double PULL_COEFFICIENT = 0.4;
		/// <summary>
		/// A throw slows uniformly to zero over this many seconds: CreateThrowEffect sets the
		/// deceleration to -velocity / 0.8, and DoThrow stops the throw once this time has passed.
		/// </summary>
		private const    double THROW_ANIMATION_DURATION = 0.8;
		/// <summary>
		/// Speed cap in inches per second; multiplied by Capabilities.screenDPI it gives the pixel
		/// cap s_maxVelocityPerS.
		/// </summary>
		private const    double MAX_THROW_VELOCITY_IPS = 9;
		/// <summary>
		/// How far back in time CalculateInitialThrowVelocity averages drag samples; a sample
		/// straddling this window counts only for the part inside it.
		/// </summary>
		private const    double PAST_DELTA_TIME = 0.100000000000000005551115123125782702118158340454101562500000000000;
		/// <summary>
		/// Time a bounce takes to reach its destination; DoThrow snaps to the destination once it
		/// elapses.
		/// </summary>
		private const    double BOUNCE_ANIMATION_DURATION = 0.4;
		/// <summary>
		/// Throw speed at or below which the cross-axis velocity is zeroed when a throw leaves the
		/// range, which decides between sliding along the edge and bouncing.
		/// </summary>
		private const    double MIN_VELOCITY = 100;
		/// <summary>
		/// Length of the tween that pulls an overshoot back to the nearest edge on release.
		/// </summary>
		private const    double PULL_ANIMATION_DURATION = 0.2;
		/// <summary>
		/// Shared scratch rectangle that SetViewRect uses to compare the rounded-up new rectangle
		/// with the current one without allocating.
		/// </summary>
		private static  Rectangle s_tmpRect = new Rectangle(0, 0, 0, 0);
		/// <summary>
		/// Pixel speed cap shared by all helpers; it stays NaN until the first constructor computes
		/// it.
		/// </summary>
		private static  double s_maxVelocityPerS = double.NaN;
		/// <summary>
		/// The one helper that is touch-scrolling, if any. StartTouchScrolling refuses to start
		/// while another helper holds it, and EndTouchScrolling releases it.
		/// </summary>
		private static  RxScrollHelper s_activeScrollHelper = null;
		protected   RxUI3DElement m_content;
		/// <summary>
		/// When set, the proxy supplies sizes and limits and is the object UpdateScrollRect moves
		/// instead of the content.
		/// </summary>
		protected   RxIScrollProxy m_scrollProxy;
		protected   Rectangle m_viewRect;
		protected   Tween m_currentTween;
		protected   Delegate m_scrollUpdateCallback;
		/// <summary>
		/// Pointer position from the press or the last drag frame. It is null while no pointer is
		/// down, which CalculateScrollParameters checks before re-clamping.
		/// </summary>
		protected   Point m_lastMouse;
		/// <summary>
		/// UpdateScrollRect places the content at this offset minus the scroll position.
		/// </summary>
		protected   double m_initialX;
		protected   double m_initialY;
		protected   double m_hScrollPosition;
		protected   double m_vScrollPosition;
		/// <summary>
		/// Largest in-range positions, taken from the proxy or computed as content size minus view
		/// size by CalculateScrollParameters.
		/// </summary>
		protected   double m_maxHScroll;
		protected   double m_maxVScroll;
		protected   double m_horizontalGap;
		protected   double m_verticalGap;
		protected   RxScrollBarBase m_horizontalScrollBar;
		protected   RxScrollBarBase m_verticalScrollBar;
		protected   Boolean m_autoHideScrollbar = true;
		protected   Boolean m_canScrollHorizontal = true;
		protected   Boolean m_canScrollVertical = true;
		protected   EventDispatcher m_eventDispatcher;
		/// <summary>
		/// Per-frame position changes during a drag, paired slot by slot with the times in
		/// m_timeDeltas.
		/// </summary>
		private    _root.Vector<Point> m_positionDeltas = new _root.Vector<Point>( MAX_SCROLL_EVENTS );
		private    _root.Vector<double> m_timeDeltas = new _root.Vector<double>( MAX_SCROLL_EVENTS );
		/// <summary>
		/// Throw velocity in distance per second. Its sign follows the recorded deltas, which are
		/// old minus new position, so DoThrow subtracts it to continue the drag's direction.
		/// </summary>
		private    Point m_throwVelocity = new Point( 0, 0 );
		/// <summary>
		/// Constant acceleration applied by DoThrow. For a throw it opposes the velocity; for a
		/// bounce CreateBounceEffect sets it so the content lands on m_bounceDestination.
		/// </summary>
		private    Point m_throwDecel = new Point( 0, 0 );
		private    Point m_bounceDestination = new Point( 0, 0 );
		private    double m_contentWidth;
		private    double m_contentHeight;
		/// <summary>
		/// When set, ClampPosition no longer caps positions at the maximum, but it still raises
		/// positions below zero to zero.
		/// </summary>
		protected    Boolean m_canScrollPastMaxPosition;
		private    Boolean m_enabled = true;
		private    Boolean m_touchScrollingEnabled;
		private    Boolean m_pullEnabled;
		private    Boolean m_scrolling;
		/// <summary>
		/// Samples recorded since the last ClearScrollingHistory; it grows without wrapping, and
		/// the ring slot is this count modulo MAX_SCROLL_EVENTS.
		/// </summary>
		private    int m_numScrollEvents = 0;
		private    Boolean m_throwing;
		private    Boolean m_bouncing;
		/// <summary>
		/// Time elapsed in the current throw or bounce, reset by CreateThrowEffect and
		/// CreateBounceEffect.
		/// </summary>
		private    double m_throwDuration;
		private    double m_bounceTimer;
		/// <summary>
		/// While set, ClampPosition returns positions unchanged, so a pull tween can start from an
		/// out-of-range position and move back to an edge.
		/// </summary>
		private    Boolean m_pulling;
		private    Boolean m_isDown;
		public RxScrollHelper( Delegate scrollUpdateCallback=null ) : base() {
			// The cap is shared, so only the first instance computes it; for example, 160 dpi
			// gives 1440 pixels per second.
			if ( _root.isNaN_fn.isNaN(s_maxVelocityPerS) ) {
				s_maxVelocityPerS = MAX_THROW_VELOCITY_IPS * Capabilities.screenDPI;
			}
			// Each slot gets its own Point because RecordMousePosition and ClearScrollingHistory
			// write x and y in place.
			for (var i = 0; i < MAX_SCROLL_EVENTS; i++) {
				this.m_positionDeltas[i] = new Point( 0, 0 );
			}
			this.SetScrollUpdateCallback( scrollUpdateCallback );
		}
		public virtual double horizontalScrollPosition
		{
			get
			{
				return this.m_hScrollPosition;
			}
			set
			{
				var oldPosition = this.m_hScrollPosition;
				
				// Clamping happens before the value is stored, so tweens driving this property
				// stay in range unless m_pulling is set; with m_maxHScroll 600, writing 700 stores
				// 600.
				value = ClampPosition( value, false );
				this.m_hScrollPosition = value;
				// The content moves only when the stored value changes. Re-assigning the current
				// value is used elsewhere to re-clamp, and it costs nothing when the value is
				// already in range.
				if ( oldPosition != this.m_hScrollPosition ) {
					this.UpdateScrollRect();
				}
			}
		}
		public virtual double verticalScrollPosition
		{
			get
			{
				return this.m_vScrollPosition;
			}
			set
			{
				var oldPosition = this.m_vScrollPosition;
				
				// Unlike the horizontal setter, this refreshes the scroll rect even when the value
				// is unchanged.
				value = ClampPosition( value, true );
				this.m_vScrollPosition = value;
				this.UpdateScrollRect();
			}
		}
		public virtual Boolean canScrollHorizontal
		{
			get
			{
				return this.m_canScrollHorizontal;
			}
			set
			{
				this.m_canScrollHorizontal = value;
			}
		}
		public virtual Boolean canScrollVertical
		{
			get
			{
				return this.m_canScrollVertical;
			}
			set
			{
				this.m_canScrollVertical = value;
			}
		}
		public virtual void SetScrollUpdateCallback( Delegate callback ) {
			this.m_scrollUpdateCallback = callback;
		}
		/// <summary>
		/// Bar visibility depends on this flag, so sizes are recomputed at once.
		/// </summary>
		public virtual void SetAutoHideScrollbar( Boolean value ) {
			this.m_autoHideScrollbar = value;
			this.UpdateScrollBarSizes();
		}
		public virtual Rectangle GetViewRect() {
			return this.m_viewRect;
		}
		/// <summary>
		/// Width and height are rounded up, so 320.4 by 200 becomes 321 by 200. Any change to the
		/// stored rectangle forces the scroll limits to be recalculated.
		/// </summary>
		public virtual void SetViewRect( double x, double y, double width, double height, Boolean recalculateScroll=false) {
			if ( this.m_viewRect == null ) {
				this.m_viewRect = new Rectangle( 0, 0, 0, 0 );
			}
			s_tmpRect.setTo( x, y, ( double )( System.Math.Ceiling( width ) ), ( double )( System.Math.Ceiling( height ) ) );
			if ( !RxUtilities.IsRectEqual( s_tmpRect, this.m_viewRect, 0 ) ) {
				this.m_viewRect.copyFrom( s_tmpRect );
				recalculateScroll = true;
			}
			// Limits are computed only once content exists; SetContent computes them itself if the
			// view rectangle is already set.
			if ( recalculateScroll && this.m_content != null ) {
				this.CalculateScrollParameters();
			}
			this.UpdateScrollBarSizes();
		}
		/// <summary>
		/// Listeners move from the old content to the new one. The optional proxy then replaces the
		/// content as the source of size and the target of positioning, touch scrolling is
		/// re-applied, and limits are recomputed.
		/// </summary>
		public virtual void SetContent( RxUI3DElement element, RxIScrollProxy scrollProxy=null ) {
			// Setting the same element again does nothing, even if a different proxy is passed.
			if ( this.m_content == element ) {
				return;
			}
			
			if ( this.m_content != null ) {
				// The stage press listener is dropped here and re-added below by
				// SetTouchScrollingEnabled when touch scrolling is on.
				RxUI3DStage.instance.removeEventListener( MouseEvent.MOUSE_DOWN, new Action<Event>( this.OnStageMouseDown ) );
				this.m_content.removeEventListener( Event.RESIZE, new Action<Event>( this.OnContentResized ) );
				this.m_content.removeEventListener( MouseEvent.MOUSE_DOWN, new Action<Event>( this.OnScrollContentMouseDown ) );
				this.m_content.removeEventListener( Event.REMOVED_FROM_STAGE, new Action<Event>( this.OnRemovedFromStage ) );
			}
			
			
			this.m_content = element;
			if ( this.m_content != null ) {
				// Lets the content itself receive MOUSE_DOWN, which OnScrollContentMouseDown
				// listens for.
				this.m_content.mouseEnabled = true;
			}
			this.m_scrollProxy = scrollProxy;
			
			if ( this.m_content != null ) {
				// The trailing arguments are no capture, priority 0 and a weak reference,
				// following the addEventListener argument order.
				this.m_content.addEventListener( Event.RESIZE, new Action<Event>( this.OnContentResized ), false, 0, true );
				this.m_content.addEventListener( Event.REMOVED_FROM_STAGE, new Action<Event>( this.OnRemovedFromStage ), false, 0, true );
				this.m_content.addEventListener( MouseEvent.MOUSE_DOWN, new Action<Event>( this.OnScrollContentMouseDown ), false, 0, true );
			}
			// Re-applies the current touch flag to the new content, but always turns pull back on,
			// since true is passed as the second argument.
			this.SetTouchScrollingEnabled( this.m_touchScrollingEnabled, true );
			if ( this.m_viewRect != null ) {
				this.CalculateScrollParameters();
			}
			this.UpdateScrollBarSizes();
		}
		public virtual void SetEventDispatcher( EventDispatcher dispatcher ) {
			this.m_eventDispatcher = dispatcher;
		}
		public virtual void SetEnabled( Boolean value ) {
			this.m_enabled = value;
		}
		/// <summary>
		/// Sizes each present bar to the view and passes it the view and content extents along its
		/// axis, preferring the proxy's size to the content's. With auto-hide on, a bar shows only
		/// when the content is larger than the view, for example a 400 view and 401 content.
		/// </summary>
		protected virtual void UpdateScrollBarSizes() {
			var contentSize = 0.0;
			
			if ( this.m_horizontalScrollBar != null ) {
				if ( this.m_scrollProxy != null ) {
					contentSize = this.m_scrollProxy.width;
				} else if ( this.m_content != null ) {
					contentSize = this.m_content.width;
				}
				
				if ( this.m_viewRect != null ) {
					this.m_horizontalScrollBar.width = this.m_viewRect.width;
				}
				// Without a view rectangle the bar is given a view size of 0.
				this.m_horizontalScrollBar.SetContentSize( ( double )( this.m_viewRect == null ? 0 :  this.m_viewRect.width ), contentSize );
				this.m_horizontalScrollBar.visible = !this.m_autoHideScrollbar || ( this.m_viewRect != null && ( double )( this.m_viewRect.width ) < contentSize );
				this.m_horizontalScrollBar.InvalidateBounds( false );
			}
			
			if ( this.m_verticalScrollBar != null ) {
				if ( this.m_scrollProxy != null ) {
					contentSize = this.m_scrollProxy.height;
				} else if ( this.m_content != null ) {
					contentSize = this.m_content.height;
				}
				
				if ( this.m_viewRect != null ) {
					this.m_verticalScrollBar.height = this.m_viewRect.height;
				}
				this.m_verticalScrollBar.SetContentSize( ( double )( this.m_viewRect == null ? 0 :  this.m_viewRect.height ), contentSize );
				this.m_verticalScrollBar.visible = !this.m_autoHideScrollbar || ( this.m_viewRect != null && ( double )( this.m_viewRect.height ) < contentSize );
				this.m_verticalScrollBar.InvalidateBounds( false );
			}
		}
		/// <summary>
		/// Pushes the current positions to the bars; UpdateScrollRect calls this after every move.
		/// </summary>
		protected virtual void UpdateScrollBarPositions() {
			if ( this.m_horizontalScrollBar != null ) {
				this.m_horizontalScrollBar.SetScrollPosition( this.horizontalScrollPosition, false, true );
			}
			if ( this.m_verticalScrollBar != null ) {
				this.m_verticalScrollBar.SetScrollPosition( this.verticalScrollPosition, false, true );
			}
		}
		/// <summary>
		/// Replaces the bar for one axis, first detaching the old bar so it no longer points at
		/// this helper or feeds it CHANGE events.
		/// </summary>
		public virtual void SetScrollBar( RxScrollBarBase scrollBar, Boolean vertical ) {
			if ( vertical ) {
				if ( this.m_verticalScrollBar != null ) {
					this.CleanUpScrollBar( this.m_verticalScrollBar );
				}
				this.m_verticalScrollBar = scrollBar;
			} else {
				if ( this.m_horizontalScrollBar != null ) {
					this.CleanUpScrollBar( this.m_horizontalScrollBar );
				}
				this.m_horizontalScrollBar = scrollBar;
			}
			if ( scrollBar != null ) {
				this.SetupScrollBar( scrollBar );
			}
			this.UpdateScrollBarSizes();
			this.UpdateScrollBarPositions();
		}
		/// <summary>
		/// Links the bar both ways: the bar gets this helper, and its CHANGE events drive the
		/// scroll position.
		/// </summary>
		public virtual void SetupScrollBar( RxScrollBarBase scrollBar ) {
			scrollBar.SetScrollHelper( this );
			scrollBar.addEventListener( Event.CHANGE, new Action<Event>( this.OnScrollBarPositionChanged ), false, 0, true );
		}
		public virtual void CleanUpScrollBar( RxScrollBarBase scrollBar ) {
			scrollBar.SetScrollHelper( null );
			scrollBar.removeEventListener( Event.CHANGE, new Action<Event>( this.OnScrollBarPositionChanged ) );
		}
		/// <summary>
		/// A bar drag sets the position at once, with no animation; the event target is matched
		/// against each bar to pick the axis.
		/// </summary>
		private void OnScrollBarPositionChanged( Event @event ) {
			if ( this.m_horizontalScrollBar != null && @event.target == this.m_horizontalScrollBar ) {
				this.SetHorizontalScrollPosition( this.m_horizontalScrollBar.GetScrollPosition(), 0 );
			} else if ( this.m_verticalScrollBar != null && @event.target == this.m_verticalScrollBar ) {
				this.SetVerticalScrollPosition( this.m_verticalScrollBar.GetScrollPosition(), 0 );
			}
		}
		public virtual void SetCanScrollPastMaxPosition( Boolean value ) {
			this.m_canScrollPastMaxPosition = value;
		}
		/// <summary>
		/// Scrolls one axis only: horizontal when allowed, otherwise vertical, and nothing when
		/// neither is allowed.
		/// </summary>
		public virtual void ScrollTo( double value, double animationDuration ) {
			if ( this.m_canScrollHorizontal ) {
				this.SetHorizontalScrollPosition( value, animationDuration );
			} else if ( this.m_canScrollVertical ) {
				this.SetVerticalScrollPosition( value, animationDuration );
			}
		}
		/// <summary>
		/// The target is clamped first, so the tween ends inside the range. A positive duration
		/// tweens the property, whose setter re-clamps each step, and completion runs
		/// OnScrollAnimationComplete. A NaN or non-positive duration sets the position at once and
		/// sends no end event.
		/// </summary>
		public virtual void SetHorizontalScrollPosition( double value, double animationDuration ) {
			value = ClampPosition( value, false );
			if ( !_root.isNaN_fn.isNaN( animationDuration ) && ( double )( animationDuration ) > 0 ) {
				this.m_currentTween = Tween.@to( this, animationDuration, _root.Object_fn.Object( new string[] { "horizontalScrollPosition", "onComplete" }, new object[] { value, new Action( this.OnScrollAnimationComplete ) } ) );
			} else {
				this.horizontalScrollPosition = value;
			}
		}
		/// <summary>
		/// Vertical counterpart of SetHorizontalScrollPosition, with the same clamping and tween
		/// rules.
		/// </summary>
		public virtual void SetVerticalScrollPosition( double value, double animationDuration ) {
			value = ClampPosition( value, true );
			if ( !_root.isNaN_fn.isNaN( animationDuration ) && ( double )( animationDuration ) > 0 ) {
				this.m_currentTween = Tween.@to( this, animationDuration, _root.Object_fn.Object( new string[] { "verticalScrollPosition", "onComplete" }, new object[] { value, new Action( this.OnScrollAnimationComplete ) } ) );
			} else {
				this.verticalScrollPosition = value;
			}
		}
		/// <summary>
		/// Jumps without animation to the maximums from the last CalculateScrollParameters.
		/// </summary>
		public virtual void ScrollToEnd( Boolean horizontal, Boolean vertical ) {
			if ( horizontal ) {
				this.horizontalScrollPosition = this.m_maxHScroll;
			}
			if ( vertical ) {
				this.verticalScrollPosition = this.m_maxVScroll;
			}
		}
		/// <summary>
		/// Puts the point at the view's centre, subject to clamping; a view width of 400 and x of
		/// 500 give horizontal position 300. The view rectangle must be set.
		/// </summary>
		public virtual void CenterOnPoint( double x, double y ) {
			this.horizontalScrollPosition = ( double )( x - this.m_viewRect.width * 0.5 );
			this.verticalScrollPosition = ( double )( y - this.m_viewRect.height * 0.5 );
		}
		/// <summary>
		/// Runs each frame while the helper is queued. A throw or bounce takes priority; otherwise,
		/// with touch scrolling on, the pointer either drives a drag already under way or is tested
		/// against the start threshold.
		/// </summary>
		public virtual void Update( double delta ) {
			if ( this.m_throwing ) {
				this.DoThrow( delta );
			} else if ( this.m_touchScrollingEnabled ) {
				if ( this.m_scrolling ) {
					this.DoDrag( delta );
				} else {
					this.CheckScrollDragThreshold();
				}
			}
		}
		/// <summary>
		/// Turns a press into a drag once the pointer moves more than 15 pixels from the press
		/// point on an allowed axis, using the larger axis distance; a 20-pixel vertical move
		/// starts scrolling. If a drag-and-drop is under way or another helper is scrolling, this
		/// helper gives up the gesture instead.
		/// </summary>
		private void CheckScrollDragThreshold() {
			var delta = 0.0;
			var point = RxUIUtils.GetStageMousePosition();
			if ( !Rx3DDragManager.IsDragging( null ) && s_activeScrollHelper == null ) {
				if ( this.canScrollVertical ) {
					delta = System.Math.Abs( this.m_lastMouse.y - point.y );
				}
				if ( this.canScrollHorizontal ) {
					delta = System.Math.Max( delta, System.Math.Abs( this.m_lastMouse.x - point.x ) );
				}
				
				if ( delta > 15 ) {//15 virtual pixels
					this.StartTouchScrolling();
				}
			} else {
				this.EndTouchScrolling();
			}
		}
		/// <summary>
		/// True while a pointer is down, a tween is running, or either bar reports that it is
		/// scrolling.
		/// </summary>
		public virtual Boolean IsScrolling() {
			return this.m_isDown || this.m_currentTween != null || this.m_verticalScrollBar != null && this.m_verticalScrollBar.IsScrolling() || this.m_horizontalScrollBar != null && this.m_horizontalScrollBar.IsScrolling();
		}
		/// <summary>
		/// Ends both scroll tweens and pull tweens; clearing m_pulling restores normal clamping.
		/// </summary>
		private void OnScrollAnimationComplete() {
			this.m_currentTween = null;
			this.m_pulling = false;
			this.DispatchScrollEndEvent();
		}
		/// <summary>
		/// Recalculates limits when the content, or any element that does not contain it, resizes;
		/// resize events from an ancestor of the content are ignored.
		/// </summary>
		protected virtual void OnContentResized( Event e ) {
			var evt = ( e as RxUIEvent );
			if ( evt.target == null ) {
				return;
			}
			var resizedElement = ( evt.target as RxUI3DElement );
			
			if ( resizedElement == null || ( resizedElement != this.m_content && resizedElement.contains( this.m_content ) ) ) {
				return;
			}
			this.CalculateScrollParameters();
		}
		/// <summary>
		/// Arms a possible touch scroll when the press lands on the content or anything inside it.
		/// Order matters: EndThrow leaves the update queue and clears m_isDown and the drag
		/// listener, so the listener, m_isDown and the queue entry are all set again after it.
		/// </summary>
		protected virtual void OnStageMouseDown( Event e ) {
			var evt = ( e as RxMouseEvent );
			if ( evt == null || evt.relatedObject == null ) {
				return;
			}
			
			var elem = ( evt.relatedObject as RxUI3DElement );
			if ( elem == null || ( elem != this.m_content && !this.m_content.contains( elem ) ) ) {
				return;
			}
			
			if ( this.m_lastMouse == null ) {
				this.m_lastMouse = new Point( 0, 0 );
			}
			this.m_lastMouse.x = RxUI3DStage.instance.mouseX;
			this.m_lastMouse.y = RxUI3DStage.instance.mouseY;
			this.m_pulling = false;
			// Stopping tweens and any throw lets a press catch moving content where it is.
			Tween.killTweensOf( this, false );
			this.EndThrow();
			// A zero sample starts the history; StartTouchScrolling clears it again once dragging
			// begins.
			this.RecordMousePosition( 0, 0, 0 );
			this.AddScrollMouseListeners();
			this.m_isDown = true;
			RxUI.AddElementToUpdateQueue( this );
			RxUI3DStage.instance.addEventListener( MouseEvent.MOUSE_UP, new Action<Event>( this.OnStageMouseUp ), false, 0, true );
		}
		/// <summary>
		/// Stops any throw or bounce and the touch gesture, and leaves the update queue.
		/// </summary>
		private void EndThrow() {
			this.m_throwing = false;
			this.m_bouncing = false;
			RxUI.RemoveElementFromUpdateQueue( this );
			this.EndTouchScrolling();
		}
		/// <summary>
		/// On release, clears the press state and ends a drag one of three ways. An overshoot is
		/// tweened back to the nearest edge, enough recent speed starts a throw, and otherwise a
		/// scroll-end event fires. A started throw returns early, so m_isDown, the active slot and
		/// the queue entry (re-added by CreateThrowEffect) remain until DoThrow ends it.
		/// </summary>
		protected virtual void OnStageMouseUp( Event e ) {
			var evt = ( e as RxMouseEvent );
			// A null m_lastMouse means no pointer is down, which lets CalculateScrollParameters
			// re-clamp again.
			this.m_lastMouse = null;
			RxUI.RemoveElementFromUpdateQueue( this );
			RxUI3DStage.instance.removeEventListener( MouseEvent.MOUSE_UP, new Action<Event>( this.OnStageMouseUp ) );
			if ( this.m_scrolling ) {
				if ( !this.IsXInBounds() || !this.IsYInBounds() ) {
					this.CreatePullEffect();
				} else {
					// The drag-begin listener is removed here too, so a drag-and-drop during the
					// throw does not reach OnDragBeginEvent.
					if ( this.CreateThrowEffect() ) {
						this.RemoveScrollMouseListeners();
						return;
					}
					this.DispatchScrollEndEvent();
				}
			}
			this.HandleTouchUp();
		}
		/// <summary>
		/// Starts tracking a possible tap. DispatchScrollStartEvent removes this listener, so a
		/// press that becomes a scroll never yields scrollerClick.
		/// </summary>
		protected virtual void OnScrollContentMouseDown( Event @event ) {
			RxUI3DStage.instance.addEventListener( MouseEvent.CLICK, new Action<Event>( this.OnStageClickedAfterScrollDown ), false, 0, true );
		}
		/// <summary>
		/// One-shot handler: it removes itself, then forwards the click as scrollerClick if its
		/// duration is under 350 and something listens for it.
		/// </summary>
		protected virtual void OnStageClickedAfterScrollDown( Event e ) {
			var evt = ( e as RxMouseEvent );
			RxUI3DStage.instance.removeEventListener( MouseEvent.CLICK, new Action<Event>( this.OnStageClickedAfterScrollDown ) );
			if ( evt != null && evt.duration < 350 && this.m_eventDispatcher != null && this.m_eventDispatcher.hasEventListener( "scrollerClick" ) ) {
				this.m_eventDispatcher.dispatchEvent( new RxMouseEvent( "scrollerClick", evt.relatedObject, evt.duration ) );
			}
		}
		/// <summary>
		/// Setting m_pulling before tweening lets ClampPosition pass out-of-range values, so the
		/// tween starts from the overshoot. Only out-of-range axes tween, over 0.2 s, and the
		/// tween's completion clears the flag and sends scroll-end.
		/// </summary>
		private void CreatePullEffect() {
			Tween.killTweensOf( this, false );
			this.m_pulling = true;
			if ( !this.IsXInBounds() ) {
				this.SetHorizontalScrollPosition( this.GetHorizontalBounceDestination(), PULL_ANIMATION_DURATION );
			}
			if ( !this.IsYInBounds() ) {
				this.SetVerticalScrollPosition( this.GetVerticalBounceDestination(), PULL_ANIMATION_DURATION );
			}
		}
		/// <summary>
		/// Nearest edge: 0 for a position below zero, otherwise the maximum; the result only
		/// matters when the position is out of range.
		/// </summary>
		private double GetHorizontalBounceDestination() {
			return ( double )( this.m_hScrollPosition < 0 ? 0 : this.m_maxHScroll );
		}
		private double GetVerticalBounceDestination() {
			return ( double )( this.m_vScrollPosition < 0 ? 0 : this.m_maxVScroll );
		}
		/// <summary>
		/// In range means 0 to m_maxHScroll, inclusive.
		/// </summary>
		private Boolean IsXInBounds() {
			return this.horizontalScrollPosition >= 0 && this.horizontalScrollPosition <= this.m_maxHScroll;
		}
		private Boolean IsYInBounds() {
			return this.verticalScrollPosition >= 0 && this.verticalScrollPosition <= this.m_maxVScroll;
		}
		/// <summary>
		/// Starts a throw from the drag history and reports whether one started. The deceleration
		/// is -velocity / 0.8, so 1000 px/s gives -1250 px/s² and a glide of 1000 × 0.8 / 2 = 400
		/// px. Speeds of 0.001 or less on both axes start nothing.
		/// </summary>
		private Boolean CreateThrowEffect() {
			this.m_throwing = false;
			this.m_throwVelocity = this.CalculateInitialThrowVelocity();
			this.m_throwDecel.x = ( double )( -this.m_throwVelocity.x / THROW_ANIMATION_DURATION );
			this.m_throwDecel.y = ( double )( -this.m_throwVelocity.y / THROW_ANIMATION_DURATION );
			this.m_throwDuration = 0;
			if ( System.Math.Abs( this.m_throwVelocity.x ) > ( double )( 0.0010 ) || System.Math.Abs( this.m_throwVelocity.y ) > ( double )( 0.0010 ) ) {
				this.m_throwing = true;
				RxUI.AddElementToUpdateQueue( this );
			}
			return this.m_throwing;
		}
		private void CreateBounceEffect() {
			// Worked case: position -50, destination 0 and no leftover velocity give acceleration
			// -50 / 0.08 = -625. DoThrow then moves the content by +50 over 0.4 s and lands it on
			// 0; the bounce reuses the throw fields, so DoThrow runs it on the same path.
			this.m_bouncing = true;
			this.m_throwDuration = 0;
			// Chooses an acceleration so that, after BOUNCE_ANIMATION_DURATION, position follows p
			// - v·0.4 - ½·a·t² and lands near the bounce destination. This uses s = ½at² with t
			// = 0.4 s, so the divisor is 0.08.
			this.m_throwDecel.x = ( double )( ( this.m_hScrollPosition - this.m_bounceDestination.x - this.m_throwVelocity.x * PULL_COEFFICIENT ) / ( 0.5 * BOUNCE_ANIMATION_DURATION * BOUNCE_ANIMATION_DURATION ) );
			this.m_throwDecel.y = ( double )( ( this.m_vScrollPosition - this.m_bounceDestination.y - this.m_throwVelocity.y * PULL_COEFFICIENT ) / ( 0.5 * BOUNCE_ANIMATION_DURATION * BOUNCE_ANIMATION_DURATION ) );
		}
		/// <summary>
		/// Averages the drag samples from the last PAST_DELTA_TIME seconds into a velocity, clamped
		/// to ±s_maxVelocityPerS; fewer than two samples give zero.
		/// </summary>
		private Point CalculateInitialThrowVelocity() {
			if ( this.m_numScrollEvents < 2 ) {
				return new Point( 0, 0 );
			}
			
			//Calculate the number of dragging events before the last one. Limit this to only the interal size of MAX_SCROLL_EVENTS
			var oldestIndex = ( this.m_numScrollEvents >= MAX_SCROLL_EVENTS ? this.m_numScrollEvents % MAX_SCROLL_EVENTS : 0 );
			
			// Walks backwards from the newest slot and stops at oldestIndex without summing it.
			// With 3 samples, slots 2 and 1 are summed; with 7, slots 1, 0, 4 and 3 are summed and
			// slot 2 is skipped.
			var curIndex = ( this.m_numScrollEvents - 1 ) % MAX_SCROLL_EVENTS;
			var dragIndex = curIndex;
			var totalDeltaTime = ( double )( 0 );
			var totalDistance = new Point( 0, 0 );
			int prevIndex;
			
			//Total until we cover PAST_DELTA_TIME in the past or until we've searched through all recorded scroll events
			for ( var dt = PAST_DELTA_TIME; dt > 0 && dragIndex != oldestIndex; dragIndex = prevIndex ) {//The top of the array is the most recent mouse event. Move backwards to go back in time
				prevIndex = dragIndex - 1;
				if ( prevIndex < 0 ) {
					prevIndex += MAX_SCROLL_EVENTS;
				}
				var deltaX = ( double )( this.m_positionDeltas[dragIndex].x );
				var deltaY = ( double )( this.m_positionDeltas[dragIndex].y );
				var deltaTime = ( double )( this.m_timeDeltas[dragIndex] );
				
				//The current delta is too old, scale it down boo!
				if ( deltaTime > ( double )( dt ) ) {
					// A sample crossing the window edge counts only the share inside it; with 0.02
					// s left and a 0.04 s sample, half its distance and 0.02 s are added.
					var pdt = ( double )( dt / deltaTime );
					deltaX = ( double )( deltaX * pdt );
					deltaY = ( double )( deltaY * pdt );
					deltaTime = ( double )( dt );
				}
				
				//Record stuff
				dt -= ( double )( deltaTime );
				// The totals feed the average below: 30 pixels over 0.1 s gives 300 per second,
				// and then the cap applies on each axis.
				totalDeltaTime = ( double )( totalDeltaTime + deltaTime );
				totalDistance.x += deltaX;
				totalDistance.y += deltaY;
			}
			
			//Here's your initial velocity!
			totalDistance.x = ( double )( System.Math.Min( s_maxVelocityPerS, System.Math.Max( -s_maxVelocityPerS, totalDistance.x / totalDeltaTime ) ) );
			totalDistance.y = ( double )( System.Math.Min( s_maxVelocityPerS, System.Math.Max( -s_maxVelocityPerS, totalDistance.y / totalDeltaTime ) ) );
			
			return totalDistance;
		}
		/// <summary>
		/// Ends the press and the gesture; called on a plain release and when a throw or bounce
		/// finishes.
		/// </summary>
		private void HandleTouchUp() {
			this.m_isDown = false;
			this.EndTouchScrolling();
			Rx3DDragManager.removeEventListener( "dragBegin", new Action<RxDragEvent>( this.OnDragBeginEvent ) );
		}
		/// <summary>
		/// Follows the pointer for one frame and records how far the content actually moved, so
		/// motion blocked by clamping adds nothing to the throw speed.
		/// </summary>
		private void DoDrag( double deltaTime ) {
			var deltaX = 0.0;
			var deltaY = 0.0;
			var oldPosition = 0.0;
			
			if ( this.canScrollHorizontal ) {
				var mouseX = ( double )( RxUI3DStage.instance.mouseX );
				oldPosition = ( double )( this.horizontalScrollPosition );
				if ( this.m_pullEnabled ) {
					// With pull enabled the raw field is written, bypassing ClampPosition, and
					// ClampPullPosition then limits the overshoot.
					this.m_hScrollPosition -= mouseX - this.m_lastMouse.x;
					this.m_hScrollPosition = this.ClampPullPosition( false );
					this.UpdateScrollRect();
				} else {
					this.horizontalScrollPosition -= mouseX - this.m_lastMouse.x;
				}
				deltaX = ( double )( oldPosition - this.horizontalScrollPosition );
				
				this.m_lastMouse.x = mouseX;
			}
			
			if ( this.canScrollVertical ) {
				var mouseY = ( double )( RxUI3DStage.instance.mouseY );
				oldPosition = ( double )( this.verticalScrollPosition );
				
				//Dragging the canvas past an edge? add a SEALING EFFECT!!!
				if ( this.m_pullEnabled ) {
					// Past the top or bottom edge, vertical drags move the content at a quarter of
					// the pointer's speed, so a 40-pixel drag moves it 10; horizontal pulls get no
					// such damping.
					this.m_vScrollPosition -= !this.IsYInBounds() ? ( double )( mouseY - this.m_lastMouse.y ) / 4 : mouseY - this.m_lastMouse.y;
					this.m_vScrollPosition = this.ClampPullPosition( true );
					this.UpdateScrollRect();
				} else {
					this.verticalScrollPosition -= mouseY - this.m_lastMouse.y;
				}
				deltaY = ( double )( oldPosition - this.verticalScrollPosition );
				this.m_lastMouse.y = mouseY;
			}
			// The frame's Update delta is stored as this sample's time.
			this.RecordMousePosition( deltaTime, deltaX, deltaY );
		}
		/// <summary>
		/// Limits an overshoot to 30% of the proxy's viewport size past either edge, truncated to
		/// whole pixels. With a 500 viewport and a maximum of 1000, 1200 becomes 1150 and -200
		/// becomes -150. Without a proxy the allowance is 0, so positions stop at the edges.
		/// </summary>
		private double ClampPullPosition( Boolean isVerticalScroll ) {
			var pos = ( int )( !isVerticalScroll ? this.m_hScrollPosition : this.m_vScrollPosition );
			var min = ( int )( 0 );
			var max = ( int )( !isVerticalScroll ? this.m_maxHScroll : this.m_maxVScroll );
			
			//The normal viewport (forget pulling)
			var viewportDim = ( int )( this.m_scrollProxy == null ? 0 : this.m_scrollProxy.GetViewportSize() );
			
			//This is the viewport we're going to allow pulling inside of
			viewportDim = ( int )( viewportDim * VIEWPORT_MULTIPLIER );
			
			if ( pos < min ) {
				pos = ( int )( System.Math.Max( pos, min - viewportDim ) );
			} else if ( pos > max ) {
				pos = ( int )( System.Math.Min( pos, max + viewportDim ) );
			}
			
			return ( double )( pos );
		}
		/// <summary>
		/// Advances a throw or bounce by one frame under constant acceleration. The frame's
		/// displacement, v·dt + ½·a·dt², is subtracted from the raw positions, so the content can
		/// travel past the edges until a bounce or the final clamp.
		/// </summary>
		private void DoThrow( double delta ) {
			var velocity = new Point( 0, 0 );
			this.m_throwDuration += delta;
			velocity.x = ( double )( ( this.m_throwVelocity.x * delta + 0.5000 * this.m_throwDecel.x * delta * delta ) );
			velocity.y = ( double )( ( this.m_throwVelocity.y * delta + 0.5000 * this.m_throwDecel.y * delta * delta ) );
			this.m_hScrollPosition -= velocity.x;
			this.m_vScrollPosition -= velocity.y;
			
			//If we're finished rebounding, we're done
			if ( this.m_bouncing && ( this.m_throwDuration >= BOUNCE_ANIMATION_DURATION || this.IsXInBounds() && this.IsYInBounds() ) ) {
				// A bounce ends after its duration or once both axes are back in range, and snaps
				// exactly to the destination; ending it also clears the press state.
				this.m_throwDuration = BOUNCE_ANIMATION_DURATION;
				this.EndThrow();
				this.HandleTouchUp();
				this.m_hScrollPosition = this.m_bounceDestination.x;
				this.m_vScrollPosition = this.m_bounceDestination.y;
				this.UpdateScrollRect();
				return;
			}
			
			//If we're not progressing (i.e we're hitting rock bottom), stop!
			if ( !this.m_bouncing && this.m_throwDuration >= THROW_ANIMATION_DURATION ) {
				// When the throw time runs out, re-assigning each property clamps any overshoot
				// back into range.
				this.horizontalScrollPosition = this.horizontalScrollPosition;
				this.verticalScrollPosition = this.verticalScrollPosition;
				this.EndThrow();
				this.HandleTouchUp();
				return;
			}
			
			//Bounce off the corners if possible
			if ( !this.m_bouncing ) {
				//If we throw the canvas to the top or bottom, with a certain amount of x-direction velocity, bounce out the edge
				if ( !this.IsXInBounds() ) {
					// The throw has left the horizontal range. If vertical speed is still above
					// MIN_VELOCITY, x is clamped and stopped so the content slides along the edge;
					// otherwise y is frozen in range and a bounce back to the nearest horizontal
					// edge begins.
					if ( System.Math.Abs( this.m_throwVelocity.y ) <= ( double )( MIN_VELOCITY ) ) {
						this.m_throwVelocity.y = ( double )( 0 );
					}//Kill y-drifting from really small movements
					if ( this.m_throwVelocity.y != 0 ) {
						this.horizontalScrollPosition = this.horizontalScrollPosition;
						this.m_throwVelocity.x = ( double )( 0 );
						this.m_throwDecel.x = ( double )( 0 );
					} else {
						this.verticalScrollPosition = this.verticalScrollPosition;
						this.m_bounceDestination = new Point( this.GetHorizontalBounceDestination(), this.verticalScrollPosition );
						this.CreateBounceEffect();
					}
				}
				//If we throw the canvas to the sides, with a certain amount of y-direction velocity, bounce out the edge
				if ( !this.IsYInBounds() ) {
					// The same decision with the axes swapped, for when the vertical range is
					// left.
					if ( System.Math.Abs( this.m_throwVelocity.x ) <= ( double )( MIN_VELOCITY ) ) {
						this.m_throwVelocity.x = ( double )( 0 );
					}//Kill x-drifting from really small movements
					if ( this.m_throwVelocity.x != 0 ) {
						this.verticalScrollPosition = this.verticalScrollPosition;
						this.m_throwVelocity.y = ( double )( 0 );
						this.m_throwDecel.y = ( double )( 0 );
					} else {
						this.horizontalScrollPosition = this.horizontalScrollPosition;
						this.m_bounceDestination = new Point( this.horizontalScrollPosition, this.GetVerticalBounceDestination() );
						this.CreateBounceEffect();
					}
				}
			}
			
			//Move and reduce the velocity
			this.UpdateScrollRect();
			// Velocity changes after the move, so each frame's displacement uses the velocity from
			// the start of that frame.
			this.m_throwVelocity.x += ( double )( this.m_throwDecel.x * delta );
			this.m_throwVelocity.y += ( double )( this.m_throwDecel.y * delta );
		}
		/// <summary>
		/// Recomputes content size and scroll limits; the helper must be enabled and have both a
		/// view rectangle and content, or nothing changes. The proxy may supply the limits;
		/// otherwise each is content size minus view size, floored at 0, so content of 1000.3
		/// rounds up to 1001 and, with a 400 view, gives 601.
		/// </summary>
		public virtual void CalculateScrollParameters( Boolean forceScrollRectReCalc=false) {
			if ( this.m_enabled && this.m_viewRect != null && this.m_content != null ) {
				var oldContentWidth = ( double )( this.m_contentWidth );
				var oldContentHeight = ( double )( this.m_contentHeight );
				// NaN marks a limit the proxy did not supply, so the fallback below fills it in.
				this.m_maxHScroll = double.NaN;
				this.m_maxVScroll = double.NaN;
				
				if ( this.m_scrollProxy != null ) {
					this.m_contentWidth = ( double )( this.m_scrollProxy.width );
					this.m_contentHeight = ( double )( this.m_scrollProxy.height );
					this.m_maxHScroll = ( double )( this.m_scrollProxy.maxHorizontalScroll );
					this.m_maxVScroll = ( double )( this.m_scrollProxy.maxVerticalScroll );
				} else {
					this.m_contentWidth = ( double )( this.m_content.width );
					this.m_contentHeight = ( double )( this.m_content.height );
				}
				
				//Must always be a whole number so its easier to detect pixel-perfect scrolling
				this.m_contentWidth = ( double )( System.Math.Ceiling( this.m_contentWidth ) );
				this.m_contentHeight = ( double )( System.Math.Ceiling( this.m_contentHeight ) );
				
				if ( _root.isNaN_fn.isNaN( this.m_maxHScroll ) ) {
					this.m_maxHScroll = ( double )( RxMath.MaxNumber( 0, ( double )( this.m_contentWidth - this.m_viewRect.width ) ) );
				}
				if ( _root.isNaN_fn.isNaN( this.m_maxVScroll ) ) {
					this.m_maxVScroll = ( double )( RxMath.MaxNumber( 0, ( double )( this.m_contentHeight - this.m_viewRect.height ) ) );
				}
				
				// Positions are re-clamped to the new limits only when no throw is running and no
				// pointer is down, so a resize does not yank the content out from under a gesture.
				if ( !this.m_throwing && this.m_lastMouse == null ) {
					this.horizontalScrollPosition = this.horizontalScrollPosition;
					this.verticalScrollPosition = this.verticalScrollPosition;
				}
				this.UpdateScrollBarSizes();
			}
		}
		/// <summary>
		/// Moves the proxy if set, otherwise the content, opposite to the scroll positions and
		/// truncated to whole pixels; offset 0 and position 120.6 give x -120. It then runs the
		/// update callback and syncs the bars.
		/// </summary>
		private void UpdateScrollRect() {
			if ( this.m_content != null ) {
				var x = ( int )( this.m_initialX - this.horizontalScrollPosition );
				var y = ( int )( this.m_initialY - this.verticalScrollPosition );
				
				if ( this.m_scrollProxy != null ) {
					this.m_scrollProxy.x = x;
					this.m_scrollProxy.y = y;
				} else {
					this.m_content.x = x;
					this.m_content.y = y;
				}
				if ( this.m_scrollUpdateCallback != null ) {
					this.m_scrollUpdateCallback.DynamicInvoke();
				}
				this.UpdateScrollBarPositions();
			}
		}
		/// <summary>
		/// Stores both flags. The stage press listener is added only when enabling with content
		/// present, and removed in every other case.
		/// </summary>
		public virtual void SetTouchScrollingEnabled( Boolean value, Boolean pullEnabled = true ) {
			this.m_touchScrollingEnabled = value;
			this.m_pullEnabled = pullEnabled;
			if ( value && this.m_content != null ) {
				this.m_content.mouseEnabled = true;// if we're on a mobile device we need to make sure we can stop scrolling
				RxUI3DStage.instance.addEventListener( MouseEvent.MOUSE_DOWN, new Action<Event>( this.OnStageMouseDown ), false, 0, true );
			} else {
				RxUI3DStage.instance.removeEventListener( MouseEvent.MOUSE_DOWN, new Action<Event>( this.OnStageMouseDown ) );
			}
		}
		public virtual void StopScrolling() {
			EndThrow();//This stops and resets all variables and ui
		}
		/// <summary>
		/// Claims the static active slot, or bails out if another helper holds it. Child pointer
		/// events are off during the drag, and m_lastMouse is reset so the first drag frame does
		/// not jump by the threshold distance.
		/// </summary>
		private void StartTouchScrolling() {
			if ( s_activeScrollHelper != null && s_activeScrollHelper != this ) {
				return;
			}
			s_activeScrollHelper = this;
			this.m_scrolling = true;
			this.m_content.mouseChildren = false;
			this.m_lastMouse.x = RxUI3DStage.instance.mouseX;
			this.m_lastMouse.y = RxUI3DStage.instance.mouseY;
			this.ClearScrollingHistory();
			this.DispatchScrollStartEvent();
		}
		/// <summary>
		/// Releases the active slot only if this helper holds it, clears the gesture flags and the
		/// drag listener, and turns child pointer events back on; content must be set.
		/// </summary>
		private void EndTouchScrolling() {
			if ( s_activeScrollHelper == this ) {
				s_activeScrollHelper = null;
			}
			this.m_isDown = false;
			this.m_scrolling = false;
			this.RemoveScrollMouseListeners();
			this.m_content.mouseChildren = true;
		}
		/// <summary>
		/// Writes the slot after the newest and advances the count; once five samples exist, each
		/// write overwrites the oldest.
		/// </summary>
		private void RecordMousePosition( double deltaTime, double deltaPosX, double deltaPosY ) {
			var pos = ( int )( this.m_numScrollEvents % MAX_SCROLL_EVENTS );
			this.m_positionDeltas[pos].x = ( double )( deltaPosX );
			this.m_positionDeltas[pos].y = ( double )( deltaPosY );
			this.m_timeDeltas[pos] = ( double )( deltaTime );
			this.m_numScrollEvents++;
		}
		/// <summary>
		/// NaN marks unused slots. The count reset alone already keeps them from being read, since
		/// only slots below the count are walked.
		/// </summary>
		private void ClearScrollingHistory() {
			this.m_numScrollEvents = 0;
			for ( var i = 0; i < MAX_SCROLL_EVENTS; i++ ) {
				if ( this.m_positionDeltas != null ) {
					this.m_positionDeltas[i].x = double.NaN;
					this.m_positionDeltas[i].y = double.NaN;
				}
				this.m_timeDeltas[i] = double.NaN;
			}
		}
		/// <summary>
		/// Cancels the pending tap tracking so a press that became a scroll is not reported as
		/// scrollerClick, and notifies the stage before any listeners.
		/// </summary>
		private void DispatchScrollStartEvent() {
			RxUI3DStage.instance.removeEventListener( MouseEvent.CLICK, new Action<Event>( this.OnStageClickedAfterScrollDown ) );
			RxUI3DStage.instance.OnScrollStart();
			if ( this.m_eventDispatcher != null && this.m_eventDispatcher.hasEventListener( "RxScrollStart" ) ) {
				this.m_eventDispatcher.dispatchEvent( new RxUIEvent( "RxScrollStart", false, false, null ) );
			}
		}
		private void DispatchScrollEndEvent() {
			if ( this.m_eventDispatcher != null && this.m_eventDispatcher.hasEventListener( "RxScrollEnd" ) ) {
				this.m_eventDispatcher.dispatchEvent( new RxUIEvent( "RxScrollEnd", false, false, null ) );
			}
		}
		/// <summary>
		/// A drag-and-drop that starts during the press cancels the touch scroll through
		/// OnDragBeginEvent.
		/// </summary>
		private void AddScrollMouseListeners() {
			Rx3DDragManager.addEventListener( "dragBegin", new Action<RxDragEvent>( this.OnDragBeginEvent ) );
		}
		private void RemoveScrollMouseListeners() {
			Rx3DDragManager.removeEventListener( "dragBegin", new Action<RxDragEvent>( this.OnDragBeginEvent ) );
		}
		private void OnDragBeginEvent( RxDragEvent @event ) {
			this.EndTouchScrolling();
		}
		/// <summary>
		/// Leaving the stage drops any gesture and any pending tap tracking.
		/// </summary>
		protected virtual void OnRemovedFromStage( Event @event ) {
			this.EndTouchScrolling();
			RxUI3DStage.instance.removeEventListener( MouseEvent.CLICK, new Action<Event>( this.OnStageClickedAfterScrollDown ) );
		}
		/// <summary>
		/// Keeps a position between 0 and the axis maximum, which is truncated to an int first, so
		/// a maximum of 600.8 caps at 600. Positions pass through unchanged while pulling, and the
		/// upper cap is skipped when scrolling past the maximum is allowed.
		/// </summary>
		private double ClampPosition( double position, Boolean isVerticalScroll ) {
			if ( this.m_pulling ) {
				return position;
			}
			var min = ( int )( 0 );
			var max = ( int )( !isVerticalScroll ? this.m_maxHScroll : this.m_maxVScroll );
			if ( !this.m_canScrollPastMaxPosition && position > ( double )( max ) ) {
				position = ( double )( max );
			} else if ( position < min ) {
				position = min;
			}
			return position;
		}
		/// <summary>
		/// Scrolls vertically by five units per wheel step, without animation, and only when the
		/// pointer is over the content. A positive delta moves toward the top, so a delta of 3
		/// lowers the position by 15; limits are refreshed first.
		/// </summary>
		public virtual void OnMouseWheel( double delta ) {
			var mouseX = RxMouse.x;
			var mouseY = RxMouse.y;
			
			if ( this.m_content.IsPointInBounds( mouseX, mouseY ) ) {
				this.CalculateScrollParameters(true);
				this.SetVerticalScrollPosition( this.ClampPosition( verticalScrollPosition - delta * 5, true ), 0);
			}
		}
		/// <summary>
		/// Tests the vertical axis only: the content height from the last CalculateScrollParameters
		/// against the proxy's viewport size, or against the view height when there is no proxy.
		/// </summary>
		public virtual Boolean CanScroll() {
			if ( this.m_scrollProxy != null ) {
				return ( double )( this.m_contentHeight ) > ( double )( this.m_scrollProxy.GetViewportSize() );
			}
			return this.m_viewRect != null && ( double )( this.m_contentHeight ) > ( double )( this.m_viewRect.height );
		}
	}
}
