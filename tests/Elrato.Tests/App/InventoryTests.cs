using Xunit;

namespace Elrato.Tests.App
{
	public class InventoryTests
	{
		// Play reaches the town; on the hero's entering, the stand-in gives the starting gear (a sword and a plate
		// armour) into the bag and sends the bag and the (empty) equipment inventory the client's inventory manager
		// keeps, with no error in the app's log.
		[Fact]
		public void EnteringTheTown_TheHeroHoldsItsGear()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitForAny("RxInventory_InventoryUpdateMessage (35 bytes) playerIndex=0 inventoryType=general inventory=1000,1001 (30 slots)");
				run.WaitForAny("inventoryType=knightEquipment inventory=");
				Assert.Empty(run.Errors);
			}
		}
	}
}
