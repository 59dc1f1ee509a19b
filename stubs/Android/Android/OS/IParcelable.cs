// Stand-in for Android.OS.IParcelable of Mono.Android (Xamarin.Android): an object an Intent or Bundle can carry.
// Nothing is marshalled here, so it has none of the real interface's writing members.
using Android.Runtime;

namespace Android.OS
{
	public interface IParcelable : IJavaObject
	{
	}
}
