/*
 * Gives one install id, cached in statics and persisted in a shared object. A stored or native
 * Android device id is preferred, and a generated custom id is used otherwise.
 */
using System;
using _root;
using engine.hash;
using flash.system;
using engine.core;

using PlayScript.DynamicRuntime;
namespace engine.mobile {
	public class RxInstallationId: _root.Object {
		public RxInstallationId() {
		}
		
		/// <summary>
		/// Both ids are resolved on the first call, so a custom id is always created and saved even
		/// when a device id exists.
		/// </summary>
		public static string GetId() {
			if (s_customId == null) {
				s_customId = GetCustomId();
			}
			if (s_deviceId == null) {
				s_deviceId = GetDeviceId();
			}
			return ((s_deviceId == null) ? s_customId : s_deviceId);
		}
		
		private static string GetCustomId() {
			string id = null;
			object data = RxSharedObject.GetData(s_sharedObjectKey);
			if ((PSConverter.ToBoolean(data) && PlayScript.Dynamic.hasOwnProperty(data, "id"))) {
				string idStr = new PSGetIndex().GetIndexImplicitToString(data, "id");
				// A stored id shorter than 32 characters is treated as missing, and a new one is
				// generated.
				if (((idStr != null) && (idStr.Length >= 32))) {
					id = idStr;
				}
			}
			if (id == null) {
				id = GetCustomGUID();
				// The new id is saved only if AcquireData returns data, and ReleaseData is called
				// only in that case. Otherwise it lasts for the session alone.
				data = RxSharedObject.AcquireData(s_sharedObjectKey);
				if (data != null) {
					new PSSetIndex().SetIndexToString(data, "id", id);
					RxSharedObject.ReleaseData(s_sharedObjectKey);
				}
			}
			return id;
		}
		
		/// <summary>
		/// Hashes the current time, a random number and Capabilities.serverString with SHA-1, so
		/// each call gives a different id.
		/// </summary>
		private static string GetCustomGUID() {
			Date now = new Date();
			double t = now.getTime();
			double r = _root.Math.random() * double.MaxValue;
			string s = Capabilities.serverString as string;
			RxSHA1 hash = RxSHA1.ComputeFromString("" + PSConverter.ImplicitToString((object)t) + PSConverter.ImplicitToString((object)r) + s);
			return hash.toString();
		}
		
		private static string GetDeviceId() {
			string id = null;
			object data = RxSharedObject.GetData(s_sharedObjectKey);
			if ((PSConverter.ToBoolean(data) && PlayScript.Dynamic.hasOwnProperty(data, "vid"))) {
				string idStr = new PSGetIndex().GetIndexImplicitToString(data, "vid");
				if (((idStr != null) && (idStr.Length > 0))) {
					id = idStr;
				}
			}
			if (id == null) {
				string s_id = null;
				// A ReferenceError from the native extension call is swallowed, leaving the id
				// null so that GetId falls back to the custom id.
				try {
					s_id = ANE.AirDeviceId.getInstance().getAndroidId();
				} catch (_root.ReferenceError) {
				}
				if (s_id != null) {
					id = s_id;
					data = RxSharedObject.AcquireData(s_sharedObjectKey);
					if (data != null) {
						new PSSetIndex().SetIndexToString(data, "vid", id);
						RxSharedObject.ReleaseData(s_sharedObjectKey);
					}
				}
			}
			return id;
		}
		
		private const string s_sharedObjectKey = "com.torvator.engine.RxMobileInstallationId";
		
		private static string s_customId;
		
		private static string s_deviceId;
	}
}
