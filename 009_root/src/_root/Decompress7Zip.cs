/*
 * Unpacks a 7-Zip archive held in a ByteArray and replaces the archive bytes with the single file
 * it contains. Decode7ZipAsync starts _decode on the thread pool, and _decode reports "complete"
 * or "ioError" through flash.net.URLLoader.enqueueAction. Decompress7ZipAsync walks a fixed header
 * layout and throws on any byte it does not expect, so it accepts only one pack stream, one
 * folder, one coder and one file. DecompressLZMAAsync runs the LZMA decoder using either one
 * shared static decoder and window, or a pooled pair. The pool is guarded by AltSemaphoreSlim plus
 * per-slot claim flags.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SevenZip.Compression.LZ;
using SevenZip.Compression.LZMA;

using _root;

using flash.events;
using flash.utils;

namespace _root {

public class Decompress7Zip: flash.events.EventDispatcher {

	/// <summary>
	/// MAIN_COMPRESSOR makes DecompressLZMAAsync use s_decoder and s_window with no semaphore or
	/// slot. SECONDARY_COMPRESSOR makes it take a pooled decoder and window.
	/// </summary>
	public const int MAIN_COMPRESSOR = 0;
	public const int SECONDARY_COMPRESSOR = 1;

	/// <summary>
	/// The MAIN_COMPRESSOR pair is one static instance shared by every caller, and nothing in this
	/// class serialises access to it.
	/// </summary>
	static SevenZip.Compression.LZMA.Decoder s_decoder = new SevenZip.Compression.LZMA.Decoder();
	static SevenZip.Compression.LZ.OutWindow s_window = new SevenZip.Compression.LZ.OutWindow().Create(1<<17); //128KB

	/// <summary>
	/// The members are compared as bytes, so their order gives the values: kEnd=0, kHeader=1,
	/// kMainStreamsInfo=4, kPackInfo=6, kUnPackInfo=7, kSize=9, kFolder=11 and
	/// kCodersUnPackSize=12.
	/// </summary>
	enum PropertyID {
		kEnd,
		kHeader,
		kArchiveProperties,
		kAdditionalStreamsInfo,
		kMainStreamsInfo,
		kFilesInfo,
		kPackInfo,
		kUnPackInfo,
		kSubStreamsInfo,
		kSize,
		kCRC,
		kFolder,
		kCodersUnPackSize,
		kNumUnPackStream,
		kEmptyStream,
		kEmptyFile,
		kAnti,
		kName,
		kCreationTime,
		kLastAccessTime,
		kLastWriteTime,
		kWinAttributes,
		kComment,
		kEncodedHeader
	}

	/// <summary>
	/// s_decoders, s_windows and s_freeQueue share one slot index. In s_freeQueue, 0 marks a slot
	/// as free and 1 marks it as claimed.
	/// </summary>
	static AltSemaphoreSlim s_semaphore;
	static SevenZip.Compression.LZMA.Decoder[] s_decoders;
	static SevenZip.Compression.LZ.OutWindow[] s_windows;
	static int[] s_freeQueue;
	/// <summary>
	/// Building this static field runs the DummyInit constructor as part of the class's static
	/// initialisation, and that constructor fills the semaphore and all three pool arrays.
	/// </summary>
	static DummyInit dummyInit = new DummyInit();
	class DummyInit {
		public DummyInit() {

			// The pool size is one less than the core count, clamped to 1..3. For example, 8 cores
			// give 3 slots, 2 cores give 1, and 1 core gives 0, which is raised to 1.
			int threads = Environment.ProcessorCount - 1;

			if (threads < 1) {
				threads = 1;
			} else if (threads > 3) {
				threads = 3;
			}

			s_semaphore = new AltSemaphoreSlim(threads);
			s_decoders = new SevenZip.Compression.LZMA.Decoder[threads];
			s_windows = new SevenZip.Compression.LZ.OutWindow[threads];
			s_freeQueue = new int[threads];
			for (int a = 0; a < threads; ++a) {
				s_decoders[a] = new SevenZip.Compression.LZMA.Decoder();
				s_windows[a] = new SevenZip.Compression.LZ.OutWindow().Create(1 << 17); // 128KB
				s_freeQueue[a] = 0;
			}

		}
	}
	/// <summary>
	/// Loops without waiting until a compare-exchange turns a 0 flag into 1, then returns that
	/// slot. Callers take the semaphore first, so a slot is free by the time they arrive here.
	/// </summary>
	public static int GetFreeDecoder() {
		for (;;) {
			for (int i = 0; i < s_freeQueue.Length; ++i) {
				if (Interlocked.CompareExchange(ref s_freeQueue[i], 1, 0) == 0) {
					return i;
				}
			}
		}
	}

	/// <summary>
	/// Clears the slot's flag so the next GetFreeDecoder call can claim it.
	/// </summary>
	public static void ReleaseDecoder(int freeDecoder) {
		Interlocked.Exchange(ref s_freeQueue[freeDecoder], 0);
	}
	#region Archive and container

	public static bool Is7ZipArchive(ByteArray bytes) {
		return Is7ZipArchive(bytes.getRawArray());
	}

	/// <summary>
	/// Compares the first six bytes with the fixed 7z signature. Inputs shorter than six bytes
	/// return false without being indexed.
	/// </summary>
	public static bool Is7ZipArchive(byte[] bytes)
	{
		return bytes.Length >= 6 && bytes[0] == 0x37 && bytes[1] == 0x7a && bytes[2] == 0xbc && bytes[3] == 0xaf && bytes[4] == 0x27 && bytes[5] == 0x1c;
	}

	#endregion

	#region Helper methods

	/// <summary>
	/// Decodes 7z's variable-length number, where each leading 1 bit of the first byte adds one
	/// little-endian byte. For example, 0x05 gives 5. The pair 0x85 0x10 gives ((0x85 &amp; 0x3F)
	/// &lt;&lt; 8) | 0x10 = 0x510 = 1296.
	/// </summary>
	static ulong ReadCodedLong(ByteArray input) {
		uint firstByte = (byte)input.readByte();
		if ((firstByte & 0x80) == 0)
			return firstByte & (0x80-1u);

		ulong resUInt64 = (byte)input.readByte();

		if ((firstByte & 0x40) == 0)
			return ((firstByte & (0x40-1u)) << 8) | resUInt64;
		resUInt64 |= (ulong)(byte)input.readByte() << 8;

		if ((firstByte & 0x20) == 0)
			return ((firstByte & (0x20-1u)) << 16) | resUInt64;
		resUInt64 |= (ulong)(byte)input.readByte() << 16;

		if ((firstByte & 0x10) == 0)
			return ((firstByte & (0x10-1u)) << 24) | resUInt64;
		resUInt64 |= (ulong)(byte)input.readByte() << 24;

		if ((firstByte & 0x8) == 0)
			return ((ulong)(firstByte & (0x8-1u)) << 32) | resUInt64;
		resUInt64 |= (ulong)(byte)input.readByte() << 32;

		if ((firstByte & 0x4) == 0)
			return ((ulong)(firstByte & (0x4-1u)) << 40) | resUInt64;
		resUInt64 |= (ulong)(byte)input.readByte() << 40;

		if ((firstByte & 0x2) == 0)
			return ((ulong)(firstByte & (0x2-1u)) << 48) | resUInt64;
		resUInt64 |= (ulong)(byte)input.readByte() << 48;

		if ((firstByte & 0x1) == 0)
			return resUInt64;

		resUInt64 |= (ulong)(byte)input.readByte() << 56;
		return resUInt64;
	}

	/// <summary>
	/// Reads two 32-bit halves, low half first, in whatever endian the ByteArray currently uses.
	/// Decompress7ZipAsync sets little-endian before calling it.
	/// </summary>
	static ulong ReadLong(ByteArray input) {
		ulong low = input.readUnsignedInt();
		ulong high = input.readUnsignedInt();
		return (high << 32) + low;
	}
 
	#endregion

	#region Accessor methods
 
	public void Decode7ZipAsync(ByteArray input) {
		//must do async in order for listeners to attach first, async/await calls sync on first call
		Task.Run(() => _decode(input));
	}

	/// <summary>
	/// All exceptions are caught here. On failure the input is cleared, and on success the input
	/// already holds the decompressed bytes. Either event is queued through URLLoader rather than
	/// dispatched from the worker thread.
	/// </summary>
	async void _decode(ByteArray input)
	{
		try {
			await Decompress7ZipAsync(input);
			flash.net.URLLoader.enqueueAction(DispatchComplete);
		} catch (Exception) {
			input.clear();
			flash.net.URLLoader.enqueueAction(DispatchIOError);
		}
	}

	void DispatchComplete() {
		dispatchEvent(new Event("complete", false, false));
	}

	void DispatchIOError() {
		dispatchEvent(new IOErrorEvent("ioError", false, false, string.Empty));
	}

	// Supports only one folder in archive
	async static Task<int> Decompress7ZipAsync(ByteArray input)
	{
		// The checks below run strictly in header order. The first byte that does not match stops
		// decoding with NotSupportedException or NotImplementedException.
		if (!Is7ZipArchive(input.getRawArray()))
			throw new NotSupportedException();

		// Must be set before ReadLong and readUnsignedInt, because the 7z header fields are
		// little-endian.
		input.endian = Endian.LITTLE_ENDIAN;
		input.position = 6;

		// Only the version bytes 0 then 3 are accepted.
		if (input.readByte() != 0) throw new NotImplementedException();
		if (input.readByte() != 3) throw new NotImplementedException();

		//first parse SignatureHeader
		input.readUnsignedInt();
		// Of the start-header CRC, next-header offset, next-header size and its CRC, only the
		// offset is kept.
		var nextHeaderOffset = ReadLong(input);
		ReadLong(input);
		input.readUnsignedInt();

		//then can access encoded header info
		input.position = (uint)nextHeaderOffset + 32; //skip SignatureHeader as we already processed that

		// Offsets count from the end of the 32-byte signature header (6+2+4+8+8+4), which explains
		// the +32 used just before this read.
		int p = input.readByte();
		if (p != (byte)PropertyID.kHeader) throw new NotImplementedException();

		p = input.readByte();
		if (p != (byte)PropertyID.kMainStreamsInfo) throw new NotImplementedException();

		p = input.readByte();
		if (p != (byte)PropertyID.kPackInfo) throw new NotImplementedException();

		// packPosition is also relative to the end of the signature header, so the input stream
		// later starts at packPosition + 32.
		var packPosition = ReadCodedLong(input);
		var numPackStreams = ReadCodedLong(input);          // 0x1
		if (numPackStreams != 1) throw new NotImplementedException();

		//prepare to read streams

		p = input.readByte();                               // kPackSize
		if (p != (byte)PropertyID.kSize) throw new NotImplementedException();
		var compressedLength = ReadCodedLong(input);

		p = input.readByte();                               // kEnd
		if (p != (byte)PropertyID.kEnd) throw new NotImplementedException();

		p = input.readByte();                               // kCodersInfo
		if (p != (byte)PropertyID.kUnPackInfo) throw new NotImplementedException();

		p = input.readByte();                               // kFolder (bool that kCodersInfo has 0x0b [10 11] or 0x01)
		if (p != (byte)PropertyID.kFolder) throw new NotImplementedException();

		var folderCount = ReadCodedLong(input);             // 0x1
		if (folderCount != 1) throw new NotImplementedException();

		p = input.readByte();
		if (p != (byte)0x00) throw new NotImplementedException();

		var folderUnpackCount = ReadCodedLong(input);       // 0x1 
		if (folderUnpackCount != 1) throw new NotImplementedException();

		p = input.readByte();                               // kNextCodecFlag (8 when multiple streams)
		if (p != (byte)0x23) throw new NotImplementedException();

		// The three bytes after the coder flag are read, and the method continues only if the
		// first of them is non-zero.
		var unknown = new byte[3];
		input.readBytes(unknown,0,3);
		if (unknown[0] == 0x00) throw new NotImplementedException();

		var prop1Count = ReadCodedLong(input);              // 5
		if (prop1Count != 5) throw new NotImplementedException();

		// These five bytes are passed unchanged to the LZMA decoder as its properties.
		var prop1 = new byte[5];
		input.readBytes(prop1, 0, 5);

		p = input.readByte();                               // kCodersUnPackSize
		if (p != (byte)PropertyID.kCodersUnPackSize) throw new NotImplementedException();

		var uncompressedLength = ReadCodedLong(input);

		p = input.readByte();                               // kEnd (3.97?)
		if (p != (byte)PropertyID.kEnd) throw new NotImplementedException();

		p = input.readByte();                               // kSubStreamsInfo
		if (p != (byte)0x08) throw new NotImplementedException();

		p = input.readByte();                               // kCRC
		if (p != (byte)0x0A) throw new NotImplementedException();

		p = input.readByte();                               // kOneFalse
		if (p != (byte)0x01) throw new NotImplementedException();

		input.readUnsignedInt();               // CRC

		p = input.readByte();                               // kEnd
		if (p != (byte)0x00) throw new NotImplementedException();

		p = input.readByte();                               // kEnd
		if (p != (byte)0x00) throw new NotImplementedException();
		// End of main header

		//This is what we read from header

		p = input.readByte();                               // kFilesInfo
		if (p != (byte)PropertyID.kFilesInfo) throw new NotImplementedException();

		var numFiles = ReadCodedLong(input);                // 0x1
		if (numFiles != 1) throw new NotImplementedException();

		var dataStream = new ByteArray();
		dataStream.mLeakDebug = "r 7zip 381";
		// The output buffer is sized up front to the unpacked size declared in the header, so the
		// writable MemoryStream over its array cannot grow beyond it.
		dataStream.length = (uint)uncompressedLength;

		// A read-only view of only the packed bytes, so the archive array is not copied.
		var inStream = new MemoryStream(input.getRawArray(), (int)packPosition + 32, (int)compressedLength, false);
		var outStream = new MemoryStream(dataStream.getRawArray(), true);
		await DecompressLZMAAsync(inStream, (int)uncompressedLength, prop1, outStream, Decompress7Zip.SECONDARY_COMPRESSOR).ConfigureAwait(false);

		input.mLeakDebug = "r 7zip 396";
		// The decompressed array becomes the input's backing array, so callers holding this
		// ByteArray now see the file contents.
		input.setRawArray(dataStream.getRawArray());
		dataStream.clear();

		// _decode awaits this value and discards it.
		return (int)uncompressedLength;
	}

	/// <summary>
	/// A SECONDARY_COMPRESSOR call waits on the semaphore before claiming a slot. After decoding,
	/// it frees the slot before releasing the semaphore, so any later semaphore grant finds a free
	/// slot.
	/// </summary>
	async public static Task DecompressLZMAAsync(Stream inStream, int uncompressedSize, byte[] properties, MemoryStream outStream, int compressor) {
		var decoder = s_decoder;
		var window = s_window;
		int freeDecoder = -1;
		if (compressor == SECONDARY_COMPRESSOR) {
			await s_semaphore.WaitAsync().ConfigureAwait(false);
			freeDecoder = GetFreeDecoder();
			decoder = s_decoders[freeDecoder];
			window = s_windows[freeDecoder];
		}
		try {
			// Decoding runs synchronously on the calling thread, and the window is reused across
			// calls.
			decoder.Code(inStream, outStream, 0, uncompressedSize, window, properties);
		} catch (Exception) {
			// Truncates the output before rethrowing, so a failed decode leaves no partial data.
			outStream.SetLength(0);
			throw;
		} finally {
			if (compressor == SECONDARY_COMPRESSOR) {
				ReleaseDecoder(freeDecoder);
				s_semaphore.Release();
			}
		}
	}

	#endregion
}

/// <summary>
/// An async counting semaphore. If the count is positive, WaitAsync takes one and returns a
/// completed task; otherwise it queues a pending task in FIFO order.
/// </summary>
class AltSemaphoreSlim {

	static readonly Task s_completed = Task.FromResult(true);
	/// <summary>
	/// The field is static, so every instance shares this queue and uses it as the lock object.
	/// </summary>
	static readonly System.Collections.Generic.Queue<TaskCompletionSource<bool>> m_waiters =
		new System.Collections.Generic.Queue<TaskCompletionSource<bool>>();
	int m_currentCount = 1;

	public AltSemaphoreSlim(int initialCount) {
		m_currentCount = initialCount;
	}

	public Task WaitAsync() {
		lock (m_waiters) {
			if (m_currentCount > 0) {
				--m_currentCount;
				return s_completed;
			}
			var waiter = new TaskCompletionSource<bool>();
			m_waiters.Enqueue(waiter);
			return waiter.Task;
		}
	}

	/// <summary>
	/// Hands the permit straight to the oldest waiter without raising the count. The count rises
	/// only when nobody is waiting.
	/// </summary>
	public void Release() {
		TaskCompletionSource<bool> toRelease = null;
		lock (m_waiters) {
			if (m_waiters.Count > 0) {
				toRelease = m_waiters.Dequeue();
			} else {
				++m_currentCount;
			}
		}
		if (toRelease != null) {
			// Completed outside the lock, so continuations that run inline do not execute while
			// the lock is held.
			toRelease.SetResult(true);
		}
	}
}

}

namespace flash.events
{
	public class InvokeEvent : Event
	{
		public const string INVOKE = "invoke";

		public InvokeEvent(string type, bool bubbles = false, bool cancelable = false, _root.Array arguments = null)
			: base(type, bubbles, cancelable)
		{
			this.arguments = arguments;
		}

		/// <summary>
		/// Carries the values passed with the invoke event. It is null when none are given.
		/// </summary>
		virtual public _root.Array arguments { get; set;  }
	}
}

namespace flash.events
{

	public class MemoryWarningEvent : Event
	{
		public const string MEMORY_WARNING = "memory_warning";

		public MemoryWarningEvent(string type,bool bubbles=false, bool cancelable=false) : 
			base(type, bubbles, cancelable)
		{
		}

	}
}
