// Stand-in for Android.Widget.ArrayAdapter<T> of Mono.Android (Xamarin.Android): hands out the items of a list
// and a view for each (by default a TextView showing the item).
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
	public class ArrayAdapter<T> : Java.Lang.Object
	{
		readonly Context m_context;
		readonly int m_resource;
		readonly IList<T> m_objects;

		public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
		{
			m_context = context;
			m_resource = textViewResourceId;
			m_objects = objects;
		}

		public Context Context
		{
			get { return m_context; }
		}

		public T GetItem(int position)
		{
			return m_objects[position];
		}

		public void Add(T item)
		{
			m_objects.Add(item);
		}

		public virtual View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView as TextView ?? new TextView(m_context);
			object item = GetItem(position);
			view.Text = item != null ? item.ToString() : "";
			return view;
		}
	}
}
