using System;
using System.Collections.Generic;
using Android.App;
using Com.Adjust.Sdk;

namespace ANE
{
	/// <summary>
	/// Android implementation registered as the shared AdjustIO instance (Init), on the Adjust SDK: the
	/// launch is made with the app's activity, and event parameters go to the SDK as a map of strings.
	/// </summary>
	public class AdjustIO_Droid : AdjustIO
	{
		public static void Init()
		{
			AdjustIO.s_instance = new AdjustIO_Droid ();
		}

		public override void appDidLaunch(string appToken, string environment, string logLevel, bool eventBuffering)
		{
			Adjust.AppDidLaunch ((Activity)_root.NativeActivity.GetInstance (), appToken, environment, logLevel, eventBuffering);
		}

		public override void trackEvent(string eventToken)
		{
			Adjust.TrackEvent (eventToken);
		}

		public override void trackEvent(string eventToken, object parameters)
		{
			Adjust.TrackEvent (eventToken, ToMap (parameters));
		}

		public override void trackRevenue(double amountInCents)
		{
			Adjust.TrackRevenue (amountInCents);
		}

		public override void trackRevenue(double amountInCents, string eventToken, object parameters)
		{
			Adjust.TrackRevenue (amountInCents, eventToken, ToMap (parameters));
		}

		private static IDictionary<string, string> ToMap(object parameters)
		{
			var values = parameters as _root.Object;
			if (values == null)
				return null;
			var map = new Dictionary<string, string> ();
			foreach (string key in values.Keys)
				map [key] = PlayScript.DynamicRuntime.PSConverter.ToString ((object)values [key]);
			return map;
		}
	}
}
