/*
 * Keeps a rolling list of chat messages alongside an accumulated formatted transcript. AddMessage
 * appends to both and trims the list to its newest 50 entries. GetItems copies out the newest
 * entries in their original order.
 */
namespace _AS3_RxChatManager_213
{
	public class ChatHistory : global::_root.Object
	{
		private string text = string.Empty;
		private _root.Vector<engine.social.RxChatMessage> items;
		public    ChatHistory()
		{
			text = string.Empty;
			items = new _root.Vector<engine.social.RxChatMessage>(0u, false);
		}

		public virtual void AddMessage(engine.social.RxChatMessage chatMessage)
		{
			items.push(chatMessage);
			// Removes the oldest entries from the front so exactly 50 remain; for example, 51
			// items splice out 1.
			if (items.length > 50u)
			{
				items.splice(0, PlayScript.DynamicRuntime.PSConverter.ToUInt(items.length - 50d));
			}
			// The transcript is never trimmed, so it keeps every message added, even after the
			// list drops old ones.
			text = text + global::engine.social.RxChatManager.FormatMessage(chatMessage) + "\n";
		}

		public virtual string GetFormattedText()
		{
			return text;
		}

		public virtual _root.Vector<engine.social.RxChatMessage> GetItems(int limit = -1)
		{
			// A limit of zero or less means all items; otherwise the count is capped at the list
			// length. For example, 50 items with limit 10 copy items 40 to 49.
			int count = PlayScript.DynamicRuntime.PSConverter.ToInt(limit <= 0 ? (object)items.length : (object)global::engine.math.RxMath.MinInt((int)items.length, limit));
			_root.Vector<engine.social.RxChatMessage> outItems = new _root.Vector<engine.social.RxChatMessage>(0u, false);
			int startIndex = PlayScript.DynamicRuntime.PSConverter.ToInt((double)items.length - (double)count);
			for (int i = startIndex; i < startIndex + count; i++)
			{
				outItems.push(items[i]);
			}
			return outItems;
		}
	}
}
