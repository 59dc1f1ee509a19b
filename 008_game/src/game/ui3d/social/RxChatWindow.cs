using System;
using System.Collections.Generic;
using _root;
using engine.core;
using engine.social;
using game.ui.data;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.social
{
	/// <summary>
	/// The chat window: one tab per conversation (the global, town, guild and party rooms that exist,
	/// and any private conversation opened), the selected conversation's messages, and a text
	/// input that sends to it. The window keeps the messages it is given while it exists. Its
	/// state is 0 when collapsed to the tabs and input, 1 when open, and 2 when open for typing.
	/// </summary>
	public class RxChatWindow : RxPanel
	{
		public const uint STATE_COLLAPSED = 0;
		public const uint STATE_OPEN = 1;
		public const uint STATE_TYPING = 2;

		/// <summary>
		/// Room ids that get a tab whenever their conversation exists.
		/// </summary>
		private static readonly string[] ROOM_TABS = new string[] { "global", RxChatManager.TOWN_ROOM, RxChatManager.GUILD_ROOM, RxChatManager.ROOM_ID_PARTY };

		protected RxDataGrid m_tabBar;
		protected RxDataGrid m_messageList;
		protected RxScrollBarBase m_scrollBar;
		protected RxTextInput m_textInput;
		protected RxButton m_sendButton;
		protected RxButton m_expandButton;

		private RxArrayCollection m_tabs = new RxArrayCollection();
		private Dictionary<string, RxArrayCollection> m_messages = new Dictionary<string, RxArrayCollection>();
		private string m_selectedTabGukey;
		private uint m_state = STATE_OPEN;
		private bool m_saveStateOnNextRemove;

		public RxChatWindow(string xflFileName = null, string symbolName = null) : base(xflFileName, symbolName, false, 0u)
		{
			mouseChildren = true;
			// The dialog manager places the chat window itself.
			SetAutoPosition(false);
		}

		/// <summary>
		/// True while the window is hiding.
		/// </summary>
		public virtual bool closing
		{
			get { return m_isHiding; }
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			switch (name)
			{
				case "tabBar":
					m_tabBar = element as RxDataGrid;
					m_tabBar.SetSelectionMode(RxAptClientSelection.SELECTION_MODE_SINGLE);
					m_tabBar.addEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(OnTabSelected), false, 0, true);
					break;
				case "messageList":
					m_messageList = element as RxDataGrid;
					m_messageList.SetClippingEnabled(true);
					break;
				case "scrollBar":
					m_scrollBar = element as RxScrollBarBase;
					break;
				case "textInput":
					m_textInput = element as RxTextInput;
					m_textInput.SetEnterCallback(new Action(SendInputText));
					break;
				case "sendButton":
					m_sendButton = element as RxButton;
					m_sendButton.SetCallback(new Action(SendInputText));
					break;
				case "expandButton":
					m_expandButton = element as RxButton;
					m_expandButton.SetCallback(new Action(OnExpandButtonClicked));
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
				if (m_messageList != null && m_scrollBar != null)
				{
					m_messageList.SetScrollBarComponent(m_scrollBar);
				}
				UpdateTabs();
				UpdateState();
			}
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			RxChatManager.instance.addEventListener(RxChatManagerEvent.JOIN_ROOM, new Action<RxChatManagerEvent>(OnRoomJoined));
			UpdateTabs();
		}

		/// <summary>
		/// A room joined while the window is shown gets its tab.
		/// </summary>
		private void OnRoomJoined(RxChatManagerEvent @event)
		{
			UpdateTabs();
		}

		protected override void OnRemovedFromStage()
		{
			RxChatManager.instance.removeEventListener(RxChatManagerEvent.JOIN_ROOM, new Action<RxChatManagerEvent>(OnRoomJoined));
			if (m_saveStateOnNextRemove)
			{
				m_saveStateOnNextRemove = false;
				Rx3DDialogManager.instance.SaveChatWindowState(m_selectedTabGukey, (int)m_state, (int)m_state);
			}
			if (m_scrollBar != null)
			{
				m_scrollBar.EndScroll();
			}
			base.OnRemovedFromStage();
		}

		/// <summary>
		/// The next removal from the stage stores the selected conversation and the state in the
		/// dialog manager, for the window shown next.
		/// </summary>
		public virtual void SetShouldSaveStateOnNextRemove()
		{
			m_saveStateOnNextRemove = true;
		}

		public virtual void SetState(uint state, bool animate)
		{
			m_state = state;
			UpdateState();
		}

		/// <summary>
		/// Opens the conversation's tab, adding it when the window has none for it.
		/// </summary>
		public virtual void SelectTab(string gukey)
		{
			AddTab(gukey);
			m_selectedTabGukey = gukey;
			UpdateSelectedTab();
		}

		public virtual bool IsTabSelected(string gukey)
		{
			return gukey != null && gukey == m_selectedTabGukey;
		}

		public virtual string GetSelectedTabGukey()
		{
			return m_selectedTabGukey;
		}

		public virtual bool InputBlank()
		{
			return m_textInput == null || string.IsNullOrEmpty(m_textInput.text);
		}

		public virtual void SetFocus()
		{
			if (m_textInput != null)
			{
				m_textInput.Focus();
			}
		}

		/// <summary>
		/// Keeps the message under its conversation. True when that conversation is the one shown
		/// in the open window.
		/// </summary>
		public virtual bool OnChatMessageReceived(RxChatMessage message, bool showNotification)
		{
			string gukey = message.GetTargetGukey();
			AddTab(gukey);
			GetMessages(gukey).AddItem(message);
			if (m_selectedTabGukey == null)
			{
				m_selectedTabGukey = gukey;
				UpdateSelectedTab();
			}
			bool shown = IsTabSelected(gukey) && stage != null && m_state != STATE_COLLAPSED;
			RxLog.Info("RxChatWindow: message in " + gukey + (shown ? ", shown" : ", kept"), new { from = message.from, message = message.message });
			if (shown && m_messageList != null)
			{
				// The newest message is at the end of the list.
				m_messageList.ScrollTo(m_messageList.GetLayout() == null ? 0 : m_messageList.GetLayout().maxScrollPosition, 0.25);
			}
			return shown;
		}

		private RxArrayCollection GetMessages(string gukey)
		{
			RxArrayCollection messages;
			if (!m_messages.TryGetValue(gukey, out messages))
			{
				messages = new RxArrayCollection();
				m_messages[gukey] = messages;
			}
			return messages;
		}

		private int GetTabIndex(string gukey)
		{
			for (int i = 0; i < m_tabs.GetLength(); i++)
			{
				RxChatTabData tab = m_tabs.GetItemAt(i) as RxChatTabData;
				if (tab != null && tab.conversationGukey == gukey)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Room tabs cannot be closed; private conversation tabs can.
		/// </summary>
		private void AddTab(string gukey)
		{
			if (gukey == null || GetTabIndex(gukey) != -1)
			{
				return;
			}
			bool isRoom = RxChatManager.instance.GetIdFromRoomGukey(gukey) != null;
			RxChatTabData tab = new RxChatTabData(gukey, !isRoom);
			if (!isRoom)
			{
				tab.closeCallback = new Action(() => CloseTab(gukey));
			}
			m_tabs.AddItem(tab);
		}

		private void CloseTab(string gukey)
		{
			int index = GetTabIndex(gukey);
			if (index != -1)
			{
				m_tabs.RemoveItemAt(index);
			}
			m_messages.Remove(gukey);
			if (m_selectedTabGukey == gukey)
			{
				RxChatTabData first = m_tabs.GetLength() > 0 ? m_tabs.GetItemAt(0) as RxChatTabData : null;
				m_selectedTabGukey = first == null ? null : first.conversationGukey;
				UpdateSelectedTab();
			}
		}

		private void UpdateTabs()
		{
			foreach (string roomId in ROOM_TABS)
			{
				AddTab(RxChatManager.instance.GetGukeyFromRoomId(roomId));
			}
			if (m_selectedTabGukey == null && m_tabs.GetLength() > 0)
			{
				m_selectedTabGukey = (m_tabs.GetItemAt(0) as RxChatTabData).conversationGukey;
			}
			if (m_tabBar != null && m_tabBar.GetDataProvider() != m_tabs)
			{
				m_tabBar.SetDataProvider(m_tabs);
			}
			UpdateSelectedTab();
		}

		private void UpdateSelectedTab()
		{
			if (!m_childrenCreated)
			{
				return;
			}
			int index = GetTabIndex(m_selectedTabGukey);
			if (m_tabBar != null && m_tabBar.GetSelectedIndex() != index)
			{
				m_tabBar.SetSelectedIndex(index, false);
			}
			if (m_messageList != null)
			{
				m_messageList.SetDataProvider(m_selectedTabGukey == null ? new RxArrayCollection() : GetMessages(m_selectedTabGukey));
			}
		}

		private void OnTabSelected(RxUISelectionEvent @event)
		{
			RxChatTabData tab = @event.newIndex < 0 ? null : m_tabs.GetItemAt(@event.newIndex) as RxChatTabData;
			if (tab != null && tab.conversationGukey != m_selectedTabGukey)
			{
				m_selectedTabGukey = tab.conversationGukey;
				UpdateSelectedTab();
			}
		}

		private void UpdateState()
		{
			if (!m_childrenCreated)
			{
				return;
			}
			bool open = m_state != STATE_COLLAPSED;
			if (m_messageList != null)
			{
				m_messageList.visible = open;
			}
			if (m_scrollBar != null)
			{
				m_scrollBar.visible = open;
			}
			if (m_expandButton != null)
			{
				m_expandButton.SetToggled(open);
			}
			InvalidateBounds();
		}

		private void OnExpandButtonClicked()
		{
			SetState(m_state == STATE_COLLAPSED ? STATE_OPEN : STATE_COLLAPSED, true);
		}

		/// <summary>
		/// Sends the typed text to the selected conversation and empties the input.
		/// </summary>
		private void SendInputText()
		{
			if (m_textInput == null || InputBlank() || m_selectedTabGukey == null)
			{
				return;
			}
			RxChatManager.instance.SendMessageToConversation(m_selectedTabGukey, m_textInput.text);
			m_textInput.text = string.Empty;
		}
	}
}
