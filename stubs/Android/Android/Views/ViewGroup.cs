// Stand-in for Android.Views.ViewGroup and ViewGroup.LayoutParams of Mono.Android (Xamarin.Android): a view that
// holds child views. Nothing is measured or drawn.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
	public class ViewGroup : View, IViewParent
	{
		readonly List<View> m_children = new List<View>();

		public ViewGroup(Context context) : base(context)
		{
		}

		public View GetChildAt(int index)
		{
			return index >= 0 && index < m_children.Count ? m_children[index] : null;
		}

		public virtual void AddView(View child, LayoutParams layoutParams)
		{
			if (child == null)
				throw new ArgumentNullException("child");
			// Android throws Java's IllegalStateException with this message, but this stub throws
			// InvalidOperationException instead.
			if (child.m_parent != null)
				throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
			child.LayoutParameters = layoutParams;
			child.m_parent = this;
			m_children.Add(child);
		}

		/// <summary>Hands a touch to the children, top-most first, until one handles it.</summary>
		public override bool DispatchTouchEvent(MotionEvent e)
		{
			if (Visibility != ViewStates.Visible)
				return false;
			// Unlike Android, the touch point is not checked against child bounds, so each visible
			// child is offered the touch, last added first.
			for (int i = m_children.Count - 1; i >= 0; i--)
				if (m_children[i].DispatchTouchEvent(e))
					return true;
			return OnTouchEvent(e);
		}

		internal override View FindViewTraversal(int id)
		{
			if (Id == id)
				return this;
			foreach (var child in m_children)
			{
				View found = child.FindViewTraversal(id);
				if (found != null)
					return found;
			}
			return null;
		}

		public virtual void RemoveView(View child)
		{
			if (child != null && m_children.Remove(child))
			{
				if (child.IsFocused)
					child.ClearFocus();
				child.m_parent = null;
			}
		}

		public virtual void RemoveAllViews()
		{
			foreach (var child in m_children.ToArray())
				RemoveView(child);
		}

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;

			public int Width;
			public int Height;

			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}
		}
	}
}
