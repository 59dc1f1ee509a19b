// Stands in for the PlayScript runtime: avm2.intrinsics.memory, the load/store intrinsics on
// the domain memory (flash.system.ApplicationDomain.domainMemorySize bytes, little-endian).
using System;
using System.Buffers.Binary;
using flash.system;

namespace avm2.intrinsics.memory
{
	/// <summary>
	/// Each load and store intrinsic checks its range of the domain memory array through At, then
	/// reads or writes that range little-endian with BinaryPrimitives.
	/// </summary>
	internal static class DomainMemory
	{
		public static Span<byte> At(int address, int size)
		{
			byte[] memory = ApplicationDomain.DomainMemory;
			if (address < 0 || address + size > memory.Length)
			{
				throw new _root.RangeError("Error #1506: The specified range is invalid.", 1506);
			}
			return new Span<byte>(memory, address, size);
		}
	}

	public static class li16_fn
	{
		public static int li16(int address) { return BinaryPrimitives.ReadUInt16LittleEndian(DomainMemory.At(address, 2)); }
	}

	public static class li32_fn
	{
		public static int li32(int address) { return BinaryPrimitives.ReadInt32LittleEndian(DomainMemory.At(address, 4)); }
	}

	public static class lf32_fn
	{
		public static double lf32(int address) { return BinaryPrimitives.ReadSingleLittleEndian(DomainMemory.At(address, 4)); }
	}

	public static class si16_fn
	{
		public static void si16(int value, int address) { BinaryPrimitives.WriteUInt16LittleEndian(DomainMemory.At(address, 2), (ushort)value); }
	}

	public static class si32_fn
	{
		public static void si32(int value, int address) { BinaryPrimitives.WriteInt32LittleEndian(DomainMemory.At(address, 4), value); }
	}

	public static class sf32_fn
	{
		public static void sf32(double value, int address) { BinaryPrimitives.WriteSingleLittleEndian(DomainMemory.At(address, 4), (float)value); }
	}

}
