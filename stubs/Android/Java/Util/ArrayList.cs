// Stand-in for Java.Util.ArrayList of Mono.Android (java.util.ArrayList): a growable list of Java objects.
using System.Collections.Generic;

namespace Java.Util
{
	public class ArrayList : AbstractList
	{
		readonly List<Java.Lang.Object> items = new List<Java.Lang.Object> ();

		public bool Add (Java.Lang.Object item)
		{
			items.Add (item);
			return true;
		}

		public override Java.Lang.Object Get (int location)
		{
			return items [location];
		}

		public override int Size ()
		{
			return items.Count;
		}
	}
}
