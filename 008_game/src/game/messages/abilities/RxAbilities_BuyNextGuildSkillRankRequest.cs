/*
 * Asks to buy the next rank of a guild skill named by a string, as a variable-size, uncompressed
 * message. Only the skill string goes on the wire, so the binary size is just that string's size.
 */
using _root;
using engine.network;
using flash.utils;

namespace game.messages.abilities
{
  public class RxAbilities_BuyNextGuildSkillRankRequest : RxNetMessageBase
  {
    public string skill; //:String = ""
    public const int messageId = 46203;
    public const bool fixedSize = false;

    public RxAbilities_BuyNextGuildSkillRankRequest()
    {
    }

    override public int GetBinarySize(double __referenceDate)
    {
      return GetSize_String(skill);
    }

    override public int GetId()
    {
      return RxAbilities_BuyNextGuildSkillRankRequest.messageId;
    }

    override public bool IsFixedSize() {
      return RxAbilities_BuyNextGuildSkillRankRequest.fixedSize;
    }

    override public bool IsCompressed() {
      return false;
    }

    override public void ToBinary(ByteArray __data, double __referenceDate)
    {
      // FromBinary reads the same single string back, keeping both sides in step.
      Write_String(__data, skill);
    }

    override public void FromBinary(ByteArray __data, double __referenceDate)
    {
      skill = Read_String(__data);
    }
  }
}
