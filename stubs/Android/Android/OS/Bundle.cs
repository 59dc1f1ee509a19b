// Stand-in for Android.OS.Bundle of Mono.Android (android.os.Bundle): a map of keys to values that keeps
// what is put in it.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.OS
{
	[Register ("android/os/Bundle", DoNotGenerateAcw = true)]
	public sealed class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> map = new Dictionary<string, object> ();

		public Bundle ()
		{
		}

		public Bundle (Bundle b)
		{
			if (b != null)
				foreach (var kv in b.map)
					map [kv.Key] = kv.Value;
		}

		public Bundle (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		internal void Put (string key, object value)
		{
			map [key ?? ""] = value;
		}

		T Get<T> (string key, T defaultValue)
		{
			object v;
			return key != null && map.TryGetValue (key, out v) && v is T ? (T) v : defaultValue;
		}

		public void PutString (string key, string value) { Put (key, value); }
		public void PutInt (string key, int value) { Put (key, value); }
		public void PutFloat (string key, float value) { Put (key, value); }
		public void PutDouble (string key, double value) { Put (key, value); }

		public string GetString (string key) { return Get<string> (key, null); }
		public int GetInt (string key) { return Get (key, 0); }
		public int GetInt (string key, int defaultValue) { return Get (key, defaultValue); }

		// Added for the app (007_ANE/009_root): parcelables and string lists, the keys, and Get, which hands a
		// value out as a Java object as the real one does (Java.Lang.String, Integer, Float, Double, ArrayList).
		public ICollection<string> KeySet ()
		{
			return new List<string> (map.Keys);
		}

		public void PutStringArrayList (string key, IList<string> value)
		{
			Put (key, value == null ? null : new List<string> (value));
		}

		public IParcelable GetParcelable (string key) { return Get<IParcelable> (key, null); }

		public IList<string> GetStringArrayList (string key)
		{
			var list = Get<List<string>> (key, null);
			return list == null ? null : new List<string> (list);
		}

		/// <summary>The value kept under key as a Java object, or null.</summary>
		public Java.Lang.Object Get (string key)
		{
			object value;
			if (key == null || !map.TryGetValue (key, out value) || value == null)
				return null;
			if (value is string)
				return new Java.Lang.String ((string) value);
			if (value is int)
				return new Java.Lang.Integer ((int) value);
			if (value is float)
				return new Java.Lang.Float ((float) value);
			if (value is double)
				return new Java.Lang.Double ((double) value);
			var strings = value as List<string>;
			if (strings != null) {
				var list = new Java.Util.ArrayList ();
				foreach (var s in strings)
					list.Add (s == null ? null : new Java.Lang.String (s));
				return list;
			}
			return value as Java.Lang.Object;
		}

		public override string ToString ()
		{
			var sb = new System.Text.StringBuilder ("Bundle[{");
			bool first = true;
			foreach (var pair in map) {
				if (!first)
					sb.Append (", ");
				first = false;
				var list = pair.Value as List<string>;
				sb.Append (pair.Key).Append ('=').Append (list != null ? "[" + string.Join (", ", list) + "]" : pair.Value);
			}
			return sb.Append ("}]").ToString ();
		}
	}
}
