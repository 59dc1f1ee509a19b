/*
 * Runs one tutorial step that teaches the player to drag a source 3D element onto a target 3D
 * element. LoadAttribute fills the fields from the step's XML attributes. Execute then finds both
 * elements by tutorial id, listens to the 3D drag manager, allows drops only on the target, and
 * allows mouse input only on the two elements. It can also show a spotlight and a tooltip anchored
 * to the source, and it loops a hand image from the source center to the target center. The step
 * completes on a drop onto the target or, when an event target is set, on that element's named
 * event, and End undoes the stage changes Execute made.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using flash.events;
using game.actor;
using game.core;
using game.ui;
using game.ui.events;
using game.ui.tutorial;
using engine.core;
using engine.resource;
using game.network;
using flash.geom;
using game.scene;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.hud;
using engine.tween;
using engine.tween.easing;
using game.ui3d.tutorial;
using game.ui3d.tutorial.commands;
using Array = _root.Array;

namespace game.ui3d.tutorial.commands
{
	/// <summary>
	/// m_tooltipLayer starts at -1 and becomes 11 either through tooltiplayer="top" or when the
	/// spotlight is shown; m_mouseResponders3d holds the source and then the target element once
	/// Execute has found them.
	/// </summary>
	public class RxDragAndDropCommand3D : RxUICommand3D
	{
		/** @private */
		protected Array m_mouseResponders3d;
		/** @private */
		protected RxTutorialTooltip m_tooltip3d;
		/** @private */
		protected int m_tooltipLayer = -1;
		/** @private */
		protected string m_targetId3d;
		/** @private */
		protected string m_sourceId3d;
		/** @private */
		protected string m_eventTargetId3d;
		/** @private */
		protected bool m_allowClick = false;
		/** @private */
		protected bool m_showSpotlight = false;
		/** @private */
		protected string m_spotlightType = "circle";
		/** @private */
		protected Array m_spotlightSizes;
		/** @private */
		protected Point m_spotlightOffset;
		/** @private */
		protected RxBitmap m_dragCursorImage3d;
		/** @private */
		protected RxUI3DElement m_targetElement3d;
		/** @private */
		protected RxUI3DElement m_sourceElement3d;
		/** @private */
		protected RxUI3DElement m_eventTarget3d;
		/** @private */
		protected string m_tutorialEventName;
		/** @private */
		protected string m_textId;
		/** @private */
		protected string m_tooltipPlacement;
		/** @private */
		protected Point m_tooltipOffset;

		public RxDragAndDropCommand3D(RxXMLNode xmlData, RxUITutorialRunner scriptRunner) : base(xmlData, scriptRunner)
		{
		}

		/// <summary>
		/// The base class gets the first chance at each attribute, and only names it does not
		/// accept reach the checks below. A name that matches none of them is ignored and still
		/// returns true, while a matched name with a bad value prints an error and returns false.
		/// </summary>
		protected override bool LoadAttribute(string name, string value, RxXMLNode xmlData)
		{
			if (base.LoadAttribute(name, value, xmlData))
			{
				return true;
			}
			
			bool isInvalidValue = false;
			if (name == "sourceid" || name == "targetid" || name == "eventtarget") 
			{
				// These are no longer used.  Update workbench content to use 3D equivalents.
			}
			else if (name == "eventname")
			{
				m_tutorialEventName = value;
			}
			else if (name == "textid") 
			{
				m_textId = value;
			}
			else if (name == "tooltipplacement") 
			{
				// Only these four exact lowercase values are accepted, so a value such as "Left"
				// is reported as invalid.
				if (value == "left" || value == "top" || value == "right" || value == "bottom")
				{
					m_tooltipPlacement = value;
				}
				else
				{
					isInvalidValue = true;
				}
			}
			else if (name == "tooltipoffset") 
			{
				// For example, "10,-5" splits into two parts and gives Point(10, -5), while "10"
				// or "1,2,3" do not give exactly two parts and are reported as invalid.
				Array tooltipOffsetData = _root.String.split(value, ",", int.MaxValue);
				if (tooltipOffsetData.length == 2)
				{
					m_tooltipOffset = new Point(PSConverter.ToInt(tooltipOffsetData[0]), PSConverter.ToInt(tooltipOffsetData[1]));
				}
				else
				{
					isInvalidValue = true;
				}
			}
			else if (name == "tooltiplayer")
			{
				if (value == "top")
				{
					m_tooltipLayer = 11;
				}
				else
				{
					isInvalidValue = true;
				}
			}
			else if (name == "allowClick")
			{
				// The value must be exactly "true" or "false"; anything else is reported as
				// invalid.
				if (value == "true" || value == "false")
				{
					m_allowClick = value == "true";
				}
				else
				{
					isInvalidValue = true;
				}
			}
			else if (name == "showspotlight")
			{
				if (value == "true" || value == "false")
				{
					m_showSpotlight = value == "true";
				}
				else
				{
					isInvalidValue = true;
				}
			}
			else if (name == "spotlighttype")
			{
				m_spotlightType = value;
			}
			else if (name == "spotlightradius")
			{
				// The sizes are kept as the raw split strings and are passed unchanged to
				// ShowSpotlight, with no count or number check here.
				m_spotlightSizes = _root.String.split(value, ",", int.MaxValue);
			}
			else if (name == "spotlightoffset")
			{
				Array spotlightOffsetData = _root.String.split(value, ",", int.MaxValue);
				if (spotlightOffsetData.length == 2)
				{
					m_spotlightOffset = new Point(PSConverter.ToInt(spotlightOffsetData[0]), PSConverter.ToInt(spotlightOffsetData[1]));
				}
				else
				{
					isInvalidValue = true;
				}
			}
			else if (name == "sourceid3d")
			{
				m_sourceId3d = value;
			}
			else if (name == "targetid3d")
			{
				m_targetId3d = value;
			}
			else if (name == "eventtarget3d")
			{
				m_eventTargetId3d = value;
			}
			
			if (isInvalidValue)
			{
				PrintAttributeValueError(name, value, xmlData);
				return false;
			}
			
			return true;
		}

		public override void Execute()
		{
			// Find our drag & drop 3D elements.
			m_mouseResponders3d = Array_fn.Array();
			
			// Both elements must exist. A missing one logs an error and ends the step as not
			// completed, before any drag listener or stage restriction is set.
			m_sourceElement3d = RxUI3DStage.instance.GetElementByTutorialId(m_sourceId3d);
			if (m_sourceElement3d == null)
			{
				RxLog.Error("UIScriptRunner: Couldn't find source element", Object_fn.Object(new string[] { "sourceId", "xmlData" }, new object[] { m_sourceId3d, m_xmlData.toString() }));			
				End(false);
				return;
			}
			m_mouseResponders3d.push(m_sourceElement3d);

			m_targetElement3d = RxUI3DStage.instance.GetElementByTutorialId(m_targetId3d);
			if (m_targetElement3d == null)
			{
				RxLog.Error("UIScriptRunner: Couldn't find target element", Object_fn.Object(new string[] { "targetId", "xmlData" }, new object[] { m_targetId3d, m_xmlData.toString() }));			
				End(false);
				return;
			}
			m_mouseResponders3d.push(m_targetElement3d);

			
			// Add needed listeners.
			Rx3DDragManager.addEventListener("dragBegin", new System.Action<RxDragEvent>(OnDragBegin));
			Rx3DDragManager.addEventListener("dragEnd", new System.Action<RxDragEvent>(OnDragEnd));
			// From here on, drops are accepted only on the target element until End passes null.
			Rx3DDragManager.RestrictDropTargetToElement(m_targetElement3d);

			if (m_eventTargetId3d != null)
			{
				m_eventTarget3d = RxUI3DStage.instance.GetElementByTutorialId(m_eventTargetId3d);
				if (m_eventTarget3d == null)
				{
					RxLog.Error("UIScriptRunner: Couldn't find tutorial event target with id '" + m_eventTargetId3d + "'.  XML data: " + m_xmlData.toString());
					// This failure happens after the drag listeners were added, so End(false)
					// removes them again and clears the drop restriction.
					End(false);
					return;
				}
				// With an event target, completion waits for this event, and OnDragEnd no longer
				// ends the step on a drop.
				m_eventTarget3d.addEventListener(m_tutorialEventName, new System.Action<Event>(OnTutorialEvent), false, 0, true);
			}

			// Set stage state.
			if (m_showSpotlight)
			{
				// Whenever the spotlight is shown, the tooltip goes to layer 11, overriding the
				// tooltiplayer attribute.
				m_tooltipLayer = 11;
				// One offset and one spotlight type are passed, together with the two elements in
				// m_mouseResponders3d and the configured sizes.
				RxUI3DStage.ShowSpotlight(this, m_mouseResponders3d, null, Array_fn.Array((object)new Point[] { m_spotlightOffset }), Array_fn.Array((object)new string[] { m_spotlightType }), m_spotlightSizes);
			}
			
			if (!string.IsNullOrEmpty(m_textId))
			{
				ShowTooltip();
			}
			
			if (m_sourceElement3d != null)
			{
				// Bounds changes on either element restart the hand animation, so its start and
				// end points follow the elements.
				m_sourceElement3d.addEventListener("RxBoundsUpdate", new System.Action<RxUIEvent>(OnElementBoundsUpdated), false, 0, true);
			}
			
			if (m_targetElement3d != null)
			{
				m_targetElement3d.addEventListener("RxBoundsUpdate", new System.Action<RxUIEvent>(OnElementBoundsUpdated), false, 0, true);
			}
			
			// Only the source and target receive mouse events, and clicks are also turned off
			// unless allowClick is true; End reverses both under the same conditions.
			RxUI3DStage.instance.RestrictMouseEventsToTargets(m_mouseResponders3d);
			if (!m_allowClick)
			{
				RxUI3DStage.instance.SetClickEventsEnabled(false);
			}
			
			// This runs last because it reads the bounds of both elements, which are known only at
			// this point.
			RunDragAnimation();
		}

		protected virtual void ShowTooltip()
		{
			if (!string.IsNullOrEmpty(m_textId))
			{
				// The tooltip is built once and reused each time a drag of the source ends without
				// completing the step; End hides it and drops the reference.
				if (m_tooltip3d == null)
				{
					m_tooltip3d = new RxTutorialTooltip("tooltips", "tutorialTooltip/tutorialTooltip", false);
					m_tooltip3d.SetArrowVisible(true);
				}
				m_tooltip3d.SetData(m_textId);
				m_tooltip3d.SetPositionOffset(m_tooltipOffset);		
				m_tooltip3d.AnchorToUIElement(m_sourceElement3d, m_tooltipPlacement);
				m_tooltip3d.Show(true, m_tooltipLayer);
			}
		}

		protected virtual void HideTooltip() 
		{
			if (m_tooltip3d != null)
			{
				m_tooltip3d.Hide(true);
			}
		}

		protected virtual void OnTutorialEvent(Event @event) 
		{
			End(true);
		}

		protected virtual void OnDragBegin(RxDragEvent @event) 
		{
			// The tooltip is hidden only while the source is being dragged; drags of other
			// elements leave it alone.
			if (PSBinaryOperation.EqualityObjObj(@event.dragTarget, m_sourceElement3d))
			{
				HideTooltip();
			}
		}

		protected virtual void OnDragEnd(RxDragEvent @event) 
		{
			// Without an event target, a drop on the target completes the step. Otherwise, if the
			// source was dragged, the tooltip comes back, for example after a drop elsewhere, or
			// after any drop while an event target is awaited.
			if (m_eventTarget3d == null && PSBinaryOperation.EqualityObjObj(@event.dropTarget, m_targetElement3d))
			{
				End(true);
			}
			else if (PSBinaryOperation.EqualityObjObj(@event.dragTarget, m_sourceElement3d))
			{
				ShowTooltip();
			}
		}

		protected virtual void OnElementBoundsUpdated(RxUIEvent @event) 
		{
			// EndDragAnimation sets the hand image to null, so RunDragAnimation builds a new one
			// and reads fresh bounds.
			EndDragAnimation();
			RunDragAnimation();
		}

		protected virtual void RunDragAnimation() 
		{
			if (m_dragCursorImage3d == null)
			{
				// The image is created on the first run and again after each EndDragAnimation, and
				// is placed on stage layer 10.
				m_dragCursorImage3d = new RxBitmap();
				m_dragCursorImage3d.name = "dragTutorialCommandImage";
				m_dragCursorImage3d.SetUrl("globals/tutorial_hand.jxr", true);
				RxUI3DStage.instance.AddElementToLayer(m_dragCursorImage3d, 10, -1);
			}
			
			Rectangle startBounds = m_sourceElement3d.GetBounds();
			// Each center is the midpoint of its bounds; for example, x 100 and width 40 give a
			// center x of 120.
			Point startBoundsCenter = new Point(startBounds.x + startBounds.width * 0.5, startBounds.y + startBounds.height * 0.5);
			
			m_dragCursorImage3d.x = startBoundsCenter.x;
			m_dragCursorImage3d.y = startBoundsCenter.y;
			
			Rectangle endBounds = m_targetElement3d.GetBounds();
			Point endBoundsCenter = new Point(endBounds.x + endBounds.width * 0.5, endBounds.y + endBounds.height * 0.5);

			// The timeline hides the hand at once, fades it in over 0.25, moves it to the target
			// center over 1 with sine easing, and fades it out over 0.25, for 1.5 in total. Its
			// onComplete starts the next loop.
			Timeline timeline = new Timeline(Object_fn.Object(new string[] { "onComplete" }, new object[] { new System.Action(OnTimelineComplete) }));
			timeline.append(Tween.to(m_dragCursorImage3d, 0, Object_fn.Object(new string[] { "alpha" }, new object[] { 0 })));
			timeline.append(Tween.to(m_dragCursorImage3d, 0.25, Object_fn.Object(new string[] { "alpha" }, new object[] { 1 })));
			timeline.append(Tween.to(m_dragCursorImage3d, 1, Object_fn.Object(new string[] { "x", "y", "ease" }, new object[] { endBoundsCenter.x, endBoundsCenter.y, new System.Func<double, double, double, double, double>(Sine.easeInOut) })));
			timeline.append(Tween.to(m_dragCursorImage3d, 0.25, Object_fn.Object(new string[] { "alpha" }, new object[] { 0 })));
		}
		
		private void OnTimelineComplete() 
		{
			// The loop continues only while m_running is set, so the hand is not restarted once
			// the step stops running.
			if (m_running)
			{
				RunDragAnimation();
			}
		}
		

		protected virtual void EndDragAnimation() 
		{
			if (m_dragCursorImage3d != null)
			{
				// Running tweens on the image are stopped before the image is taken off the stage.
				Tween.killTweensOf(m_dragCursorImage3d, false);
				if (m_dragCursorImage3d.stage != null)
				{
					m_dragCursorImage3d.removeFromParent();
				}
				
				m_dragCursorImage3d = null;
			}
		}

		public override void End(bool markCompleted) 
		{
			// End also runs from Execute's failure paths, where some of these listeners and
			// restrictions were never set; the null checks below skip elements that were not
			// found.
			Rx3DDragManager.removeEventListener("dragBegin", new System.Action<RxDragEvent>(OnDragBegin));
			Rx3DDragManager.removeEventListener("dragEnd", new System.Action<RxDragEvent>(OnDragEnd));
			Rx3DDragManager.RestrictDropTargetToElement(null);
			
			if (m_eventTarget3d != null)
			{
				m_eventTarget3d.removeEventListener(m_tutorialEventName, new System.Action<Event>(OnTutorialEvent), false);
				m_eventTarget3d = null;
			}
			
			// Clean up the tooltip.
			if (m_tooltip3d != null)
			{
				// The tooltip is hidden with false here, unlike the true used by HideTooltip, and
				// the reference is dropped so a later ShowTooltip would build a new tooltip.
				m_tooltip3d.Hide(false);
				m_tooltip3d = null;
			}
			
			// Hide the spotlight.
			if (m_showSpotlight)
			{
				RxUI3DStage.HideSpotlight(this, false);
			}
			
			// Remove listeners.
			if (m_sourceElement3d != null)
			{
				m_sourceElement3d.removeEventListener("RxBoundsUpdate", new System.Action<RxUIEvent>(OnElementBoundsUpdated), false);
			}
			
			if (m_targetElement3d != null)
			{
				m_targetElement3d.removeEventListener("RxBoundsUpdate", new System.Action<RxUIEvent>(OnElementBoundsUpdated), false);
			}
			
			// Restore input state.
			if (!m_allowClick)
			{
				RxUI3DStage.instance.SetClickEventsEnabled(true);
			}
			// The hand animation is stopped before the source and target references are cleared
			// below, since RunDragAnimation reads their bounds.
			EndDragAnimation();
			RxUI3DStage.instance.RestrictMouseEventsToTargets(null);
			
			// Release references.
			m_targetElement3d = null;
			m_sourceElement3d = null;
			m_mouseResponders3d = null;
			
			// The base End runs last, after all stage state has been restored.
			base.End(markCompleted);
		}
	}
}
