/*
 * Base tooltip panel that positions itself through a lazily created RxUIAnchor, which can follow
 * the mouse, a UI element, an actor, a world position or a screen alignment. Most anchor calls
 * create the anchor on demand and forward to it, and ClearAnchor drops it so the next call builds
 * a fresh one. PositionDialog updates the anchor, and when auto-hide is on the tooltip hides once
 * an anchored UI element leaves the stage.
 */
using engine.math;
using engine.resource;
using flash.display;
using flash.events;
using flash.geom;
using flash.utils;
using game.ui3d.core;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using game.actor;
using _root;
using flash.system;
using engine.core;

namespace game.ui3d.controls
{
	public class RxTooltipBase : RxPanel
	{
		//======================================
		// INSTANCE PROPERTIES
		//======================================
		protected RxUIAnchor m_anchor;
		/// <summary>
		/// Read when an anchored UI element leaves the stage; true by default.
		/// </summary>
		protected bool m_autoHideOnAnchorTargetRemoval = true;
		
		//======================================
		// CONSTRUCTOR
		//======================================
		public RxTooltipBase(string xflFileName=null, string symbolName=null, bool preloadBitmaps=false) : base(xflFileName, symbolName, preloadBitmaps, 0u)
		{
			// The tooltip takes no mouse input, ignores the back key and runs no animations.
			mouseChildren=false;
			mouseEnabled=false;
			SetBackKeyEnabled(false);
			SetAnimationsEnabled(false);
		}
		
		public virtual RxUIAnchor GetAnchor()
		{
			return m_anchor;
		}
		
        public virtual void AnchorToMouse()
        {
            CreateAnchor();
            m_anchor.AnchorToMouse();
        }
        
        public virtual void AnchorToUIElement(RxUI3DElement anchorElement, string placement=null, Point anchorPoint=null, bool autoFlip=false)
        {
        	CreateAnchor();
            m_anchor.AnchorToUIElement(anchorElement, placement, anchorPoint, autoFlip);
            if (anchorElement != null)
			{
            	// A weak listener that lets the tooltip react when this element leaves the stage.
            	anchorElement.addEventListener("removedFromStage", new Action<Event>(OnAnchorUIElementRemovedFromStage), false, 0, true);
			}
        }
        
        public virtual void CleanUIAnchor(RxUI3DElement anchorElement)
        {
        	// Uses m_anchor without creating it, so an anchor must already exist.
        	m_anchor.AnchorToUIElement(null, null, null, false);
        	if (anchorElement != null)
			{
            	// A new delegate for the same method and target compares equal, so this removes
            	// the listener added in AnchorToUIElement.
            	anchorElement.removeEventListener("removedFromStage", new Action<Event>(OnAnchorUIElementRemovedFromStage), false);
			}
        }

		public virtual void SetAutoUpdateOnAnchorTargetResize(bool value)
		{
			CreateAnchor();
			if (m_anchor != null)
				m_anchor.SetAutoUpdateOnTargetResize(value);
		}
		
		public virtual void SetAutoHideOnAnchorTargetRemoval(bool value)
		{
			m_autoHideOnAnchorTargetRemoval = value;
		}
		
		protected virtual void OnAnchorUIElementRemovedFromStage(Event @event)
		{
			if (m_autoHideOnAnchorTargetRemoval)
			{
				// Removes the listener from the element that fired the event through a dynamic
				// call, then hides; with auto-hide off, the listener stays attached.
				new PSInvokeMember("removeEventListener", 2).InvokeAction2<string, Action<Event>>(@event.target, "removedFromStage", new Action<Event>(OnAnchorUIElementRemovedFromStage));
				Hide(false);
			}
		}
		
        public virtual void AnchorToActor(RxActor actor, string placement="top", Point positionOffset=null, bool autoFlip=false)
        {
        	CreateAnchor();
        	// Offset and placement are set before the actor is attached; placement defaults to
        	// top.
        	m_anchor.SetPositionOffset(positionOffset);
        	m_anchor.SetPlacement(placement, true);
            m_anchor.AnchorToActor(actor, autoFlip);
        }
        
        public virtual void AnchorToWorldPosition(RxVector4 point)
        {
        	CreateAnchor();
            m_anchor.AnchorToWorldPosition(point);
        }
        
        public virtual void AnchorToAlignment(string horizontalAlign, string verticalAlign)
        {
        	CreateAnchor();
            m_anchor.AnchorToAlignment(horizontalAlign, verticalAlign);
        }
        
        public virtual void ClearAnchor()
        {
        	// Afterwards GetAnchor returns null until another anchor call creates a new one.
        	if (m_anchor != null)
        	{
        		m_anchor.ClearAnchor();
	            m_anchor = null;
			}
        }
        
        public virtual void SetPositionOffset(Point offset)
        {
        	CreateAnchor();
            m_anchor.SetPositionOffset(offset);
        }
        
        public virtual void SetStageBoundsBorder(double left, double right, double top, double bottom)
		{
        	CreateAnchor();
            m_anchor.SetStageBoundsBorder(left, right, top, bottom);
		}
		
		/// <summary>
		/// Lazy creation keeps one anchor per tooltip across repeated anchor calls.
		/// </summary>
		protected virtual void CreateAnchor()
		{
			if (m_anchor == null)
				m_anchor = new RxUIAnchor(this);
		}
		
		/// <summary>
		/// Empty override: the base panel's child layout does not run for this class.
		/// </summary>
		protected override void LayoutChildren()
		{
		}
		
		protected override void PositionDialog()
		{
			// With no anchor, positioning leaves the tooltip where it is.
			if (m_anchor != null)
				m_anchor.Update(0);
		}
	}
}
