// Stand-in for Android.Content.ComponentName of Mono.Android (Xamarin.Android): names an app component by
// package and class. The class name is the .NET full name of the component's class, and the class is found
// again from it when an intent is delivered.
using System;
using Android.OS;

namespace Android.Content
{
	public sealed class ComponentName : Java.Lang.Object, IParcelable
	{
		readonly string m_package;
		readonly string m_class;
		Type m_type;

		public ComponentName(string pkg, string cls)
		{
			m_package = pkg;
			m_class = cls;
		}

		public ComponentName(Context pkg, string cls) : this(pkg != null ? pkg.PackageName : null, cls)
		{
		}

		public ComponentName(Context pkg, Type cls) : this(pkg != null ? pkg.PackageName : null, cls.FullName)
		{
			m_type = cls;
		}

		public string PackageName
		{
			get { return m_package; }
		}

		public string ClassName
		{
			get { return m_class; }
		}

		/// <summary>The class this component names, looked up among the loaded assemblies; null if none is found.</summary>
		internal Type ComponentType
		{
			get
			{
				if (m_type == null && m_class != null)
				{
					foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
					{
						m_type = assembly.GetType(m_class, false);
						if (m_type != null)
							break;
					}
				}
				return m_type;
			}
		}

		public override bool Equals(object obj)
		{
			var other = obj as ComponentName;
			return other != null && other.m_package == m_package && other.m_class == m_class;
		}

		public override int GetHashCode()
		{
			return (m_package ?? "").GetHashCode() * 31 + (m_class ?? "").GetHashCode();
		}

		public string FlattenToString()
		{
			return m_package + "/" + m_class;
		}

		public override string ToString()
		{
			return "ComponentInfo{" + FlattenToString() + "}";
		}
	}
}
