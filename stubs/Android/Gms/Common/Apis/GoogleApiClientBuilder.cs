// Stand-in for Android.Gms.Common.Apis.GoogleApiClientBuilder of Google Play services (Xamarin binding). The client
// it builds keeps its APIs, scopes and listeners; Play services are not on this device, so Connect ends, as it does
// on such a device, in OnConnectionFailed with ServiceMissing (no resolution) and the client stays disconnected.
using System.Collections.Generic;
using Android.Content;

namespace Android.Gms.Common.Apis
{
	public class GoogleApiClientBuilder : Java.Lang.Object
	{
		readonly Context m_context;
		readonly List<Api> m_apis = new List<Api>();
		readonly List<Scope> m_scopes = new List<Scope>();
		readonly List<IGoogleApiClientConnectionCallbacks> m_callbacks = new List<IGoogleApiClientConnectionCallbacks>();
		readonly List<IGoogleApiClientOnConnectionFailedListener> m_failedListeners = new List<IGoogleApiClientOnConnectionFailedListener>();

		public GoogleApiClientBuilder(Context context)
		{
			m_context = context;
		}

		public GoogleApiClientBuilder AddApi(Api api)
		{
			m_apis.Add(api);
			return this;
		}

		public GoogleApiClientBuilder AddScope(Scope scope)
		{
			m_scopes.Add(scope);
			return this;
		}

		public GoogleApiClientBuilder AddConnectionCallbacks(IGoogleApiClientConnectionCallbacks callbacks)
		{
			m_callbacks.Add(callbacks);
			return this;
		}

		public GoogleApiClientBuilder AddOnConnectionFailedListener(IGoogleApiClientOnConnectionFailedListener listener)
		{
			m_failedListeners.Add(listener);
			return this;
		}

		public IGoogleApiClient Build()
		{
			return new Client(m_failedListeners.ToArray());
		}

		sealed class Client : Java.Lang.Object, IGoogleApiClient
		{
			readonly IGoogleApiClientOnConnectionFailedListener[] m_failedListeners;

			public Client(IGoogleApiClientOnConnectionFailedListener[] failedListeners)
			{
				m_failedListeners = failedListeners;
			}

			public bool IsConnected
			{
				get { return false; }
			}

			public void Connect()
			{
				var result = new ConnectionResult(ConnectionResult.ServiceMissing);
				foreach (var listener in m_failedListeners)
					listener.OnConnectionFailed(result);
			}

			public void Disconnect()
			{
			}
		}
	}
}
