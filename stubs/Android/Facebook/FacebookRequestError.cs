// Stand-in for Xamarin.Facebook.FacebookRequestError of the Facebook SDK (Xamarin binding): why a Graph request failed.
namespace Xamarin.Facebook
{
	public class FacebookRequestError : Java.Lang.Object
	{
		public FacebookRequestError(string errorMessage)
		{
			ErrorMessage = errorMessage;
		}

		public string ErrorMessage { get; private set; }
	}
}
