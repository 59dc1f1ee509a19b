// Stand-in for Android.Gms.Common.Apis.Scope of Google Play services (Xamarin binding): an OAuth scope.
namespace Android.Gms.Common.Apis
{
	public sealed class Scope : Java.Lang.Object
	{
		public Scope(string scopeUri)
		{
			ScopeUri = scopeUri;
		}

		public string ScopeUri { get; private set; }
	}
}
