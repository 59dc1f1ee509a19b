/*
 * Builds a news entry from an XML node by copying the text of known child tags into public fields.
 * It collects per-locale URLs into a dynamic map and keeps any offer child node for later lookups.
 * The locales CSV supplies the locales whose url_ tags are read. The offer accessors read the
 * stored offer node, and GetOffer turns its item, aisle and quantity into a store offer lookup.
 * GetUrlForCurrentLocale picks a URL from the map by the current locale and falls back to the
 * default locale.
 */
using PlayScript;
using _root;
using flash.events;

namespace game.ui.data
{
	using RxGlobalAssets = game.asset.RxGlobalAssets;

	using RxAssetCSV = engine.asset.RxAssetCSV;

	using RxXMLNode = engine.core.RxXMLNode;

	using RxLocalizationManager = game.localization.RxLocalizationManager;

	using RxUserCredentials = engine.network.RxUserCredentials;

	using RxStore_OfferInfo = game.messages.store.RxStore_OfferInfo;

	using RxStore = game.store.RxStore;

	public class RxNewsDataItem : Object
	{
		/*
		/////////////////////////////////////////////////////////////////
		// Class members
		/////////////////////////////////////////////////////////////////
		*/	
		
		// News info read from a XML file
		public string type;
		public string title;
		public string description;
		public string image;
		public dynamic urls = new Object();
		public Date date;
		public string dateStr;
		public string tooltip;
		
		private RxXMLNode m_offerXML = null;
		
		
		/*
		/////////////////////////////////////////////////////////////////
		// Constructor
		/////////////////////////////////////////////////////////////////
		*/
		public RxNewsDataItem (RxXMLNode node = null, string itemType = null) 	: base()
		{
			if (node != null)
			{
				// The type can be overridden by a value passed in
				// to the constructor
				RxXMLNode typeXML = node.GetFirstChildWithTag("type");
				// A non-empty itemType wins over the XML text, but only when a type tag exists;
				// without the tag, itemType is used as it is, even when it is null.
				if (typeXML != null) type = !string.IsNullOrEmpty(itemType) ? itemType : typeXML.GetText();
				else type = itemType;

				RxXMLNode titleXML = node.GetFirstChildWithTag("title");
				if (titleXML != null) title = titleXML.GetText();

				RxXMLNode descXml = node.GetFirstChildWithTag("description");
				if (descXml != null) description = descXml.GetText();

				RxXMLNode imageXml = node.GetFirstChildWithTag("image");
				if (imageXml != null) image = imageXml.GetText();

				RxXMLNode tooltipXml = node.GetFirstChildWithTag("tooltip");
				if (tooltipXml != null) tooltip = tooltipXml.GetText();

				RxAssetCSV csv = RxGlobalAssets.s_localesCSV;

				RxXMLNode urlXML = node.GetFirstChildWithTag("url");
				// The plain url tag is stored under the default locale key, and a url_ tag for
				// that same locale read below overwrites it.
				if (urlXML != null) urls[RxLocalizationManager.GetDefaultLocale()] = urlXML.GetText();
				int row = 1;
				// Row 0 is skipped, and each later row's locale column names a tag; for example,
				// locale fr gives url_fr. A missing tag leaves that locale out of the map.
				for (; row < csv.rows; row++)
				{
					string id = csv.GetColString("locale", row);
					string tag = "url_" + id;

					urlXML = node.GetFirstChildWithTag(tag);
					if (urlXML != null) urls[id] = urlXML.GetText();
				}

				RxXMLNode dateXMl = node.GetFirstChildWithTag("date");
				if (dateXMl != null)
				{
					dateStr = dateXMl.GetText();
					// An empty date tag leaves date null and sets only dateStr; otherwise the
					// parsed millisecond value builds the Date.
					if (!string.IsNullOrEmpty(dateStr))
					{
						double numDate = Date.parse(dateStr);
						date = new Date(numDate);
					}
				}
				
				RxXMLNode offerXml = node.GetFirstChildWithTag("offer");
				if (offerXml != null) m_offerXML = offerXml;
			}
		}
		
		public virtual bool HasOffer ()
		{
			return (m_offerXML != null);
		}

		public virtual string GetPanelId ()
		{
			// The stored offer node is read without a null check, so this method and the other
			// offer accessors need HasOffer to return true first.
			RxXMLNode panelNode = m_offerXML.GetFirstChildWithTag("panel");
			return panelNode != null ? panelNode.GetText() : null;
		}
		
		public virtual string GetPanelContext ()
		{
			RxXMLNode panelNode = m_offerXML.GetFirstChildWithTag("panelContext");
			return panelNode != null ? panelNode.GetText() : null;
		}

		public virtual RxStore_OfferInfo GetOffer ()
		{
			string itemName1 = default(string), aisle = default(string);
			// -1 is passed to the store lookup unchanged when the quantity tag is missing or
			// empty.
			int itemQuantity = -1;
		
			RxXMLNode itemNode = m_offerXML.GetFirstChildWithTag("itemName");
			if (itemNode != null) itemName1 = itemNode.GetText();
		
			RxXMLNode aisleNode = m_offerXML.GetFirstChildWithTag("aisle");
			if (aisleNode != null) aisle = aisleNode.GetText();
		
			RxXMLNode quantityNode = m_offerXML.GetFirstChildWithTag("quantity");
			if (quantityNode != null)
			{
				string quantity = quantityNode.GetText();
				// parseInt with radix 0 reads the text as a number, and the result is then
				// converted to int; for example, "5" gives 5.
				if (!string.IsNullOrEmpty(quantity)) itemQuantity = PlayScript.DynamicRuntime.PSConverter.ToInt(parseInt_fn.parseInt(quantity, 0));
			}
		
			// A missing aisle or item name stays null and is passed on as null, together with a
			// trailing -1.
			return RxStore.instance.GetOfferByAisleAndItem(aisle, itemName1, itemQuantity, -1);
		}

		public virtual string GetUrlForCurrentLocale ()
		{
			string locale = RxLocalizationManager.GetLocale();
			string url = null;
			if (urls != null)
			{
				// hasOwnProperty checks for a key set on this map, so a locale with no URL falls
				// back to the default locale's entry; when neither key is present, url stays null.
				if (Dynamic.hasOwnProperty(urls, locale))
				{
					url = urls[locale];
				}
				else if (Dynamic.hasOwnProperty(urls, RxLocalizationManager.GetDefaultLocale()))
				{
					url = urls[RxLocalizationManager.GetDefaultLocale()];
				}

				if (!string.IsNullOrEmpty(url))
				{
					// Swaps the placeholder token for the player's ID from the user credentials,
					// so the link carries that ID.
					url = String.replace(url, "__player_gukey__", RxUserCredentials.GetID());
				}
			}

			return url;
		}
	}
}
