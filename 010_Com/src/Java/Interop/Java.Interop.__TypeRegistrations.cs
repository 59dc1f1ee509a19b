/*
 * Registers a converter with the runtime TypeManager so Java class names under the
 * com/sec/android/iap package resolve to managed types. RegisterPackages hands over the package
 * prefix and its converter. The converter builds a name table on first use and resolves each name
 * through Lookup.
 */
namespace Java.Interop {

	internal class __TypeRegistrations {

		public static void RegisterPackages ()
		{
			global::Android.Runtime.TypeManager.RegisterPackages (new string[]{
				"com/sec/android/iap",
			}, new global::System.Converter<string, global::System.Type>[]{
				lookup_com_sec_android_iap_package,
			});
		}

		static string[] package_com_sec_android_iap_mappings;

		/// <summary>
		/// Returns null when the table has no entry for javaType. Otherwise Type.GetType resolves
		/// the mapped name, and that call also yields null if no such type can be found.
		/// </summary>
		static global::System.Type Lookup (string[] mappings, string javaType)
		{
			string ns = global::Android.Runtime.TypeManager.LookupTypeMapping (mappings, javaType);
			if (ns == null)
				return null;
			return global::System.Type.GetType (ns);
		}

		static global::System.Type lookup_com_sec_android_iap_package (string klass)
		{
			// The table is built only on the first lookup and reused afterwards. Each entry pairs
			// a Java name with a managed name, separated by a colon.
			if (package_com_sec_android_iap_mappings == null) {
				package_com_sec_android_iap_mappings = new string[]{
					"com/sec/android/iap/IAPConnector$Stub:Com.Sec.Android.Iap.APConnectorStub",
					"com/sec/android/iap/IAPConnector$Stub$Proxy:Com.Sec.Android.Iap.APConnectorStub/Proxy",
					"com/sec/android/iap/IAPServiceCallback$Stub:Com.Sec.Android.Iap.APServiceCallbackStub",
					"com/sec/android/iap/IAPServiceCallback$Stub$Proxy:Com.Sec.Android.Iap.APServiceCallbackStub/Proxy",
				};
			}
			return Lookup (package_com_sec_android_iap_mappings, klass);
		}
	}
}
