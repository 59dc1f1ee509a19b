/*
 * Shows a list of strings as rows of small white text in an Android list view, creating each row's
 * TextView once and then reusing it.
 */
using playscript.android;

namespace engine.core
{
	public class RxConsoleAdapter : Android.Widget.ArrayAdapter<string>
	{
		/// <summary>
		/// The adapter's context is the activity returned by _root.NativeActivity.GetInstance().
		/// </summary>
		public RxConsoleAdapter(System.Collections.Generic.List<string> data) :
				base(_root.NativeActivity.GetInstance(), Android.Resource.Layout.SimpleListItem1, data) {
		}

		public override Android.Views.View GetView(int position, Android.Views.View convertView,
            Android.Views.ViewGroup parent)
        {
            // A recycled row must be a TextView; any other view type makes this cast throw.
            Android.Widget.TextView view = (Android.Widget.TextView) convertView;
            if (view == null)
            {
                view = new Android.Widget.TextView(Context);
                view.SetX(0.0f);
                view.SetY(0.0f);
                view.SetTextColor(Android.Graphics.Color.White);
                view.TextSize = 10;
            }
                  
			// Text is set on both new and recycled views, so a reused row never keeps its previous
			// string.
			view.Text = GetItem (position);
			return view;
        }
	}
}
