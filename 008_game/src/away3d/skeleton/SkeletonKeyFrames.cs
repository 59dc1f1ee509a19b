/*
 * Holds compressed skeletal animation for a fixed number of joints and key-frames in heap memory
 * and decodes it on demand. The constructor reserves a table with one 4-byte entry per (key-frame,
 * joint). ReadBBox then sets the translation range, and ReadKeyFrameData fills a block of shared
 * 12-byte records plus the table of byte offsets into them, so several entries can point at the
 * same record. BlendKeyFrame finds two key-frames for one joint through
 * GetKeyFrameJointRotTransPtr, unpacks both and interpolates them. Delete hands both blocks back
 * and zeroes the counts.
 */
using System;
using System.Runtime.CompilerServices;
using PlayScript;

using engine.core;
using away3d.library.assets;
using flash.utils;
using engine.math;
using avm2.intrinsics.memory;

namespace away3d.skeleton
{
	public partial class SkeletonKeyFrames : _root.Object, away3d.library.assets.IAsset
	{
		/// <summary>
		/// Sentinel handle meaning no heap block; handles are compared against it, and
		/// m_sharedRotTransPtr holds it until ReadKeyFrameData runs.
		/// </summary>
		private const uint NULL_HANDLE = 0x80000000u;
		
		/// <summary>
		/// Reciprocals for unpacking 16-bit values: rotations are centred on 32768 and divided by
		/// 32767, while translations are divided by 65535 to give a 0..1 fraction of the bounding
		/// box.
		/// </summary>
		private const double INV_32767 = 1.0 / 32767;
		private const double INV_65535 = 1.0 / 65535;
		
		private uint m_numJoints;
		private uint m_numKeyFrames;
		
		/// <summary>
		/// Heap address of a table of numKeyFrames * numJoints entries in key-frame-major order;
		/// each entry is a byte offset into the shared record block, always a multiple of 12.
		/// </summary>
		private uint m_sharedRotTransIndicesPtr;
		private uint m_numSharedRotTrans;
		/// <summary>
		/// Heap address of numSharedRotTrans records of 12 bytes each, read by BlendKeyFrame as six
		/// 16-bit fields.
		/// </summary>
		private uint m_sharedRotTransPtr;
		
		/// <summary>
		/// Minimum corner of the translation bounding box, with m_dx..m_dz as its extents. The
		/// constructor sets all six to zero, so every decoded translation is zero until ReadBBox
		/// runs.
		/// </summary>
		private double m_x0 = double.NaN;
		private double m_y0 = double.NaN;
		private double m_z0 = double.NaN;
		
		private double m_dx = double.NaN;
		private double m_dy = double.NaN;
		private double m_dz = double.NaN;
		
		public SkeletonKeyFrames(uint numJoints, uint numKeyFrames)
		{
			m_numJoints = numJoints;
			m_numKeyFrames = numKeyFrames;
			
			// root center
			m_x0 = 0;
			m_y0 = 0;
			m_z0 = 0;
			
			m_dx = 0;
			m_dy = 0;
			m_dz = 0;
			
			m_numSharedRotTrans = 0;
			// Reserves 4 bytes per (key-frame, joint) table entry; the shared records are reserved
			// later, once ReadKeyFrameData knows how many there are.
			m_sharedRotTransIndicesPtr = RxDomainHeap.enr(4 * m_numJoints * m_numKeyFrames);
			m_sharedRotTransPtr = NULL_HANDLE;
		}
		
		public virtual string assetType
		{
			get{return "skeletonKeyFrames";}
		}
		
		public virtual void Delete()
		{
			// Each handle is reset after ens, so a second Delete skips it.
			if (m_sharedRotTransIndicesPtr != NULL_HANDLE)
			{
				RxDomainHeap.ens(m_sharedRotTransIndicesPtr);
				m_sharedRotTransIndicesPtr = NULL_HANDLE;
			}
			
			if (m_sharedRotTransPtr != NULL_HANDLE)
			{
				RxDomainHeap.ens(m_sharedRotTransPtr);
				m_sharedRotTransPtr = NULL_HANDLE;
			}
			
			m_numKeyFrames = 0;
			m_numJoints = 0;
			m_numSharedRotTrans = 0;
		}
		
		public virtual void ReadBBox(ByteArray data)
		{
			// Six floats: the minimum corner, then the maximum corner. Only the minimum and the
			// difference are kept, because BlendKeyFrame decodes a translation as min + fraction *
			// extent.
			double x0 = data.readFloat();
			double y0 = data.readFloat();
			double z0 = data.readFloat();
			double x1 = data.readFloat();
			double y1 = data.readFloat();
			double z1 = data.readFloat();
			
			m_x0 = x0;
			m_y0 = y0;
			m_z0 = z0;
			
			m_dx = x1 - x0;
			m_dy = y1 - y0;
			m_dz = z1 - z0;
		}
		
		public virtual bool ReadKeyFrameData(ByteArray data)
		{
			// d.readBytes(p, o, n*12) cannot handle odd-sized arrays.
			// We must therefore read an unrolled loop of single 32-bit integers
			
			uint numSharedRotTrans = data.readUnsignedInt();
			// Rejects counts whose byte sizes would overflow 32 bits: 12 bytes per record here,
			// and 4 bytes per table entry on the next line, which is the size the constructor
			// already used for the table.
			if (numSharedRotTrans > 0xFFFFFFFFu / 12) {return(false);}
			if ((m_numJoints != 0) && (m_numKeyFrames > 0xFFFFFFFFu / (4 * m_numJoints))) {return(false);}
			
			m_numSharedRotTrans = numSharedRotTrans;
			
			m_sharedRotTransPtr = RxDomainHeap.enr(12 * m_numSharedRotTrans);
			// A NULL_HANDLE result means there is no block, so the method fails before reading any
			// records.
			if (m_sharedRotTransPtr == NULL_HANDLE) {return(false);}
			
			int heapAt = (int)(m_sharedRotTransPtr);
			
			int i = 0;
			// Masking with 0xFFFFFFFC rounds the count down to a multiple of four, so this loop
			// copies four records (twelve 32-bit words) per pass and the next loop copies the
			// rest. For 10 records, 8 go through here in two passes and 2 go through the tail
			// loop.
			for (; i < (int)(m_numSharedRotTrans & 0xFFFFFFFCu); i += 4)
			{
				si32_fn.si32((int)data.readUnsignedInt(), heapAt +  0*4);
				si32_fn.si32((int)data.readUnsignedInt(), heapAt +  1*4);
				si32_fn.si32((int)data.readUnsignedInt(), heapAt +  2*4);
				si32_fn.si32((int)data.readUnsignedInt(), heapAt +  3*4);
				si32_fn.si32((int)data.readUnsignedInt(), heapAt +  4*4);
				si32_fn.si32((int)data.readUnsignedInt(), heapAt +  5*4);
				si32_fn.si32((int)data.readUnsignedInt(), heapAt +  6*4);
				si32_fn.si32((int)data.readUnsignedInt(), heapAt +  7*4);
				si32_fn.si32((int)data.readUnsignedInt(), heapAt +  8*4);
				si32_fn.si32((int)data.readUnsignedInt(), heapAt +  9*4);
				si32_fn.si32((int)data.readUnsignedInt(), heapAt + 10*4);
				si32_fn.si32((int)data.readUnsignedInt(), heapAt + 11*4);
				
				heapAt += (3*4)*4;
			}
			for (; i < m_numSharedRotTrans; ++i)
			{
				si32_fn.si32((int)data.readUnsignedInt(), heapAt +  0*4);
				si32_fn.si32((int)data.readUnsignedInt(), heapAt +  1*4);
				si32_fn.si32((int)data.readUnsignedInt(), heapAt +  2*4);
				
				heapAt += 3*4;
			}
			
			if (m_sharedRotTransIndicesPtr == NULL_HANDLE) {return(false);}
			
			heapAt = (int)(m_sharedRotTransIndicesPtr);
			
			// One offset per (key-frame, joint), in the order GetKeyFrameJointRotTransPtr expects.
			// total & -8 rounds down to a multiple of 8 for the unrolled loop, and the tail loop
			// handles the remaining 0 to 7. Any invalid index aborts with false and leaves the
			// earlier entries written.
			int total = (int)(m_numKeyFrames * m_numJoints);
			i = 0;
			for (; i < (total & -8); i += 8)
			{
				if (!StoreSharedRotTransOffset(data, heapAt + 0*4)) {return(false);}
				if (!StoreSharedRotTransOffset(data, heapAt + 1*4)) {return(false);}
				if (!StoreSharedRotTransOffset(data, heapAt + 2*4)) {return(false);}
				if (!StoreSharedRotTransOffset(data, heapAt + 3*4)) {return(false);}
				if (!StoreSharedRotTransOffset(data, heapAt + 4*4)) {return(false);}
				if (!StoreSharedRotTransOffset(data, heapAt + 5*4)) {return(false);}
				if (!StoreSharedRotTransOffset(data, heapAt + 6*4)) {return(false);}
				if (!StoreSharedRotTransOffset(data, heapAt + 7*4)) {return(false);}
				
				heapAt += 8*4;
			}
			for (; i < total; ++i)
			{
				if (!StoreSharedRotTransOffset(data, heapAt + 0*4)) {return(false);}
				
				heapAt += 1*4;
			}
			
			return(true);
		}
		
		private bool StoreSharedRotTransOffset(ByteArray data, int heapAt)
		{
			uint index = data.readUnsignedInt();
			// An index must name an existing record. It is stored as a byte offset, so index 5
			// becomes 60.
			if (index >= m_numSharedRotTrans) {return(false);}
			
			si32_fn.si32((int)(index*(3*4)), heapAt);
			return(true);
		}
		
		/// <summary>
		/// Decodes the records for keyFrame0 and keyFrame1 at one joint and interpolates them into
		/// dstRotTrans by blendWeight, where 0 gives keyFrame0 and 1 gives keyFrame1. Key-frame and
		/// joint are not range-checked here, so ReadKeyFrameData must have succeeded and the
		/// arguments must be in range.
		/// </summary>
		public virtual void BlendKeyFrame(RxRotTrans dstRotTrans, uint keyFrame0, uint keyFrame1,
			uint joint, double blendWeight)
		{
			/// Get raw pointers to the shared key-frame data.
			int rot0 = (int)(GetKeyFrameJointRotTransPtr(keyFrame0, joint));
			int rot1 = (int)(GetKeyFrameJointRotTransPtr(keyFrame1, joint));
			
			double invBlendWeight = 1 - blendWeight;
			
			/// Source and target rotations and translations.
			int px, py, pz;
			
			double srcRotX, srcRotY, srcRotZ, srcRotW;
			double srcTransX, srcTransY, srcTransZ;
			
			// Record layout by byte offset: rotation Y at 0, X at 2 and Z at 6; translation X at
			// 4, Z at 8 and Y at 10.
			px = li16_fn.li16(rot0 + 2);
			py = li16_fn.li16(rot0 + 0);
			pz = li16_fn.li16(rot0 + 6);
			
			// Maps 32768 to 0 and 65535 to 1.0. Only x, y and z are stored; w is rebuilt as the
			// non-negative root of 1 - (x² + y² + z²), and is set to 0 when rounding pushes that
			// length to 1 or more.
			srcRotX = (px - 32768)*INV_32767;
			srcRotY = (py - 32768)*INV_32767;
			srcRotZ = (pz - 32768)*INV_32767;
			
			double len2 = srcRotX*srcRotX + srcRotY*srcRotY + srcRotZ*srcRotZ;
			srcRotW = (len2 >= 1) ? 0 : _root.Math.sqrt(1 - len2);
			
			px = li16_fn.li16(rot0 + 4);
			py = li16_fn.li16(rot0 + 10);
			pz = li16_fn.li16(rot0 + 8);
			
			// Fraction of the bounding box: a stored 0 gives the minimum corner and 65535 gives
			// the maximum.
			srcTransX = (px*INV_65535)*m_dx + m_x0;
			srcTransY = (py*INV_65535)*m_dy + m_y0;
			srcTransZ = (pz*INV_65535)*m_dz + m_z0;
			
			double dstRotX, dstRotY, dstRotZ, dstRotW;
			double dstTransX, dstTransY, dstTransZ;
			
			px = li16_fn.li16(rot1 + 2);
			py = li16_fn.li16(rot1 + 0);
			pz = li16_fn.li16(rot1 + 6);
			
			dstRotX = (px - 32768)*INV_32767;
			dstRotY = (py - 32768)*INV_32767;
			dstRotZ = (pz - 32768)*INV_32767;
			
			len2 = dstRotX*dstRotX + dstRotY*dstRotY + dstRotZ*dstRotZ;
			dstRotW = (len2 >= 1) ? 0 : _root.Math.sqrt(1 - len2);
			
			px = li16_fn.li16(rot1 + 4);
			py = li16_fn.li16(rot1 + 10);
			pz = li16_fn.li16(rot1 + 8);
			
			dstTransX = (px*INV_65535)*m_dx + m_x0;
			dstTransY = (py*INV_65535)*m_dy + m_y0;
			dstTransZ = (pz*INV_65535)*m_dz + m_z0;
			
			/// Animation lerp (blending the source & dest rotations into the joint-space).
			double blendWeightTemp = blendWeight;
			// A negative dot product means the two rotations lie in opposite hemispheres. Negating
			// the target weight blends toward the equivalent opposite quaternion, which takes the
			// shorter path. Translations always use the plain weight.
			if (srcRotX*dstRotX + srcRotY*dstRotY + srcRotZ*dstRotZ + srcRotW*dstRotW < 0)
				blendWeightTemp = -blendWeight;
			
			dstRotTrans.rx = invBlendWeight*srcRotX + blendWeightTemp*dstRotX;
			dstRotTrans.ry = invBlendWeight*srcRotY + blendWeightTemp*dstRotY;
			dstRotTrans.rz = invBlendWeight*srcRotZ + blendWeightTemp*dstRotZ;
			dstRotTrans.rw = invBlendWeight*srcRotW + blendWeightTemp*dstRotW;
			
			dstRotTrans.tx = invBlendWeight*srcTransX + blendWeight*dstTransX;
			dstRotTrans.ty = invBlendWeight*srcTransY + blendWeight*dstTransY;
			dstRotTrans.tz = invBlendWeight*srcTransZ + blendWeight*dstTransZ;
		}
		
		[_root.Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual uint GetNumJoints()
		{
			return (m_numJoints);
		}
		
		[_root.Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private uint GetKeyFrameJointRotTransPtr(uint keyFrame, uint joint)
		{
			// Each entry (keyFrame * numJoints + joint) is 4 bytes wide. With 20 joints, key-frame
			// 3 and joint 5 read entry 65 at byte 260, and the offset stored there is added to the
			// record block's base.
			uint ptr = m_sharedRotTransIndicesPtr + ((keyFrame * m_numJoints + joint) << 2);
			return (m_sharedRotTransPtr + (uint)(li32_fn.li32((int)(ptr))));
		}
	}
}
