// Stand-in for Android.OS.IInterface of Mono.Android (android.os.IInterface): a Binder interface.
using Android.Runtime;

namespace Android.OS
{
	[Register ("android/os/IInterface")]
	public interface IInterface : IJavaObject
	{
		IBinder AsBinder ();
	}
}
