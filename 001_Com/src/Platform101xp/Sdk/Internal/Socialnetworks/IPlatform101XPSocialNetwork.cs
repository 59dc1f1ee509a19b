/*
 * Exposes a Java social-network contract and its result listener to C# as Android binding
 * interfaces. Each member's Register attribute pairs a Java method name and JNI signature with a
 * handler on an invoker class, which the binding runtime uses to route calls between Java and C#.
 * The network interface carries an enabled flag, a provider string, an authorize call and activity
 * lifecycle hooks. The listener gets a network, a string and an error in one callback.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Android.App;
using Android.Content;
using Com.Platform101xp.Sdk;

namespace Com.Platform101xp.Sdk.Internal.Socialnetworks {
	/// <summary>
	/// The first argument is the Java type name and the last names the invoker class that wraps
	/// Java objects implementing this interface, so renaming either breaks the runtime lookup.
	/// </summary>
	[global::Android.Runtime.Register ("com/platform101xp/sdk/internal/socialnetworks/Platform101XPSocialNetwork", "", "Com.Platform101xp.Sdk.Internal.Socialnetworks.IPlatform101XPSocialNetworkInvoker")]
	public interface IPlatform101XPSocialNetwork : IJavaObject {

		bool IsEnabled {
			// The "()Z" signature means a Java boolean return; the handler string must match the
			// invoker method name and the "miveto" assembly.
			[Register ("isEnabled", "()Z", "GetIsEnabledHandler:Com.Platform101xp.Sdk.Internal.Socialnetworks.IPlatform101XPSocialNetworkInvoker, miveto")] get;
		}

		string Provider {
			// The JNI return type Ljava/lang/String; maps to a C# string.
			[Register ("getProvider", "()Ljava/lang/String;", "GetGetProviderHandler:Com.Platform101xp.Sdk.Internal.Socialnetworks.IPlatform101XPSocialNetworkInvoker, miveto")] get;
		}

		/// <summary>
		/// ()V marks a Java method with no parameters and no return value.
		/// </summary>
		[Register ("authorize", "()V", "GetAuthorizeHandler:Com.Platform101xp.Sdk.Internal.Socialnetworks.IPlatform101XPSocialNetworkInvoker, miveto")]
		void Authorize ();

		/// <summary>
		/// The signature declares two Java ints and an Intent, which fits the parameter shape of
		/// Android's activity result callback, and the handler name encodes those parameter types.
		/// </summary>
		[Register ("onActivityResult", "(IILandroid/content/Intent;)V", "GetOnActivityResult_IILandroid_content_Intent_Handler:Com.Platform101xp.Sdk.Internal.Socialnetworks.IPlatform101XPSocialNetworkInvoker, miveto")]
		void OnActivityResult (int p0, int p1, Intent p2);

		/// <summary>
		/// The three lifecycle hooks share one signature: each takes an Activity and returns void.
		/// </summary>
		[Register ("onCreate", "(Landroid/app/Activity;)V", "GetOnCreate_Landroid_app_Activity_Handler:Com.Platform101xp.Sdk.Internal.Socialnetworks.IPlatform101XPSocialNetworkInvoker, miveto")]
		void OnCreate (Android.App.Activity p0);

		[Register ("onDestroy", "(Landroid/app/Activity;)V", "GetOnDestroy_Landroid_app_Activity_Handler:Com.Platform101xp.Sdk.Internal.Socialnetworks.IPlatform101XPSocialNetworkInvoker, miveto")]
		void OnDestroy (Android.App.Activity p0);

		[Register ("onResume", "(Landroid/app/Activity;)V", "GetOnResume_Landroid_app_Activity_Handler:Com.Platform101xp.Sdk.Internal.Socialnetworks.IPlatform101XPSocialNetworkInvoker, miveto")]
		void OnResume (Android.App.Activity p0);

	}

	/// <summary>
	/// The $ in the Java name marks SocialNetworkListener as nested inside
	/// Platform101XPSocialNetwork, while the C# name flattens that nesting into one identifier.
	/// </summary>
	[global::Android.Runtime.Register ("com/platform101xp/sdk/internal/socialnetworks/Platform101XPSocialNetwork$SocialNetworkListener", "", "Com.Platform101xp.Sdk.Internal.Socialnetworks.IPlatform101XPSocialNetworkSocialNetworkListenerInvoker")]
	public interface IPlatform101XPSocialNetworkSocialNetworkListener : IJavaObject {

		/// <summary>
		/// The JNI signature lists the network, a java.lang.String and a Platform101XPError in that
		/// order, matching p0, p1 and p2.
		/// </summary>
		[Register ("onResult", "(Lcom/platform101xp/sdk/internal/socialnetworks/Platform101XPSocialNetwork;Ljava/lang/String;Lcom/platform101xp/sdk/Platform101XPError;)V", "GetOnResult_Lcom_platform101xp_sdk_internal_socialnetworks_Platform101XPSocialNetwork_Ljava_lang_String_Lcom_platform101xp_sdk_Platform101XPError_Handler:Com.Platform101xp.Sdk.Internal.Socialnetworks.IPlatform101XPSocialNetworkSocialNetworkListenerInvoker, miveto")]
		void OnResult (global::Com.Platform101xp.Sdk.Internal.Socialnetworks.IPlatform101XPSocialNetwork p0, string p1, global::Com.Platform101xp.Sdk.Platform101XPError p2);

	}
}
