using Xunit;

namespace Elrato.Tests.App
{
	public class InventoryTests
	{
		// Play reaches the town; on the hero's entering, the stand-in gives the starting gear (a sword and a plate
		// armour) into the bag and sends the bag and the (empty) equipment inventory the client's inventory manager
		// keeps; the client's requests for the items' descriptions are answered, and the HUD's items button opens the
		// inventory panel; a tap on the sword there equips it, as the stand-in confirms, and a tap on the actor viewer's slot takes it off,
		// with no error in the app's log.
		[Fact]
		public void EnteringTheTown_TheHeroHoldsItsGear()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitForAny("RxInventory_InventoryUpdateMessage (35 bytes) playerIndex=0 inventoryType=general inventory=1000,1001 (30 slots)");
				run.WaitForAny("inventoryType=knightEquipment inventory=");
				// The client asks for the descriptions of the net ids it holds on the new connection.
				run.WaitForAny("RxInventory_ItemRequest (13 bytes) action=ACTION_UPDATE id=1001");
				// The HUD's items button opens the inventory panel, which lists the bag.
				System.Threading.Thread.Sleep(10000);
				run.Input("tap 93 350");
				run.WaitFor("Host: input tap 93 350");
				System.Threading.Thread.Sleep(8000);
				// The sword in the grid's first cell is equipped: the stand-in moves it to the knight's equipment.
				run.Input("tap 92 408");
				run.WaitForAny("inventoryType=knightEquipment inventory=1000 (61 slots)");
				run.WaitForAny("source=general,0 destination=knightEquipment,1 item=1000");
				// The actor viewer's slot shows the equipped sword: a tap there takes it off again.
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 92 142");
				run.WaitForAny("source=knightEquipment,1 destination=general,0 item=1000");
				Assert.Empty(run.Errors);
			}
		}
	}
}
