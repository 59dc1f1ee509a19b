// Stand-in for Android.App.Notification and Notification.Builder of Mono.Android (Xamarin.Android): a notification
// holds what its builder was given.
namespace Android.App
{
	public class Notification : Java.Lang.Object
	{
		public NotificationFlags Flags;
		public int Icon;
		public PendingIntent ContentIntent;
		public long When;

		/// <summary>The title and text the builder was given (the real class keeps them in its extras).</summary>
		public string ContentTitle { get; internal set; }
		public string ContentText { get; internal set; }

		public class Builder : Java.Lang.Object
		{
			readonly Android.Content.Context m_context;
			string m_title;
			string m_text;
			int m_smallIcon;
			PendingIntent m_contentIntent;

			public Builder(Android.Content.Context context)
			{
				m_context = context;
			}

			public Builder SetContentTitle(string title)
			{
				m_title = title;
				return this;
			}

			public Builder SetContentText(string text)
			{
				m_text = text;
				return this;
			}

			public Builder SetSmallIcon(int icon)
			{
				m_smallIcon = icon;
				return this;
			}

			public Builder SetContentIntent(PendingIntent intent)
			{
				m_contentIntent = intent;
				return this;
			}

			public Notification Build()
			{
				return new Notification
				{
					ContentTitle = m_title,
					ContentText = m_text,
					Icon = m_smallIcon,
					ContentIntent = m_contentIntent,
					When = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
				};
			}
		}
	}
}
