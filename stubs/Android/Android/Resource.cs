// Stand-in for Android.Resource of Mono.Android (Xamarin.Android): ids of the platform's own resources.
namespace Android
{
	public sealed class Resource
	{
		public sealed class Id
		{
			public const int Content = 16908290;
		}

		public sealed class Layout
		{
			public const int SimpleListItem1 = 17367043;
		}
	}
}
