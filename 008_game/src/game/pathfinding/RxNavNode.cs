using System;
using String = System.String;

using _root;
using engine.math;

namespace game.pathfinding
{
	public class RxNavNode : RxVector4
	{
		private int m_numConnect_;
		private int m_connect0;
		private int m_connect1;
		private int m_connect2;
		private int m_connect3;
		private int m_section;
		
		
		[Inline]
		public virtual int section
		{
			get { return m_section; }
		}
		
		
		[Inline]
		public virtual RxVector4 m_pos
		{
			get { return this; }
		}
		
		
		[Inline]
		public virtual bool edge
		{
			get { return (m_numConnect_ & 16) != 0; }
		}
		
		
		[Inline]
		public virtual int numConnect
		{
			get { return m_numConnect_ & 15; }
		}
		
		
		public RxNavNode() : base()
		{
		}
		
		
		#if SINGLETHREADED
		[Inline]
		#else
		[Inline][System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		#endif
		public virtual void SetEdge()
		{
			m_numConnect_ |= 16;
		}
		
		
		#if SINGLETHREADED
		[Inline]
		#else
		[Inline][System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		#endif
		public virtual void SetSection( int section )
		{
			m_section = section;
		}
		
		
		#if SINGLETHREADED
		[Inline]
		#else
		[Inline][System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		#endif
		public virtual int GetConnect( int index )
		{
			switch( index )
			{
				default: return 0;
				case 0: return (int)((short)m_connect0);
				case 1: return m_connect0 >> 16;
				case 2: return (int)((short)m_connect1);
				case 3: return m_connect1 >> 16;
				case 4: return (int)((short)m_connect2);
				case 5: return m_connect2 >> 16;
				case 6: return (int)((short)m_connect3);
				case 7: return m_connect3 >> 16;
			}
		}
		
		
		public virtual void PushConnect( int value )
		{
			if( value < short.MinValue || value > short.MaxValue ) 
			{
				throw new ArgumentError(String.Empty);
			}
			
			int connectCount = m_numConnect_ & 15;
			// push to high?
			if( (connectCount & 1) != 0 )
			{
				value <<= 16;
			}
			else
			{
				value &= 0xFFFF;
			}
			
			switch( connectCount >> 1 )
			{
				case 0: 
					m_connect0 |= value;
					break;
				case 1: 
					m_connect1 |= value;
					break;
				case 2: 
					m_connect2 |= value;
					break;
				case 3: 
					m_connect3 |= value;
					break;
			}
			m_numConnect_ += 1;
		}
	}
}
