// Stand-in for Java.Lang.Throwable of Mono.Android: a Java exception seen from C# (a System.Exception with a Java peer).
using System;
using Android.Runtime;

namespace Java.Lang
{
	[Register ("java/lang/Throwable", DoNotGenerateAcw = true)]
	public class Throwable : System.Exception, IJavaObject
	{
		IntPtr handle;

		public Throwable ()
		{
		}

		public Throwable (string message) : base (message)
		{
		}

		public Throwable (string message, Throwable cause) : base (message, cause)
		{
		}

		public Throwable (IntPtr handle, JniHandleOwnership transfer) : base (JNIEnv.PeekValue (handle) as string ?? JNIEnv.GetClassNameFromInstance (handle))
		{
			this.handle = handle;
		}

		public IntPtr Handle {
			get { return handle; }
		}

		public void Dispose ()
		{
			Dispose (true);
			handle = IntPtr.Zero;
		}

		protected virtual void Dispose (bool disposing)
		{
		}
	}
}
