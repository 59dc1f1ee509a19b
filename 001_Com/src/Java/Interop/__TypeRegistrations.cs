/*
 * Registers an empty Java package list with TypeManager, and maps a Java type name through a
 * mapping table to a loaded managed Type, or returns null if it is unmapped.
 */
using System;

namespace Java.Interop
{
    internal class __TypeRegistrations
    {
        public static void RegisterPackages()
        {
            TypeManager.RegisterPackages(new string[0], new Converter<string, Type>[0]);
        }

        static Type Lookup(string[] mappings, string javaType)
        {
            string managedType = TypeManager.LookupTypeMapping(mappings, javaType);
            if (managedType == null)
                return null;
            return Type.GetType(managedType);
        }
    }
}
