// Stand-in for Android.Views.View of Mono.Android (Xamarin.Android). Nothing is drawn; a view keeps its state
// (parent, layout parameters, visibility, position, padding, background, focus) as the real one does. One view at
// a time holds focus; hiding a focused view takes its focus away, which raises FocusChange at once. Touches go to
// the top-most visible view that handles them (no view is measured: each covers its parent).
using System;
using Android.Content;

namespace Android.Views
{
	public class View : Java.Lang.Object
	{
		static View s_focused;

		readonly Context m_context;
		internal ViewGroup m_parent;
		ViewStates m_visibility = ViewStates.Visible;
		float m_x;
		float m_y;
		int m_paddingLeft, m_paddingTop, m_paddingRight, m_paddingBottom;
		int m_backgroundColor;

		public View(Context context)
		{
			m_context = context;
		}

		public Context Context
		{
			get { return m_context; }
		}

		public IViewParent Parent
		{
			get { return m_parent; }
		}

		public ViewGroup.LayoutParams LayoutParameters { get; set; }

		public const int NoId = -1;

		public int Id { get; set; } = NoId;

		/// <summary>This view or the first view under it with the given id; null when there is none.</summary>
		public View FindViewById(int id)
		{
			return id == NoId ? null : FindViewTraversal(id);
		}

		internal virtual View FindViewTraversal(int id)
		{
			return Id == id ? this : null;
		}

		public virtual ViewStates Visibility
		{
			get { return m_visibility; }
			set
			{
				m_visibility = value;
				if (value != ViewStates.Visible && IsFocused)
					ClearFocus();
			}
		}

		/// <summary>The window's token while the view is attached to one (has an activity's content as ancestor).</summary>
		public Android.OS.IBinder WindowToken
		{
			get
			{
				View root = this;
				while (root.m_parent != null)
					root = root.m_parent;
				return root.AttachedWindowToken;
			}
		}

		internal virtual Android.OS.IBinder AttachedWindowToken
		{
			get { return null; }
		}

		public float GetX()
		{
			return m_x;
		}

		public void SetX(float x)
		{
			m_x = x;
		}

		public float GetY()
		{
			return m_y;
		}

		public void SetY(float y)
		{
			m_y = y;
		}

		public virtual void SetPadding(int left, int top, int right, int bottom)
		{
			m_paddingLeft = left;
			m_paddingTop = top;
			m_paddingRight = right;
			m_paddingBottom = bottom;
		}

		public virtual void SetBackgroundColor(Android.Graphics.Color color)
		{
			m_backgroundColor = color.ToArgb();
		}

		public bool IsFocused
		{
			get { return s_focused == this; }
		}

		public event EventHandler<FocusChangeEventArgs> FocusChange;

		/// <summary>Takes the focus if the view is visible; the view that had it loses it first.</summary>
		public bool RequestFocus()
		{
			if (m_visibility != ViewStates.Visible)
				return false;
			if (s_focused == this)
				return true;
			var previous = s_focused;
			s_focused = this;
			if (previous != null)
				previous.OnFocusChanged(false);
			OnFocusChanged(true);
			return true;
		}

		public void ClearFocus()
		{
			if (s_focused != this)
				return;
			s_focused = null;
			OnFocusChanged(false);
		}

		internal virtual void OnFocusChanged(bool gainFocus)
		{
			var handler = FocusChange;
			if (handler != null)
				handler(this, new FocusChangeEventArgs(false, gainFocus));
		}

		public virtual bool OnKeyPreIme(Keycode keyCode, KeyEvent e)
		{
			return false;
		}

		/// <summary>Hands a touch to the view (its OnTouchEvent); true when it was handled.</summary>
		public virtual bool DispatchTouchEvent(MotionEvent e)
		{
			return m_visibility == ViewStates.Visible && OnTouchEvent(e);
		}

		/// <summary>What the view does with a touch; true when it handled it.</summary>
		public virtual bool OnTouchEvent(MotionEvent e)
		{
			return false;
		}

		/// <summary>The focused view in the tree under this view; null when none has focus.</summary>
		internal View FindFocus()
		{
			for (View v = s_focused; v != null; v = v.m_parent)
				if (v == this)
					return s_focused;
			return null;
		}

		public class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs(bool handled, bool hasFocus)
			{
				Handled = handled;
				HasFocus = hasFocus;
			}

			public bool Handled { get; set; }
			public bool HasFocus { get; private set; }
		}
	}
}
