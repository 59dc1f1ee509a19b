// Stand-in for Android.Content.PM.PackageManager of Mono.Android (Xamarin.Android). The "installed package" is
// the running program: an activity's info comes from its class and its [Activity] attribute. No meta-data is
// declared for any activity in this app, so MetaData stays null as on Android.
using System;
using System.Reflection;

namespace Android.Content.PM
{
	public class PackageManager : Java.Lang.Object
	{
		readonly string m_packageName;

		public PackageManager(string packageName)
		{
			m_packageName = packageName;
		}

		public class NameNotFoundException : Exception
		{
			public NameNotFoundException(string name) : base(name)
			{
			}
		}

		public virtual ActivityInfo GetActivityInfo(ComponentName component, PackageInfoFlags flags)
		{
			Type type = component != null ? component.ComponentType : null;
			if (type == null || !typeof(Android.App.Activity).IsAssignableFrom(type))
				throw new NameNotFoundException(component != null ? component.ClassName : "null");
			var info = new ActivityInfo
			{
				Name = component.ClassName,
				PackageName = component.PackageName ?? m_packageName,
			};
			var attribute = type.GetCustomAttribute<Android.App.ActivityAttribute>(false);
			if (attribute != null)
				info.ScreenOrientation = attribute.ScreenOrientation;
			return info;
		}
	}
}
