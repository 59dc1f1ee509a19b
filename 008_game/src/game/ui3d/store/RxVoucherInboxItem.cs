/*
 * Renders one voucher message in the inbox and lets the player redeem it. SetData parses the inbox
 * item's JSON to find the voucher offer, lists its items and picks the icon and heading. The
 * accept button requests a purchase of that offer, and a successful response removes the message
 * and queues a redeemed notification. The layout stacks the heading, description and button, and
 * is redone on every bounds update.
 */
using System;
using engine.core;
using engine.social;
using flash.display;
using flash.events;
using game.asset;
using game.core;
using game.inventory;
using game.localization;
using game.messages.inventory;
using game.messages.social;
using game.messages.store;
using game.messages.telemetry;
using game.store;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.hud;
using game.ui3d.store;
using _root;

namespace game.ui3d.store{
	public class RxVoucherInboxItem : RxXFLElement{


		private RxButton m_collectButton;
		private RxBusyIndicator m_busyIndicator;

		private RxTextLabel m_labelField;
		private RxTextLabel m_descriptionField;

		private RxBitmap m_background;
		private RxBitmap m_typeIcon;

		private RxStore_OfferInfo m_offer;

		public RxVoucherInboxItem() : base("inbox","mc/voucherRenderer")
		{
			
		}
		
		/// <summary>
		/// Each callback stores its part as it is created; the accept button's callback also wires
		/// the click handler.
		/// </summary>
		protected override void RegisterSkinParts()
		{
			DefineSkinPart("collectButton",true, delegate(RxButton element)
			               {
				m_collectButton = element;
				m_collectButton.SetLocaleId("label_accept");
				m_collectButton.SetCallback(OnCollectButtonClicked);
			});
			
			DefineSkinPart("busyIndicator",true,delegate (RxBusyIndicator element)
			               {
				m_busyIndicator = element;				
			});

			DefineSkinPart("typeIcon",true,delegate (RxBitmap element)
			               {
				m_typeIcon = element;				
			});
			
			DefineSkinPart("labelField",true,delegate(RxTextLabel element)
			               {
				m_labelField = element;
				m_labelField.SetLocaleId ("notification_voucher_received",null,false);
			});
			
			DefineSkinPart("descriptionField",true,delegate(RxTextLabel element)
			               {
				m_descriptionField = element;
				m_descriptionField.useHTMLText = true;
			});
			
			DefineSkinPart("background",true,delegate(RxBitmap element)
			               {
				m_background = element;
			});
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			
			addEventListener("RxBoundsUpdate", OnResized, false, 0, true);
		}
		
		protected override void OnRemovedFromStage()
		{
			removeEventListener("RxBoundsUpdate", OnResized, false);
			
			base.OnRemovedFromStage();
		}

		private void OnResized(Event e)
		{
			this.LayoutElements();
		}

		/// <summary>
		/// Does nothing without a resolved offer. The busy indicator replaces the button only when
		/// RequestPurchase returns true.
		/// </summary>
		private void OnCollectButtonClicked(){
			if(m_offer != null) 
			{
				RxTelemetry_UIInfo info = new RxTelemetry_UIInfo();
				info.contextId = "RxInventoryPlatformVoucher";

				bool success = RxPurchaseManager3D.RequestPurchase(m_offer,OnPurchaseResponse,info,false);
				if(success)
				{
					ToggleBusyIndicator(true);
				}
			}
		}

		private void OnPurchaseResponse(RxStore store, RxStore_PurchaseResponseMessage msg)
		{
			// Any response stops the indicator and shows the button again. Only response 0 removes
			// this inbox message and queues a redeemed notification.
			this.ToggleBusyIndicator(false);
			switch (msg.response)
			{
			case 0:
				RxInboxManager.instance.RemoveMessage(_data as RxSocial_InboxItem);
				RxNotification notification = new RxNotification("globals", "notifications/voucherNotification",false);
				notification.SetNotificationData ("notification_voucher_redeemed",null);
				Rx3DDialogManager.instance.QueueNotification (notification,2);

				break;
			case 1:
				break;
			case 2:
				break;
			case 3:
				break;
			case 4:
				break;
			case 5:
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// The offer is cleared first, so reused data does not keep the previous voucher. Work
		/// happens only once children exist and the data is a RxSocial_InboxItem. Its data string
		/// is parsed as JSON: offerId selects the voucher offer, and the optional voucherTypeIcon
		/// and voucherTypeLabelId replace the default icon and heading.
		/// </summary>
		public override void SetData(dynamic data)
		{
			base.SetData((object)data);
			
			m_offer = null;
			
			if(m_childrenCreated)
			{
				RxSocial_InboxItem item = data as RxSocial_InboxItem;
				if(item != null)
				{

					dynamic info = JSON.parse(item.data);
					if(info != null && info.hasOwnProperty("offerId")) 
					{
						m_offer = RxStore.instance.GetVoucherOffer(info.offerId);
					}

					string itemString = "";

					if(m_offer != null && m_offer.items != null){
						// Builds one indented bullet line per offered item, ending in a newline.
						// For example, an item with quantity 3 gives "    • Name x 3" with the
						// quantity formatted for the locale.
						foreach(RxInventory_ItemDescription item_ in m_offer.items){
							itemString = itemString + "    • " + RxInventoryUtils.GetItemDisplayName(item_.summaryInfo.fullName) + " x " + RxLocalizationManager.FormatNumber(item_.dynamicInfo.quantity) + "\n";
							
						}



					}

					if (m_descriptionField != null) {
						m_descriptionField.SetLocaleId("contents_label",new _root.Array(itemString),false);
					}

					string iconUrl = "reward_large_sack.png";
					string labelId = "notification_voucher_received";

					if(info.hasOwnProperty("voucherTypeIcon")){
						iconUrl = info.voucherTypeIcon;
					} 

					if(info.hasOwnProperty("voucherTypeLabelId")){
						labelId = info.voucherTypeLabelId;
					}
					if(m_typeIcon != null) {
						m_typeIcon.SetUrl (iconUrl);
					}
					if(m_labelField != null) {
						m_labelField.SetLocaleId (labelId,null,false);
					}

					// Layout runs after the text is set because the button sits at the
					// description's bottom. The busy state is then reset for the new data.
					this.LayoutElements();
					this.ToggleBusyIndicator(false);
				}
			}
		}
		
		/// <summary>
		/// Places the description 5 units below the heading and the button at the description's
		/// bottom. The busy indicator is centred on the button: button y 100, height 40 and
		/// indicator height 20 give 110. The measured height becomes the button's bottom plus 15,
		/// and the background is then stretched to the element's height.
		/// </summary>
		private void LayoutElements()
		{
			if(m_descriptionField != null && m_labelField != null)
			{
				m_descriptionField.y = m_labelField.bottom + 5;
			}
			if(m_collectButton != null) 
			{
				m_collectButton.y = m_descriptionField.bottom;
			}

			if(m_busyIndicator != null)
			{
				m_busyIndicator.y = m_collectButton.y + (int)((m_collectButton.height - m_busyIndicator.height) * 0.5);
			}

			m_measuredHeight = m_collectButton.bottom + 15;

			
			if(m_background != null)
			{
				m_background.height = this.height;
			}
		}
		
		/// <summary>
		/// The indicator and the button never show together: starting the indicator hides the
		/// accept button, and stopping it shows the button again.
		/// </summary>
		private void ToggleBusyIndicator(bool value)
		{
			if(m_busyIndicator != null) 
			{
				if(value == true)
				{
					m_busyIndicator.Start();
				}
				else
				{
					m_busyIndicator.Stop();
				}
			}
			
			if(m_collectButton != null)
			{
				m_collectButton.visible = !value;
			}
		}
	}

			

}
