using Xunit;

namespace Elrato.Tests.App
{
	public class InputTests
	{
		// The device's input, as the host takes it, reaches the game's own handlers on the welcome screen: the back key
		// goes to the game, which opens its native exit dialog; a tap on the play button (its place from
		// cdn/ui/json/tablet/home_3d.json, on the 720x1280 screen) is hit-tested by the 3D UI and runs the button's
		// click handler, which reports the press.
		[Fact]
		public void BackAndTapOnPlay_ReachTheGame()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("back");
				run.WaitFor("Host: dialog \"Quit?\"");
				run.Input("tap 420 980");
				run.WaitFor("game_load_45_play_button_pressed");
			}
		}
	}
}
