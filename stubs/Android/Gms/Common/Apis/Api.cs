// Stand-in for Android.Gms.Common.Apis.Api of Google Play services (Xamarin binding): names one Play services API.
namespace Android.Gms.Common.Apis
{
	public sealed class Api : Java.Lang.Object
	{
		public Api(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
