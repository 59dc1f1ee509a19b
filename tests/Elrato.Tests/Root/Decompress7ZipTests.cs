using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using SharpCompress.Compressors.LZMA;
using Xunit;

namespace Elrato.Tests.Root
{
	public class Decompress7ZipTests
	{
		// 009_root's Decompress7Zip reads a .7z archive of one LZMA-compressed file (as the game's asset packs are)
		// and puts the file's bytes in place of the archive's, then says "complete" through the frame loop's queue.
		[Fact]
		public void Decode7ZipAsync_ReplacesTheArchiveWithTheFileItHolds()
		{
			var text = new StringBuilder();
			var random = new Random(7);
			for (int i = 0; i < 12000; i++)
				text.Append("row ").Append(i).Append(' ').Append(random.Next(100000)).Append('\n');
			byte[] content = Encoding.ASCII.GetBytes(text.ToString()); // larger than the decoder's 128KB window

			var input = new flash.utils.ByteArray();
			input.setRawArray(MakeArchive("table.txt", content));
			Assert.True(_root.Decompress7Zip.Is7ZipArchive(input));

			string outcome = null;
			var decompress = new _root.Decompress7Zip();
			decompress.addEventListener("complete", new Action<flash.events.Event>(e => outcome = e.type));
			decompress.addEventListener("ioError", new Action<flash.events.Event>(e => outcome = e.type));
			decompress.Decode7ZipAsync(input);
			var clock = Stopwatch.StartNew();
			while (outcome == null && clock.Elapsed < TimeSpan.FromSeconds(30))
			{
				flash.desktop.NativeApplication.RunQueuedActions();
				Thread.Sleep(5);
			}

			Assert.Equal("complete", outcome);
			Assert.Equal(content, input.getRawArray());
		}

		// A .7z archive as 7-Zip writes it with an uncompressed header: signature header, the LZMA stream (made with
		// SharpCompress's encoder), then the header describing one folder with one LZMA coder and one named file.
		static byte[] MakeArchive(string name, byte[] content)
		{
			byte[] properties;
			var packed = new MemoryStream();
			using (var encoder = new LzmaStream(LzmaEncoderProperties.Default, false, packed))
			{
				encoder.Write(content, 0, content.Length);
				properties = encoder.Properties;
			}
			byte[] stream = packed.ToArray();

			var h = new List<byte> { 0x01, 0x04, 0x06 };               // Header, MainStreamsInfo, PackInfo
			Number(h, 0);                                              // pack position
			Number(h, 1);                                              // one pack stream
			h.Add(0x09);                                               // Size
			Number(h, (ulong)stream.Length);
			h.AddRange(new byte[] { 0x00, 0x07, 0x0B });               // End, UnPackInfo, Folder
			Number(h, 1);                                              // one folder
			h.Add(0x00);                                               // not external
			Number(h, 1);                                              // one coder
			h.AddRange(new byte[] { 0x23, 0x03, 0x01, 0x01 });         // 3-byte id with properties: LZMA
			Number(h, (ulong)properties.Length);
			h.AddRange(properties);
			h.Add(0x0C);                                               // CodersUnPackSize
			Number(h, (ulong)content.Length);
			h.AddRange(new byte[] { 0x00, 0x08, 0x0A, 0x01 });         // End, SubStreamsInfo, CRC, all defined
			h.AddRange(BitConverter.GetBytes(Crc32(content)));
			h.AddRange(new byte[] { 0x00, 0x00, 0x05 });               // End, End, FilesInfo
			Number(h, 1);                                              // one file
			byte[] nameBytes = Encoding.Unicode.GetBytes(name + "\0");
			h.Add(0x11);                                               // Name
			Number(h, (ulong)nameBytes.Length + 1);
			h.Add(0x00);                                               // not external
			h.AddRange(nameBytes);
			h.AddRange(new byte[] { 0x00, 0x00 });                     // End, End
			byte[] header = h.ToArray();

			var start = new List<byte>();
			start.AddRange(BitConverter.GetBytes((ulong)stream.Length)); // next header offset
			start.AddRange(BitConverter.GetBytes((ulong)header.Length)); // next header size
			start.AddRange(BitConverter.GetBytes(Crc32(header)));

			var archive = new List<byte> { 0x37, 0x7A, 0xBC, 0xAF, 0x27, 0x1C, 0x00, 0x03 };
			archive.AddRange(BitConverter.GetBytes(Crc32(start.ToArray())));
			archive.AddRange(start);
			archive.AddRange(stream);
			archive.AddRange(header);
			return archive.ToArray();
		}

		// 7z's number: the leading 1 bits of the first byte count the little-endian bytes that follow it.
		static void Number(List<byte> output, ulong value)
		{
			byte first = 0, mask = 0x80;
			int extra;
			for (extra = 0; extra < 8; extra++)
			{
				if (value < (1UL << (7 * (extra + 1))))
				{
					first |= (byte)(value >> (8 * extra));
					break;
				}
				first |= mask;
				mask >>= 1;
			}
			output.Add(first);
			for (int i = 0; i < extra; i++)
				output.Add((byte)(value >> (8 * i)));
		}

		static uint Crc32(byte[] data)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return ~crc;
		}
	}
}
