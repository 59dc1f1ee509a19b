/*
 * Runs a first-fit heap over a byte range the length of the requested size. Addresses are byte
 * offsets, read and written through the li32/si32 intrinsics. Each block has an 8-byte header,
 * then its payload, then a 4-byte trailer. Header word 0 holds the previous physical block's
 * address, with bit 0 as this block's own allocated flag, and header word 4 holds the payload
 * size. Free blocks reuse payload offsets 8 and 12 as links in one of 32 size-bucketed lists, each
 * kept in ascending size order. Allocate splits a found block when enough is left over, Free
 * merges a block with free physical neighbours before relisting it, and Initialize must run before
 * the static wrappers are used.
 */
using System;
using flash.utils;
using flash.system;
using engine.math;
using _root;
using Object = _root.Object;

namespace engine.core
{
	public class RxDomainHeap : Object
	{
		/// <summary>
		/// Returned by Allocate for a failed or zero-size request; Free ignores it without logging.
		/// </summary>
		public const uint INVALID_ADDRESS = (0x80000000);

		/// <summary>
		/// Also assigned by the constructor, so constructing a heap directly replaces the instance
		/// the static wrappers use.
		/// </summary>
		private static RxDomainHeap s_instance;

		private ByteArray m_memory;

		/// <summary>
		/// Heads of the 32 doubly linked free lists, indexed by FloorOfLog2 of the payload size. 0
		/// marks an empty list, which works because no block starts at address 0.
		/// </summary>
		private Vector<uint> m_freeLists;

		/// <summary>
		/// Count and payload bytes of listed free blocks, excluding headers and trailers.
		/// Maintained only by AddBlockToFreeList and RemoveBlockFromFreeList.
		/// </summary>
		private uint m_freeBlocks;
		private uint m_freeSize;

		/// <summary>
		/// Payload bytes of live blocks; the peak is a high-water mark that Free never lowers.
		/// </summary>
		private uint m_allocatedBlocks;
		private uint m_allocatedSize;
		private uint m_peakAllocatedSize;

		/// <summary>
		/// Byte offsets within a block. _PREV_FREE and _NEXT_FREE fall inside the payload, so they
		/// only mean something while the block is free.
		/// </summary>
		const uint _PREV_BLOCK          = 0;
		const uint _BLOCK_SIZE			= 4;
		const uint BLOCK_HEADER_SIZE	= 8;
		const uint _PREV_FREE           = 8;
		const uint _NEXT_FREE			= 12;
		const uint BLOCK_OVERFLOW_SIZE	= 4;
		const uint BLOCK_OVERFLOW_MARKER= 0x5A5A5A5A;
		/// <summary>
		/// A split happens only when the leftover payload exceeds this, so smaller remainders stay
		/// inside the allocated block.
		/// </summary>
		const uint BLOCK_MINIMUM_SIZE	= 64;
		const uint BLOCK_FLAGS_MASK		= 3;
		/// <summary>
		/// Clears the two flag bits; Allocate also uses it to round a request down after adding 3.
		/// </summary>
		const uint BLOCK_POINTER_MASK	= (0xFFFFFFFC);
		const uint BLOCK_ALLOCATED_FLAG	= 1;

		//-----------------------------------------------------------------------------------------
		public RxDomainHeap(uint size)
		{
			m_memory = new ByteArray();
			m_memory.length = size;
			ApplicationDomain.domainMemorySize = (int)m_memory.length;

			m_freeLists = new Vector<uint>(32, true);

			// Initial free block
			uint blockPointer = 4;
			// Bytes 0 to 3 are skipped so that 0 can mean null, and one header and one trailer are
			// taken off the rest. For example, a size of 1024 gives a 1008-byte payload that ends
			// exactly at the memory length.
			uint blockSize    = (uint)(size - 4 - BLOCK_HEADER_SIZE - BLOCK_OVERFLOW_SIZE);
			// A previous-block word of 0 marks the first block and leaves its allocated flag
			// clear.
			avm2.intrinsics.memory.si32_fn.si32(0, (int)blockPointer);
            avm2.intrinsics.memory.si32_fn.si32((int)blockSize, (int)(blockPointer + 4));
            AddBlockToFreeList(blockPointer);

			s_instance = this;
		}
		
		//-----------------------------------------------------------------------------------------
		public static void Initialize(uint size)
		{
			s_instance = new RxDomainHeap(size);
		}

		/// <summary>
		/// The static wrappers assume Initialize has run; without an instance they throw a null
		/// reference exception.
		/// </summary>
		public static uint enr(uint size)
		{
			return s_instance.Allocate(size);
		}

		public static void ens(uint memoryPointer)
		{
			s_instance.Free(memoryPointer);
		}

		public static ByteArray GetMemory()
		{
			return s_instance.m_memory;
		}

		/// <summary>
		/// Returns 0 before Initialize, unlike the other static helpers.
		/// </summary>
		public static uint GetPeakAllocated()
		{
			return (s_instance == null) ? 0 : s_instance.m_peakAllocatedSize;
		}

		//-----------------------------------------------------------------------------------------
		public virtual uint Allocate(uint size)
		{
			// Block must be dword aligned
			size = (size+3) & BLOCK_POINTER_MASK;
			// Allocate memory block
			if (size == 0)
			{
				// Reached for a zero request, and also when a request within 3 of the uint maximum
				// wraps to 0 while rounding. Otherwise a 10-byte request becomes 12.
				return INVALID_ADDRESS;
			}

			// First go to a free list that is large enough, but don't necessarily know if there's
			// a block in it
			int freeListIndex = RxMath.FloorOfLog2((int)size);

			uint blockPointer = 0;
			// Buckets are scanned upward from the request's bucket. Blocks in the starting bucket
			// may be smaller than the request, so each one is size-checked. Because lists are
			// sorted ascending, the first match is the smallest block that fits in that bucket.
			for (; freeListIndex < (int)m_freeLists.length; freeListIndex++)
			{
				// Search each list for something big enough, but as we go up the principle is that any
				// block will do
				for (uint tmpBlockPointer = m_freeLists[freeListIndex]; tmpBlockPointer != 0;
					 tmpBlockPointer = (uint)avm2.intrinsics.memory.li32_fn.li32((int)(tmpBlockPointer + _NEXT_FREE)))
				{
					uint tmpBlockSize = (uint)avm2.intrinsics.memory.li32_fn.li32((int)(tmpBlockPointer + _BLOCK_SIZE));
					if (tmpBlockSize >= size)
					{
						blockPointer = tmpBlockPointer;
						break;
					}
				}
				// Stops at the first bucket that yields a block, so larger buckets are only
				// searched when lower ones have nothing big enough.
				if (blockPointer != 0) break;
			}

			if (blockPointer != 0)
			{
				// The block must be unlinked before the size is changed below, because
				// RemoveBlockFromFreeList finds the bucket from the current size.
				RemoveBlockFromFreeList(blockPointer);

				// Might be extra space left over
				uint blockSize = (uint)avm2.intrinsics.memory.li32_fn.li32((int)(blockPointer + _BLOCK_SIZE));
				// The payload left after taking the request plus a new header and trailer. It is
				// an int so that a small remainder goes negative instead of wrapping. For example,
				// a 1008-byte block serving 12 bytes leaves 1008 - 12 - 8 - 4 = 984.
				int extraSpace = (int)(blockSize - size - BLOCK_HEADER_SIZE - BLOCK_OVERFLOW_SIZE);
				if (extraSpace > (int)BLOCK_MINIMUM_SIZE)
				{
					// Shrink block
					avm2.intrinsics.memory.si32_fn.si32((int)size, (int)(blockPointer + _BLOCK_SIZE));
					
					// Create new 'free' block out of leftover space
					uint freePointer = (uint)(blockPointer + BLOCK_HEADER_SIZE + size + BLOCK_OVERFLOW_SIZE);
					// The remainder starts after this block's header, new payload and trailer
					// (blockPointer + 24 in the example) and links back to this block.
					// AddBlockToFreeList then clears its flag bit.
					avm2.intrinsics.memory.si32_fn.si32((int)blockPointer, (int)(freePointer + _PREV_BLOCK));
                    avm2.intrinsics.memory.si32_fn.si32((int)extraSpace, (int)(freePointer + _BLOCK_SIZE));
					AddBlockToFreeList(freePointer);
					// The end of the original block, computed with the pre-split size:
					// blockPointer + 1020 in the example, which equals the remainder's end at 24 +
					// 8 + 984 + 4.
					uint nextPointer = (uint)(blockPointer + BLOCK_HEADER_SIZE+ blockSize + BLOCK_OVERFLOW_SIZE);
					// Only need to update if not last block
					if (nextPointer != m_memory.length)
					{
                        // The following block's back link is pointed at the remainder and written
                        // with bit 0 set, which marks that following block as allocated.
                        avm2.intrinsics.memory.si32_fn.si32((int)(freePointer + 1), (int)nextPointer);
					}
				}

				// Mark this block as allocated
				uint marker = (uint)avm2.intrinsics.memory.li32_fn.li32((int)(blockPointer + _PREV_BLOCK));
				// Bit 0 of this header word is the block's own allocated flag. Block addresses are
				// always multiples of 4, so the low bits are free to hold flags.
				marker |= BLOCK_ALLOCATED_FLAG;
				avm2.intrinsics.memory.si32_fn.si32((int)marker, (int)(blockPointer + _PREV_BLOCK));

				// Write overflow marker
				uint blockSize2 = (uint)avm2.intrinsics.memory.li32_fn.li32((int)(blockPointer + _BLOCK_SIZE));
				// The size is reread because a split may have shrunk it. The marker written just
				// past the payload is what ValidateBlock checks on Free to detect overruns.
				uint overflowMarkerLocation = (uint)(blockPointer + BLOCK_HEADER_SIZE+ blockSize2);
				avm2.intrinsics.memory.si32_fn.si32((int)BLOCK_OVERFLOW_MARKER, (int)overflowMarkerLocation);

				m_allocatedBlocks++;
				m_allocatedSize += blockSize2;

				// Track peak allocation size
				if (m_allocatedSize > m_peakAllocatedSize)
				{
					m_peakAllocatedSize = m_allocatedSize;
				}

				// Callers receive the payload address, 8 bytes past the header; the first
				// allocation in a fresh heap returns 12.
				return (uint)(blockPointer + BLOCK_HEADER_SIZE);
			}

			// Failure
			RxLog.Error("RxDomainHeap: Unable to allocate", _root.Object_fn.Object(new string[] {"requestSize", "freeSize"}, new System.Object[] {size, m_freeSize}));
			return INVALID_ADDRESS;
		}

		//-----------------------------------------------------------------------------------------
		public virtual void Free(uint memoryPointer)
		{
			// 1: Check it's sensible, raise a red flag if not
			if (memoryPointer == INVALID_ADDRESS)
			{
				return;
			}
			// Rejects out-of-range, corrupted, already-free or overrun blocks. ValidateBlock has
			// already logged the reason, and nothing is changed.
			if (!ValidateBlock(memoryPointer))
			{
				return;
			}

			// Cast to start of block
			uint blockPointer = (uint)(memoryPointer - BLOCK_HEADER_SIZE);
			uint blockSize    = (uint)avm2.intrinsics.memory.li32_fn.li32((int)(blockPointer + _BLOCK_SIZE));
			
			// Update free heap stats
			m_allocatedBlocks--;
			// The stats use the size before any merge, so only this block's payload leaves the
			// allocated total.
			m_allocatedSize  -= blockSize;

			// 2. Try backwards then forwards merge
			uint prevFreeBlock = (uint)(avm2.intrinsics.memory.li32_fn.li32((int)blockPointer) & ~BLOCK_FLAGS_MASK);
			// The header word with its flags masked off is the previous physical block, and 0
			// means this is the first block. That neighbour's own bit 0 says whether it is free.
			bool prevFree = (prevFreeBlock != 0) && ((avm2.intrinsics.memory.li32_fn.li32((int)prevFreeBlock) & BLOCK_ALLOCATED_FLAG) == 0);
			if (prevFree)
			{
				// The neighbour is unlinked before its size is overwritten, since its bucket is
				// looked up by size.
				RemoveBlockFromFreeList(prevFreeBlock);
				// New allocated block starts at prev free block
				blockPointer = prevFreeBlock;
				// New allocated block size incorporates prev free block + header + released size
				blockSize = (uint)(avm2.intrinsics.memory.li32_fn.li32((int)(prevFreeBlock + _BLOCK_SIZE)) + BLOCK_HEADER_SIZE + blockSize + BLOCK_OVERFLOW_SIZE);
                // The merged payload spans the previous payload plus this block's header, payload
                // and trailer, for example 100 + 8 + 12 + 4 = 124. The previous block's header
                // word is kept, with its flag already clear.
                avm2.intrinsics.memory.si32_fn.si32((int)blockSize, (int)(blockPointer + _BLOCK_SIZE));

				// Update next free block pointer
				uint nextFreePointer = (uint)(blockPointer + BLOCK_HEADER_SIZE + blockSize + BLOCK_OVERFLOW_SIZE);
				// Update flags of next block
				if (nextFreePointer != m_memory.length)
				{
					uint nextBlockFlags = (uint)(avm2.intrinsics.memory.li32_fn.li32((int)nextFreePointer) & BLOCK_ALLOCATED_FLAG);
                    // The following block's back link now points at the merged block, and that
                    // block keeps its own allocated bit.
                    avm2.intrinsics.memory.si32_fn.si32((int)(blockPointer + nextBlockFlags), (int)nextFreePointer);
				}
			}

			// Try forwards merge
			uint nextBlock = (uint)(blockPointer + BLOCK_HEADER_SIZE+ avm2.intrinsics.memory.li32_fn.li32((int)(blockPointer + _BLOCK_SIZE)) + BLOCK_OVERFLOW_SIZE);
			// This is computed from the current blockPointer, so it follows a backward merge. The
			// memory-length test stops the merge at the end of the heap.
			if ((nextBlock != 0) && (nextBlock != m_memory.length))
			{
				bool nextFree = (avm2.intrinsics.memory.li32_fn.li32((int)nextBlock) & BLOCK_ALLOCATED_FLAG) == 0;
				if (nextFree)
				{
					// The combined size absorbs the next block's header, payload and trailer into
					// this block.
					RemoveBlockFromFreeList(nextBlock);
					// Combined size
					blockSize = (uint)(avm2.intrinsics.memory.li32_fn.li32((int)(blockPointer + _BLOCK_SIZE)) + BLOCK_OVERFLOW_SIZE + BLOCK_HEADER_SIZE + avm2.intrinsics.memory.li32_fn.li32((int)(nextBlock + _BLOCK_SIZE)));
					// Write combined size
					avm2.intrinsics.memory.si32_fn.si32((int)blockSize, (int)(blockPointer + _BLOCK_SIZE));
					
					// Update next free block pointer
					nextBlock = (uint)(blockPointer + BLOCK_HEADER_SIZE + blockSize + BLOCK_OVERFLOW_SIZE);
					// Update flags of next block
					if (nextBlock != m_memory.length)
					{
                        // The block after the merged span gets its back link redirected here,
                        // written with bit 0 set.
                        avm2.intrinsics.memory.si32_fn.si32((int)(blockPointer + 1), (int)nextBlock);
					}
				}
			}

			// Finally add this new free block to list
			AddBlockToFreeList(blockPointer);
		}

		//-----------------------------------------------------------------------------------------
		public virtual bool ValidateBlock(uint memoryPointer)
		{
			// 1. Get header
			uint blockPointer = (uint)(memoryPointer - BLOCK_HEADER_SIZE);
			// A memoryPointer below 8 wraps the uint subtraction to a huge value, so this range
			// test also rejects it.
			if (blockPointer < 4 || blockPointer >= m_memory.length)
			{
				RxLog.Error("RxDomainHeap: Invalid memory pointer", null);
				return false;
			}
			// 2. Validate block size
			uint blockSize = (uint)avm2.intrinsics.memory.li32_fn.li32((int)(blockPointer + _BLOCK_SIZE));
			// Every block size is a multiple of 4, so set low bits mean the header was
			// overwritten.
			if ((blockSize & BLOCK_FLAGS_MASK) != 0)
			{
				RxLog.Error("RxDomainHeap: Block size is corrupted", null);
				return false;
			}
			uint blockEnd = blockPointer + BLOCK_HEADER_SIZE+ blockSize + BLOCK_OVERFLOW_SIZE;
			// The whole block, header and trailer included, must lie inside memory.
			if (blockEnd > m_memory.length)
			{
				RxLog.Error("RxDomainHeap: Block size is corrupted", null);
				return false;
			}
			// A clear allocated flag means a double free or a pointer into a free block.
			bool freeBlock = (avm2.intrinsics.memory.li32_fn.li32((int)blockPointer) & BLOCK_ALLOCATED_FLAG) == 0;
			if (freeBlock)
			{
				RxLog.Error("RxDomainHeap: Block is already free", null);
				return false;
			}
			// 3. Validate overflow marker
			uint overflowMarkerLocation = (uint)(blockPointer + BLOCK_HEADER_SIZE+ blockSize);
			uint marker = (uint)avm2.intrinsics.memory.li32_fn.li32((int)overflowMarkerLocation);
			if (marker != BLOCK_OVERFLOW_MARKER)
			{
				RxLog.Error("RxDomainHeap: Block overflow detected", null);
				return false;
			}
			return true;
		}

		//-----------------------------------------------------------------------------------------
		private void AddBlockToFreeList(uint blockPointer)
		{
			// RemoveBlockFromFreeList recomputes this same index, so a block's size must not
			// change while it is listed.
			uint blockSize = (uint)avm2.intrinsics.memory.li32_fn.li32((int)(blockPointer + _BLOCK_SIZE));
			int freeListIndex = RxMath.FloorOfLog2((int)blockSize);

			// Fill in header of new block
			uint prevBlockWord = (uint)avm2.intrinsics.memory.li32_fn.li32((int)(blockPointer));
			// Clearing bit 0 marks the block free while keeping its back pointer.
			prevBlockWord &= ~((uint)1);	// Mark as free 
            avm2.intrinsics.memory.si32_fn.si32((int)prevBlockWord, (int)blockPointer);

			uint blockPrev = 0;
			// Look through for a block that is larger than then next one
			uint blockNext = m_freeLists[freeListIndex];
			// Walks to the first block at least as large, so each list stays in ascending size
			// order and a block goes in front of equal-sized ones.
			for (;blockNext != 0; blockNext = (uint)avm2.intrinsics.memory.li32_fn.li32((int)(blockNext + _NEXT_FREE)))
			{
				uint nextSize = (uint)avm2.intrinsics.memory.li32_fn.li32((int)(blockNext + _BLOCK_SIZE));
				if (nextSize >= blockSize) break;
				blockPrev = blockNext;
			}
			avm2.intrinsics.memory.si32_fn.si32((int)blockPrev, (int)(blockPointer + _PREV_FREE));
			avm2.intrinsics.memory.si32_fn.si32((int)blockNext, (int)(blockPointer + _NEXT_FREE));
			if (blockPrev != 0)
			{
                avm2.intrinsics.memory.si32_fn.si32((int)blockPointer, (int)(blockPrev + _NEXT_FREE));
			}
			else
			{
				// With no predecessor, the block becomes the head of the bucket.
				m_freeLists[freeListIndex] = blockPointer;
			}
			if (blockNext != 0)
			{
                avm2.intrinsics.memory.si32_fn.si32((int)blockPointer, (int)(blockNext + _PREV_FREE));
			}

			m_freeBlocks++;
			m_freeSize += blockSize;
		}

		//-----------------------------------------------------------------------------------------
		private void RemoveBlockFromFreeList(uint blockPointer)
		{
			uint blockSize = (uint)avm2.intrinsics.memory.li32_fn.li32((int)(blockPointer + _BLOCK_SIZE));
			int freeListIndex = RxMath.FloorOfLog2((int)blockSize);

			// Links are read from the block itself and are left in place after it is unlinked.
			uint blockPrev = (uint)avm2.intrinsics.memory.li32_fn.li32((int)(blockPointer + _PREV_FREE));
			uint blockNext = (uint)avm2.intrinsics.memory.li32_fn.li32((int)(blockPointer + _NEXT_FREE));

			if (blockPrev != 0)
			{
                avm2.intrinsics.memory.si32_fn.si32((int)blockNext, (int)(blockPrev + _NEXT_FREE));
			}
			else
			{
				// A block with no predecessor was the head, so the head moves to its successor.
				m_freeLists[freeListIndex] = blockNext;
			}

			if (blockNext != 0)
			{
                avm2.intrinsics.memory.si32_fn.si32((int)blockPrev, (int)(blockNext + _PREV_FREE));
			}

			m_freeBlocks--;
			m_freeSize -= blockSize;
		}
	}
}
