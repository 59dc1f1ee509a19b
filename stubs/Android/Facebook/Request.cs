// Stand-in for Xamarin.Facebook.Request of the Facebook SDK (Xamarin binding): the Graph request callbacks the app
// implements, and the user requests it makes. There is no Facebook server here: a request answers its callback with
// no result and an error.
using System.Collections.Generic;
using Xamarin.Facebook.Model;

namespace Xamarin.Facebook
{
	public class Request : Java.Lang.Object
	{
		IGraphUserCallback m_userCallback;
		IGraphUserListCallback m_listCallback;

		public static Request NewMeRequest(Session session, IGraphUserCallback callback)
		{
			return new Request { m_userCallback = callback };
		}

		public static Request NewMyFriendsRequest(Session session, IGraphUserListCallback callback)
		{
			return new Request { m_listCallback = callback };
		}

		public void ExecuteAsync()
		{
			var response = new Response(new FacebookRequestError("Facebook server not reachable"));
			if (m_userCallback != null)
				m_userCallback.OnCompleted(null, response);
			if (m_listCallback != null)
				m_listCallback.OnCompleted(null, response);
		}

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
