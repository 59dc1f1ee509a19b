/*
 * Packs and unpacks rigid transforms in raw domain memory by byte address. Each transform is a
 * rotation quaternion plus a translation, read and written through the li16, si16, lf32 and sf32
 * intrinsics. The rotation keeps only x, y and z as 16-bit quantized values, and readers rebuild w
 * as non-negative from unit length, so every writer first moves the quaternion to the w ≥ 0
 * hemisphere. RxRot6Trans12Ptr keeps translation as 32-bit floats, while RxRot6Trans6Ptr quantizes
 * it to 16 bits relative to an origin and extent that the caller passes to both load and store.
 */
using System.Runtime.CompilerServices;

using flash.utils;
using avm2.intrinsics.memory;

using PlayScript;
using PlayScript.DynamicRuntime;
using _root;

namespace engine.math
{
	/// <summary>
	/// Stateless helpers over 20-byte records. Every addr argument must point at the start of a
	/// record with SIZE bytes available.
	/// </summary>
	public class RxRot6Trans12Ptr : _root.Object
	{
		// Each RxRot6Trans12 contains 20 bytes of information, as follows:
		//  Bytes 0-5:  Quantized quaternion (6 bytes, 2 bytes per quaternion component).       Offset 0, see rxOffset
		//  Bytes 6-7:  Unused padding.                                                         N/A
		//  Bytes 8-19: Floating point translation vector (12 bytes, 4 bytes per vector axis).  Offset 8, see txOffset

		public const uint SIZE = 20;

		/// <summary>
		/// Byte offsets of each field inside a record; every method addresses a field as record
		/// start plus one of these.
		/// </summary>
		private const int rxOffset = 0;
		private const int ryOffset = 2;
		private const int rzOffset = 4;

		private const int txOffset = 8;
		private const int tyOffset = 12;
		private const int tzOffset = 16;

		/// <summary>
		/// Consumes 18 bytes from the stream's current position (three shorts, then three floats)
		/// and writes them into the record still quantized. Bytes 6–7 of the record are left as
		/// they were.
		/// </summary>
		static public void CopyFromByteArray(uint addr, ByteArray data)
		{
			uint u0 = data.readUnsignedShort();
			uint u1 = data.readUnsignedShort();
			uint u2 = data.readUnsignedShort();

			double tx = data.readFloat();
			double ty = data.readFloat();
			double tz = data.readFloat();

			si16_fn.si16((int)u0, (int)(addr+rxOffset));
			si16_fn.si16((int)u1, (int)(addr+ryOffset));
			si16_fn.si16((int)u2, (int)(addr+rzOffset));

			sf32_fn.sf32(tx, (int)(addr+txOffset));
			sf32_fn.sf32(ty, (int)(addr+tyOffset));
			sf32_fn.sf32(tz, (int)(addr+tzOffset));
		}

		/// <summary>
		/// Reads the same 18-byte stream layout as CopyFromByteArray but unquantizes straight into
		/// rotTrans instead of going through memory.
		/// </summary>
		static public void LoadFromByteArray(RxRotTrans rotTrans, ByteArray data)
		{
			uint u0 = data.readUnsignedShort();
			uint u1 = data.readUnsignedShort();
			uint u2 = data.readUnsignedShort();

			// The scale is the inverse of QuantizeClamped16's 32767 factor, so 32768 gives 0,
			// 65535 gives 1 and 0 gives about -1.00003.
			rotTrans.rx = (u0-32768.0)*3.05185094759972E-5;	// Unquantized rx
			rotTrans.ry = (u1-32768.0)*3.05185094759972E-5;	// Unquantized ry
			rotTrans.rz = (u2-32768.0)*3.05185094759972E-5;	// Unquantized rz
			double lenSqr = rotTrans.rx*rotTrans.rx + rotTrans.ry*rotTrans.ry + rotTrans.rz*rotTrans.rz;
			// w is rebuilt assuming a unit quaternion with w ≥ 0. Rounding can push lenSqr to 1 or
			// above, and that case yields 0 instead of the square root of a negative number.
			// Example: x = y = z = 0 gives w = 1, the identity.
			rotTrans.rw = lenSqr >= 1.0 ? 0.0 : Math.sqrt( 1.0 - lenSqr );

			rotTrans.tx = data.readFloat();
			rotTrans.ty = data.readFloat();
			rotTrans.tz = data.readFloat();
		}

		/// <summary>
		/// Memory counterpart of LoadFromByteArray; fills all seven components of rotTrans from the
		/// record at addr.
		/// </summary>
		[InlineAttribute]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		static public void LoadRotTrans(uint addr, RxRotTrans rotTrans)
		{
			int u0 = li16_fn.li16((int)(addr+rxOffset));
			int u1 = li16_fn.li16((int)(addr+ryOffset));
			int u2 = li16_fn.li16((int)(addr+rzOffset));

			rotTrans.rx = (u0-32768)*3.05185094759972E-5;	// Unquantized rx
			rotTrans.ry = (u1-32768)*3.05185094759972E-5;	// Unquantized ry
			rotTrans.rz = (u2-32768)*3.05185094759972E-5;	// Unquantized rz
			double lenSqr = rotTrans.rx*rotTrans.rx + rotTrans.ry*rotTrans.ry + rotTrans.rz*rotTrans.rz;
			rotTrans.rw = lenSqr >= 1.0 ? 0.0 : Math.sqrt( 1.0 - lenSqr );

			rotTrans.tx = lf32_fn.lf32((int)(addr+txOffset));
			rotTrans.ty = lf32_fn.lf32((int)(addr+tyOffset));
			rotTrans.tz = lf32_fn.lf32((int)(addr+tzOffset));
		}

		/// <summary>
		/// Writes rotTrans into the record at addr, discarding rw because readers rebuild it.
		/// </summary>
		[InlineAttribute]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		static public void StoreRotTrans(uint addr, RxRotTrans rotTrans)
		{
			// Flip the quaternion if the 'w' component is negative.
			double rx = rotTrans.rx;
			double ry = rotTrans.ry;
			double rz = rotTrans.rz;

			// q and -q are the same rotation, but readers always rebuild a non-negative w.
			// Example: rw = -0.6 with rx = 0.8 is stored as rx = -0.8, which reloads with w = 0.6.
			if ( rotTrans.rw < 0.0 )
			{
				rx = -rx;
				ry = -ry;
				rz = -rz;
			}

			// Components outside [-1, 1] clamp to the ends of the 16-bit range.
			uint u0 = QuantizeClamped16(rx);
			uint u1 = QuantizeClamped16(ry);
			uint u2 = QuantizeClamped16(rz);

			si16_fn.si16((int)u0, (int)(addr+rxOffset));
			si16_fn.si16((int)u1, (int)(addr+ryOffset));
			si16_fn.si16((int)u2, (int)(addr+rzOffset));

			sf32_fn.sf32(rotTrans.tx, (int)(addr+txOffset));
			sf32_fn.sf32(rotTrans.ty, (int)(addr+tyOffset));
			sf32_fn.sf32(rotTrans.tz, (int)(addr+tzOffset));
		}

		[InlineAttribute]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		static public void Copy(uint dstAddr, uint srcAddr)
		{
			si16_fn.si16( li16_fn.li16((int)(srcAddr+rxOffset)), (int)(dstAddr+rxOffset) );
			si16_fn.si16( li16_fn.li16((int)(srcAddr+ryOffset)), (int)(dstAddr+ryOffset) );
			si16_fn.si16( li16_fn.li16((int)(srcAddr+rzOffset)), (int)(dstAddr+rzOffset) );

			sf32_fn.sf32( lf32_fn.lf32( (int)(srcAddr+txOffset) ), (int)(dstAddr+txOffset) );
			sf32_fn.sf32( lf32_fn.lf32( (int)(srcAddr+tyOffset) ), (int)(dstAddr+tyOffset) );
			sf32_fn.sf32( lf32_fn.lf32( (int)(srcAddr+tzOffset) ), (int)(dstAddr+tzOffset) );
		}

		[InlineAttribute]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		static public void Dequantize(uint dstAddr, uint srcAddr)
		{
			// Rot
			uint u0 = (uint)li16_fn.li16((int)(srcAddr+rxOffset));
			uint u1 = (uint)li16_fn.li16((int)(srcAddr+ryOffset));
			uint u2 = (uint)li16_fn.li16((int)(srcAddr+rzOffset));

			// Trans
			double tx = lf32_fn.lf32( (int)(srcAddr+txOffset) );
			double ty = lf32_fn.lf32( (int)(srcAddr+tyOffset) );
			double tz = lf32_fn.lf32( (int)(srcAddr+tzOffset) );

			//
			// Expand rot to quaternion
			//

			double x0 = (u0-32768.0)*3.05185094759972E-5;	// Unquantized rx
			double y0 = (u1-32768.0)*3.05185094759972E-5;	// Unquantized ry
			double z0 = (u2-32768.0)*3.05185094759972E-5;	// Unquantized rz
			double lenSqr = x0*x0 + y0*y0 + z0*z0;
			double w0 = lenSqr >= 1.0 ? 0.0 : Math.sqrt( 1.0 - lenSqr );

			sf32_fn.sf32( x0, (int)(dstAddr+0) );
			sf32_fn.sf32( y0, (int)(dstAddr+4) );
			sf32_fn.sf32( z0, (int)(dstAddr+8) );
			sf32_fn.sf32( w0, (int)(dstAddr+12) );

			sf32_fn.sf32( tx, (int)(dstAddr+16) );
			sf32_fn.sf32( ty, (int)(dstAddr+20) );
			sf32_fn.sf32( tz, (int)(dstAddr+24) );
		}

		[InlineAttribute]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		static public void ConvertToMatrix4x4(uint addr, RxMatrix4x4 mat)
		{
			// Rot
			uint u0 = (uint)li16_fn.li16((int)(addr+rxOffset));
			uint u1 = (uint)li16_fn.li16((int)(addr+ryOffset));
			uint u2 = (uint)li16_fn.li16((int)(addr+rzOffset));

			// Trans
			double dx = lf32_fn.lf32( (int)(addr+txOffset) );
			double dy = lf32_fn.lf32( (int)(addr+tyOffset) );
			double dz = lf32_fn.lf32( (int)(addr+tzOffset) );

			//
			// Expand rot to quaternion
			//

			double x = (u0-32768.0)*3.05185094759972E-5;	// Unquantized rx
			double y = (u1-32768.0)*3.05185094759972E-5;	// Unquantized ry
			double z = (u2-32768.0)*3.05185094759972E-5;	// Unquantized rz
			double lenSqr = x*x + y*y + z*z;
			double w = lenSqr >= 1.0 ? 0.0 : Math.sqrt( 1.0 - lenSqr );

			double xx = x*x;
			double xy = x*y;
			double xz = x*z;
			double xw = x*w;
			double yy = y*y;
			double yz = y*z;
			double yw = y*w;
			double zz = z*z;
			double zw = z*w;
			double ww = w*w;

			// 2(xx + ww) - 1 equals the usual 1 - 2(yy + zz) only for unit quaternions. Example:
			// the identity (0, 0, 0, 1) gives 1 on the diagonal and 0 elsewhere in the 3x3.
			mat.m00 = (float)( 2 * ( xx + ww ) - 1 );
			mat.m01 = (float)( 2 * ( xy + zw ) );
			mat.m02 = (float)( 2 * ( xz - yw ) );
			mat.m03 = 0f;

			mat.m10 = (float)( 2 * ( xy - zw ) );
			mat.m11 = (float)( 2 * ( yy + ww ) - 1 );
			mat.m12 = (float)( 2 * ( yz + xw ) );
			mat.m13 = 0f;

			mat.m20 = (float)( 2 * ( xz + yw ) );
			mat.m21 = (float)( 2 * ( yz - xw ) );
			mat.m22 = (float)( 2 * ( zz + ww ) - 1 );
			mat.m23 = 0f;

			mat.m30 = (float)dx;
			mat.m31 = (float)dy;
			mat.m32 = (float)dz;
			mat.m33 = 1f;
		}

		[InlineAttribute]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		static public void Mul(uint dstAddr, uint srcAddr0, uint srcAddr1)
		{
			// Rot0
			uint u0 = (uint)li16_fn.li16((int)(srcAddr0+rxOffset));
			uint u1 = (uint)li16_fn.li16((int)(srcAddr0+ryOffset));
			uint u2 = (uint)li16_fn.li16((int)(srcAddr0+rzOffset));

			// Trans0
			double dx = lf32_fn.lf32( (int)(srcAddr0+txOffset) );
			double dy = lf32_fn.lf32( (int)(srcAddr0+tyOffset) );
			double dz = lf32_fn.lf32( (int)(srcAddr0+tzOffset) );

			//
			// Expand rot0 to quaternion
			//

			double bx = (u0-32768.0)*3.05185094759972E-5;	// Unquantized rx
			double by = (u1-32768.0)*3.05185094759972E-5;	// Unquantized ry
			double bz = (u2-32768.0)*3.05185094759972E-5;	// Unquantized rz
			double lenSqr = bx*bx + by*by + bz*bz;
			double bw = lenSqr >= 1.0 ? 0.0 : Math.sqrt( 1.0 - lenSqr );

			// Rot1
			u0 = (uint)li16_fn.li16((int)(srcAddr1+rxOffset));
			u1 = (uint)li16_fn.li16((int)(srcAddr1+ryOffset));
			u2 = (uint)li16_fn.li16((int)(srcAddr1+rzOffset));

			// Trans1
			double dx1 = lf32_fn.lf32( (int)(srcAddr1+txOffset) );
			double dy1 = lf32_fn.lf32( (int)(srcAddr1+tyOffset) );
			double dz1 = lf32_fn.lf32( (int)(srcAddr1+tzOffset) );

			//
			// Expand rot1 to quaternion
			//

			double ax = (u0-32768.0)*3.05185094759972E-5;	// Unquantized rx
			double ay = (u1-32768.0)*3.05185094759972E-5;	// Unquantized ry
			double az = (u2-32768.0)*3.05185094759972E-5;	// Unquantized rz
			lenSqr = ax*ax + ay*ay + az*az;
			double aw = lenSqr >= 1.0 ? 0.0 : Math.sqrt( 1.0 - lenSqr );

			// Computes the quaternion product rot0 * rot1 into (a0, a1, a2, a3). Keep the operand
			// order: quaternion products do not commute.
			double a0 = bw*ax + aw*bx + ( by*az - bz*ay );
			double a1 = bw*ay + aw*by + ( bz*ax - bx*az );
			double a2 = bw*az + aw*bz + ( bx*ay - by*ax );
			double a3 = aw*bw - ( bx*ax + by*ay + bz*az );

			// Rotate trans1 by rot0 and add trans0
			double qx = bw*dx1 + ( by*dz1 - bz*dy1 );
			double qy = bw*dy1 + ( bz*dx1 - bx*dz1 );
			double qz = bw*dz1 + ( bx*dy1 - by*dx1 );
			double qw = -( bx*dx1 + by*dy1 + bz*dz1 );

			// Second half of the sandwich q * conj(rot0), keeping only the vector part and adding
			// trans0. Example: identity rot0 with trans0 = (1, 0, 0) and trans1 = (0, 2, 0) gives
			// (1, 2, 0).
			double oax = dx + bw*qx - qw*bx - ( qy*bz - qz*by );
			double oay = dy + bw*qy - qw*by - ( qz*bx - qx*bz );
			double oaz = dz + bw*qz - qw*bz - ( qx*by - qy*bx );

			if ( a3 < 0 )	// Make sure the quaternion is in the upper hemisphere
			{
				// The flip is required because only x, y and z are stored and the reader assumes w
				// ≥ 0.
				a0 *= -1;
				a1 *= -1;
				a2 *= -1;
				a3 *= -1;
			}

			u0 = QuantizeClamped16(a0);
			u1 = QuantizeClamped16(a1);
			u2 = QuantizeClamped16(a2);

			si16_fn.si16((int)u0, (int)(dstAddr+rxOffset));
			si16_fn.si16((int)u1, (int)(dstAddr+ryOffset));
			si16_fn.si16((int)u2, (int)(dstAddr+rzOffset));

			sf32_fn.sf32(oax, (int)(dstAddr+txOffset));
			sf32_fn.sf32(oay, (int)(dstAddr+tyOffset));
			sf32_fn.sf32(oaz, (int)(dstAddr+tzOffset));
		}

		[InlineAttribute]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		static public void Lerp(uint dstAddr, uint srcAddr0, uint srcAddr1, double t)
		{
			double omt = 1 - t;

			// Rot0
			uint u0 = (uint)li16_fn.li16((int)(srcAddr0+rxOffset));
			uint u1 = (uint)li16_fn.li16((int)(srcAddr0+ryOffset));
			uint u2 = (uint)li16_fn.li16((int)(srcAddr0+rzOffset));

			// Trans0
			double tx0 = lf32_fn.lf32( (int)(srcAddr0+txOffset) );
			double ty0 = lf32_fn.lf32( (int)(srcAddr0+tyOffset) );
			double tz0 = lf32_fn.lf32( (int)(srcAddr0+tzOffset) );

			//
			// Expand rot0 to quaternion
			//

			double ax = (u0-32768.0)*3.05185094759972E-5;	// Unquantized rx
			double ay = (u1-32768.0)*3.05185094759972E-5;	// Unquantized ry
			double az = (u2-32768.0)*3.05185094759972E-5;	// Unquantized rz
			double lenSqr = ax*ax + ay*ay + az*az;
			double aw = lenSqr >= 1.0 ? 0.0 : Math.sqrt( 1.0 - lenSqr );

			// Rot1
			u0 = (uint)li16_fn.li16((int)(srcAddr1+rxOffset));
			u1 = (uint)li16_fn.li16((int)(srcAddr1+ryOffset));
			u2 = (uint)li16_fn.li16((int)(srcAddr1+rzOffset));

			// Trans1
			double tx1 = lf32_fn.lf32( (int)(srcAddr1+txOffset) );
			double ty1 = lf32_fn.lf32( (int)(srcAddr1+tyOffset) );
			double tz1 = lf32_fn.lf32( (int)(srcAddr1+tzOffset) );

			//
			// Expand rot1 to quaternion
			//

			double bx = (u0-32768.0)*3.05185094759972E-5;	// Unquantized rx
			double by = (u1-32768.0)*3.05185094759972E-5;	// Unquantized ry
			double bz = (u2-32768.0)*3.05185094759972E-5;	// Unquantized rz
			lenSqr = bx*bx + by*by + bz*bz;
			double bw = lenSqr >= 1.0 ? 0.0 : Math.sqrt( 1.0 - lenSqr );

			double rt = t;
			double da = ax*bx + ay*by + az*bz + aw*bw;	// Dot(a,b)
			// A negative dot product means the second quaternion lies in the opposite hemisphere.
			// Negating its weight blends toward -b, the same rotation, along the shorter path.
			if (da < 0)
			{
				rt = -t;
			}

			// W is blended only to pick the stored hemisphere, since only x, y and z are stored.
			// Example: t = 0.5 with identical inputs gives the same x, y and z back.
			double r0 = omt*ax + rt*bx;
			double r1 = omt*ay + rt*by;
			double r2 = omt*az + rt*bz;
			double r3 = omt*aw + rt*bw;
			if ( r3 < 0 )	// Make sure the quaternion is in the upper hemisphere
			{
				r0 = -r0;
				r1 = -r1;
				r2 = -r2;
			}

			// Translation uses t, not rt: the sign trick applies only to the rotation.
			double or0 = omt*tx0 + t*tx1;
			double or1 = omt*ty0 + t*ty1;
			double or2 = omt*tz0 + t*tz1;

			// x, y and z are stored without renormalizing, so the reader rebuilds w from them.
			// Example: identity blended with (1, 0, 0, 0) at t = 0.5 gives x = 0.5, which reads
			// back with w ≈ 0.866.
			u0 = QuantizeClamped16(r0);
			u1 = QuantizeClamped16(r1);
			u2 = QuantizeClamped16(r2);

			si16_fn.si16((int)u0, (int)(dstAddr+rxOffset));
			si16_fn.si16((int)u1, (int)(dstAddr+ryOffset));
			si16_fn.si16((int)u2, (int)(dstAddr+rzOffset));

			sf32_fn.sf32(or0, (int)(dstAddr+txOffset));
			sf32_fn.sf32(or1, (int)(dstAddr+tyOffset));
			sf32_fn.sf32(or2, (int)(dstAddr+tzOffset));
		}

		[InlineAttribute]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		static private uint QuantizeClamped16(double f)
		{
			// Maps [-1, 1] onto [1, 65535], with 0 mapping to 32768. The next three lines clamp
			// without branches. Example: f = 2 gives 98302, which clamps to 65535.
			int i = PSConverter.ToInt( f*32767 + 32768 );
			// i >> 31 is -1 only for negative i, so this zeroes negatives and leaves other values
			// unchanged.
			i &= ~( i >> 31 );
			// 65535 - i is negative only when i exceeds 65535. The OR then sets every bit, and the
			// mask below turns that into 65535.
			i |= ( ( ( 65535 ) - i ) >> 31 );
			i &= 65535;
			return (uint)i;
		}
	}

	/// <summary>
	/// Stateless helpers over 12-byte records whose translation is stored as three unsigned 16-bit
	/// fractions of a caller-supplied box.
	/// </summary>
	public class RxRot6Trans6Ptr : _root.Object
	{
		// Each RxRot6Trans6 contains 12 bytes of information, as follows:
		//  Bytes 0-5:  Quantized quaternion (2 bytes per quaternion component).
		//  Bytes 6-11: Translation vector (2 bytes per vector axis). Dequantize by delta offsetted by an origin given by the caller.

		public const uint SIZE = 12;

		[InlineAttribute]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		static public void LoadRotTrans(uint addr, double x0, double y0, double z0, double dx, double dy, double dz, RxRotTrans rotTrans)
		{
			uint u0 = (uint)li16_fn.li16((int)(addr+0));
			uint u1 = (uint)li16_fn.li16((int)(addr+2));
			uint u2 = (uint)li16_fn.li16((int)(addr+4));

			rotTrans.rx = (u0-32768.0)*3.05185094759972E-5;	// Unquantized rx
			rotTrans.ry = (u1-32768.0)*3.05185094759972E-5;	// Unquantized ry
			rotTrans.rz = (u2-32768.0)*3.05185094759972E-5;	// Unquantized rz
			double lenSqr = rotTrans.rx*rotTrans.rx + rotTrans.ry*rotTrans.ry + rotTrans.rz*rotTrans.rz;
			rotTrans.rw = lenSqr >= 1.0 ? 0.0 : Math.sqrt( 1.0 - lenSqr );

			u0 = (uint)li16_fn.li16((int)(addr+6));
			u1 = (uint)li16_fn.li16((int)(addr+8));
			u2 = (uint)li16_fn.li16((int)(addr+10));

			// Example: u0 = 65535 with x0 = -10 and dx = 20 gives tx = 10, the far edge of the
			// box; u0 = 0 gives -10.
			rotTrans.tx = u0/65535.0*dx + x0;
			rotTrans.ty = u1/65535.0*dy + y0;
			rotTrans.tz = u2/65535.0*dz + z0;
		}

		[InlineAttribute]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		static public void StoreRotTrans(uint addr, double x0, double y0, double z0, double dx, double dy, double dz, RxRotTrans rotTrans)
		{
			// Flip the quaternion if the 'w' component is negative.
			double rx = rotTrans.rx;
			double ry = rotTrans.ry;
			double rz = rotTrans.rz;

			if ( rotTrans.rw < 0.0 )
			{
				rx = -rx;
				ry = -ry;
				rz = -rz;
			}

			uint u0 = QuantizeClamped16(rx);
			uint u1 = QuantizeClamped16(ry);
			uint u2 = QuantizeClamped16(rz);

			si16_fn.si16((int)u0, (int)(addr+0));
			si16_fn.si16((int)u1, (int)(addr+2));
			si16_fn.si16((int)u2, (int)(addr+4));

			// Translation becomes a fraction of the box extent. Positions outside the box clamp to
			// its faces. Example: tx = 0 with x0 = -10 and dx = 20 gives 0.5, which quantizes near
			// the middle of the range.
			u0 = QuantizeClamped16Unsigned( (rotTrans.tx-x0) / dx );
			u1 = QuantizeClamped16Unsigned( (rotTrans.ty-y0) / dy );
			u2 = QuantizeClamped16Unsigned( (rotTrans.tz-z0) / dz );

			si16_fn.si16((int)u0, (int)(addr+6));
			si16_fn.si16((int)u1, (int)(addr+8));
			si16_fn.si16((int)u2, (int)(addr+10));
		}

		[InlineAttribute]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		static private uint QuantizeClamped16(double f)
		{
			int i = PSConverter.ToInt( f*32767 + 32768 );
			i &= ~( i >> 31 );
			i |= ( ( ( 65535 ) - i ) >> 31 );
			i &= 65535;
			return (uint)i;
		}

		[InlineAttribute]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		static private uint QuantizeClamped16Unsigned(double f)
		{
			int i = PSConverter.ToInt( f*65535 );
			i &= ~( i >> 31 );
			i |= ( ( ( 65535 ) - i ) >> 31 );
			i &= 65535;
			return (uint)i;
		}
	}
}
