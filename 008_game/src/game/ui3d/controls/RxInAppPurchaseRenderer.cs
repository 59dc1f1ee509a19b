/*
 * Drives a store button for one in-app purchase offer, switching between a plain price and a sale
 * layout. Skin parts arrive by name through OnSkinPartAdded, SetData stores the offer and requests
 * a redraw, and UpdateDisplayState fills the labels once both the children and an offer exist. A
 * resize of the sale info container also requests a redraw.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using flash.events;
using Array = _root.Array;

namespace game.ui3d.controls
{
	public class RxInAppPurchaseRenderer : RxButton
	{
		const int SALE_INFO_PADDING = 20;

		engine.mobile.RxInAppPurchasingOffer m_item;
		RxTextLabel m_amountLabel;
		RxTextLabel m_itemLabel;
		RxBitmap m_icon;

		RxTextLabel m_salePriceLabel;
		RxUIElementContainer m_saleInfoContainer;
		RxTextLabel m_origPriceLabel;
		RxTextLabel m_saleInfoLabel;
		RxTextLabel m_saleLabel;
		RxBitmap m_saleBannerBg;

		public RxInAppPurchaseRenderer () : base () {}

		/// <summary>
		/// Names not matched here go to the base class, which handles any parts this renderer does
		/// not claim.
		/// </summary>
		override protected void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element)
		{
			if(name == "priceLabel")
			{
				m_priceLabel = element as RxTextLabel;
			}
			else if( name == "amountLabel" )
			{
				m_amountLabel = element as RxTextLabel;
			}
			else if( name == "itemLabel" )
			{
				m_itemLabel = element as RxTextLabel;
			}
			else if( name == "icon" )
			{
				m_icon = element as RxBitmap;
			}
			else if( name == "salePriceLabel" )
			{
				m_salePriceLabel = element as RxTextLabel;
			}
			else if( name == "saleInfoContainer")
			{
				m_saleInfoContainer = element as RxUIElementContainer;

				// Registered weakly, so the listener alone does not keep this renderer reachable
				// from the container.
				m_saleInfoContainer.addEventListener(Event.RESIZE, OnSaleInfoResized, false, 0, true);
			}
			else if( name == "origPriceLabel" )
			{
				m_origPriceLabel = element as RxTextLabel;

				// Applied once, when the part is attached, so every later original price shows
				// struck through.
				m_origPriceLabel.ToggleStrikethrough(true, 0xdd0000, 2);
			}
			else if( name == "saleInfoLabel" )
			{
				m_saleInfoLabel = element as RxTextLabel;
			}
			else if( name == "saleLabel")
			{
				m_saleLabel = element as RxTextLabel;
				m_saleLabel.SetLocaleId("label_sale");
			}
			else if( name == "saleBannerBg" )
			{
				m_saleBannerBg = element as RxBitmap;
			}
			else{
				base.OnSkinPartAdded(name, element);
			}
		}

		override public void SetData(object val)
		{
			base.SetData(val);

			m_item = (val as engine.mobile.RxInAppPurchasingOffer) as engine.mobile.RxInAppPurchasingOffer;

			InvalidateDisplayState ();
		}

		/// <summary>
		/// Does nothing until the children exist and an offer is set, because SetData can arrive
		/// before the skin parts do. The discounted branch expects all sale parts to be attached.
		/// </summary>
		override protected void UpdateDisplayState ()
		{
			base.UpdateDisplayState ();

			if(m_childrenCreated && m_item != null)
			{
				if(m_item.discounted)
				{
					m_priceLabel.visible = false;

					m_saleBannerBg.visible = true;
					m_saleLabel.visible = true;
					m_salePriceLabel.visible = true;
					m_origPriceLabel.visible = true;
					m_saleInfoLabel.visible = true;

					m_salePriceLabel.text = m_item.formattedPrice;
					m_origPriceLabel.text = m_item.formattedOriginalPrice;

					// The discount rate is passed as the argument for the localized sale text.
					m_saleInfoLabel.SetLocaleId("iap_sale_info",
					                            new Array(
						                            m_item.discountRate
					                            ));
				}
				else
				{
					m_priceLabel.visible = true;

					m_saleBannerBg.visible = false;
					m_saleLabel.visible = false;
					m_salePriceLabel.visible = false;
					m_origPriceLabel.visible = false;
					m_saleInfoLabel.visible = false;

					m_priceLabel.text = m_item.formattedPrice;
				}

				// The game item is read as amount and type, so "500_platinum" gives amount 500 and
				// type "platinum". Any other shape leaves the amount and item labels unchanged.
				Array itemData = m_item.gameItem.split("_");
				if( itemData.length == 2 )
				{
					int amount = PSConverter.ToInt(itemData[0]);
					string type = PSConverter.ImplicitToString(itemData[1]);

					m_amountLabel.SetLocaleId("iap_item_amount",
					                          _root.Array_fn.Array(
						                          amount
					                          ));

					// Only platinum sets an item label, and other types keep whatever text the
					// label already holds.
					if(type == "platinum" )
					{
						m_itemLabel.SetLocaleId("LABEL_CURRENCY_PLATINUM_PLURAL_UPPER");
					}
				}
			}
		}

		void OnSaleInfoResized( flash.events.Event @event)
		{
			InvalidateDisplayState();
		}

	}
}
