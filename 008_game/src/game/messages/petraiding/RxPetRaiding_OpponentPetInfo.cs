/*
 * Describes one opponent pet inside RxPetRaiding_MatchData. It holds an id string, a signed-byte
 * slot and a list of RxBattlePets_PetRecordSkillData skills. It is encoded as an element of that
 * record's object array. The +1 in GetBinarySize is the slot byte, and the skills array is sized
 * by its own helper.
 */
using engine.network;
using System;
using flash.utils;
using game.messages.battlepets;
using _root;
namespace game.messages.petraiding
{
public class RxPetRaiding_OpponentPetInfo : RxNetMessageBase
{
public string id;
public int slot;
public const bool fixedSize = false;
public Vector<RxBattlePets_PetRecordSkillData> skills = new Vector<RxBattlePets_PetRecordSkillData>(0u, false);
public RxPetRaiding_OpponentPetInfo() {}
override public int GetBinarySize(Double __referenceDate)
{
return GetSize_String(id)
+ GetSize_object_array(skills, typeof(RxBattlePets_PetRecordSkillData), __referenceDate)
+1
;}
override public void ToBinary(ByteArray __data, Double __referenceDate) {
Write_String(__data, id);
Write_int8(__data, slot);
Write_object_array(__data, skills, typeof(RxBattlePets_PetRecordSkillData), __referenceDate);
}

override public void FromBinary(ByteArray __data, Double __referenceDate) {
id = Read_String(__data);
slot = Read_int8(__data);
Read_object_array(__data, skills, typeof(RxBattlePets_PetRecordSkillData), __referenceDate);
}
}
}
