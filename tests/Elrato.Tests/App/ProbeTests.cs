using System;
using Android.App;
using Android.Content;
using Android.Views;
using com.torvator.elrato.shared;
using Xunit;
using Xunit.Abstractions;

namespace Elrato.Tests.App
{
	public class ProbeTests
	{
		readonly ITestOutputHelper m_out;
		public ProbeTests(ITestOutputHelper o) { m_out = o; }

		[Fact]
		public void Probe()
		{
			var instrumentation = new Instrumentation();
			var activity = (MainActivity)instrumentation.NewActivity(typeof(MainActivity), null);
			instrumentation.CallActivityOnCreate(activity, null);
			instrumentation.CallActivityOnStart(activity);
			instrumentation.CallActivityOnResume(activity);
			var content = (ViewGroup)activity.FindViewById(Android.Resource.Id.Content);
			var view = (GLView1)content.GetChildAt(0);
			var sw = System.Diagnostics.Stopwatch.StartNew();
			Exception ex = null;
			try { view.RenderFrame(); } catch (Exception e) { ex = e; }
			m_out.WriteLine("frame took " + sw.ElapsedMilliseconds + " " + ex);
			m_out.WriteLine("pkg " + activity.PackageName);
		}
	}
}
