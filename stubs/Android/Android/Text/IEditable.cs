// Stand-in for Android.Text.IEditable of Mono.Android (Xamarin.Android): text that can be changed in place.
using Java.Lang;

namespace Android.Text
{
	public interface IEditable : ISpanned
	{
		IEditable Replace(int st, int en, ICharSequence source, int start, int end);
		IEditable Append(ICharSequence text);
		void Clear();
	}
}
