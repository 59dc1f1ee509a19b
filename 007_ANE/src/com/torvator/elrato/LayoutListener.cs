/*
 * Global layout listener that logs every layout pass at error level and then runs the callback
 * field if one is assigned.
 */
using System;
using Android.Runtime;
using Android.Widget;
using Android.Views;
using Android.Util;
using Android.Graphics;
using Android.App;
using Android.Content;

namespace com.torvator.elrato
{
	public class LayoutListener : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
	{
		public Action callback;
		
		public LayoutListener()
		{
		}
		
		public void OnGlobalLayout()
		{
			Log.Error("on_layout", "Layout Adjusted");
			
			if(callback != null)
				callback();
		}
	}
}
