/*
 * Names one cooldown to reset, as a variable-size, uncompressed message whose body is only the
 * cooldownName string. Its size, write and read each touch just that string, so adding a field
 * means changing all three together.
 */
using _root;
using engine.network;
using flash.utils;

namespace game.messages.abilities
{
  public class RxAbilities_Debug_ResetCooldownMessage : RxNetMessageBase
  {
    public string cooldownName;  //:String = ""
    public const int messageId = 9214;
    public const bool fixedSize = false;

    public RxAbilities_Debug_ResetCooldownMessage()
    {
    }

    override public int GetBinarySize(double __referenceDate)
    {
      return GetSize_String(cooldownName);
    }

    override public int GetId()
    {
      return RxAbilities_Debug_ResetCooldownMessage.messageId;
    }

    override public bool IsFixedSize() {
      return RxAbilities_Debug_ResetCooldownMessage.fixedSize;
    }

    override public bool IsCompressed() {
      return false;
    }

    override public void ToBinary(ByteArray __data, double __referenceDate)
    {
      // The reference date is ignored here because no date field is carried.
      Write_String(__data, cooldownName);
    }

    override public void FromBinary(ByteArray __data, double __referenceDate)
    {
      cooldownName = Read_String(__data);
    }
  }
}
