/*
 * Shows a maintenance notice with localized text, two buttons that open external social pages, and
 * a retry button that hides the dialog and asks RxMaster for a refresh. The retry button starts
 * disabled and is re-enabled by a one-shot timer whose delay doubles with each retry made through
 * this instance, capped at fifteen seconds. The timer starts only once the dialog has both its
 * skin children and a stage, whichever arrives second.
 */
using System;

using PlayScript;
using PlayScript.DynamicRuntime;

using game.ui3d.controls;
using flash.utils;
using flash.events;
using flash.net;
using engine.math;

namespace game.ui3d.dialogs
{
	public class RxMaintenanceDialog : RxPanel
	{
		private RxTextLabel m_titleLabel;
		private RxTextLabel m_detailsLabel;
		private RxTextLabel m_linkLabel;
		private RxButton m_facebookButton;
		private RxButton m_twitterButton;
		private RxButton m_reloadButton;
		private Timer m_reloadBlockTimer;

		/// <summary>
		/// Counts retries made through this dialog and sets the exponent of the block delay;
		/// nothing here resets it.
		/// </summary>
		private uint m_reloadCount = 0;

		public RxMaintenanceDialog() : base("maintenance")
		{
		}

		protected override void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element)
		{
			if (name == "titleLabel")
			{
				m_titleLabel = element as RxTextLabel;
				m_titleLabel.SetLocaleId("maintenance_dialog_title");
			}
			else if (name == "detailsLabel")
			{
				m_detailsLabel = element as RxTextLabel;
				m_detailsLabel.SetLocaleId("maintenance_dialog_details");
			}
			else if (name == "linkLabel")
			{
				m_linkLabel = element as RxTextLabel;
				m_linkLabel.SetLocaleId("maintenance_dialog_link_details");
			}
			else if (name == "facebookButton")
			{
				m_facebookButton = element as RxButton;
				m_facebookButton.SetLocaleId("maintenance_dialog_facebook_button_label");
				m_facebookButton.SetCallback(OnFacebookButtonClick);
			}
			else if (name == "twitterButton")
			{
				m_twitterButton = element as RxButton;
				m_twitterButton.SetLocaleId("maintenance_dialog_twitter_button_label");
				m_twitterButton.SetCallback(OnTwitterButtonClick);
			}
			else if (name == "retryButton")
			{
				m_reloadButton = element as RxButton;
				m_reloadButton.SetLocaleId("maintenance_dialog_retry_button_label");
				m_reloadButton.SetCallback(OnReloadButtonClick);
				// Stays disabled until the block timer fires, so a freshly shown dialog cannot
				// retry at once.
				m_reloadButton.enabled = false;
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);

			// Children and stage can arrive in either order: this branch covers the children
			// arriving last, and OnAddedToStage covers the stage arriving last.
			if (success && stage != null)
			{
				StartReloadBlockTimer();
			}
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();

			if (m_childrenCreated)
			{
				StartReloadBlockTimer();
			}
		}

		private void OnFacebookButtonClick()
		{
			string url = "https://www.facebook.com/examplestudiopage";

			URLRequest request = new URLRequest(url);
			flash.net.navigateToURL_fn.navigateToURL(request);
		}

		private void OnTwitterButtonClick()
		{
			URLRequest request = new URLRequest("https://twitter.com/examplestudiopage");
			flash.net.navigateToURL_fn.navigateToURL(request);
		}

		private void OnReloadButtonClick()
		{
			++m_reloadCount;
			// The counter is raised before hiding, so the next block timer this instance starts
			// waits twice as long.
			Hide(false);
			RxMaster.RequestRefresh();
		}

		private void StartReloadBlockTimer()
		{
			if (m_reloadButton != null)
			{
				m_reloadButton.SetEnabled(false);
			}
			
			// Stops any earlier timer so that only the newest one re-enables the button.
			if (m_reloadBlockTimer != null)
			{
				m_reloadBlockTimer.stop();
			}

			// The delay is 2^count seconds, capped at 15 and turned into milliseconds: a count of
			// 0 gives 1000, a count of 3 gives 8000, and a count of 4 gives 16, which is cut to
			// 15000.
			int timeout = PSConverter.ToInt(_root.Math.pow(2.0, m_reloadCount));
			timeout = RxMath.MinInt(timeout, 15) * 1000;

			m_reloadBlockTimer = new Timer(timeout, 1);
			m_reloadBlockTimer.addEventListener("TIMER", new Action<TimerEvent>(OnReloadBlockTimerTick));
			m_reloadBlockTimer.start();
		}

		private void OnReloadBlockTimerTick(TimerEvent @event)
		{
			if (m_reloadButton != null)
			{
				m_reloadButton.SetEnabled(true);
			}
			else
			{
				// With no retry button yet, the timer is restarted at the same delay until a
				// button exists to enable.
				StartReloadBlockTimer();
			}
		}
	}
}
