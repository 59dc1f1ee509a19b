// Part of the Mono.Android stand-in: the root view of an activity's window (Android's content FrameLayout),
// which gives the views under it their window token and has the id android.R.id.content.
using Android.Content;

namespace Android.Views
{
	sealed class ContentFrame : ViewGroup
	{
		readonly Android.OS.IBinder m_windowToken;

		internal ContentFrame(Context context, Android.OS.IBinder windowToken) : base(context)
		{
			m_windowToken = windowToken;
			Id = Android.Resource.Id.Content;
		}

		internal override Android.OS.IBinder AttachedWindowToken
		{
			get { return m_windowToken; }
		}
	}
}
