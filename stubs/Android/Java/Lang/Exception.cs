// Stand-in for Java.Lang.Exception of Mono.Android (java.lang.Exception).
using System;
using Android.Runtime;

namespace Java.Lang
{
	[Register ("java/lang/Exception", DoNotGenerateAcw = true)]
	public class Exception : Throwable
	{
		/// <summary>
		/// Handle stays zero here, while Mono.Android creates a Java peer.
		/// </summary>
		public Exception ()
		{
		}

		public Exception (string message) : base (message)
		{
		}

		public Exception (string message, Throwable cause) : base (message, cause)
		{
		}

		public Exception (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}
	}
}
