// Stand-in for Android.Text.IInputFilter of Mono.Android (Xamarin.Android): filters text going into an editable;
// null from FilterFormatted keeps the source as it is, anything else replaces it.
using Android.Runtime;
using Java.Lang;

namespace Android.Text
{
	public interface IInputFilter : IJavaObject
	{
		ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
	}
}
