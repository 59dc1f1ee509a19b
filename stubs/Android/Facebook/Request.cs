// Stand-in for Xamarin.Facebook.Request of the Facebook SDK (Xamarin binding): the Graph request callbacks the app
// implements. No request is ever made here (there is no Facebook session).
using System.Collections.Generic;
using Xamarin.Facebook.Model;

namespace Xamarin.Facebook
{
	public class Request : Java.Lang.Object
	{
		public interface IGraphUserCallback : Android.Runtime.IJavaObject
		{
			void OnCompleted(IGraphUser user, Response response);
		}

		public interface IGraphUserListCallback : Android.Runtime.IJavaObject
		{
			void OnCompleted(IList<IGraphUser> users, Response response);
		}
	}
}
