// Stand-in for Android.Runtime.JNINativeWrapper of Mono.Android, which wraps a callback that Java calls so
// that a managed exception does not cross into the VM. With no VM to call it, the delegate is handed back as is.
using System;

namespace Android.Runtime
{
	public static class JNINativeWrapper
	{
		public static Delegate CreateDelegate (Delegate dlg)
		{
			if (dlg == null)
				throw new ArgumentNullException ("dlg");
			return dlg;
		}
	}
}
