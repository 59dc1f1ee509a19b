using Xunit;

namespace Elrato.Tests.App
{
	public class InboxTests
	{
		// A fresh player's inbox holds a voucher (the game server's RxSocial_InboxUpdateMessage on entering the town), which
		// the HUD's inbox button opens on (web/inbox_3d.json: the vouchers tab, chosen while it has items). The voucher's
		// accept button (RxVoucherInboxItem, at 151,260 of the 432x768 stage) buys its _vouchers offer: the server gives
		// its items and takes the voucher, and the client removes the item from its inbox (RxInboxManager.RemoveMessage,
		// whose update the HUD button's counter follows), which tells the server to delete it.
		[Fact]
		public void AVoucherClaimedFromTheInbox_GivesItsItems_AndLeavesTheInboxEmpty()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitForAny("inbox=voucher:welcome {\"offerId\":\"voucher_welcome\"} (1 items)");
				AccountTests.TapUntil(run, "tap 623 423", "inbox_3d.bjson"); // the HUD fades its buttons in
				System.Threading.Thread.Sleep(3000); // the panel's show animation and its cells' layout
				run.Input("tap 252 433"); // the voucher's accept button
				run.WaitFor("offerId=voucher_welcome response=RESPONSE_SUCCESS", 30);
				Assert.Single(run.Lines("item=potion quantity=5"));
				Assert.Single(run.Lines("gold=1500 platinum=50"));
				string deleted = run.WaitForAny("<- 38156 message (16 bytes) type=voucher id=welcome (not in the inbox: claimed)", 30);
				Assert.EndsWith("inbox=", deleted); // nothing left in it
				Assert.Empty(run.Errors);
			}
		}
	}
}
