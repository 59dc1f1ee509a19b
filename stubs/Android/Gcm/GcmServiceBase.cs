// Stand-in for Gcm.Client.GcmServiceBase of the GCM client component (Gcm.Client): the service the GCM broadcasts
// are handed to. As in the component, an intent with the REGISTRATION action carries "registration_id",
// "unregistered" or "error" and goes to OnRegistered, OnUnRegistered or OnError (SERVICE_NOT_AVAILABLE goes to
// OnRecoverableError first); an intent with the RECEIVE action is a message for OnMessage. Nothing sends any here
// (no GCM), but a broadcast delivered in the process is handled the same way.
using Android.Content;
using Android.OS;

namespace Gcm.Client
{
	public abstract class GcmServiceBase : Android.App.Service
	{
		public const string ActionRegistration = "com.google.android.c2dm.intent.REGISTRATION";
		public const string ActionReceive = "com.google.android.c2dm.intent.RECEIVE";
		public const string ErrorServiceNotAvailable = "SERVICE_NOT_AVAILABLE";

		readonly string[] m_senderIds;

		protected GcmServiceBase(params string[] senderIds)
		{
			m_senderIds = senderIds;
		}

		public override IBinder OnBind(Intent intent)
		{
			return null;
		}

		/// <summary>Handles one GCM intent (what the component's IntentService does on its worker).</summary>
		protected internal virtual void OnHandleIntent(Intent intent)
		{
			Context context = this;
			if (intent.Action == ActionRegistration)
			{
				string registrationId = intent.GetStringExtra("registration_id");
				string error = intent.GetStringExtra("error");
				string unregistered = intent.GetStringExtra("unregistered");
				if (registrationId != null)
					OnRegistered(context, registrationId);
				else if (unregistered != null)
					OnUnRegistered(context, unregistered);
				else if (error != null)
				{
					if (error != ErrorServiceNotAvailable || !OnRecoverableError(context, error))
						OnError(context, error);
				}
			}
			else if (intent.Action == ActionReceive)
			{
				OnMessage(context, intent);
			}
		}

		protected abstract void OnRegistered(Context context, string registrationId);

		protected abstract void OnUnRegistered(Context context, string registrationId);

		protected abstract void OnMessage(Context context, Intent intent);

		protected virtual bool OnRecoverableError(Context context, string errorId)
		{
			return true;
		}

		protected abstract void OnError(Context context, string errorId);
	}
}
