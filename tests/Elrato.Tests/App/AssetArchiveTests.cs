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

		// An archive whose compressed bytes came corrupted decodes to nothing: its decoder reports ioError, not complete.
		[Fact]
		public void CorruptArchive_IsReportedAsAnIOError()
		{
			byte[] bytes = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "assets", "cdn", "engine", "etc7z", "dot_shadow.7z"));
			for (int i = 40; i < 52; i++)
				bytes[i] ^= 0xFF; // the compressed stream runs from byte 32 for 20 bytes
			var data = new flash.utils.ByteArray();
			data.setRawArray(bytes);
			string result = null;
			var decoder = new _root.Decompress7Zip();
			decoder.addEventListener("complete", new Action<flash.events.Event>(e => result = e.type));
			decoder.addEventListener("ioError", new Action<flash.events.Event>(e => result = e.type));
			decoder.Decode7ZipAsync(data);
			for (int wait = 0; result == null && wait < 100; wait++)
			{
				System.Threading.Thread.Sleep(50);
				flash.desktop.NativeApplication.RunQueuedActions();
			}
			Assert.Equal("ioError", result);
			Assert.Equal(0u, data.length);
		}

		// A PVR texture's header gives the height before the width: a texture 4 wide and 2 high parses as such.
		[Fact]
		public void PvrHeader_GivesTheWidthAndHeightInItsOrder()
		{
			var data = new flash.utils.ByteArray();
			data.endian = flash.utils.Endian.LITTLE_ENDIAN;
			// version, flags, format (DXT1), colour space, channel type, height, width, depth, surfaces, faces, mipmaps, metadata size
			foreach (uint word in new uint[] { 0x03525650u, 0, 7, 0, 0, 0, 2, 4, 1, 1, 1, 1, 0 })
				data.writeUnsignedInt(word);
			var pvr = new engine.graphics.texture.RxPVR();
			Assert.True(pvr.Parse(data, "texture.pvr"));
			Assert.Equal(4u, pvr.GetWidth());
			Assert.Equal(2u, pvr.GetHeight());
		}
	}
}
