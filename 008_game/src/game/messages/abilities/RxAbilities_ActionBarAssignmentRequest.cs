/*
 * Carries a request to put a named action into an action bar slot, as a variable-size message with
 * its own id. ToBinary writes barIndex, type and then actionName, and FromBinary reads them back
 * in that same order, so the two must change together or fields would be misread.
 */
using _root;
using engine.network;
using flash.utils;

namespace game.messages.abilities
{
  public class RxAbilities_ActionBarAssignmentRequest : RxNetMessageBase
  {
    public int barIndex; //:int = 0
    public uint type; //:uint = 0
    public string actionName;  //:String = ""
    public const int messageId = 48643;
    public const bool fixedSize = false;

    public RxAbilities_ActionBarAssignmentRequest()
    {
    }

    override public int GetBinarySize(double __referenceDate)
    {
      // The constant 2 covers the two single-byte fields, barIndex and type, on top of whatever
      // size the string helper reports.
      return GetSize_String(actionName) + 2;
    }

    override public int GetId()
    {
      return RxAbilities_ActionBarAssignmentRequest.messageId;
    }

    override public bool IsFixedSize() {
      return RxAbilities_ActionBarAssignmentRequest.fixedSize;
    }

    override public bool IsCompressed() {
      return false;
    }

    override public void ToBinary(ByteArray __data, double __referenceDate)
    {
      Write_int8(__data, barIndex);
      Write_uint8(__data, type);
      Write_String(__data, actionName);
    }

    override public void FromBinary(ByteArray __data, double __referenceDate)
    {
      barIndex = Read_int8(__data);
      type = Read_uint8(__data);
      actionName = Read_String(__data);
    }
  }
}
