/*
 * Holds a 128-bit key as four 32-bit words and converts it to and from a 32-character hex string
 * and 16 bytes of a ByteArray. Equality and the all-zero check compare word by word.
 */
using PlayScript;
using System;
using _root;
using flash.utils;
using PlayScript.DynamicRuntime;

namespace engine.core
{
public class RxGukey : _root.Object
{
public static readonly RxGukey s_zeroGukey = new RxGukey(0, 0, 0, 0);

private uint c0;

private uint c1;

private uint c2;

private uint c3;

public RxGukey(uint c0, uint c1, uint c2, uint c3) : base()
{

this.c0 = c0;

this.c1 = c1;

this.c2 = c2;

this.c3 = c3;
}

private static uint FromHex(string s, uint off)
{
string x = _root.String.substr(s, off, 8);

var val = parseInt_fn.parseInt(x, 16);

if (isNaN_fn.isNaN(val))
{
throw new Error(string.Empty);
}

return PSConverter.ToUInt(val);
}

/// <summary>
/// All four words are parsed before the length check. A string shorter than 32 characters fails
/// inside FromHex with an empty message, while a longer one parses its first 32 characters and then
/// throws the length error.
/// </summary>
public static RxGukey FromString(string s)
{
uint c0 = FromHex(s, 0);

uint c1 = FromHex(s, 8);

uint c2 = FromHex(s, 16);

uint c3 = FromHex(s, 24);

if (_root.String.get_length(s) != 32)
{
throw new Error("RxGukey::FromString string length is not equal to 32");
}

return new RxGukey(c0, c1, c2, c3);
}

/// <summary>
/// Reads the words in the order ToByteArray writes them, using the ByteArray's current endianness,
/// and needs at least 16 bytes left.
/// </summary>
public static RxGukey FromByteArray(ByteArray ba)
{
if (ba.bytesAvailable < 16)
{
throw new Error(string.Empty);
}

uint c0 = ba.readUnsignedInt();

uint c1 = ba.readUnsignedInt();

uint c2 = ba.readUnsignedInt();

uint c3 = ba.readUnsignedInt();

return new RxGukey(c0, c1, c2, c3);
}

private static string ToHex(uint val)
{
// Pads with seven zeros and keeps the last eight characters. For example, 255 becomes 0000000ff
// and then 000000ff.
string s = "0000000" + _root.Extensions.toString(val, 16);

return _root.String.substr(s, _root.String.get_length(s) - 8, 8);
}

public new virtual string ToString()
{
return ToHex(this.c0) + ToHex(this.c1) + ToHex(this.c2) + ToHex(this.c3);
}

public virtual void ToByteArray(ByteArray ba)
{
ba.writeUnsignedInt(this.c0);

ba.writeUnsignedInt(this.c1);

ba.writeUnsignedInt(this.c2);

ba.writeUnsignedInt(this.c3);
}

public virtual bool IsZero()
{
return this.c0 == 0 && this.c1 == 0 && this.c2 == 0 && this.c3 == 0;
}

public virtual bool equals(RxGukey other)
{
if (other == null)
{
return false;
}

return this.c0 == other.c0 && this.c1 == other.c1 && this.c2 == other.c2 && this.c3 == other.c3;
}
}
}
