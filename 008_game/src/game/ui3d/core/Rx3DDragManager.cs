/*
 * A static drag-and-drop coordinator for 3D UI elements. BeginDrag records the drag state, then
 * either starts the drag at once or leaves it pending until Update sees the mouse move past the
 * threshold, or a stage mouse-up cancels it. ExecuteDrag shows the drag image and wires every
 * target registered for the drag type so that a mouse-up or click calls OnDrop. OnDrop and
 * OnStageUp then accept the drop, switch to click mode, or call EndDrag, which may play a feedback
 * tween before CompleteDragProccess resets the shared static state. Initialize must run first,
 * since it alone creates the event dispatcher that later calls use.
 */
using System;
using engine.tween;
using System.Collections.Generic;
using flash.ui;
using flash.events;
using flash.geom;
using flash.display;
using flash.text;
using flash.utils;
using engine.core;
using game.ui.core;
using game.ui.events;
using game.ui3d.controls;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using _AS3_Rx3DDragManager_1238;
namespace game.ui3d.core
{
	public class Rx3DDragManager : _root.Object
	{
		/// <summary>
		/// All members are static, so creating an instance is refused.
		/// </summary>
		public Rx3DDragManager() {
			throw new Error("Rx3DDragManager cannot be instantiated");
		}
		
		/// <summary>
		/// Replaces the target registry with a new weak-keyed dictionary, so registrations made
		/// before this call are dropped.
		/// </summary>
		public static void Initialize()
		{
			SetTypeDictionary(new Dictionary(true));
			s_eventDispatcher = new EventDispatcher();
		}
		
		/// <summary>
		/// Creates the registry holder lazily, so the registry can be read or replaced before
		/// Initialize has run.
		/// </summary>
		private static void SetTypeDictionary(Dictionary dictionary) {
			if (s_typeDictionaryObject == null) {
				s_typeDictionaryObject = new TypeDictionaryObject();
			}
			s_typeDictionaryObject.Set(dictionary);
		}
		
		private static Dictionary GetTypeDictionary() {
			if (s_typeDictionaryObject == null) {
				s_typeDictionaryObject = new TypeDictionaryObject();
			}
			return s_typeDictionaryObject.Get();
		}
		
		/// <summary>
		/// This only gates BeginDrag, so a drag already under way is not stopped.
		/// </summary>
		public static void SetDragEnabled(bool value)
		{
			s_dragEnabled = value;
		}
		
		/// <summary>
		/// Disables drag by counting per element, so calls can nest: disabling twice stores 2, and
		/// one EnableDragForElement leaves 1, which still blocks BeginDrag.
		/// </summary>
		public static void DisableDragForElement(RxUI3DElement element)
		{
			if (s_ignoreDragForTargets == null)
			{
				s_ignoreDragForTargets = new Dictionary(true);
			}

			if (!PSUnaryOperation.UntypedEqualsNull(s_ignoreDragForTargets[element]))
			{
				s_ignoreDragForTargets[element] = PSBinaryOperation.AdditionObjInt(s_ignoreDragForTargets[element], 1);
			}
			else
			{
				s_ignoreDragForTargets[element] = 1;
			}
		}
		
		public static void EnableDragForElement(RxUI3DElement element)
		{
			if (s_ignoreDragForTargets != null)
			{
				if (!PSUnaryOperation.UntypedEqualsNull(s_ignoreDragForTargets[element]))
				{
					s_ignoreDragForTargets[element] = PSBinaryOperation.SubtractionObjInt(s_ignoreDragForTargets[element], 1);
				}
				// The entry is deleted at zero or below, so BeginDrag's greater-than-zero check
				// finds nothing for the element.
				if (PSBinaryOperation.LessThanOrEqualObjInt(s_ignoreDragForTargets[element], 0))
				{
					Support.Delete(s_ignoreDragForTargets, element);
				}
			}
		}
		
		/// <summary>
		/// While this is set, OnDrop accepts drops only on this element; passing null lifts the
		/// restriction.
		/// </summary>
		public static void RestrictDropTargetToElement(RxUI3DElement element)
		{
			s_requiredDropTarget = element;
		}
		
		/// <summary>
		/// A duplicate registration is ignored. If a drag of this type is already running, the new
		/// target is wired at once so it can still take the drop.
		/// </summary>
		public static void RegisterDragTargetForType(RxUI3DElement @object, string type)
		{
			Dictionary typeDictionary = GetTypeDictionary();
			Vector<RxUI3DElement> vec = typeDictionary[type] as Vector<RxUI3DElement>;
			if ((vec == null))
			{
				vec = new Vector<RxUI3DElement>();
				typeDictionary[type] = vec;
			}
			if ((vec.indexOf(@object) == -1))
			{
				vec.push(@object);
			}
			if (IsDragging(type))
			{
				PrepareDragTarget(type, @object);
			}
		}
		
		public static void UnregisterDragTargetForType(RxUI3DElement @object, string type)
		{
			Dictionary typeDictionary = GetTypeDictionary();
			Vector<RxUI3DElement> vec = typeDictionary[type] as Vector<RxUI3DElement>;
			if (((vec == null) || (vec.length == 0)))
			{
				return;
			}
			if ((vec)!=null)
			{
				int index = vec.indexOf(@object);
				if ((index != -1))
				{
					vec.splice(index, 1);
				}
			}
		}
		
		/// <summary>
		/// A null type matches any drag; a type other than the current one always gives false.
		/// </summary>
		public static bool IsDragging(string dragType = null)
		{
			if ((dragType != null) && (dragType != s_dragType))
			{
				return false;
			}
			return s_dragging;
		}
		
		public static void addEventListener(string type, Delegate listener)
		{
			// The listener is held by a weak reference, so registering does not keep its owner
			// alive.
			s_eventDispatcher.addEventListener(type, listener, false, 0, true);
		}
		
		public static void removeEventListener(string type, Delegate listener)
		{
			s_eventDispatcher.removeEventListener(type, listener, false);
		}
		
		public static void dumpListeners()
		{
			s_eventDispatcher.dumpListeners();
		}
		
		/// <summary>
		/// The call is ignored while drag is disabled, while a drag is pending or running, or while
		/// the source element is disabled. On mobile the mode is forced to press-and-hold. Without
		/// startImmediately, the drag waits in the pending state, and the mouse-down position is
		/// kept for Update's threshold test.
		/// </summary>
		public static void BeginDrag(string dragType, RxUI3DElement dragTarget, object dragData, RxUI3DElement dragImage, string dragMode, Delegate feedbackFunction = null, bool startImmediately = false, bool centerDragImage = true)
		{
			if (!s_dragEnabled || s_dragPending || s_dragging)
			{
				return;
			}
			if ((s_ignoreDragForTargets != null) && PSBinaryOperation.GreaterThanObjInt(s_ignoreDragForTargets[dragTarget], 0))
			{
				return;
			}
			s_dragging = startImmediately;
			s_dragType = dragType;
			s_dragTarget = dragTarget;
			s_dragData = dragData;
			s_dragImage = dragImage;
			s_dragMode = dragMode;
			s_feedbackFunction = feedbackFunction;
			s_centerDragImage = centerDragImage;
			if (RxTarget.IsMobile())
			{
				s_dragMode = Rx3DDragManager.DRAG_MODE_DOWN;
			}
			RxUI3DStage stage = RxUI3DStage.instance;
			if ((s_dragImage)!=null)
			{
				// The image stops taking mouse input, so events under the pointer reach the
				// elements beneath it.
				s_dragImage.mouseEnabled = false;
				s_dragImage.mouseChildren = false;
				SetDragImagePosition(stage.mouseX, stage.mouseY);
			}
			if (s_dragging)
			{
				ExecuteDrag();
			}
			else
			{
				s_dragPending = true;
				stage.addEventListener(MouseEvent.MOUSE_UP, new Action<Event>(OnStageUp), false, 0, true);
				s_mouseDownPosition = new Point(stage.mouseX, stage.mouseY);
			}
		}
		
		/// <summary>
		/// Also used by the immediate path of BeginDrag, so the stage mouse-up listener is added
		/// here too.
		/// </summary>
		private static void ExecuteDrag()
		{
			s_dragging = true;
			if ((s_dragImage)!=null)
			{
				RxUI3DStage.instance.AddElementToLayer(s_dragImage, 10, -1);
			}
			PrepareDragTargets(s_dragType);
			RxUI3DStage.instance.addEventListener(MouseEvent.MOUSE_UP, new Action<Event>(OnStageUp), false, 0, true);
			RxUICursor.SetState("dragging", 2);
			RxUICursor.LockCursor();
			DispatchDragEvent("dragBegin");
		}
		
		/// <summary>
		/// Switches to click mode, then detaches itself from the drag source, so it runs at most
		/// once per attachment.
		/// </summary>
		protected static void OnClickWhenDown(RxMouseEvent @event)
		{
			ToggleClickMode();
			s_dragTarget.removeEventListener(MouseEvent.CLICK, new Action<RxMouseEvent>(OnClickWhenDown), false);
		}
		
		/// <summary>
		/// Centering subtracts half the size; for example, a 40x20 image at mouse (100, 50) is
		/// placed at (80, 40).
		/// </summary>
		private static void SetDragImagePosition(double x, double y)
		{
			if ((s_dragImage)!=null)
			{
				if (s_centerDragImage)
				{
					s_dragImage.x = x - (s_dragImage.width * 0.5);
					s_dragImage.y = y - (s_dragImage.height * 0.5);
				}
				else
				{
					s_dragImage.x = x;
					s_dragImage.y = y;
				}
			}
		}
		
		/// <summary>
		/// Must be called each frame while NeedsUpdate is true. During a drag the image follows the
		/// mouse unless a feedback tween owns it.
		/// </summary>
		public static void Update()
		{
			RxUI3DStage stage = RxUI3DStage.instance;
			if (s_dragging)
			{
				if (((s_feedbackTween == null)) && ((s_dragImage)!=null))
				{
					SetDragImagePosition(stage.mouseX, stage.mouseY);
				}
			}
			else if (s_dragPending)
			{
				double diffX = _root.Math.abs((stage.mouseX - s_mouseDownPosition.x));
				double diffY = _root.Math.abs((stage.mouseY - s_mouseDownPosition.y));
				// Either axis must exceed the threshold. With a threshold of 15, a move of 16 in x
				// and 0 in y starts the drag, but a move of exactly 15 does not.
				if (((diffX > Rx3DDragManager.DRAG_THRESHOLD)) || ((diffY > Rx3DDragManager.DRAG_THRESHOLD)))
				{
					ExecuteDrag();
					s_dragPending = false;
				}
			}
		}
		
		/// <summary>
		/// Ends both a pending and a running drag. dragEnd and target cleanup happen only if the
		/// drag really ran, so a cancelled pending drag sends no dragEnd. s_dragType and
		/// s_requiredDropTarget are not reset here.
		/// </summary>
		private static void CompleteDragProccess()
		{
			RxUI3DStage.instance.removeEventListener(MouseEvent.CLICK, new Action<RxMouseEvent>(OnDrop), false);
			RxUI3DStage.instance.removeEventListener(MouseEvent.MOUSE_UP, new Action<RxMouseEvent>(OnDrop), false);
			RxUICursor.UnlockCursor();
			RxUICursor.SetState(null, 2);
			if (s_dragging)
			{
				s_dragging = false;
				s_dragData = null;
				// This runs before the state reset below, while s_dragType still selects the
				// targets to clean.
				CleanDragTargets();
				if ((s_dragImage)!=null)
				{
					s_dragImage.removeFromParent();
				}
				DispatchDragEvent("dragEnd");
			}
			s_dragData = null;
			s_dragging = false;
			s_feedbackTween = null;
			s_feedbackFunction = null;
			s_dragMode = null;
			s_dragTarget = null;
			s_dropTarget = null;
			s_dragImage = null;
		}
		
		/// <summary>
		/// The list is looked up by s_dragType, while each target receives the passed type.
		/// </summary>
		private static void PrepareDragTargets(string type)
		{
			Dictionary typeDictionary = GetTypeDictionary();
			Vector<RxUI3DElement> vec = typeDictionary[s_dragType] as Vector<RxUI3DElement>;
			if ((vec == null))
			{
				return;
			}
			foreach (RxUI3DElement target in vec)
			{
				PrepareDragTarget(type, target);
			}
		}
		
		/// <summary>
		/// Each call runs the target's OnDragBegin again. In click mode the mouse-up listener is
		/// swapped for a click listener, so the next click rather than a release performs the drop.
		/// </summary>
		private static void PrepareDragTarget(string type, RxUI3DElement target)
		{
			target.OnDragBegin(type, s_dragTarget, s_dragData);
			if (s_dragMode != Rx3DDragManager.DRAG_MODE_CLICK)
			{
				target.addEventListener(MouseEvent.MOUSE_UP, new Action<RxMouseEvent>(OnDrop), false, 0, true);
			}
			else
			{
				target.removeEventListener(MouseEvent.MOUSE_UP, new Action<RxMouseEvent>(OnDrop), false);
				target.addEventListener(MouseEvent.CLICK, new Action<RxMouseEvent>(OnDrop), false, 0, true);
			}
		}
		
		/// <summary>
		/// Also removes the stage mouse-up handler, so stage releases stop reaching OnStageUp once
		/// the drag is over.
		/// </summary>
		private static void CleanDragTargets()
		{
			RxUI3DStage.instance.removeEventListener(MouseEvent.MOUSE_UP, new Action<Event>(OnStageUp), false);
			Dictionary typeDictionary = GetTypeDictionary();
			Vector<RxUI3DElement> vec = typeDictionary[s_dragType] as Vector<RxUI3DElement>;
			if ((vec == null))
			{
				return;
			}
			foreach (RxUI3DElement target in vec)
			{
				target.OnDragEnd(s_dragType);
				target.removeEventListener(MouseEvent.MOUSE_UP, new Action<RxMouseEvent>(OnDrop), false);
				target.removeEventListener(MouseEvent.CLICK, new Action<RxMouseEvent>(OnDrop), false);
			}
		}
		
		/// <summary>
		/// Ends the drag when it is released away from every registered target, but in auto mode
		/// with an object under the pointer it switches to click mode instead. Over a clickable
		/// button only auto mode reacts, by switching to click mode. Releases over a valid target
		/// are left to OnDrop.
		/// </summary>
		private static void OnStageUp(Event e)
		{
			RxMouseEvent mouseEvent = e as RxMouseEvent;
			if (s_dragging)
			{
				bool endDrag = false;
				Dictionary typeDictionary = GetTypeDictionary();
				Vector<RxUI3DElement> vec = typeDictionary[s_dragType] as Vector<RxUI3DElement>;
				if ((vec == null))
				{
					EndDrag(null, true);
					return;
				}
				if (IsEventTargetAClickableButton(mouseEvent.relatedObject))
				{
					endDrag = (s_dragMode == Rx3DDragManager.DRAG_MODE_AUTO);
				}
				else
				{
					RxUI3DElement target = FindDropTarget(mouseEvent.relatedObject as RxUI3DElement, vec);
					if ((target == null))
					{
						endDrag = true;
					}
				}
				if (endDrag)
				{
					if ((s_dragMode != Rx3DDragManager.DRAG_MODE_AUTO) || mouseEvent.relatedObject == null)
					{
						EndDrag(null, true);
					}
					else
					{
						ToggleClickMode();
					}
				}
			}
			else if (s_dragPending)
			{
				s_dragPending = false;
				CompleteDragProccess();
			}
		}
		
		/// <summary>
		/// Used when auto mode falls back to click mode: the targets are rewired so the next click
		/// drops.
		/// </summary>
		private static void ToggleClickMode()
		{
			Rx3DDragManager.s_dragMode = Rx3DDragManager.DRAG_MODE_CLICK;
			Rx3DDragManager.PrepareDragTargets(Rx3DDragManager.s_dragType);
		}
		
		/// <summary>
		/// Returns the element itself if it is registered, or else the first registered element
		/// that contains it. For example, an icon inside a registered slot resolves to that slot.
		/// Null or unmatched input gives null.
		/// </summary>
		private static RxUI3DElement FindDropTarget(RxUI3DElement target, Vector<RxUI3DElement> typeVector)
		{
			if ((target)!=null)
			{
				if ((typeVector.indexOf(target) == -1))
				{
					foreach (RxUI3DElement element in typeVector)
					{
						if (element.contains(target))
						{
							return element;
						}
					}
				}
				else
				{
					return target;
				}
			}
			return null;
		}
		
		private static bool IsEventTargetAClickableButton(object target)
		{
			return target is RxButton && (target as RxButton).IsClickableWhenDragging();
		}
		
		/// <summary>
		/// Dropping back on the drag source cancels the drag. Acceptance needs both the
		/// required-target check and the target's AcceptDrop. A refused or missed drop falls back
		/// to click mode in auto mode and otherwise ends the drag.
		/// </summary>
		private static void OnDrop(RxMouseEvent @event)
		{
			Dictionary typeDictionary = GetTypeDictionary();
			Vector<RxUI3DElement> vec = typeDictionary[s_dragType] as Vector<RxUI3DElement>;
			RxUI3DElement dropTarget = FindDropTarget(@event.target as RxUI3DElement, vec);
			if ((dropTarget != null) && !IsEventTargetAClickableButton(@event.target))
			{
				if ((dropTarget == s_dragTarget))
				{
					EndDrag(null, true);
					return;
				}
				bool dropAccepted = (((s_requiredDropTarget == null) || (s_requiredDropTarget == dropTarget))) && dropTarget.AcceptDrop(s_dragType, s_dragData, @event);
				if (dropAccepted)
				{
					// This keeps the event from reaching further listeners, such as the stage's
					// mouse-up handler.
					@event.stopImmediatePropagation();
					if (s_eventDispatcher.hasEventListener("dragAccepted"))
					{
						// s_dropTarget is set only when someone listens, so it is filled in just
						// for dragAccepted events.
						s_dropTarget = dropTarget;
						DispatchDragEvent("dragAccepted");
					}
					CompleteDragProccess();
				}
				else if (s_dragMode == Rx3DDragManager.DRAG_MODE_AUTO)
				{
					ToggleClickMode();
				}
				else
				{
					EndDrag(null, true);
				}
			}
			else if (s_dragMode == Rx3DDragManager.DRAG_MODE_AUTO)
			{
				ToggleClickMode();
			}
			else
			{
				EndDrag(null, true);
			}
		}
		
		/// <summary>
		/// A type that differs from the current drag makes the call do nothing. With feedback
		/// requested and a feedback function set, cleanup waits until the tween finishes.
		/// </summary>
		public static void EndDrag(string type = null, bool playFeedback = true)
		{
			if (type != null && type != s_dragType)
			{
				return;
			}
			if (s_eventDispatcher.hasEventListener("dragCanceled"))
			{
				DispatchDragEvent("dragCanceled");
			}
			if ((playFeedback) && ((s_feedbackFunction)!=null))
			{
				PlayFeedback();
			}
			else
			{
				CompleteDragProccess();
			}
		}
		
		/// <summary>
		/// Calls the feedback function with the drag image and treats its result as a Tween whose
		/// onComplete finishes the drag. If there is no image or no Tween comes back, the drag
		/// finishes at once.
		/// </summary>
		private static void PlayFeedback()
		{
			if ((s_dragImage)!=null)
			{
				s_feedbackTween = new PSInvoke(1).InvokeFunc1<RxUI3DElement, object>(s_feedbackFunction, s_dragImage) as Tween;
			}
			if (s_feedbackTween != null)
			{
				new PSSetMember("onComplete").SetMemberToReference<Action>(s_feedbackTween.vars, new Action(OnFeedbackComplete));
			}
			else
			{
				OnFeedbackComplete();
			}
		}
		
		private static void OnFeedbackComplete()
		{
			CompleteDragProccess();
		}
		
		private static void DispatchDragEvent(string type)
		{
			if (s_eventDispatcher.hasEventListener(type))
			{
				// The event is built only when listeners exist and copies the current static
				// state; s_dropTarget is set only for accepted drops.
				RxDragEvent dragEvent = new RxDragEvent(type, false, false);
				dragEvent.dragType = s_dragType;
				dragEvent.dragData = s_dragData;
				dragEvent.dragTarget = s_dragTarget;
				dragEvent.dropTarget = s_dropTarget;
				s_eventDispatcher.dispatchEvent(dragEvent);
			}
		}
		
		/// <summary>
		/// Is true from BeginDrag until CompleteDragProccess clears the mode, so it covers both the
		/// pending phase and the dragging phase.
		/// </summary>
		public static bool NeedsUpdate()
		{
			return s_dragMode != null;
		}
		
		public static RxUI3DElement GetDragTarget()
		{
			return s_dragTarget;
		}
		
		public static object GetDragData()
		{
			return s_dragData;
		}
		
		/// <summary>
		/// This is the distance on either axis, in stage mouse coordinates, that a pending drag
		/// must exceed before it starts.
		/// </summary>
		public const int DRAG_THRESHOLD = 15;
		public const string DRAG_TYPE_INVENTORY_ITEM = "inventory";
		public const string DRAG_TYPE_SKILL_ITEM = "skill";
		public const string DRAG_TYPE_ACTION_BAR_SKILL = "actionbarskill";
		public const string DRAG_TYPE_ACTION_BAR_ITEM = "actionbaritem";
		public const string DRAG_TYPE_PET_ICON = "petIcon";
		public const string DRAG_MODE_DOWN = "dragModeDown";
		public const string DRAG_MODE_CLICK = "dragModeClick";
		public const string DRAG_MODE_AUTO = "dragModeAuto";
		private const int DRAG_DELAY = 300;
		private static bool s_centerDragImage = true;
		private static bool s_dragEnabled = true;
		private static TypeDictionaryObject s_typeDictionaryObject;
		private static bool s_dragging = false;
		private static EventDispatcher s_eventDispatcher;
		private static string s_dragType;
		private static RxUI3DElement s_dragTarget;
		private static object s_dragData;
		private static RxUI3DElement s_dragImage;
		private static RxUI3DElement s_dropTarget;
		private static string s_dragMode;
		private static Tween s_feedbackTween;
		private static Delegate s_feedbackFunction;
		private static bool s_dragPending = false;
		private static Point s_mouseDownPosition;
		private static RxUI3DElement s_requiredDropTarget;
		/// <summary>
		/// Maps each element to its disable count and uses weak keys; elements with no entry are
		/// draggable.
		/// </summary>
		private static Dictionary s_ignoreDragForTargets;
	}
}
