// Stand-in for Android.Widget.EditText of Mono.Android (Xamarin.Android): a text view with a selection, which is
// selected whole on focus when asked to.
using System;
using Android.Content;

namespace Android.Widget
{
	public class EditText : TextView
	{
		int m_selectionStart;
		int m_selectionEnd;

		public EditText(Context context) : base(context)
		{
		}

		public int SelectionStart
		{
			get { return m_selectionStart; }
		}

		public int SelectionEnd
		{
			get { return m_selectionEnd; }
		}

		public void SetSelection(int index)
		{
			SetSelection(index, index);
		}

		public void SetSelection(int start, int stop)
		{
			if (start < 0 || start > Length() || stop < 0 || stop > Length())
				throw new IndexOutOfRangeException("setSpan (" + start + " ... " + stop + ") ends beyond length " + Length());
			m_selectionStart = start;
			m_selectionEnd = stop;
		}

		public void SelectAll()
		{
			SetSelection(0, Length());
		}

		internal override void OnFocusChanged(bool gainFocus)
		{
			if (gainFocus && SelectAllOnFocus)
				SelectAll();
			base.OnFocusChanged(gainFocus);
		}
	}
}
