// Stand-in for Android.Graphics.Drawables.Drawable of Mono.Android (Xamarin.Android). The app imports the
// Android.Graphics.Drawables namespace (008_game's text input manager) and uses nothing in it.
namespace Android.Graphics.Drawables
{
	public abstract class Drawable : Java.Lang.Object
	{
	}
}
