// Stand-in for Android.Gms.Common.GooglePlayServicesNotAvailableException of Google Play services (Xamarin
// binding): thrown when Play services are not on the device, as here.
namespace Android.Gms.Common
{
	public class GooglePlayServicesNotAvailableException : System.Exception
	{
		public GooglePlayServicesNotAvailableException(int errorCode) : base("Google Play services not available (error " + errorCode + ")")
		{
			ErrorCode = errorCode;
		}

		public int ErrorCode { get; private set; }
	}
}
