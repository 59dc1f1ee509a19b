/*
 * Counts references to an object, starting at one for its creator. Release decrements the count
 * and calls Delete when it reaches zero. The base Delete throws, so subclasses must override it. A
 * count below zero is logged as an error.
 */
using System.Runtime.CompilerServices;
using _root;

namespace engine.core
{
	public class RxRefCountedObject : _root.Object
	{
		private int m_refCount;

		public RxRefCountedObject()
		{
			m_refCount = 1;
		}

		#region public

		public virtual int AddReference()
		{
			return ++m_refCount;
		}

		public virtual int Release()
		{
			if(0 == --m_refCount)
			{
				Delete();
			}

			if(0 > m_refCount)
			{
				RxLog.Error("RxRefCountedbject: Releasing too many references");
			}

			return m_refCount;
		}
		#endregion public

		#region getters and setters

		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual int GetNumReferences()
		{
			return m_refCount;
		}

		#region protected

		protected virtual void Delete()
		{
			throw new RxAbstractMethodError();
		}

		#endregion protected
		#endregion getters and setters
	}
}
