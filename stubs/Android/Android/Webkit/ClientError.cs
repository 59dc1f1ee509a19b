// Stand-in for Android.Webkit.ClientError of Mono.Android (Xamarin.Android): why a page failed to load.
namespace Android.Webkit
{
	public enum ClientError
	{
		Unknown = -1,
		HostLookup = -2,
		UnsupportedAuthScheme = -3,
		Authentication = -4,
		ProxyAuthentication = -5,
		Connect = -6,
		Io = -7,
		Timeout = -8,
		RedirectLoop = -9,
		UnsupportedScheme = -10,
		FailedSslHandshake = -11,
		BadUrl = -12,
		File = -13,
		FileNotFound = -14,
		TooManyRequests = -15,
	}
}
