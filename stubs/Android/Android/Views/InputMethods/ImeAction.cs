// Stand-in for Android.Views.InputMethods.ImeAction of Mono.Android (Xamarin.Android): the IME action of a text field.
namespace Android.Views.InputMethods
{
	public enum ImeAction
	{
		ImeNull = 0,
		Unspecified = 0,
		None = 1,
		Go = 2,
		Search = 3,
		Send = 4,
		Next = 5,
		Done = 6,
		Previous = 7,
		ImeMaskAction = 255,
	}
}
