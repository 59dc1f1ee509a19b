/*
 * Runs a HUD drawer whose content panel slides in or out beside an open button that toggles it.
 * Skin parts arrive through OnSkinPartAdded, which keeps the open button, content and options
 * button and records their starting x positions. It hands the options button and every other named
 * part to RxHudButtonController. Show and Hide flip m_open and update the open button's counter
 * and icon, then call RunAnimation, which tweens or snaps the parts and ends in a completion
 * handler that clears m_animating and re-enables input. While open, a stage mouse-down listener
 * can close the drawer, and mission or tutorial completion events re-check whether the open button
 * is unlocked.
 */
using _root;
using System;
using flash.events;
using engine.sound;
using engine.tween;
using engine.tween.easing;
using game.inventory;
using game.mission;
using game.store;
using game.ui;
using game.ui.core;
using game.ui.events;
using game.ui.tutorial;
using game.ui3d.controls;
using game.ui3d.core;
using engine.core;

namespace game.ui3d.hud
{
	public class RxHudButtonDrawer : RxXFLElement
	{
		public const string EVENT_SHOW_COMPLETE = "showanimationcomplete";
		public const string EVENT_HIDE_COMPLETE = "hideanimationcomplete";
		
		/// <summary>
		/// Starting x positions captured when each skin part is added; RunAnimation offsets from
		/// these, so the closed position is always the initial layout.
		/// </summary>
		private int m_initialOpenButtonX;
		private int m_initialContentX;
		private int m_initialOptionsButtonX;
		/// <summary>
		/// Starts true so a Hide made before the children exist can be replayed: OnChildrenCreated
		/// sees false, resets it and calls Hide(false) to snap the closed layout.
		/// </summary>
		private bool m_open = true;
		private bool m_animating;
		/// <summary>
		/// Last requested counter value; the open button shows it only while the drawer is closed.
		/// </summary>
		private int m_counterValue;
		/// <summary>
		/// Only "left" and "right" give a non-zero slide; any other value leaves every part at its
		/// origin.
		/// </summary>
		private string m_slideDirection = "left";
		
		private RxUI3DElement m_content;
		private RxButton m_openButton;
		private RxUI3DElement m_optionsButton;
		
		public RxHudButtonDrawer(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false)
			: base(xflFileName, symbolName, preloadBitmaps)
		{
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "openButton")
			{
				m_openButton = element as RxButton;
				m_openButton.SetCallback(new Action(OnOpenButtonClicked));
				m_openButton.SetApplyDisabledFilters(false);
				m_initialOpenButtonX = (int)m_openButton.x;
			}
			else if (name == "content")
			{
				m_content = element;
				m_initialContentX = (int)m_content.x;
				// Content starts hidden; Show makes it visible and OnHideAnimationComplete hides
				// it again after the slide out.
				m_content.visible = false;
			}
			else if (name == "optionsButton")
			{
				m_optionsButton = element;
				m_initialOptionsButtonX = (int)m_optionsButton.x;
				RxHudButtonController.instance.OnButtonAdded(name, element, this);
			}
			else
			{
				RxHudButtonController.instance.OnButtonAdded(name, element, this);
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			
			if (success)
			{
				if (!m_open)
				{
					// A Hide before creation only cleared m_open, so resetting it lets Hide pass
					// its m_open check and apply the closed layout without animation.
					m_open = true;
					Hide(false);
				}
			}
			
			UpdateOpenButtonEnabled();
		}

		public virtual void SetOpenSlideDirection(string direction)
		{
			m_slideDirection = direction;
		}
		
		public virtual void SetCounterValue(int value)
		{
			// Captures this call so it can be replayed once the children exist.
			var myarguments = PlayScript.Support.CreateArgumentsArray(new Action<int>(SetCounterValue), value);

			m_counterValue = value;
			if (m_childrenCreated)
			{
				if (m_openButton != null)
				{
					// While open the button shows 0 and Hide later re-applies m_counterValue; for
					// example SetCounterValue(5) on an open drawer stores 5 and shows 0, and
					// closing then shows 5.
					if (!m_open)
					{
						SetCounterValueForOpenButton(value);
					}
					else
					{
						SetCounterValueForOpenButton(0);
					}
				}
			}
			else
			{
				AddInternalInitCallback(new Action<int>(SetCounterValue), myarguments);
			}
		}
		
		private void SetCounterValueForOpenButton(int value)
		{
			if (m_openButton != null)
			{
				m_openButton.SetCounterValue(value, true);
			}
		}
		
		private void UpdateIconDirectionForOpenButton()
		{
			if (m_openButton != null)
			{
				if (m_slideDirection == "right")
				{
					// Right-sliding drawers flip the icon while open, left-sliding ones while
					// closed.
					m_openButton.FlipIconImage(!m_open ? false : true);
				}
				else
				{
					m_openButton.FlipIconImage(m_open ? false : true);
				}
			}
		}
		
		public virtual void Show(bool animate)
		{
			// Does nothing when the drawer is already open.
			if (!m_open)
			{
				m_open = true;
				if (m_childrenCreated)
				{
					if (m_openButton != null)
					{
						SetCounterValueForOpenButton(0);
						UpdateIconDirectionForOpenButton();
					}
					if (m_content != null)
						m_content.visible = true;

					if (animate)
					{
						RxSoundTable.Play("ui", "uiDrawerOpen", 0);
					}
					RunAnimation(true, animate, new Action(OnShowAnimationComplete));
					// Registered with a weak reference and removed again in Hide, so the stage
					// click check runs only while the drawer is open.
					RxUI3DStage.instance.addEventListener("mouseDown", new Action<RxMouseEvent>(OnStageMouseDown), false, 0, true);
					RxTextInputManager.instance.SetTextInput(null, null, null, null);

					if( this.m_slideDirection == "left" )
						Rx3DDialogManager.instance.HideBattlePetSummonPanel();
				}
			}
		}
		
		public virtual void Hide(bool animate)
		{
			if (m_open)
			{
				m_open = false;
				if (m_childrenCreated)
				{
					if (m_openButton != null)
					{
						// m_open is already false here, so SetCounterValue passes the stored count
						// through to the button.
						SetCounterValue(m_counterValue);
						UpdateIconDirectionForOpenButton();
					}
					
					if (animate)
					{
						RxSoundTable.Play("ui", "uiDrawerClosed", 0);
					}
					RunAnimation(false, animate, new Action(OnHideAnimationComplete));
					RxUI3DStage.instance.removeEventListener("mouseDown", new Action<RxMouseEvent>(OnStageMouseDown), false);
				}
			}
		}

		protected virtual void OnStageMouseDown(RxMouseEvent @event)
		{
			// Closes only when the event has no related object, no spotlight is showing, the mouse
			// is not restricted, and the drawer is open and not mid-slide.
			if (@event.relatedObject == null && !RxUI3DStage.IsSpotlightVisible() && !RxUI3DStage.instance.IsMouseRestricted() && m_open && !m_animating)
			{				
				Hide(true);
			}
		}
		
		private void OnShowAnimationComplete()
		{
			OnAnimationComplete();
			
			if (hasEventListener(EVENT_SHOW_COMPLETE))
			{
				this.dispatchEvent(new RxUIEvent(EVENT_SHOW_COMPLETE));
			}
		}
		
		private void OnHideAnimationComplete()
		{
			// Content is hidden only after the slide out finishes, so it stays visible while
			// moving.
			if (m_content != null)
				m_content.visible = false;
			
			OnAnimationComplete();
			
			if (hasEventListener(EVENT_HIDE_COMPLETE))
			{
				this.dispatchEvent(new RxUIEvent(EVENT_HIDE_COMPLETE));
			}
		}
		
		private void OnAnimationComplete()
		{
			m_animating = false;
			if (m_openButton != null)
				m_openButton.enabled = true;
			this.mouseEnabled = true;
			this.mouseChildren = true;
		}
		
		private void RunAnimation(bool show, bool animate, Delegate callback)
		{
			// Without content nothing moves and no callback runs, so m_animating and the
			// completion events stay unchanged.
			if (m_childrenCreated && m_content != null)
			{
				// This stays true until a completion callback runs; the content tween carries the
				// callback, and an instant move calls it directly.
				m_animating = true;
				
				int slideAmountX = 0;
				
				if (m_slideDirection == "left")
				{
					// Showing shifts by the content width and hiding returns to the origin; for
					// example content at x 100 with width 200 sliding left moves to -100 when
					// shown and back to 100 when hidden.
					slideAmountX = !show ? 0 : -(int)m_content.width;
				}
				else if (m_slideDirection == "right")
				{
					slideAmountX = !show ? 0 : (int)m_content.width;
				}

				double newContentX = m_initialContentX + slideAmountX;
				double newOpenButtonX = m_initialOpenButtonX + slideAmountX;
				
				if (animate)
				{
					// Input on the whole drawer is blocked for the 0.3 second tween;
					// OnAnimationComplete restores it.
					mouseEnabled = false;
					mouseChildren = false;
					
					// Only the content tween carries the callback; the other tweens use the same
					// duration and easing, so they finish together with it.
					Tween.to(m_content, 0.3, Object_fn.Object(
						new string[] { "x", "ease", "onComplete" },
						new object[] { newContentX, new Func<double, double, double, double, double>(Sine.easeOut), callback }));

					if (m_optionsButton != null)
					{
						Tween.to(m_optionsButton, 0.3, Object_fn.Object(
							new string[] { "x", "ease" },
							new object[] { (m_initialOptionsButtonX) + slideAmountX, new Func<double, double, double, double, double>(Sine.easeOut) }));
					}
					
					if (m_openButton != null)
					{
						// Disabled so the toggle cannot be clicked again mid-slide.
						m_openButton.enabled = false;
						Tween.to(m_openButton, 0.3, Object_fn.Object(
							new string[] { "x", "ease" },
							new object[] { newOpenButtonX, new Func<double, double, double, double, double>(Sine.easeOut) }));
					}
				}
				else
				{
					m_content.x = newContentX;
					if (m_openButton != null)
					{
						m_openButton.x = newOpenButtonX;
					}
					// Instant moves finish synchronously through the same completion handler.
					if (callback != null)
						callback.DynamicInvoke();
				}
			}
		}
		
		private void OnOpenButtonClicked()
		{
			if (m_open)
			{
				this.Hide(true);
				
				if (this.hasEventListener("panelClose"))
				{
					// panelId is this element's name and contextId is always empty.
					this.dispatchEvent(new RxUIEvent("panelClose", false, false, Object_fn.Object(
						new string[] { "panelId", "contextId" },
						new object[] { name, string.Empty })));
				}
			}
			else
			{
				this.Show(true);
				
				if (this.hasEventListener("panelOpen"))
				{
					this.dispatchEvent(new RxUIEvent("panelOpen", false, false, Object_fn.Object(
						new string[] { "panelId", "contextId" },
						new object[] { name, string.Empty })));
				}
			}
		}

		public virtual void OnMissionComplete(RxMissionEvent @event)
		{
			UpdateOpenButtonEnabled();
		}

		public virtual void OnTutorialComplete(RxTutorialEvent @event)
		{
			UpdateOpenButtonEnabled();
		}
		
		private void UpdateOpenButtonEnabled()
		{
			if (m_childrenCreated)
			{
				if (m_openButton == null)
					return;
				
				string tutorialName    = RxLaunchParameters.GetString("hudDrawerUnlockTutorial");
				string missionName     = RxLaunchParameters.GetString("hudDrawerUnlockMission");

				// Either launch parameter gates the button; with neither set it is always shown
				// and enabled.
				if ( (missionName  != null && missionName != string.Empty) ||
					 (tutorialName != null && tutorialName != string.Empty) )
				{
					// A completed named mission or a completed named tutorial unlocks it; for
					// example a mission name that is not yet completed with an empty tutorial name
					// leaves the button hidden and disabled.
					if ((PlayScript.DynamicRuntime.PSConverter.ToBoolean(missionName) && RxMissionManager.instance.IsMissionCompleted(missionName)) ||
						(PlayScript.DynamicRuntime.PSConverter.ToBoolean(tutorialName) && RxUI.IsTutorialCompleted(tutorialName)))
					{
						m_openButton.enabled = true;
						m_openButton.visible = true;
					}
					else
					{
						m_openButton.enabled = false;
						m_openButton.visible = false;
					}
				}
				else
				{
					m_openButton.enabled = true;
					m_openButton.visible = true;
				}
			}
			else
			{
				// Deferred until the children are created, since the button does not exist yet.
				AddInternalInitCallback(new Action(UpdateOpenButtonEnabled));
			}
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			
			// Added on stage entry and removed on exit, so unlock checks run only while the drawer
			// is on stage.
			RxMissionManager.instance.addEventListener("missionCompleted", new Action<RxMissionEvent>(OnMissionComplete), false, 0, false);
			RxUI.addEventListener("complete", new Action<RxTutorialEvent>(OnTutorialComplete));
		}

		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();

			RxMissionManager.instance.removeEventListener("missionCompleted", new Action<RxMissionEvent>(OnMissionComplete), false);
			RxUI.removeEventListener("complete", new Action<RxTutorialEvent>(OnTutorialComplete));
		}

		public virtual bool IsOpen()
		{
			return m_open;
		}

		public override bool IsTutorialEventIsComplete(string eventName)
		{
			if (eventName == "opened")
			{
				// "opened" is true as soon as Show sets m_open, while EVENT_SHOW_COMPLETE also
				// waits for the slide to finish.
				return m_open;
			}
			else if (eventName == RxHudButtonDrawer.EVENT_SHOW_COMPLETE)
			{
				return m_open && !m_animating;
			}

			return false;
		}
	}
}
