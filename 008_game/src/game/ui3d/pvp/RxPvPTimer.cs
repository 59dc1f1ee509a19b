/*
 * Shows a PvP countdown whose remaining time is read on each update as the current quest's
 * required progress minus its progress. Reminder thresholds come from launch parameters. The label
 * refreshes only after a "matchStarted" event, which is listened for while the dialog is on stage.
 * Inside the first and second reminder bands the label changes colour. Exact hits on a threshold
 * pulse the whole dialog's scale. When the time reaches zero, updates stop until the next
 * matchStarted event.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;

using game.pvp;
using game.quest;

using engine.core;
using engine.localization;
using engine.tween;
using engine.tween.easing;

using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.pvp
{
	/**
	 * Displays a timer that counts down the time remaining in a match
	 */
	public class RxPvPTimer : RxDialog
	{
		/** The amount of time remaining at which to remind the player of time remaining (in seconds) */
		int TIMER_FIRST_REMINDER = 120;
		
		/** The amount of time remaining at which to remind the player of time remaining (in seconds) */
		int TIMER_SECOND_REMINDER = 60;
		
		/** The amount of time remaining at which to remind the player of time remaining (in seconds) */
		int TIMER_LAST_REMINDER = 10;
		
		private RxTextLabel m_timerLabel;
		
		private RxUI3DElement m_background;
		
		private Timeline m_pulseAnimation;
		/// <summary>
		/// Guards against stacking pulses: only one pulse timeline exists at a time.
		/// </summary>
		private Boolean m_pulseActive;
		
		/// <summary>
		/// Set by OnMatchStarted and cleared when time runs out; Update does nothing while it is
		/// false.
		/// </summary>
		private Boolean m_matchStarted;
		
		public RxPvPTimer(string xflFileName=null, string symbolName=null) : base(xflFileName, symbolName, false, 0)
		{
			// The timer takes no mouse events, for itself or its children.
			mouseEnabled = false;
			mouseChildren = false;
			
			// These launch parameters replace the field defaults of 120, 60 and 10 seconds.
			TIMER_FIRST_REMINDER = RxLaunchParameters.GetInt("pvp_timer_reminder_first");
			TIMER_SECOND_REMINDER = RxLaunchParameters.GetInt("pvp_timer_reminder_second");
			TIMER_LAST_REMINDER = RxLaunchParameters.GetInt("pvp_timer_reminder_last");
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if(name == "timerLabel")
			{
				m_timerLabel = element as RxTextLabel;
			}
			else if(name == "background")
			{
				m_background = element;
			}
		}
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			
			RxPvPManager.instance.addEventListener("matchStarted", new Action<RxPvPEvent>(OnMatchStarted));
			
			// Registers for Update calls; the matching removal is in OnRemovedFromStage.
			AddToUpdateQueue();
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			
			RxPvPManager.instance.removeEventListener("matchStarted", new Action<RxPvPEvent>(OnMatchStarted));
			
			RemoveFromUpdateQueue();
		}

		override public void Update(double deltaTime)
		{
			if(visible && m_matchStarted)
			{
				UpdateTimer();
			}
		}		

		private void OnMatchStarted(RxPvPEvent @event)
		{
			// Ends any pulse still running from an earlier match before resetting the colour and
			// restarting the countdown.
			OnPulseAnimationComplete();
			
			if(m_timerLabel != null)
			{
				m_timerLabel.SetColorFromRGB(0xFFCC66);
			}
			m_matchStarted = true;
		}
		
		private void UpdateTimer()
		{
			if(m_timerLabel != null)
			{
				var currentProgress = RxQuestManager.GetQuestProgress(RxPvPManager.instance.GetCurrentQuestId());
				// A progress of -1 is treated as 0, so the remaining time equals the full required
				// progress.
				if(currentProgress == -1)
				{
					currentProgress = 0;
				}
				var remainingTime = RxQuestManager.GetQuestRequiredProgress(RxPvPManager.instance.GetCurrentQuestId()) - currentProgress;
				// Example with the defaults: required 300 and progress 190 give 110 remaining.
				// That falls in the 120–61 band, so the label turns orange with no pulse.
				if(remainingTime > 0) 
				{
					m_timerLabel.text = RxLocalizedDate.SecondsToLocalizedTimeString(PSConverter.ToUInt(remainingTime), 3, 2, true, 0, 3);
					
					if(TIMER_FIRST_REMINDER >= remainingTime && remainingTime > TIMER_SECOND_REMINDER)
					{
						//orange with flash
						m_timerLabel.SetColorFromRGB(0xCC6633);
						
						// A pulse starts only on the update where the remaining time equals a
						// threshold exactly. The other updates in the band only set the colour.
						if(remainingTime == TIMER_FIRST_REMINDER)
						{
							PulseLabel(true);
						}
					}
					else if(TIMER_SECOND_REMINDER >= remainingTime)
					{
						//red with flash
						m_timerLabel.SetColorFromRGB(0xFF0000);
						
						if(remainingTime == TIMER_SECOND_REMINDER)
						{
							PulseLabel(true);
						}
						else if(remainingTime == TIMER_LAST_REMINDER)
						{
							// The last reminder starts a pulse that repeats and yoyos without end.
							// It runs until OnPulseAnimationComplete is called, which happens at
							// the next matchStarted event.
							PulseLabel();
						}
					}
				}
				else
				{
					m_matchStarted = false; //the timer has expired, stop it updating
				}
			}
		}
		
		private void PulseLabel(Boolean pulseOnce = false)
		{
			if(!m_pulseActive)
			{				
				// The timeline's onComplete calls OnPulseAnimationComplete, which clears
				// m_pulseActive so that a later reminder can pulse again.
				m_pulseAnimation = new Timeline(_root.Object_fn.Object(new string[] { "onComplete" }, new object[] { new Action(OnPulseAnimationComplete) }));
				if(pulseOnce)
				{
					// The dialog scales up to 1.2 over 0.5 s, then back to 1.0 with a sine
					// ease-out, taking one second in all.
					m_pulseAnimation.append(Tween.to(this, 0.5, _root.Object_fn.Object(new string[] { "scaleX", "scaleY" }, new object[] { 1.2, 1.2 })));
					m_pulseAnimation.append(Tween.to(this, 0.5, _root.Object_fn.Object(new string[] { "scaleX", "scaleY", "ease" }, new object[] { 1.0, 1.0, new Func<double, double, double, double, double>(Sine.easeOut) })));
					m_pulseAnimation.play();
				}
				else
				{
					m_pulseAnimation.append(Tween.to(this, 0.5, _root.Object_fn.Object(new string[] { "repeat", "yoyo", "scaleX", "scaleY" }, new object[] { -1, true, 1.2, 1.2 })));
				}
				m_pulseActive = true;
			}
		}

		private void OnPulseAnimationComplete()
		{
			if(m_pulseAnimation != null)
			{
				m_pulseAnimation.complete(false, false);
				m_pulseAnimation = null;
			}
			m_pulseActive = false;
		}
	}
}
