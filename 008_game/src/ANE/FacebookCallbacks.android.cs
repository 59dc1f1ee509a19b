/*
 * Adapts the Facebook SDK's Java callbacks to the game's Facebook class. One object serves as the
 * session-status callback and as both graph-user request callbacks. Each call is forwarded to
 * mFacebook together with the name given at construction.
 */
using System;
using PlayScript;
using Android.Util;
using System.Runtime.CompilerServices;
using Xamarin.Facebook;
using Xamarin.Facebook.Model;
using Java.Lang;
using System.Collections.Generic;
using Xamarin.Facebook.Widget;
using Android.App;
using Android.Content;
using Android.OS;

namespace ANE
{
	internal class FacebookCallbacks : Java.Lang.Object, Xamarin.Facebook.Session.IStatusCallback, Xamarin.Facebook.Request.IGraphUserCallback, Xamarin.Facebook.Request.IGraphUserListCallback, Android.Runtime.IJavaObject, System.IDisposable
	{
		private Facebook mFacebook;

		private string mName;

		public FacebookCallbacks(Facebook facebook, string name)
		{
			mFacebook = facebook;
			mName = name;
		}

		public void Call(Xamarin.Facebook.Session session, Xamarin.Facebook.SessionState state, global::Java.Lang.Exception exception)
		{
			mFacebook.Call(mName, session, state, exception);
		}

		public void OnCompleted(Xamarin.Facebook.Model.IGraphUser user, Xamarin.Facebook.Response response)
		{
			mFacebook.RequestCompletionHandler(mName, user, null, response);
		}

		/// <summary>
		/// The list overload passes null for the single user and the single-user overload passes
		/// null for the list, so RequestCompletionHandler handles both through one signature.
		/// </summary>
		public void OnCompleted(IList<Xamarin.Facebook.Model.IGraphUser> users, Xamarin.Facebook.Response response)
		{
			mFacebook.RequestCompletionHandler(mName, null, users, response);
		}
	}
}
