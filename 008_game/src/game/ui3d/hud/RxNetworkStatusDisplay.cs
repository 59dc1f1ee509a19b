/*
 * Shows a connection-quality indicator driven by "pingUpdate" events from RxUI. Each ping in
 * milliseconds is compared against server-supplied thresholds to pick good, unstable or poor, and
 * one of three skin bitmaps is switched on or faded between them. All changes go through
 * InstantOn, InstantOff, FadeOn or FadeOff, and each of these first calls InterruptTweens, so a
 * newer change cancels any fade still running on that bitmap. The good bitmap fades itself out
 * after a hold unless the "showConnectionStatus" launch flag is set. Entering poor also flashes a
 * warning label through a Timeline, and while the pointer is over the element a tooltip shows the
 * rounded ping.
 */
using _root;
using engine.core;
using engine.tween;
using engine.tween.easing;
using flash.events;
using game.core;
using game.ui.core;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using PlayScript;

using PlayScript.DynamicRuntime;
using System;

namespace game.ui3d.hud
{
	public class RxNetworkStatusDisplay : RxXFLElement
	{
		/// <summary>
		/// m_state starts at this value, which OnPingUpdate treats as "no ping seen yet" so that
		/// the first reading can show an indicator without a crossfade.
		/// </summary>
		private const uint STATE_UNINITALIZED = (uint)0;
		
		private const uint STATE_GOOD = (uint)1;
		
		private const uint STATE_UNSTABLE = (uint)2;
		
		private const uint STATE_POOR = (uint)3;
		
		/// <summary>
		/// DelayedFadeOffGood uses this value for both the delay before the good bitmap fades and
		/// the length of that fade.
		/// </summary>
		private const double GOOD_HOLD_TIME = (double)3;
		
		private const double GOOD_FADE_OUT = (double)3;
		
		private const double CROSSFADE_TIME = (double)0.5;
		
		private const double TEXT_FADE_TIME = (double)0.333;
		
		/// <summary>
		/// Number of times the poor-connection label reaches full alpha in PlayWarningTextTimeline.
		/// </summary>
		private const uint TEXT_FLASH_COUNT = (uint)3;
		
		private RxBitmap m_goodBitmap;
		
		private RxBitmap m_unstableBitmap;
		
		private RxBitmap m_poorBitmap;
		
		private RxTextLabel m_poorConnectionLabel;
		
		private uint m_state;
		
		/// <summary>
		/// Non-null only while the warning label sequence is running; OnWarningTextTimelineComplete
		/// sets it back to null.
		/// </summary>
		private Timeline m_warningTextTimeline;
		
		private double m_pingMS;
		
		/// <summary>
		/// Read once in the constructor. When true, the good bitmap stays visible instead of fading
		/// out, and the good state also gets a tooltip.
		/// </summary>
		private bool m_alwaysShowStatus;
		
		public RxNetworkStatusDisplay(string xflFileName = default(string), string symbolName = default(string)) : base((string)xflFileName, (string)symbolName, (bool)false, (uint)0)
		{
			this.mouseEnabled = true;
			this.mouseChildren = true;
			this.m_alwaysShowStatus = (bool)RxLaunchParameters.GetBoolean("showConnectionStatus");
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated((bool)success);
			// Listening starts only once the children have been created, so ping updates sent
			// earlier are not received.
			RxUI.addEventListener((string)"pingUpdate", new Action<Event>(this.OnPingUpdate));
		}
		
		/// <summary>
		/// Every indicator part starts hidden and is revealed only by OnPingUpdate. The label is
		/// left out of bounds, so showing it during the flash does not change the element's
		/// measured size.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "networkGreen")
			{
				this.m_goodBitmap = (object)element as RxBitmap;
				this.m_goodBitmap.visible = (bool)false;
				return;
			}
			if (name == "networkYellow")
			{
				this.m_unstableBitmap = (object)element as RxBitmap;
				this.m_unstableBitmap.visible = (bool)false;
				return;
			}
			if (name == "networkRed")
			{
				this.m_poorBitmap = (object)element as RxBitmap;
				this.m_poorBitmap.visible = (bool)false;
				return;
			}
			if (name == "poorConnectionLabel")
			{
				this.m_poorConnectionLabel = (object)element as RxTextLabel;
				this.m_poorConnectionLabel.includeInBounds = (bool)false;
				this.m_poorConnectionLabel.SetLocaleId((string)"label_poor_connection", default(_root.Array), (bool)false);
				this.m_poorConnectionLabel.visible = (bool)false;
			}
		}
		
		protected override void UpdateDisplayState()
		{
			if (!this.m_childrenCreated)
			{
				return;
			}
		}
		
		/// <summary>
		/// Maps a state to a telemetry id. Any other value, such as STATE_UNINITALIZED, leaves
		/// telemId null.
		/// </summary>
		private void SendTelemetryForNewState(uint state)
		{
			string telemId = default(string);
			switch (state)
			{
				case (uint)RxNetworkStatusDisplay.STATE_GOOD:
				{
					telemId = (string)"client_connection_green";
					break;
				}
				
				case (uint)RxNetworkStatusDisplay.STATE_UNSTABLE:
				{
					telemId = (string)"client_connection_yellow";
					break;
				}
				
				case (uint)RxNetworkStatusDisplay.STATE_POOR:
				{
					telemId = (string)"client_connection_red";
					break;
				}
			}
			if (PSConverter.ToBoolean(telemId))
			{
			}
		}
		
		protected virtual void OnPingUpdate(Event e)
		{
			RxUIEvent ebc;
			ebc = (object)e as RxUIEvent;
			if (ebc == null)
			{
				return;
			}
			this.m_pingMS = (double)PSConverter.AsNumber(ebc.data);
			uint oldState = (uint)0;
			oldState = (uint)this.m_state;
			// Thresholds are re-read from RxServerVars on every event, and the comparisons are
			// strict. With a warning threshold of 150 and an alert threshold of 300, a ping of 150
			// is good, 200 is unstable and exactly 300 is still unstable; only values above 300
			// count as poor.
			if (this.m_pingMS > (double)RxServerVars.instance.GetServerVars().pingAlertThreshold)
			{
				this.m_state = (uint)RxNetworkStatusDisplay.STATE_POOR;
			}
			else if (this.m_pingMS > (double)RxServerVars.instance.GetServerVars().pingWarningThreshold)
			{
				this.m_state = (uint)RxNetworkStatusDisplay.STATE_UNSTABLE;
			}
			else
			{
				this.m_state = (uint)RxNetworkStatusDisplay.STATE_GOOD;
			}
			// The tooltip is refreshed on every ping, even when the state is unchanged, so the
			// number it shows follows the latest reading.
			this.UpdatePingTooltip();
			if (this.m_state == oldState)
			{
				return;
			}
			// The (int) cast truncates, so a ping of 187.6 is logged as 187, while the tooltip's
			// toFixed rounds it to 188.
			RxLog.Info("RxNetworkStatusDisplay: state " + this.m_state + " (1 good, 2 unstable, 3 poor), ping " + (int)this.m_pingMS + " ms");
			// Telemetry is skipped only when the very first reading is good, so a session that
			// starts healthy reports nothing until its first change.
			if ((uint)this.m_state != RxNetworkStatusDisplay.STATE_GOOD || oldState != RxNetworkStatusDisplay.STATE_UNINITALIZED)
			{
				this.SendTelemetryForNewState((uint)this.m_state);
			}
			// Transition table. Leaving uninitialized or good switches instantly, and worsening
			// from unstable to poor is also instant. Every improvement out of unstable or poor
			// crossfades instead.
			switch (oldState)
			{
				// On the first reading, a good connection stays hidden unless always-show is set,
				// while unstable or poor appear at once.
				case (uint)RxNetworkStatusDisplay.STATE_UNINITALIZED:
				{
					switch (this.m_state)
					{
						case (uint)RxNetworkStatusDisplay.STATE_GOOD:
						{
							if ((bool)this.m_alwaysShowStatus)
							{
								this.InstantOn(this.m_goodBitmap);
							}
							break;
						}
						
						case (uint)RxNetworkStatusDisplay.STATE_UNSTABLE:
						{
							this.InstantOn(this.m_unstableBitmap);
							break;
						}
						
						case (uint)RxNetworkStatusDisplay.STATE_POOR:
						{
							this.InstantOn(this.m_poorBitmap);
							break;
						}
					}
					break;
				}
				
				case (uint)RxNetworkStatusDisplay.STATE_GOOD:
				{
					// The good bitmap may already have faded out. InstantOff still runs because it
					// also cancels a pending delayed fade-out.
					this.InstantOff(this.m_goodBitmap);
					switch (this.m_state)
					{
						case (uint)RxNetworkStatusDisplay.STATE_UNSTABLE:
						{
							this.InstantOn(this.m_unstableBitmap);
							break;
						}
						
						case (uint)RxNetworkStatusDisplay.STATE_POOR:
						{
							this.InstantOn(this.m_poorBitmap);
							break;
						}
					}
					break;
				}
				
				case (uint)RxNetworkStatusDisplay.STATE_UNSTABLE:
				{
					switch (this.m_state)
					{
						case (uint)RxNetworkStatusDisplay.STATE_GOOD:
						{
							this.FadeOff(this.m_unstableBitmap);
							this.FadeOn(this.m_goodBitmap);
							break;
						}
						
						case (uint)RxNetworkStatusDisplay.STATE_POOR:
						{
							this.InstantOff(this.m_unstableBitmap);
							this.InstantOn(this.m_poorBitmap);
							break;
						}
					}
					break;
				}
				
				case (uint)RxNetworkStatusDisplay.STATE_POOR:
				{
					// The poor bitmap's fade-out starts before the new bitmap's fade-in, so the
					// two tweens overlap as a crossfade.
					this.FadeOff(this.m_poorBitmap);
					switch (this.m_state)
					{
						case (uint)RxNetworkStatusDisplay.STATE_GOOD:
						{
							this.FadeOn(this.m_goodBitmap);
							break;
						}
						
						case (uint)RxNetworkStatusDisplay.STATE_UNSTABLE:
						{
							this.FadeOn(this.m_unstableBitmap);
							break;
						}
					}
					break;
				}
			}
		}
		
		public override void OnMouseRollOver(RxUI3DElement lastObject)
		{
			// While a drag is in progress, the hover does nothing, so no tooltip opens mid-drag.
			if ((bool)Rx3DDragManager.IsDragging(null))
			{
				return;
			}
			this.SetMouseOver((bool)true);
			this.UpdatePingTooltip();
		}
		
		/// <summary>
		/// Builds tooltip data for the current state. It changes nothing unless the pointer is over
		/// the element and no drag is running. In the good state without always-show, m_tooltipInfo
		/// is cleared, so the code below hides any open tooltip.
		/// </summary>
		private void UpdatePingTooltip()
		{
			dynamic data;
			if (!this.IsMouseOver() || (bool)Rx3DDragManager.IsDragging(null))
			{
				return;
			}
			switch (this.m_state)
			{
				case (uint)RxNetworkStatusDisplay.STATE_GOOD:
				{
					if ((bool)this.m_alwaysShowStatus)
					{
						data = Object_fn.Object();
						data.width = (int)250;
						data.multiline = (bool)true;
						data.localeId = (string)"label_good_connection_ping";
						// toFixed with 0 decimals rounds, so a ping of 187.6 ms appears as "188".
						data.localeParams = _root.Array_fn.Array((object)new string[]{_root.Number.toFixed(this.m_pingMS, (uint)0)});
						this.SetTooltip((object)data, (string)"bottom", null, null, null, null, (int)-1, (double)0, (uint)0);
					}
					else
					{
						this.m_tooltipInfo = null;
					}
					break;
				}
				
				case (uint)RxNetworkStatusDisplay.STATE_UNSTABLE:
				{
					data = Object_fn.Object();
					data.width = (int)250;
					data.multiline = (bool)true;
					data.localeId = (string)"label_unstable_connection_ping";
					data.localeParams = _root.Array_fn.Array((object)new string[]{_root.Number.toFixed(this.m_pingMS, (uint)0)});
					this.SetTooltip((object)data, (string)"bottom", null, null, null, null, (int)-1, (double)0, (uint)0);
					break;
				}
				
				case (uint)RxNetworkStatusDisplay.STATE_POOR:
				{
					data = Object_fn.Object();
					data.width = (int)250;
					data.multiline = (bool)true;
					data.localeId = (string)"label_poor_connection_ping";
					data.localeParams = _root.Array_fn.Array((object)new string[]{_root.Number.toFixed(this.m_pingMS, (uint)0)});
					this.SetTooltip((object)data, (string)"bottom", null, null, null, null, (int)-1, (double)0, (uint)0);
					break;
				}
				
				default:
				{
					this.m_tooltipInfo = null;
					break;
				}
			}
			// If an RxTooltip is already open, its title is swapped in place using the locale id
			// and params read from m_tooltipInfo.data. Otherwise ShowTooltip opens a new one.
			if (this.m_tooltipInfo != null)
			{
				if (this.m_tooltip != null && this.m_tooltip is RxTooltip)
				{
					((RxTooltip)this.m_tooltip).SetTitleId((string)((dynamic)this.m_tooltipInfo.data).localeId, (_root.Array)((dynamic)this.m_tooltipInfo.data).localeParams);
				}
				else
				{
					this.ShowTooltip();
				}
			}
			else if (this.m_tooltip != null)
			{
				this.HideTooltip();
			}
		}
		
		/// <summary>
		/// Shows the bitmap fully opaque at once. Interrupting first stops a pending fade-off from
		/// hiding it afterwards. The good bitmap schedules its own fade-out unless always-show is
		/// set, and the poor bitmap restarts the label flash each time.
		/// </summary>
		private void InstantOn(RxBitmap bitmap)
		{
			if (bitmap == null)
			{
				return;
			}
			this.InterruptTweens(bitmap);
			bitmap.alpha = (double)1;
			bitmap.visible = (bool)true;
			if (bitmap == this.m_goodBitmap && !this.m_alwaysShowStatus)
			{
				this.DelayedFadeOffGood();
			}
			else if (bitmap == this.m_poorBitmap)
			{
				this.PlayWarningTextTimeline();
			}
		}
		
		/// <summary>
		/// Alpha is reset to 1 while hidden, so that a later FadeOn or InstantOn starts from a
		/// known value.
		/// </summary>
		private void InstantOff(RxBitmap bitmap)
		{
			if (bitmap == null)
			{
				return;
			}
			this.InterruptTweens(bitmap);
			bitmap.visible = (bool)false;
			bitmap.alpha = (double)1;
		}
		
		/// <summary>
		/// Three cases. A hidden bitmap starts at alpha 0 and tweens up. A visible bitmap at full
		/// alpha gets no tween and only re-arms the good fade-out. A visible bitmap part-way faded,
		/// such as alpha 0.4 after an interrupted fade-off, tweens from its current alpha to 1 over
		/// CROSSFADE_TIME.
		/// </summary>
		private void FadeOn(RxBitmap bitmap)
		{
			if (bitmap == null)
			{
				return;
			}
			this.InterruptTweens(bitmap);
			if (!(bool)bitmap.visible)
			{
				bitmap.alpha = (double)0;
				bitmap.visible = (bool)true;
			}
			else if (bitmap.alpha == (double)1)
			{
				if (bitmap == this.m_goodBitmap && !this.m_alwaysShowStatus)
				{
					this.DelayedFadeOffGood();
				}
				return;
			}
			if (bitmap == this.m_goodBitmap && !this.m_alwaysShowStatus)
			{
				// On the good bitmap, the delayed fade-out is chained to the end of the fade-in,
				// so the hold time counts from full alpha.
				Tween.to((object)bitmap, (double)RxNetworkStatusDisplay.CROSSFADE_TIME, (object)Object_fn.Object(new string[]{"alpha", "ease", "onComplete"}, new object[]{1, (Func<double, double, double, double, double>)Sine.easeOut, (Action)this.DelayedFadeOffGood}));
			}
			else
			{
				Tween.to((object)bitmap, (double)RxNetworkStatusDisplay.CROSSFADE_TIME, (object)Object_fn.Object(new string[]{"alpha", "ease"}, new object[]{1, (Func<double, double, double, double, double>)Sine.easeOut}));
			}
		}
		
		/// <summary>
		/// An already-hidden bitmap goes straight to OnFadeOffComplete, leaving it in the same
		/// state as a finished fade.
		/// </summary>
		private void FadeOff(RxBitmap bitmap)
		{
			if (bitmap == null)
			{
				return;
			}
			this.InterruptTweens(bitmap);
			if (!(bool)bitmap.visible)
			{
				this.OnFadeOffComplete(bitmap);
				return;
			}
			Tween.to((object)bitmap, (double)RxNetworkStatusDisplay.CROSSFADE_TIME, (object)Object_fn.Object(new string[]{"alpha", "ease", "onComplete", "onCompleteParams"}, new object[]{0, (Func<double, double, double, double, double>)Sine.easeIn, (Action<RxBitmap>)this.OnFadeOffComplete, _root.Array_fn.Array((object)new RxBitmap[]{bitmap})}));
		}
		
		/// <summary>
		/// Restores alpha 1 after hiding, which FadeOn relies on when it checks for "visible at
		/// full alpha".
		/// </summary>
		private void OnFadeOffComplete(RxBitmap bitmap)
		{
			bitmap.visible = false;
			bitmap.alpha = (double)1;
		}
		
		/// <summary>
		/// Waits GOOD_HOLD_TIME seconds, fades alpha to 0 over another GOOD_HOLD_TIME seconds
		/// (about 6 s in all), then hides the bitmap. InterruptTweens on the good bitmap cancels
		/// it, including during the delay.
		/// </summary>
		private void DelayedFadeOffGood()
		{
			Tween.to((object)this.m_goodBitmap, (double)RxNetworkStatusDisplay.GOOD_HOLD_TIME, (object)Object_fn.Object(new string[]{"delay", "alpha", "onComplete", "onCompleteParams"}, new object[]{(double)RxNetworkStatusDisplay.GOOD_HOLD_TIME, 0, (Action<RxBitmap>)this.OnFadeOffComplete, _root.Array_fn.Array((object)new RxBitmap[]{this.m_goodBitmap})}));
		}
		
		/// <summary>
		/// Fades the label in, flashes it, then fades it out, as one sequence. With
		/// TEXT_FLASH_COUNT at 3, the sequence holds 1 + 2×2 + 1 = 6 tweens of TEXT_FADE_TIME each,
		/// about 2 seconds. Nothing happens when the label skin part is absent.
		/// </summary>
		private void PlayWarningTextTimeline()
		{
			if (this.m_poorConnectionLabel != null)
			{
			}
			else
			{
				return;
			}
			this.m_warningTextTimeline = new Timeline((object)Object_fn.Object(new string[]{"onComplete"}, new object[]{(Action)this.OnWarningTextTimelineComplete}));
			dynamic tweens = _root.Array_fn.Array();
			this.m_poorConnectionLabel.alpha = (double)0;
			this.m_poorConnectionLabel.visible = (bool)true;
			tweens.push((object)Tween.to((object)this.m_poorConnectionLabel, (double)RxNetworkStatusDisplay.TEXT_FADE_TIME, (object)Object_fn.Object(new string[]{"alpha", "ease"}, new object[]{1, (Func<double, double, double, double, double>)Sine.easeInOut})));
			// The loop runs TEXT_FLASH_COUNT − 1 times because the opening fade-in already
			// supplies the first full-alpha peak.
			for (uint ii = (uint)0; ii < RxNetworkStatusDisplay.TEXT_FLASH_COUNT - 1; ii++)
			{
				tweens.push((object)Tween.to((object)this.m_poorConnectionLabel, (double)RxNetworkStatusDisplay.TEXT_FADE_TIME, (object)Object_fn.Object(new string[]{"alpha", "ease"}, new object[]{(double)RxNetworkStatusDisplay.TEXT_FADE_TIME, (Func<double, double, double, double, double>)Sine.easeInOut})));
				tweens.push((object)Tween.to((object)this.m_poorConnectionLabel, (double)RxNetworkStatusDisplay.TEXT_FADE_TIME, (object)Object_fn.Object(new string[]{"alpha", "ease"}, new object[]{1, (Func<double, double, double, double, double>)Sine.easeInOut})));
			}
			tweens.push((object)Tween.to((object)this.m_poorConnectionLabel, (double)RxNetworkStatusDisplay.TEXT_FADE_TIME, (object)Object_fn.Object(new string[]{"alpha", "ease"}, new object[]{0, (Func<double, double, double, double, double>)Sine.easeInOut})));
			// "sequence" places the tweens one after another, starting at offset 0.
			this.m_warningTextTimeline.appendMultiple(tweens, (double)0, (string)"sequence", (double)0);
			this.m_warningTextTimeline.play();
		}
		
		/// <summary>
		/// Hides the label and restores alpha 1 so the next run starts clean. InterruptTweens also
		/// calls this directly after killing the timeline, before the timeline would have finished.
		/// </summary>
		private void OnWarningTextTimelineComplete()
		{
			this.m_warningTextTimeline = null;
			this.m_poorConnectionLabel.visible = (bool)false;
			this.m_poorConnectionLabel.alpha = (double)1;
		}
		
		/// <summary>
		/// Killing the poor bitmap's tweens also stops the warning label sequence, so leaving the
		/// poor state ends the flash at once.
		/// </summary>
		private void InterruptTweens(RxBitmap bitmap)
		{
			if (bitmap == this.m_poorBitmap && this.m_warningTextTimeline != null)
			{
				this.m_warningTextTimeline.kill();
				this.OnWarningTextTimelineComplete();
			}
			Tween.killTweensOf(bitmap, (bool)false);
		}
	}
}
