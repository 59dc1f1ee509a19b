using PlayScript;
using _root;
namespace engine.core
{
	/// <summary>Helper class for SharedObjects.</summary><remarks>This class provides a common set of tools for working with local storage. In addition to the standard local storage features (named data access and flush notification), this class provides locked shared data acquisition to prevent several objects from requesting use of the same chunk of data at once.</remarks><playerversion>Flash 9</playerversion><langversion>ActionScript 3.0</langversion>
	public class RxSharedObject : global::_root.Object
	{
		/// <summary>Constant indicating that a flush attempt has successfully completed.</summary>
		public const int FLUSH_SUCCEEDED = 0;
		/// <summary>Constant indicating that a flush attempt is still in progress, pending user approval of a storage request.</summary>
		public const int FLUSH_PENDING = 1;
		/// <summary>Constant indicating that there was an error or failure flushing the specified data.</summary>
		public const int FLUSH_FAILED = 2;
		/// <summary>Hash tracking any data that is in use by external calls, to enforce exclusivity.</summary>
		private static dynamic s_cache = new _root.Object();
		/// <summary>Cached handlers for the weakly referenced event listeners.</summary>
		private static global::System.Action<flash.events.AsyncErrorEvent> s_asyncErrorHandler;
		/// <summary>
		/// The same delegate instances are reused for every registration so a repeated
		/// addEventListener on one shared object matches the existing listener instead of stacking
		/// duplicates.
		/// </summary>
		private static global::System.Action<flash.events.NetStatusEvent> s_netStatusHandler;


		/// <summary>Acquires and returns the data associated with an object type, without applying exclusivity.</summary><playerversion>Flash 9</playerversion><langversion>ActionScript 3.0</langversion><param name="name">A String indicating the name of the stored data.</param><returns>An Object containing the current stored value of the specified object, or null if none was found.</returns>
		public static global::System.Object GetData(string name)
		{
			// Query local storage system
			flash.net.SharedObject data = GetSharedObject(name);

			// Connect to event handlers in order to flush out script errors
			if (data != null)
			{
				// Registered as weak listeners (last argument true), so the handlers never keep
				// the shared object alive on their own.
				data.addEventListener("AsyncError", s_asyncErrorHandler ?? (s_asyncErrorHandler = new global::System.Action<flash.events.AsyncErrorEvent>(OnAsyncErrorEvent)), false, 0, true);
				data.addEventListener("NetStatus", s_netStatusHandler ?? (s_netStatusHandler = new global::System.Action<flash.events.NetStatusEvent>(OnNetStatusEvent)), false, 0, true);

				// Return the found object
				return data.data;
			}

			// By default return null.
			return null;
		}
		
		/// <summary>Event handler for AsyncError events from the acquired shared object.</summary><param name="event">An AsyncErrorEvent containing the new details.</param>
		private static void OnAsyncErrorEvent(flash.events.AsyncErrorEvent @event)
		{
		}
		
		/// <summary>Event handler for NetStatus events from the acquired shared object.</summary><param name="event">A NetStatusEvent containing the new details.</param>
		private static void OnNetStatusEvent(flash.events.NetStatusEvent @event)
		{
		}
		
		/// <summary>Acquires and returns the data associated with an object type.</summary><playerversion>Flash 9</playerversion><langversion>ActionScript 3.0</langversion><param name="name">A String indicating the name of the stored data.</param><param name="clearFirst">An optional Boolean flag that, when set to true, indicates that the function ought to clear the stored object if it already exists. Otherwise, the stored value will remain in the same state and a reference to the acquired data returned.</param><returns>An Object containing the current stored value of the specified object, or null if locking fails.</returns>
		public static global::System.Object AcquireData(string name, bool clearFirst = (bool)(false))
		{
			// Check if the specified name is already in use
			if (Dynamic.hasOwnProperty(s_cache, name) == true && s_cache[name] != null)
			{
				// Return an error because the data must be acquired exclusively
				RxLog.Error("RxSharedObject: Access to shared object must be exclusive", new Object{{"name", name}});
				// Returning null here means a second caller gets nothing until ReleaseData or
				// Delete sets the entry back to null.
				return null;
			}

			// Query local storage system
			flash.net.SharedObject data = GetSharedObject(name, clearFirst);

			// Connect to event handlers in order to flush out script errors
			if (data != null)
			{
				// Listeners are attached before the object is stored in the cache, so a cached
				// entry always has its error and status handlers.
				data.addEventListener("AsyncError", s_asyncErrorHandler ?? (s_asyncErrorHandler = new global::System.Action<flash.events.AsyncErrorEvent>(OnAsyncErrorEvent)), false, 0, true);
				data.addEventListener("NetStatus", s_netStatusHandler ?? (s_netStatusHandler = new global::System.Action<flash.events.NetStatusEvent>(OnNetStatusEvent)), false, 0, true);

				// Mark the type as acquired in the local cache
				s_cache[name] = data;

				// Return the found object
				return data.data;
			}

			// By default return null.
			return null;
		}
		
		/// <summary>Releases the exclusive lock on the stored data, optionally flushing it first.</summary><playerversion>Flash 9</playerversion><langversion>ActionScript 3.0</langversion><param name="name">A String indicating the name of the stored data.</param><param name="callback">An optional function that indicates what method to call with the results of the flush. If not specified, the release will simply take place and the data will be available, if flush is set to true.</param><param name="reserveSpace">An optional integer that indicates how many bytes of local storage the shared object should request to ensure room for future data. Added for compatibility with the Flash shared object methods.</param><param name="flush">An optional bool that determines whether or not to flush the data to disk after releasing the lock. Defaults to true.</param><returns>A value indicating the result of the flush operation, if flush is true: either RxSharedObject.FLUSH_SUCCEEDED, RxSharedObject.FLUSH_PENDING or RxSharedObject.FLUSH_FAILED is returned. If flush is false, 0 is returned instead.</returns>
		public static int ReleaseData(string name, global::System.Delegate callback = null, int reserveSpace = (int)(0), bool flush = true)
		{
			// When flush is false this stays 0, which equals FLUSH_SUCCEEDED, so callers cannot
			// tell a skipped flush from a successful one by the value alone.
			int result = 0;

			// Flush the data if it hasn't already happened
			if (flush == true)
				result = FlushData(name, callback, reserveSpace);

			// Unmark the name as acquired
			if (Dynamic.hasOwnProperty(s_cache, name) == true)
				s_cache[name] = null;

			// Return whether or not the flush request succeeded, failed or is pending
			return result;
		}
		
		/// <summary>Immediately writes any pending modifications to the shared object to the associated local storage space on disk.</summary><playerversion>Flash 9</playerversion><langversion>ActionScript 3.0</langversion><param name="name">A String indicating the name of the acquired data to flush.</param><param name="callback">An optional function that indicates what method to call with the results of the flush. If not specified, the flush will simply take place without any notification issued.</param><param name="reserveSpace">An optional integer that indicates how many bytes of local storage the shared object should request to ensure room for future data. Added for compatibility with the Flash shared object methods.</param><returns>A value indicating the result of the flush operation: either RxSharedObject.FLUSH_SUCCEEDED, RxSharedObject.FLUSH_PENDING or RxSharedObject.FLUSH_FAILED is returned.</returns>
		public static int FlushData(string name, global::System.Delegate callback = null, int reserveSpace = (int)(0))
		{
			// Callback to notify once a pending flush has completed
			global::System.Delegate pendingCallback = null;

			// Check to see if the specified name is in use
			if (Dynamic.hasOwnProperty(s_cache, name) == false || s_cache[name] == null)
			{
				// Return an error because the flush will not work
				RxLog.Error("RxSharedObject: Unable to locate object to flush", new Object{{"name", name}});
				// Flushing requires a prior AcquireData; a name read only through GetData is never
				// cached and always fails here.
				return RxSharedObject.FLUSH_FAILED;
			}

			// Query local storage system
			flash.net.SharedObject data = s_cache[name] as flash.net.SharedObject;

			// Define callback for the error handler
			global::System.Delegate errHandler = new global::System.Action<flash.events.AsyncErrorEvent>((flash.events.AsyncErrorEvent @event) =>
			{
				// Send the callback a negative response, if any
				if (pendingCallback != null)
					pendingCallback.DynamicInvoke(false);
			});

			// Connect to event handlers in order to flush out script errors
			global::System.Delegate flushHandler = new global::System.Action<flash.events.NetStatusEvent>((flash.events.NetStatusEvent @event) =>
			{
				// Any status code other than exactly "SharedObject.Flush.Success", or an info
				// object with no code, is reported to the callback as false.
				bool success = @event.info.hasOwnProperty("code") && (((dynamic)@event.info).code as string) == "SharedObject.Flush.Success";

				// Send the callback a success only if the result is explicitly "SharedObject.Flush.Success"
				if (pendingCallback != null)
					pendingCallback.DynamicInvoke(success);
			});

			// Connect event handlers
			data.addEventListener("AsyncError", errHandler, false, 0, true);
			// These per-call handlers are also weak and new on every flush, so each FlushData call
			// adds another pair of listeners to the same object.
			data.addEventListener("NetStatus", flushHandler, false, 0, true);

			// Attempt to flush data to disk
			string state;
			
			// A thrown flush returns FLUSH_FAILED without logging and without invoking the
			// callback.
			try
			{
				state = data.flush(reserveSpace);
			}
			catch (System.Exception err)
			{
				Error e = Support.ConvertException(err);
				// The handlers stay attached, but pendingCallback is still null, so later events
				// from this attempt notify nobody.
				return RxSharedObject.FLUSH_FAILED;
			}

			// If the data has already been flushed on account of the reserve space value (it cannot exceed the runtime allocation), return true
			if (state == "flushed")
				return RxSharedObject.FLUSH_SUCCEEDED;

			// If the data is pending authorization, return pending
			if (state == "pending")
			{
				// Track the callback for when authorization is finally completed
				pendingCallback = callback;
				// pendingCallback is assigned only after flush returns, so the lambdas above see
				// it only for a pending result; for "flushed" the callback is never called.
				return RxSharedObject.FLUSH_PENDING;
			}

			// Error: Value was unknown
			RxLog.Warning("RxSharedObject: Unknown response to flush operation", new Object{{"result", state}});
			// Any state other than "flushed" or "pending" lands here, including a null result.
			return RxSharedObject.FLUSH_FAILED;
		}
		
		/// <summary>Deletes and removes the specified object from the shared object system.</summary><playerversion>Flash 9</playerversion><langversion>ActionScript 3.0</langversion><param name="name">A String indicating the name of the data to remove from the shared object system.</param>
		public static void Delete(string name)
		{
			// Clear the entry from the acquired object cache
			if (Dynamic.hasOwnProperty(s_cache, name) == true && s_cache[name] != null)
				s_cache[name] = null;

			// Query local storage system
			flash.net.SharedObject data = GetSharedObject(name);

			// Clear the object in the shared object system
			if (data != null)
				data.clear();
		}
		
		/// <summary>Requests a reference to the shared object matching the specified name and optionally clears the data contained within.</summary><param name="name">A String indicating the name of the shared object.</param><param name="clearFirst">An optional Boolean value indicating that the shared object ought to be cleared if it already exists, to avoid version conflicts.</param><returns> A SharedObject instance, which must be flushed to disk after being used. null is returned if the shared object couldn't be created.</returns>
		private static flash.net.SharedObject GetSharedObject(string name, bool clearFirst = (bool)(false))
		{
			// Stays null if getLocal throws, which callers treat as "no data".
			flash.net.SharedObject result = null;

			// Query local storage system
			try
			{
				// The "/" local path shares the object across everything under the site root; the
				// false argument requests a non-secure object.
				result = flash.net.SharedObject.getLocal(name, "/", false);
				
				if (result != null)
				{
					// Optionally clear any data first
					if (clearFirst == true)
						result.clear();
				}
			}
			catch (System.Exception err)
			{
				Error e = Support.ConvertException(err);
				// The exception is swallowed after logging, so callers only see a null return.
				RxLog.Error("RxSharedObject: Couldn't generate shared object", new Object{{"name", name}});
			}
			
			return result;
		}
	}
}
