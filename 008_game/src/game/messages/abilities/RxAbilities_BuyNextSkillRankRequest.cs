/*
 * Asks to buy the next rank of a skill identified by a one-byte number, and is the only fixed-size
 * message in this group. GetBinarySize ignores the reference date and returns the constant 1,
 * which must stay equal to the bytes ToBinary writes.
 */
using _root;
using engine.network;
using flash.utils;

namespace game.messages.abilities
{
  public class RxAbilities_BuyNextSkillRankRequest : RxNetMessageBase
  {
    public uint skill; //:uint = 0
    public const int messageId = 34603;
    public const int binarySize = 1;
    public const bool fixedSize = true;

    public RxAbilities_BuyNextSkillRankRequest()
    {
    }

    override public int GetBinarySize(double __referenceDate)
    {
      return RxAbilities_BuyNextSkillRankRequest.binarySize;
    }

    override public int GetId()
    {
      return RxAbilities_BuyNextSkillRankRequest.messageId;
    }

    override public bool IsFixedSize() {
      return RxAbilities_BuyNextSkillRankRequest.fixedSize;
    }

    override public bool IsCompressed() {
      return false;
    }

    override public void ToBinary(ByteArray __data, double __referenceDate)
    {
      // One uint8, matching binarySize.
      Write_uint8(__data, skill);
    }

    override public void FromBinary(ByteArray __data, double __referenceDate)
    {
      skill = Read_uint8(__data);
    }
  }
}
