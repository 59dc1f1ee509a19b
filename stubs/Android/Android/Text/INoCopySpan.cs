// Stand-in for Android.Text.INoCopySpan of Mono.Android (Xamarin.Android): a marker for spans not copied with text.
using Android.Runtime;

namespace Android.Text
{
	public interface INoCopySpan : IJavaObject
	{
	}
}
