/*
 * Shows a server status notice near the top-right of the stage. SetData supplies an object whose
 * messageId (a locale id) or message (HTML text) fills the text field, and whose type decides the
 * close button, which appears only for TYPE_MESSAGE. LayoutChildren sizes the panel to its text,
 * caps it to the stage height below the dialog and stretches the background to match. A click on
 * the dialog, its scroller or the close button runs the close callback and hides it. Being added
 * to or removed from the stage is reported to the game event dispatcher.
 */
using System;

using PlayScript;


using flash.display;
using flash.events;
using flash.text;

using game.core;
using game.localization;
using game.ui.core;
using game.ui.events;

using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;
using game.ui3d.skills;

using engine.core;
using engine.math;


namespace game.ui3d.hud
{
	public class RxServerStatusMessageDialog : RxPanel
	{
		private const int CLOSE_BUTTON_GAP = 5;
		private const int DIALOG_Y_POSITION = 40;
		private const int DIALOG_Y_POSITION_MOBILE = 50;
		
		public const string TYPE_MESSAGE = "message";
		public const string TYPE_ALERT = "alert";
		
		private Delegate m_closeCallback;
		
		private double m_leftPadding;
		private double m_topPadding;
		
		private RxBitmap m_background;
		
		private RxTextLabel m_messageField;
		private RxUIScroller m_textScroller;
		private RxScrollBarBase m_scrollBar;
		
		public RxServerStatusMessageDialog() : base("globals", "notifications/serverMessage", false, 0)
		{
			this.transformCenter = "center";
		}
		
		/// <summary>
		/// Text on layer 1 is rendered at size 1024; other layers use the base size.
		/// </summary>
		override protected int GetTextRendererSizeForLayer(int layerIndex) {
			if (layerIndex == 1) {
				return 1024;
			}
			return base.GetTextRendererSizeForLayer(layerIndex);
		}
		
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "background") {
				m_background = element as RxBitmap;
				m_background.mouseChildren = false;
				m_background.mouseEnabled = false;
			} else if (name == "messageField") {
				m_messageField = element as RxTextLabel;
				// Caps the field at the width the skin gives it. Its resize events trigger a
				// relayout through OnTextContainerResized.
				m_messageField.maxWidth = m_messageField.width;
				m_messageField.mouseEnabled = true;
				m_messageField.addEventListener("resize", new Action<Event>(OnTextContainerResized), false, 0, true);
			} else if (name == "closeButton") {
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback(new Action<Event>(OnCloseButtonClicked), null);
				// Stays hidden until UpdateUIElements sees a TYPE_MESSAGE type.
				m_closeButton.visible = false;
			} else if (name == "textScroller") {
				m_textScroller = element as RxUIScroller;
				m_textScroller.addEventListener("scrollerClick", new Action<Event>(OnScrollerClicked), false, 0, true);
			} else if (name == "scrollBar") {
				m_scrollBar = element as RxScrollBarBase;
				m_scrollBar.visible = false;
			}
		}
		
		override protected void OnChildrenCreated(bool success)
		{
			// Padding comes from the scroller's position when there is one, otherwise from the
			// text field's. LayoutChildren uses the left padding on both sides and the top padding
			// twice.
			if (success) {
				if (m_messageField != null && m_textScroller == null) {
					m_leftPadding = m_messageField.x;
					m_topPadding = m_messageField.y;
				}
				if (m_textScroller != null) {
					m_textScroller.SetScrollBar(m_scrollBar);
					m_leftPadding = m_textScroller.x;
					m_topPadding = m_textScroller.y;
				}
				UpdateUIElements();
			}
		}
		
		override protected void PositionDialog()
		{
			// Right-aligned with a 5-unit gap from the stage edge; y is 40, or 50 on mobile.
			x = RxUI3DStage.instance.width - width - CLOSE_BUTTON_GAP;
			y = DIALOG_Y_POSITION;
			if (RxTarget.IsMobile()) {
				y = DIALOG_Y_POSITION_MOBILE;
			}
			InvalidateBounds();
		}

		override public void SetData(object data)
		{
			base.SetData(data);
			UpdateUIElements();
		}
		
		public virtual void SetCloseButtonCallback(Delegate callback)
		{
			m_closeCallback = callback;
		}
		
		private void UpdateUIElements()
		{
			// Needs both the skin and data, so data set before the children exist is applied later
			// from OnChildrenCreated.
			if (m_childrenCreated && _data != null) {
				if (m_messageField != null) {
					if (_data.hasOwnProperty("messageId")) {
						m_messageField.useHTMLText = true;
						m_messageField.SetLocaleId(_data.messageId as string, null, false);
					} else {
						m_messageField.htmlText = _data.message as string;
					}
				}
				if (m_closeButton != null) {
					m_closeButton.visible = (_data.type as string) == TYPE_MESSAGE;
				}
			}
		}
		
		private void OnCloseButtonClicked(Event @event=null)
		{
			if (m_closeCallback != null) { m_closeCallback.DynamicInvoke(); }
			Hide();
		}
		
		virtual protected void OnScrollerClicked(Event @event)
		{
			OnCloseButtonClicked();
		}
		
		/// <summary>
		/// Example on desktop with left padding 10, top padding 8, a 300x500 field and stage height
		/// 400: available height is 400-40-5 = 355, so height 16+500 = 516 is capped to 355. Width
		/// is 10+300 = 310; a 20-wide close button sits at 315, making it 335, and the final width
		/// is 345.
		/// </summary>
		override protected void LayoutChildren()
		{
			m_measuredWidth = m_leftPadding;
			m_measuredHeight = m_topPadding * 2;
			
			int dialogYPosition = DIALOG_Y_POSITION;
			if (RxTarget.IsMobile()) {
				dialogYPosition = DIALOG_Y_POSITION_MOBILE;
			}
			
			// position and scale the message text and background to fit the designated space
			if (m_messageField != null) {
				double availableHeight = RxUI3DStage.instance.height - dialogYPosition;
				if (RxTarget.IsMobile()) {
					// on mobile make sure the message fits in between the top and the bottom banners
					RxActionBar actionBar = RxUI3DStage.instance.GetActionBar();
					if (actionBar != null) {
						availableHeight -= actionBar.height;
					}
				} else {
					availableHeight -= 5; // sum of the gaps
				}
				m_measuredWidth += m_messageField.width;
				m_measuredHeight += m_messageField.height;
				if (m_measuredHeight > availableHeight) {
					m_measuredHeight = availableHeight;
				}
				if (m_textScroller != null) {
					m_textScroller.SetViewSize(m_messageField.width, m_measuredHeight - m_topPadding - m_textScroller.y);
				}
			}
			if (m_scrollBar != null && m_scrollBar.visible) {
				// A visible scroll bar sets the content width to its right edge instead.
				m_measuredWidth = m_scrollBar.right;
			}
			if (m_closeButton != null) {
				m_closeButton.x = m_measuredWidth + CLOSE_BUTTON_GAP;
				m_measuredWidth += m_closeButton.width + CLOSE_BUTTON_GAP;
				// The height is never less than the close button's bottom plus the top padding.
				m_measuredHeight = RxMath.MaxNumber(m_measuredHeight, m_closeButton.bottom + m_topPadding);
			}
			
			width = m_measuredWidth + m_leftPadding;
			height = m_measuredHeight;
			if (m_background != null) {
				m_background.width = width;
				m_background.height = height;
			}
		}
		
		override protected void OnAddedToStage()
		{
			base.OnAddedToStage();
			// A click anywhere on the dialog closes it, the same as the close button.
			addEventListener("click", new Action<Event>(OnCloseButtonClicked), false, 0, true);
			RxLog.Info("RxServerStatusMessageDialog: shown");
			RxGameEventDispatcher.instance.ServerMessageShown();
		}
		
		override protected void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			removeEventListener("click", new Action<Event>(OnCloseButtonClicked), false);
			RxLog.Info("RxServerStatusMessageDialog: hidden");
			RxGameEventDispatcher.instance.ServerMessageHidden();
		}
		
		private void OnTextContainerResized(Event @event)
		{
			InvalidateDisplayState();
		}
	}
}
