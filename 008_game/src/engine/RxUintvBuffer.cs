/*
 * Decodes variable-length unsigned integers one byte at a time, returning -1 until the value is
 * complete.
 */
using System;
using PlayScript;



using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using PlayScript.RegExp;






namespace engine
{
	namespace network
	{
		public class RxUintvBuffer : _root.Object
		{
            private int m_index;
            private int m_value;
			
			public RxUintvBuffer() : base()
			{
				this.Reset();
			}
			
			///@param byte int
			public virtual int Accumulate(int @byte)
			{
				if (this.m_index >= 0x03)
				{
					@byte &= 0xFF;
					this.m_value |= (@byte << 21);
					return this.Reset();
				}
				
				// Bytes give 7 bits each at shifts 0, 7 and 14 while bit 0x80 continues, and a
				// fourth byte adds 8 bits at shift 21; e.g. 0x96 then 0x01 yields 150.
				this.m_value |= ((@byte & 0x7F) << (7 * this.m_index++));
				return ((@byte & 0x80)) != 0 ? -1 : this.Reset();
			}
			
			private int Reset()
			{
                int rc = this.m_value;

                this.m_index = 0;
                this.m_value = 0;

                return rc;
			}
		}
	}
}
