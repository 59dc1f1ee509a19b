/*
 * Holds inbox items grouped by type, merging server updates with locally added items and reporting
 * each change as an UPDATED event listing what was added and removed. Server inbox messages arrive
 * in OnInboxUpdateMessage, which groups them by type and hands each group to HandleUpdate for a
 * sorted merge diff. Local items live in both m_inbox and m_localInbox, so later server updates
 * keep them, and RemoveMessage only asks the server to delete items without the local flag. The
 * per-type lists are sorted by CompareInboxItem, which the diff in HandleUpdate depends on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayScript;
using PlayScript.DynamicRuntime;
using flash.events;
using engine.core;

using game.messages.social;

namespace engine.social {
	public class RxInboxManager : EventDispatcher {
		/// <summary>
		/// Type key to the Vector of all items of that type, server and local together.
		/// </summary>
		private dynamic m_inbox = _root.Object_fn.Object();
		/// <summary>
		/// Type key to the Vector of local items only, merged back into m_inbox on every server
		/// update for that type.
		/// </summary>
		private dynamic m_localInbox = _root.Object_fn.Object();
		
		static private RxInboxManager s_instance;
		static public RxInboxManager instance {get{return s_instance;}}
		
		/// <summary>
		/// The newest instance becomes the singleton and registers with the transaction server for
		/// inbox updates.
		/// </summary>
		public RxInboxManager() {
			s_instance = this;
			Reset(game.network.RxTransactionServer.instance);
		}
		
		public virtual void Reset(game.network.RxTransactionServer server) {
			server.AddListener(
				RxSocial_InboxUpdateMessage.messageId, 
				new Action<RxSocial_InboxUpdateMessage>(OnInboxUpdateMessage)
			);
		}
		
		/// <summary>
		/// A null type sums the lengths of every per-type list; a type not in the map gives 0.
		/// </summary>
		public virtual int GetNumMessages(string type = null) {
			if (type == null) 
			{
				int numMessages = 0;
				IEnumerator values = Dynamic.GetValueEnumerator((object)m_inbox);
				while (values.MoveNext()) 
				{
					var messages = (_root.Vector<RxSocial_InboxItem>)PSConverter.UntypedToObject(values.Current);
					numMessages += (int)messages.length;
				}
				
				return numMessages;
			}
			else if (Dynamic.hasOwnProperty((object)m_inbox, type)) 
			{
				return (int)((_root.Vector<RxSocial_InboxItem>)m_inbox[type]).length;
			}
			
			return 0;
		}
		
		/// <summary>
		/// Finds an item by type and itemId, the same key pair CompareInboxItem orders by;
		/// AddLocalMessage uses it to reject duplicates.
		/// </summary>
		public virtual RxSocial_InboxItem GetMessage(string type, string id) {
			_root.Vector<RxSocial_InboxItem> messages = m_inbox[type];
			if (messages != null) 
			{
				foreach (var item in messages) 
				{
					if (item.itemId == id) 
					{
						return item;
					}
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// A null type builds a new Vector concatenating every type's list; otherwise the stored
		/// list for that type is returned directly.
		/// </summary>
		public virtual _root.Vector<RxSocial_InboxItem> GetMessagesOfType(string type) {
			if (type == null) 
			{
				var allItems = new _root.Vector<RxSocial_InboxItem>();
				IEnumerator values = Dynamic.GetValueEnumerator((object)m_inbox);
				while (values.MoveNext()) 
				{
					var items = (_root.Vector<RxSocial_InboxItem>)PSConverter.UntypedToObject(values.Current);
					allItems = (_root.Vector<RxSocial_InboxItem>)allItems.concat(items);
				}				
				return allItems;
			}

			return m_inbox[type];
		}
		
		public virtual void MarkMessageAsRead(RxSocial_InboxItem message) {
		}

		/// <summary>
		/// Adds each item without a per-item event, then sorts the type's list once and raises one
		/// event listing only the items that were not duplicates. Each item is still stored under
		/// its own type, not the type argument.
		/// </summary>
		public virtual void AddLocalMessages(string type, _root.Vector<RxSocial_InboxItem> messages) {
			if (messages == null || messages.length == 0) 
			{
				return;
			}
			
			var added = new _root.Vector<RxSocial_InboxItem>();

			foreach (var message in messages) 
			{
				if (AddLocalMessage(message, false)) 
				{
					added.push(message);
				}
			}
			
			_root.Vector<RxSocial_InboxItem> messageList = m_inbox[type];
			if (messageList != null) 
			{
				messageList.sort(new Func<RxSocial_InboxItem, RxSocial_InboxItem, int>(CompareInboxItem));
			}
			
			OnInboxUpdate(type, added, null);
		}
		
		public virtual bool AddLocalMessage(RxSocial_InboxItem message, bool sendUpdate = true) {
			if (GetMessage(message.type, message.itemId) != null) 
			{
				return false;
			}
			
			// FLAG_LOCAL marks a local item; RemoveMessage relies on it to avoid asking the server to
			// delete it.
			message.flags |= RxSocial_InboxItem.FLAG_LOCAL;
				
			// Stored in both maps so HandleUpdate can merge it back in after server updates.
			AddMessageToDictionary(message, m_inbox);
			AddMessageToDictionary(message, m_localInbox);
				
			if (sendUpdate) 
			{
				var items = new _root.Vector<RxSocial_InboxItem>();
				items.push(message);
				SendInboxUpdate(message.type, items);
			}
			
			return true;
		}
		
		private void SendInboxUpdate(string type, _root.Vector<RxSocial_InboxItem> added, _root.Vector<RxSocial_InboxItem> removed = null) {
			_root.Vector<RxSocial_InboxItem> messages = m_inbox[type];
			// AddMessageToDictionary appends at the end, so the list is sorted again before the
			// event.
			messages.sort(new Func<RxSocial_InboxItem, RxSocial_InboxItem, int>(CompareInboxItem));
			
			OnInboxUpdate(type, added, removed);
		}
		
		public virtual void SendMessage(string receiver, RxSocial_InboxItem message) {
			var inboxMessage = new RxSocial_SendInboxMessage();
			inboxMessage.item = message;
			inboxMessage.receiver = receiver;
			
			game.network.RxTransactionServer.instance.SendMessage(inboxMessage);
		}
		
		/// <summary>
		/// Matches by reference through indexOf. A local item is also dropped from m_localInbox so
		/// server updates stop adding it back; any other item triggers a delete request to the
		/// server. An event is raised only when something was removed.
		/// </summary>
		public virtual bool RemoveMessage(RxSocial_InboxItem message) {
			if (message == null) 
			{
				RxLog.Error("RxInboxManager: Attempted to remove a null message from the inbox list", null);
				return false;
			}
			
			_root.Vector<RxSocial_InboxItem> messages = ((dynamic)(m_inbox))[message.type];
			_root.Vector<RxSocial_InboxItem> localMessages = ((dynamic)(m_localInbox))[message.type];
			
			bool removedMessage = false;
			if (messages != null) 
			{
				int index;
				var isLocalMessage = ((message.flags & RxSocial_InboxItem.FLAG_LOCAL) != 0);
				if (isLocalMessage && localMessages != null) 
				{
					index = localMessages.indexOf(message);
					if (index != -1) 
					{
						removedMessage = true;
						localMessages.splice(index, 1);
					}
				}
				
				index = messages.indexOf(message);
				if (index != -1) 
				{
					messages.splice(index, 1);
					
					if (!isLocalMessage) 
					{
						RxSocial_DeleteInboxMessage deleteMessage = new RxSocial_DeleteInboxMessage();
						deleteMessage.id = message.itemId;
						deleteMessage.type = message.type;
						game.network.RxTransactionServer.instance.SendMessage(deleteMessage);
					}
					
					removedMessage = true;
				}
				else
				{
					RxLog.Warning("Couldn't find message in inbox", (object)_root.Object_fn.Object(
						new string[]{"type", "id"}, 
						new object[]{message.type, message.itemId}
					));
				}
			}
			
			if (removedMessage) 
			{
				var items = new _root.Vector<RxSocial_InboxItem>();
				items.push(message);
				OnInboxUpdate(message.type, null, items);
			}
			
			return removedMessage;
		}
		
		/// <summary>
		/// Types absent from the message get no HandleUpdate call, so their existing items stay
		/// untouched.
		/// </summary>
		private void OnInboxUpdateMessage(RxSocial_InboxUpdateMessage msg) {
			dynamic itemsByType = _root.Object_fn.Object();
			foreach (var item in msg.inbox) 
			{
				AddMessageToDictionary(item, itemsByType);
			}
			
			IEnumerator types = Dynamic.GetKeyEnumerator((object)itemsByType);
			while (types.MoveNext())
			{
				string type = PSConverter.ToString(types.Current);
				HandleUpdate(type, itemsByType[type]);
			}
		}
		
		private void HandleUpdate(string type, _root.Vector<RxSocial_InboxItem> receivedItems) {
			if (m_inbox[type] == null) 
			{
				m_inbox[type] = new _root.Vector<RxSocial_InboxItem>();
			}
			
			if (m_localInbox[type] == null) 
			{
				m_localInbox[type] = new _root.Vector<RxSocial_InboxItem>();
			}
			
			_root.Vector<RxSocial_InboxItem> allItems, prevItems = m_inbox[type];
			_root.Vector<RxSocial_InboxItem> items = null;
			_root.Vector<RxSocial_InboxItem> removed = null;
			
			// Local items are merged in before sorting, so a server update does not drop them.
			allItems = ((_root.Vector<RxSocial_InboxItem>)(receivedItems.concat(m_localInbox[type])));
			allItems.sort(new Func<RxSocial_InboxItem, RxSocial_InboxItem, int>(CompareInboxItem));			
			
			if (prevItems == null || prevItems.length == 0) 
			{
				items = ((_root.Vector<RxSocial_InboxItem>)(allItems.concat()));
				m_inbox[type] = allItems;
			}
			else if (allItems.length == 0) 
			{
				removed = prevItems;
				m_inbox[type].length = 0;
			}
			else
			{
				// Two-pointer walk over both sorted lists. Example: previous [a, c] and new [b,
				// c]; a sorts before b so a is removed, c sorts after b so b is added, then c
				// equals c and both advance, giving added [b] and removed [a]. Equality is by type
				// and itemId, not by reference.
				int p = 0, ni = 0;
				items = new _root.Vector<RxSocial_InboxItem>();
				removed = new _root.Vector<RxSocial_InboxItem>();
				
				while (p < prevItems.length && ni < allItems.length) 
				{
					RxSocial_InboxItem oldItem = (RxSocial_InboxItem)prevItems[p];
					RxSocial_InboxItem newItem = (RxSocial_InboxItem)allItems[ni];
					
					int compareResult = CompareInboxItem(oldItem, newItem);
					if (compareResult == 0) 
					{
						p++;
						ni++;
					}
					else if (compareResult < 0) 
					{
						removed.push(oldItem);
						p++;
					}
					else if (compareResult > 0) 
					{
						items.push(newItem);
						ni++;
					}
				}
				
				// After the walk at most one list has items left; leftovers in the previous list
				// count as removed, leftovers in the new list as added.
				if (p < prevItems.length) 
				{
					removed = removed.concat(prevItems.slice(p, 16777215));
				}
				else if (ni < allItems.length) 
				{
					items = items.concat(allItems.slice(ni, 16777215));
				}
			}
			
			m_inbox[type] = allItems;
			
			OnInboxUpdate(type, items, removed);
		}
		
		/// <summary>
		/// Creates the type's Vector on first use and appends without checking for duplicates or
		/// keeping order.
		/// </summary>
		private void AddMessageToDictionary(RxSocial_InboxItem item, dynamic dict) {
			if (item == null || !PSConverter.ToBoolean((object)dict)) 
			{
				return;
			}

			if (!Dynamic.hasOwnProperty((object)dict, item.type)) 
			{
				dict[item.type] = new _root.Vector<RxSocial_InboxItem>();
			}
			
			_root.Vector<RxSocial_InboxItem> items = dict[item.type];
			items.push(item);
		}
		
		/// <summary>
		/// Orders ordinally by type, then by itemId; 0 means the same key pair.
		/// </summary>
		static public int CompareInboxItem(RxSocial_InboxItem a, RxSocial_InboxItem b) {
			if (String.CompareOrdinal(a.type, b.type) < 0) {
				return -1;
			}
			else if (String.CompareOrdinal(a.type, b.type) > 0) {
				return 1;
			}
			else
			if (String.CompareOrdinal(a.itemId, b.itemId) < 0) {
				return -1;
			}
			else if (String.CompareOrdinal(a.itemId, b.itemId) > 0) {
				return 1;
			}
			else
			{
				return 0;
			}
		}
		
		/// <summary>
		/// The event is built only when someone listens; added or removed may be null.
		/// </summary>
		private void OnInboxUpdate(string type, _root.Vector<RxSocial_InboxItem> added, _root.Vector<RxSocial_InboxItem> removed) {
			if (hasEventListener(RxInboxManagerEvent.UPDATED)) 
			{
				var evt = new RxInboxManagerEvent(RxInboxManagerEvent.UPDATED);
				evt.itemType = type;
				evt.added = added;
				evt.removed = removed;
				dispatchEvent(evt);
			}
		}
		
		/// DEBUG METHODS
		public virtual void Debug_OnInboxUpdateMessage(RxSocial_InboxUpdateMessage msg) {
			OnInboxUpdateMessage(msg);
		}
		
		public virtual _root.Vector<RxSocial_InboxItem> Debug_GetAllMessages() {
			return GetMessagesOfType(null);
		}
		
		/// <summary>
		/// The index counts into the concatenation of all types in the map's enumeration order; an
		/// out-of-range index returns null.
		/// </summary>
		public virtual RxSocial_InboxItem Debug_RemoveMessageAt(int index) {
			var messages = Debug_GetAllMessages();
			if (messages != null && index >= 0 && index < messages.length) 
			{
				var item = (RxSocial_InboxItem)messages[index];
				if (item != null && RemoveMessage(item)) 
				{
					return item;
				}
			}
			
			return null;
		}
	}
}
