// Stand-in for Android.App.Service of Mono.Android (Xamarin.Android): an app component without a screen, with
// the lifecycle callbacks the system calls.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
	public abstract class Service : ContextWrapper
	{
		protected Service()
		{
		}

		protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public abstract IBinder OnBind(Intent intent);

		public virtual void OnCreate()
		{
		}

		public virtual void OnStart(Intent intent, int startId)
		{
		}

		public virtual void OnDestroy()
		{
		}
	}
}
