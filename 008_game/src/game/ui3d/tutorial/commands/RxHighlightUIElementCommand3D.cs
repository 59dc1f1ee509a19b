/*
 * Runs one tutorial step that points the player at one or more 3D UI elements, configured from XML
 * attributes through LoadAttribute, and waits for a hide condition before completing. Execute
 * first resolves target and responder elements by tutorial id. It then wires click, mouse-down,
 * keyclick or named tutorial-event listeners according to m_hideCondition, and can show a tooltip
 * anchored to the first target and a spotlight that restricts mouse input to the responders.
 * Tooltip creation is deferred when that anchor is hidden. Success, a missing element, removal
 * from stage and tooltip removal all lead to End, which unhooks listeners, hides the tooltip and
 * spotlight, lifts the mouse restriction and calls Complete.
 */
using flash.display;
using flash.geom;
using flash.events;
using flash.utils;

using PlayScript;
using PlayScript.DynamicRuntime;
using _root;

using game.ui3d.core;
using game.ui3d.hud;
using game.actor;
using game.ui;
using game.ui.events;
using game.ui.tutorial;

using engine.core;

namespace game.ui3d.tutorial.commands
{
	public class RxHighlightUIElementCommand3D : RxUICommand3D
	{
		/// <summary>
		/// Layer index given to the tooltip when tooltiplayer is "top" or a spotlight is shown;
		/// ShowTooltip passes it to RxTutorialTooltip.Show.
		/// </summary>
		private const int ACTIVE_DIALOG_LAYER = 11;

		protected Array m_elements3d;
		protected Array m_responders3d;
		protected RxTutorialTooltip m_tooltip3d;
		protected string m_tutorialTargetId;
		protected EventDispatcher m_tutorialTarget3d;
		protected Array m_targetIds;
		protected string m_hideCondition;
		protected string m_textId;
		protected bool m_showSpotlight;
		protected string m_tooltipPlacement;
		protected bool m_showCloseButton;
		protected Array m_spotlightSizes;
		protected Array m_responderIds;
		protected Point m_spotlightOffset;
		protected Point m_tooltipOffset;
		protected Array m_showArrows;
		protected string m_eventName;
		protected string m_missionIcon;
		/// <summary>
		/// NaN means no duration attribute was given. Since NaN &gt; 0 is false, CreateTooltip
		/// doesn't treat it as a reason to watch for tooltip removal.
		/// </summary>
		protected double m_duration = double.NaN;
		protected string m_buttonTextId;
		protected Array m_arrowPlacements;
		protected string m_spotlightType = "circle";
		protected Point m_anchorPoint;
		protected bool m_validateTooltipBounds = true;
		/// <summary>
		/// -1 means unset; ShowTooltip then falls back to the anchor's root layer index, unless a
		/// spotlight forces ACTIVE_DIALOG_LAYER.
		/// </summary>
		protected int m_tooltipLayer = -1;
		protected bool m_allowDragAndDrop = true;
		/// <summary>
		/// When true, any elementid3d id that can't be found aborts the command with End(false);
		/// when false, missing ids are skipped.
		/// </summary>
		protected bool m_requireAllElements = true;

		/// <summary>
		/// Static counter per tooltip name prefix, shared by all instances and kept across
		/// commands, so each created tooltip gets a distinct numeric suffix.
		/// </summary>
		private static Dictionary s_tooltipCount = new Dictionary(false);

		public RxHighlightUIElementCommand3D (RxXMLNode xmlData, RxUITutorialRunner scriptRunner)
			: base(xmlData, scriptRunner)
		{
		}

		/// <summary>
		/// Attributes are offered to the base class first, and only names it rejects are matched
		/// here. An unknown name reports an attribute error and a known name with a malformed value
		/// reports a value error; both return false. List-valued attributes are split on commas.
		/// </summary>
		protected override bool LoadAttribute (string name, string value, RxXMLNode xmlData)
		{
			if (base.LoadAttribute (name, value, xmlData))
				return true;

			bool hadError = false;

			if (name == "elementid" || name == "mouseresponders" || name == "tutorialtarget")
			{
				// Ignore these elements, they are for the 2D UI system
			}
			else if (name == "elementid3d")
			{
				m_targetIds = String.split (value, ",");

				if (m_targetIds.length == 0)
					hadError = true;
			}
			else if (name == "mouseresponders3d")
			{
				m_responderIds = String.split (value, ",");

				if (m_responderIds.length == 0)
					hadError = true;
			}
			else if (name == "tutorialtarget3d")
			{
				m_tutorialTargetId = value;
			}
			else if (name == "hidecondition3d")
			{
				m_hideCondition = value;
			}
			else if (name == "portraitname")
			{
				m_missionIcon = value;
			}
			else if (name == "hidecondition")
			{
				// The 2D hidecondition only applies when no hidecondition3d has been stored yet,
				// and only for the listed values. Any other value is ignored without an error, and
				// a later hidecondition3d still overwrites it.
				if (m_hideCondition == null)
				{
					switch (value)
					{
						case "click":
						case "mousedown":
						case "tutorialevent":
						case "buttonclick":
						case "itemfusionbasefilled":
						case "socketbasefilled":
						case "socketslotfilled":
						case "socketcomplete":
						case "fusionbasefilled":
						case "fusionslotfilled":
						case "fusioncomplete":
						case "evolvebasefilled":
						case "evolutioncomplete":
						{
							m_hideCondition = value;
							break;
						}
					}
				}
			}
			else if (name == "tutorialevent")
			{
				m_eventName = value;
			}
			else if (name == "tooltipplacement")
			{
				switch (value)
				{
					case "left":
					case "top":
					case "right":
					case "bottom":
					{
						m_tooltipPlacement = value;
						break;
					}
					default:
					{
						hadError = true;
						break;
					}
				}
			}
			else if (name == "tooltipoffset")
			{
				// Needs exactly two comma-separated parts, each converted with PSConverter.ToInt:
				// "10,-5" gives Point(10, -5), while "10" or "1,2,3" is a value error.
				Array rects = String.split (value, ",");
				if (rects.length == 2)
					m_tooltipOffset = new Point (PSConverter.ToInt (rects [0]), PSConverter.ToInt (rects [1]));
				else
					hadError = true;
			}
			else if (name == "anchorpoint")
			{
				Array rects = String.split (value, ",");
				if (rects.length == 2)
					m_anchorPoint = new Point (PSConverter.ToInt (rects [0]), PSConverter.ToInt (rects [1]));
				else
					hadError = true;
			}
			else if (name == "validatetooltipbounds")
			{
				// Any value other than exactly "true" turns this off, with no error reported.
				m_validateTooltipBounds = value == "true";
			}
			else if (name == "requireallelements")
			{
				m_requireAllElements = value == "true";
			}
			else if (name == "showarrow")
			{
				// Each entry becomes true only if it is exactly "true", so "true,no" gives [true,
				// false]. CreateTooltip reads only the first entry.
				m_showArrows = Array_fn.Array ();
				Array arrows = String.split (value, ",");
				for (int i = 0; i < arrows.length; ++i)
				{
					m_showArrows [i] = (string)arrows [i] == "true";
				}
			}
			else if (name == "arrowplacement")
			{
				m_arrowPlacements = String.split (value, ",");
			}
			else if (name == "text" || name == "textid")
			{
				m_textId = value;
			}
			else if (name == "showspotlight")
			{
				// Unlike validatetooltipbounds, only the literal strings "true" and "false" are
				// accepted; anything else is a value error.
				if (value == "true" || value == "false")
				{
					m_showSpotlight = value == "true";
				}
				else
				{
					hadError = true;
				}
			}
			else if (name == "spotlighttype")
			{
				m_spotlightType = value;
			}
			else if (name == "spotlightradius")
			{
				m_spotlightSizes = String.split (value, ",");
			}
			else if (name == "spotlightoffset")
			{
				Array offsets = String.split (value, ",");
				if (offsets.length == 2)
					m_spotlightOffset = new Point (PSConverter.ToInt (offsets [0]), PSConverter.ToInt (offsets [1]));
				else
					hadError = true;
			}
			else if (name == "buttontextid")
			{
				m_buttonTextId = value;
			}
			else if (name == "duration")
			{
				// Negative values are clamped to 0, and a duration of 0 doesn't make CreateTooltip
				// listen for tooltip removal.
				m_duration = PSConverter.ToNumber (value);

				if (m_duration < 0)
					m_duration = 0;
			}
			else if (name == "showclosebutton")
			{
				if (value == "true" || value == "false")
				{
					m_showCloseButton = value == "true";
				}
				else
				{
					hadError = true;
				}
			}
			else if (name == "tooltiplayer")
			{
				// Only "top" is accepted, and it maps to ACTIVE_DIALOG_LAYER.
				if (value == "top")
				{
					m_tooltipLayer = ACTIVE_DIALOG_LAYER;
				}
				else
				{
					hadError = true;
				}
			}
			else if(name == "allowdrag")
			{
				if(value == "true" || value == "false")
				{
					m_allowDragAndDrop = value == "true";
				}
				else
				{
					hadError = true;
				}
			}
			else
			{
				PrintAttributeError (name, xmlData);
				return false;
			}

			if (hadError)
			{
				PrintAttributeValueError (name, value, xmlData);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Resolves m_targetIds into m_elements3d and m_responderIds into m_responders3d through
		/// GetElementByTutorialId. A failure logs, calls End(false) and returns early, leaving
		/// later arrays unbuilt; Execute checks m_running afterwards to notice this. With
		/// errorOnNone false, having no target ids or no found targets is tolerated.
		/// </summary>
		protected virtual void CollectMouseResponders (bool errorOnNone = true)
		{
			int i = 0;

			// Targets
			m_elements3d = Array_fn.Array ();
			if (m_targetIds != null)
			{
				for (i = 0; i < m_targetIds.length; ++i)
				{
					string elemId = (string)m_targetIds [i];
					RxUI3DElement targetElem3d = RxUI3DStage.instance.GetElementByTutorialId (elemId);
					if (targetElem3d == null)
					{
						if(m_requireAllElements)
						{
							RxLog.Error ("UIScriptRunner: Couldn't load element", Object_fn.Object (new string[] {"elementId", "xmlData", "scriptName", "tutorialId"},
																									new object[] {elemId, m_xmlData.toString (), m_scriptRunner.GetScriptName (), m_scriptRunner.GetTutorialId ()}));
							End (false);
							return;
						}

						continue;
					}

					// Listen for removal from stage
					targetElem3d.addEventListener (flash.events.Event.REMOVED_FROM_STAGE, new System.Action<flash.events.Event> (OnUIElementRemovedFromStage), false, 0, true);

					m_elements3d.push (targetElem3d);
				}
			}
			else if(errorOnNone)
			{
				RxLog.Error ("UIScriptRunner: No valid targets", Object_fn.Object (new string[] {"xmlData", "scriptName", "tutorialId"},
																									  new object[] {m_xmlData.toString (), m_scriptRunner.GetScriptName (), m_scriptRunner.GetTutorialId ()}));
				End (false);
				return;
			}

			// Reached with an empty m_elements3d when requireAllElements is false and every id was
			// missing; this still aborts unless errorOnNone is false.
			if (errorOnNone)
			{
				// Error checking
				if (m_elements3d == null || m_elements3d.length == 0)
				{
					End (false);
					return;
				}
			}

			// Mouse Responders
			if (m_responderIds != null)
			{
				m_responders3d = Array_fn.Array ();
				foreach (object responder in m_responderIds)
				{
					string responderId = PSConverter.ToString (responder);
					// Unlike targets, a missing responder aborts the command regardless of
					// m_requireAllElements.
					RxUI3DElement respElem3d = RxUI3DStage.instance.GetElementByTutorialId (responderId);
					if (respElem3d == null)
					{
						RxLog.Error ("UIScriptRunner: Couldn't load element", Object_fn.Object (new string[] {"elementId", "xmlData", "scriptName", "tutorialId"},
																									new object[] {responderId, m_xmlData.toString (), m_scriptRunner.GetScriptName (), m_scriptRunner.GetTutorialId ()}));
						End (false);
						return;
					}

					m_responders3d.push(respElem3d);
				}
			}
			else
			{
				// With no mouseresponders3d, the responders are the very same array object as the
				// targets, so clicks on any target or its descendants count.
				m_responders3d = m_elements3d;
			}
		}

		/// <summary>
		/// Targets must be resolved first, because the hide-condition listeners, tooltip and
		/// spotlight set up below all read m_elements3d and m_responders3d.
		/// </summary>
		public override void Execute ()
		{
			// Do error checking on targets and responders
			CollectMouseResponders ();
			if (!m_running)
				return;

			// Figure out the way we can hide the spotlighting
			if (m_hideCondition == "click" || m_hideCondition == "mousedown")
			{
				// Keyclicks go to OnTutorialEvent, which forwards those from responders to
				// OnTargetClicked. A target that is already invisible ends the command as
				// completed at once.
				foreach (RxUI3DElement elem3d in m_elements3d)
				{
					elem3d.addEventListener ("keyclick", new System.Action<flash.events.Event> (OnTutorialEvent), false, 0, true);
					if (!elem3d.visible)
						End (true);
				}
			}
			else if (m_hideCondition == "tutorialevent")
			{
				// Without tutorialtarget3d, the first elementid3d id is used: elementid3d="a,b"
				// gives "a". The id is looked up first as a 3D UI element, then as the event
				// dispatcher of the first actor with that entity id.
				if (m_tutorialTargetId == null && m_targetIds.length > 0)
					m_tutorialTargetId = (string)m_targetIds [0];

				m_tutorialTarget3d = RxUI3DStage.instance.GetElementByTutorialId (m_tutorialTargetId);
				if (m_tutorialTarget3d == null)
				{
					RxActor actor3d = RxActor.GetFirstActorWithEntityId (m_tutorialTargetId);
					if (actor3d != null)
					{
						m_tutorialTarget3d = actor3d.GetEventDispatcher ();
					}
				}
				if (m_tutorialTarget3d == null)
				{
					RxLog.Error ("UIScriptRunner: Couldn't load tutorial target", Object_fn.Object (new string[] {"elementId", "xmlData"}, new object[] {m_tutorialTargetId, m_xmlData.toString ()}));
					End (false);
					return;
				}

				// Unlike the weak-reference element listeners, this one holds a strong reference,
				// so End has to remove it explicitly.
				m_tutorialTarget3d.addEventListener (m_eventName, new System.Action<flash.events.Event> (OnTutorialEvent), false, 0, false);
			}

			if (m_elements3d != null && m_elements3d.length > 0)
			{
				if (!string.IsNullOrEmpty (m_textId))
				{
					ShowTooltip ();
				}

				// Spotlight
				if (m_showSpotlight)
				{
					// Spotlight of targets
					RxUI3DStage.ShowSpotlight (this, m_elements3d, null,
											   Array_fn.Array (new Point[]{m_spotlightOffset}),
											   Array_fn.Array (new string[]{m_spotlightType}),
											   m_spotlightSizes);
					// Mouse input is restricted to the responders while the spotlight is up; End
					// passes null to clear the restriction.
					RxUI3DStage.instance.RestrictMouseEventsToTargets (m_responders3d);

					// Listen to dialog accept, if that's our hide condition
					if (m_hideCondition == "buttonclick" && m_tooltip3d != null)
					{
						// If the tooltip's children already exist, its accept button is registered
						// now; otherwise registration waits for RxChildrenCreated.
						if (m_tooltip3d.IsChildrenCreated ())                        
							OnTooltipCreated (null);
						else
							m_tooltip3d.addEventListener ("RxChildrenCreated", new System.Action<RxUIEvent> (OnTooltipCreated), false, 0, true);
					}
				}

				// Mouse responders
				string listenEvent = m_hideCondition != "click" ? MouseEvent.MOUSE_DOWN : MouseEvent.CLICK;
				// CLICK is used only for the "click" condition; every other condition, including
				// none, listens on MOUSE_DOWN. End recomputes the same choice to remove these
				// listeners.
				foreach (RxUI3DElement elem3d in m_elements3d)
				{
					elem3d.addEventListener (listenEvent, new System.Action<flash.events.Event> (OnTargetClicked), false, 0, true);
					// With allowdrag="false", dragging is disabled on each target, and End
					// re-enables it.
					if (!m_allowDragAndDrop)
						Rx3DDragManager.DisableDragForElement (elem3d);
				}
				if (m_responders3d != null)
				{
					foreach (RxUI3DElement resp3d in m_responders3d)
					{
						resp3d.addEventListener (listenEvent, new System.Action<flash.events.Event> (OnTargetClicked), false, 0, true);
					}
				}
			}
		}

		/// <summary>
		/// Also called directly with null. The listener is removed either way, so a later
		/// RxChildrenCreated doesn't register the button again.
		/// </summary>
		private void OnTooltipCreated (RxUIEvent e)
		{
			m_tooltip3d.removeEventListener ("RxChildrenCreated", new System.Action<RxUIEvent> (OnTooltipCreated), false);

			// Add the accept button as a possible mouse target so that when we want the user
			// to accept or continue, they can still activate this button.
			if (m_tooltip3d.GetAcceptButton () != null)
				RxUI3DStage.instance.AddPossibleMouseTarget (m_tooltip3d.GetAcceptButton ());
		}

		/// <summary>
		/// Handles visibility changes of the tooltip anchor. If ShowTooltip found the anchor
		/// hidden, the tooltip is created the first time the anchor becomes visible; after that the
		/// tooltip's visibility follows the anchor's gpuVars.visible.
		/// </summary>
		private void OnTooltipAnchorVisibilityChanged (flash.events.Event e)
		{
			if (m_running)
			{
				RxUI3DElement elem3d = e.target as RxUI3DElement;
				if (elem3d != null)
				{
					if (elem3d.gpuVars.visible && m_tooltip3d == null)
					{
						ShowTooltip ();

						// Listen to dialog accept, if that's our hide condition
						if (m_hideCondition == "buttonclick" && m_tooltip3d != null)
						{
							if (m_tooltip3d.IsChildrenCreated ())                        
								OnTooltipCreated (null);
							else
								m_tooltip3d.addEventListener ("RxChildrenCreated", new System.Action<RxUIEvent> (OnTooltipCreated), false, 0, true);
						}
					}

					if (m_tooltip3d != null)
						m_tooltip3d.visible = elem3d.gpuVars.visible;
				}
			}
		}

		/// <summary>
		/// Any target leaving the stage aborts the step as not completed.
		/// </summary>
		protected virtual void OnUIElementRemovedFromStage (flash.events.Event e)
		{
			End (false);
		}

		/// <summary>
		/// Matches by reference against the resolved UI element or actor dispatcher, and is false
		/// when none was resolved.
		/// </summary>
		protected virtual bool IsValidTutorialTarget (object target)
		{
			return m_tutorialTarget3d != null && m_tutorialTarget3d == target;
		}

		protected virtual bool IsValidTutorialEvent (string eventName)
		{
			return m_eventName != null && m_eventName == eventName;
		}

		/// <summary>
		/// Anchors to the first target only. It always subscribes to that anchor's visibility
		/// changes, but creates and shows the tooltip only if the anchor is visible now.
		/// </summary>
		protected virtual void ShowTooltip ()
		{
			if (!m_running)
				return;

			RxUI3DElement elem3d = m_elements3d != null ? m_elements3d [0] as RxUI3DElement : null;
			if (elem3d != null)
			{
				elem3d.addEventListener ("RxLocalOrParentVisibilityChanged", new System.Action<flash.events.Event> (OnTooltipAnchorVisibilityChanged), false, 0, true);
				if (elem3d.gpuVars.visible)
				{
					CreateTooltip ();
					if (m_tooltip3d != null)
					{
						// A spotlight forces ACTIVE_DIALOG_LAYER even when tooltiplayer was given.
						// Otherwise an unset layer (-1) becomes the anchor's root layer index.
						if (m_showSpotlight)
							m_tooltipLayer = ACTIVE_DIALOG_LAYER;
						else if (m_tooltipLayer == -1)
							m_tooltipLayer = elem3d.GetIndexOfRootLayer ();

						m_tooltip3d.Show (true, m_tooltipLayer);
						m_tooltip3d.SetAutoHideDuration (m_duration);
						m_tooltip3d.AnchorToUIElement (elem3d, m_tooltipPlacement, m_anchorPoint, false);
					}
				}
			}

		}

		/// <summary>
		/// Builds and configures the tooltip without showing it. Names come from the shared
		/// counter: with script name "intro", the first tooltip is "tutorialTooltip_intro_0" and
		/// the next "tutorialTooltip_intro_1".
		/// </summary>
		protected virtual void CreateTooltip ()
		{
			string tooltipId = "tutorialTooltip";
			if (m_scriptRunner != null)
				tooltipId += "_" + m_scriptRunner.GetScriptName ();

			if (!s_tooltipCount.hasOwnProperty (tooltipId))
				s_tooltipCount [tooltipId] = 0;
			int count = PSConverter.ToInt (s_tooltipCount [tooltipId]);
			s_tooltipCount [tooltipId] = count + 1;
			tooltipId += "_" + count;

			m_tooltip3d = new RxTutorialTooltip ("tooltips", "tutorialTooltip/tutorialTooltip", false);
			m_tooltip3d.name = tooltipId;

			m_tooltip3d.SetData (m_textId);
			m_tooltip3d.SetArrowVisible (m_showArrows != null && PSConverter.ToBoolean (m_showArrows [0]));
			
			m_tooltip3d.SetPositionOffset (m_tooltipOffset);
			
			if (!string.IsNullOrEmpty (m_buttonTextId))
			{
				m_tooltip3d.SetButtonLabelId (m_buttonTextId);
			}
			if (!string.IsNullOrEmpty (m_missionIcon))
			{
				m_tooltip3d.SetIconUrl ("icons/quest/" + m_missionIcon + ".jxr");
			}

			// Removal of the tooltip only ends the command when it has a positive duration, a
			// close button, or the buttonclick hide condition.
			if (m_duration > 0 || m_showCloseButton || m_hideCondition == "buttonclick")
			{
				m_tooltip3d.addEventListener (flash.events.Event.REMOVED_FROM_STAGE, new System.Action<flash.events.Event> (OnTooltipRemovedFromStage), false, 0, true);
			}
		}

		/// <summary>
		/// The m_running check skips the whole teardown when the command isn't running.
		/// </summary>
		public override void End (bool markCompleted)
		{
			if (!m_running)
				return;

			// Tooltip
			if (m_tooltip3d != null)
			{
				m_tooltip3d.removeEventListener ("RxChildrenCreated", new System.Action<RxUIEvent> (OnTooltipCreated), false);
				m_tooltip3d.removeEventListener (flash.events.Event.REMOVED_FROM_STAGE, new System.Action<flash.events.Event> (OnTooltipRemovedFromStage), false);

				m_tooltip3d.Hide (true);

				RxUI3DElement elem3d = m_elements3d != null && m_elements3d.length > 0 ? m_elements3d [0] as RxUI3DElement : null;
				if (elem3d != null && m_tooltip3d != null)
				{
					m_tooltip3d.CleanUIAnchor (elem3d);
				}
				m_tooltip3d = null;
			}

			// Targets
			string listenEvent = m_hideCondition == null || m_hideCondition != "click" ? MouseEvent.MOUSE_DOWN : MouseEvent.CLICK;
			// The removals must use the same event type and handlers that Execute and
			// CollectMouseResponders added, or those listeners would stay attached.
			if (m_elements3d != null && m_elements3d.length > 0)
			{
				foreach (RxUI3DElement elem3d in m_elements3d)
				{
					if(elem3d != null)
					{
						elem3d.removeEventListener (listenEvent, new System.Action<flash.events.Event> (OnTargetClicked), false);
						elem3d.removeEventListener ("keyclick", new System.Action<flash.events.Event> (OnTutorialEvent), false);
						elem3d.removeEventListener (flash.events.Event.REMOVED_FROM_STAGE, new System.Action<flash.events.Event> (OnUIElementRemovedFromStage), false);
						if (!m_allowDragAndDrop)
							Rx3DDragManager.EnableDragForElement (elem3d);
					}
					else
						RxLog.Info("element is null");
				}
				m_elements3d = null;
			}

			// Tutorial Target
			if (m_tutorialTarget3d != null)
				m_tutorialTarget3d.removeEventListener (m_eventName, new System.Action<flash.events.Event> (OnTutorialEvent), false);

			// Spotlight targets
			RxUI3DStage.HideSpotlight (this);
			if(RxUI3DStage.instance != null)
				RxUI3DStage.instance.RestrictMouseEventsToTargets (null);
			else
				RxLog.Info("RxUI3DStage.instance is null");

			// Complete command
			Complete (markCompleted);
		}

		/// <summary>
		/// True when target is one of the elements in targetArray or is contained in one, so clicks
		/// on a child of a highlighted element count. A null target never matches, and non-element
		/// entries are skipped.
		/// </summary>
		protected virtual bool IsValidTarget3D (RxUI3DElement target, Array targetArray)
		{
			if (target == null) return false;
			int count = (int)targetArray.length;
			for (int i = 0; i < count; ++i)
			{
				RxUI3DElement t = targetArray [i] as RxUI3DElement;
				if(t != null)
				{
					if (target == t || t.contains (target))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Only the click and mousedown conditions end the step here; under other conditions,
		/// clicks on responders have no effect.
		/// </summary>
		protected virtual void OnTargetClicked (flash.events.Event e)
		{
			if (IsValidTarget3D (e.target as RxUI3DElement, m_responders3d))
			{
				if (m_hideCondition == "click" || m_hideCondition == "mousedown")
				{
					End (true);
				}
			}
		}

		/// <summary>
		/// Completes on removal unless the condition is buttonclick and the accept button wasn't
		/// clicked, for example removal by duration or close button; that case ends as not
		/// completed.
		/// </summary>
		protected virtual void OnTooltipRemovedFromStage (flash.events.Event e)
		{
			bool completeOnRemoval = false;
			if (m_tooltip3d != null)
			{
				if (m_hideCondition != "buttonclick" || m_tooltip3d.WasButtonClicked ())
				{
					completeOnRemoval = true;
				}
			}

			End (completeOnRemoval);
		}

		/// <summary>
		/// For tutorialevent, both the dispatcher and the event type must match. Otherwise only a
		/// keyclick from a responder or one of its descendants is forwarded to OnTargetClicked.
		/// </summary>
		protected virtual void OnTutorialEvent (flash.events.Event e)
		{
			if (m_hideCondition == "tutorialevent")
			{
				if (IsValidTutorialTarget (e.target) && IsValidTutorialEvent (e.type))
				{
					End (true);
				}
			}
			else
			{
				if ((IsValidTarget3D (e.target as RxUI3DElement, m_responders3d) && e.type == "keyclick"))
				{
					OnTargetClicked (e);
				}
			}
		}
	}
}
