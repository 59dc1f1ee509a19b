using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using com.torvator.elrato.shared;
using engine.core;
using game.ui.core;
using game.ui3d.core;
using Xunit;

namespace Elrato.Tests.App
{
	public class BootTests
	{
		// The app started as stubs/Host starts it (MainActivity's OnCreate, OnStart, OnResume, then GLView1's frames on
		// the main thread, 60 a second), with the game's servers (stubs/Server) running in this process, boots through
		// every stage to its first screen, the welcome screen, within a minute and logs no error on the way.
		[Fact]
		public void Boot_ReachesTheWelcomeScreen_WithoutErrors()
		{
			string assets = Path.Combine(AppContext.BaseDirectory, "assets");
			string storage = Path.Combine(Path.GetTempPath(), "elrato-boot-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("PLAYSCRIPT_APP_DIR", assets);
			Environment.SetEnvironmentVariable("PLAYSCRIPT_STORAGE", storage);
			// The runtime reads both once per process: nothing before this test may have asked for them.
			Assert.Equal(assets, flash.filesystem.File.ApplicationDirectoryPath);
			Assert.Equal(Path.Combine(storage, "Cache"), flash.filesystem.File.cacheDirectory.nativePath);

			// The game's log: its errors, and the boot stage last started (RxLoaderProgress logs "Start: <stage>").
			var errors = new List<string>();
			string stage = null;
			bool listening = true;
			RxLog.RegisterListener(new Action<string, string, object, string, int>((type, message, data, stackTrace, timestamp) =>
			{
				if (!listening)
					return;
				if (type != "INFO")
					errors.Add(type + ": " + message);
				else if (message.StartsWith("Start: "))
					stage = message.Substring("Start: ".Length);
			}), _root.Vector_fn.Vector<string>(new string[] { "TERMINATED", "EXCEPTION", "ERROR", "INFO" }));

			Action stopServers = Server.Program.Start(new Server.Http.Settings { ContentFolder = Path.Combine(assets, "cdn") });
			SynchronizationContext context = SynchronizationContext.Current;
			var looper = new Host.Program.MainLooper();
			SynchronizationContext.SetSynchronizationContext(looper);
			MainActivity activity = null;
			try
			{
				activity = TheApp.Create();
				TheApp.Instrumentation.CallActivityOnStart(activity);
				TheApp.Instrumentation.CallActivityOnResume(activity);

				var clock = Stopwatch.StartNew();
				long frame = Host.Program.RunFrames(activity, looper,
					ran => !WelcomeScreenShown() && errors.Count == 0 && clock.Elapsed < TimeSpan.FromSeconds(60));

				Assert.Empty(errors);
				Assert.True(WelcomeScreenShown(), "no welcome screen after " + frame + " frames; last stage started: " + stage);
				// The debug file (RxMain's) gives back the number the boot stored in it: this session's start time, in ms.
				Assert.InRange(game.RxMain.instance.GetDebugSharedObjectFile().GetNumber("creationDate"), RxDate.Now() - 120000, RxDate.Now());
			}
			finally
			{
				listening = false;
				if (activity != null)
				{
					// Not paused: past 45 minutes of this test process's runtime, the game ends the process on a suspend
					// (RxMainMobile.OnSuspend), as it ends the app on a device.
					TheApp.Instrumentation.CallActivityOnStop(activity);
					TheApp.Destroy(activity);
				}
				SynchronizationContext.SetSynchronizationContext(context);
				stopServers();
				// Loads still in flight may write to the storage after this; it goes when the process ends.
				AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
				{
					try { Directory.Delete(storage, true); }
					catch (IOException) { }
				};
			}
		}

		// An element's matrix turns by the rotation as set, a fraction of a degree too (a label's -45.7, a tween's steps).
		[Fact]
		public void AnElementsMatrix_TurnsByItsFractionalRotation()
		{
			var element = new RxUI3DElement();
			element.rotation = 45.7;
			Assert.Equal(Math.Sin(45.7 * Math.PI / 180), element.matrix.b, 9);
		}

		/// <summary>What the game itself asks: whether the welcome screen dialog is on the stage.</summary>
		static bool WelcomeScreenShown()
		{
			return Rx3DDialogManager.instance != null && RxUI.IsWelcomeScreenVisible();
		}
	}
}
