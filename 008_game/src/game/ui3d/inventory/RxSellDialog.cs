/*
 * A panel that asks how many of an item to sell or trash. Its title, message and button labels are
 * chosen from the selling and jewel flags given to the constructor. Skin parts arrive through
 * OnSkinPartAdded, and once they all exist, OnChildrenCreated reapplies the stored item record.
 * That sets the starting quantity, the input's digit limit and the message. The stepper buttons,
 * typed text and sell-all all change m_quantity, and OnTextChanged then rewrites the field and
 * enables or hides controls from it. Every exit goes through Hide, and the quantity left in place
 * is the outcome, 0 after cancel or close.
 */
using flash.events;
using game.asset;
using game.localization;
using game.network;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using flash.display;
using game.inventory;
using engine.core;
namespace game.ui3d.inventory
{	
	public class RxSellDialog:RxPanel
	{
		/// <summary>
		/// These values are fixed once, from the phone check, when the class loads.
		/// CONTENT_GROUP_BOTTOM_PADDING is used both as the content group's vertical gap and as
		/// extra background height below the content.
		/// </summary>
		public static int CONTENT_GROUP_BOTTOM_PADDING = RxTarget.IsPhone() ? 20 : 15;
		public static int BUTTON_GROUP_GAP = RxTarget.IsPhone() ? 10 : 5;
		
		private bool m_isSelling;
		private bool m_containsJewels;
		private int m_quantity;
		private RxItemRecord m_itemRecord;
		private int m_maxValue;
		private RxBitmap m_background;
		private RxUI3DElement m_footer;
		private RxTextLabel m_messageField;
		private RxTextInput m_quantityInput;
		private RxButton m_incrementButton;
		private RxButton m_decrementButton;
		private RxUIElementContainer m_buttonContainer;
		private RxButton m_sellButton;
		private RxButton m_sellAllButton;
		private RxButton m_cancelButton;
		private RxEquipmentSlot m_itemSlot;
		private RxUI3DElement m_stepperGroup;
		private RxTextLabel m_titleField;
		private RxUIElementContainer m_contentGroup;
		/// <summary>
		/// The quantity starts at -1 and the cap at 999 until SetItemRecord runs after the children
		/// are created.
		/// </summary>
		public RxSellDialog(bool isSelling, bool containsJewels) : base("purchase_dialogs", "mc/sellDialog", true, 0){m_isSelling = true;
			m_quantity = -1;
			m_maxValue = 999;
			m_isSelling = isSelling;
			m_containsJewels = containsJewels;
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "background")
			{
				m_background = element as RxBitmap;
			}
			else if (name == "footer")
			{
				m_footer = element;
			}
			else if (name == "titleField")
			{
				m_titleField = element as RxTextLabel;
				if (m_isSelling)
				{
					if (m_containsJewels)
					{
						m_titleField.text = RxLocalizationManager.GetStringByName("sell_dialog_with_jewels_title");
					}
					else
					{
						m_titleField.text = RxLocalizationManager.GetStringByName("sell_dialog_title");
					}
				}
				else if (m_containsJewels)
				{
					m_titleField.text = RxLocalizationManager.GetStringByName("trash_dialog_with_jewels_title");
				}
				else
				{
					m_titleField.text = RxLocalizationManager.GetStringByName("trash_dialog_title");
				}
			}
			else if (name == "messageField")
			{
				m_messageField = element as RxTextLabel;
			}
			else if (name == "closeButton")
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback(new Action(OnCloseButtonClicked));
			}
			else if (name == "itemSlot")
			{
				m_itemSlot = element as RxEquipmentSlot;
				m_itemSlot.SetTooltip(null, "right", null, null, null, null, -1, 0, 0u);
				m_itemSlot.SetAutoLayout(true);
				m_itemSlot.ConfigureFlags(16908u);
			}
			else if (name == "contentGroup")
			{
				m_contentGroup = element as RxUIElementContainer;
				m_contentGroup.GetLayout().SetVerticalGap(CONTENT_GROUP_BOTTOM_PADDING);
			}
			else if (name == "stepperGroup")
			{
				m_stepperGroup = element;
			}
			else if (name == "incrementButton")
			{
				m_incrementButton = element as RxButton;
				// Both stepper buttons share one handler. The bound argument, +1 or -1, is the
				// step added to the current quantity.
				m_incrementButton.SetCallback(new Action<int>(OnIncrementButtonClicked), _root.Array_fn.Array(new int[] { 1 }));
			}
			else if (name == "decrementButton")
			{
				m_decrementButton = element as RxButton;
				m_decrementButton.SetCallback(new Action<int>(OnIncrementButtonClicked), _root.Array_fn.Array(new int[] { -1 }));
				m_decrementButton.FlipIconImage(true);
			}
			else if (name == "quantityInput")
			{
				m_quantityInput = element as RxTextInput;
				// Only digits can be typed. The field ignores the mouse until SetItemRecord finds
				// a positive maximum.
				m_quantityInput.RestrictToCharacters("0-9");
				m_quantityInput.selectOnFocus = true;
				m_quantityInput.addEventListener("change", new Action<Event>(OnTextInputChanged), false, 0, true);
				m_quantityInput.mouseEnabled = false;
				m_quantityInput.mouseChildren = false;
			}
			else if (name == "buttonContainer")
			{
				m_buttonContainer = element as RxUIElementContainer;
				m_buttonContainer.GetLayout().SetHorizontalGap(BUTTON_GROUP_GAP);
			}
			else if (name == "sellButton")
			{
				m_sellButton = element as RxButton;
				m_sellButton.SetLocaleId(m_isSelling ? "button_label_sell" : "button_label_trash", null);
				m_sellButton.SetCallback(new Action(OnSellButtonClicked));
			}
			else if (name == "sellAllButton")
			{
				m_sellAllButton = element as RxButton;
				m_sellAllButton.SetLocaleId(m_isSelling ? "button_label_sell_all" : "button_label_trash_all", null);
				m_sellAllButton.SetCallback(new Action(OnSellAllButtonClicked));
			}
			else if (name == "cancelButton")
			{
				m_cancelButton = element as RxButton;
				m_cancelButton.SetLocaleId("LABEL_CANCEL");
				m_cancelButton.SetCallback(new Action(OnCloseButtonClicked));
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				SetItemRecord(m_itemRecord);
			}
		}
		
		public virtual bool IsSellingItem()
		{
			return m_isSelling;
		}
		
		public virtual void SetItemRecord(RxItemRecord record)
		{
			m_itemRecord = record;
			if (m_childrenCreated)
			{
				// A token record held in more than one starts at quantity 0, which leaves the sell
				// button disabled until a count is chosen. Every other record, or no record,
				// starts at 1.
				this.m_quantity = (m_itemRecord != null && m_itemRecord.IsToken() && m_itemRecord.GetQuantity() > 1) ? 0 : 1;
				if (m_itemSlot != null)
				{
					m_itemSlot.SetData(m_itemRecord);
				}
				if (m_itemRecord != null)
				{
					var _itemQuantity = (int)m_itemRecord.GetQuantity();
					m_maxValue = _itemQuantity;
					if (m_quantityInput != null && m_maxValue > 0)
					{
						m_quantityInput.mouseEnabled = true;
						m_quantityInput.mouseChildren = true;
						// Counts digits for maxChars by multiplying a check value by ten while the
						// maximum exceeds it. For 5 the loop never runs, giving 1. For 250 the
						// check goes 10, 100, 1000, giving 3.
						var _maxDigits = 1;
						var _checkValue = 10;
						while (m_maxValue > _checkValue)
						{
							_maxDigits++;
							_checkValue *= 10;
						}
						m_quantityInput.maxChars = _maxDigits;
					}
					if (m_messageField != null)
					{
						var _itemName = RxInventoryUtils.GetItemDisplayName(m_itemRecord.GetBaseDefinition(), _itemQuantity);
						// The jewel wording takes priority over the multi-item wording. The name
						// is requested for the full held quantity.
						if (m_containsJewels)
						{
							m_messageField.SetLocaleId(m_isSelling ? "sell_dialog_with_jewels_message" : "trash_dialog_with_jewels_message", _root.Array_fn.Array(new string[] { _itemName }));
						}
						else if (_itemQuantity > 1)
						{
							m_messageField.SetLocaleId(m_isSelling ? "sell_dialog_message_multi" : "trash_dialog_message_multi", _root.Array_fn.Array(new string[] { _itemName }));
						}
						else
						{
							m_messageField.SetLocaleId(m_isSelling ? "sell_dialog_message" : "trash_dialog_message", _root.Array_fn.Array(new string[] { _itemName }));
						}
					}
				}
				// This call is made even when the record is null, but OnTextChanged then does
				// nothing.
				OnTextChanged();
			}
		}
		
		public virtual RxItemRecord GetItemRecord()
		{
			return m_itemRecord;
		}
		
		public virtual void SetQuantity(int value)
		{
			// Clamps the value into 1..m_maxValue. With a maximum of 12, 20 becomes 12, and 0 or
			// any negative becomes 1. If the maximum is 0 or less, the result is still 1.
			m_quantity = (int) Math.Min(value, m_maxValue);
			if (m_quantity <= 0)
			{
				m_quantity = 1;
			}
			OnTextChanged();
		}
		
		public virtual int GetQuantity()
		{
			return m_quantity;
		}
		
		private void OnIncrementButtonClicked(int incr)
		{
			SetQuantity(m_quantity + incr);
		}
		
		protected virtual void OnTextInputChanged(Event @event)
		{
			if (m_quantityInput.text != string.Empty)
			{
				// Typed text is clamped through SetQuantity, which writes the clamped value back
				// into the field. With a maximum of 12, typing 50 shows 12.
				SetQuantity(PSConverter.ToInt(m_quantityInput.text));
			}
			else
			{
				// An emptied field is left as it is so the user can keep typing. The increment,
				// decrement and sell buttons are disabled while it stays empty.
				OnTextChanged(true);
				m_quantity = 0;
			}
		}
		
		/// <summary>
		/// Nothing happens until a record is set. The stepper shows only for stacks above 1, and
		/// sell-all only for non-token stacks above 1, whatever the chosen quantity.
		/// </summary>
		protected virtual void OnTextChanged(bool invalidText = false)
		{
			if (m_itemRecord != null)
			{
				if (!invalidText && m_quantityInput != null)
				{
					m_quantityInput.text = "" + m_quantity;
				}
				if (m_incrementButton != null)
				{
					m_incrementButton.enabled = (!invalidText && m_quantity < m_maxValue);
				}
				if (m_decrementButton != null)
				{
					m_decrementButton.enabled = (!invalidText && m_quantity > 1);
				}
				if (m_stepperGroup != null)
				{
					m_stepperGroup.visible = (m_itemRecord.GetQuantity() > 1);
				}
				if (m_sellAllButton != null)
				{
					m_sellAllButton.visible = (!m_itemRecord.IsToken() && m_itemRecord.GetQuantity() > 1);
				}
				if (m_sellButton != null)
				{
					m_sellButton.enabled = (!invalidText && m_quantity > 0);
				}
			}
		}
		
		public override bool HandleKey(uint keyCode)
		{
			// Enter confirms with the current quantity, and the close-all shortcut cancels.
			if (keyCode == RxKeyboardShortcuts.SHORTCUT_DIALOG_ENTER)
			{
				OnSellButtonClicked();
				return true;
			}
			if (keyCode == RxKeyboardShortcuts.SHORTCUT_CLOSE_ALL_WINDOWS)
			{
				OnCloseButtonClicked();
				return true;
			}
			return false;
		}
		
		private void OnSellButtonClicked()
		{
			// Selling only hides the dialog, and the chosen count stays in m_quantity.
			Hide();
		}
		
		private void OnSellAllButtonClicked()
		{
			if (m_itemRecord != null)
			{
				// Sell-all replaces the chosen count with the full held quantity before hiding.
				m_quantity = (int) m_itemRecord.GetQuantity();
			}
			Hide();
		}
		
		private void OnCloseButtonClicked()
		{
			// Zero is left as the result of a cancel or close.
			m_quantity = 0;
			Hide();
		}
		
		protected override void LayoutChildren()
		{
			// Height is built from top to bottom. Example: an item slot bottom of 80 gives 85, and
			// a content bottom of 120 raises it to 120. With a background y of 10 and padding of
			// 15, the background height becomes 125 and its bottom 135. The footer is then placed
			// at 135, and the measured height ends at the footer's bottom.
			if (m_contentGroup != null)
			{
				if (m_itemSlot != null)
				{
					m_measuredHeight = m_itemSlot.bottom + 5;
				}
				if (m_measuredHeight < m_contentGroup.bottom)
				{
					m_measuredHeight = m_contentGroup.bottom;
				}
				if (m_background != null)
				{
					m_background.height = m_measuredHeight + CONTENT_GROUP_BOTTOM_PADDING - m_background.y;
					m_measuredHeight = m_background.bottom;
				}
				if (m_footer != null)
				{
					m_footer.y = m_measuredHeight;
					m_measuredHeight = m_footer.bottom;
				}
			}
		}
		
	}
	
}
