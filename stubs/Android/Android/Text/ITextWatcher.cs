// Stand-in for Android.Text.ITextWatcher of Mono.Android (Xamarin.Android): told before, during and after a text changes.
using Java.Lang;

namespace Android.Text
{
	public interface ITextWatcher : INoCopySpan
	{
		void AfterTextChanged(IEditable s);
		void BeforeTextChanged(ICharSequence s, int start, int count, int after);
		void OnTextChanged(ICharSequence s, int start, int before, int count);
	}
}
