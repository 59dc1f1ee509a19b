/*
 * Describes one learned guild skill as an element of the state message's guildSkillLevels array.
 * The wire order is skillType, buffId, then a one-byte level, and reads follow that order, not the
 * field declaration order.
 */
using _root;
using engine.network;
using flash.utils;

namespace game.messages.abilities
{
  public class RxAbilities_GuildSkillLevel : RxNetMessageBase
  {
    public string buffId;  //:String = ""
    public string skillType;  //:String = ""
    public uint level; //:uint = 0

    public const bool fixedSize = false;

    public RxAbilities_GuildSkillLevel()
    {
    }

    override public int GetBinarySize(double __referenceDate)
    {
      // The 1 is the level byte.
      return GetSize_String(buffId) + GetSize_String(skillType) + 1;
    }

    override public void ToBinary(ByteArray __data, double __referenceDate)
    {
      Write_String(__data, skillType);
      Write_String(__data, buffId);
      Write_uint8(__data, level);
    }

    override public void FromBinary(ByteArray __data, double __referenceDate)
    {
      skillType = Read_String(__data);
      buffId = Read_String(__data);
      level = Read_uint8(__data);
    }
  }
}
