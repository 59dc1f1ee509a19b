// Stand-in for Java.Interop.TypeManager of Mono.Android: the same Java-to-managed type table as
// Android.Runtime.TypeManager, under the name the generated __TypeRegistrations classes use from inside
// namespace Java.Interop.
using System;

namespace Java.Interop
{
	public static class TypeManager
	{
		public static void RegisterPackages (string[] packages, Converter<string, Type>[] lookups)
		{
			Android.Runtime.TypeManager.RegisterPackages (packages, lookups);
		}

		public static string LookupTypeMapping (string[] mappings, string javaType)
		{
			return Android.Runtime.TypeManager.LookupTypeMapping (mappings, javaType);
		}
	}
}
