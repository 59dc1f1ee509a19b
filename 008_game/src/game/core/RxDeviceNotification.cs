/*
 * Notification record that converts to and from a JSON string. toJSON writes only id, type,
 * fireDateInSecs, message, extraParams, title and androidId. After a round trip through parseJSON,
 * badgeCount, csvRow and confirmLabel come back as their defaults.
 */
using PlayScript;
using _root;

using PlayScript.DynamicRuntime;
using System;
using engine.core;
using game.actor;

namespace game.core
{
	public class RxDeviceNotification : _root.Object
	{
		
		public string id;
		
		public string type;
		
		public int badgeCount = 1;
		
		/// <summary>
		/// NaN marks a fire date that has not been set.
		/// </summary>
		public double fireDateInSecs = double.NaN;
		
		public int csvRow;
		
		public string confirmLabel;
		
		public string message;
		
		public object extraParams;
		
		public string title;
		
		public int androidId;
		
		public virtual string toJSON()
		{
			// extraParams is stringified separately and stored as a JSON string inside the outer
			// object; parseJSON undoes this with a second parse.
			object obj = Object_fn.Object(
				new string[]{"id", "type", "fireDateInSecs", "message", "extraParams", "title", "androidId"},
				new object[]{id, type, fireDateInSecs, message, JSON.stringify(extraParams), title, androidId});
			
			string json = JSON.stringify(obj);
			return json;
		}
		
		/// <summary>
		/// A null json yields a notification that holds only defaults (badge count 1, fire date
		/// NaN). Each field is read through a member getter that is created on first use and cached
		/// in CallSites.
		/// </summary>
		public static RxDeviceNotification parseJSON(string json)
		{
			RxDeviceNotification notif = new RxDeviceNotification();
			if (json != null)
			{
				object obj = JSON.parse(json);
                if (RxDeviceNotification.CallSites.Site0 == null)
                {
                    RxDeviceNotification.CallSites.Site0 = new PSGetMember("id");
                }
                notif.id = RxDeviceNotification.CallSites.Site0.GetMemberImplicitToString(obj);
                if (RxDeviceNotification.CallSites.Site1 == null)
                {
                    RxDeviceNotification.CallSites.Site1 = new PSGetMember("type");
                }
                notif.type = RxDeviceNotification.CallSites.Site1.GetMemberImplicitToString(obj);
                if (RxDeviceNotification.CallSites.Site2 == null)
                {
                    RxDeviceNotification.CallSites.Site2 = new PSGetMember("fireDateInSecs");
                }
                notif.fireDateInSecs = RxDeviceNotification.CallSites.Site2.GetMemberToNumber(obj);
                if (RxDeviceNotification.CallSites.Site3 == null)
                {
                    RxDeviceNotification.CallSites.Site3 = new PSGetMember("message");
                }
                notif.message = RxDeviceNotification.CallSites.Site3.GetMemberImplicitToString(obj);
                if (RxDeviceNotification.CallSites.Site4 == null)
                {
                    RxDeviceNotification.CallSites.Site4 = new PSGetMember("extraParams");
                }
				// Must stay in step with toJSON: this member holds a JSON string, not an object,
				// so it is parsed again here.
				notif.extraParams = JSON.parse(RxDeviceNotification.CallSites.Site4.GetMemberToString(obj));
                if (RxDeviceNotification.CallSites.Site5 == null)
                {
                    RxDeviceNotification.CallSites.Site5 = new PSGetMember("title");
                }
                notif.title = RxDeviceNotification.CallSites.Site5.GetMemberImplicitToString(obj);
                if (RxDeviceNotification.CallSites.Site6 == null)
                {
                    RxDeviceNotification.CallSites.Site6 = new PSGetMember("androidId");
                }
                notif.androidId = RxDeviceNotification.CallSites.Site6.GetMemberToInt(obj);
			}
			return notif;
		}

        private static class CallSites
        {
            public static PSGetMember Site0;
            public static PSGetMember Site1;
            public static PSGetMember Site2;
            public static PSGetMember Site3;
            public static PSGetMember Site4;
            public static PSGetMember Site5;
            public static PSGetMember Site6;
        }
    }
}
