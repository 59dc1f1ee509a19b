/*
 * Describes one action bar slot and serves as the element type of the actionBar array in the
 * ability state message, so it carries no message id of its own. Its wire order is actionName,
 * flags, then type, with reads mirroring writes.
 */
using _root;
using System;
using engine.network;
using flash.utils;


namespace game.messages.abilities
{
  public class RxAbilities_ActionBarEntry : RxNetMessageBase
  {
    /// <summary>
    /// This value is meant for the flags field, while the TYPE_ constants are values for type.
    /// </summary>
    public const uint FLAG_EQUIPMENT_PREREQUISITES_MET = 1;
    public const uint TYPE_ITEM = 2;
    public const uint TYPE_INVALID = 0;
    public const uint TYPE_ABILITY = 1;

    public uint flags; //:uint = 0
    public uint type; //:uint = 0
    public string actionName;  //:String = ""

    public const bool fixedSize = false;

    public RxAbilities_ActionBarEntry()
    {
    }

    override public int GetBinarySize(double __referenceDate)
    {
      return GetSize_String(actionName) + 2;
    }

    override public void ToBinary(ByteArray __data, double __referenceDate)
    {
      Write_String(__data, actionName);
      Write_uint8(__data, flags);
      Write_uint8(__data, type);
    }

    override public void FromBinary(ByteArray __data, double __referenceDate)
    {
      actionName = Read_String(__data);
      flags = Read_uint8(__data);
      type = Read_uint8(__data);
    }
  }
}
