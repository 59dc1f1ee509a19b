// Stands in for the game server's inbox (game.messages.social): the items the player has received, which the client's
// inbox (RxInboxManager, the HUD's inbox button and its panel) lists. A fresh player's inbox holds a voucher, a gift of
// the store's _vouchers offer voucher_welcome (Store.cs), whose item data names the offer as the client's
// RxVoucherInboxItem reads it. The inbox is sent on entering a map (RxSocial_InboxUpdateMessage). The voucher is claimed
// by the purchase of its offer (Store.cs asks TakeVoucher): only while the inbox holds a voucher of that offer, which the
// claim takes from it; the client then deletes the item (RxSocial_DeleteInboxMessage), which takes it from the inbox if
// it is still there. The offline raid results the inbox panel also shows are the battle pets' (Pets.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using game.messages.social;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>The player's inbox; a fresh player's holds the welcome voucher.</summary>
		public readonly List<RxSocial_InboxItem> Inbox = new List<RxSocial_InboxItem> { GameSession.Voucher("voucher_welcome", "welcome") };
	}

	internal sealed partial class GameSession
	{
		/// <summary>A voucher (an inbox item of type voucher) of the store offer offerId.</summary>
		public static RxSocial_InboxItem Voucher(string offerId, string itemId)
		{
			return new RxSocial_InboxItem { type = RxSocial_InboxItem.TYPE_VOUCHER_ITEM, itemId = itemId, sender = "",
				creationDate = DateTimeOffset.UtcNow.ToUnixTimeSeconds() * 1000.0, data = "{\"offerId\":\"" + offerId + "\"}" };
		}

		/// <summary>Whether the purchase of offer may go on: any offer but a voucher's; a voucher's offer only while the inbox holds
		/// a voucher of it, which is then taken from the inbox (the claim).</summary>
		private bool TakeVoucher(Store.Offer offer)
		{
			if (offer.Aisle != game.messages.store.RxStore_AisleInfo.AISLE_VOUCHERS)
				return true;
			RxSocial_InboxItem voucher = Player.Inbox.FirstOrDefault(item => item.type == RxSocial_InboxItem.TYPE_VOUCHER_ITEM && item.data == Voucher(offer.Id, "").data);
			return voucher != null && Player.Inbox.Remove(voucher);
		}

		private static string Describe(IEnumerable<RxSocial_InboxItem> items)
		{
			return string.Join(",", items.Select(item => item.type + ":" + item.itemId + " " + item.data));
		}

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterInbox()
		{
			HeroEntered += session =>
			{
				var update = new RxSocial_InboxUpdateMessage();
				foreach (RxSocial_InboxItem item in session.Player.Inbox)
					update.inbox.push(item);
				session.Send(update, "inbox=" + Describe(session.Player.Inbox) + " (" + session.Player.Inbox.Count + " items)");
			};

			On<RxSocial_DeleteInboxMessage>((session, request) =>
			{
				int removed = session.Player.Inbox.RemoveAll(item => item.type == request.type && item.itemId == request.id);
				return "type=" + request.type + " id=" + request.id + (removed > 0 ? " deleted" : " (not in the inbox: claimed)") + "; inbox=" + Describe(session.Player.Inbox);
			});
		}
	}
}
