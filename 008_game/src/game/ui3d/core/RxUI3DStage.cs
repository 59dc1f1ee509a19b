/*
 * Acts as the single root of the 3D UI: twelve layer containers are built as children, and each is
 * bound to its own render group alongside a viewport-mask group and an opaque-bitmap group.
 * Initialize must run before RenderStage, because it creates those render groups and records the
 * tick time. Each RenderStage call runs the layout passes and then the render pass over the tree,
 * and flushes every render group in list order. It then calls CommitMouseTarget, which turns the
 * element last passed to SetMouseTarget into roll, press, release, click, long-click and wheel
 * dispatches. The static spotlight and the restriction dictionaries limit which elements and
 * actors accept mouse input, and CheckKeys maps keyboard shortcuts to panel toggles.
 */
namespace game.ui3d.core {
	using System;
	using System.Collections.Generic;
	using ext = PlayScript.Expando;
	using dbg = PlayScript.Expando.debug;
	using PlayScript;
	using _root;
	using Object = _root.Object;
	using Array = _root.Array;


	using System.Runtime.CompilerServices;

	using flash;

	using flash.display;

	using flash.utils;

	using game;

	using game.actor;

	using game.core;

	using game.events;

	using game.graphics.away3d;

	using game.ui;

	using game.ui.core;

	using game.ui.events;

	using game.ui3d.controls;

	using game.ui3d.core;

	using game.ui3d.graphics;

	using game.ui3d.graphics.utils;

	using game.ui3d.hud;

	using game.ui3d.inventory;

	using game.ui3d.panels;

	using game.ui3d.skills;


	using game.ui3d.util;

	using RxUI = game.ui.core.RxUI;

	using engine;

	using engine.core;

	using engine.profile;

	using engine.social;

	using away3d;

	public class RxUI3DStage : RxUI3DElement {

		/// <summary>
		/// RenderStage stops once m_stackErrors exceeds this, so the third frame that starts with a
		/// non-empty state stack triggers the fatal UI error.
		/// </summary>
		private const int STACK_ERROR_LIMIT = 2;
		/// <summary>
		/// A release over a different element still clicks the pressed element if the press lasted
		/// less than this many milliseconds and no scroll started.
		/// </summary>
		private const double CLICK_THRESHOLD_MS = 150.0;
		/// <summary>
		/// Milliseconds of summed frame deltas a long-click target must stay armed before
		/// OnLongClick fires.
		/// </summary>
		private const int LONG_CLICK_DURATION = 800;

		private static RxUI3DStage s_instance = new RxUI3DStage();
		public static RxUI3DStage instance => s_instance;

		/// <summary>
		/// Gates HUD creation in InitializeTopLevelUI until SetUsable is called.
		/// </summary>
		private static bool s_usable = false;
		/// <summary>
		/// Shared by all callers; non-null means a spotlight is showing, and hiding it sets this
		/// back to null.
		/// </summary>
		private static RxSpotlight s_spotlight;
		/// <summary>
		/// getTimer value from the previous RenderStage, used to derive the frame delta passed to
		/// CommitMouseTarget.
		/// </summary>
		private int m_lastTickAt;

		private RxUIRenderStateManager m_renderStateManager = new RxUIRenderStateManager(16, 16);
		public virtual RxUIRenderStateManager stateManager => m_renderStateManager;

		private Vector<RxUI3DElement> m_layers;
		/// <summary>
		/// Per-layer hide counters, so nested hide requests need the same number of show requests
		/// before the layer reappears.
		/// </summary>
		private Vector<int> m_hideLayerCounts;

		private bool m_opaqueRenderingEnabled = true;
		private RxUIRenderGroup m_opaqueRenderGroup;
		private RxUIRenderGroup m_uiMaskRenderGroup;
		/// <summary>
		/// Kept ordered by the root layer recorded in m_renderGroupLayerMap and flushed in this
		/// order each frame.
		/// </summary>
		private Vector<RxUIRenderGroup> m_renderGroups;
		private int m_stackErrors;

		private bool m_mouseWasDown;
		private RxUI3DElement m_mouseTarget;
		private RxUI3DElement m_mouseDownTarget;
		private RxUI3DElement m_requestedMouseTarget;
		private RxUI3DElement m_longClickTarget;
		/// <summary>
		/// Reset to zero whenever a long-click target is armed, then grown by each frame delta.
		/// </summary>
		private double m_longClickTime = double.NaN;
		private double m_leftClickDuration;
		/// <summary>
		/// Set by OnScrollStart during a press, and blocks the quick-release click on the pressed
		/// element.
		/// </summary>
		private bool m_scrollingStartedDuringMouseDown;

		private bool m_rightMouseWasDown;
		private RxUI3DElement m_rightMouseDownTarget;

		private bool m_enableButtonClickThreshold = true;

		/// <summary>
		/// Weak-keyed set of elements allowed to take mouse events; null means UI input is
		/// unrestricted.
		/// </summary>
		private Dictionary m_possibleMouseTargets;
		/// <summary>
		/// Weak-keyed set of actors allowed to take mouse events; null means actors are
		/// unrestricted.
		/// </summary>
		private Dictionary m_possibleActorTargets;
		/// <summary>
		/// While true, each commit claims 3D UI focus even when nothing is hovered.
		/// </summary>
		private bool m_lockUIFocus;

		/// <summary>
		/// Stage pixels scaled into UI space, e.g. a stage x of 800 with an inverse scale factor of
		/// 0.5 gives 400.
		/// </summary>
		public virtual double mouseX => engine.core.RxStage.stage.mouseX * game.ui.core.RxUI.rootInverseScaleFactor;
		public virtual double mouseY => engine.core.RxStage.stage.mouseY * game.ui.core.RxUI.rootInverseScaleFactor;
		public virtual RxUI3DElement mouseOverTarget => m_mouseTarget;
		public virtual RxUI3DElement mouseDownTarget => m_mouseDownTarget;
		public virtual RxUI3DElement rightMouseDownTarget => m_rightMouseDownTarget;

		private bool m_childrenVisible = true;
		/// <summary>
		/// Pass index inside RenderStage, set to uint.MaxValue outside the pass loop.
		/// </summary>
		public uint m_currentRenderPass;
		/// <summary>
		/// With three passes, passes 0 and 1 are layout passes and pass 2 renders.
		/// </summary>
		public uint m_numRenderPasses = 3;

		private RxHud m_hud;

		/// <summary>
		/// Weak-keyed map from each layer render group to its root layer index, read by
		/// RegisterRenderGroup to find an insertion point.
		/// </summary>
		private Dictionary m_renderGroupLayerMap = new Dictionary(true);

		/// <summary>
		/// Layers are added as children in index order, so child index equals layer index, which
		/// SetLayerVisible and SetLayersVisible rely on through getChildAt.
		/// </summary>
		public RxUI3DStage()
		{
			name = "stage";

			m_layers = new Vector<RxUI3DElement>(12, true);
			m_hideLayerCounts = new Vector<int>(12, true);
			for (int i = 0; i < 12; i++)
			{
				RxUI3DElement layer = new RxUI3DElement();
				layer.mouseEnabled = false;
				layer.mouseChildren = true;
				layer.name = "toplayer" + i;
				addChild(layer);
				m_layers[i] = layer;
				m_hideLayerCounts[i] = 0;
			}

			m_renderGroups = new Vector<RxUIRenderGroup>(0, false);
			m_gpuVars.visible = true;
		}

		/// <summary>
		/// The mask and opaque groups are pushed first and have no layer-map entry, so the
		/// insertion search never stops at them and layer groups land after them in ascending layer
		/// order.
		/// </summary>
		public virtual void Initialize(RxRenderer renderer)
		{
			Stage3DProxy stage3DProxy = renderer.GetStage3DProxy();
			width = engine.core.RxStage.stage.stageWidth;
			height = engine.core.RxStage.stage.stageHeight;

			// Registered with a weak reference, so the listener does not keep the stage alive.
			RxGameEventDispatcher.instance.addEventListener(RxGameEventDispatcher.CHANGING_MAP, new Action<RxGameEvent>(OnChangingMap), false, 0, true);

			_SetStage(this, false);

			RxUIRenderLayer.LoadShaders(stage3DProxy);

			m_uiMaskRenderGroup = new RxUIRenderGroup(stage3DProxy);
			m_uiMaskRenderGroup.name = "viewportMasks";
			m_renderGroups.push(m_uiMaskRenderGroup);

			m_opaqueRenderGroup = new RxUIRenderGroup(stage3DProxy);
			m_opaqueRenderGroup.SetAlphaBlendingEnabledForBitmaps(false);
			m_opaqueRenderGroup.name = "opaque";
			m_renderGroups.push(m_opaqueRenderGroup);

			for (int i = 0; i < m_layers.length; i++)
			{
				RxUIRenderGroup renderGroup = new RxUIRenderGroup(stage3DProxy);
				renderGroup.name = "toplayer" + i;
				RegisterRenderGroup(renderGroup, i);
				RxUI3DElement layerContainer = m_layers[i];
				layerContainer.SetRenderGroup(renderGroup, false);
			}

			Rx3DDragManager.Initialize();
			Rx3DDialogManager.Initialize();

			m_lastTickAt = flash.utils.getTimer_fn.getTimer();
			RxXFLElement.InitializeMobileXFLNames();

			// Launch parameters replace both field defaults.
			m_enableButtonClickThreshold = RxLaunchParameters.GetBoolean("enableButtonClickThreshold");
			m_opaqueRenderingEnabled = RxLaunchParameters.GetBoolean("enableOpaqueRenderGroup");

			SetInitialized(true);
		}

		/// <summary>
		/// Inserts before the first group whose root layer is greater, so groups with equal layers
		/// keep registration order. For example, with layers [0,1,1,3] a new layer-1 group goes to
		/// index 3, ahead of the layer-3 group. A group that is already listed is ignored.
		/// </summary>
		public virtual void RegisterRenderGroup(RxUIRenderGroup newGroup, int rootLayer)
		{
			if (m_renderGroups.indexOf(newGroup) == -1)
			{
				m_renderGroupLayerMap[newGroup] = rootLayer;
				int currentInsertionIndex = 0;
				for (; currentInsertionIndex < m_renderGroups.length; currentInsertionIndex++)
				{
					RxUIRenderGroup renderGroup = m_renderGroups[currentInsertionIndex];
					if (m_renderGroupLayerMap[renderGroup] is int && (int)m_renderGroupLayerMap[renderGroup] > rootLayer)
						break;
				}
				m_renderGroups.splice(currentInsertionIndex, 0, newGroup);
			}
		}

		/// <summary>
		/// Disposes the group as it is removed; a group that is not registered is left untouched
		/// and not disposed.
		/// </summary>
		public virtual void UnregisterRenderGroup(RxUIRenderGroup group)
		{
			int index = m_renderGroups.indexOf(group);
			if (index != -1)
			{
				group.Dispose();
				PlayScript.Support.Delete(m_renderGroupLayerMap, group);
				m_renderGroups.splice(index, 1);
			}
		}

		/// <summary>
		/// Returns a copy, so callers cannot reorder the live flush list.
		/// </summary>
		public virtual Vector<RxUIRenderGroup> _DebugGetRenderGroups()
		{
			return m_renderGroups.concat();
		}

		/// <summary>
		/// Forces the spotlight off whatever its owner, since the map it points into is going away.
		/// </summary>
		protected virtual void OnChangingMap(RxGameEvent @event)
		{
			RxBitmap.ClearTemporaryAssetReferences();
			HideSpotlight(null, true);
		}

		public static void SetUsable()
		{
			s_usable = true;
		}

		public static bool IsUsable()
		{
			return s_usable;
		}

		public static bool IsEnabled()
		{
			return true;
		}

		/// <summary>
		/// With three passes this is true only for pass 1.
		/// </summary>
		public virtual bool IsLastLayoutPass()
		{
			return m_numRenderPasses - m_currentRenderPass == 2;
		}

		public virtual bool IsRenderPass()
		{
			return m_currentRenderPass == m_numRenderPasses - 1;
		}

		public virtual int GetCurrentRenderPass()
		{
			return (int)m_currentRenderPass;
		}

		/// <summary>
		/// An out-of-range layer index is dropped silently.
		/// </summary>
		public virtual void AddElementToLayer(RxUI3DElement element, int layerIndex, int childIndex = -1)
		{
			if (layerIndex < 0 || layerIndex >= m_layers.length)
			{
				return;
			}
			m_layers[layerIndex].addChildAt(element, childIndex);
		}

		public virtual void RemoveElementFromLayer(RxUI3DElement element)
		{
			element.removeFromParent();
		}

		/// <summary>
		/// Calls the element's own virtual handler first, except on the stage itself. It then
		/// builds an RxMouseEvent only when a listener for that type exists, which is how the stage
		/// reports its events.
		/// </summary>
		private void dispatchMouseEvent(RxUI3DElement target, string type, RxUI3DElement relatedObject, double duration = 0d)
		{
			if (target != this)
			{
				if (type == "rollOver")
				{
					target.OnMouseRollOver(relatedObject);
				}
				else if (type == "rollOut")
				{
					target.OnMouseRollOut(relatedObject);
				}
				else if (type == "mouseDown")
				{
					target.OnMouseDown();
				}
				else if (type == "mouseUp")
				{
					target.OnMouseUp();
				}
				else if (type == "click")
				{
					target.OnMouseClick();
				}
				else if (type == "longClick")
				{
					target.OnLongClick();
				}
				else if (type == "wheel")
				{
					// Passes the wheel total accumulated by RxMouse rather than a per-event delta.
					target.OnMouseWheel(RxMouse.wheelSum);
				}
			}
			if (target != null && target.hasEventListener(type))
			{
				target.dispatchEvent(new RxMouseEvent(type, relatedObject, duration));
			}
		}

		public virtual bool StackErrorCountLimitReached()
		{
			return m_stackErrors > STACK_ERROR_LIMIT;
		}

		/// <summary>
		/// Each frame must start and end with an empty render-state stack. The single state pushed
		/// here is popped after flushing, and any imbalance left by the passes throws at the end.
		/// </summary>
		public virtual void RenderStage(Stage3DProxy stage3DProxy)
		{
			int now = flash.utils.getTimer_fn.getTimer();
			int dt = now - m_lastTickAt;
			m_lastTickAt = now;

			// A non-empty stack at frame start means the previous frame left a push behind, so the
			// stack is cleared and counted.
			if (m_renderStateManager.GetStackPointer() != 0)
			{
				RxLog.Error("RxUI3DStage: Too many stack errors.");
				m_renderStateManager.Clear();
				m_stackErrors++;
				if (StackErrorCountLimitReached())
				{
					RxClientError.OnFatalUIError(true);
					return;
				}
			}

			// Once the limit is exceeded, every later call returns here and nothing renders again.
			if (StackErrorCountLimitReached())
			{
				return;
			}

			RxUIRenderState state_ref = m_renderStateManager.Push();

			bool layoutsChanged = false;
			if (IsStateInvalidated(INVALIDATE_SIZE))
			{
				layoutsChanged = true;
				// Resize listeners fire only when the size really changed, but layoutsChanged is
				// set on any size invalidation.
				if (width != RxUI.stageWidth || height != RxUI.stageHeight)
				{
					width = RxUI.stageWidth;
					height = RxUI.stageHeight;
					DispatchResized();
				}
				ValidateState(INVALIDATE_SIZE);
			}

			// On mobile, hit testing happens only while a touch is down this frame or was down at
			// the last commit, so there is no hover without a touch.
			state_ref.checkMouse = mouseChildren && (!RxTarget.IsMobile() || (RxMouse.LeftWasDownThisFrame() || m_mouseWasDown));
			m_currentRenderPass = 0;
			while (m_currentRenderPass < m_numRenderPasses)
			{
				// The flag is true for the layout passes and false for the final render pass.
				Render(state_ref, (m_currentRenderPass < m_numRenderPasses - 1));
				m_currentRenderPass++;
			}
			// Outside the loop IsRenderPass and GetCurrentRenderPass no longer report a real pass.
			m_currentRenderPass = uint.MaxValue;

			PreFlushRenderGroups(stage3DProxy);

			if (m_renderStateManager.ShouldUpdateRenderOrder())
			{
				ValidateRenderOrder();
				m_renderStateManager._ResetRenderOrderFlag();
			}

			RxProfiler.BeginSection("FlushRenderGroups");
			FlushRenderGroups(stage3DProxy);
			RxProfiler.EndSection("FlushRenderGroups");

			m_renderStateManager.Pop();

			// Runs after rendering and consumes whatever target was requested through
			// SetMouseTarget before this point.
			CommitMouseTarget(dt);

			if (Rx3DDragManager.NeedsUpdate())
			{
				Rx3DDragManager.Update();
			}

			if (m_renderStateManager.GetStackPointer() != 0)
			{
				throw new Error("missing pop on matrix stack");
			}
		}

		/// <summary>
		/// Disabling stops click and long-click dispatch, while press and release events still go
		/// out.
		/// </summary>
		public virtual void SetClickEventsEnabled(bool value)
		{
			m_dispatchClickEvents = value;
		}

		/// <summary>
		/// Stored until the next commit, which clears it, so an element must request it every frame
		/// to stay hovered.
		/// </summary>
		public virtual void SetMouseTarget(RxUI3DElement element)
		{
			m_requestedMouseTarget = element;
		}

		/// <summary>
		/// Only counts while something is pressed, and the flag is cleared on release.
		/// </summary>
		public virtual void OnScrollStart()
		{
			if (m_mouseDownTarget != null)
			{
				m_scrollingStartedDuringMouseDown = true;
			}
		}

		private bool m_dispatchClickEvents = true;

		/// <summary>
		/// Long-click timing, then hover change, wheel, right button, left button and focus run in
		/// this order each frame. For example, at 16 ms per frame a long click fires on the 51st
		/// frame, when the total reaches 816 ms and passes 800.
		/// </summary>
		private void CommitMouseTarget(int dt)
		{
			if (m_dispatchClickEvents && m_longClickTarget != null)
			{
				m_longClickTime += dt;
				if (m_longClickTime > LONG_CLICK_DURATION)
				{
					dispatchMouseEvent(m_longClickTarget, RxMouseEvent.LONG_CLICK, null);
					m_longClickTarget = null;
					m_longClickTime = 0.0;
				}
			}

			// On a hover change the old target gets a roll-out and the new one a roll-over, each
			// naming the other as related. On mobile the rolls are sent only while dragging.
			RxUI3DElement oldTarget = null;
			if (m_mouseTarget != m_requestedMouseTarget)
			{
				if (m_mouseTarget != null)
				{
					oldTarget = m_mouseTarget;
					m_mouseTarget = null;
					if (!RxTarget.IsMobile() || Rx3DDragManager.IsDragging())
						dispatchMouseEvent(oldTarget, RxMouseEvent.ROLL_OUT, m_requestedMouseTarget);
					// m_mouseTarget was just nulled, so this disarms any pending long click when
					// the hover leaves an element.
					m_longClickTarget = m_mouseTarget;
					m_longClickTime = 0.0;
				}
				m_mouseTarget = m_requestedMouseTarget;
				if (m_mouseTarget != null)
				{
					if (!RxTarget.IsMobile() || Rx3DDragManager.IsDragging())
						dispatchMouseEvent(m_mouseTarget, RxMouseEvent.ROLL_OVER, oldTarget);
				}
			}

			// Walks up from the hovered element to the first grid or container that can scroll. No
			// wheel event is sent if none is found, or while the spotlight is visible.
			if (RxMouse.WheelWasChangedThisFrame() && !RxUI.IsSpotlightVisible() && m_mouseTarget != null)
			{
				RxUI3DElement scrollTarget = m_mouseTarget;
				while (scrollTarget != null)
				{
					if (scrollTarget is RxDataGrid)
					{
						RxDataGrid grid = scrollTarget as RxDataGrid;
						if (grid.CanScroll())
						{
							break;
						}
					}
					else if (scrollTarget is RxUIElementContainer)
					{
						RxUIElementContainer container = scrollTarget as RxUIElementContainer;
						if (container.CanScroll())
						{
							break;
						}
					}
					// A grid that cannot scroll is not tested as a container; the walk just moves
					// on to its parent.
					scrollTarget = scrollTarget.parent;
				}
				if (scrollTarget != null)
				{
					dispatchMouseEvent(scrollTarget, RxMouseEvent.WHEEL, scrollTarget);
				}
			}

			// A right press is reported only to the stage, once per press, with the hovered
			// element as related object.
			if (RxMouse.RightWasDownThisFrame())
			{
				if (m_rightMouseDownTarget == null && !m_rightMouseWasDown)
				{
					m_rightMouseDownTarget = m_mouseTarget;
					dispatchMouseEvent(this, RxMouseEvent.RIGHT_MOUSE_DOWN, m_mouseTarget);
				}
				m_rightMouseWasDown = true;
			}
			else
			{
				m_rightMouseWasDown = false;
				m_rightMouseDownTarget = null;
			}

			if (RxMouse.LeftWasDownThisFrame())
			{
				// The press edge is found when nothing is pressed and the button was up at the
				// last commit. The pressed element gets mouseDown before the stage, and the
				// long-click timer is armed on the hovered element.
				if (m_mouseDownTarget == null && !m_mouseWasDown)
				{
					m_mouseDownTarget = m_mouseTarget;
					if (m_mouseDownTarget != null)
					{
						dispatchMouseEvent(m_mouseDownTarget, RxMouseEvent.MOUSE_DOWN, m_mouseDownTarget);
					}
					dispatchMouseEvent(this, RxMouseEvent.MOUSE_DOWN, m_mouseTarget);
					m_longClickTarget = m_mouseTarget;
					m_longClickTime = 0.0;
					m_leftClickDuration = 0d;
				}

				// Duration starts from the second held frame, so the press frame's delta is not
				// counted. Three commits at 16 ms give 32 ms.
				if (m_mouseWasDown)
				{
					m_leftClickDuration += dt;
				}
				m_mouseWasDown = true;
				if (m_mouseDownTarget != null)
				{
					RxMouse.Set3DUIFocus(true);
				}
			}
			else
			{
				if (m_mouseWasDown)
				{
					dispatchMouseEvent(this, RxMouseEvent.MOUSE_UP, m_mouseTarget, m_leftClickDuration);
				}
				// The release goes to the element now hovered, not the pressed one, and only if
				// something was pressed.
				if (m_mouseDownTarget != null)
				{
					if (m_mouseTarget != null)
					{
						dispatchMouseEvent(m_mouseTarget, RxMouseEvent.MOUSE_UP, m_mouseTarget, m_leftClickDuration);
					}
				}
				// The stage gets a click on every release after a press. The pressed element gets
				// one either through the quick-release rule or when released over itself. Pressing
				// a button and sliding off within 100 ms still clicks it, but at 200 ms it does
				// not.
				if (m_dispatchClickEvents)
				{
					if (m_mouseWasDown)
					{
						dispatchMouseEvent(this, RxMouseEvent.CLICK, m_mouseTarget, m_leftClickDuration);
					}
					if (m_mouseDownTarget != null)
					{
						if (m_mouseDownTarget != m_mouseTarget && !m_scrollingStartedDuringMouseDown && m_enableButtonClickThreshold && m_leftClickDuration < CLICK_THRESHOLD_MS)
						{
							dispatchMouseEvent(m_mouseDownTarget, RxMouseEvent.CLICK, m_mouseDownTarget, m_leftClickDuration);
						}
						else if (m_mouseTarget != null && m_mouseTarget == m_mouseDownTarget)
						{
							dispatchMouseEvent(m_mouseTarget, RxMouseEvent.CLICK, m_mouseTarget, m_leftClickDuration);
						}
					}
				}
				m_longClickTarget = m_mouseTarget;
				m_longClickTime = 0.0;
				// Mobile drops hover on release, so the next tap starts from no target.
				if (RxTarget.IsMobile())
				{
					m_mouseTarget = null;
				}
				m_mouseWasDown = false;
				m_mouseDownTarget = null;
				m_scrollingStartedDuringMouseDown = false;
			}
			// 3D UI focus is claimed while anything is hovered, while a modal dialog is open, or
			// while UI targets are locked.
			if (m_mouseTarget != null
				|| Rx3DDialogManager.instance.GetNumModalDialogs() > 0
				|| m_lockUIFocus)
			{
				RxMouse.Set3DUIFocus(true);
			}
			m_requestedMouseTarget = null;

			// On mobile, a tap that lands in the game world clears active text input.
			if(RxTarget.IsMobile() && RxMouse.GameWorldHasMouseFocus())
			{
				if(RxMouse.leftClicked || RxMouse.rightClicked)
				{
					RxTextInputManager.instance.SetTextInput(null, null, null, null);
				}
			}
		}

		public virtual void OnLocaleChanged()
		{
			RxTextLabel.BuildSmoothingMap();
			if (Rx3DDialogManager.instance != null)
			{
				Rx3DDialogManager.instance.OnLocaleChanged();
			}
		}

		/// <summary>
		/// The HUD is resized alongside the stage, before resize listeners run and bounds are
		/// invalidated.
		/// </summary>
		public virtual void OnStageResized(int newWidth, int newHeight)
		{
			width = newWidth;
			height = newHeight;

			if (m_hud != null)
			{
				m_hud.width = width;
				m_hud.height = height;
			}

			DispatchResized();

			InvalidateBounds();
		}

		/// <summary>
		/// Returns true without acting while the spotlight, a modal dialog or the welcome screen is
		/// up, so keys are swallowed then. Only the first matching shortcut in the chain acts, and
		/// a match that is skipped, such as inventory in a pet hub, still reports handled.
		/// </summary>
		public virtual bool CheckKeys()
		{
			bool handled = true;
			if (!IsSpotlightVisible()
					&& Rx3DDialogManager.instance.GetNumModalDialogs() == 0
					&& !Rx3DDialogManager.instance.IsDialogVisible("welcomeScreen"))
			{
				bool inPetHubOrPetRaid = RxMaster.IsInPetHub() || RxMaster.IsInPetRaid();
				if (RxKeyboardShortcuts.IsKeyActuated((int)RxKeyboardShortcuts.SHORTCUT_INVENTORY)
					|| RxKeyboardShortcuts.IsKeyActuated((int)RxKeyboardShortcuts.SHORTCUT_CHARACTER))
				{
					if (!inPetHubOrPetRaid)
					{
						RxInventoryPanel.ToggleInventory("items", true, "hud_items");
					}
				}
				else if (RxKeyboardShortcuts.IsKeyActuated((int)RxKeyboardShortcuts.SHORTCUT_SHOP) && !RxMaster.IsPVP())
				{
					RxShopPanel.ToggleShop(true, null, "hud_shop", -1, string.Empty);
				}
				else if (RxKeyboardShortcuts.IsKeyActuated((int)RxKeyboardShortcuts.SHORTCUT_GUILD) && RxGuildManager.instance.IsShowGuildUIButton() && !RxMaster.IsGuildRaid())
				{
					Rx3DDialogManager.instance.ToggleGuildDialog();
				}
				else if (RxKeyboardShortcuts.IsKeyActuated((int)RxKeyboardShortcuts.SHORTCUT_ACHIEVEMENTS) && !RxMaster.IsGuildRaid())
				{
					Rx3DDialogManager.instance.ToggleAchievementPanel();
				}
				else if (RxKeyboardShortcuts.IsKeyActuated((int)RxKeyboardShortcuts.SHORTCUT_MESSAGES))
				{
					Rx3DDialogManager.instance.ToggleMessageCenter();
				}
				else if (RxKeyboardShortcuts.IsKeyActuated((int)RxKeyboardShortcuts.SHORTCUT_SKILLS))
				{
					Rx3DDialogManager.instance.ToggleSkillsPanel("hud_skills");
				}
				else if (RxKeyboardShortcuts.IsKeyActuated((int)RxKeyboardShortcuts.SHORTCUT_FRIENDS))
				{
					Rx3DDialogManager.instance.ToggleFriendsPanel();
				}
				else if (RxKeyboardShortcuts.IsKeyActuated((int)RxKeyboardShortcuts.SHORTCUT_AUTOPLAY))
				{
					Rx3DDialogManager.instance.ToggleAutoplayButton();
				}
				else if (RxKeyboardShortcuts.IsKeyActuated((int)RxKeyboardShortcuts.SHORTCUT_WINGS) && RxServerVars.instance.GetServerVars().wingsFeatureEnabled > 0 && RxMaster.IsInHub())
                {
					Rx3DDialogManager.instance.ToggleWingsPanel();
                }
				else if (RxKeyboardShortcuts.IsKeyActuated((int)RxKeyboardShortcuts.SHORTCUT_CLOSE_ALL_WINDOWS)
						&& !HandleKey(RxKeyboardShortcuts.SHORTCUT_CLOSE_ALL_WINDOWS))
				{
					Rx3DDialogManager.instance.HideGamePanels();
				}
				else if (RxKeyboardShortcuts.IsKeyActuated((int)RxKeyboardShortcuts.SHORTCUT_DAILY_LOGIN))
				{
					if (!inPetHubOrPetRaid)
					{
						Rx3DDialogManager.instance.ToggleDailyLoginBonus();
					}
				}
				else
				{
					handled = false;
				}
			}
			return handled;
		}

		/// <summary>
		/// Always false before Initialize has completed.
		/// </summary>
		public virtual bool HandleKey(uint keyCode)
		{
			return IsInitialized() && Rx3DDialogManager.instance.HandleKey(keyCode);
		}

		/// <summary>
		/// Creates the HUD at most once, only after SetUsable, and places it on layer 2.
		/// </summary>
		public virtual void InitializeTopLevelUI()
		{
			if (m_hud != null)
			{
				return;
			}
			if (s_usable)
			{
				m_hud = new RxHud("3d_hud");
				m_hud.name = "hud";
				m_hud.width = width;
				m_hud.height = height;
				AddElementToLayer(m_hud, 2);
			}
		}

		public virtual void OnMapLoadProgress(double percent)
		{
			if (hasEventListener(RxUIEvent.MAP_LOAD_PROGRESS))
			{
				dispatchEvent(new RxUIEvent(RxUIEvent.MAP_LOAD_PROGRESS, false, false, percent));
			}
		}

		public virtual RxHud GetHud()
		{
			return m_hud;
		}

		public virtual RxActionBar GetActionBar()
		{
			if (m_hud != null)
			{
				return m_hud.GetActionBar();
			}
			return null;
		}

		/// <summary>
		/// Resolves a dotted path. For example "dialog.shop.buy" looks up dialog "shop" and then
		/// its child "buy", and "hud.x" starts from the HUD. Any other first token is looked up as
		/// a child of the stage, such as "toplayer3". A missing name at any step yields null.
		/// </summary>
		public virtual RxUI3DElement GetElementByTutorialId(string id)
		{
			if (id == null)
			{
				return null;
			}
			int startIdx = 1;
			Array tokens = PlayScript.RegExp.StringPlusExtensions.split(id, ".");
			string rootKey = tokens[0].ToString();
			RxUI3DElement target = null;
			if (rootKey == "dialog")
			{
				if (tokens.length > 1)
				{
					target = Rx3DDialogManager.instance.GetDialogByName(tokens[1].ToString());
					startIdx = 2;
				}
			}
			else if (rootKey == "hud")
			{
				target = m_hud;
			}
			else if (rootKey == "spotlight")
			{
				target = s_spotlight;
			}
			else
			{
				target = getChildByName(rootKey);
			}
			if (target != null)
			{
				for (; startIdx < tokens.length; startIdx++)
				{
					if (target == null)
					{
						break;
					}
					target = target.getChildByName(tokens[startIdx].ToString());
				}
			}
			return target;
		}

		/// <summary>
		/// Replaces the whole allowed set and locks UI focus. Null entries are logged and skipped,
		/// and a null array lifts the element restriction and unlocks focus.
		/// </summary>
		public virtual void RestrictMouseEventsToTargets(Array elements)
		{
			if (elements != null)
			{
				m_lockUIFocus = true;
				m_possibleMouseTargets = new flash.utils.Dictionary(true);
				RxUI3DElement o;
				foreach (dynamic item in elements)
				{
					o = item;
					if (o != null)
					{
						m_possibleMouseTargets[o] = true;
					}
					else
					{
						RxLog.Error("Invalid target sent to RestrictMouseEventsToTargets");
					}
				}
			}
			else
			{
				m_possibleMouseTargets = null;
				m_lockUIFocus = false;
			}
		}

		/// <summary>
		/// Creating the set here turns the restriction on, but focus is not locked.
		/// </summary>
		public virtual void AddPossibleMouseTarget(RxUI3DElement element)
		{
			if (m_possibleMouseTargets == null)
			{
				m_possibleMouseTargets = new flash.utils.Dictionary(true);
			}
			m_possibleMouseTargets[element] = true;
		}

		/// <summary>
		/// Replaces the allowed actor set and unlocks UI focus; a null array clears only the actor
		/// restriction.
		/// </summary>
		public virtual void RestrictMouseEventsToActors(Array actors)
		{
			if (actors != null)
			{
				m_lockUIFocus = false;
				m_possibleActorTargets = new flash.utils.Dictionary(true);
				RxActor o;
				foreach (dynamic item in actors)
				{
					o = item;
					if (o != null)
					{
						m_possibleActorTargets[o] = true;
					}
					else
					{
						RxLog.Error("Invalid target sent to RestrictMouseEventsToActors");
					}
				}
			}
			else
			{
				m_possibleActorTargets = null;
			}
		}

		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual bool CanUIElementAcceptMouseEvents(RxUI3DElement element)
		{
			// With no element set, all UI is accepted unless actors are restricted while the
			// spotlight shows, in which case all UI is refused.
			if (m_possibleMouseTargets == null)
			{
				if (m_possibleActorTargets != null && IsSpotlightVisible())
				{
					return false;
				}
				return true;
			}
			return m_possibleMouseTargets[element] is bool && (bool)m_possibleMouseTargets[element] == true;
		}

		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual bool CanActorAcceptMouseEvents(RxActor element)
		{
			if (m_possibleActorTargets == null)
			{
				return true;
			}
			return m_possibleActorTargets[element] is bool && (bool)m_possibleActorTargets[element] == true;
		}

		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual bool IsMouseRestricted()
		{
			return m_possibleMouseTargets != null || m_possibleActorTargets != null;
		}

		/// <summary>
		/// Only one spotlight may exist. A second call logs the owner with element names and actor
		/// ids and leaves the current one in place. Showing one stops the local hero's movement.
		/// </summary>
		public static void ShowSpotlight(object owner, Array elements, Array entities, Array offsets, Array types, Array radii)
		{
			dynamic o;
			if (s_spotlight != null)
			{
				o = new @Object(new object[]{ "owner", owner });
				if (elements != null)
				{
					Array names = new Array();
					foreach (dynamic item in elements)
					{
						RxUI3DElement e = item;
						names.push(e.name);
					}
					o.elements = names;
				}
				if (entities != null)
				{
					Array ids = new Array();
					foreach (dynamic item in entities)
					{
						RxActor actor = item;
						ids.push(actor.GetEntityId());
					}
					o.actors = ids;
				}
				RxLog.Error("Attempt to show multiple spotlights", o);
			}
			else
			{
				RxHeroLocal hero = RxHeroLocal.FindPlayer();
				if (hero != null)
				{
					hero.StopMovement();
				}
				if (s_spotlight == null)
				{
					s_spotlight = new RxSpotlight();
				}
				s_spotlight.Show(owner, elements, entities, offsets, types, radii);
				Rx3DDialogManager.instance.OnTutorialSpotlightToggled(true);
			}
		}

		/// <summary>
		/// Only the owner that showed the spotlight can hide it, unless force is set.
		/// </summary>
		public static void HideSpotlight(object owner = null, bool force = false)
		{
			if (s_spotlight != null)
			{
				if (!force && !object.Equals(owner, s_spotlight.GetOwner()))
				{
					return;
				}
				s_spotlight.Hide();
				s_spotlight = null;
				Rx3DDialogManager.instance.OnTutorialSpotlightToggled(false);
			}
		}

		public static bool IsSpotlightVisible()
		{
			return s_spotlight != null;
		}

		private void PreFlushRenderGroups(Stage3DProxy stage3dProxy)
		{
			RxUIDynamicVertexSet.PreFlushAll();
		}

		/// <summary>
		/// Does nothing when the opaque group was disabled by launch parameter.
		/// </summary>
		public virtual void QueueOpaqueBitmapForRender(RxUIGPUSpriteInfo info)
		{
			if (m_opaqueRenderingEnabled)
				m_opaqueRenderGroup.QueueForRender(info);
		}

		public virtual void UnqueueOpaqueBitmapForRender(RxUIGPUSpriteInfo info)
		{
			if (m_opaqueRenderingEnabled)
				m_opaqueRenderGroup.UnqueueForRender(info);
		}

		/// <summary>
		/// The mask group exists only after Initialize, so earlier calls are ignored.
		/// </summary>
		public virtual void QueueUIMaskForRender(RxUIGPUSpriteInfo info)
		{
			if (m_uiMaskRenderGroup != null)
			{
				m_uiMaskRenderGroup.QueueForRender(info);
			}
		}

		public virtual void UnqueueUIMaskForRender(RxUIGPUSpriteInfo info)
		{
			if (m_uiMaskRenderGroup != null)
			{
				m_uiMaskRenderGroup.UnqueueForRender(info);
			}
		}

		public virtual bool IsOpaqueRenderingEnabled()
		{
			return m_opaqueRenderingEnabled;
		}

		/// <summary>
		/// Groups are flushed in list order, so the mask and opaque groups go before the layer
		/// groups, lowest layer first.
		/// </summary>
		private void FlushRenderGroups(Stage3DProxy stage3dProxy)
		{
			for (int i = 0; i < m_renderGroups.length; i++)
				m_renderGroups[i].Flush(stage3dProxy);
		}

		/// <summary>
		/// Visibility follows the counter: hiding twice and showing once leaves a count of 1, so
		/// the layer stays hidden.
		/// </summary>
		public virtual void SetLayerVisible(int layerIndex, bool value)
		{
			RxUI3DElement layer;
			if (value)
			{
				m_hideLayerCounts[layerIndex]--;
			}
			else
			{
				m_hideLayerCounts[layerIndex]++;
			}
			layer = getChildAt(layerIndex);
			layer.visible = m_hideLayerCounts[layerIndex] <= 0;
		}

		/// <summary>
		/// Sets all twelve layers directly and ignores the hide counters; a later SetLayerVisible
		/// recomputes that one layer from its counter.
		/// </summary>
		public virtual void SetLayersVisible(bool value)
		{
			if (value != m_childrenVisible)
			{
				m_childrenVisible = value;
				for (int i = 0; i < 12; i++)
				{
					RxUI3DElement layer = getChildAt(i);
					layer.visible = value;
				}
			}
		}

		public virtual bool GetLayersVisible()
		{
			return m_childrenVisible;
		}
	}
}
