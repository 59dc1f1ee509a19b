// Stand-in for Xamarin.Facebook.Response of the Facebook SDK (Xamarin binding): the answer to a Graph request.
namespace Xamarin.Facebook
{
	public class Response : Java.Lang.Object
	{
		public Response(FacebookRequestError error)
		{
			Error = error;
		}

		/// <summary>What went wrong, or null when the request succeeded.</summary>
		public FacebookRequestError Error { get; private set; }
	}
}
