// Stand-in for SevenZip.Compression.LZ.OutWindow of the SevenZip LZMA SDK (the variant whose Create returns the
// window). It keeps the size asked for; the decoding itself is done by SharpCompress's LZMA decoder (see
// SevenZip.Compression.LZMA.Decoder), which sizes its own dictionary window from the stream's properties.
namespace SevenZip.Compression.LZ
{
	public class OutWindow
	{
		uint m_windowSize;

		/// <summary>Size in bytes the window was created with.</summary>
		public uint WindowSize
		{
			get { return m_windowSize; }
		}

		public OutWindow Create(uint windowSize)
		{
			m_windowSize = windowSize;
			return this;
		}

		public OutWindow Create(int windowSize)
		{
			return Create((uint)windowSize);
		}
	}
}
