// Stand-in for Android.OS.IBinder of Mono.Android (android.os.IBinder): the handle of a Binder object.
using Android.Runtime;

namespace Android.OS
{
	[Register ("android/os/IBinder")]
	public interface IBinder : IJavaObject
	{
	}
}
