// Stand-in for Gcm.Client.GcmClient of the GCM client component (Gcm.Client). Google Cloud Messaging needs the
// Google services framework on the device, which is not here: CheckDevice fails as it does on such a device, so
// the app's push subscription stops there. Register/Unregister send nothing anywhere.
using System;
using Android.Content;

namespace Gcm.Client
{
	public static class GcmClient
	{
		public const string GsfPackage = "com.google.android.gsf";

		public static void CheckDevice(Context context)
		{
			throw new InvalidOperationException("Device does not have package " + GsfPackage);
		}

		public static void CheckManifest(Context context)
		{
		}

		public static void Register(Context context, params string[] senderIds)
		{
			CheckDevice(context);
		}
	}
}
