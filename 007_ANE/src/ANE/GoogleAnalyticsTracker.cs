/*
 * Sends in-game store purchases to Google Analytics as enhanced-ecommerce events. Init must run
 * first, because it creates the shared tracker that TrackPurchase sends through; a purchase made
 * before Init finds gaTracker null. Each purchase gets a transaction id built from the process
 * start time and the current second.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Gms.Analytics;
using Android.Gms.Analytics.Ecommerce;
using Android.Gms.Analytics.HitBuilders;
using Android.Gms.Ads.Identifier;
using ANE;

namespace ANE
{
	public class GoogleAnalyticsTracker
	{
		private static Android.Gms.Analytics.GoogleAnalytics gaInstance = null;
		private static Tracker gaTracker = null;

		/// <summary>
		/// Init reads this only when it creates the tracker, so a new value must be set before Init
		/// to have any effect.
		/// </summary>
		public static string TrackingId = "UA-00000000-0";

		//------------------------------------------------------
		private static DateTime gameEpoch = new DateTime(2015,1,1,0,0,0); // year,month,day,hour,min,sec
		/// <summary>
		/// Milliseconds since gameEpoch, masked to the low 24 bits, so the value ranges from 0 to
		/// 16,777,215 and stays short inside transaction ids.
		/// </summary>
		private static Int64 startTime = (Int64)
									((DateTime.UtcNow - gameEpoch).TotalMilliseconds) & 0x00FFFFFF; // ticks to store process start

		public static void Init(Android.Content.Context applicationContext)
		{
			gaInstance = GoogleAnalytics.GetInstance (applicationContext);

			gaInstance.SetLocalDispatchPeriod(1800);
			gaTracker = gaInstance.NewTracker(TrackingId);
			gaTracker.EnableExceptionReporting(true);
			gaTracker.EnableAdvertisingIdCollection(true);
			gaTracker.EnableAutoActivityTracking(true);

		}

		private static string GetTransactionId()
		{
			Int64 seconds = (Int64)
									((DateTime.UtcNow - gameEpoch).TotalSeconds);
			// The digits are joined with no separator, so startTime 4321 and 5678 seconds give
			// "T43215678".
			return "T" + startTime + "" + seconds;
		}

		public static void TestTransactionId()
		{
			Console.WriteLine("Test Transaction Id: " + GetTransactionId());
		}
		public static void TrackPurchase(string productId, float price)
		{
			Product product = new Product ().SetName(productId).SetPrice(price);
			string transactionId = GetTransactionId ();
			ProductAction productAction = new ProductAction ("purchase").SetTransactionId (transactionId);
			EventBuilder eventBuilder = new EventBuilder().SetCategory("In-Game Store").SetAction("Purchase");
			eventBuilder.AddProduct(product);
			eventBuilder.SetProductAction(productAction);
			gaTracker.Send (eventBuilder.Build());
		}
	}
}
