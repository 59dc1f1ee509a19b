/*
 * Keeps a preallocated stack of RxUIRenderState slots for nested UI rendering. Push copies the
 * current slot into the next one and returns it, Pop steps back, and ApplyMatrix composes a matrix
 * with the parent slot's matrix. Slots are reused and grow by m_growSize. A separate dirty flag
 * and running render index produce totalRenderElements when the flag is reset.
 */
using flash.geom;
using System;
using PlayScript;
using _root;
using flash.display;
using System.Runtime.CompilerServices;
using game.ui3d.graphics.utils;
using engine.math;
namespace game.ui3d.core{
	public class RxUIRenderStateManager : _root.Object {
		
		public RxUIRenderStateManager(uint initialSize = 16, uint growSize = 16) {
			
			// Ensures slot 0 exists so that GetCurrentState works before any Push.
			if(initialSize < 1) {
				initialSize = 1;
			}
			
			m_stack = new Vector<RxUIRenderState>(0, false);
			m_growSize = (int)(growSize);
			
			IncreaseCapacity((int)(initialSize));
		}
		
		bool m_updateRenderOrder;
		Vector<RxUIRenderState> m_stack;
		/// <summary>
		/// Index of the current slot. 0 is the root.
		/// </summary>
		int m_stackPointer;
		int m_growSize;

		int m_totalRenderElements;
		int m_currentRenderIndex = -1;
		
		public virtual int totalRenderElements { get { return m_totalRenderElements; } }
	
		public virtual RxUIRenderState Push() {
			
			// Ensures that slot m_stackPointer+1 exists before it is read.
			if( (m_stackPointer+1) >= m_stack.length) {
				IncreaseCapacity(m_growSize);
			}
			
			RxUIRenderState state = m_stack[m_stackPointer];
			++m_stackPointer;
			
			RxUIRenderState nextState = m_stack[m_stackPointer];
			
			nextState.CopyFrom(state, false);
			
			return nextState;
		}
		
		public virtual void Pop() {
			
			if(m_stackPointer == 0){
				// Throws when already at the root, since slot 0 is never popped.
				throw new Error("too many pops", 0);
			}
			
			--m_stackPointer;
			
		}
		
		public virtual void Clear() {
			// Slots are kept for reuse. Only the pointer rewinds.
			m_stackPointer = 0;
		}

		public virtual void SetMatrix(RxMatrix2D mat) {
			m_stack[m_stackPointer].matrix.Copy(mat);
		}
		
		/// <summary>
		/// At the root, copies mat. Deeper levels store the product of mat and the parent slot's
		/// matrix, so each level holds the cumulative transform.
		/// </summary>
		public virtual RxMatrix2D ApplyMatrix(RxMatrix2D mat) {
			var curMat = m_stack[m_stackPointer].matrix;
			if(m_stackPointer == 0) {
				//stack[0] should only be identity unless prepared by user
				curMat.Copy(mat);
				
			} else {
				//stack[n+1] = stack[n] * stack[n+1]
				RxMatrix2D.Multiply(curMat, mat, m_stack[m_stackPointer-1].matrix);
			}

			return curMat;
		}
		
		public virtual RxUIRenderState GetCurrentState() {
			return m_stack[m_stackPointer];
		}
		
		public virtual RxMatrix2D GetCurrentMatrix() {
			return m_stack[m_stackPointer].matrix;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining), _root.Inline]
		public virtual uint GetStackPointer() {
			return (uint)(m_stackPointer);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining), _root.Inline]
		public virtual bool ShouldUpdateRenderOrder() { return m_updateRenderOrder; }
		
		public virtual void InvalidateRenderOrder() { m_updateRenderOrder = true; }
		
		/// <summary>
		/// Turns the last index into a count. For example, five increments from -1 leave index 4,
		/// so the total is 5, and the index is reset for the next pass.
		/// </summary>
		public virtual void _ResetRenderOrderFlag() { 
			m_updateRenderOrder = false;
			m_totalRenderElements = m_currentRenderIndex + 1;
			m_currentRenderIndex = -1;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining), _root.Inline]
		public virtual void IncrementRenderIndex() { m_currentRenderIndex++; }
		
		[MethodImpl(MethodImplOptions.AggressiveInlining), _root.Inline]
		public virtual int GetCurrentRenderIndex() { return m_currentRenderIndex; }
		
		/// <summary>
		/// Fills the new slots with fresh states so that indexing never returns an empty slot.
		/// </summary>
		private void IncreaseCapacity( int amt ) {
			
			var currLength = m_stack.length;
			var newLength = (uint)(currLength + amt);
			
			m_stack.length = newLength;
			
			for(;currLength < newLength; currLength++) {
				m_stack[currLength] = new RxUIRenderState();
			}
		}

	}
}
