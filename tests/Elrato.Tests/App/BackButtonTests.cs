using playscript.android;
using Xunit;

namespace Elrato.Tests.App
{
	public class BackButtonTests
	{
		// The back key goes to the game and never closes the activity (MainActivity overrides Android's default,
		// which finishes it). A swallow request (set while a text field has the keyboard) covers only the next press.
		// The key reaches the game's Stage only once the first frame has made the player (not run here).
		[Fact]
		public void BackPress_KeepsTheActivity_AndASwallowCoversOnlyTheNextPress()
		{
			var activity = TheApp.Create();
			try
			{
				PlayScriptActivity.s_swallowBackButtonPress = true;
				activity.OnBackPressed();
				Assert.False(PlayScriptActivity.s_swallowBackButtonPress);

				activity.OnBackPressed();
				Assert.False(activity.IsFinishing);
			}
			finally
			{
				PlayScriptActivity.s_swallowBackButtonPress = false;
				TheApp.Destroy(activity);
			}
		}
	}
}
