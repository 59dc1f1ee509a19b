/*
 * Implements a dialog element that the dialog manager shows and hides. It can play scale and fade
 * tweens, place a dimming mouse shield behind itself, be dragged by its title bar, hide itself
 * after a set time and shift for an on-screen keyboard. Show, ShowInElement and ShowModal register
 * the dialog with Rx3DDialogManager and then call CommitShow. If the element is not yet
 * initialized, the show arguments are parked in a shared static map and replayed from
 * OnInitialized. While a show or hide tween runs, mouse input is switched off, and the earlier
 * mouse flags come back when the tween completes. Per-frame Update drives both the auto-hide
 * countdown and title-bar dragging.
 */
using engine.core;
using engine.sound;
using game.ui3d.core;
using game.ui3d.dialogs;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using flash.events;
using flash.geom;
using flash.utils;

namespace game.ui3d.controls
{
	public class RxDialog : RxXFLElement
	{
		/// <summary>
		/// Seconds the mouse shield takes to fade in to m_mouseShieldAlpha; the hide duration below
		/// is used for the fade out.
		/// </summary>
		protected double m_mouseShieldShowDuration = 0.25;

		protected double m_mouseShieldHideDuration = 0.25;

		/// <summary>
		/// True from the start of a show or hide tween until its completion handler. While set, the
		/// mouse setters keep input disabled and UpdateBounds skips LayoutChildren.
		/// </summary>
		protected bool m_animating;

		protected bool m_autoPosition = true;

		protected bool m_animationsEnabled = true;

		/// <summary>
		/// Makes Hide ignore repeat calls while a hide is in progress; cleared by
		/// OnHideAnimationComplete and by an animated show.
		/// </summary>
		protected bool m_isHiding;

		protected System.Delegate m_hideCallback;

		protected Array m_hideCallbackParams;

		/// <summary>
		/// Mouse flags captured by SaveAndDisableMouseEnabledState and written back by
		/// RestoreMouseEnabledState when a tween ends.
		/// </summary>
		protected bool m_oldMouseEnabled = true;

		protected bool m_oldMouseChildren = true;

		/// <summary>
		/// When true, PositionDialog puts x,y at the stage centre itself instead of offsetting by
		/// half the dialog size.
		/// </summary>
		protected bool m_centerAligned;

		protected double m_mouseShieldAlpha = 0.7;

		protected string m_showSoundId;

		protected string m_hideSoundId;

		/// <summary>
		/// When set, show completion disables scene rendering, Hide re-enables it, and CommitShow
		/// creates a shield if none exists.
		/// </summary>
		protected bool m_disableGameSceneOnShow;

		/// <summary>
		/// Dialog and stage-mouse positions at the start of a title-bar drag; a non-null m_initPos
		/// is what makes Update keep dragging.
		/// </summary>
		protected Point m_initPos;

		protected Point m_initMousePos;

		protected bool m_layoutChildren = true;

		protected bool m_canHide = true;

		/// <summary>
		/// Auto-hide duration in seconds, NaN for none; m_autoHideTimer counts down from it after a
		/// show completes and is NaN when idle.
		/// </summary>
		protected double m_autoHideValue = double.NaN;

		protected double m_autoHideTimer = double.NaN;

		protected RxUI3DElement m_titleBar;

		protected RxTextLabel m_titleBarField;

		protected RxButton m_closeButton;

		protected RxShape m_mouseShield;

		/// <summary>
		/// Last dragged position; NaN means not dragged, which is the only case in which
		/// PositionDialog recentres the dialog.
		/// </summary>
		protected double m_draggedX = double.NaN;

		protected double m_draggedY = double.NaN;

		/// <summary>
		/// Position that MoveForKeyboard offsets from and ResetMoveForKeyboard returns to.
		/// </summary>
		private Point m_defaultPosition;

		private bool m_movedForKeyboard;

		private bool m_backKeyEnabled;

		/// <summary>
		/// Shared map from dialogs shown before initialization to their [animate,
		/// checkForEnvironmentClicks] arguments.
		/// </summary>
		private static Dictionary s_dialogsWaitingForInit = new Dictionary(true);

		public RxDialog(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			this.mouseEnabled = true;
		}

		public override bool mouseEnabled
		{
			// During an animation the new value is saved as the value to restore while input stays
			// off, so the change takes effect when the tween completes.
			set
			{
				base.mouseEnabled = value;
				if (m_animating)
				{
					SaveAndDisableMouseEnabledState();
				}
			}
		}

		public override bool mouseChildren
		{
			set
			{
				base.mouseChildren = value;
				if (m_animating)
				{
					SaveAndDisableMouseEnabledState();
				}
			}
		}

		public virtual Point defaultPosition
		{
			get
			{
				return m_defaultPosition;
			}
		}

		public virtual bool movedForKeyboard
		{
			get
			{
				return m_movedForKeyboard;
			}
		}

		/// <summary>
		/// Wires named skin parts: the title bar becomes a drag handle with a draggable cursor, and
		/// the close button hides the dialog.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "titleBar")
			{
				m_titleBar = element;
				m_titleBar.mouseEnabled = true;
				m_titleBar.SetRollOverCursor("draggable");
				m_titleBar.addEventListener("mouseDown", new System.Action<Event>(OnTitleBarDown), false, 0, true);
			}
			else
			{
				if (name == "titleBarField")
				{
					m_titleBarField = element as RxTextLabel;
				}
				else
				{
					if (name == "closeButton")
					{
						m_closeButton = element as RxButton;
						m_closeButton.SetCallback(new System.Action<bool>(Hide), null);
					}
				}
			}
		}

		/// <summary>
		/// A failed child load hides the dialog at once without animation; error dialogs and
		/// tooltips are excluded from the panel load error report.
		/// </summary>
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (!success)
			{
				Hide(false);
				if (!(this is RxClientErrorDialog) && !(this is RxTooltipBase))
				{
					RxClientError.OnUIPanelLoadError(true);
				}
			}
		}

		/// <summary>
		/// With a null xflFileName only a warning is logged and nothing is shown.
		/// </summary>
		public virtual void Show(bool animate = true, int targetLayer = -1, bool checkForEnvironmentClicks = false, int childIndex = -1)
		{
			if (xflFileName != null)
			{
				RxLog.Trace("dialog", "Show dialog", Object_fn.Object(new string[] { "file", "symbol" }, new object[] { xflFileName, xflSymbolName }));
				game.ui3d.core.Rx3DDialogManager.instance.ShowDialog(this, targetLayer, childIndex);
				CommitShow(animate, checkForEnvironmentClicks);
			}
			else
			{
				RxLog.Warning("RxDialog.Show xflFIleName is null");
			}
		}

		/// <summary>
		/// Like Show but parented to the given element, without logging; a null xflFileName does
		/// nothing.
		/// </summary>
		public virtual void ShowInElement(RxUI3DElement parent, bool animate = true, bool checkForEnvironmentClicks = false, int childIndex = -1)
		{
			if (xflFileName != null)
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowDialogInElement(this, parent, childIndex);
				CommitShow(animate, checkForEnvironmentClicks);
			}
		}

		/// <summary>
		/// Mouse input is disabled before the tween starts and restored in OnShowAnimationComplete.
		/// If called again before initialization, the stored arguments are overwritten.
		/// </summary>
		protected virtual void CommitShow(bool animate, bool checkForEnvironmentClicks)
		{
			if (IsInitialized())
			{
				if (checkForEnvironmentClicks)
				{
					AddEnvironmentClickListeners();
				}
				SaveAndDisableMouseEnabledState();
				if (m_mouseShield == null && m_disableGameSceneOnShow)
				{
					ToggleMouseShield(true, true);
				}
				if (animate && m_animationsEnabled)
				{
					RunShowAnimationInternal();
				}
				else
				{
					OnShowAnimationComplete();
				}
				PlayShowSound();
			}
			else
			{
				s_dialogsWaitingForInit[this] = Array_fn.Array(animate, checkForEnvironmentClicks);
			}
		}

		private void RemoveFromWaitingMap()
		{
			if (!PSUnaryOperation.UntypedEqualsNull(s_dialogsWaitingForInit[this]))
			{
				Support.Delete(s_dialogsWaitingForInit, this);
			}
		}

		/// <summary>
		/// The shield is toggled after CommitShow, so an existing shield is reused and its fade
		/// restarts. It is shown even when CommitShow only deferred the dialog.
		/// </summary>
		public virtual void ShowModal(bool animate = true, bool topLayer = false, int childIndex = -1, bool dismissOnMouseShieldClick = false)
		{
			game.ui3d.core.Rx3DDialogManager.instance.ShowModalDialog(this, topLayer, childIndex);
			CommitShow(animate, false);
			ToggleMouseShield(true, true, dismissOnMouseShieldClick);
		}

		public virtual void Hide(bool animate = true)
		{
			if (!m_canHide || m_isHiding)
			{
				return;
			}
			if (m_disableGameSceneOnShow)
			{
				RxMain.instance.EnableSceneRender();
			}
			m_isHiding = true;
			// A dialog still waiting for initialization has no show to reverse, so it completes at
			// once. Tweens on the dialog are killed first so a running show tween cannot complete
			// after the hide.
			if (!PSUnaryOperation.UntypedEqualsNull(s_dialogsWaitingForInit[this]) || !animate || !m_animationsEnabled)
			{
				engine.tween.Tween.killTweensOf(this, false);
				OnHideAnimationComplete();
			}
			else
			{
				RunHideAnimationInternal();
			}
			// Runs after the check above so that check still sees the pending entry.
			RemoveFromWaitingMap();
			if (m_mouseShield != null)
			{
				// The shield fades out with the same animate flag as the dialog.
				ToggleMouseShield(false, animate);
			}
			PlayHideSound();
		}

		/// <summary>
		/// Before children exist the call is queued with its argument through
		/// AddInternalInitCallback and replayed later; the title label may be absent, in which case
		/// nothing happens.
		/// </summary>
		public virtual void SetTitleBarText(string value)
		{
			Array args = Support.CreateArgumentsArray(new System.Action<string>(SetTitleBarText), new object[] { value });
			if (m_childrenCreated)
			{
				if (m_titleBarField != null)
				{
					m_titleBarField.SetText(value);
				}
			}
			else
			{
				AddInternalInitCallback(new System.Action<string>(SetTitleBarText), args);
			}
		}

		/// <summary>
		/// Same deferral as SetTitleBarText, setting a locale id instead of literal text.
		/// </summary>
		public virtual void SetTitleBarId(string localeId)
		{
			Array args = Support.CreateArgumentsArray(new System.Action<string>(SetTitleBarId), new object[] { localeId });
			if (m_childrenCreated)
			{
				if (m_titleBarField != null)
				{
					m_titleBarField.SetLocaleId(localeId);
				}
			}
			else
			{
				AddInternalInitCallback(new System.Action<string>(SetTitleBarId), args);
			}
		}

		public virtual void SetAnimationsEnabled(bool value)
		{
			m_animationsEnabled = value;
		}

		public virtual void SetAutoPosition(bool value)
		{
			m_autoPosition = value;
		}

		/// <summary>
		/// Enabling invalidates bounds so the next UpdateBounds runs LayoutChildren.
		/// </summary>
		public virtual void SetAutoLayoutChildren(bool value)
		{
			m_layoutChildren = value;
			if (m_layoutChildren)
			{
				InvalidateBounds();
			}
		}

		public virtual string GetContext()
		{
			return null;
		}

		/// <summary>
		/// Example: on a 1280x720 stage a 400x300 dialog goes to x=(1280-400)*0.5=440,
		/// y=(720-300)*0.5=210; when centre-aligned it goes to 640,360.
		/// </summary>
		protected virtual void PositionDialog()
		{
			if (parent != null && isNaN_fn.isNaN(m_draggedX))
			{
				if (m_centerAligned)
				{
					x = game.ui3d.core.RxUI3DStage.instance.width * 0.5;
					y = game.ui3d.core.RxUI3DStage.instance.height * 0.5;
				}
				else
				{
					x = (game.ui3d.core.RxUI3DStage.instance.width - width) * 0.5;
					y = (game.ui3d.core.RxUI3DStage.instance.height - height) * 0.5;
				}
			}
		}

		/// <summary>
		/// Mouse state is not saved here because CommitShow already saved it; clearing m_isHiding
		/// lets Hide act after this show.
		/// </summary>
		private void RunShowAnimationInternal()
		{
			m_animating = true;
			m_isHiding = false;
			PrepareForAnimation();
			RunShowAnimation();
		}

		/// <summary>
		/// Hooks run around every animated show or hide and from both completion handlers.
		/// </summary>
		protected virtual void PrepareForAnimation()
		{
		}

		protected virtual void CleanUpAnimation()
		{
		}

		/// <summary>
		/// Starts at 10% scale and transparent, fades in over 0.3s and scales to 1 over 0.4s with
		/// back ease-out. Only the longer scale tween carries onComplete, so completion follows
		/// both.
		/// </summary>
		protected virtual void RunShowAnimation()
		{
			scaleX = 0.1;
			scaleY = 0.1;
			alpha = 0;
			engine.tween.Tween.to(this, 0.3, Object_fn.Object(new string[] { "alpha" }, new object[] { 1d }));
			engine.tween.Tween.to(this, 0.4, Object_fn.Object(new string[] { "scaleX", "scaleY", "ease", "onComplete" }, new object[] { 1d, 1d, new System.Func<double, double, double, double, double, double>(engine.tween.easing.Back.easeOut), new System.Action(OnShowAnimationComplete) }));
		}

		/// <summary>
		/// Also called directly for a non-animated show. Starting auto-hide puts the dialog on the
		/// update queue so Update counts the timer down.
		/// </summary>
		protected virtual void OnShowAnimationComplete()
		{
			m_animating = false;
			CleanUpAnimation();
			RestoreMouseEnabledState();
			if (!isNaN_fn.isNaN(m_autoHideValue))
			{
				m_autoHideTimer = m_autoHideValue;
				game.ui.core.RxUI.AddElementToUpdateQueue(this);
			}
			if (m_disableGameSceneOnShow)
			{
				RxMain.instance.DisableSceneRender();
			}
		}

		/// <summary>
		/// Mouse state is saved only if no show tween is running. During a show the saved values
		/// are still the pre-animation ones, and saving again would capture the disabled flags.
		/// </summary>
		private void RunHideAnimationInternal()
		{
			engine.tween.Tween.killTweensOf(this, false);
			if (!m_animating)
			{
				SaveAndDisableMouseEnabledState();
			}
			m_animating = true;
			PrepareForAnimation();
			RunHideAnimation();
		}

		protected virtual void RunHideAnimation()
		{
			// Shrinks to 10% and fades out over 0.4s with back ease-in, then runs
			// OnHideAnimationComplete.
			engine.tween.Tween.to(this, 0.4, Object_fn.Object(new string[] { "alpha", "scaleX", "scaleY", "ease", "onComplete" }, new object[] { 0, 0.1, 0.1, new System.Func<double, double, double, double, double, double>(engine.tween.easing.Back.easeIn), new System.Action(OnHideAnimationComplete) }));
		}

		/// <summary>
		/// The hide callback runs last, after the flags are reset and the dialog is removed from
		/// the manager.
		/// </summary>
		protected virtual void OnHideAnimationComplete()
		{
			m_animating = false;
			m_isHiding = false;
			CleanUpAnimation();
			RestoreMouseEnabledState();
			if (game.ui3d.core.Rx3DDialogManager.instance != null)
			{
				game.ui3d.core.Rx3DDialogManager.instance.HideDialog(this);
			}
			ExecuteHideCallback();
		}

		/// <summary>
		/// Resetting to NaN lets the next bounds update recentre the dialog.
		/// </summary>
		public virtual void ClearDragPosition()
		{
			m_draggedX = double.NaN;
			m_draggedY = double.NaN;
			InvalidateBounds();
		}

		protected virtual void OnTitleBarDown(Event @event)
		{
			// The release is watched on the stage so it is caught even outside the title bar;
			// dragging then continues frame by frame through Update.
			game.ui3d.core.RxUI3DStage.instance.addEventListener("mouseUp", new System.Action<Event>(OnStageMouseUp), false, 0, true);
			m_initMousePos = new Point(game.ui3d.core.RxUI3DStage.instance.mouseX, game.ui3d.core.RxUI3DStage.instance.mouseY);
			m_initPos = new Point(x, y);
			game.ui.core.RxUICursor.SetState("dragging", 2);
			AddToUpdateQueue();
		}

		/// <summary>
		/// Example: start position (100,50), start mouse (300,200), mouse now (340,180) gives
		/// x=140, y=30. Until a keyboard move, each dragged spot also becomes the default position.
		/// </summary>
		protected virtual void UpdateDrag()
		{
			m_draggedX = m_initPos.x + (game.ui3d.core.RxUI3DStage.instance.mouseX - m_initMousePos.x);
			m_draggedY = m_initPos.y + (game.ui3d.core.RxUI3DStage.instance.mouseY - m_initMousePos.y);
			x = m_draggedX;
			y = m_draggedY;
			if (!movedForKeyboard)
			{
				SetDefaultPosition();
			}
		}

		protected virtual void OnStageMouseUp(Event @event)
		{
			game.ui3d.core.RxUI3DStage.instance.removeEventListener("mouseUp", new System.Action<Event>(OnStageMouseUp), false);
			// A final drag update, then clearing m_initPos stops Update from dragging further.
			UpdateDrag();
			RemoveFromUpdateQueue();
			game.ui.core.RxUICursor.SetState(null, 2);
			m_initMousePos = null;
			m_initPos = null;
		}

		protected virtual void PlayShowSound()
		{
			// PSConverter.ToBoolean is false for a null or empty id, so no sound plays then.
			if (PSConverter.ToBoolean(m_showSoundId))
			{
				RxSoundTable.Play("ui", m_showSoundId);
			}
		}

		protected virtual void PlayHideSound()
		{
			if (PSConverter.ToBoolean(m_hideSoundId))
			{
				RxSoundTable.Play("ui", m_hideSoundId);
			}
		}

		/// <summary>
		/// Replaces any earlier callback; params are passed as the argument list.
		/// </summary>
		public virtual void SetHideCallback(System.Delegate callback, Array @params = null)
		{
			m_hideCallback = callback;
			m_hideCallbackParams = @params;
		}

		/// <summary>
		/// With params the callback is applied with a null this. Otherwise it is invoked with no
		/// arguments through a lazily created, cached call site.
		/// </summary>
		protected virtual void ExecuteHideCallback()
		{
			if (m_hideCallback != null)
			{
				if (m_hideCallbackParams != null)
				{
					Function.apply(m_hideCallback, null, m_hideCallbackParams);
				}
				else
				{
					if (InvokeSites.Site0 == null)
					{
						InvokeSites.Site0 = new PSInvoke(0);
					}
					InvokeSites.Site0.InvokeAction0(m_hideCallback);
				}
			}
		}

		protected virtual void SaveAndDisableMouseEnabledState()
		{
			m_oldMouseChildren = mouseChildren;
			m_oldMouseEnabled = mouseEnabled;
			// Writes go through base so the overridden setters, which call this method while
			// animating, do not recurse.
			base.mouseChildren = false;
			base.mouseEnabled = false;
		}

		protected virtual void RestoreMouseEnabledState()
		{
			// Uses the overridden setters; both completion handlers clear m_animating first, so
			// these setters do not disable input again.
			mouseChildren = m_oldMouseChildren;
			mouseEnabled = m_oldMouseEnabled;
		}

		/// <summary>
		/// Showing creates the shield if needed and fades it from 0, or sets alpha directly. Hiding
		/// fades it to 0 and then destroys it. dismissOnClick adds a click handler that hides the
		/// dialog.
		/// </summary>
		public virtual void ToggleMouseShield(bool toggled, bool animate = true, bool dismissOnClick = false)
		{
			if (toggled)
			{
				if (m_mouseShield == null)
				{
					CreateMouseShield();
				}
				if (animate)
				{
					m_mouseShield.alpha = 0;
					engine.tween.Tween.to(m_mouseShield, m_mouseShieldShowDuration, Object_fn.Object(new string[] { "alpha" }, new object[] { m_mouseShieldAlpha }));
				}
				else
				{
					m_mouseShield.alpha = m_mouseShieldAlpha;
				}
				if (dismissOnClick)
				{
					m_mouseShield.addEventListener("click", new System.Action<RxMouseEvent>(OnMouseShieldClicked), false, 0, true);
				}
			}
			else
			{
				if (m_mouseShield != null)
				{
					if (animate)
					{
						engine.tween.Tween.to(m_mouseShield, m_mouseShieldHideDuration, Object_fn.Object(new string[] { "alpha", "onComplete" }, new object[] { 0, new System.Action(OnHideMouseShieldAnimationComplete) }));
					}
					else
					{
						OnHideMouseShieldAnimationComplete();
					}
				}
			}
		}

		protected virtual void CreateMouseShield()
		{
			if (m_mouseShield == null)
			{
				m_mouseShield = new RxShape();
				m_mouseShield.name = "mouseShield";
				m_mouseShield.SetColor(0, 0, 0, 1);
				m_mouseShield.mouseEnabled = true;
				m_mouseShield.alpha = m_mouseShieldAlpha;
				m_mouseShield.SetZSortLayer(0);
			}
			LayoutMouseShield();
			if (parent != null)
			{
				// Inserted at the dialog's current child index, so the shield sits just below the
				// dialog in its parent; without a parent it is not added.
				parent.addChildAt(m_mouseShield, parent.getChildIndex(this));
			}
			m_mouseShield.SetRenderGroup(GetRenderGroup(), false);
		}

		protected virtual void DestroyMouseShield()
		{
			if (m_mouseShield != null)
			{
				m_mouseShield.removeEventListener("click", new System.Action<RxMouseEvent>(OnMouseShieldClicked), false);
				m_mouseShield.removeFromParent();
				m_mouseShield = null;
			}
		}

		protected virtual void LayoutMouseShield()
		{
			if (m_mouseShield != null)
			{
				m_mouseShield.width = game.ui3d.core.RxUI3DStage.instance.width;
				m_mouseShield.height = game.ui3d.core.RxUI3DStage.instance.height;
			}
		}

		private void OnMouseShieldClicked(RxMouseEvent @event)
		{
			Hide(m_animationsEnabled);
		}

		/// <summary>
		/// Removes the click handler and destroys the shield, which also detaches it.
		/// </summary>
		private void OnHideMouseShieldAnimationComplete()
		{
			if (m_mouseShield != null)
			{
				m_mouseShield.removeEventListener("click", new System.Action<RxMouseEvent>(OnMouseShieldClicked), false);
				DestroyMouseShield();
			}
		}

		/// <summary>
		/// Hook run from UpdateBounds when children exist, no tween runs and auto layout is on.
		/// </summary>
		protected virtual void LayoutChildren()
		{
		}

		public virtual void AddEnvironmentClickListeners()
		{
			// Both left and right mouse-downs anywhere on the stage are checked as possible clicks
			// outside the dialog.
			game.ui3d.core.RxUI3DStage.instance.addEventListener("mouseDown", new System.Action<Event>(OnStageMouseDown), false, 0, true);
			game.ui3d.core.RxUI3DStage.instance.addEventListener("rightMouseDown", new System.Action<Event>(OnStageMouseDown), false, 0, true);
		}

		private void RemoveEnvironmentClickListeners()
		{
			game.ui3d.core.RxUI3DStage.instance.removeEventListener("rightMouseDown", new System.Action<Event>(OnStageMouseDown), false);
			game.ui3d.core.RxUI3DStage.instance.removeEventListener("mouseDown", new System.Action<Event>(OnStageMouseDown), false);
		}

		private void OnStageMouseDown(Event e)
		{
			RxMouseEvent rxEvent = e as RxMouseEvent;
			RxUI3DElement target = rxEvent.relatedObject as RxUI3DElement;
			if (CheckEnvironmentClick(target))
			{
				OnEnvironmentClick();
			}
		}

		/// <summary>
		/// Counts as an environment click only when no UI element is the related object, no
		/// spotlight is visible and the mouse is not restricted.
		/// </summary>
		protected virtual bool CheckEnvironmentClick(RxUI3DElement target)
		{
			return target == null && (!game.ui3d.core.RxUI3DStage.IsSpotlightVisible() && !game.ui3d.core.RxUI3DStage.instance.IsMouseRestricted());
		}

		protected virtual void OnEnvironmentClick()
		{
			Hide();
		}

		/// <summary>
		/// Layout is skipped mid-tween, while the dialog is scaled; repositioning happens only when
		/// the base reports changed bounds.
		/// </summary>
		public override bool UpdateBounds()
		{
			if (m_childrenCreated && !m_animating && m_layoutChildren)
			{
				LayoutChildren();
			}
			bool boundsUpdated = base.UpdateBounds();
			if (m_childrenCreated && m_autoPosition)
			{
				if (boundsUpdated)
				{
					PositionDialog();
				}
			}
			return boundsUpdated;
		}

		protected override void OnInitialized()
		{
			// Replays a show deferred by CommitShow, making the dialog visible first.
			Array initCallbackParams = (Array)PSConverter.UntypedToObject(s_dialogsWaitingForInit[this]);
			if (initCallbackParams != null)
			{
				RemoveFromWaitingMap();
				visible = true;
				CommitShow(PSConverter.ToBoolean(initCallbackParams[0]), PSConverter.ToBoolean(initCallbackParams[1]));
			}
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			LayoutMouseShield();
			// Resize keeps the shield sized to the stage and lets OnStageResized reposition the
			// dialog.
			game.ui3d.core.RxUI3DStage.instance.addEventListener("resize", new System.Action<Event>(__OnStageResized), false, 0, true);
			if (IsInitialized() && m_autoPosition)
			{
				PositionDialog();
			}
		}

		/// <summary>
		/// Cancels a pending deferred show, the update-queue entry for auto-hide or drag, and the
		/// stage listeners.
		/// </summary>
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RemoveFromWaitingMap();
			game.ui.core.RxUI.RemoveElementFromUpdateQueue(this);
			RemoveEnvironmentClickListeners();
			game.ui3d.core.RxUI3DStage.instance.removeEventListener("resize", new System.Action<Event>(__OnStageResized), false);
		}

		/// <summary>
		/// The shield is resized before the OnStageResized hook.
		/// </summary>
		protected virtual void __OnStageResized(Event @event)
		{
			LayoutMouseShield();
			OnStageResized(@event);
		}

		protected virtual void OnStageResized(Event @event)
		{
			if (m_autoPosition)
			{
				PositionDialog();
			}
		}

		/// <summary>
		/// Passing NaN while a countdown runs cancels it. Otherwise the running timer is unchanged
		/// and the new duration applies from the next show completion.
		/// </summary>
		public virtual void SetAutoHideDuration(double duration)
		{
			m_autoHideValue = duration;
			if (!isNaN_fn.isNaN(m_autoHideTimer) && isNaN_fn.isNaN(m_autoHideValue))
			{
				game.ui.core.RxUI.RemoveElementFromUpdateQueue(this);
				m_autoHideTimer = double.NaN;
			}
		}

		public virtual void SetCanHide(bool value)
		{
			m_canHide = value;
		}

		public override void Update(double deltaTime)
		{
			// Example: a 3s duration with 1s frames reaches 0 on the third frame. The timer is set
			// to NaN before Hide so it fires once.
			if (!isNaN_fn.isNaN(m_autoHideTimer))
			{
				m_autoHideTimer -= deltaTime;
				if (m_autoHideTimer <= 0)
				{
					m_autoHideTimer = double.NaN;
					Hide(true);
				}
			}
			if (m_initPos != null)
			{
				UpdateDrag();
			}
		}

		/// <summary>
		/// One specific key code goes to OnBackKeyPressed only when the back key is enabled, and is
		/// reported unconsumed otherwise; all other codes go to HandleKey.
		/// </summary>
		public virtual bool _HandleKey(uint keyCode)
		{
			if (keyCode == 16777238u)
			{
				bool consumed = false;
				if (m_backKeyEnabled)
				{
					consumed = OnBackKeyPressed();
				}
				return consumed;
			}
			return HandleKey(keyCode);
		}

		/// <summary>
		/// Consumes no keys unless overridden.
		/// </summary>
		public virtual bool HandleKey(uint keyCode)
		{
			return false;
		}

		public virtual void SetBackKeyEnabled(bool value)
		{
			m_backKeyEnabled = value;
		}

		public virtual bool IsBackKeyEnabled()
		{
			return m_backKeyEnabled;
		}

		/// <summary>
		/// With a close button, it clicks the button only when no spotlight is visible and the
		/// button is visible and enabled; without one, it hides. It returns true either way, so the
		/// key counts as consumed.
		/// </summary>
		protected virtual bool OnBackKeyPressed()
		{
			if (m_closeButton != null)
			{
				if (!game.ui3d.core.RxUI3DStage.IsSpotlightVisible() && m_closeButton.visible && m_closeButton.IsEnabled())
				{
					m_closeButton.DoClick();
				}
			}
			else
			{
				Hide();
			}
			return true;
		}

		/// <summary>
		/// Updates the existing Point in place when there is one.
		/// </summary>
		public virtual void SetDefaultPosition()
		{
			if (m_defaultPosition != null)
			{
				m_defaultPosition.x = x;
				m_defaultPosition.y = y;
			}
			else
			{
				m_defaultPosition = new Point(x, y);
			}
		}

		/// <summary>
		/// Example: a default y of 400 and an offset of 150 move the dialog to y=250. The flag is
		/// set even when there is no default position and no move happens.
		/// </summary>
		public virtual void MoveForKeyboard(double yOffset)
		{
			m_movedForKeyboard = true;
			if (m_defaultPosition != null)
			{
				double newY = m_defaultPosition.y - yOffset;
				y = newY;
				OnMoveForKeyboardComplete();
			}
		}

		private void OnMoveForKeyboardComplete()
		{
			// Native text input bounds are refreshed after the dialog moves.
			game.ui3d.core.RxTextInputManager.instance.UpdateNativeTextInputBounds();
		}

		/// <summary>
		/// Restores the default y and clears the flag; in any other case it only logs.
		/// </summary>
		public virtual void ResetMoveForKeyboard()
		{
			if (m_movedForKeyboard)
			{
				if (m_defaultPosition != null)
				{
					y = m_defaultPosition.y;
					OnResetForKeyboardComplete();
				}
				else
				{
					RxLog.Debug("Dlg Has No Default Position");
				}
			}
			else
			{
				RxLog.Debug("Dlg Not Moved For Keyboard...");
			}
		}

		private void OnResetForKeyboardComplete()
		{
			RxLog.Debug("RxDialog::OnResetForKeyboardComplete");
			m_movedForKeyboard = false;
		}

		/// <summary>
		/// Holds the cached call site used by ExecuteHideCallback for callbacks with no arguments.
		/// </summary>
		private static class InvokeSites
		{
			public static PSInvoke Site0;
		}
	}
}
