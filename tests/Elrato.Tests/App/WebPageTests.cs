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
	}
}
