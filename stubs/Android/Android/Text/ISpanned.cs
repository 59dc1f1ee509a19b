// Stand-in for Android.Text.ISpanned of Mono.Android (Xamarin.Android): text that may carry markup spans (none here).
using Java.Lang;

namespace Android.Text
{
	public interface ISpanned : ICharSequence
	{
	}
}
