/*
 * Static helpers that build and show the store's modal purchase dialogs, check whether the local
 * hero can pay for an offer, and send purchases to the store. Each dialog shown through the chain
 * helpers goes onto a shared static stack. Pushing hides the dialog that was on top, and a
 * dialog's removedFromStage listener pops it and shows the new top again. RequestPurchase checks
 * an offer with CheckOfferRequirements and saves the caller's callback and offer under the offer
 * id in s_offerCallbacks. OnStorePurchaseResponseMessage later runs that callback, deletes the
 * entry and reports error codes. The locked-chest flow keeps its one open dialog and its target
 * actor in static fields; while they are set, further unlock requests are ignored.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;

namespace game.ui3d.store
{
	public class RxPurchaseManager3D : _root.Object
	{
		//----------------------------------
		//  s_offerCallbacks
		//----------------------------------
		
		private static dynamic s_offerCallbacks = Object_fn.Object();
		
		
		//----------------------------------
		//  s_openChestDialog
		//----------------------------------
		
		private static dialogs.RxUnlockChestDialog s_openChestDialog;
		
		
		//----------------------------------
		//  s_targetChest
		//----------------------------------
		
		private static actor.RxActor s_targetChest;
		
		//----------------------------------
		//  s_dialogChain
		//----------------------------------
		
		private static Vector<controls.RxDialog> s_dialogChain = new Vector<controls.RxDialog>(0u, false);
		
		
		//----------------------------------
		//  DEFAULT_PURCHASE_REQUIREMENT_INVENTORIES
		//----------------------------------
		private static readonly Vector<int> DEFAULT_PURCHASE_REQUIREMENT_INVENTORIES = Vector_fn.Vector<int>(new int[]{ 0 });



		/// <summary>
		/// Every member is static, so an instance carries no state.
		/// </summary>
		public RxPurchaseManager3D()
		{
			
		}
		
		//----------------------------------
		//  ShowBuyGoldDialog
		//----------------------------------
		
		private static Action<flash.events.Event> s_buyGoldRemovedHandler;
		/// <summary>
		/// Shows an offer list whose offers the dialog pulls from the store's gold generator;
		/// insufficientFunds only changes the message key. Most dialog builders here follow this
		/// same order: configure, register a removedFromStage listener, show modally, then push
		/// onto the chain.
		/// </summary>
		public static void ShowBuyGoldDialog(bool insufficientFunds = false)
		{
			// The energy dialogs below build this dialog with the same package, symbol and
			// constructor arguments; they differ only in title, message keys, generator and
			// telemetry tag.
			dialogs.RxOfferListDialog dialog = new dialogs.RxOfferListDialog("purchase_dialogs", "mc/basicOfferListDialog", true, 20);
			dialog.SetTitleId("dialog_title_buy_gold");
			// false selects the plain buy message; true selects the not-enough-gold message.
			dialog.SetMessageId(!insufficientFunds ? "dialog_message_buy_gold" : "dialog_message_not_enough_gold");
			dialog.SetBuyGoldButtonEnabled(false);
			// The offers are passed as a generator delegate, not as a fixed list, so the dialog
			// asks for the offers itself. The method group binds to the RxStore instance current
			// at this call.
			dialog.SetOffersGenerator(new Func<Vector<messages.store.RxStore_OfferInfo>>(game.store.RxStore.instance.GetOutOfStoreGoldOffers));
			// Telemetry pairs the "buyGold" tag with the vendor spawner name of the active panel,
			// so that each dialog type can be told apart.
			dialog.SetTelemetryData(ui.core.RxUITelemetry.CreateUITelemetryDataObject2("buyGold", ui3d.core.Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), null, null));
			// The ?? keeps one delegate per dialog type: it is created on the first call and
			// reused afterwards. The last argument registers the listener weakly, and the static
			// field keeps that delegate referenced. When the dialog leaves the stage, the handler
			// pops it from the chain.
			dialog.addEventListener("removedFromStage", s_buyGoldRemovedHandler = s_buyGoldRemovedHandler ?? new System.Action<flash.events.Event>(OnOfferDialogRemovedFromStage), false, 0, true);
			dialog.ShowModal(false, false, -1, false);
			// The dialog joins the chain after it is shown, and this step hides whichever purchase
			// dialog was on top.
			AddDialogToChain(dialog);
		}
		//----------------------------------
		//  ShowBuyArenaEnergyDialog
		//----------------------------------
		
		private static Action<flash.events.Event> s_buyArenaEnergyRemovedHandler;
		/// <summary>
		/// Same steps as ShowBuyGoldDialog. It uses the arena-energy keys, the arena-energy offer
		/// generator and the "buyArenaEnergy" telemetry tag.
		/// </summary>
		public static void ShowBuyArenaEnergyDialog(bool insufficientFunds = false)
		{
			dialogs.RxOfferListDialog dialog = new dialogs.RxOfferListDialog("purchase_dialogs", "mc/basicOfferListDialog", true, 20);
			dialog.SetTitleId("dialog_title_buy_arena_energy");
			dialog.SetMessageId(!insufficientFunds ? "dialog_message_buy_energy" : "dialog_message_not_enough_energy");
			dialog.SetBuyGoldButtonEnabled(false);
			dialog.SetOffersGenerator(new Func<Vector<messages.store.RxStore_OfferInfo>>(game.store.RxStore.instance.GetOutOfStoreArenaEnergyOffers));
			dialog.SetTelemetryData(ui.core.RxUITelemetry.CreateUITelemetryDataObject2("buyArenaEnergy", ui3d.core.Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), null, null));
			dialog.addEventListener("removedFromStage", s_buyArenaEnergyRemovedHandler = s_buyArenaEnergyRemovedHandler ?? new System.Action<flash.events.Event>(OnOfferDialogRemovedFromStage), false, 0, true);
			dialog.ShowModal(false, false, -1, false);
			AddDialogToChain(dialog);
		}
		
		//----------------------------------
		//  ShowBuyMetaEventEnergyDialog
		//----------------------------------
		
		private static Action<flash.events.Event> s_buyMetaEventEnergyRemovedHandler;
		/// <summary>
		/// Same steps as ShowBuyGoldDialog, using the meta-event energy keys, generator and
		/// telemetry tag.
		/// </summary>
		public static void ShowBuyMetaEventEnergyDialog(bool insufficientFunds = false)
		{
			dialogs.RxOfferListDialog dialog = new dialogs.RxOfferListDialog("purchase_dialogs", "mc/basicOfferListDialog", true, 20);
			dialog.SetTitleId("dialog_title_buy_meta_event_energy");
			dialog.SetMessageId(!insufficientFunds ? "dialog_message_buy_meta_event_energy" : "dialog_message_not_enough_meta_event_energy");
			dialog.SetBuyGoldButtonEnabled(false);
			dialog.SetOffersGenerator(new Func<Vector<messages.store.RxStore_OfferInfo>>(game.store.RxStore.instance.GetOutOfStoreMetaEventEnergyOffers));
			dialog.SetTelemetryData(ui.core.RxUITelemetry.CreateUITelemetryDataObject2("buyMetaEventEnergy", ui3d.core.Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), null, null));
			dialog.addEventListener("removedFromStage", s_buyMetaEventEnergyRemovedHandler = s_buyMetaEventEnergyRemovedHandler ?? new System.Action<flash.events.Event>(OnOfferDialogRemovedFromStage), false, 0, true);
			dialog.ShowModal(false, false, -1, false);
			AddDialogToChain(dialog);
		}
		//----------------------------------
		//  ShowBuyPvPEnergyDialog
		//----------------------------------
		
		private static Action<flash.events.Event> s_buyPvPEnergyRemovedHandler;
		/// <summary>
		/// Same steps as ShowBuyGoldDialog, using the PvP energy keys, generator and telemetry tag.
		/// </summary>
		public static void ShowBuyPvPEnergyDialog(bool insufficientFunds = false)
		{
			dialogs.RxOfferListDialog dialog = new dialogs.RxOfferListDialog("purchase_dialogs", "mc/basicOfferListDialog", true, 20);
			dialog.SetTitleId("dialog_title_buy_pvp_energy");
			dialog.SetMessageId(!insufficientFunds ? "dialog_message_buy_pvp_energy" : "dialog_message_not_enough_pvp_energy");
			dialog.SetBuyGoldButtonEnabled(false);
			dialog.SetOffersGenerator(new Func<Vector<messages.store.RxStore_OfferInfo>>(game.store.RxStore.instance.GetOutOfStorePvPEnergyOffers));
			dialog.SetTelemetryData(ui.core.RxUITelemetry.CreateUITelemetryDataObject2("buyPvPEnergy", ui3d.core.Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), null, null));
			dialog.addEventListener("removedFromStage", s_buyPvPEnergyRemovedHandler = s_buyPvPEnergyRemovedHandler ?? new System.Action<flash.events.Event>(OnOfferDialogRemovedFromStage), false, 0, true);
			dialog.ShowModal(false, false, -1, false);
			AddDialogToChain(dialog);
		}
		
		//----------------------------------
		//  ShowBuyGuildRaidEnergyDialog
		//---------------------------------
		
		private static Action<flash.events.Event> s_buyGuildRaidEnergyRemovedHandler;
		/// <summary>
		/// Same steps as ShowBuyGoldDialog, using the guild raid energy keys, generator and
		/// telemetry tag.
		/// </summary>
		public static void ShowBuyGuildRaidEnergyDialog(bool insufficientFunds = false)
		{
			dialogs.RxOfferListDialog dialog = new dialogs.RxOfferListDialog("purchase_dialogs", "mc/basicOfferListDialog", true, 20);
			dialog.SetTitleId("dialog_title_buy_guild_raid_energy");
			dialog.SetMessageId(!insufficientFunds ? "dialog_message_buy_guild_raid_energy" : "dialog_message_not_enough_guild_raid_energy");
			dialog.SetBuyGoldButtonEnabled(false);
			dialog.SetOffersGenerator(new Func<Vector<messages.store.RxStore_OfferInfo>>(game.store.RxStore.instance.GetOutOfStoreGuildRaidEnergyOffers));
			dialog.SetTelemetryData(ui.core.RxUITelemetry.CreateUITelemetryDataObject2("buyGuildRaidEnergy", ui3d.core.Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), null, null));
			dialog.addEventListener("removedFromStage", s_buyGuildRaidEnergyRemovedHandler = s_buyGuildRaidEnergyRemovedHandler ?? new System.Action<flash.events.Event>(OnOfferDialogRemovedFromStage), false, 0, true);
			dialog.ShowModal(false, false, -1, false);
			AddDialogToChain(dialog);
		}
		//----------------------------------
		//  ShowBuyGuildPointsDialog
		//---------------------------------
		
		private static Action<flash.events.Event> s_buyGuildPointsRemovedHandler;
		/// <summary>
		/// Shows a single-offer dialog for buying guild points. It builds the offer locally instead
		/// of asking the store for one, and passes the caller's callback to the buy button.
		/// </summary>
		public static void ShowBuyGuildPointsDialog(Delegate callback)
		{
			dialogs.RxOfferListDialog dialog = new dialogs.RxOfferListDialog("purchase_dialogs", "mc/singleOfferDialog", true, 20);
			dialog.SetBuyButtonCallback(callback);
			dialog.SetTitleId("dialog_title_buy_now");
			// The message takes one parameter: how much XP the local player can still gain before
			// the cap, as reported by the guild manager.
			dialog.SetMessageId("dialog_message_guild_xp_purchase", Array_fn.Array(new int[] { engine.social.RxGuildManager.instance.GetMyXpAmountUntilCap() }));
			dialog.SetBuyGoldButtonEnabled(false);

			// The offer's one item is identified only by its full name,
			// "special_guildDailyContribution".
			messages.inventory.RxInventory_ItemDescription resource = new messages.inventory.RxInventory_ItemDescription();
			resource.summaryInfo.fullName = "special_guildDailyContribution";
			
			// The price and the currency code come from the guild manager, so they follow its
			// current values each time the dialog opens.
			messages.store.RxStore_CurrencyInfo currency = new messages.store.RxStore_CurrencyInfo();
			currency.currency = engine.social.RxGuildManager.instance.GetXpPurchasedCurrency();
			currency.price = (uint)engine.social.RxGuildManager.instance.GetXpPurchasedCost();

			messages.store.RxStore_OfferInfo offer = new messages.store.RxStore_OfferInfo();
			offer.items.push(resource);
			offer.currencies.push(currency);

			// The dialog receives this one offer directly; no offers generator is set, unlike the
			// list dialogs above.
			dialog.SetOffer(offer);

			dialog.SetTelemetryData(ui.core.RxUITelemetry.CreateUITelemetryDataObject2("buyGuildPoints", ui3d.core.Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), null, null));
			dialog.addEventListener("removedFromStage", s_buyGuildPointsRemovedHandler = s_buyGuildPointsRemovedHandler ?? new System.Action<flash.events.Event>(OnOfferDialogRemovedFromStage), false, 0, true);
			dialog.ShowModal(false, false, -1, false);
			AddDialogToChain(dialog);
		}
		
		//----------------------------------
		//  ShowBuyBountyTokensDialog
		//----------------------------------
		
		public static void ShowBuyBountyTokensDialog(string tokenName, bool insufficientFunds = false)
		{
			// Token dialog with bounty keys. The argument order is title, insufficient-funds
			// message, then buy message.
			ShowBuyTokensDialog(tokenName, "dialog_title_buy_tokens", "dialog_message_not_enough_tokens", "dialog_message_buy_tokens", insufficientFunds);
		}
		
		//----------------------------------
		//  ShowBuyDungeonTokensDialog
		//----------------------------------
		
		public static void ShowBuyDungeonTokensDialog(string tokenName, bool insufficientFunds = false)
		{
			// Token dialog with dungeon keys, in the same argument order as the bounty wrapper.
			ShowBuyTokensDialog(tokenName, "dialog_title_buy_dungeon_tokens", "dialog_message_not_enough_dungeon_tokens", "dialog_message_buy_dungeon_tokens", insufficientFunds);
		}
		
		//----------------------------------
		//  ShowBuyTokensDialog
		//----------------------------------
		
		private static Action<flash.events.Event> s_buyTokensRemovedHandler;
		/// <summary>
		/// Offer list for one token type. The offers come from GetOffersByStore, called by the
		/// dialog with the arguments "_special" and tokenName. Unlike the other list dialogs, it
		/// passes 0 as the last constructor argument and true as the second ShowModal argument.
		/// </summary>
		public static void ShowBuyTokensDialog(string tokenName, string titleId, string insufficientFundsMessageId, string buyMessageId, bool insufficientFunds = false)
		{
			dialogs.RxOfferListDialog dialog = new dialogs.RxOfferListDialog("purchase_dialogs", "mc/bountyTokenDialog", true, 0);
			dialog.SetTitleId(titleId);
			// insufficientFunds chooses which of the two caller-supplied message keys is shown.
			dialog.SetMessageId(!insufficientFunds ? buyMessageId : insufficientFundsMessageId);
			dialog.SetBuyGoldButtonEnabled(false);
			dialog.SetOffersGenerator(new Func<string, string, Vector<messages.store.RxStore_OfferInfo>>(game.store.RxStore.instance.GetOffersByStore), Array_fn.Array(new string[] { "_special", tokenName }));
			// The token name is appended to the telemetry tag: tokenName "abc" gives
			// "buyTokens_abc".
			dialog.SetTelemetryData(ui.core.RxUITelemetry.CreateUITelemetryDataObject2("buyTokens_" + tokenName, ui3d.core.Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), null, null));
			dialog.addEventListener("removedFromStage", s_buyTokensRemovedHandler = s_buyTokensRemovedHandler ?? new System.Action<flash.events.Event>(OnOfferDialogRemovedFromStage), false, 0, true);
			dialog.ShowModal(false, true, -1, false);
			AddDialogToChain(dialog);
		}
		
		//----------------------------------
		//  ShowBuyPlatinumDialog
		//----------------------------------
		
		private static Action<flash.events.Event> s_buyPlatinumRemovedHandler;
		/// <summary>
		/// Takes one of three paths. If the paywallDisabled launch flag is set, it shows an info
		/// alert. A plain buy request opens the paywall. An insufficient-funds request shows an
		/// add-gems offer dialog.
		/// </summary>
		public static void ShowBuyPlatinumDialog(bool insufficientFunds = false)
		{
			if (engine.core.RxLaunchParameters.GetBoolean("paywallDisabled"))
			{
				// This alert gets no removedFromStage listener and is not added to the chain, so
				// dialogs already on the chain stay visible beneath it.
				ui3d.controls.RxAlert alert = new ui3d.controls.RxAlert(-1);
				alert.SetTitleId("title_paywall_disabled");
				// The message key depends on insufficientFunds, even though the paywall itself is
				// off.
				alert.SetMessageId(!insufficientFunds ? "message_paywall_disabled" : "message_paywall_disabled_insufficient_funds");
				alert.ConfigureButtonVisiblity(true, false, false, false, 0);
				alert.SetAutoCloseOnButtonClick(true);
				alert.SetCloseButtonVisible(false);
				alert.Show(false, -1, true, -1);
			}
			else if (!insufficientFunds)
			{
				// Only reached when insufficientFunds is false; ShowPaywall checks the launch flag
				// again, and checks whether the paywall is already open.
				ShowPaywall();
			}
			else
			{
				// This branch runs only when insufficientFunds is true, so messageId always
				// resolves to the not-enough-platinum key here.
				string messageId = !insufficientFunds ? "MESSAGE_BUY_PLATINUM_DIALOG" : "MESSAGE_NOT_ENOUGH_PLATINUM_DIALOG";
				
				dialogs.RxOfferDialog offerDialog = new dialogs.RxOfferDialog("purchase_dialogs", "mc/addGemsDialog", true);
				// The offer shown is the store's temporary buy-gems offer.
				offerDialog.SetOffer(game.store.RxStore.instance.GetTempBuyGemsOffer());
				offerDialog.SetTelemetryData(ui.core.RxUITelemetry.CreateUITelemetryDataObject2("buyPlatinum", ui3d.core.Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), null, null));
				// Title, message and button label each take a currency label key as their
				// localization parameter, one in camel, one in lower and one in upper case.
				offerDialog.SetTitleId("LABEL_BUY_PLATINUM_TITLE", Array_fn.Array(new string[] { "LABEL_CURRENCY_PLATINUM_PLURAL_CAMEL" }));
				offerDialog.SetMessageId(messageId, Array_fn.Array(new string[] { "LABEL_CURRENCY_PLATINUM_PLURAL_LOWER" }));
				offerDialog.SetButtonLabelId("LABEL_BUTTON_ADD_PLATINUM", Array_fn.Array(new string[] { "LABEL_CURRENCY_PLATINUM_PLURAL_UPPER" }));
				// In this dialog ShowModal runs before the button toggles and before the listener
				// is registered, the reverse of the order used in the list dialogs above.
				offerDialog.ShowModal(false, false, -1, false);
				offerDialog.SetBuyGoldButtonEnabled(false);
				offerDialog.SetBuyPlatinumButtonEnabled(false);
				offerDialog.addEventListener("removedFromStage", s_buyPlatinumRemovedHandler = s_buyPlatinumRemovedHandler ?? new System.Action<flash.events.Event>(OnOfferDialogRemovedFromStage), false, 0, true);
				AddDialogToChain(offerDialog);
			}
		}
		//----------------------------------
		//  ShowBuySkillPointsDialog
		//----------------------------------
		
		private static Action<flash.events.Event> s_buySkillPointsRemovedHandler;
		/// <summary>
		/// Skill-point offer list drawn from the "_special" aisle for "special_skillPoint". This
		/// dialog does not call SetBuyGoldButtonEnabled.
		/// </summary>
		public static void ShowBuySkillPointsDialog(bool insufficientFunds)
		{
			dialogs.RxOfferListDialog dialog = new dialogs.RxOfferListDialog("purchase_dialogs", "mc/skillPointDialog", true, 0);
			dialog.SetTitleId("dialog_title_buy_skill_points");
			dialog.SetMessageId(!insufficientFunds ? "dialog_message_buy_skill_points" : "dialog_message_not_enough_skill_points");
			dialog.SetTelemetryData(ui.core.RxUITelemetry.CreateUITelemetryDataObject2("buySkillPoints", ui3d.core.Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), null, null));
			dialog.SetOffersGenerator(new Func<string, string, Vector<messages.store.RxStore_OfferInfo>>(game.store.RxStore.instance.GetOffersByStore), Array_fn.Array(new string[] { "_special", "special_skillPoint" }));
			// After a successful purchase response, the dialog runs this lambda, which reloads the
			// store from the server. The lambda is created fresh on each call, not cached.
			dialog.SetPurchaseResponseSuccessCallback(new Action(() => { game.store.RxStore.instance.RetrieveStoreFromServer(false, false); }));
			dialog.addEventListener("removedFromStage", s_buySkillPointsRemovedHandler = s_buySkillPointsRemovedHandler ?? new System.Action<flash.events.Event>(OnOfferDialogRemovedFromStage), false, 0, true);
			dialog.ShowModal(false, false, -1, false);
			AddDialogToChain(dialog);
		}
		
		//----------------------------------
		//  ShowBuySingleItemDialog
		//----------------------------------
		
		private static Action<flash.events.Event> s_buySingleItemRemovedHandler;
		/// <summary>
		/// Offer list for one named item. Its message receives the item's display name, looked up
		/// through the inventory utilities.
		/// </summary>
		public static void ShowBuySingleItemDialog(string itemName, bool insufficientFunds)
		{
			// insufficientFunds only picks between the buy and not-enough message keys.
			string messageId = !insufficientFunds ? "dialog_message_buy_items" : "dialog_message_not_enough_items";
			string displayName = game.inventory.RxInventoryUtils.GetItemDisplayName(itemName, 2, false);

			// Reuses the token dialog's symbol and constructor arguments.
			dialogs.RxOfferListDialog dialog = new dialogs.RxOfferListDialog("purchase_dialogs", "mc/bountyTokenDialog", true, 0);
			dialog.SetTitleId("dialog_title_buy_item");
			dialog.SetMessageId(messageId, Array_fn.Array(new string[] { displayName }));
			// The telemetry tag carries the item name, for example "buyItem_" plus itemName.
			dialog.SetTelemetryData(ui.core.RxUITelemetry.CreateUITelemetryDataObject2("buyItem_" + itemName, ui3d.core.Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), null, null));
			// Offers come from the "_special" aisle, filtered by itemName.
			dialog.SetOffersGenerator(new Func<string, string, Vector<messages.store.RxStore_OfferInfo>>(game.store.RxStore.instance.GetOffersByStore), Array_fn.Array(new string[] { "_special", itemName }));
			dialog.addEventListener("removedFromStage", s_buySingleItemRemovedHandler = s_buySingleItemRemovedHandler ?? new System.Action<flash.events.Event>(OnOfferDialogRemovedFromStage), false, 0, true);
			dialog.ShowModal(false, false, -1, false);
			AddDialogToChain(dialog);		
		}
		
		//----------------------------------
		//  ShowBuyItemInShopDialog
		//----------------------------------
		
		private static Action<flash.events.Event> s_buyItemInShopRemovedHandler;
		/// <summary>
		/// Dialog that points the player to an item in a shop aisle. It uses a separate dialog
		/// class, and lastSeenPanel defaults to the empty string.
		/// </summary>
		public static void ShowBuyItemInShopDialog(string itemName, string aisle, string lastSeenPanel = "")
		{
			// The last constructor argument is false here, where the offer dialogs pass true.
			dialogs.RxBuyInStoreDialog buyInStoreDialog = new dialogs.RxBuyInStoreDialog("purchase_dialogs", "mc/buyInShopDialog", false);
			buyInStoreDialog.SetItemNameAndAisle(itemName, aisle);
			buyInStoreDialog.SetLastSeenPanel(lastSeenPanel);
			buyInStoreDialog.addEventListener("removedFromStage", s_buyItemInShopRemovedHandler = s_buyItemInShopRemovedHandler ?? new System.Action<flash.events.Event>(OnOfferDialogRemovedFromStage), false, 0, true);
			buyInStoreDialog.ShowModal(false, false, -1, false);
			AddDialogToChain(buyInStoreDialog);						
		}
		
		//----------------------------------
		//  ShowBuyXPPotionPromotionalDialog
		//----------------------------------
		
		public static ui3d.controls.RxDialog ShowBuyXPPotionPromotionalDialog(bool buyAgain)
		{
			// Stays null, and is returned as null, when the store has no "_special" offer for
			// "consumable_xpBoostPotion"; in that case no dialog is shown.
			ui3d.dialogs.RxOfferDialog dialog = null;
			
			messages.store.RxStore_OfferInfo specialOfferInfo = game.store.RxStore.instance.GetOfferByAisleAndItem("_special", "consumable_xpBoostPotion", 1, -1);
			if (specialOfferInfo != null)
			{
				string telemetryId = "xpPromoDialog";
				
				// Shown through ShowBasicOfferDialog with autoUseItem set to true. buyAgain
				// switches to the buy-again upsell message, and the button label is left null.
				dialog = ShowBasicOfferDialog(specialOfferInfo, "dialog_title_special_offer", !buyAgain ? "dialog_message_xp_potion_upsell" : "dialog_message_xp_potion_upsell_buy_again", null, true);
				// Telemetry is set after the dialog is already showing, replacing the null
				// telemetry that ShowBasicOfferDialog received. This record also carries the offer
				// id.
				dialog.SetTelemetryData(ui.core.RxUITelemetry.CreateUITelemetryDataObject2(telemetryId, ui3d.core.Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), specialOfferInfo.offerId, null));
				// The same "xpPromoDialog" tag is stored separately as the dialog's telemetry id.
				dialog.SetTelemetryId(telemetryId);
			}
			
			return dialog;
		}
		//----------------------------------
		//  ShowBasicOfferDialog
		//----------------------------------
		
		private static Action<flash.events.Event> s_basicOfferRemovedHandler;
		/// <summary>
		/// Generic single-offer dialog. A null offer returns null and shows nothing. Every other
		/// argument, including null title, message and label ids, goes straight to the dialog's
		/// setters. xflSymbolName chooses the layout symbol.
		/// </summary>
		public static ui3d.dialogs.RxOfferDialog ShowBasicOfferDialog(messages.store.RxStore_OfferInfo offer, string titleId = null, string messageId = null, string buttonLabelId = null, bool autoUseItem = false, messages.telemetry.RxTelemetry_UIInfo telemetryData = null, string xflSymbolName = "mc/singleOfferDialog")
		{
			dialogs.RxOfferDialog dialog = null;
			
			if (offer != null)
			{
				// The layout symbol comes from the caller; it defaults to "mc/singleOfferDialog".
				dialog = new dialogs.RxOfferDialog("purchase_dialogs", xflSymbolName, true);
				dialog.SetTelemetryData(telemetryData);
				dialog.SetOffer(offer);
				dialog.SetTitleId(titleId);
				dialog.SetMessageId(messageId);
				dialog.SetButtonLabelId(buttonLabelId);
				dialog.SetAutoUseItem(autoUseItem);
				dialog.addEventListener("removedFromStage", s_basicOfferRemovedHandler = s_basicOfferRemovedHandler ?? new System.Action<flash.events.Event>(OnOfferDialogRemovedFromStage), false, 0, true);
				dialog.ShowModal(false, false, -1, false);
				AddDialogToChain(dialog);
			}
			
			return dialog;
		}
		
		//----------------------------------
		//  ShowBuyBountyCostItemDialog
		//----------------------------------
		
		private static Action<string, bool> s_showBuyBountyTokensHandler;
		/// <summary>
		/// Passes ShowBuyBountyTokensDialog, cached as an Action&lt;string, bool&gt;, so that
		/// ShowBuyCostItemDialog can open the bounty token dialog for whichever token is short.
		/// </summary>
		public static void ShowBuyBountyCostItemDialog(Vector<network.RxItemRecord> playCostArray)
		{
			ShowBuyCostItemDialog(playCostArray, s_showBuyBountyTokensHandler = s_showBuyBountyTokensHandler ?? new Action<string, bool>(ShowBuyBountyTokensDialog));
		}
		
		//----------------------------------
		//  ShowBuyDungeonCostItemDialog
		//----------------------------------
		
		private static Action<string, bool> s_showBuyDungeonTokensHandler;
		/// <summary>
		/// Same as the bounty version, but a token shortfall opens the dungeon token dialog.
		/// </summary>
		public static void ShowBuyDungeonCostItemDialog(Vector<network.RxItemRecord> playCostArray)
		{
			ShowBuyCostItemDialog(playCostArray, s_showBuyDungeonTokensHandler = s_showBuyDungeonTokensHandler ?? new Action<string, bool>(ShowBuyDungeonTokensDialog));
		}
		
		//----------------------------------
		//  ShowBuyCostItemDialog
		//----------------------------------
		
		public static void ShowBuyCostItemDialog(Vector<network.RxItemRecord> playCostArray, Delegate showBuyTokensDialogFunction)
		{
			// Walks the cost records in order and opens a purchase dialog for the first shortfall
			// found, then stops, so at most one dialog opens per call. Without a local player it
			// does nothing. Example: costs [gold 100, platinum 5] with 50 gold opens the gold
			// dialog and never checks platinum.
			actor.RxHeroLocal player = actor.RxHeroLocal.FindPlayer();
			if (player != null)
			{
				foreach (network.RxItemRecord itemRecord in playCostArray)
				{
					string baseDef = itemRecord.GetBaseDefinition();
					// Gold and platinum are recognised by base definition name and compared
					// against the hero's balances.
					if (baseDef == "gold")
					{
						if (player.gold < itemRecord.GetQuantity())
						{
							ShowBuyGoldDialog(true);
							break;
						}
					}
					else if (baseDef == "platinum")
					{
						if (player.platinum < itemRecord.GetQuantity())
						{
							ShowBuyPlatinumDialog(true);
							break;
						}
					}
					else if (itemRecord.IsToken())
					{
						// Token balances are read by base definition name from the hero.
						if (player.GetTokenCurrencyAmount(baseDef) < itemRecord.GetQuantity())
						{
							// DynamicInvoke passes (baseDef, true), which matches the
							// Action<string, bool> delegates the two wrappers supply. A delegate
							// with a different signature makes DynamicInvoke throw.
							showBuyTokensDialogFunction.DynamicInvoke(new object[] { baseDef, true });
							break;
						}				
					}
					else
					{
						// Any record that is not gold, platinum or a token opens the single-item
						// dialog with no quantity check, and the loop ends there.
						ShowBuySingleItemDialog(baseDef, true);
						break;
					}
				}
			}
		}
		//----------------------------------
		//  CanAddInventoryCapacity
		//----------------------------------
		
		public static bool CanAddInventoryCapacity(messages.store.RxStore_OfferInfo offer)
		{
			// Returns true only if the offer's first item quantity plus the current capacity of
			// inventory 0 stays within the server's maximumPurchasableInventoryCapacity. Example:
			// quantity 10, capacity 90, max 100 gives 100 <= 100, so true; capacity 95 gives 105,
			// so false. A null offer or a missing inventory gives false.
			if (offer != null)
			{
				game.inventory.RxInventory playerInventory = game.inventory.RxInventoryManager.GetLocalPlayerInventory(0);
				if (playerInventory != null)
				{
					// Reads offer.items[0] without a length check, so the offer needs at least one
					// item.
					int newCapacity = (int)(offer.items[0].dynamicInfo.quantity + playerInventory.GetCapacity());
					int maxCapacity = (int)game.core.RxServerVars.instance.GetServerVars().maximumPurchasableInventoryCapacity;
					
					return (newCapacity <= maxCapacity);
				}
			}
			
			return false;
		}
		//----------------------------------
		//  ShowAddInventoryCapacityDialog
		//----------------------------------
		
		private static Action<flash.events.Event> s_addInventoryCapacityRemovedHandler;
		/// <summary>
		/// Returns the dialog it shows, or null when the store has no capacity offer for
		/// capacityNeeded (-1 by default) or inventory 0 is missing. If more capacity can still be
		/// bought, it shows an offer; otherwise it shows a "max capacity" alert.
		/// </summary>
		public static ui3d.controls.RxDialog ShowAddInventoryCapacityDialog(bool insufficientFunds = false, int capacityNeeded = -1, string messageOverride = null, _root.Array messageOverrideParams = null)
		{
			ui3d.controls.RxDialog dialog = null;
			
			messages.store.RxStore_OfferInfo offer = game.store.RxStore.instance.GetInventoryCapacityOffer(capacityNeeded);
			if (offer != null)
			{
				game.inventory.RxInventory playerInventory = game.inventory.RxInventoryManager.GetLocalPlayerInventory(0);
				if (playerInventory != null)
				{
					// CanAddInventoryCapacity looks up inventory 0 again and compares against the
					// server maximum.
					if (CanAddInventoryCapacity(offer))
					{
						string message = null;
						_root.Array messageParams = null;
						
						// A non-empty override message replaces the default message and
						// parameters. A null override falls through to the default key selected by
						// insufficientFunds.
						if (PSConverter.ToBoolean(messageOverride))
						{
							message = messageOverride;
							messageParams = messageOverrideParams;
						}
						if (message == null)
						{
							message = !insufficientFunds ? "dialog_message_buy_inventory_space" : "dialog_message_not_enough_inventory_space";
							// The default message parameter is the offer's first item quantity,
							// which is the number of slots added.
							messageParams = Array_fn.Array(new uint[] { offer.items[0].dynamicInfo.quantity });
						}
						
						dialogs.RxOfferDialog offerDialog = new dialogs.RxOfferDialog("purchase_dialogs", "mc/singleOfferDialog", true);
						offerDialog.SetTelemetryData(ui.core.RxUITelemetry.CreateUITelemetryDataObject2("addInventory", ui3d.core.Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), offer.offerId, null));
						offerDialog.SetOffer(offer);
						offerDialog.SetTitleId("dialog_title_add_inventory_space");
						offerDialog.SetMessageId(message, messageParams);
						// The button label gets one parameter: the message parameter array itself,
						// nested as a single element.
						offerDialog.SetButtonLabelId("button_label_buy_inventory_space", Array_fn.Array(new _root.Array[] { messageParams }));
						offerDialog.addEventListener("removedFromStage", s_addInventoryCapacityRemovedHandler = s_addInventoryCapacityRemovedHandler ?? new System.Action<flash.events.Event>(OnOfferDialogRemovedFromStage), false, 0, true);
						offerDialog.ShowModal(false, false, -1, false);
						// dialog is assigned before the chain push, so the caller receives the
						// offer dialog that is now on top.
						dialog = offerDialog;
						AddDialogToChain(offerDialog);
					}
					else
					{
						// In the at-max branch, insufficientSpace starts out equal to
						// insufficientFunds.
						bool insufficientSpace = insufficientFunds;
						
						ui3d.controls.RxAlert alert = new ui3d.controls.RxAlert(-1);
						alert.SetTitleId("dialog_title_max_inventory_capacity");
						// An offer made only of the "special_inventorySlot" item forces the plain
						// at-max message. Example: insufficientFunds true with that one item still
						// shows "dialog_message_inventory_at_max".
						if (offer.items.length == 1 && offer.items[0].summaryInfo.fullName == "special_inventorySlot")
						{
							insufficientSpace = false;
						}
						alert.SetMessageId(!insufficientSpace ? "dialog_message_inventory_at_max" : "dialog_message_inventory_at_max_insufficient_space");
						alert.ConfigureButtonVisiblity(true, false, false, false, 0);
						alert.SetAcceptButtonLabel("LABEL_OK");
						alert.SetAutoCloseOnButtonClick(true);
						alert.SetAutoHandleEnterKey(true);
						alert.ShowModal(false, false, -1, false);
						dialog = alert;
						// The alert is returned and pushed like an offer dialog, but this code
						// adds no removedFromStage listener to it.
						AddDialogToChain(alert);
					}
				}
			}
			
			return dialog;
		}
		
		//----------------------------------
		//  CanAddVaultCapacity
		//----------------------------------
		
		public static bool CanAddVaultCapacity()
		{
			// Same rule as CanAddInventoryCapacity, but applied to inventory 1. It fetches the
			// vault offer itself and compares against the server's maximumVaultSlots. A missing
			// offer or a missing vault gives false.
			messages.store.RxStore_OfferInfo offer = game.store.RxStore.instance.GetVaultCapacityOffer();
			if (offer != null)
			{
				game.inventory.RxInventory vault = game.inventory.RxInventoryManager.GetLocalPlayerInventory(1);
				if (vault != null)
				{
					// Example: offer quantity 5 on a vault of 20 slots with maximumVaultSlots 24
					// gives 25 > 24, so false.
					int newCapacity = (int)(offer.items[0].dynamicInfo.quantity + vault.GetCapacity());
					int maxCapacity = (int)game.core.RxServerVars.instance.GetServerVars().maximumVaultSlots;
					
					return (newCapacity <= maxCapacity);
				}
			}
			
			return false;
		}
		//----------------------------------
		//  ShowAddVaultCapacityDialog
		//----------------------------------
		
		private static Action<flash.events.Event> s_addVaultCapacityRemovedHandler;
		/// <summary>
		/// Shows a vault capacity offer, or a "max capacity" alert. Nothing is shown when the store
		/// has no vault offer or inventory 1 is missing.
		/// </summary>
		public static void ShowAddVaultCapacityDialog(bool insufficientFunds = false)
		{
			messages.store.RxStore_OfferInfo offer = game.store.RxStore.instance.GetVaultCapacityOffer();
			if (offer != null)
			{
				game.inventory.RxInventory vault = game.inventory.RxInventoryManager.GetLocalPlayerInventory(1);
				if (vault != null)
				{
					// CanAddVaultCapacity asks the store for the vault offer a second time,
					// separately from the offer fetched above.
					if (CanAddVaultCapacity())
					{
						string messageId = !insufficientFunds ? "dialog_message_buy_vault_space" : "dialog_message_not_enough_vault_space";
						
						dialogs.RxOfferDialog dialog = new dialogs.RxOfferDialog("purchase_dialogs", "mc/singleOfferDialog", true);
						dialog.SetOffer(offer);
						dialog.SetTitleId("dialog_title_add_vault_space");
						// Both the message and the button label receive the number of slots the
						// offer adds.
						dialog.SetMessageId(messageId, Array_fn.Array(new uint[] { offer.items[0].dynamicInfo.quantity }));
						dialog.SetButtonLabelId("button_label_buy_vault_space", Array_fn.Array(new uint[] { offer.items[0].dynamicInfo.quantity }));
						dialog.SetTelemetryData(ui.core.RxUITelemetry.CreateUITelemetryDataObject2("addVault", ui3d.core.Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), offer.offerId, null));
						dialog.addEventListener("removedFromStage", s_addVaultCapacityRemovedHandler = s_addVaultCapacityRemovedHandler ?? new System.Action<flash.events.Event>(OnOfferDialogRemovedFromStage), false, 0, true);
						dialog.ShowModal(false, false, -1, false);
						AddDialogToChain(dialog);
					}
					else
					{
						ui3d.controls.RxAlert alert = new ui3d.controls.RxAlert(-1);
						alert.SetTitleId("dialog_title_max_vault_capacity");
						// Here insufficientFunds alone chooses the alert message; there is no
						// special-item override as in the inventory version.
						alert.SetMessageId(!insufficientFunds ? "dialog_message_vault_at_max" : "dialog_message_vault_at_max_insufficient_space");
						alert.ConfigureButtonVisiblity(true, false, false, false, 0);
						alert.SetAutoCloseOnButtonClick(true);
						alert.SetAutoHandleEnterKey(true);
						alert.ShowModal(false, false, -1, false);
						AddDialogToChain(alert);
					}
				}
			}
		}
		//----------------------------------
		//  ShowResetSkillsDialog
		//---------------------------------
		
		private static Action<flash.events.Event> s_resetSkillsRemovedHandler;
		public static void ShowResetSkillsDialog()
		{
			// Shows nothing when the store has no reset offer. Otherwise the dialog shows that
			// offer, and its message gets the first item's quantity.
			messages.store.RxStore_OfferInfo offer = game.store.RxStore.instance.GetResetSkillPointsOffer();
			if (offer != null)
			{
				dialogs.RxOfferDialog dialog = new dialogs.RxOfferDialog("purchase_dialogs", "mc/skillPointResetDialog", true);
				// GetResetSkillPointsOffer is also passed to the dialog as a delegate, so the
				// dialog can fetch the reset offer again on its own.
				dialog.SetOffer(offer, null, new Func<messages.store.RxStore_OfferInfo>(game.store.RxStore.instance.GetResetSkillPointsOffer));
				dialog.SetTelemetryData(ui.core.RxUITelemetry.CreateUITelemetryDataObject2("resetSkills", ui3d.core.Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), offer.offerId, null));
				dialog.SetTitleId("dialog_title_reset_skills");
				dialog.SetMessageId("dialog_message_reset_skills", Array_fn.Array(new uint[] { offer.items[0].dynamicInfo.quantity }));
				dialog.SetButtonLabelId("button_label_reset_skills");
				dialog.addEventListener("removedFromStage", s_resetSkillsRemovedHandler = s_resetSkillsRemovedHandler ?? new System.Action<flash.events.Event>(OnOfferDialogRemovedFromStage), false, 0, true);
				dialog.ShowModal(false, false, -1, false);
				AddDialogToChain(dialog);
			}
		}	
		
		//----------------------------------
		//  ShowPlatinumReviveDialog
		//----------------------------------
		private static Action<flash.events.Event> s_platinumReviveRemovedHandler;
		public static void ShowPlatinumReviveDialog(int price, Delegate closeCallback)
		{
			// Shows the store's temporary revive offer at a price supplied by the caller. Nothing
			// is shown when the store returns no offer.
			messages.store.RxStore_OfferInfo offer = game.store.RxStore.instance.GetTempBuyReviveOffer();
			if (offer != null)
			{
				dialogs.RxOfferDialog dialog = new dialogs.RxOfferDialog("purchase_dialogs", "mc/skillPointResetDialog", true);
				
				messages.store.RxStore_CurrencyInfo currency_info = new messages.store.RxStore_CurrencyInfo();
				// price and originalPrice are both set to the caller's price, so the same value
				// fills both.
				currency_info.price = (uint)price;
				currency_info.originalPrice = (uint)price;
				// Currency code 1 is the code that LocalHeroHasEnoughCurrency checks against the
				// hero's platinum.
				currency_info.currency = 1u;
				// The currencies of the returned offer object are replaced by this single entry
				// before the dialog reads the offer.
				offer.currencies = Vector_fn.Vector<messages.store.RxStore_CurrencyInfo>(new messages.store.RxStore_CurrencyInfo[] { currency_info} );
				
				dialog.SetOffer(offer);
				// The caller's closeCallback is passed to the dialog's close button.
				dialog.SetCloseButtonCallback(closeCallback);
				dialog.SetTelemetryData(ui.core.RxUITelemetry.CreateUITelemetryDataObject2("reviveDialog", ui3d.core.Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), offer.offerId, null));
				dialog.SetTitleId("dialog_title_buy_revive");
				dialog.SetMessageId("dialog_message_buy_revive");
				dialog.SetButtonLabelId("button_label_revive");
				dialog.addEventListener("removedFromStage", s_platinumReviveRemovedHandler = s_platinumReviveRemovedHandler ?? new System.Action<flash.events.Event>(OnOfferDialogRemovedFromStage), false, 0, true);
				dialog.ShowModal(false, false, -1, false);
				AddDialogToChain(dialog);
			}
		}
		//----------------------------------
		//  ShowUnlockChestDialog
		//----------------------------------
		
		private static Action s_unlockChestConfirmedHandler;
		private static Action s_unlockChestClosedHandler;
		private static Action<game.store.RxStore, game.messages.store.RxStore_PurchaseResponseMessage> s_unlockChestPurchaseResponseHandler;
		/// <summary>
		/// Opens at most one unlock-chest dialog at a time; while one is open, further calls return
		/// without effect. The dialog is not put on the chain. Its buy button leads to
		/// OnUnlockChestDialogConfirmed, and hiding it leads to OnUnlockChestDialogClosed.
		/// </summary>
		public static void ShowUnlockChestDialog(actor.RxActor target, actor.RxHero hero, string offerItemName)
		{
			if (s_openChestDialog != null)
			{
				return;
			}
			
			// The target is stored before the dialog is built, so RequestPurchase can send it when
			// the player confirms.
			s_targetChest = target;
			s_openChestDialog = new dialogs.RxUnlockChestDialog(hero, offerItemName);
			s_openChestDialog.SetBuyButtonCallback(s_unlockChestConfirmedHandler = s_unlockChestConfirmedHandler ?? new Action(OnUnlockChestDialogConfirmed));
			s_openChestDialog.SetHideCallback(s_unlockChestClosedHandler = s_unlockChestClosedHandler ?? new Action(OnUnlockChestDialogClosed));
			// This is the only ShowModal call here that passes true as its first argument.
			s_openChestDialog.ShowModal(true, false, -1, false);
		}
		
		//----------------------------------
		//  OnUnlockChestDialogClosed
		//----------------------------------
		
		private static void OnUnlockChestDialogClosed()
		{
			// Clearing both fields is what allows the next ShowUnlockChestDialog; if this callback
			// did not run, every later chest request would be ignored.
			s_targetChest = null;
			s_openChestDialog = null;
		}
		
		//----------------------------------
		//  OnUnlockChestDialogConfirmed
		//----------------------------------
		
		private static void OnUnlockChestDialogConfirmed()
		{
			// Reads the offer from the open dialog and requests it as a chest purchase. The busy
			// indicator turns on only when RequestPurchase's checks pass. When they fail, those
			// checks may already have opened their own purchase dialogs.
			if (s_openChestDialog != null)
			{
				messages.store.RxStore_OfferInfo offer = s_openChestDialog.GetOffer();
				if (offer != null)
				{
					messages.telemetry.RxTelemetry_UIInfo telemData = ui.core.RxUITelemetry.CreateUITelemetryDataObject2("lockedChest");
					// The response handler is saved in s_offerCallbacks under the offer id.
					// OnStorePurchaseResponseMessage later runs it and deletes that entry.
					bool requestSuccessful = RequestPurchase(offer, s_unlockChestPurchaseResponseHandler = s_unlockChestPurchaseResponseHandler ?? new Action<game.store.RxStore, game.messages.store.RxStore_PurchaseResponseMessage>(OnUnlockChestPurchaseResponseMessage), telemData, true);
					if (requestSuccessful)
					{
						s_openChestDialog.ToggleBusyIndicator(true);
					}
				}
			}
		}
		
		//----------------------------------
		//  OnUnlockChestPurchaseResponseMessage
		//----------------------------------
		
		private static void OnUnlockChestPurchaseResponseMessage(game.store.RxStore storeFront, messages.store.RxStore_PurchaseResponseMessage msg)
		{
			// Hides the chest dialog for any response code; error codes are reported separately by
			// OnStorePurchaseResponseMessage.
			if (s_openChestDialog != null)
			{
				s_openChestDialog.Hide(true);
			}
		}
		
		//----------------------------------
		//  HandlePurchaseInteractionFailed
		//----------------------------------
		
		public static void HandlePurchaseInteractionFailed(game.messages.simulation.RxSimulation_PurchaseInteractFailed msg)
		{
			// Closes the chest dialog when a failed purchase interaction names the simulation
			// actor id of the current target chest.
			if (s_openChestDialog != null && s_targetChest != null && network.RxSimulation.LookupActorId(s_targetChest) == msg.actorId)
			{
				s_openChestDialog.Hide(true);
			}
		}
		
		//----------------------------------
		//  HandleActorInteracted
		//----------------------------------
		
		public static void HandleActorInteracted(actor.RxActor actor)
		{
			// Closes the chest dialog when the interacted actor is the target chest itself,
			// compared by reference.
			if (s_openChestDialog != null && s_targetChest == actor)
			{
				s_openChestDialog.Hide(true);
			}
		}
		
		//----------------------------------
		//  CheckOfferRequirements
		//----------------------------------
		
		public static bool CheckOfferRequirements(messages.store.RxStore_OfferInfo offer, messages.telemetry.RxTelemetry_UIInfo telemetryData = null, bool skipAllPopups = false, Vector<int> inventories = null)
		{
			// Checks run in this order: null offer, then delivery slot or inventory space, then
			// price. The method returns false at the first check that fails. skipAllPopups only
			// stops the popups on the inventory-space and currency paths.
			if (offer == null)
			{
				return false;
			}
			
			// Delayed-delivery offers need an idle escrow slot, checked with argument 4u. Instant
			// offers instead need enough free inventory space for their items.
			if (offer.deliveryTimeSec > 0)
			{
				if (!game.inventory.RxInventoryManager.HasIdleEscrowSlot(4u))
				{
					return false;
				}
			}
			else
			{
				int capacityRequired = game.inventory.RxInventoryManager.CalculateCapacityNeededForItems(offer.items, false);
				if (capacityRequired != 0)
				{
					if (!skipAllPopups)
					{
						// capacityRequired is passed on so the store can pick a capacity offer
						// large enough to cover it.
						ShowAddInventoryCapacityDialog(true, capacityRequired);
					}
					return false;
				}
			}
			
			// When the offer lists currency items, only entry 0 is checked, turned into an item
			// record whose quantity is that entry's price; offer.currencies are then not checked
			// at all.
			if (offer.currencyItems != null && offer.currencyItems.length > 0)
			{
				Vector<network.RxItemRecord> requiredItems = new Vector<network.RxItemRecord>(0u, false);
				network.RxItemRecord itemRecord = network.RxItemRecord.CreateFromObject(offer.currencyItems[0].currencyItem);
				itemRecord.SetQuantity(offer.currencyItems[0].price);
			
				requiredItems.push(itemRecord);
				// inventories is passed on as given; a null value selects the default inventory
				// list.
				if (!CheckPurchaseRequirementsForItems(requiredItems, inventories))
				{
					return false;
				}
			}
			else
			{
				foreach (messages.store.RxStore_CurrencyInfo currency in offer.currencies)
				{
					// Every currency entry must pass, at the player-adjusted price; a failure may
					// open the matching buy dialog unless popups are skipped.
					if (!CheckPurchaseRequirements(currency.currency, (uint)GetPriceForPlayer(offer, currency), telemetryData, skipAllPopups))
					{
						return false;
					}
				}
			}
			
			return true;
		}
		
		//----------------------------------
		//  GetPriceForPlayer
		//----------------------------------
		
		public static int GetPriceForPlayer(messages.store.RxStore_OfferInfo offer, messages.store.RxStore_CurrencyInfo info)
		{
			// Starts from the listed price and scales it only for single-item offers: the
			// multiplier is 1 plus one hero stat, and the result is rounded. The stat read depends
			// on the item: reset skill points, a name containing "special_identifyItem_", food or
			// drink. Example: price 100 with stat 0.25 becomes round(125) = 125; with stat -0.1 it
			// becomes 90.
			int finalPrice = (int)info.price;
			actor.RxHero player = actor.RxHero.FindPlayer();
			// Without a local hero, or for offers with zero or several items, the listed price is
			// returned unchanged.
			if (player != null && offer.items != null && offer.items.length == 1)
			{
				messages.inventory.RxInventory_ItemDescription itemDescription = offer.items[0];
				string itemName = itemDescription.summaryInfo.fullName;
				if (itemName == "special_resetSkillPoints")
				{
					finalPrice = PSConverter.ToInt(_root.Math.round(finalPrice * (1d + actor.RxHero.GetStatSafe(player, 351u))));
				}
				else if (_root.String.indexOf(itemName, "special_identifyItem_", 0d) != -1)
				{
					finalPrice = PSConverter.ToInt(_root.Math.round(finalPrice * (1d + actor.RxHero.GetStatSafe(player, 350u))));
				}
				else
				{
					// Only the item types "food" and "drink" are adjusted; any other type keeps
					// the listed price.
					string itemType = game.inventory.RxInventoryUtils.GetItemType(itemName);
					if (itemType == "food")
					{
						finalPrice = PSConverter.ToInt(_root.Math.round(finalPrice * (1d + actor.RxHero.GetStatSafe(player, 347u))));
					}
					else if (itemType == "drink")
					{
						finalPrice = PSConverter.ToInt(_root.Math.round(finalPrice * (1d + actor.RxHero.GetStatSafe(player, 346u))));
					}
				}
			}
			
			return finalPrice;
		}
		
		//----------------------------------
		//  LocalHeroHasEnoughCurrency
		//----------------------------------
		
		public static bool LocalHeroHasEnoughCurrency(uint currency, uint amount)
		{
			// Maps a currency code to the matching balance on the local hero and compares it with
			// amount. Codes 2 to 5, codes above 16 and a missing hero all return false.
			actor.RxHeroLocal localHero = actor.RxHeroLocal.FindPlayer();
			if (localHero == null)
			{
				return false;
			}
			
			switch (currency)
			{
				case 0:
					return localHero.gold >= amount;
				case 1:
					return localHero.platinum >= amount;
				case 7:
					return localHero.buildingResourceA >= amount;
				case 8:
					return localHero.buildingResourceB >= amount;
				case 9:
					return localHero.buildingResourceC >= amount;
				case 6:
					return localHero.dragonResource >= amount;
				case 10:
					return localHero.battlepetCurrencyA >= amount;
				case 11:
					return localHero.battlepetCurrencyB >= amount;
				case 12:
					return localHero.battlepetCurrencyC >= amount;
				case 13:
					return localHero.soulFine >= amount;
				case 14:
					return localHero.dragonDust >= amount;
				case 15:
					return localHero.guildContributionPoints >= amount;
				case 16:
					return localHero.pvpEnergy >= amount;		
			}
			return false;
		}
		
		//----------------------------------
		//  CheckPurchaseRequirementsForItems
		//----------------------------------
		
		public static bool CheckPurchaseRequirementsForItems(Vector<network.RxItemRecord> requiredItems, Vector<int> inventories = null, object results = null)
		{
			// Returns true for a null or empty list and false without a local player. Otherwise
			// every record must be covered by its balance or item count. The method does not stop
			// at the first failure; it still walks every record, so token entries in counts still
			// get their remaining balances.
			if (requiredItems == null || requiredItems.length == 0)
			{
				return true;
			}
			
			actor.RxHeroLocal player = actor.RxHeroLocal.FindPlayer();
			if (player == null)
			{
				return false;
			}
			
			bool purchaseAllowed = true;
			
			// Only non-currency records are counted in inventories; currency records are checked
			// against hero balances below.
			Vector<string> items = new Vector<string>(0u, false);
			foreach (network.RxItemRecord itemRecord in requiredItems)
			{
				if (itemRecord.IsCurrencyType())
				{
					continue;
				}

				items.push(itemRecord.GetBaseDefinition());
			}
			
			// A null inventories argument selects the default list { 0 }. results is passed to the
			// inventory manager unchanged.
			dynamic counts = game.inventory.RxInventoryManager.CountItemsInInventories(items, inventories == null ? DEFAULT_PURCHASE_REQUIREMENT_INVENTORIES : inventories, results);
			
			foreach (network.RxItemRecord itemRecord in requiredItems)
			{
				string itemName = itemRecord.GetBaseDefinition();
				// Subtracts the required quantity from the first record whose name appears in
				// counts, then leaves the loop. Example: a record needing 3 of an item counted as
				// 5 leaves 2 in counts.
				if (Dynamic.hasOwnProperty((object)counts, itemName))
				{
					counts[itemName] = counts[itemName] - itemRecord.GetQuantity();
					break;
				}
			}
			
			uint requiredQuantity = 0;
			int totalAmount = 0;
			
			foreach (network.RxItemRecord itemRecord in requiredItems)
			{
				requiredQuantity = itemRecord.GetQuantity();
				string itemName = itemRecord.GetBaseDefinition();
				// Gold, platinum, metaEventEnergy and petRaidEnergy are matched by name and
				// compared directly against the hero's fields.
				if (itemName == "gold")
				{
					if (player.gold < requiredQuantity)
					{
						purchaseAllowed = false;
					}
				}
				else if (itemName == "platinum")
				{
					if (player.platinum < requiredQuantity)
					{
						purchaseAllowed = false;
					}
				}
				else if (itemName == "metaEventEnergy")
				{
					if (player.metaEventEnergy < requiredQuantity)
					{
						purchaseAllowed = false;
					}
				}
				else if (itemName == "petRaidEnergy")
				{
					if (player.petRaidEnergy < requiredQuantity)
					{
						purchaseAllowed = false;
					}
				}
				else if (itemRecord.IsToken())
				{
					// Token balances come from the hero, not from the inventory counts.
					totalAmount = player.GetTokenCurrencyAmount(itemName);
					if (totalAmount < requiredQuantity)
					{
						purchaseAllowed = false;
					}
					// Stores the token balance minus the requirement in counts. Example: 4 held
					// and 6 needed stores -2.
					counts[itemName] = (double)totalAmount - requiredQuantity;
				}
				else
				{
					// A plain item passes only when counts has its name and the value is zero or
					// more. A missing name counts as a failure.
					if (Dynamic.hasOwnProperty((object)counts, itemName))
					{
						if (!(counts[itemName] < 0))
						{
							continue;
						}
					}
					purchaseAllowed = false;
				}
			}
			
			return purchaseAllowed;
		}
		
		//----------------------------------
		//  EventButtonCallback
		//----------------------------------
		
		private static void EventButtonCallback(ui3d.controls.RxDialog dialog, int buttonIndex)
		{
			// Button 0 opens the "bounty" game panel; any other button index does nothing.
			if (buttonIndex == 0)
			{
				ui3d.core.Rx3DDialogManager.instance.ShowGamePanel("bounty", string.Empty, null, -1, true);
			}
		}
		
		//----------------------------------
		//  ArenaButtonCallback
		//----------------------------------
		
		private static void ArenaButtonCallback(ui3d.controls.RxDialog dialog, int buttonIndex)
		{
			// Button 0 opens the "arena" game panel; any other index does nothing.
			if (buttonIndex == 0)
			{
				ui3d.core.Rx3DDialogManager.instance.ShowGamePanel("arena", string.Empty, null, -1, true);
			}
		}
		
		//----------------------------------
		//  CheckPurchaseRequirements
		//----------------------------------
		
		public static bool CheckPurchaseRequirements(uint currency, uint amount, messages.telemetry.RxTelemetry_UIInfo telemetryData, bool skipAllPopups = false)
		{
			// The return value is always the balance check alone; the popups and logs below never
			// change it. On a shortfall with popups allowed, gold and platinum open their buy
			// dialogs. Codes 10 to 12 fail silently. uint.MaxValue and any other code only log an
			// error.
			bool successful = LocalHeroHasEnoughCurrency(currency, amount);
			if (!successful && !skipAllPopups)
			{
				switch (currency)
				{
					case 0:
						ShowBuyGoldDialog(true);
						break;
					case 1:
						ShowBuyPlatinumDialog(true);
						break;
					case 10:
					case 11:
					case 12:
						break;
					// uint.MaxValue is treated as the unknown-currency marker, and only amount is
					// logged for it.
					case uint.MaxValue:
						engine.core.RxLog.Error("CURRENCY_UNKNOWN currency type", Object_fn.Object(new string[] { "amount" }, new object[] { amount }));
						break;
					default:
						engine.core.RxLog.Error("Unrecognized currency type", Object_fn.Object(new string[] { "currency", "amount" }, new object[] { currency, amount }));
						break;
				}
			}
			
			return successful;
		}
		
		//----------------------------------
		//  RequestPurchase
		//----------------------------------
		private static Action<game.store.RxStore, game.messages.store.RxStore_PurchaseResponseMessage> s_chestPurchaseResponseHandler;
		private static Action<game.store.RxStore, game.messages.store.RxStore_PurchaseResponseMessage> s_storePurchaseResponseHandler;
		public static bool RequestPurchase(messages.store.RxStore_OfferInfo offer, Delegate callback, messages.telemetry.RxTelemetry_UIInfo telemetryData, bool isChestOffer = false, Vector<int> inventories = null)
		{
			// Checks the offer with popups enabled. A failed check returns false without
			// contacting the store, after any purchase popups have opened. A true result means the
			// request was sent, not that the purchase succeeded.
			bool successful = CheckOfferRequirements(offer, telemetryData, false, inventories);
			if (successful)
			{
				// The entry is written before the request goes out, so it is already there when
				// the response handler looks up this offer id.
				s_offerCallbacks[offer.offerId] = Object_fn.Object(new string[] { "callback", "offer" }, new object[] { callback, offer });
				if (isChestOffer)
				{
					// Chest offers go out as a simulation input naming s_targetChest, and the
					// store is only asked to call back for this offer id; this relies on
					// ShowUnlockChestDialog having set s_targetChest.
					network.RxSimulation.SendInputMessage(6, s_targetChest, 0, 0, 0, 0);
					game.store.RxStore.instance.AddPurchaseCallback(offer.offerId, s_chestPurchaseResponseHandler = s_chestPurchaseResponseHandler ?? new Action<game.store.RxStore, game.messages.store.RxStore_PurchaseResponseMessage>(OnStorePurchaseResponseMessage));
				}
				else
				{
					// Other offers are sent to the store directly with their telemetry data. Both
					// handler fields point to OnStorePurchaseResponseMessage.
					game.store.RxStore.instance.RequestPurchase(offer, telemetryData, s_storePurchaseResponseHandler = s_storePurchaseResponseHandler ?? new Action<game.store.RxStore, game.messages.store.RxStore_PurchaseResponseMessage>(OnStorePurchaseResponseMessage));
				}
			}
			return successful;
		}
		//----------------------------------
		//  OnBuyPlatinumButtonClicked
		//----------------------------------
		
		private static void OnBuyPlatinumButtonClicked(ui3d.controls.RxAlert alert, int index)
		{
			// Button 0 opens the paywall. The warning below is logged for every button index,
			// including 0.
			if (index == 0)
			{
				ShowPaywall();
			}
			engine.core.RxLog.Warning("RxPurchaseDialogs - alert is not 3d yet");
		}
		
		//----------------------------------
		//  ShowPaywall
		//----------------------------------
		
		public static void ShowPaywall()
		{
			// Does nothing while the paywallDisabled flag is set or a paywall is already open.
			// Otherwise it marks the paywall open first, which blocks repeat calls, then shows the
			// in-app dialog on mobile or the external cash-in elsewhere.
			if (!engine.core.RxLaunchParameters.GetBoolean("paywallDisabled") && !game.store.RxPaywall.IsPaywallOpen())
			{
				game.store.RxPaywall.PaywallOpened(true);
				if (engine.core.RxTarget.IsMobile())
				{
					ui3d.core.Rx3DDialogManager.instance.ShowInAppPurchaseDialog();
				}
				else
				{
					game.core.RxExternalInterface.doCashin();
				}
			}
		}
		
		//----------------------------------
		//  AddDialogToChain
		//----------------------------------
		
		private static void AddDialogToChain(ui3d.controls.RxDialog alert)
		{
			// Hides the current top before pushing, so only the newest dialog stays visible.
			// Example: chain [A] plus B gives [A, B] with A hidden.
			int index = (int)s_dialogChain.length;
			
			if (index > 0)
			{
				ui3d.core.RxUI3DElement dialog = s_dialogChain[index - 1];
				dialog.visible = false;
			}
			
			s_dialogChain.push(alert);
		}
		
		//----------------------------------
		//  RemoveDialogFromChain
		//----------------------------------
		
		private static void RemoveDialogFromChain(ui3d.controls.RxDialog alert)
		{
			// Removes the dialog wherever it sits in the stack, then makes the new top visible.
			// Example: [A, B, C] minus C leaves [A, B] with B shown again; minus B leaves [A, C]
			// with C still on top. When the dialog is not found, the top is still made visible.
			int index = s_dialogChain.indexOf(alert);
			if (index != -1)
			{
				s_dialogChain.splice(index, 1u);
			}
			
			int length = (int)s_dialogChain.length;
			
			if (length > 0)
			{
				ui3d.core.RxUI3DElement previousAlert = s_dialogChain[length - 1];
				previousAlert.visible = true;
			}		
		}
		
		//----------------------------------
		//  ClearDialogChain
		//----------------------------------
		
		public static void ClearDialogChain()
		{			
			// Hides the stack from top to bottom with Hide(false), then truncates it to length 0
			// so no entries remain.
			for (int i = PSConverter.ToInt(s_dialogChain.length - 1d); i >= 0; --i)
			{
				s_dialogChain[i].Hide(false);
			}
			
			s_dialogChain.length = 0u;
		}
		
		//----------------------------------
		//  OnOfferDialogRemovedFromStage
		//----------------------------------
		
		private static void OnOfferDialogRemovedFromStage(flash.events.Event @event)
		{
			// The event target is cast with as, so a target that is not an RxDialog becomes null.
			// Nothing is then removed, but the current top is still made visible.
			RemoveDialogFromChain(@event.target as ui3d.controls.RxDialog);
		}
		//----------------------------------
		//  OnCurrencyDialogClosed
		//----------------------------------
		
		private static void OnCurrencyDialogClosed(ui3d.controls.RxDialog currencyDialog, messages.store.RxStore_OfferInfo offer, Delegate callback)
		{
			// Pops the dialog first, then passes the dialog and offer to the callback when one was
			// given.
			RemoveDialogFromChain(currencyDialog);
			if (callback != null)
			{
				callback.DynamicInvoke(currencyDialog, offer);
			}
		}
		
		//----------------------------------
		//  OnStorePurchaseResponseMessage
		//----------------------------------
		private static void OnStorePurchaseResponseMessage(game.store.RxStore storeFront, messages.store.RxStore_PurchaseResponseMessage msg)
		{
			// Finds the saved entry by the response's offer id. When it holds a callback, the
			// entry is cleared and deleted before the callback runs, so a new request for the same
			// offer id made inside the callback stores a fresh entry. Any non-zero response code
			// is then reported along with the saved offer.
			dynamic purchaseInfo = s_offerCallbacks[msg.offerId];
			Delegate callback = purchaseInfo.callback;
			
			if (callback != null)
			{
				s_offerCallbacks[msg.offerId] = null;
				Support.Delete(s_offerCallbacks, msg.offerId);
				callback.DynamicInvoke(storeFront, msg);
			}
			
			uint response = msg.response;
			if (response != 0)
			{
				// The saved offer, when present, gives the error report its telemetry id.
				ShowStoreErrorForResponse(response, purchaseInfo != null ? (messages.store.RxStore_OfferInfo)purchaseInfo.offer : null);
			}
		}
		
		//----------------------------------
		//  ShowStoreErrorForResponse
		//----------------------------------
		
		public static void ShowStoreErrorForResponse(uint response, messages.store.RxStore_OfferInfo offer = null)
		{
			// Code 0 returns at once. Codes 1 to 5, 7 and 8 are logged and sent to the client
			// error handler; 6 and anything above 8 do nothing. Example: code 3 with telemetryId
			// "t" builds "Response code: 3, telemetryId: t".
			if (response == 0)
			{
				return;
			}
			
			switch (response)
			{
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 7:
				case 8:
				{
					string errString = "Response code: " + response;
					if (offer != null)
					{
						errString = errString + ", telemetryId: " + offer.telemetryId;
					}
					
					engine.core.RxLog.Error("Purchase failure (this shouldn't happen).", errString);
					RxClientError.OnStoreError("Purchase Manager: " + errString);
					break;
				}
			}
		}
		
		//----------------------------------
		//  GetLabelForCurrency
		//---------------------------------
		
		public static string GetLabelForCurrency(int currency, int quantity, bool camelCase = false)
		{
			// Builds a label key from currency, count and case, then looks it up by name. Only a
			// quantity of exactly 1 is singular, so 0 uses the plural. Example: currency 1,
			// quantity 2, camelCase true gives "LABEL_CURRENCY_PLATINUM_PLURAL_CAMEL". Any code
			// other than 0 or 1 logs a warning and returns an empty string.
			bool isSingular = quantity == 1;
			
			string label = null;
			switch (currency)
			{
				case 0:
				{
					label = !isSingular ? "LABEL_CURRENCY_GOLD_PLURAL" : "LABEL_CURRENCY_GOLD_SINGULAR";
					break;
				}
				
				case 1:
				{
					label = !isSingular ? "LABEL_CURRENCY_PLATINUM_PLURAL" : "LABEL_CURRENCY_PLATINUM_SINGULAR";
					break;
				}
				
				default:
				{
					engine.core.RxLog.Warning("invalid currency specified");
					return string.Empty;
				}
			}
			
			label = label + (!camelCase ? "_LOWER" : "_CAMEL");
			
			return localization.RxLocalizationManager.GetStringByName(label);
		}
	}
}
