// Stand-in for Java.Lang.Object of Mono.Android: the managed peer of a Java object. Its Handle names the
// object in the JNIEnv stand-in (see Android/Runtime/JNIEnv.cs), which keeps the peer so that a handle
// coming back from a call maps to the same managed object.
using System;
using System.Reflection;
using Android.Runtime;

namespace Java.Lang
{
	[Register ("java/lang/Object", DoNotGenerateAcw = true)]
	public class Object : IJavaObject, IDisposable
	{
		IntPtr handle;

		/// <summary>A managed subclass creates its own Java object (its callable wrapper).</summary>
		public Object ()
		{
			SetHandle (JNIEnv.StartCreateInstance (GetType (), "()V"), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, "()V");
		}

		/// <summary>Wraps an existing Java object; IntPtr.Zero leaves the peer without one, for the subclass to create.</summary>
		public Object (IntPtr handle, JniHandleOwnership transfer)
		{
			SetHandle (handle, transfer);
		}

		public IntPtr Handle {
			get { return handle; }
		}

		protected virtual IntPtr ThresholdClass {
			get { return JNIEnv.FindClass ("java/lang/Object"); }
		}

		protected virtual Type ThresholdType {
			get { return typeof (Java.Lang.Object); }
		}

		protected void SetHandle (IntPtr value, JniHandleOwnership transfer)
		{
			if (handle != IntPtr.Zero)
				JNIEnv.UnregisterPeer (handle, this);
			handle = value;
			if (value != IntPtr.Zero)
				JNIEnv.RegisterPeer (value, this);
		}

		public void Dispose ()
		{
			Dispose (true);
			if (handle != IntPtr.Zero)
				JNIEnv.UnregisterPeer (handle, this);
			handle = IntPtr.Zero;
			GC.SuppressFinalize (this);
		}

		protected virtual void Dispose (bool disposing)
		{
		}

		public static T GetObject<T> (IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer)
			where T : class, IJavaObject
		{
			return GetObject<T> (handle, transfer);
		}

		public static T GetObject<T> (IntPtr handle, JniHandleOwnership transfer)
			where T : class, IJavaObject
		{
			return (T) (object) GetObject (handle, transfer, typeof (T));
		}

		/// <summary>
		/// The managed peer of a handle: the object registered for it, else a new wrapper of the asked type
		/// (an interface is wrapped by its Invoker class, as named in its [Register]). IntPtr.Zero gives null.
		/// </summary>
		public static IJavaObject GetObject (IntPtr handle, JniHandleOwnership transfer, Type type)
		{
			if (handle == IntPtr.Zero)
				return null;
			var peer = JNIEnv.PeekPeer (handle);
			if (peer != null && (type == null || type.IsInstanceOfType (peer))) {
				if (transfer == JniHandleOwnership.TransferLocalRef && peer.Handle != handle)
					JNIEnv.DeleteLocalRef (handle);
				return peer;
			}
			var wrapper = type == null || type == typeof (IJavaObject) ? typeof (Java.Lang.Object) : type;
			if (JNIEnv.PeekValue (handle) is string && wrapper.IsAssignableFrom (typeof (Java.Lang.String)))
				wrapper = typeof (Java.Lang.String);
			else if (wrapper.IsInterface || wrapper.IsAbstract)
				wrapper = InvokerOf (wrapper);
			if (wrapper == null)
				throw new InvalidCastException ("No wrapper type for " + type.FullName);
			return (IJavaObject) Activator.CreateInstance (wrapper, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
				null, new object[] { handle, transfer }, null);
		}

		static Type InvokerOf (Type type)
		{
			var reg = type.GetCustomAttribute<RegisterAttribute> (false);
			if (reg != null && !string.IsNullOrEmpty (reg.Connector)) {
				var t = type.Assembly.GetType (reg.Connector.Replace ('/', '+'), false);
				if (t != null)
					return t;
			}
			var name = type.FullName;
			return type.Assembly.GetType (name + "Invoker", false);
		}

		public override string ToString ()
		{
			return GetType ().FullName + "@" + handle.ToString ("x");
		}
	}
}
