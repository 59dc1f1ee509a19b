/*
 * Keeps a stack of preallocated objects built by a caller-supplied factory, and records every pool
 * in a static list for reporting. Slots below m_numFree hold free objects. Alloc pops the top one
 * and nulls its slot, and Free runs the optional reset callback and pushes the object back. When
 * the pool is empty, Alloc grows it by growSize new objects, or logs a warning and returns null if
 * growSize is zero. Delete passes only the objects currently in the pool to the free callback,
 * then unregisters the pool.
 */
using System;
using System.Runtime.CompilerServices;
using _root;
using flash.utils;
using PlayScript.DynamicRuntime;
using Object = System.Object;
using String = System.String;

namespace engine.core
{
	public class RxObjectPool : _root.Object
	{
		#region variables

		static Vector<RxObjectPool> s_pools = new Vector<RxObjectPool>();

		Vector<object> m_pool;
		Delegate m_allocFunc;
		Delegate m_freeFunc;
		String m_name;
		uint m_initialSize;

		uint m_growSize;
		uint m_numFree;
		uint m_peakUsed;
		uint m_timesGrown;

		static PSInvoke s_allocInvoker = new PSInvoke(0);
		static PSInvoke s_freeInvoker = new PSInvoke(1);

		#endregion variables

		public RxObjectPool(Delegate allocFunc, Delegate freeFunc, uint initialSize, uint growSize, String name)
		{
			m_name = name;
			m_allocFunc = allocFunc;
			m_freeFunc = freeFunc;

			m_pool = new Vector<object>(initialSize);
			m_numFree = initialSize;

			for (int i = 0; i < initialSize; i++)
			{
				m_pool[i] = s_allocInvoker.InvokeFunc0<object>(m_allocFunc);
			}
			m_initialSize = initialSize;

			m_growSize = growSize;
			m_timesGrown = 0;

			s_pools.push(this);
		}

		public static Vector<RxObjectPool> GetPools() { return s_pools; }

		#region public

		public virtual object Alloc()
		{
			if (m_numFree == 0)
			{
				if (m_growSize != 0)
				{
					Grow();
				}
				else
				{
					RxLog.Warning(m_name + " object pool exhausted", Object_fn.Object(new String[] { "size" }, new Object[] { m_pool.length }));
					return null;
				}
			}
			// Pre-decrements m_numFree and takes that slot. Example: with initial size 4 and grow
			// size 2, after four allocations m_numFree is 0. Grow makes the length 6 and fills
			// slots 0 and 1, and this returns slot 1, leaving m_numFree at 1 and used at 5.
			object t = m_pool[m_numFree = (uint)(m_numFree - 1)];
			m_pool[m_numFree] = null;
			uint used = (uint)(m_pool.length - m_numFree);
			if (used > m_peakUsed)
				m_peakUsed = used;
			return t;
		}

		public virtual void Free(Object obj)
		{
			if (obj != null)
			{
				if (m_freeFunc != null)
				{
					// The callback runs before the object goes back on the stack, so the next
					// Alloc hands it out already reset.
					s_freeInvoker.InvokeAction1<object>(m_freeFunc, obj);
				}
				m_pool[m_numFree++] = obj;
			}
		}

		public virtual void Delete()
		{
			int i;
			for (i = 0; i < m_pool.length; ++i)
			{
				if (m_pool[i] != null)
				{
					if (m_freeFunc != null)
					{
						s_freeInvoker.InvokeAction1<object>(m_freeFunc, m_pool[i]);
					}
					m_pool[i] = null;
				}
			}

			m_pool.length = 0;
			m_pool = null;

			m_allocFunc = null;
			m_freeFunc = null;

			m_numFree = 0;
			m_growSize = 0;

			int index = s_pools.indexOf(this);
			if (index != -1)
			{
				s_pools.splice(index, 1);	// remove pool from pools collection
			}
		}

		#endregion public

		void Grow()
		{
			// Grow runs only when m_numFree is 0, so the new objects land in the lowest slots and
			// free objects stay contiguous from index 0.
			m_pool.length += m_growSize;
			m_timesGrown++;
			RxLog.Warning(m_name + " object pool has expanded", Object_fn.Object(new String[] { "timesGrown", "initialSize", "newSize" }, new Object[] { m_timesGrown, m_initialSize, m_pool.length }));
			for (uint i = 0; i < m_growSize; ++i)
			{
				m_pool[m_numFree + i] = s_allocInvoker.InvokeFunc0<object>(m_allocFunc);
			}
			m_numFree += m_growSize;
		}

		#region getters and setters

		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual uint GetSize() { return m_pool.length; }
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual uint GetNumUsed() { return (uint)(m_pool.length - m_numFree); }
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual uint GetNumFree() { return m_numFree; }
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual uint GetGrowSize() { return m_growSize; }
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual string GetName() { return m_name; }

		#endregion getters and setters

		#region static

		public static String GetStateString()
		{
			String result = String.Empty;
			int used;
			int sumUsed = 0;
			int sumTotal = 0;
			foreach (RxObjectPool pool in s_pools)
			{
				used = (int)(pool.m_pool.length - pool.m_numFree);
				sumUsed += used;
				sumTotal += (int)pool.m_pool.length;
				// Each line reads name: used (peak used) / size.
				result += pool.m_name + ": " + used + " (" + pool.m_peakUsed + ") / " + pool.m_pool.length + "\n";
			}
			result += "\nTotal: " + sumUsed + " / " + sumTotal + "\n";
			
			return result;
		}

		#endregion static
	}
}
