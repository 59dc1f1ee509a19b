/*
 * Keeps the most recent chat messages, capped at 50, next to a running text that gains
 * RxChatManager.FormatMessage output plus a newline for each added message.
 */
using System.Linq;
using System;
using PlayScript;



using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using PlayScript.RegExp;






using engine.math;
using engine.social;


namespace _AS3_RxChatManager_212
{
	public class ChatHistory : _root.Object
	{
		private _root.Vector<RxChatMessage> items;
		private string text = string.Empty;
		
		public ChatHistory() : base()
		{
			this.text = string.Empty;
			this.items = new _root.Vector<RxChatMessage>();
		}
		
		///@param chatMessage RxChatMessage
		public virtual void AddMessage(RxChatMessage chatMessage)
		{
			this.items.push(chatMessage);
			
			if (this.items.length > 50)
			{
				// When a push makes 51 entries, splice removes length minus 50 = 1 item from the
				// front, so the oldest messages go first.
				this.items.splice(0, PSConverter.ToUInt(this.items.length - 50));
			}
			
			this.text = this.text + RxChatManager.FormatMessage(chatMessage) + "\n";
		}
		
		public virtual string GetFormattedText()
		{
			return this.text;
		}
		
		///@param limit:int;
		public virtual _root.Vector<RxChatMessage> GetItems(int limit = -1)
		{
			// A limit of zero or less means all; e.g. 50 stored and limit 10 give toCount 10 and
			// from 40, so indices 40 to 49 are copied oldest first.
			int toCount = PSConverter.ToInt(limit <= 0 ? (int)this.items.length : RxMath.MinInt((int)this.items.length, limit));
			_root.Vector<RxChatMessage> result = new _root.Vector<RxChatMessage>();
			int from = PSConverter.ToInt((this.items.length - toCount));
			
			for (int i = from; i < from + toCount; i++)
			{
				result.push(this.items[i]);
			}
			
			return result;
		}
	}
}
