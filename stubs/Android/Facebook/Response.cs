// Stand-in for Xamarin.Facebook.Response of the Facebook SDK (Xamarin binding): the answer to a Graph request.
namespace Xamarin.Facebook
{
	public class Response : Java.Lang.Object
	{
	}
}
