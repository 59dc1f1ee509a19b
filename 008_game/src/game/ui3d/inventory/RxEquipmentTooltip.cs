using System;
using PlayScript;
using _root;
using game.actor;
using game.inventory;
using game.localization;
using game.messages.inventory;
using game.messages.store;
using game.network;
using game.ui3d.controls;
using game.ui3d.core;
using Array = _root.Array;

namespace game.ui3d.inventory
{
	/// <summary>
	/// Tooltip for one item: an optional header (such as "Equipped"), the item's icon, name in its
	/// quality colour, type, level, stats, description and sell value, and under them either an
	/// action button or an info line. SetData takes an RxItemRecord, or anything
	/// RxItemRecord.CreateFromObject accepts; null clears it. An item that has no stats of its own
	/// (a store or reward item) shows the stats of its preview from the server when
	/// SetTryToUsePreviewItem(true) was called. Everything set before the skin is loaded is
	/// applied once it is.
	/// </summary>
	public class RxEquipmentTooltip : RxEquipmentTooltipBase
	{
		private const string DEFAULT_XFL_FILE_NAME = "tooltips";
		private const string DEFAULT_XFL_SYMBOL_NAME = "itemTooltip/(game.ui3d.inventory.RxEquipmentTooltip)equipmentTooltip";

		/// <summary>
		/// Space between the rows stacked under each other, and under the last row.
		/// </summary>
		private const double ROW_PADDING = 4;

		protected RxBitmap m_background;
		protected RxTextLabel m_headerLabel;
		protected RxEquipmentSlot m_itemSlot;
		protected RxTextLabel m_itemNameLabel;
		protected RxTextLabel m_itemTypeLabel;
		protected RxTextLabel m_itemLevelLabel;
		protected RxTextLabel m_statsLabel;
		protected RxTextLabel m_descriptionLabel;
		protected RxButton m_sellValueButton;
		protected RxBitmap m_infoSeparator;
		protected RxTextLabel m_infoField;
		protected RxButton m_actionButton;

		private RxItemRecord m_itemRecord;
		private RxItemRecord m_previewRecord;
		private RxHero m_hero;
		private bool m_showSellValue = true;
		private bool m_tryToUsePreviewItem;
		private bool m_useLargeItemIcons;
		private bool m_autoSizeWidth;
		private double m_itemLabelMaxWidth = double.NaN;
		private string m_headerLabelId;
		private Array m_headerLabelParams;
		private bool m_includeInvisibleHeaderInLayout;

		private string m_actionButtonLabelId;
		private string m_actionButtonBackground;
		private Delegate m_actionButtonCallback;
		private Array m_actionButtonCallbackParams;
		private string m_infoLabelId;
		private Array m_infoLabelParams;
		private uint m_infoLabelColor = 0xFFFFFFu;

		/// <summary>
		/// The tooltip class given to RxUI3DElement.SetTooltip is created through this constructor.
		/// </summary>
		public RxEquipmentTooltip() : this(null, null, false)
		{
		}

		/// <summary>
		/// Without a file the common item tooltip skin is loaded when the tooltip is first shown
		/// or drawn.
		/// </summary>
		public RxEquipmentTooltip(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false) : base(xflFileName, symbolName, preloadBitmaps)
		{
			m_defaultXFLFileName = DEFAULT_XFL_FILE_NAME;
			m_defaultXFLSymbolName = DEFAULT_XFL_SYMBOL_NAME;
		}

		public override void Show(bool animate = true, int targetLayer = -1, bool checkForEnvironmentClicks = false, int childIndex = -1)
		{
			LoadDefaultSkin();
			base.Show(animate, targetLayer, checkForEnvironmentClicks, childIndex);
		}

		public override void ShowModal(bool animate = true, bool topLayer = false, int childIndex = -1, bool dismissOnMouseShieldClick = false)
		{
			LoadDefaultSkin();
			base.ShowModal(animate, topLayer, childIndex, dismissOnMouseShieldClick);
		}

		private void LoadDefaultSkin()
		{
			if (xflFileName == null && m_defaultXFLFileName != null)
			{
				CreateFromXFL(m_defaultXFLFileName, m_defaultXFLSymbolName);
			}
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			switch (name)
			{
				case "background":
					m_background = element as RxBitmap;
					break;
				case "headerLabel":
					m_headerLabel = element as RxTextLabel;
					break;
				case "itemSlot":
					m_itemSlot = element as RxEquipmentSlot;
					break;
				case "itemNameLabel":
					m_itemNameLabel = element as RxTextLabel;
					break;
				case "itemTypeLabel":
					m_itemTypeLabel = element as RxTextLabel;
					break;
				case "itemLevelLabel":
					m_itemLevelLabel = element as RxTextLabel;
					break;
				case "statsLabel":
					m_statsLabel = element as RxTextLabel;
					m_statsLabel.useHTMLText = true;
					m_statsLabel.multiline = true;
					break;
				case "descriptionLabel":
					m_descriptionLabel = element as RxTextLabel;
					m_descriptionLabel.useHTMLText = true;
					m_descriptionLabel.multiline = true;
					break;
				case "sellValueButton":
					m_sellValueButton = element as RxButton;
					m_sellValueButton.mouseEnabled = false;
					break;
				case "infoSeparator":
					m_infoSeparator = element as RxBitmap;
					break;
				case "infoField":
					m_infoField = element as RxTextLabel;
					break;
				case "actionButton":
					m_actionButton = element as RxButton;
					m_actionButton.SetCallback(new Action(OnActionButtonClicked));
					break;
				default:
					base.OnSkinPartAdded(name, element);
					break;
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				UpdateDisplay();
			}
		}

		public override void SetData(object data)
		{
			SetItemRecord(data == null ? null : RxItemRecord.CreateFromObject(data), m_showSellValue, m_tryToUsePreviewItem);
		}

		public override object GetData()
		{
			return m_itemRecord;
		}

		/// <summary>
		/// Shows itemRecord, with or without its sell value, and with its preview's stats when it
		/// has none of its own and tryToUsePreviewItem is set.
		/// </summary>
		public virtual void SetItemRecord(RxItemRecord itemRecord, bool showSellValue = true, bool tryToUsePreviewItem = false)
		{
			if (itemRecord != m_itemRecord)
			{
				m_previewRecord = null;
			}
			m_itemRecord = itemRecord;
			m_showSellValue = showSellValue;
			m_tryToUsePreviewItem = tryToUsePreviewItem;
			RequestPreviewIfNeeded();
			UpdateDisplay();
		}

		public virtual void SetHero(RxHero hero)
		{
			m_hero = hero;
			UpdateDisplay();
		}

		public virtual void SetShowSellValue(bool value)
		{
			m_showSellValue = value;
			UpdateDisplay();
		}

		public virtual void SetTryToUsePreviewItem(bool value)
		{
			m_tryToUsePreviewItem = value;
			RequestPreviewIfNeeded();
			UpdateDisplay();
		}

		public virtual void SetUseLargeItemIcons(bool value)
		{
			m_useLargeItemIcons = value;
			UpdateDisplay();
		}

		/// <summary>
		/// With this on the tooltip is as wide as its widest row instead of the skin's width.
		/// </summary>
		public virtual void SetAutoSizeWidth(bool value)
		{
			m_autoSizeWidth = value;
			InvalidateBounds();
		}

		/// <summary>
		/// Longer item names wrap onto more lines.
		/// </summary>
		public virtual void SetItemLabelMaxWidth(double value)
		{
			m_itemLabelMaxWidth = value;
			UpdateDisplay();
		}

		/// <summary>
		/// Null hides the header.
		/// </summary>
		public virtual void SetHeaderLabelId(string localeId, Array @params = null)
		{
			m_headerLabelId = localeId;
			m_headerLabelParams = @params;
			UpdateDisplay();
		}

		/// <summary>
		/// Keeps the space of a hidden header, so a tooltip without a header lines up with
		/// comparison tooltips that have one.
		/// </summary>
		public virtual void SetIncludeInvsibleHeaderInLayout(bool value)
		{
			m_includeInvisibleHeaderInLayout = value;
			InvalidateBounds();
		}

		public override void SetActionButtonLabel(string localeId, RxStore_OfferInfo offer, Delegate callback, Array callbackParams = null, string backgroundOverride = null, bool forceVisible = false)
		{
			m_actionButtonLabelId = localeId;
			m_actionButtonCallback = localeId == null ? null : callback;
			m_actionButtonCallbackParams = localeId == null ? null : callbackParams;
			m_actionButtonBackground = localeId == null ? null : backgroundOverride;
			if (localeId != null)
			{
				m_infoLabelId = null;
				m_infoLabelParams = null;
			}
			UpdateDisplay();
		}

		public override void SetInfoLabelId(string localeId, Array localeParams = null, uint color = 0xFFFFFFu)
		{
			m_infoLabelId = localeId;
			m_infoLabelParams = localeParams;
			m_infoLabelColor = color;
			if (localeId != null)
			{
				m_actionButtonLabelId = null;
				m_actionButtonCallback = null;
				m_actionButtonCallbackParams = null;
				m_actionButtonBackground = null;
			}
			UpdateDisplay();
		}

		/// <summary>
		/// Clears the item, header, action button and info line so the tooltip can be reused.
		/// </summary>
		public virtual void Reset()
		{
			m_itemRecord = null;
			m_previewRecord = null;
			m_headerLabelId = null;
			m_headerLabelParams = null;
			m_includeInvisibleHeaderInLayout = false;
			m_actionButtonLabelId = null;
			m_actionButtonCallback = null;
			m_actionButtonCallbackParams = null;
			m_actionButtonBackground = null;
			m_infoLabelId = null;
			m_infoLabelParams = null;
			m_infoLabelColor = 0xFFFFFFu;
			UpdateDisplay();
		}

		private void RequestPreviewIfNeeded()
		{
			if (m_tryToUsePreviewItem && m_previewRecord == null && m_itemRecord != null && !m_itemRecord.HasStats() && !m_itemRecord.IsRandomItem() && !m_itemRecord.IsCurrencyType())
			{
				RxItemRecord requested = m_itemRecord;
				RxInventoryUtils.RequestItemPreview(requested.GetBaseDefinition(), new Action<RxInventory_ItemDescription>((RxInventory_ItemDescription desc) =>
				{
					// A preview that arrives after the tooltip moved on to another item is dropped.
					if (m_itemRecord == requested && desc != null)
					{
						m_previewRecord = RxItemRecord.CreateFromObject(desc);
						UpdateDisplay();
					}
				}), "tooltip");
			}
		}

		private RxItemRecord GetDisplayRecord()
		{
			return m_tryToUsePreviewItem && m_previewRecord != null ? m_previewRecord : m_itemRecord;
		}

		protected virtual void UpdateDisplay()
		{
			if (!m_childrenCreated)
			{
				return;
			}
			RxItemRecord record = GetDisplayRecord();
			string itemName = record == null ? null : record.GetBaseDefinition();
			bool equippable = record != null && record.IsEquippableType();

			if (m_headerLabel != null)
			{
				m_headerLabel.SetLocaleId(m_headerLabelId, m_headerLabelParams);
				m_headerLabel.visible = m_headerLabelId != null;
			}
			if (m_itemSlot != null)
			{
				m_itemSlot.SetUseLargeItemIcons(m_useLargeItemIcons);
				m_itemSlot.SetData(record);
				m_itemSlot.visible = record != null;
			}
			if (m_itemNameLabel != null)
			{
				if (!isNaN_fn.isNaN(m_itemLabelMaxWidth))
				{
					m_itemNameLabel.maxWidth = m_itemLabelMaxWidth;
					m_itemNameLabel.multiline = true;
				}
				m_itemNameLabel.text = itemName == null ? null : RxInventoryUtils.GetItemDisplayName(itemName, (int)record.GetQuantity());
				if (record != null)
				{
					m_itemNameLabel.StyleForItemQuality(record.GetQuality());
				}
			}
			if (m_itemTypeLabel != null)
			{
				m_itemTypeLabel.text = itemName == null ? null : RxInventoryUtils.GetLabelForItemType(itemName);
			}
			if (m_itemLevelLabel != null)
			{
				m_itemLevelLabel.visible = equippable;
				if (equippable)
				{
					m_itemLevelLabel.SetLocaleId("tooltip_item_level", Array_fn.Array(record.GetItemLevel()));
					// The level shows red while the hero is below the item's equip level.
					bool tooLow = m_hero != null && m_hero.GetLevel() < record.GetEquipLevel();
					m_itemLevelLabel.SetColorFromRGB(tooLow ? 0xFF4B4Bu : 0xFFFFFFu);
				}
			}
			if (m_statsLabel != null)
			{
				string stats = null;
				if (record != null && equippable)
				{
					stats = record == m_previewRecord ? RxItemStatsUtils.GenerateStatTooltipStringForPreviewItem(record) : RxItemStatsUtils.GenerateStatTooltipStringForItem(record);
				}
				m_statsLabel.text = stats;
				m_statsLabel.visible = !string.IsNullOrEmpty(stats);
			}
			if (m_descriptionLabel != null)
			{
				string description = itemName == null ? null : RxInventoryUtils.GetItemTooltip(itemName);
				m_descriptionLabel.text = description;
				m_descriptionLabel.visible = !string.IsNullOrEmpty(description);
			}
			if (m_sellValueButton != null)
			{
				bool showSell = m_showSellValue && m_itemRecord != null && m_itemRecord.CanSell();
				m_sellValueButton.visible = showSell;
				if (showSell)
				{
					m_sellValueButton.SetPriceToItemSellValue(m_itemRecord, true);
				}
			}
			if (m_actionButton != null)
			{
				m_actionButton.visible = m_actionButtonLabelId != null;
				m_actionButton.SetLocaleId(m_actionButtonLabelId);
				if (m_actionButtonBackground != null)
				{
					m_actionButton.SetBackgroundImageUrl(m_actionButtonBackground);
				}
			}
			if (m_infoField != null)
			{
				m_infoField.visible = m_infoLabelId != null;
				m_infoField.SetLocaleId(m_infoLabelId, m_infoLabelParams);
				m_infoField.SetColorFromRGB(m_infoLabelColor);
			}
			if (m_infoSeparator != null)
			{
				m_infoSeparator.visible = m_infoLabelId != null || m_actionButtonLabelId != null;
			}
			// Input reaches the children only while there is a button to press.
			mouseChildren = m_actionButtonLabelId != null;
			InvalidateBounds();
		}

		protected virtual void OnActionButtonClicked()
		{
			if (m_actionButtonCallback != null)
			{
				Function.apply(m_actionButtonCallback, null, m_actionButtonCallbackParams);
			}
		}

		/// <summary>
		/// Stacks the visible rows from the header down, in skin order, and fits the background
		/// around them.
		/// </summary>
		protected override void LayoutChildren()
		{
			double top = 0;
			if (m_headerLabel != null)
			{
				top = m_headerLabel.y;
				if (m_headerLabel.visible || m_includeInvisibleHeaderInLayout)
				{
					top = m_headerLabel.bottom;
				}
			}
			double right = 0;
			double y = top;
			foreach (RxUI3DElement row in new RxUI3DElement[] { m_itemSlot, m_itemNameLabel })
			{
				if (row != null && row.visible)
				{
					row.y = top + ROW_PADDING;
					y = _root.Math.max(y, row.bottom);
					right = _root.Math.max(right, row.right);
				}
			}
			foreach (RxUI3DElement row in new RxUI3DElement[] { m_itemTypeLabel, m_itemLevelLabel, m_statsLabel, m_descriptionLabel, m_sellValueButton, m_infoSeparator, m_infoField, m_actionButton })
			{
				if (row != null && row.visible)
				{
					row.y = y + ROW_PADDING;
					y = row.bottom;
					right = _root.Math.max(right, row.right);
				}
			}
			y += ROW_PADDING;
			if (m_background != null)
			{
				m_background.y = 0;
				m_background.height = y;
				if (m_autoSizeWidth)
				{
					m_background.width = right + ROW_PADDING - m_background.x;
				}
				right = m_background.right;
			}
			m_measuredWidth = right;
			m_measuredHeight = y;
		}
	}
}
