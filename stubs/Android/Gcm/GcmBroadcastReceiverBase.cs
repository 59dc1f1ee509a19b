// Stand-in for Gcm.Client.GcmBroadcastReceiverBase<TService> of the GCM client component (Gcm.Client): hands each
// GCM broadcast it receives to a GcmServiceBase of the given type (made here, within the process, as Android would
// start the service).
using System;
using Android.Content;

namespace Gcm.Client
{
	public abstract class GcmBroadcastReceiverBase<TService> : BroadcastReceiver where TService : GcmServiceBase
	{
		public override void OnReceive(Context context, Intent intent)
		{
			var service = (TService)Activator.CreateInstance(typeof(TService));
			service.OnCreate();
			service.OnHandleIntent(intent);
			service.OnDestroy();
		}
	}
}
