/*
 * Sends the full list of cooldowns in one variable-size message. Sizing, writing and reading all
 * go through the base class object-array helpers with RxAbilities_CooldownState as element type,
 * and they pass the reference date on so each entry can encode its end date.
 */
using _root;
using engine.network;
using flash.utils;


namespace game.messages.abilities
{
  public class RxAbilities_CooldownStateMessage : RxNetMessageBase
  {
    public Vector<RxAbilities_CooldownState> cooldowns = new Vector<RxAbilities_CooldownState>(); //:Vector.<RxAbilities_CooldownState> = []
    public const int messageId = 36680;
    public const bool fixedSize = false;

    public RxAbilities_CooldownStateMessage()
    {
    }

    override public int GetBinarySize(double __referenceDate)
    {
      return GetSize_object_array(cooldowns, typeof(RxAbilities_CooldownState), __referenceDate);
    }

    override public int GetId()
    {
      return RxAbilities_CooldownStateMessage.messageId;
    }

    override public bool IsFixedSize() {
      return RxAbilities_CooldownStateMessage.fixedSize;
    }

    override public bool IsCompressed() {
      return false;
    }

    override public void ToBinary(ByteArray __data, double __referenceDate)
    {
      Write_object_array(__data, cooldowns, typeof(RxAbilities_CooldownState), __referenceDate);
    }

    override public void FromBinary(ByteArray __data, double __referenceDate)
    {
      // The read fills the cooldowns vector passed in; nothing is assigned from the call, so the
      // field keeps the same vector instance.
      Read_object_array(__data, cooldowns, typeof(RxAbilities_CooldownState), __referenceDate);
    }
  }
}
