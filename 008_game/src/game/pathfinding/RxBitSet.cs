namespace game.pathfinding
{
	/// <summary>
	/// Fixed set of flags packed 32 to a word, indexed 0 to capacity - 1. Used by the path search
	/// to mark nodes on its open and closed lists. Indices are not range checked.
	/// </summary>
	public class RxBitSet : _root.Object
	{
		private uint[] m_words;

		public RxBitSet(int capacity)
		{
			m_words = new uint[0];
			SetCapacity(capacity);
		}

		/// <summary>
		/// Grows or shrinks the set to hold capacity flags. Flags below both the old and the new
		/// capacity keep their values; new flags start cleared.
		/// </summary>
		public virtual void SetCapacity(int capacity)
		{
			if (capacity < 0)
			{
				capacity = 0;
			}
			int numWords = (capacity + 31) >> 5;
			if (numWords != m_words.Length)
			{
				uint[] words = new uint[numWords];
				System.Array.Copy(m_words, words, System.Math.Min(m_words.Length, numWords));
				m_words = words;
			}
			// Bits past the new capacity in the last word are cleared, so growing again later
			// does not bring back old values.
			int extraBits = capacity & 31;
			if (extraBits != 0 && numWords > 0)
			{
				m_words[numWords - 1] &= (1u << extraBits) - 1u;
			}
		}

		public virtual void ClearAll()
		{
			System.Array.Clear(m_words, 0, m_words.Length);
		}

		public virtual bool Get(int index)
		{
			return (m_words[index >> 5] & (1u << (index & 31))) != 0;
		}

		public virtual void SetTrue(int index)
		{
			m_words[index >> 5] |= (1u << (index & 31));
		}

		public virtual void SetFalse(int index)
		{
			m_words[index >> 5] &= ~(1u << (index & 31));
		}
	}
}
