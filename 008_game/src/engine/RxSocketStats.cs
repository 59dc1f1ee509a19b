/*
 * Accumulates traffic counters for one socket connection: totals, event counts, and largest and
 * smallest message sizes for each direction, plus byte rates over the time since Connect. Reset
 * clears the counters but not the connection time. CalculateAverages reads getTimer again on each
 * call, so the rates cover the whole time since Connect.
 */
using System;
using PlayScript;



using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using PlayScript.RegExp;


using flash.utils;




namespace engine
{
	namespace network
	{
		public class RxSocketStats : _root.Object
		{
            public uint m_bytesSent;
            public uint m_bytesReceived;
            public uint m_numSendEvents;
			public uint m_numReceiveEvents;
			public uint m_largestSend;
			public uint m_smallestSend;
			public uint m_largestReceive;
			public uint m_smallestReceive;

			public double m_connectionTime = Double.NaN;
            public double m_bytesSentPerSecond = Double.NaN;
            public double m_bytesReceivedPerSecond = Double.NaN;
			
			public RxSocketStats() : base()
			{
				this.Reset();
			}
			
			public virtual void Connect()
			{
				this.m_connectionTime = getTimer_fn.getTimer();
			}
			
			public virtual void Reset()
			{
				this.m_bytesSent = 0;
				this.m_bytesReceived = 0;
				this.m_numSendEvents = 0;
				this.m_numReceiveEvents = 0;
				this.m_largestSend = 0;
				// Smallest sizes start at uint.MaxValue so the first update always replaces them;
				// they stay at that value when nothing was sent or received.
				this.m_smallestSend = uint.MaxValue;
				this.m_largestReceive = 0;
				this.m_smallestReceive = uint.MaxValue;
				this.m_bytesSentPerSecond = 0;
				this.m_bytesReceivedPerSecond = 0;
			}
			
			///@param bytesSent uint
			public virtual void UpdateSend(uint bytesSent)
			{
				this.m_numSendEvents++;
				this.m_bytesSent += bytesSent;
				
				if (bytesSent > this.m_largestSend)
				{
                    this.m_largestSend = bytesSent;
				}
				
				if (bytesSent < this.m_smallestSend)
				{
					this.m_smallestSend = bytesSent;
				}
			}
			
			///@param bytesReceived uint
			public virtual void UpdateReceive(uint bytesReceived)
			{
				this.m_numReceiveEvents++;
				this.m_bytesReceived += bytesReceived;
				
				if (bytesReceived > this.m_largestReceive)
				{
                    this.m_largestReceive = bytesReceived;
				}
				
				if (bytesReceived < this.m_smallestReceive)
				{
					this.m_smallestReceive = bytesReceived;
				}
			}
			
			public virtual void CalculateAverages()
			{
				// getTimer counts milliseconds, hence the division by 1000; e.g. 2048 bytes sent
				// over 4000 ms gives 512 bytes per second. Before Connect the connection time is
				// NaN, so both rates come out NaN.
				double connectionTimeInSec = (getTimer_fn.getTimer() - this.m_connectionTime) / 1000.0;
				this.m_bytesSentPerSecond = this.m_bytesSent / connectionTimeInSec;
				this.m_bytesReceivedPerSecond = this.m_bytesReceived / connectionTimeInSec;
			}
		}
	}
}
