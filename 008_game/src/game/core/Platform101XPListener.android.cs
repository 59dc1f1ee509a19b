/*
 * Receives authorization results from the Platform101XP SDK. It passes them to one callback as
 * five values: user id, access token, social id, provider and error message.
 */
using System;
using PlayScript;
using Android.Runtime;
using Android.OS;
using Android.Content;
using Java.Lang;
using Android.Provider;
using Com.Platform101xp.Sdk;

using Android.Preferences;
using Android.Locations;
using PlayScript.DynamicRuntime;
using Android.Views;

namespace game.core
{
	public class Platform101XPListener : Java.Lang.Object, Com.Platform101xp.Sdk.IPlatform101XPListener, Android.Runtime.IJavaObject, System.IDisposable
	{
		private System.Delegate m_authCallback;

		public Platform101XPListener(System.Delegate callback)
		{
			m_authCallback = callback;
		}

		public virtual void OnAuthorizeResult(Com.Platform101xp.Sdk.Platform101XPToken tokenData, Com.Platform101xp.Sdk.Platform101XPError error)
		{
			if (m_authCallback != null)
			{
				// On success the error slot is null. On failure the four token values are null,
				// and the message comes from the error's exception, or is a fixed text when there
				// is none.
				if (tokenData != null)
				{
					string userId = PSConverter.ToString((double)tokenData.UserId);
					string socialId = (object)tokenData == null || tokenData.SocialId == (string)null ? null : tokenData.SocialId;
					string access_token = tokenData.AccessToken.Id;
					string provider = tokenData.Provider;
					// DynamicInvoke needs the callback to take exactly five parameters, in this
					// order; note that the access token comes before the social id.
					m_authCallback.DynamicInvoke(userId, access_token, socialId, provider, null);
				}
				else
				{
					string message = (object)error == null || error.Exception == null ? "unknown 101xp error" : error.Exception.Message;
					m_authCallback.DynamicInvoke(null, null, null, null, message);
				}
			}
		}
	}
}
