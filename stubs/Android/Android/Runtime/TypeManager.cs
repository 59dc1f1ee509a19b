// Stand-in for Android.Runtime.TypeManager of Mono.Android: the table from Java class names to managed
// types that each binding assembly fills (Java.Interop.__TypeRegistrations.RegisterPackages).
using System;
using System.Collections.Generic;

namespace Android.Runtime
{
	public static class TypeManager
	{
		static readonly Dictionary<string, Converter<string, Type>> s_packages = new Dictionary<string, Converter<string, Type>> ();

		public static void RegisterPackages (string[] packages, Converter<string, Type>[] lookups)
		{
			if (packages == null || lookups == null || packages.Length != lookups.Length)
				throw new ArgumentException ("packages and lookups must have the same length");
			lock (s_packages) {
				for (int i = 0; i < packages.Length; i++)
					s_packages [packages [i]] = lookups [i];
			}
		}

		/// <summary>Each mapping reads "java/class/Name:Managed.Type.Name"; gives the managed name for javaType, or null.</summary>
		public static string LookupTypeMapping (string[] mappings, string javaType)
		{
			if (mappings == null || javaType == null)
				return null;
			foreach (var m in mappings) {
				int colon = m.IndexOf (':');
				if (colon == javaType.Length && string.CompareOrdinal (m, 0, javaType, 0, colon) == 0)
					return m.Substring (colon + 1).Replace ('/', '+');
			}
			return null;
		}
	}
}
