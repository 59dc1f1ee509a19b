/*
 * Sends a player's whole ability state: ranks from points and from items, spendable skill points,
 * the action bar and learned guild skill levels. Writes and reads follow one fixed order: the two
 * rank arrays, the two point counts, playerIndex, then the action bar and guild skill arrays, with
 * nested entries passed to the object-array helpers along with their element types.
 */
using _root;
using engine.network;
using flash.utils;


namespace game.messages.abilities
{
  public class RxAbilities_StateMessage : RxNetMessageBase
  {
    public const uint NUM_ABILITY_SLOTS = 14;

    public int playerIndex; //:int = 0
    /// <summary>
    /// Stored as signed int8 on the wire, so each rank must fit in -128 to 127.
    /// </summary>
    public Vector<int> rankFromPoints = new Vector<int>(); //:Vector.<int> = []
    public Vector<int> rankFromItems = new Vector<int>(); //:Vector.<int> = []
    /// <summary>
    /// Written as variable-length uints, so their byte count depends on the value.
    /// </summary>
    public uint availablePoints; //:uint = 0
    public uint availableAdvancedPoints; //:uint = 0
    public Vector<RxAbilities_ActionBarEntry> actionBar = new Vector<RxAbilities_ActionBarEntry>(); //:Vector.<RxAbilities_ActionBarEntry> = []
    public Vector<RxAbilities_GuildSkillLevel> guildSkillLevels = new Vector<RxAbilities_GuildSkillLevel>(); //:Vector.<RxAbilities_GuildSkillLevel> = [] // The Guild Skill levels you have learned
    public const int messageId = 58974;
    public const bool fixedSize = false;

    public RxAbilities_StateMessage()
    {
    }

    override public int GetBinarySize(double __referenceDate)
    {
      // The final 1 is the playerIndex byte; every other part is sized by a helper because the
      // arrays, the variable-length point counts and the strings vary in size.
      return GetSize_uintv(availablePoints) + GetSize_uintv(availableAdvancedPoints) + GetSize_int8_array(rankFromPoints) + GetSize_int8_array(rankFromItems) + GetSize_object_array(actionBar, typeof(RxAbilities_ActionBarEntry), __referenceDate) + GetSize_object_array(guildSkillLevels, typeof(RxAbilities_GuildSkillLevel), __referenceDate) + 1;
    }

    override public int GetId()
    {
      return RxAbilities_StateMessage.messageId;
    }

    override public bool IsFixedSize() {
      return RxAbilities_StateMessage.fixedSize;
    }

    override public bool IsCompressed() {
      return false;
    }

    override public void ToBinary(ByteArray __data, double __referenceDate)
    {
      Write_int8_array(__data, rankFromPoints);
      Write_int8_array(__data, rankFromItems);
      Write_uintv(__data, availablePoints);
      Write_uintv(__data, availableAdvancedPoints);
      Write_int8(__data, playerIndex);
      Write_object_array(__data, actionBar, typeof(RxAbilities_ActionBarEntry), __referenceDate);
      Write_object_array(__data, guildSkillLevels, typeof(RxAbilities_GuildSkillLevel), __referenceDate);
    }

    override public void FromBinary(ByteArray __data, double __referenceDate)
    {
      Read_int8_array(__data, rankFromPoints);
      Read_int8_array(__data, rankFromItems);
      availablePoints = Read_uintv(__data);
      availableAdvancedPoints = Read_uintv(__data);
      playerIndex = Read_int8(__data);
      // These arrays are filled in place on the existing field vectors.
      Read_object_array(__data, actionBar, typeof(RxAbilities_ActionBarEntry), __referenceDate);
      Read_object_array(__data, guildSkillLevels, typeof(RxAbilities_GuildSkillLevel), __referenceDate);
    }
  }
}
