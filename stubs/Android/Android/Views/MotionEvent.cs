// Stand-in for Android.Views.MotionEvent of Mono.Android (Xamarin.Android): one touch of the screen (a finger down,
// moved or up) at a point in pixels.
namespace Android.Views
{
	public class MotionEvent : Java.Lang.Object
	{
		readonly MotionEventActions m_action;
		readonly float m_x;
		readonly float m_y;

		MotionEvent(MotionEventActions action, float x, float y)
		{
			m_action = action;
			m_x = x;
			m_y = y;
		}

		public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState)
		{
			return new MotionEvent(action, x, y);
		}

		public MotionEventActions Action
		{
			get { return m_action; }
		}

		public float GetX()
		{
			return m_x;
		}

		public float GetY()
		{
			return m_y;
		}
	}
}
