/*
 * Keeps a stack of preallocated 4x4 matrices in which each pushed entry is Mul4x3 of the pushed
 * matrix with the entry below, so the top holds the accumulated transform. Slot 0 is the base and
 * can never be popped.
 */
using engine.math;

using PlayScript;
using PlayScript.DynamicRuntime;
using Dyn=PlayScript.DynamicRuntime;



namespace engine.ui
{
    public class RxMatrixStack : _root.Object
    {
		private _root.Vector<RxMatrix4x4> m_stack;
		private uint m_stackPointer;
		private uint m_growSize;

		public RxMatrixStack(uint initialSize = 16, uint growSize = 16)
		{
			if (initialSize < 1) initialSize = 1;
			// The second argument makes the vector fixed-length when growSize is zero, and Push
			// then throws instead of growing.
			m_stack = new _root.Vector<RxMatrix4x4>(initialSize, growSize == 0);
			New(0, m_stack.length);
			m_growSize = growSize;
		} // constructor

		public virtual RxMatrix4x4 Push(RxMatrix4x4 mat)
		{
			// Example: an initial size of 16 holds slots 0..15, so 15 pushes fit; the 16th grows
			// the vector and fills the new slots with fresh matrices, giving Mul4x3 a destination.
			if (m_stackPointer + 1 >= m_stack.length)
			{
				if (m_growSize > 0)
				{
					m_stack.length += m_growSize;
					New(m_stackPointer + 1, m_stack.length);
				}
				else
				{
					// Matrix stack exceeds size.
					throw new _root.Error("matrix stack cannot grow", 0);
				}
			}
			RxMatrix4x4.Mul4x3(m_stack[m_stackPointer + 1], mat, m_stack[m_stackPointer]);
			// The returned matrix belongs to the stack and is overwritten by the next Push at that
			// depth.
			return m_stack[++m_stackPointer];
		} // op2 = Push()

		public virtual RxMatrix4x4 Pop()
		{
			if (m_stackPointer == 0)
			{
				// Matrix stack underflow: too many Pop() calls (not enough Push() calls).
				throw new _root.Error("too many pops", 0);
			}
			return m_stack[m_stackPointer--];
		} // op2 = Pop()

		public virtual RxMatrix4x4 Top()
		{
			return m_stack[m_stackPointer];
		}

		public virtual uint GetStackPointer()
		{
			return m_stackPointer;
		}

		private void New(uint from, uint to)
		{
			for (uint n = from; n < to; ++n)
			{
				m_stack[n] = new RxMatrix4x4();
			}
		} // New()
    }
}
