using System;
using game.core;
using Xunit;

namespace Elrato.Tests.App
{
	public class Platform101XPTests
	{
		// The 101XP sign-in as the account manager runs it: the wrapper the app registers hands the SDK a
		// Platform101XPListener, and the SDK (no 101XP login on this device) answers the authorization with no token and
		// an error, whose exception's message reaches the callback.
		[Fact]
		public void Authorize_IsRefused_TheCallbackGetsTheSdksMessage()
		{
			Platform101XPWrapper.Init();
			string userId = "none", token = "none", error = null;
			IPlatform101XPWrapper.instance.Init(new Action<string, string, string, string, string>((id, accessToken, socialId, socialChannel, message) =>
			{
				userId = id;
				token = accessToken;
				error = message;
			}));
			IPlatform101XPWrapper.instance.LogIn();
			Assert.Null(userId);
			Assert.Null(token);
			Assert.Equal("Authorization failed: no 101XP login on this device", error);
		}
	}
}
