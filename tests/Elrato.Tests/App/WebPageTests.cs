using System.Threading;
using Xunit;

namespace Elrato.Tests.App
{
	public class WebPageTests
	{
		// The welcome screen's notes button opens the patch notes of welcome.xml's new item through RxUI.NavigateToUrl,
		// with the channel and locale appended; Android gets it as a view intent (the host logs it).
		[Fact]
		public void NotesButton_OpensThePatchNotes()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 500 747");
				run.WaitFor("Host: intent android.intent.action.VIEW http://127.0.0.1/patch-notes/1.0?channel=aos&locale=en");
				Assert.Empty(run.Errors);
			}
		}

		// The daily log-in bonus calendar's FAQ button opens the FAQ dialog (RxFAQDialog, the refer-a-friend FAQ layout)
		// with the bonus's title and description.
		[Fact]
		public void DailyLoginBonusFaq_OpensTheFaqDialog()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitFor("firstLoad=true");
				run.Input("tap 270 497"); // the HUD's daily log-in button
				run.WaitFor("panelId=daily_login_bonus_panel");
				Thread.Sleep(2000);
				run.Input("tap 360 1183"); // FAQ
				run.WaitFor("binary/ui/json/web/refer_a_friend_faq_3d.bjson");
				Thread.Sleep(1000);
				Assert.Empty(run.Errors);
			}
		}

		// From the command console (the debug account's), "dialog rategame" opens the rate-game dialog, whose Yes opens
		// the Google Play store's page (RxAppStoreUtils), and "dialog crosspromolink" the cross-promotion link dialog,
		// whose button opens the Android link of its pair.
		[Fact]
		public void RateGameAndCrossPromoLink_OpenTheirLinks()
		{
			using (var run = HostRun.ToTheConsole(out _))
			{
				run.Input("text dialog rategame");
				run.WaitFor("binary/ui/json/tablet/rate_game_dialog_3d.bjson");
				Thread.Sleep(2000);
				run.Input("tap 193 800"); // Yes
				run.WaitFor("Host: intent android.intent.action.VIEW market://details?id=YOUR_ANDROID_PACKAGE_ID&locale=en");
				run.Input("tap 270 863"); // the console, still open, closes; the next tap opens it
				Thread.Sleep(1000);
				run.Input("tap 270 863");
				Thread.Sleep(3000);
				run.Input("text dialog crosspromolink");
				run.WaitFor("binary/ui/json/web/tablet_cross_promo_3d.bjson");
				Thread.Sleep(2000);
				run.Input("tap 360 848"); // the link button
				run.WaitFor("Host: intent android.intent.action.VIEW https://links.example/crosspromo-android?locale=en");
				Assert.Empty(run.Errors);
			}
		}
	}
}
