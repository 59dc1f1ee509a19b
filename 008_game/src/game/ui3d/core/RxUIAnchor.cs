/*
 * Positions one or more target UI elements on screen next to an anchor: the mouse, an actor's 2D
 * bounds, a projected world point, another UI element or a stage alignment. The Anchor* methods
 * record the anchor kind in m_anchorType, and they either join RxUI's update queue or listen to
 * element events. Update then dispatches to the matching Position* method. Actor and UI-element
 * anchoring share PositionNextToBounds, which takes a callback that computes a global point for a
 * placement and clamps that point to the stage borders. With auto-flip on, it calls the caller
 * again with the next placement from m_placementOverrideOrder when the result lands offscreen.
 * Targets are laid out in a row, using their total width and their maximum height.
 */
using flash.geom;
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using flash.display;
using flash.events;
using System.Runtime.CompilerServices;
using away3d;
using engine.graphics.camera;
using engine.math;
using game.actor;
using game.ui.core;
namespace game.ui3d.core{
	/// <summary>
	/// Implements RxIUpdatableElement so that RxUI's update queue can hold it through
	/// AddElementToUpdateQueue.
	/// </summary>
	public class RxUIAnchor : _root.Object, RxIUpdatableElement {
		
		/// <summary>
		/// Anchor kinds that are compared against m_anchorType, where -1 means no anchor is active.
		/// </summary>
		const uint ANCHOR_MOUSE = 0;
		const uint ANCHOR_ACTOR = 1;
		const uint ANCHOR_WORLD_POS = 2;
		const uint ANCHOR_UI_ELEMENT = 3;
		const uint ANCHOR_ALIGNMENT = 4;
		
		/// <summary>
		/// Laid out in a single row by SetTargetElementPosition, in list order except under "left"
		/// placement, where the order is reversed.
		/// </summary>
		protected Vector<RxUI3DElement> m_targetElements;
		/// <summary>
		/// One of "top", "bottom", "left" or "right". SetPlacement turns null into "top".
		/// </summary>
		protected string m_placement;
		
		/// <summary>
		/// Added to every computed screen position. When auto-flip switches sides, the axis of the
		/// new placement is negated.
		/// </summary>
		protected Point m_tooltipOffset;
		/// <summary>
		/// When set, targets are placed around this point, measured from the anchor element's x/y,
		/// instead of being centred on the anchor's edge.
		/// </summary>
		protected Point m_anchorPoint;
		/// <summary>
		/// Enables clamping in PositionNextToBounds. AnchorToActor turns it off.
		/// </summary>
		protected bool m_keepTargetInsideStageBounds = true;
		
		protected int m_anchorType = -1;
		protected bool m_autoFlipPlacement;
		protected string m_horizontalAlign;
		protected string m_verticalAlign;
		/// <summary>
		/// Margins kept clear by the clamping in PositionNextToBounds. They are 0 until
		/// SetStageBoundsBorder is called.
		/// </summary>
		protected double m_stageBoundsBorderLeft;
		protected double m_stageBoundsBorderRight;
		protected double m_stageBoundsBorderTop;
		protected double m_stageBoundsBorderBottom;
		
		protected RxActor m_anchorActor;
		protected RxUI3DElement m_anchorElement;
		protected RxVector4 m_anchorWorldCoord;
		/// <summary>
		/// Checked by OnTargetElementResized before it calls Update.
		/// </summary>
		protected bool m_autoUpdateOnTargetResize = true;
		
		/// <summary>
		/// Fallback placements that auto-flip tries in order. Built by SetPlacement.
		/// </summary>
		protected Vector<string> m_placementOverrideOrder;
		protected int m_overrideIndex = -1;
		
		/// <summary>
		/// A null target leaves m_targetElements null, so Update and most Anchor* calls do nothing
		/// until targets are set.
		/// </summary>
		public RxUIAnchor( RxUI3DElement targetElement = null ){
			SetTargetElement(targetElement);
		}
		
		/// <summary>
		/// Wraps a single element in a new vector. Null is ignored, and the current targets are
		/// kept.
		/// </summary>
		public virtual void SetTargetElement( RxUI3DElement targetElement ) 
		{
			if(targetElement != null) {
				var elements = new Vector<RxUI3DElement>(0, false);
				elements.push(targetElement);
				SetTargetElements(elements);
			}
		}
		
		/// <summary>
		/// Moves the resize listeners from the old list to the new one. Passing null detaches every
		/// old target and leaves the anchor with no targets.
		/// </summary>
		public virtual void SetTargetElements( Vector<RxUI3DElement> elements )
		{
			if(m_targetElements != null) {
				var enumerator=Vector<RxUI3DElement>.GetValueEnumerator(m_targetElements);
				while(enumerator.MoveNext()) {
				RxUI3DElement elem=enumerator.Current;
					RemoveListenersFromTarget(elem);
				}
			}
			
			m_targetElements = elements;
			
			if(m_targetElements != null) {
				var enumerator=Vector<RxUI3DElement>.GetValueEnumerator(m_targetElements);
				while(enumerator.MoveNext()) {
				RxUI3DElement elem=enumerator.Current;
					AddListenersToTarget(elem);
				}
			}	
		}
		
		/// <summary>
		/// If the element is already present, it is removed first and then pushed again, so it
		/// moves to the end of the row.
		/// </summary>
		public virtual void AddTargetElement( RxUI3DElement element )
		{
			if(m_targetElements != null && m_targetElements.indexOf (element) != -1)
				RemoveTargetElement(element)
				;
			
			if(m_targetElements == null) {
				SetTargetElement(element);
			} else {
				m_targetElements.push(element);
				AddListenersToTarget(element);
			}
		}
		
		/// <summary>
		/// Listeners are removed even when the element was not in the list.
		/// </summary>
		public virtual void RemoveTargetElement( RxUI3DElement element )
		{
			if(m_targetElements != null) {
				var index = m_targetElements.indexOf( element );
				if( index != -1 ) {
					m_targetElements.splice( index, 1 );
				}
				RemoveListenersFromTarget(element);
			}
		}
		
		private void AddListenersToTarget( RxUI3DElement target ) 
		{
			if(target != null) {
				// The last argument asks Flash for a weak-reference listener, so the listener does
				// not keep the target alive.
				target.addEventListener("resize", new Action<Event>(OnTargetElementResized), false, 0, true);
			}
		}
		
		private void RemoveListenersFromTarget( RxUI3DElement target )
		{
			if(target != null) {
				target.removeEventListener("resize", new Action<Event>(OnTargetElementResized), false );
				// Also clears the removedFromStage listener that AnchorToActor adds.
				target.removeEventListener("removedFromStage", new Action<Event>(OnElementRemovedFromStage), false);
			}
		}
		
		/// <summary>
		/// Builds the fallback order, opposite side first and then the two perpendicular sides. For
		/// example, "left" gives right, top, bottom. "right", and any unrecognised value, gives
		/// left, top, bottom.
		/// </summary>
		public virtual void SetPlacement( string placement, bool doUpdate = true ) 
		{
			m_placement = placement != null ? placement : "top";			
			
			//Set up placement attempt order based on placement flag.
			if(m_placement == "top") {
				m_placementOverrideOrder = Vector_fn.Vector<string>(Array_fn.Array((object)new string[]{"bottom", "left", "right"}));
			} else if(m_placement == "bottom") {
				m_placementOverrideOrder = Vector_fn.Vector<string>(Array_fn.Array((object)new string[]{"top", "left", "right"}));
			} else if(m_placement == "left") {
				m_placementOverrideOrder = Vector_fn.Vector<string>(Array_fn.Array((object)new string[]{"right", "top", "bottom"}));
			} else {
				m_placementOverrideOrder = Vector_fn.Vector<string>(Array_fn.Array((object)new string[]{"left", "top", "bottom"}));
			}
			
			// AnchorToUIElement passes false when no placement is given, so nothing is
			// repositioned before the anchor element is assigned.
			if(doUpdate) Update(0);
		}
		
		public virtual void SetPositionOffset( Point point )
		{
			m_tooltipOffset = point;
			Update(0);
		}
		
		public virtual void SetKeepTargetInsideStageBounds( bool value )
		{
			m_keepTargetInsideStageBounds = value;
		}
		
		public virtual void SetStageBoundsBorder( double left, double right, double top, double bottom ) {
			m_stageBoundsBorderLeft = left;
			m_stageBoundsBorderRight = right;
			m_stageBoundsBorderTop = top;
			m_stageBoundsBorderBottom = bottom;
		}
		
		/// <summary>
		/// Does nothing if any target is detached or hidden, so the targets move together or not at
		/// all.
		/// </summary>
		public virtual void Update( double deltaTime ) {
			
			if(m_targetElements == null || m_targetElements.length == 0) return;
			
			var enumerator=Vector<RxUI3DElement>.GetValueEnumerator(m_targetElements);
			while(enumerator.MoveNext()) {
			RxUI3DElement elem=enumerator.Current;
				if(elem.parent == null || elem.visible == false) return;
			}
			
			if( m_anchorType == ANCHOR_UI_ELEMENT ) {				
				PositionNextToUIElement( m_autoFlipPlacement );
			} else if( m_anchorType == ANCHOR_MOUSE ) {
				PositionNextToMouse();
			} else if( m_anchorType == ANCHOR_ACTOR ) {
				PositionNextToActor( m_autoFlipPlacement );
			} else if( m_anchorType == ANCHOR_WORLD_POS ) {
				PositionAtWorldCoord();
			} else if( m_anchorType == ANCHOR_ALIGNMENT ) {
				PositionWithAlignment();
			}
		}
		
		/// <summary>
		/// Requires targets. The previous registration is dropped before the new one, and only a
		/// non-null actor rejoins the queue. A null actor, as ClearAnchor passes, leaves the anchor
		/// out of the queue.
		/// </summary>
		public virtual void AnchorToActor( RxActor actor, bool autoFlip = false ) 
		{			
			if(m_targetElements == null || m_targetElements.length == 0) return;
			
			m_anchorType = (int)ANCHOR_ACTOR;
			m_autoFlipPlacement = autoFlip;
			m_keepTargetInsideStageBounds = false;
			
			if(m_anchorActor != null) RxUI.RemoveElementFromUpdateQueue(this);
			
			m_anchorActor = actor;
			
			var enumerator=Vector<RxUI3DElement>.GetValueEnumerator(m_targetElements);
			while(enumerator.MoveNext()) {
			RxUI3DElement elem=enumerator.Current;
				// OnElementRemovedFromStage uses this listener to drop the actor once a target
				// leaves the stage.
				elem.addEventListener("removedFromStage", new Action<Event>(OnElementRemovedFromStage), false, 0, true);
			}
			
			if(m_anchorActor != null) RxUI.AddElementToUpdateQueue(this);
		}
		
		/// <summary>
		/// Requires targets. The update-queue add is undone straight away when the point is null.
		/// </summary>
		public virtual void AnchorToWorldPosition( RxVector4 point ) 
		{
			if(m_targetElements == null || m_targetElements.length == 0) return;
			
			m_anchorType = (int)ANCHOR_WORLD_POS;
			
			RxUI.AddElementToUpdateQueue(this);
		
			if(point == null) {
				// Null clears the coordinate and resets the anchor to none.
				if(m_anchorWorldCoord != null) m_anchorWorldCoord = null;
				m_anchorType = -1;
				RxUI.RemoveElementFromUpdateQueue(this);
				
			} else {
				if(m_anchorWorldCoord == null) m_anchorWorldCoord = new RxVector4(0, 0, 0, 0);
				
				m_anchorWorldCoord.Copy(point);
				// w is forced to 1 so the copy is treated as a homogeneous position when it is
				// projected.
				m_anchorWorldCoord.w = 1.0f;
			}
		}
		
		/// <summary>
		/// Acts only when the anchor is not already mouse-based. An element anchor is detached
		/// first so that its RxBoundsUpdate listener goes away. AnchorToUIElement(null) briefly
		/// sets the type, and this method overwrites it next.
		/// </summary>
		public virtual void AnchorToMouse() 
		{
			if(m_targetElements == null || m_targetElements.length == 0) return;
			
			if(m_anchorType != ANCHOR_MOUSE) {
								
				if(m_anchorElement != null) {
					AnchorToUIElement(null);
				}
				
				m_anchorType = (int)ANCHOR_MOUSE;
				RxUI.AddElementToUpdateQueue(this);
			}
		}
		
		/// <summary>
		/// Does not join the update queue. Repositioning happens on the anchor's RxBoundsUpdate
		/// events, on target resizes and once here. A null anchorElement only detaches the old one.
		/// </summary>
		public virtual void AnchorToUIElement( RxUI3DElement anchorElement, string placement = null, Point anchorPoint = null, bool autoFlip = false ) 
		{		
			m_anchorType = (int)ANCHOR_UI_ELEMENT;
			m_anchorPoint = anchorPoint;
			m_autoFlipPlacement = autoFlip;
			
			// A null placement resets to "top" without an Update.
			SetPlacement(placement, placement != null);
			
			if(m_anchorElement != null) {
				m_anchorElement.removeEventListener("RxBoundsUpdate", new Action<Event>(OnAnchorElementBoundsUpdate), false);
			}
			
			m_anchorElement = anchorElement;
			
			if(m_anchorElement != null) {
				m_anchorElement.addEventListener("RxBoundsUpdate", new Action<Event>(OnAnchorElementBoundsUpdate), false, 0, true );
				Update(0);
			}
		}
		
		/// <summary>
		/// Positions immediately. This method does not add the anchor to the update queue.
		/// </summary>
		public virtual void AnchorToAlignment( string horizontalAlign, string verticalAlign ) 
		{
			m_anchorType = (int)ANCHOR_ALIGNMENT;
			m_horizontalAlign = horizontalAlign;
			m_verticalAlign = verticalAlign;
			
			PositionWithAlignment();
		}
		
		/// <summary>
		/// Centres the row horizontally and uses a fixed fraction of the free height. For example,
		/// on a 1000x600 stage with a total width of 200 and a maximum height of 100, "top" gives
		/// x=(1000-200)*0.5=400 and y=(600-100)*0.2=100. The result is then converted into the
		/// parent's local space.
		/// </summary>
		private void PositionWithAlignment() {
			
			var surfaceWidth = RxUI3DStage.instance.width;
			var surfaceHeight = RxUI3DStage.instance.height;
			var totalWidth = GetTotalWidthOfTargets();
			var maxHeight = GetMaxHeightOfTargets();
			
			double x;
			double y;
			
			//targets are always centered horizontally
			x = (surfaceWidth - totalWidth) * 0.5;
			
			// Null or unrecognised values fall to the default, which centres the row vertically.
			switch(m_verticalAlign) {
				case "top" : {
					y = (surfaceHeight - maxHeight) * 0.2;
				} break;
				
				//intentional fallthrough - center alignment is default
				case "center" : 
				default : {
					y = (surfaceHeight - maxHeight) * 0.5;
				} break;
				
				case "bottom" : {
					//not entirely appropriate for bottom, but it will get the job done...
					y = (surfaceHeight - maxHeight) * 0.70;
				} break;
			}
			
			if(m_tooltipOffset != null) {
				x += m_tooltipOffset.x;
				y += m_tooltipOffset.y;
			}
				
			var targetParent = GetTargetParent();
			if(targetParent != null) {
				var newPoint = targetParent.globalToLocal(x, y);
				SetTargetElementPosition(newPoint.x, newPoint.y);
			}		
		}
		
		/// <summary>
		/// Each Anchor* call with null detaches that kind's listeners and state. The queue removal
		/// and the type reset then run whatever the kind was.
		/// </summary>
		public virtual void ClearAnchor() 
		{
			if(m_anchorType == ANCHOR_UI_ELEMENT) {
				AnchorToUIElement(null);
			} else if(m_anchorType == ANCHOR_ACTOR) {
				AnchorToActor(null);
			} else if(m_anchorType == ANCHOR_WORLD_POS) {
				AnchorToWorldPosition(null);
			} else if(m_anchorType == ANCHOR_MOUSE) {
				
			}
			
			RxUI.RemoveElementFromUpdateQueue(this);
			
			m_anchorType = -1;
		}
		
		public virtual string GetPlacement()
		{
			return m_placement;
		}
		
		/// <summary>
		/// overrideAttempt -1 means use m_placement. Any other value indexes
		/// m_placementOverrideOrder. positionCallback returns a global point for the bounds and
		/// placement. newPlacementCallback is the caller's own positioning method, re-entered as
		/// (autoFlip, attempt, offsetOverride) to retry.
		/// </summary>
		protected virtual void PositionNextToBounds
		(
			Rectangle bounds, 
			bool autoFlip, 
			int overrideAttempt, 
			Point offsetOverride, 
			Delegate positionCallback,
			Delegate newPlacementCallback
		) {
			
			var targetParent = GetTargetParent();
			if(targetParent == null) return;
			
			var totalWidth = GetTotalWidthOfTargets();
			var maxHeight = GetMaxHeightOfTargets();
			
			var placementOverride = overrideAttempt != -1 ? m_placementOverrideOrder[overrideAttempt] : m_placement;
			
			var pt = (RxVector4)positionCallback.DynamicInvoke(bounds, placementOverride);
			
			int targetX = PlayScript.DynamicRuntime.PSConverter.ToInt(pt.x);
			int targetY = PlayScript.DynamicRuntime.PSConverter.ToInt(pt.y);
			
			if(m_tooltipOffset != null) {
				// offsetOverride carries the mirrored offset on flip retries. It applies only when
				// m_tooltipOffset is set.
				targetX = PlayScript.DynamicRuntime.PSConverter.ToInt(targetX + (offsetOverride == null ? m_tooltipOffset.x : offsetOverride.x));
				targetY = PlayScript.DynamicRuntime.PSConverter.ToInt(targetY + (offsetOverride == null ? m_tooltipOffset.y : offsetOverride.y));
			}
			
			// The axis across the placement direction is always clamped. The axis along it is
			// clamped only on the first attempt without auto-flip, so auto-flip can still see the
			// overflow. For example, with placement "top", stage width 800, right border 10, width
			// 200 and targetX 700: 700+200 > 790, so targetX becomes 590.
			if(m_keepTargetInsideStageBounds) {
				var surfaceWidth = RxUI3DStage.instance.width;
				var surfaceHeight = RxUI3DStage.instance.height;
				
				if( placementOverride == "left" || placementOverride == "right" ) {
					if ( targetY < m_stageBoundsBorderTop ){
						targetY = PlayScript.DynamicRuntime.PSConverter.ToInt(m_stageBoundsBorderTop);
					}else if ( targetY + maxHeight > surfaceHeight - m_stageBoundsBorderBottom ){
						targetY = PlayScript.DynamicRuntime.PSConverter.ToInt(surfaceHeight - maxHeight - m_stageBoundsBorderBottom);
					}
					if ( !autoFlip && overrideAttempt == -1 ){
						if ( targetX < m_stageBoundsBorderLeft ){
							targetX = PlayScript.DynamicRuntime.PSConverter.ToInt(m_stageBoundsBorderLeft);
						}else if ( targetX + totalWidth > surfaceWidth - m_stageBoundsBorderRight ){
							targetX = PlayScript.DynamicRuntime.PSConverter.ToInt(surfaceWidth - totalWidth - m_stageBoundsBorderRight);
						}
					}
				} else {
				
					if ( targetX < m_stageBoundsBorderLeft ){
						targetX = PlayScript.DynamicRuntime.PSConverter.ToInt(m_stageBoundsBorderLeft);
					}else if ( targetX + totalWidth > surfaceWidth - m_stageBoundsBorderRight ){
						targetX = PlayScript.DynamicRuntime.PSConverter.ToInt(surfaceWidth - totalWidth - m_stageBoundsBorderRight);
					}
					if ( !autoFlip && overrideAttempt == -1 ){
						if ( targetY < m_stageBoundsBorderTop ){
							targetY = PlayScript.DynamicRuntime.PSConverter.ToInt(m_stageBoundsBorderTop);
						}else if ( targetY + maxHeight > surfaceHeight - m_stageBoundsBorderBottom ){
							targetY = PlayScript.DynamicRuntime.PSConverter.ToInt(surfaceHeight - maxHeight - m_stageBoundsBorderBottom);
						}
					}
				}
			}
			
			var targetRight = targetX + totalWidth;
			var targetBottom = targetY + maxHeight;
			
			// Advances the attempt to index the next fallback. The first call goes from -1 to 0,
			// the first fallback.
			overrideAttempt++;
			
			// This check uses the bare stage edges, not the border margins.
			var newPlacement = GetNewPlacementIfOffscreen(placementOverride, overrideAttempt, targetX, targetY, targetRight, targetBottom);
			// Retries always end. Each retry advances the index, and once the list is exhausted
			// m_placement comes back, which triggers a final pass with auto-flip off at the
			// original placement.
			if(autoFlip && newPlacement != null) {
				
				if(m_tooltipOffset != null) {
					// Mirrors the offset for the new side. For example, (0,-10) under "top"
					// becomes (0,10) when flipping to "bottom".
					offsetOverride = new Point(m_tooltipOffset.x, m_tooltipOffset.y);
					if(newPlacement == "left" || newPlacement == "right") {
						offsetOverride.x *= -1;
					} else {
						offsetOverride.y *= -1;
					}
				}
				
				if(m_placement == newPlacement) {
					newPlacementCallback.DynamicInvoke(false, -1, null);
				} else {
					newPlacementCallback.DynamicInvoke(true, overrideAttempt, offsetOverride);
				}
			} else {
				// Reached when no flip is needed or auto-flip is off. A new placement is ignored
				// without auto-flip.
				var newPoint = targetParent.globalToLocal(targetX, targetY);
				SetTargetElementPosition(newPoint.x, newPoint.y, placementOverride);
			}
		}
		
		/// <summary>
		/// Computes the point in the anchor element's parent space and returns it converted to
		/// global coordinates. Edges come from the element's x/y/right/bottom, and sizes from
		/// anchorBounds. For example, with "top", anchor x 100, bounds width 300 and total width
		/// 100: targetX = 100+(300-100)*0.5 = 200, and the row ends at the anchor's top.
		/// </summary>
		protected virtual RxVector4 GetPositionNextToUIElement( Rectangle anchorBounds, string placement )
		{
			var totalWidth = GetTotalWidthOfTargets();
			var maxHeight = GetMaxHeightOfTargets();
			
			double targetX;
			double targetY;
			
			if(m_anchorPoint == null) {
				switch(placement) {
					case "top" : {
						targetX = m_anchorElement.x + (anchorBounds.width - totalWidth) * 0.5;
						targetY = m_anchorElement.y - maxHeight;
					} break;
					
					case "left" : {
						targetX = m_anchorElement.x - totalWidth;
						targetY = m_anchorElement.y + (anchorBounds.height - maxHeight) * 0.5;
					} break;
					
					case "right" : {
						targetX = m_anchorElement.right;
						targetY = m_anchorElement.y + (anchorBounds.height - maxHeight) * 0.5;
					} break;
					
					case "bottom" : {
						targetX = m_anchorElement.x - (totalWidth - anchorBounds.width) * 0.5;
						targetY = m_anchorElement.bottom;
					} break;
						
					default : {
						targetX = m_anchorElement.x + (anchorBounds.width - totalWidth) * 0.5;
						targetY = m_anchorElement.y - maxHeight;
					} break;
				}
				
			} else {
				
				// Around the anchor point, "top" centres the row above it, "left" ends at it,
				// "right" starts at it, and "left" and "right" both centre vertically on it.
				// "bottom" starts at it and centres horizontally.
				targetX = m_anchorElement.x + m_anchorPoint.x;
				targetY = m_anchorElement.y + m_anchorPoint.y;
				
				switch(placement) {
					case "top" : {
						targetX -= totalWidth * 0.5;
						targetY -= maxHeight;
					} break;
					
					case "left" : {
						targetX -= totalWidth;
						targetY -= maxHeight * 0.5;
					} break;
					
					case "right" : {
						targetY -= maxHeight * 0.5;
					} break;
					
					case "bottom" : {
						targetX -= totalWidth * 0.5;
					} break;
						
					default : {
						targetX -= totalWidth * 0.5;
						targetY -= maxHeight;
					} break;
				}
			}
			
			var globalPt = m_anchorElement.parent.localToGlobal(targetX, targetY);
			
			return globalPt;
		}
		
		/// <summary>
		/// Passes itself as the retry callback, so flip attempts come back here with the next
		/// index.
		/// </summary>
		protected virtual void PositionNextToUIElement( bool autoFlip = false, int overrideAttempt = -1, Point offsetOverride = null )
		{	

			if ( m_targetElements == null || m_targetElements.length == 0 || m_anchorElement == null || m_anchorElement.parent == null ) {
				return;
			}
			
			var targetParent = GetTargetParent();
			if(targetParent == null) return;
			
			PositionNextToBounds(m_anchorElement.GetBounds(), autoFlip, overrideAttempt, offsetOverride, 
				(Func<Rectangle, string, RxVector4>) GetPositionNextToUIElement,
				(Action<bool, int, Point>) PositionNextToUIElement );
		}
		
		/// <summary>
		/// Checks only the edge facing the placement direction. It returns null when the targets
		/// fit, otherwise the fallback at attemptIndex, or m_placement once the list is exhausted.
		/// </summary>
		private string GetNewPlacementIfOffscreen( string currentPlacement, int attemptIndex, double left, double top, double right, double bottom ) {
			
			var runAgain = false;
			if( currentPlacement == "left" && left < 0
				|| currentPlacement == "right" && right > RxUI3DStage.instance.width
				|| currentPlacement == "top" && top < 0
				|| currentPlacement == "bottom" && bottom > RxUI3DStage.instance.height
			) {
				runAgain = true;
			}
			
			if(runAgain) {
				if(m_placementOverrideOrder != null && attemptIndex < m_placementOverrideOrder.length) {
					return m_placementOverrideOrder[attemptIndex];
				} else {
					return m_placement;
				}
			} else {
				return null;
			}
		}
		
		/// <summary>
		/// Uses the parent of the last target as the coordinate space and stops if any target is
		/// detached. The row's bottom sits at the cursor: mouseY 300 with height 40 gives y 260.
		/// </summary>
		protected virtual void PositionNextToMouse()
		{
			if(m_targetElements == null || m_targetElements.length == 0)  {
				return;
			}
			
			RxUI3DElement parent = null;
			var enumerator=Vector<RxUI3DElement>.GetValueEnumerator(m_targetElements);
			while(enumerator.MoveNext()) {
			RxUI3DElement elem=enumerator.Current;
				parent = elem.parent;
				if(parent == null) {
					return;
				}
			}
			
			var targetHeight = PlayScript.DynamicRuntime.PSConverter.ToInt(GetMaxHeightOfTargets());
			
			var targetX = PlayScript.DynamicRuntime.PSConverter.ToInt(RxUI3DStage.instance.mouseX);
			int targetY = PlayScript.DynamicRuntime.PSConverter.ToInt(RxUI3DStage.instance.mouseY - targetHeight);
			
			if(m_tooltipOffset != null) {
				targetX = PlayScript.DynamicRuntime.PSConverter.ToInt(targetX + m_tooltipOffset.x);
				targetY = PlayScript.DynamicRuntime.PSConverter.ToInt(targetY + m_tooltipOffset.y);
			}
			
			var newPoint = parent.globalToLocal(targetX, targetY);
			SetTargetElementPosition(newPoint.x, newPoint.y);
		}
		
		/// <summary>
		/// Leaves a 5-pixel gap from the actor's bounds. "top" and any unlisted placement fall to
		/// the default, which centres the row above. ToInt truncates every coordinate.
		/// </summary>
		protected virtual RxVector4 GetPositionNextToActor( Rectangle bounds, string placement ) 
		{
			var targetX = 0;
			var targetY = 0;
			var totalWidth = PlayScript.DynamicRuntime.PSConverter.ToInt(GetTotalWidthOfTargets());
			var maxHeight = PlayScript.DynamicRuntime.PSConverter.ToInt(GetMaxHeightOfTargets());

			switch(placement) {
				default: {
					targetX = PlayScript.DynamicRuntime.PSConverter.ToInt(bounds.x + bounds.width * 0.5 - totalWidth * 0.5);
					targetY = PlayScript.DynamicRuntime.PSConverter.ToInt(bounds.y - maxHeight - 5);
				} break;
				
				case "bottom" : {
					targetX = PlayScript.DynamicRuntime.PSConverter.ToInt(bounds.x + bounds.width * 0.5 - totalWidth * 0.5);
					targetY = PlayScript.DynamicRuntime.PSConverter.ToInt(bounds.bottom + 5);
				} break;
				
				case "left" : {
					targetX = PlayScript.DynamicRuntime.PSConverter.ToInt(bounds.x - totalWidth - 5);
					targetY = PlayScript.DynamicRuntime.PSConverter.ToInt(bounds.y + PlayScript.DynamicRuntime.PSConverter.ToInt((bounds.height - maxHeight) * 0.5));
				} break;
				
				case "right" : {
					targetX = PlayScript.DynamicRuntime.PSConverter.ToInt(bounds.right + 5);
					targetY = PlayScript.DynamicRuntime.PSConverter.ToInt(bounds.y + PlayScript.DynamicRuntime.PSConverter.ToInt((bounds.height - maxHeight) * 0.5));
				} break;
			}
			
			return new RxVector4(targetX, targetY, 0, 0);
		}
		
		/// <summary>
		/// Without an actor or 2D bounds, the targets stay where they are.
		/// </summary>
		protected virtual void PositionNextToActor( bool autoFlip = false, int overrideAttempt = -1, Point offsetOverride = null ) 
		{
			if(m_anchorActor != null) {
				var bounds = m_anchorActor.Get2DBounds();
				if(bounds != null) {		
					PositionNextToBounds(bounds, autoFlip, overrideAttempt, offsetOverride, 
					(Func<Rectangle, string, RxVector4>) GetPositionNextToActor,
					(Action<bool, int, Point>) PositionNextToActor );
				}
			}
		}
		
		/// <summary>
		/// Projects the world point into the view's viewport and centres the row above it, 5 pixels
		/// up. m_anchorWorldCoord is non-null whenever the type remains ANCHOR_WORLD_POS, because
		/// AnchorToWorldPosition resets the type when it clears the point.
		/// </summary>
		protected virtual void PositionAtWorldCoord() 
		{
			var targetWidth = PlayScript.DynamicRuntime.PSConverter.ToInt(GetTotalWidthOfTargets());
			var targetHeight = PlayScript.DynamicRuntime.PSConverter.ToInt(GetMaxHeightOfTargets());
			
			//default is center the target element at the world coord position
			
			var vp = RxVector4.PoolAlloc();
			
			var view3d = RxUI.GetView3D();
			var camera = view3d.camera;
			camera.TransformToViewport(vp, m_anchorWorldCoord, 0, 0, view3d.width, view3d.height);
			
			var targetX = PlayScript.DynamicRuntime.PSConverter.ToInt(vp.x - targetWidth * 0.5);
			var targetY = PlayScript.DynamicRuntime.PSConverter.ToInt(vp.y - targetHeight - 5);
			
			if(m_tooltipOffset != null) {
				targetX = PlayScript.DynamicRuntime.PSConverter.ToInt(targetX + m_tooltipOffset.x);
				targetY = PlayScript.DynamicRuntime.PSConverter.ToInt(targetY + m_tooltipOffset.y);
			}
			// The pooled vector is released once its x/y have been read.
			RxVector4.PoolFree(vp);
			
			var targetParent = GetTargetParent();
			if(targetParent != null) {
				var newPoint = targetParent.globalToLocal(targetX, targetY);
				SetTargetElementPosition(newPoint.x, newPoint.y);
			}
		}
		
		/// <summary>
		/// Places targets left to right from x, with every target sharing y. x/y are in the first
		/// target's parent space. For example, with widths 50 and 30 at x=100, A goes to 100 and B
		/// to 150. Under "left", B goes to 100 and A to 130, so the first element ends up next to
		/// the anchor.
		/// </summary>
		private void SetTargetElementPosition( double x, double y, string placementOverride = null )
		{
			if(m_targetElements != null && m_targetElements.length > 0) {
				var currX = x;
				var i = 0;
				RxUI3DElement elem;
				if(placementOverride == null) placementOverride = m_placement;
				
				if(placementOverride == "left") {
					for(i = PlayScript.DynamicRuntime.PSConverter.ToInt(m_targetElements.length-1);i >= 0;i--) {
						elem = m_targetElements[i];
						elem.x = currX;
						elem.y = y;
						currX += elem.width;
					}
					
				} else {
					for(i = 0;i < m_targetElements.length;i++) {
						elem = m_targetElements[i];
						elem.x = currX;
						elem.y = y;
						currX += elem.width;
					}
				}
			}
		}
		
		
		/// <summary>
		/// The first target's parent serves as the coordinate space for all targets.
		/// </summary>
		private RxUI3DElement GetTargetParent() 
		{
			if(m_targetElements != null && m_targetElements.length > 0) {
				return m_targetElements[0].parent;
			} else {
				return null;
			}
		}
		
		/// <summary>
		/// Widths are summed and heights take the maximum, because targets sit in one row.
		/// </summary>
		private double GetTotalWidthOfTargets()
		{
			var totalWidth = 0.0;
			if(m_targetElements != null) {
				var enumerator=Vector<RxUI3DElement>.GetValueEnumerator(m_targetElements);
				while(enumerator.MoveNext()) {
				RxUI3DElement elem=enumerator.Current;
					totalWidth += elem.width;
				}
			}
			
			return totalWidth;
		}
		
		private double GetMaxWidthOfTargets()
		{
			var maxWidth = 0.0;
			if(m_targetElements != null) {
				var enumerator=Vector<RxUI3DElement>.GetValueEnumerator(m_targetElements);
				while(enumerator.MoveNext()) {
				RxUI3DElement elem=enumerator.Current;
					if(elem.width > maxWidth) maxWidth = elem.width;
				}
			}
			
			return maxWidth;
		}
		
		private double GetTotalHeightOfTargets()
		{
			var totalHeight = 0.0;
			if(m_targetElements != null) {
				var enumerator=Vector<RxUI3DElement>.GetValueEnumerator(m_targetElements);
				while(enumerator.MoveNext()) {
				RxUI3DElement elem=enumerator.Current;
					totalHeight += elem.height;
				}
			}
			
			return totalHeight;
		}
		
		private double GetMaxHeightOfTargets()
		{
			var maxHeight = 0.0;
			if(m_targetElements != null) {
				var enumerator=Vector<RxUI3DElement>.GetValueEnumerator(m_targetElements);
				while(enumerator.MoveNext()) {
				RxUI3DElement elem=enumerator.Current;
					if(elem.height > maxHeight) maxHeight = elem.height;
				}
			}
			
			return maxHeight;
		}
		
		public virtual void SetAutoUpdateOnTargetResize( bool value )
		{
			m_autoUpdateOnTargetResize = value;
		}
		
		/// <summary>
		/// Attached to each target through AddListenersToTarget.
		/// </summary>
		private void OnTargetElementResized( Event @event )
		{
			if(m_autoUpdateOnTargetResize) Update(0);
		}
		
		/// <summary>
		/// Attached to the anchor element in AnchorToUIElement.
		/// </summary>
		private void OnAnchorElementBoundsUpdate( Event @event )
		{
			Update(0);
		}
		
		/// <summary>
		/// The anchor type stays ANCHOR_ACTOR, but with the actor null, later Updates skip
		/// positioning.
		/// </summary>
		private void OnElementRemovedFromStage( Event @event )
		{
			//Cleanup references to actor and kill the anchor.
			m_anchorActor = null;
			
			var target = @event.target as RxUI3DElement;
			if(target != null) {
				target.removeEventListener("resize", new Action<Event>(OnTargetElementResized), false );
			}
			
			RxUI.RemoveElementFromUpdateQueue(this);
		}
	}
}
