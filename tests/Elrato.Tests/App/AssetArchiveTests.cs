using System;
using System.IO;
using Xunit;

namespace Elrato.Tests.App
{
	public class AssetArchiveTests
	{
		// The textures of the etc7z folders come as 7z archives, which RxFileLoader decodes (Decompress7Zip) before the
		// texture reads them (an archive left as it came is no texture: an error); what the first run downloaded, a
		// second run on the same storage reads from its download cache.
		[Fact]
		public void Archives_AreDecodedAtBoot_AndReadFromTheCacheOnTheNextRun()
		{
			string archive = Path.Combine(AppContext.BaseDirectory, "assets", "cdn", "engine", "etc7z", "dot_shadow.7z");
			Assert.True(_root.Decompress7Zip.Is7ZipArchive(File.ReadAllBytes(archive)));
			string storage = Path.Combine(Path.GetTempPath(), "elrato-archives-" + Guid.NewGuid().ToString("N"));
			try
			{
				// The first run is left as the user leaves it (at its frame count), so the next one starts clean.
				using (var run = HostRun.ToWelcomeScreen(storage, 1800))
				{
					run.WaitForAny("engine/etc7z/dot_shadow.7z");
					run.WaitFor("MainActivity OnDestroy", 60);
					Assert.Empty(run.Errors);
				}
				using (var run = HostRun.ToWelcomeScreen(storage))
				{
					Assert.Empty(run.Lines("server: [cdn]"));
					Assert.Empty(run.Errors);
				}
			}
			finally
			{
				try { Directory.Delete(storage, true); }
				catch (IOException) { }
			}
		}
	}
}
