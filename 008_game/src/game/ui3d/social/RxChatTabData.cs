/*
 * Plain data for one chat tab: its conversation key, whether it can be closed, and a close
 * callback the constructor leaves unset.
 */
#pragma warning disable 108,162,219,414
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
namespace game.ui3d.social {	
	public class RxChatTabData : global::_root.Object {
		
		public string conversationGukey;
		
		public Delegate closeCallback;
		
		public bool canClose = true;
		
		public RxChatTabData(string tabGukey, bool canCloseTab) {
			conversationGukey = tabGukey;
			canClose = canCloseTab;
		}
	}
}
