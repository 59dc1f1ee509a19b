/*
 * Keeps a rigid transform in a 20-byte record in flat memory, addressed by integer offsets: four
 * 16-bit rotation codes at offsets 0, 2, 4 and 6, then three 32-bit translation floats at 8, 12
 * and 16. Each method that reads a record decodes every code v as (v - 32768) / 32767 and does its
 * math in doubles. Each method that writes a record re-encodes the rotation through
 * QuantizeClamped16, which keeps the components within about -1 to 1. Records come into memory
 * from a ByteArray or an RxRotTrans. They are combined by multiplication, interpolation, scaling
 * or weighted accumulation. They go out as an RxRotTrans, a float-only record or an RxMatrix4x4.
 */
namespace engine.math
{
	/// <summary>
	/// Rotation as four 16-bit quantized quaternion components and translation as three floats, packed into 20 bytes.
	/// </summary>
	using System.Runtime.CompilerServices;
	using _root;
	using avm2.intrinsics.memory;
	using Int8Vector = global::_root.Vector<sbyte>;
	using Int16Vector = global::_root.Vector<short>;
	using Int32Vector = global::_root.Vector<int>;
	using UInt8Vector = global::_root.Vector<byte>;
	using UInt16Vector = global::_root.Vector<ushort>;
	using UInt32Vector = global::_root.Vector<uint>;
	using FloatVector = global::_root.Vector<float>;
	using DoubleVector = global::_root.Vector<double>;
	using ObjectVector = global::_root.Vector<object>;
	
	
	
	/// <summary>
	/// Has no fields, and the constructor does nothing, so an instance carries no data; every
	/// operation is a static method that takes the addresses of records.
	/// </summary>
	public class RxRot8Trans12Ptr : _root.Object
	{
		//----------------------------------------------------------------------------
		public const uint SIZE = 20;
		
		//----------------------------------------------------------------------------
		public RxRot8Trans12Ptr()
		{
			
		}
		
		//----------------------------------------------------------------------------
		public static void CopyFromByteArray(uint addr, flash.utils.ByteArray data)
		{
			// Fields are read in record order, so the ByteArray position must sit at the start of
			// a 20-byte record, and it moves forward by 20 bytes; byte order follows the
			// ByteArray's endian setting.
			uint rx = (uint) data.readUnsignedShort();
			uint ry = (uint) data.readUnsignedShort();
			uint rz = (uint) data.readUnsignedShort();
			uint rw = (uint) data.readUnsignedShort();
			double tx = (double) data.readFloat();
			double ty = (double) data.readFloat();
			double tz= (double) data.readFloat();
			
			// The 16-bit codes are copied as they are, with no decoding or clamping, so memory
			// holds exactly the quantized values from the bytes.
			si16_fn.si16((int) rx, (int)(addr+0x00));
			si16_fn.si16((int) ry, (int)(addr+0x02));
			si16_fn.si16((int) rz, (int)(addr+0x04));
			si16_fn.si16((int) rw, (int)(addr+0x06));
			// Each translation float passes through a double and is written back as a 32-bit
			// float, which leaves its value unchanged.
			sf32_fn.sf32(tx, (int) (addr+8));
			sf32_fn.sf32(ty, (int) (addr+12));
			sf32_fn.sf32(tz, (int) (addr+16));
		}

		//----------------------------------------------------------------------------
		public static void LoadFromByteArray(RxRotTrans rotTrans, flash.utils.ByteArray data)
		{
			// Uses the same record layout as CopyFromByteArray, but decodes the values into the
			// object instead of copying them to memory.
			uint rx = (uint) data.readUnsignedShort();
			uint ry = (uint) data.readUnsignedShort();
			uint rz = (uint) data.readUnsignedShort();
			uint rw = (uint) data.readUnsignedShort();
			
			// Decoding example: code 65535 gives 32767/32767 = 1.0, code 32768 gives 0, and code 0
			// gives -32768/32767, about -1.00003, so the range reaches slightly further on the
			// negative side.
			rotTrans.rx = ((double) ((int)rx-32768))*3.051850947599719E-05;
			rotTrans.ry = ((double) ((int)ry-32768))*3.051850947599719E-05;
			rotTrans.rz = ((double) ((int)rz-32768))*3.051850947599719E-05;
			rotTrans.rw = ((double) ((int)rw-32768))*3.051850947599719E-05;
			
			rotTrans.tx = (double) data.readFloat();
			rotTrans.ty = (double) data.readFloat();
			rotTrans.tz = (double) data.readFloat();
		}

		//----------------------------------------------------------------------------
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void LoadRotTrans(uint addr, RxRotTrans rotTrans)
		{
			// Reads one 20-byte record at addr; this is the inverse of StoreRotTrans, apart from
			// quantization error.
			uint rx = (uint) li16_fn.li16((int)(addr+0));
			uint ry = (uint) li16_fn.li16((int)(addr+2));
			uint rz = (uint) li16_fn.li16((int)(addr+4));
			uint rw = (uint) li16_fn.li16((int)(addr+6));

			rotTrans.rx = ((double) ((int)rx-32768))*3.051850947599719E-05;
			rotTrans.ry = ((double) ((int)ry-32768))*3.051850947599719E-05;
			rotTrans.rz = ((double) ((int)rz-32768))*3.051850947599719E-05;
			rotTrans.rw = ((double) ((int)rw-32768))*3.051850947599719E-05;
			
			rotTrans.tx = (double) lf32_fn.lf32((int)(addr+8));
			rotTrans.ty = (double) lf32_fn.lf32((int)(addr+12));
			rotTrans.tz = (double) lf32_fn.lf32((int)(addr+16));
		}
		
		//----------------------------------------------------------------------------
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void StoreRotTrans(uint addr, RxRotTrans rotTrans)
		{
			// Each component is encoded as f * 32767 + 32768, converted to int and clamped: 1.0
			// becomes 65535, 0.0 becomes 32768 and -1.0 becomes 1, while values beyond about ±1
			// saturate.
			uint rx = QuantizeClamped16(rotTrans.rx);
			uint ry = QuantizeClamped16(rotTrans.ry);
			uint rz = QuantizeClamped16(rotTrans.rz);
			uint rw = QuantizeClamped16(rotTrans.rw);
			
			si16_fn.si16((int) rx, (int)(addr+0x00));
			si16_fn.si16((int) ry, (int)(addr+0x02));
			si16_fn.si16((int) rz, (int)(addr+0x04));
			si16_fn.si16((int) rw, (int)(addr+0x06));
			// Translation is stored as 32-bit floats, so any precision beyond single precision in
			// the object's doubles is dropped.
			sf32_fn.sf32(rotTrans.tx, (int)(addr+0x08));
			sf32_fn.sf32(rotTrans.ty, (int)(addr+0x0C));
			sf32_fn.sf32(rotTrans.tz, (int)(addr+0x10));
		}

		//----------------------------------------------------------------------------
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void Copy(uint dstAddr, uint srcAddr)
		{
			// Copies the stored codes and floats without decoding them, so the copy adds no new
			// quantization error.
			si16_fn.si16(li16_fn.li16((int)(srcAddr+0x00)), (int)(dstAddr+0x00));
			si16_fn.si16(li16_fn.li16((int)(srcAddr+0x02)), (int)(dstAddr+0x02));
			si16_fn.si16(li16_fn.li16((int)(srcAddr+0x04)), (int)(dstAddr+0x04));
			si16_fn.si16(li16_fn.li16((int)(srcAddr+0x06)), (int)(dstAddr+0x06));
			sf32_fn.sf32(lf32_fn.lf32((int)(srcAddr+0x08)), (int)(dstAddr+0x08));
			sf32_fn.sf32(lf32_fn.lf32((int)(srcAddr+0x0C)), (int)(dstAddr+0x0C));
			sf32_fn.sf32(lf32_fn.lf32((int)(srcAddr+0x10)), (int)(dstAddr+0x10));
		}

		//----------------------------------------------------------------------------
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void Dequantize(uint dstAddr, uint srcAddr)
		{
			// Expands a 20-byte record into 28 bytes of seven floats: rotation x, y, z and w at 0,
			// 4, 8 and 12, and translation at 16, 20 and 24. All source values are read before any
			// write, so dstAddr may equal srcAddr if 28 bytes are free there.
			uint rx = (uint) li16_fn.li16((int)(srcAddr+0));
			uint ry = (uint) li16_fn.li16((int)(srcAddr+2));
			uint rz = (uint) li16_fn.li16((int)(srcAddr+4));
			uint rw = (uint) li16_fn.li16((int)(srcAddr+6));
			
			double tx = lf32_fn.lf32((int)(srcAddr+8));
			double ty = lf32_fn.lf32((int)(srcAddr+12));
			double tz = lf32_fn.lf32((int)(srcAddr+16));

			double drx = ((double) ((int)rx-32768))*3.051850947599719E-05;
			double dry = ((double) ((int)ry-32768))*3.051850947599719E-05;
			double drz = ((double) ((int)rz-32768))*3.051850947599719E-05;
			double drw = ((double) ((int)rw-32768))*3.051850947599719E-05;
			
			sf32_fn.sf32(drx, (int)(dstAddr+0));
			sf32_fn.sf32(dry, (int)(dstAddr+4));
			sf32_fn.sf32(drz, (int)(dstAddr+8));
			sf32_fn.sf32(drw, (int)(dstAddr+12));
			sf32_fn.sf32(tx, (int)(dstAddr+16));
			// SIZE is 20, so ty lands between tx at offset 16 and tz at offset 24.
			sf32_fn.sf32(ty, (int)(dstAddr+SIZE));
			sf32_fn.sf32(tz, (int)(dstAddr+24));
		}

		//----------------------------------------------------------------------------
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ConvertToMatrix4x4(uint addr, RxMatrix4x4 mat)
		{
			uint rx = (uint) li16_fn.li16((int)(addr+0));
			uint ry = (uint) li16_fn.li16((int)(addr+2));
			uint rz = (uint) li16_fn.li16((int)(addr+4));
			uint rw = (uint) li16_fn.li16((int)(addr+6));
			
			double tx = lf32_fn.lf32((int)(addr+8));
			double ty = lf32_fn.lf32((int)(addr+12));
			double tz = lf32_fn.lf32((int)(addr+16));

			double drx = ((double) ((int)rx-32768))*3.051850947599719E-05;
			double dry = ((double) ((int)ry-32768))*3.051850947599719E-05;
			double drz = ((double) ((int)rz-32768))*3.051850947599719E-05;
			double drw = ((double) ((int)rw-32768))*3.051850947599719E-05;

			// Pairwise products of the decoded quaternion; each one is used twice in the matrix
			// below.
			var xx = drx * drx;
			var xy = drx * dry;
			var xz = drx * drz;
			var xw = drx * drw;
			var yy = dry * dry;
			var yz = dry * drz;
			var yw = dry * drw;
			var zz = drz * drz;
			var zw = drz * drw;
			var ww = drw * drw;
			
			// The diagonal uses 2(c² + w²) - 1. This equals the usual 1 - 2(sum of the other two
			// squares) only for a unit-length quaternion, so a non-unit decode scales the diagonal
			// differently from the off-diagonal terms.
			mat.m00 = (float)(2.0 * (xx + ww) - 1.0);
			// Each row holds a rotated basis axis, so the 3x3 block is the transpose of the
			// column-vector rotation matrix; this fits row vectors multiplied as v * mat. Example:
			// the codes (32768, 32768, 32768, 65535) decode to w = 1 and give an identity block.
			mat.m01 = (float)(2.0 * (xy + zw));
			mat.m02 = (float)(2.0 * (xz - yw));
			mat.m03 = (float)0.0;
			
			mat.m10 = (float)(2.0 * (xy - zw));
			mat.m11 = (float)(2.0 * (yy + ww) - 1.0);
			mat.m12 = (float)(2.0 * (yz + xw));
			mat.m13 = (float)0.0;
			
			mat.m20 = (float)(2.0 * (xz + yw));
			mat.m21 = (float)(2.0 * (yz - xw));
			mat.m22 = (float)(2.0 * (zz + ww) - 1.0);
			mat.m23 = (float)0.0;
			
			// Translation goes into row 3, and the fourth column is 0, 0, 0, 1, which makes the
			// matrix affine.
			mat.m30 = (float)tx;
			mat.m31 = (float)ty;
			mat.m32 = (float)tz;
			mat.m33 = 1.0f;
		}

		//----------------------------------------------------------------------------
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void Mul(uint dstAddr, uint srcAddr0, uint srcAddr1)
		{
			// The first operand, a, supplies rotation drx..drw and translation tx..tz.
			uint rx = (uint) li16_fn.li16((int)(srcAddr0+0));
			uint ry = (uint) li16_fn.li16((int)(srcAddr0+2));
			uint rz = (uint) li16_fn.li16((int)(srcAddr0+4));
			uint rw = (uint) li16_fn.li16((int)(srcAddr0+6));
			double tx = lf32_fn.lf32((int)(srcAddr0+8));
			double ty = lf32_fn.lf32((int)(srcAddr0+12));
			double tz = lf32_fn.lf32((int)(srcAddr0+16));

			double drx = ((double) ((int)rx-32768))*3.051850947599719E-05;
			double dry = ((double) ((int)ry-32768))*3.051850947599719E-05;
			double drz = ((double) ((int)rz-32768))*3.051850947599719E-05;
			double drw = ((double) ((int)rw-32768))*3.051850947599719E-05;

			// rx..rw are reused for operand b. Every read of both records finishes before the
			// first write to dstAddr, so dstAddr may alias either source.
			rx = (uint) li16_fn.li16((int) (srcAddr1+0));
			ry = (uint) li16_fn.li16((int) (srcAddr1+2));
			rz = (uint) li16_fn.li16((int) (srcAddr1+4));
			rw = (uint) li16_fn.li16((int) (srcAddr1+6));
			double btx = lf32_fn.lf32((int) (srcAddr1+8));
			double bty = lf32_fn.lf32((int) (srcAddr1+12));
			double btz = lf32_fn.lf32((int) (srcAddr1+16));

			double brx = ((double)((int)rx-32768)) * 3.0518509475997191E-05;
			double bry = ((double)((int)ry-32768)) * 3.0518509475997191E-05;
			double brz = ((double)((int)rz-32768)) * 3.0518509475997191E-05;
			double brw = ((double)((int)rw-32768)) * 3.0518509475997191E-05;

			// p is the quaternion product a * (btx, bty, btz, 0), where b's translation is treated
			// as a pure quaternion and premultiplied by a's rotation.
			double px = drw * btx + (dry * btz - drz * bty);
			double py = drw * bty + (drz * btx - drx * btz);
			double pz = drw * btz + (drx * bty - dry * btx);
			double pw = - (drx * btx + dry * bty + drz * btz);

			// Hamilton product a * b for the rotation, so b's rotation applies first and a's
			// second. The result is not renormalized; the only bound on drift is the clamp in
			// QuantizeClamped16.
			double nrx = drw * brx + brw * drx + (dry * brz - drz * bry);
			double nry = drw * bry + brw * dry + (drz * brx - drx * brz);
			double nrz = drw * brz + brw * drz + (drx * bry - dry * brx);
			double nrw = drw * brw - (drx * brx + dry * bry + drz * brz);
			
			// Completes p * conjugate(a), which rotates b's translation by a's rotation, then adds
			// a's translation. Example: a with w = 1 and translation (1, 0, 0), combined with b
			// with translation (0, 2, 0), gives p = (0, 2, 0) and a result of (1, 2, 0).
			double ntx = tx + drw * px - pw * drx - (py * drz - pz * dry);
			double nty = ty + drw * py - pw * dry - (pz * drx - px * drz);
			double ntz = tz + drw * pz - pw * drz - (px * dry - py * drx);
			
			// The product is re-encoded, so components that drift past about ±1 saturate instead
			// of wrapping.
			rx = QuantizeClamped16(nrx);
			ry = QuantizeClamped16(nry);
			rz = QuantizeClamped16(nrz);
			rw = QuantizeClamped16(nrw);
			
			si16_fn.si16((int) rx, (int)(dstAddr+0x00));
			si16_fn.si16((int) ry, (int)(dstAddr+0x02));
			si16_fn.si16((int) rz, (int)(dstAddr+0x04));
			si16_fn.si16((int) rw, (int)(dstAddr+0x06));
			sf32_fn.sf32(ntx,(int) (dstAddr+0x08));
			sf32_fn.sf32(nty,(int) (dstAddr+0x0C));
			sf32_fn.sf32(ntz,(int) (dstAddr+0x10));
		}

		//----------------------------------------------------------------------------
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void Lerp(uint dstAddr, uint srcAddr0, uint srcAddr1, double t)
		{
			double ntx, nty, ntz;
			uint rx, ry, rz, rw;
			
			// This is the weight of the first record: t = 0 reproduces a and t = 1 reproduces b. A
			// t outside [0, 1] extrapolates, and the rotation components are then clamped when
			// quantized.
			double invt = 1.0-t;
			
			rx = (uint) li16_fn.li16((int) (srcAddr0+0));
			ry = (uint) li16_fn.li16((int) (srcAddr0+2));
			rz = (uint) li16_fn.li16((int) (srcAddr0+4));
			rw = (uint) li16_fn.li16((int) (srcAddr0+6));
			double tx = lf32_fn.lf32((int) (srcAddr0+8));
			double ty = lf32_fn.lf32((int) (srcAddr0+12));
			double tz = lf32_fn.lf32((int) (srcAddr0+16));
			
			double drx = ((double)((int)rx-32768)) * 3.0518509475997191E-05;
			double dry = ((double)((int)ry-32768)) * 3.0518509475997191E-05;
			double drz = ((double)((int)rz-32768)) * 3.0518509475997191E-05;
			double drw = ((double)((int)rw-32768)) * 3.0518509475997191E-05;

			rx = (uint) li16_fn.li16((int) (srcAddr1+0));
			ry = (uint) li16_fn.li16((int) (srcAddr1+2));
			rz = (uint) li16_fn.li16((int) (srcAddr1+4));
			rw = (uint) li16_fn.li16((int) (srcAddr1+6));
			double btx = lf32_fn.lf32((int) (srcAddr1+8));
			double bty = lf32_fn.lf32((int) (srcAddr1+12));
			double btz = lf32_fn.lf32((int) (srcAddr1+16));

			double brx = ((double)((int)rx-32768)) * 3.0518509475997191E-05;
			double bry = ((double)((int)ry-32768)) * 3.0518509475997191E-05;
			double brz = ((double)((int)rz-32768)) * 3.0518509475997191E-05;
			double brw = ((double)((int)rw-32768)) * 3.0518509475997191E-05;

			double ct = t;
			
			// q and -q encode the same rotation. When the 4D dot product is negative, b's weight
			// is negated so the blend takes the shorter arc instead of passing near zero length.
			var dot = drx*brx+dry*bry+drz*brz+drw*brw;
			if (dot<0.0)
			{
				 ct = - t;
			}
			
			// Blends the components linearly without renormalizing, so midway results are shorter
			// than unit length and Normalize can restore the length later. Example: t = 0.25 gives
			// 0.75 * a + 0.25 * b.
			var nrx = invt * drx + ct * brx;
			var nry = invt * dry + ct * bry;;
			var nrz = invt * drz + ct * brz;;
			var nrw = invt * drw + ct * brw;;
			
			// Translation always uses the unflipped t, because the sign choice concerns only the
			// rotation.
			ntx = invt * tx + t * btx;
			nty = invt * ty + t * bty;
			ntz = invt * tz + t * btz;
			
			rx = QuantizeClamped16(nrx);
			ry = QuantizeClamped16(nry);
			rz = QuantizeClamped16(nrz);
			rw = QuantizeClamped16(nrw);
			
			si16_fn.si16((int) rx, (int)(dstAddr+0x00));
			si16_fn.si16((int) ry, (int)(dstAddr+0x02));
			si16_fn.si16((int) rz, (int)(dstAddr+0x04));
			si16_fn.si16((int) rw, (int)(dstAddr+0x06));
			sf32_fn.sf32(ntx,(int) (dstAddr+0x08));
			sf32_fn.sf32(nty,(int) (dstAddr+0x0C));
			sf32_fn.sf32(ntz,(int) (dstAddr+0x10));
		}
		
		//----------------------------------------------------------------------------
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void Normalize(uint dstAddr, uint srcAddr)
		{
			uint rx, ry, rz, rw;
			double tx, ty, tz;
			double drx = double.NaN;
			double dry= double.NaN;
			double drz= double.NaN;
			double drw= double.NaN;
			
			rx = (uint) li16_fn.li16((int)(srcAddr+0));
			ry = (uint) li16_fn.li16((int)(srcAddr+2));
			rz = (uint) li16_fn.li16((int)(srcAddr+4));
			rw = (uint) li16_fn.li16((int)(srcAddr+6));
			
			tx = lf32_fn.lf32((int)(srcAddr+8));
			ty = lf32_fn.lf32((int)(srcAddr+12));
			tz = lf32_fn.lf32((int)(srcAddr+16));
			
			drx = ((double) ((int)rx-32768))*3.051850947599719E-05;
			dry = ((double) ((int)ry-32768))*3.051850947599719E-05;
			drz = ((double) ((int)rz-32768))*3.051850947599719E-05;
			drw = ((double) ((int)rw-32768))*3.051850947599719E-05;
			
			// Length of the decoded 4-vector; dividing by it brings the rotation back to unit
			// length, to within a quantization step, after Lerp, Scale or AccumBlend have
			// shortened or lengthened it.
			var len = Math.sqrt(drx*drx+dry*dry+drz*drz+drw*drw);
			// If all four codes are 32768, the length is 0 and invlen is infinite, so the products
			// become NaN before quantizing.
			var invlen = 1.0 / len;
			
			drx *= invlen;
			dry *= invlen;
			drz *= invlen;
			drw *= invlen;
			
			rx = QuantizeClamped16(drx);
			ry = QuantizeClamped16(dry);
			rz = QuantizeClamped16(drz);
			rw = QuantizeClamped16(drw);
			
			si16_fn.si16((int) rx, (int)(dstAddr+0x00));
			si16_fn.si16((int) ry, (int)(dstAddr+0x02));
			si16_fn.si16((int) rz, (int)(dstAddr+0x04));
			si16_fn.si16((int) rw, (int)(dstAddr+0x06));
			// Translation is copied unchanged; only the rotation is normalized.
			sf32_fn.sf32(tx,(int) (dstAddr+0x08));
			sf32_fn.sf32(ty,(int) (dstAddr+0x0C));
			sf32_fn.sf32(tz,(int) (dstAddr+0x10));
		}
		
		//----------------------------------------------------------------------------
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void Scale(uint dstAddr, uint srcAddr, double scale)
		{
			uint rx, ry, rz, rw;
			double tx, ty, tz;
			double drx, dry, drz, drw;
			
			rx = (uint) li16_fn.li16((int)(srcAddr+0));
			ry = (uint) li16_fn.li16((int)(srcAddr+2));
			rz = (uint) li16_fn.li16((int)(srcAddr+4));
			rw = (uint) li16_fn.li16((int)(srcAddr+6));
			
			tx = lf32_fn.lf32((int)(srcAddr+8));
			ty = lf32_fn.lf32((int)(srcAddr+12));
			tz = lf32_fn.lf32((int)(srcAddr+16));
			
			drx = ((double) ((int)rx-32768))*3.051850947599719E-05;
			dry = ((double) ((int)ry-32768))*3.051850947599719E-05;
			drz = ((double) ((int)rz-32768))*3.051850947599719E-05;
			drw = ((double) ((int)rw-32768))*3.051850947599719E-05;
			
			// Rotation and translation are scaled by the same factor. A scale of 0 gives code
			// 32768 in every slot and zero translation. Scales above 1 can push components past
			// ±1, where they saturate.
			drx *= scale;
			dry *= scale;
			drz *= scale;
			drw *= scale;
			
			tx *= scale;
			ty *= scale;
			tz *= scale;
			
			rx = QuantizeClamped16(drx);
			ry = QuantizeClamped16(dry);
			rz = QuantizeClamped16(drz);
			rw = QuantizeClamped16(drw);
			
			si16_fn.si16((int) rx, (int)(dstAddr+0x00));
			si16_fn.si16((int) ry, (int)(dstAddr+0x02));
			si16_fn.si16((int) rz, (int)(dstAddr+0x04));
			si16_fn.si16((int) rw, (int)(dstAddr+0x06));
			sf32_fn.sf32(tx,(int) (dstAddr+0x08));
			sf32_fn.sf32(ty,(int) (dstAddr+0x0C));
			sf32_fn.sf32(tz,(int) (dstAddr+0x10));
		}
		
		//----------------------------------------------------------------------------
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void AccumBlend(uint dstAddr, uint srcAddr, uint startAddr, double weight)
		{
			// Adds weight times the src record into the running sum already stored at dstAddr, so
			// dstAddr must hold a valid record before the first call. startAddr supplies only a
			// reference rotation for choosing signs; its translation is never read.
			uint rx, ry, rz, rw;
			double dtx, dty, dtz;
			double drx, dry, drz, drw;
			double atx, aty, atz;
			double arx, ary, arz, arw;
			double str, sty, stz;
			double srw;
			
			rx = (uint) li16_fn.li16((int)(startAddr+0));
			ry = (uint) li16_fn.li16((int)(startAddr+2));
			rz = (uint) li16_fn.li16((int)(startAddr+4));
			rw = (uint) li16_fn.li16((int)(startAddr+6));
			str = (double) ((int)rx-32768)*3.051850947599719E-05;
			sty = (double) ((int)ry-32768)*3.051850947599719E-05;
			stz = (double) ((int)rz-32768)*3.051850947599719E-05;
			srw = (double) ((int)rw-32768)*3.051850947599719E-05;
			
			rx = (uint) li16_fn.li16((int)(srcAddr+0));
			ry = (uint) li16_fn.li16((int)(srcAddr+2));
			rz = (uint) li16_fn.li16((int)(srcAddr+4));
			rw = (uint) li16_fn.li16((int)(srcAddr+6));
			dtx = lf32_fn.lf32((int)(srcAddr+8));
			dty = lf32_fn.lf32((int)(srcAddr+12));
			dtz = lf32_fn.lf32((int)(srcAddr+16));
			drx = ((double) ((int)rx-32768))*3.051850947599719E-05;
			dry = ((double) ((int)ry-32768))*3.051850947599719E-05;
			drz = ((double) ((int)rz-32768))*3.051850947599719E-05;
			drw = ((double) ((int)rw-32768))*3.051850947599719E-05;
			
			rx = (uint) li16_fn.li16((int)(dstAddr+0));
			ry = (uint) li16_fn.li16((int)(dstAddr+2));
			rz = (uint) li16_fn.li16((int)(dstAddr+4));
			rw = (uint) li16_fn.li16((int)(dstAddr+6));
			atx = lf32_fn.lf32((int)(dstAddr+8));
			aty = lf32_fn.lf32((int)(dstAddr+12));
			atz = lf32_fn.lf32((int)(dstAddr+16));
			arx = ((double) ((int)rx-32768))*3.051850947599719E-05;
			ary = ((double) ((int)ry-32768))*3.051850947599719E-05;
			arz = ((double) ((int)rz-32768))*3.051850947599719E-05;
			arw = ((double) ((int)rw-32768))*3.051850947599719E-05;
			
			// The sign is tested against the reference, not the accumulator, so every contribution
			// lands in the same hemisphere as startAddr even while the accumulator is still zero.
			var dot = drx*str+dry*sty+drz*stz+drw*srw;
			var sweight = dot<0.0?-weight:weight;

			arx += sweight * drx;
			ary += sweight * dry;
			arz += sweight * drz;
			arw += sweight * drw;
			
			// Translation accumulates with the unflipped weight, since the sign flip concerns only
			// the rotation.
			atx += weight * dtx;
			aty += weight * dty;
			atz += weight * dtz;
			
			// The sum is re-encoded on every call, so each addition is rounded to the 1/32767 grid
			// and clamped to about [-1, 1]. The stored rotation cannot grow past that, even if the
			// weights add up to more than 1.
			rx = QuantizeClamped16(arx);
			ry = QuantizeClamped16(ary);
			rz = QuantizeClamped16(arz);
			rw = QuantizeClamped16(arw);
			
			si16_fn.si16((int) rx, (int)(dstAddr+0x00));
			si16_fn.si16((int) ry, (int)(dstAddr+0x02));
			si16_fn.si16((int) rz, (int)(dstAddr+0x04));
			si16_fn.si16((int) rw, (int)(dstAddr+0x06));
			sf32_fn.sf32(atx,(int) (dstAddr+0x08));
			sf32_fn.sf32(aty,(int) (dstAddr+0x0C));
			sf32_fn.sf32(atz,(int) (dstAddr+0x10));
		}
		
		
		//--------------------------------------------------------------------------
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static uint QuantizeClamped16(double f)
		{
			// Maps [-1, 1] onto codes 1 to 65535: -1 gives 1, 0 gives 32768 and 1 gives 65535,
			// which is the inverse of the decode used by every reader in this class.
			int i = PlayScript.DynamicRuntime.PSConverter.ToInt(f * 32767.0 + 32768.0);
			
			// Clamp values to [0, 65535]
			i = i & ~(i >> 31); // values < 0 become 0
			// On the line before, i >> 31 is -1 for a negative i, so ~(-1) = 0 zeroes it (for
			// example -5 becomes 0). Here, (65535 - i) >> 31 is -1 only when i > 65535, which ORs
			// i to all ones before the mask: 70000 becomes 65535, and in-range values pass through
			// the mask unchanged.
			i = (i | ((65535 - i) >> 31)) & 65535; // values > 65535 become 65535
			
			// The result always lies in 0..65535, so the later int cast given to si16 stores it as
			// a 16-bit code.
			return (uint) i;
		}
	}
}
