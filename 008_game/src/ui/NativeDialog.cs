/*
 * Placeholder dialog whose constructor, Dismiss and addEventListener ignore their arguments, so no
 * COMPLETE listener is called here.
 */
using System;

namespace ui
{
	using _root;
	
	
		public class NativeDialog : Object
		{
			
			public NativeDialog(string titleText, string messageText, object p, bool b) 
			{
			}
			
			public virtual void Dismiss()
			{
			}
			
			public virtual void addEventListener(string COMPLETE, Delegate f)
			{
				
			}
		}
}
