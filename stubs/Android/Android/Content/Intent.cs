// Stand-in for Android.Content.Intent of Mono.Android (android.content.Intent): an action with its extras,
// which it keeps in a Bundle as the real one does.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
	[Register ("android/content/Intent", DoNotGenerateAcw = true)]
	public class Intent : Java.Lang.Object
	{
		Bundle extras;

		/// <summary>
		/// Empty here, unlike Mono.Android, whose constructor creates the Java intent.
		/// </summary>
		public Intent ()
		{
		}

		public Intent (string action)
		{
			Action = action;
		}

		protected Intent (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public virtual string Action { get; set; }

		/// <summary>A copy of the extras, or null when none was put (as getExtras()).</summary>
		public virtual Bundle Extras {
			get { return extras == null ? null : new Bundle (extras); }
		}

		public virtual Intent PutExtra (string name, string value)
		{
			Put (name, value);
			return this;
		}

		public virtual Intent PutExtra (string name, int value)
		{
			Put (name, value);
			return this;
		}

		public virtual string GetStringExtra (string name)
		{
			return extras == null ? null : extras.GetString (name);
		}

		public virtual int GetIntExtra (string name, int defaultValue)
		{
			return extras == null ? defaultValue : extras.GetInt (name, defaultValue);
		}

		void Put (string name, object value)
		{
			if (extras == null)
				extras = new Bundle ();
			extras.Put (name, value);
		}

		// Added for the app (007_ANE): a target component, flags and categories, parcelable extras, and the
		// intent-filter comparison PendingIntent matches by.
		public const string ActionMain = "android.intent.action.MAIN";
		public const string CategoryLauncher = "android.intent.category.LAUNCHER";

		ComponentName component;
		ActivityFlags flags;
		List<string> categories;

		public Intent (Context packageContext, Type type)
		{
			component = new ComponentName (packageContext, type);
		}

		public Intent (Intent o)
		{
			Action = o.Action;
			component = o.component;
			flags = o.flags;
			if (o.categories != null)
				categories = new List<string> (o.categories);
			if (o.extras != null)
				extras = new Bundle (o.extras);
		}

		public static Intent MakeMainActivity (ComponentName mainActivity)
		{
			var intent = new Intent (ActionMain);
			intent.component = mainActivity;
			intent.AddCategory (CategoryLauncher);
			return intent;
		}

		public virtual ComponentName Component {
			get { return component; }
		}

		public virtual Intent AddFlags (ActivityFlags value)
		{
			flags |= value;
			return this;
		}

		public virtual Intent AddCategory (string category)
		{
			if (categories == null)
				categories = new List<string> ();
			if (!categories.Contains (category))
				categories.Add (category);
			return this;
		}

		public virtual Intent PutExtra (string name, IParcelable value)
		{
			Put (name, value);
			return this;
		}

		public virtual IParcelable GetParcelableExtra (string name)
		{
			return extras == null ? null : extras.GetParcelable (name);
		}

		public virtual Intent ReplaceExtras (Bundle value)
		{
			extras = value == null ? null : new Bundle (value);
			return this;
		}

		/// <summary>Same action, component and categories (what intent filters look at; extras do not count).</summary>
		public virtual bool FilterEquals (Intent other)
		{
			// Android's filterEquals also compares data, type and package, which this stub does
			// not keep.
			if (other == null || Action != other.Action || !Equals (component, other.component))
				return false;
			int count = categories == null ? 0 : categories.Count;
			int otherCount = other.categories == null ? 0 : other.categories.Count;
			if (count != otherCount)
				return false;
			for (int i = 0; i < count; i++)
				if (!other.categories.Contains (categories [i]))
					return false;
			return true;
		}

		/// <summary>
		/// Unlike Android's toString, categories (cat=) and flags (flg=) are left out of the text.
		/// </summary>
		public override string ToString ()
		{
			return "Intent { " + (Action != null ? "act=" + Action + " " : "") + (component != null ? "cmp=" + component.FlattenToString () + " " : "")
				+ (extras != null ? "(has extras) " : "") + "}";
		}
	}
}
