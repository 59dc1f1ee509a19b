// Stand-in for Android.Webkit.WebSettings of Mono.Android (Xamarin.Android): a web view's settings.
namespace Android.Webkit
{
	public class WebSettings : Java.Lang.Object
	{
		public bool JavaScriptEnabled { get; set; }
		public bool DomStorageEnabled { get; set; }
	}
}
