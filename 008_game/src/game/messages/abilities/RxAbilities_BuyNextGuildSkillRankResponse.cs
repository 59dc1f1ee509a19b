/*
 * Answers a guild skill rank purchase with the skill name and its level. The level goes first on
 * the wire as one byte, then the skill string; this differs from the field declaration order, and
 * FromBinary must match ToBinary, not the declarations.
 */
using _root;
using engine.network;
using flash.utils;

namespace game.messages.abilities
{
  public class RxAbilities_BuyNextGuildSkillRankResponse : RxNetMessageBase
  {
    public string skill; //:String = ""
    public uint level; //:uint = 0
    public const int messageId = 7418;
    public const bool fixedSize = false;

    public RxAbilities_BuyNextGuildSkillRankResponse()
    {
    }

    override public int GetBinarySize(double __referenceDate)
    {
      // The extra 1 is the uint8 level byte.
      return GetSize_String(skill) + 1;
    }

    override public int GetId()
    {
      return RxAbilities_BuyNextGuildSkillRankResponse.messageId;
    }

    override public bool IsFixedSize() {
      return RxAbilities_BuyNextGuildSkillRankResponse.fixedSize;
    }

    override public bool IsCompressed() {
      return false;
    }

    override public void ToBinary(ByteArray __data, double __referenceDate)
    {
      Write_uint8(__data, level);
      Write_String(__data, skill);
    }

    override public void FromBinary(ByteArray __data, double __referenceDate)
    {
      level = Read_uint8(__data);
      skill = Read_String(__data);
    }
  }
}
