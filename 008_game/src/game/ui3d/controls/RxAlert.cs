using System;
using PlayScript;
using _root;
using engine.core;
using game.ui.core;
using game.ui3d.core;
using Array = _root.Array;

namespace game.ui3d.controls
{
	/// <summary>
	/// The common message box: a title, a message and up to four buttons that report a result to
	/// one click callback - accept (0), decline (1), an alternate button (2) and the close button
	/// (3). Titles, messages and button labels are locale ids. Setters may be called before the
	/// skin is loaded; what they set is kept and applied once the children exist. The alert hides
	/// itself on a click only when SetAutoCloseOnButtonClick(true) was called; otherwise the
	/// callback decides, which lets it turn the same alert into a busy or follow-up message.
	/// </summary>
	public class RxAlert : RxPanel
	{
		/// <summary>
		/// No default button: Enter then presses accept when it is shown.
		/// </summary>
		public const int DEFAULT = -1;

		public const int UI_ACCEPT_BUTTON = 0;
		public const int UI_CANCEL_BUTTON = 1;
		private const int UI_ALTERNATE_BUTTON = 2;
		private const int UI_CLOSE_BUTTON = 3;
		private const int NUM_BUTTONS = 4;

		/// <summary>
		/// Space left under the message before the background ends and the footer starts.
		/// </summary>
		private const double CONTENT_BOTTOM_PADDING = 15;

		/// <summary>
		/// Horizontal space between the visible footer buttons.
		/// </summary>
		private const double BUTTON_GAP = 10;

		private const string DEFAULT_XFL_FILE_NAME = "purchase_dialogs";
		private const string DEFAULT_XFL_SYMBOL_NAME = "mc/alertDialog";

		/// <summary>
		/// Click results of the accept and decline buttons, and the default button that an
		/// accept/decline alert starts with (decline).
		/// </summary>
		public class ButtonDefs : _root.Object
		{
			public const int ACCEPT = UI_ACCEPT_BUTTON;
			public const int DECLINE = UI_CANCEL_BUTTON;
			public const int ACCEPT_DECLINE = UI_CANCEL_BUTTON;

			public ButtonDefs()
			{
			}
		}

		/// <summary>
		/// Click results of a confirm/cancel alert; CONFIRM_CANCEL makes cancel the default
		/// button.
		/// </summary>
		public enum BUTTONS
		{
			CONFIRM = UI_ACCEPT_BUTTON,
			CONFIRM_CANCEL = UI_CANCEL_BUTTON
		}

		protected RxBitmap m_background;
		protected RxUI3DElement m_footer;
		protected RxTextLabel m_titleField;
		protected RxTextLabel m_messageField;
		protected RxButton m_acceptButton;
		protected RxButton m_declineButton;
		protected RxButton m_alternateButton;
		protected RxBusyIndicator m_busyIndicator;

		private Delegate m_buttonClickCallback;
		private bool m_autoCloseOnButtonClick;
		private bool m_autoHandleEnterKey;
		private int m_defaultButton;
		private bool m_busy;

		/// <summary>
		/// Accept, decline, alternate and close; the alternate button starts hidden.
		/// </summary>
		private bool[] m_buttonVisible = new bool[] { true, true, false, true };

		private string m_titleId;
		private Array m_titleParams;
		private string m_titleText;
		private string m_messageId;
		private Array m_messageParams;
		private string m_messageText;
		private string m_acceptLabelId;
		private Array m_acceptLabelParams;
		private string m_declineLabelId;
		private Array m_declineLabelParams;
		private string m_busyLabelId;
		private Array m_busyLabelParams;

		/// <param name="defaultButton">The button Enter presses, or DEFAULT.</param>
		/// <param name="xflFileName">Null for the common alert file.</param>
		/// <param name="symbolName">Null for the common alert symbol.</param>
		public RxAlert(int defaultButton = DEFAULT, string xflFileName = null, string symbolName = null)
			: base(xflFileName != null ? xflFileName : DEFAULT_XFL_FILE_NAME, symbolName != null ? symbolName : DEFAULT_XFL_SYMBOL_NAME, false, 0u)
		{
			m_defaultButton = defaultButton;
			transformCenter = "center";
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
			}
			else if (name == "messageField")
			{
				m_messageField = element as RxTextLabel;
				// The skin width becomes the wrap width, so long messages grow downwards.
				m_messageField.maxWidth = m_messageField.width;
				m_messageField.multiline = true;
			}
			else if (name == "acceptButton")
			{
				m_acceptButton = element as RxButton;
				m_acceptButton.SetCallback(new Action(() => OnButtonClicked(UI_ACCEPT_BUTTON)));
			}
			else if (name == "declineButton")
			{
				m_declineButton = element as RxButton;
				m_declineButton.SetCallback(new Action(() => OnButtonClicked(UI_CANCEL_BUTTON)));
			}
			else if (name == "alternateButton")
			{
				m_alternateButton = element as RxButton;
				m_alternateButton.SetCallback(new Action(() => OnButtonClicked(UI_ALTERNATE_BUTTON)));
			}
			else if (name == "closeButton")
			{
				// The close button reports result 3 like the other buttons instead of hiding the
				// alert directly.
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback(new Action(() => OnButtonClicked(UI_CLOSE_BUTTON)));
			}
			else if (name == "busyIndicator")
			{
				m_busyIndicator = element as RxBusyIndicator;
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				UpdateTexts();
				UpdateButtons();
			}
		}

		public virtual void SetTitleId(string localeId, Array @params = null)
		{
			m_titleId = localeId;
			m_titleParams = @params;
			m_titleText = null;
			UpdateTexts();
		}

		/// <param name="force">Passed to the label's SetLocaleId; sets the text again even when the
		/// id and parameters are unchanged.</param>
		/// <param name="fieldName">The text field to fill instead of the message field, for alerts
		/// whose skin has several messages.</param>
		public virtual void SetMessageId(string localeId, Array @params = null, bool force = false, string fieldName = null)
		{
			if (fieldName != null)
			{
				// The named field is filled at once, or as soon as the children exist.
				if (m_childrenCreated)
				{
					RxTextLabel field = getChildByName(fieldName) as RxTextLabel;
					if (field != null)
					{
						field.SetLocaleId(localeId, @params, force);
						InvalidateBounds();
					}
					else
					{
						RxLog.Warning("RxAlert.SetMessageId: no text field", Object_fn.Object(new string[] { "fieldName", "symbol" }, new object[] { fieldName, xflSymbolName }));
					}
				}
				else
				{
					AddInternalInitCallback(new Action<string, Array, bool, string>(SetMessageId), Array_fn.Array(localeId, @params, force, fieldName));
				}
				return;
			}
			m_messageId = localeId;
			m_messageParams = @params;
			m_messageText = null;
			if (m_childrenCreated && m_messageField != null)
			{
				m_messageField.SetLocaleId(m_messageId, m_messageParams, force);
				InvalidateBounds();
			}
		}

		/// <summary>
		/// Shows raw text rather than a locale id, for debug tools.
		/// </summary>
		public virtual void DEBUG_SetTitleText(string text)
		{
			m_titleId = null;
			m_titleParams = null;
			m_titleText = text;
			UpdateTexts();
		}

		public virtual void DEBUG_SetMessageText(string text)
		{
			m_messageId = null;
			m_messageParams = null;
			m_messageText = text;
			UpdateTexts();
		}

		public virtual void SetAcceptButtonLabel(string localeId, Array @params = null)
		{
			m_acceptLabelId = localeId;
			m_acceptLabelParams = @params;
			UpdateButtons();
		}

		public virtual void SetDeclineButtonLabel(string localeId, Array @params = null)
		{
			m_declineLabelId = localeId;
			m_declineLabelParams = @params;
			UpdateButtons();
		}

		/// <summary>
		/// Chooses which buttons show; called without arguments it hides them all, as for a
		/// waiting message. A defaultButton of -1 keeps the default button already set.
		/// </summary>
		public virtual void ConfigureButtonVisiblity(bool showAccept = false, bool showDecline = false, bool showAlternate = false, bool showClose = false, int defaultButton = -1)
		{
			m_buttonVisible[UI_ACCEPT_BUTTON] = showAccept;
			m_buttonVisible[UI_CANCEL_BUTTON] = showDecline;
			m_buttonVisible[UI_ALTERNATE_BUTTON] = showAlternate;
			m_buttonVisible[UI_CLOSE_BUTTON] = showClose;
			if (defaultButton != -1)
			{
				m_defaultButton = defaultButton;
			}
			UpdateButtons();
		}

		public virtual void SetCloseButtonVisible(bool value)
		{
			m_buttonVisible[UI_CLOSE_BUTTON] = value;
			UpdateButtons();
		}

		public virtual void SetDefaultButton(int buttonIndex)
		{
			m_defaultButton = buttonIndex;
		}

		/// <summary>
		/// With this on, Enter presses the default button.
		/// </summary>
		public virtual void SetAutoHandleEnterKey(bool value = true)
		{
			m_autoHandleEnterKey = value;
		}

		public virtual void SetAutoCloseOnButtonClick(bool value)
		{
			m_autoCloseOnButtonClick = value;
		}

		/// <summary>
		/// Off leaves the skin's own layout alone, for alerts laid out by hand.
		/// </summary>
		public virtual void SetAutoLayout(bool value)
		{
			SetAutoLayoutChildren(value);
		}

		/// <summary>
		/// The callback takes the alert and the button result, (alert, result), or fewer
		/// arguments; a null callback removes it.
		/// </summary>
		public virtual void SetButtonClickCallback(Delegate callback)
		{
			m_buttonClickCallback = callback;
		}

		public virtual void SetButtonClickCallback(Action<RxAlert, int> callback)
		{
			m_buttonClickCallback = callback;
		}

		/// <summary>
		/// While busy the buttons are hidden and the busy indicator spins, with an optional label;
		/// turning it off shows the configured buttons again.
		/// </summary>
		public virtual void ToggleBusyIndicator(bool value = true, string labelId = null, Array labelParams = null)
		{
			m_busy = value;
			m_busyLabelId = labelId;
			m_busyLabelParams = labelParams;
			UpdateButtons();
		}

		protected virtual void OnButtonClicked(uint result)
		{
			if (m_buttonClickCallback != null)
			{
				Function.apply(m_buttonClickCallback, null, Array_fn.Array(this, (int)result));
			}
			if (m_autoCloseOnButtonClick)
			{
				Hide();
			}
		}

		public override bool HandleKey(uint keyCode)
		{
			if (m_autoHandleEnterKey && keyCode == RxKeyboardShortcuts.SHORTCUT_DIALOG_ENTER)
			{
				int button = m_defaultButton >= 0 && m_defaultButton < NUM_BUTTONS ? m_defaultButton : UI_ACCEPT_BUTTON;
				if (m_childrenCreated && !m_busy && m_buttonVisible[button])
				{
					OnButtonClicked((uint)button);
					return true;
				}
			}
			return base.HandleKey(keyCode);
		}

		private void UpdateTexts()
		{
			if (!m_childrenCreated)
			{
				return;
			}
			if (m_titleField != null)
			{
				if (m_titleText != null)
				{
					m_titleField.text = m_titleText;
				}
				else
				{
					m_titleField.SetLocaleId(m_titleId, m_titleParams);
				}
			}
			if (m_messageField != null)
			{
				if (m_messageText != null)
				{
					m_messageField.text = m_messageText;
				}
				else
				{
					m_messageField.SetLocaleId(m_messageId, m_messageParams);
				}
			}
			InvalidateBounds();
		}

		private void UpdateButtons()
		{
			if (!m_childrenCreated)
			{
				return;
			}
			UpdateButton(m_acceptButton, UI_ACCEPT_BUTTON, m_acceptLabelId, m_acceptLabelParams);
			UpdateButton(m_declineButton, UI_CANCEL_BUTTON, m_declineLabelId, m_declineLabelParams);
			UpdateButton(m_alternateButton, UI_ALTERNATE_BUTTON, null, null);
			if (m_closeButton != null)
			{
				m_closeButton.visible = m_buttonVisible[UI_CLOSE_BUTTON];
			}
			if (m_busyIndicator != null)
			{
				m_busyIndicator.SetLabelId(m_busy ? m_busyLabelId : null, m_busy ? m_busyLabelParams : null);
				m_busyIndicator.Toggle(m_busy);
			}
			InvalidateBounds();
		}

		/// <summary>
		/// A button without its own label keeps the skin's label.
		/// </summary>
		private void UpdateButton(RxButton button, int index, string labelId, Array labelParams)
		{
			if (button != null)
			{
				button.visible = m_buttonVisible[index] && !m_busy;
				if (labelId != null)
				{
					button.SetLocaleId(labelId, labelParams);
				}
			}
		}

		/// <summary>
		/// Stacks the content: the background reaches under the message, the footer follows the
		/// background, and the visible footer buttons are centred in a row across the alert.
		/// </summary>
		protected override void LayoutChildren()
		{
			if (m_messageField == null)
			{
				return;
			}
			m_measuredHeight = m_messageField.bottom + CONTENT_BOTTOM_PADDING;
			if (m_background != null)
			{
				m_background.height = m_measuredHeight - m_background.y;
				m_measuredHeight = m_background.bottom;
			}
			if (m_footer != null)
			{
				m_footer.y = m_measuredHeight;
				m_measuredHeight = m_footer.bottom;
			}
			LayoutButtons();
		}

		private void LayoutButtons()
		{
			double areaWidth = m_background != null ? m_background.width : width;
			double rowWidth = 0;
			int numVisible = 0;
			foreach (RxButton button in new RxButton[] { m_acceptButton, m_alternateButton, m_declineButton })
			{
				if (button != null && button.visible)
				{
					rowWidth += button.width;
					numVisible++;
				}
			}
			if (numVisible == 0)
			{
				return;
			}
			rowWidth += BUTTON_GAP * (numVisible - 1);
			// A button's x is in its parent's space; the footer's buttons sit in the footer, which
			// starts at the alert's left edge like the background.
			double x = (areaWidth - rowWidth) * 0.5;
			foreach (RxButton button in new RxButton[] { m_acceptButton, m_alternateButton, m_declineButton })
			{
				if (button != null && button.visible)
				{
					button.x = x;
					x += button.width + BUTTON_GAP;
				}
			}
		}
	}
}
