/*
 * Shows a purchase offer's first item and explains which currency the player lacks, choosing
 * title, message, button label and a follow-up action from the offer's currency. SetOffer stores
 * the offer and fills the labels once the skin's children exist; if they don't exist yet, it
 * queues itself, and OnChildrenCreated applies the stored offer again. A currency item is checked
 * against token lists from the launch parameters, and the first list that holds it picks the
 * instructions and the target panel. The confirm button is enabled only in the hub, where clicking
 * it opens that panel; confirm, close and back all hide the dialog.
 */
using System;
using engine.core;
using game;
using _root;
using game.ui3d.core;
using game.ui3d.controls;
using game.messages.store;
using game.store;
using game.inventory;
using game.network;
using game.asset;
using game.ui;
using game.mission;
using game.managers;
using game.ui.utils;
using Array = _root.Array;


namespace game.ui3d.shop
{
	public class RxInsufficientCurrencyInfoDialog : RxDialog
	{
		public RxInsufficientCurrencyInfoDialog(string xflFileName="purchase_dialogs", string symbolName="mc/insufficientCurrencyDialog", bool preloadBitmaps=false) : base(xflFileName, symbolName, preloadBitmaps, 0)
		{
			SetBackKeyEnabled(true);
		}

		/// <summary>
		/// Each named skin part is cast to its type and set up as it arrives. Names that match no
		/// branch are ignored, and the base is not called here.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "titleField")
			{
				m_titleField = element as RxTextLabel;
				m_titleField.SetLocaleId("dialog_title_buy_item");
			}
			else if (name == "messageField")
			{
				m_messageField = element as RxTextLabel;
			}
			else if (name == "itemSlot")
			{
				m_itemSlot = element as RxEquipmentSlot;
				m_itemSlot.width = 128;
				m_itemSlot.height = 128;
				m_itemSlot.SetUseLargeItemIcons(true);
				m_itemSlot.SetAutoLayout(true);
				m_itemSlot.ConfigureFlags(556);
			}
			else if (name == "closeButton")
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback(OnCloseButtonClicked);
			}
			else if (name == "confirmButton")
			{
				m_confirmButton = element as RxButton;
				m_confirmButton.SetLocaleId("label_go_to_shop");
				m_confirmButton.SetCallback(OnConfirmButtonClicked);
			}
		}

		/// <summary>
		/// Re-applies the stored offer so that an offer given before the skin finished loading
		/// still fills the item slot and labels; if creation failed, nothing is shown.
		/// </summary>
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);

			if (success)
			{
				SetOffer(m_offer);
			}
		}

		public virtual void SetLastSeenPanel(string lastSeenPanel)
		{
			m_lastSeenPanel = lastSeenPanel;
		}

		public virtual void SetOffer(RxStore_OfferInfo offer)
		{
			// Stored before the children check so OnChildrenCreated can find it even when this
			// call has to be deferred.
			m_offer = offer;
			
			if (m_childrenCreated)
			{
				// Only the first item of the offer is shown, with its quantity copied from the
				// offer's dynamic info onto a new record.
				if (m_offer != null && m_offer.items != null && m_offer.items.length > 0 && m_itemSlot != null)
				{
					string iD = m_offer.items[0].summaryInfo.fullName;
					RxItemRecord iR = RxItemRecord.CreateFromObject(iD);
					iR.SetQuantity(m_offer.items[0].dynamicInfo.quantity);
					m_itemSlot.SetData(iR);
				}

				if (m_offer != null)
				{
					string currencyItemName = null;
					string currencyItemDisplayName = null;

					string titleId = null;
					Array titleParams = null;
					string msgId = null;
					Array msgParams = null;
					string buttonLabelId = null;
					
					// Defaults to CLOSE, so confirm only hides the dialog unless a token list
					// below matches.
					m_targetAction = CLOSE;
					
					// first grab pricing info from the first currency item of the offer
					if (m_offer.currencyItems != null && m_offer.currencyItems.length > 0)
					{
						// Only the first currency item is read; any others in the offer don't
						// affect the text or the action.
						currencyItemName = m_offer.currencyItems[0].currencyItem;
						currencyItemDisplayName = RxInventoryUtils.GetItemDisplayNameId(currencyItemName);

						titleId = "dialog_insufficient_currency_title";
						titleParams = new Array { currencyItemDisplayName };
						msgId = "dialog_insufficient_currency_message";

						// Grabbing token currencies
						Array eventTokens = RxLaunchParameters.GetArray("event_token_currencies");
						Array tourneyTokens = RxLaunchParameters.GetArray("tournament_token_currencies");
						Array arenaTokens = RxLaunchParameters.GetArray("arena_token_currencies");
						Array achievementTokens = RxLaunchParameters.GetArray("achievement_token_currencies");
						Array pvpTokens = RxLaunchParameters.GetArray("pvp_token_currencies");
						// The lists are tried in a fixed order (event, tournament, arena,
						// achievement, pvp) and the first list holding the name wins, so a
						// currency named in both the event and arena lists gets the event text and
						// GOTO_EVENT.
						if (eventTokens != null && eventTokens.indexOf(currencyItemName) != -1)
						{
							msgParams = new Array 
					        {
								currencyItemDisplayName,
								"dialog_insufficient_currency_event_instructions",
							};
							
							buttonLabelId = "label_go_to_event";
							
							m_targetAction = GOTO_EVENT;
						}
						else if (tourneyTokens != null && tourneyTokens.indexOf(currencyItemName) != -1)
						{
							msgParams = new Array 
					        {
								currencyItemDisplayName,
								"dialog_insufficient_currency_tournament_instructions"
							};

							buttonLabelId = "label_go_to_tournament";
							m_targetAction = GOTO_TOURNAMENT;
						}
						else if (arenaTokens != null && arenaTokens.indexOf(currencyItemName) != -1)
						{
							msgParams = new Array 
					        {
								currencyItemDisplayName,
								"dialog_insufficient_currency_arena_instructions",
							};

							buttonLabelId = "label_go_to_arena";
							m_targetAction = GOTO_ARENA;
						}
						else if (achievementTokens != null && achievementTokens.indexOf(currencyItemName) != -1)
						{
							msgParams = new Array
							{
								currencyItemDisplayName,
								"dialog_insufficient_currency_achievement_instructions",
							};

							buttonLabelId = "label_go_to_achievements";
							m_targetAction = GOTO_ACHIEVEMENTS;
						}
						else if (pvpTokens != null && pvpTokens.indexOf(currencyItemName) != -1)
						{
							msgParams = new Array
							{
								currencyItemDisplayName,
								"dialog_insufficient_currency_pvp_instructions",
							};

							buttonLabelId = "label_go_to_coliseum";
							m_targetAction = GOTO_COLISEUM;
						}
						else
						{
							// A currency in no token list still gets the generic title and
							// message, with an empty instructions parameter and an okay button
							// that only closes.
							msgParams = new Array 
					        {
								currencyItemDisplayName,
								string.Empty,
							};

							buttonLabelId = "button_label_okay";
							
							m_targetAction = CLOSE;
						}
					}
					else
					{
						// if the offer is priced in in-game currency type, we'll construct missing currency info from those
						currencyItemName = RxStore.GetCurrencyItemNameFromCurrency((int)offer.currencies[0].currency);

						Array battlePetTokens = RxLaunchParameters.GetArray("battlepet_token_currencies");
						if (battlePetTokens != null && battlePetTokens.indexOf(currencyItemName) != -1)
						{
							currencyItemDisplayName = RxInventoryUtils.GetItemDisplayNameId(currencyItemName);
							
							titleId = "dialog_insufficient_currency_title";
							titleParams = new Array { currencyItemDisplayName };
							msgId = "dialog_insufficient_currency_message";
							msgParams = new Array 
							{
								currencyItemDisplayName,
								"dialog_insufficient_currency_battlepet_instructions"
							};
							
							buttonLabelId = "button_label_okay";
							m_targetAction = CLOSE;
						}
					}
					
					// A null id skips the update, so the title keeps "dialog_title_buy_item" from
					// OnSkinPartAdded when no branch above set one.
					if (m_titleField != null && titleId != null)
					{
						m_titleField.SetLocaleId(titleId, titleParams);
					}

					if (m_messageField != null && msgId != null)
					{
						m_messageField.SetLocaleId(msgId, msgParams);				
					}

					if (m_confirmButton != null && buttonLabelId != null)
					{
						m_confirmButton.SetLocaleId(buttonLabelId);
						// Outside the hub the button shows its label but is disabled, matching the
						// hub check in OnConfirmButtonClicked.
						m_confirmButton.SetEnabled(RxMaster.IsInHub());
					}
				}
			}
			else
			{
				// Queues this same call, with the same offer, to run after the children are
				// created; until then the fields set up in OnSkinPartAdded may still be null.
				AddInternalInitCallback(new Action<RxStore_OfferInfo>(SetOffer), PlayScript.Support.CreateArgumentsArray(new Action<RxStore_OfferInfo>(SetOffer), new object[] { offer }));
			}
		}

		/// <summary>
		/// In the hub, opens the panel mapped from m_targetAction; CLOSE maps to no panel. The
		/// dialog hides in every case, including outside the hub.
		/// </summary>
		private void OnConfirmButtonClicked()
		{
			if (RxMaster.IsInHub())
			{
				// switch to the target action
				if (m_targetAction == GOTO_EVENT)
				{
					Rx3DDialogManager.instance.ShowGamePanel("bounty", string.Empty);
				}
				else if (m_targetAction == GOTO_TOURNAMENT)
				{
					Rx3DDialogManager.instance.ShowGamePanel("champion_tournament", string.Empty);
				}
				else if (m_targetAction == GOTO_ARENA)
				{
					Rx3DDialogManager.instance.ShowGamePanel("arena", string.Empty);
				}
				else if (m_targetAction == GOTO_ACHIEVEMENTS)
				{
					Rx3DDialogManager.instance.ShowGamePanel("achievements", string.Empty);
				}
				else if (m_targetAction == GOTO_COLISEUM)
				{
					Rx3DDialogManager.instance.ShowGamePanel("pvp_main", string.Empty);
				}
			}
			
			// close after
			Hide(false);
		}
		
		private void OnCloseButtonClicked()
		{
			Hide(false);			
		}
		
		/** virtual, called when the VK_BACK is pressed to try to close the dialog. returns true if handled. If false is returned, it means the dialog you
		* are in cannot currently be closed using the back key, and the game main should handle the back key event.
		*/
		override protected bool OnBackKeyPressed()
		{
			Hide(false);
			return true;
		}

		/// <summary>
		/// Action codes are only compared with each other, never used as numbers, so only their
		/// distinctness matters.
		/// </summary>
		private const uint CLOSE = 0;
		private const uint GOTO_EVENT = 1;
		private const uint GOTO_ARENA = 2;
		private const uint GOTO_TOURNAMENT = 3;
		private const uint GOTO_ACHIEVEMENTS = 4;
		private const uint GOTO_COLISEUM = 5;

		private string m_lastSeenPanel = string.Empty;

		private RxStore_OfferInfo m_offer;
		private uint m_targetAction;

		private RxTextLabel m_titleField;
		private RxTextLabel m_messageField;

		private RxEquipmentSlot m_itemSlot;
		private RxButton m_confirmButton;
	}
}
