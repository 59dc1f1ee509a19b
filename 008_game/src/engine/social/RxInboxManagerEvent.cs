/*
 * Event raised by the inbox manager, carrying the item type plus the added and removed item lists.
 */
using PlayScript;
using PlayScript.DynamicRuntime;
using flash.events;

using game.messages.social;

namespace engine.social {
	public class RxInboxManagerEvent : Event {
		public const string UPDATED = "inboxUpdated";
		
		public string itemType;
		public _root.Vector<RxSocial_InboxItem> added;
		public _root.Vector<RxSocial_InboxItem> removed;
		
		public RxInboxManagerEvent(string type, bool bubbles = false, bool cancelable = false) : base(type, bubbles, cancelable) {
		}
		
		/// <summary>
		/// The copy refers to the same added and removed Vectors.
		/// </summary>
		public override Event clone() {
			var evt = new RxInboxManagerEvent(type, bubbles, cancelable);
			evt.itemType = itemType;
			evt.added = added;
			evt.removed = removed;
			return evt;
		}
	}
}
