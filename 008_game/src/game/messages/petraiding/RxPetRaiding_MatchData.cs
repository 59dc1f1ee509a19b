/*
 * Holds one pet raid match record. It includes a state code, the player's role, the opponent's
 * identity and stats, the opponent's pets, reward and loss packages, and two dates. It is nested
 * in RxPetRaiding_MatchMessage and gathered in RxPetRaiding_OfflineRaidResults. The pets and the
 * two RxPetRaiding_RewardPackage instances encode themselves. The wire order in ToBinary is
 * unrelated to the field order, and FromBinary must mirror it exactly.
 */
using engine.network;
using System;
using flash.utils;
using _root;
namespace game.messages.petraiding
{
public class RxPetRaiding_MatchData : RxNetMessageBase
{
public const uint DEFENDER_WON=5;
public const uint DEFENDER_WON_TIMEOUT=7;
public const uint MATCH_PENDING=2;
public const uint ATTACKER_WON=4;
public const int MATCH_DATA_VERSION=1;
public const uint DEFENDER_WON_DISCONNECT=9;
public const uint ATTACKER_WON_DISCONNECT=8;
public const uint MATCH_PROPOSAL=1;
public const uint DEFENDER_WON_SURRENDER=10;
public const uint MATCH_INVALID=0;
public const uint ATTACKER_WON_TIMEOUT=6;
public const uint MATCH_IN_PROGRESS=3;

public bool playerIsAttacker;
public uint matchState;
public bool matchFinalized;
public bool opponentIsNPC;
public string npcId;
public string opponentGukey;
public string opponentName;
public string opponentNameId;
public int opponentLevel;
public string opponentIcon;
public int opponentMedals;
public int numRerolls;
public int medalExchangeIfAttackerWins;
public int medalExchangeIfDefenderWins;
public int version;
public const bool fixedSize = false;
public Vector<RxPetRaiding_OpponentPetInfo> opponentPets = new Vector<RxPetRaiding_OpponentPetInfo>(0u, false);
/// <summary>
/// Both packages exist from construction, so GetBinarySize, ToBinary and FromBinary call into them
/// directly. If either were set to null, those calls would fail.
/// </summary>
public RxPetRaiding_RewardPackage rewardPackage = new RxPetRaiding_RewardPackage();
public RxPetRaiding_RewardPackage lossesPackage = new RxPetRaiding_RewardPackage();
public double expirationDate = Double.NaN;
public double raidDate = Double.NaN;
public RxPetRaiding_MatchData() {}
override public int GetBinarySize(Double __referenceDate)
{
return GetSize_String(npcId)
+ GetSize_String(opponentName)
+ GetSize_String(opponentNameId)
+ GetSize_String(opponentIcon)
+ GetSize_object_array(opponentPets, typeof(RxPetRaiding_OpponentPetInfo), __referenceDate)
+ rewardPackage.GetBinarySize(__referenceDate)
+ lossesPackage.GetBinarySize(__referenceDate)
+ GetSize_RxDate(expirationDate, __referenceDate)
+ GetSize_RxDate(raidDate, __referenceDate)
+4+4+1+1+4+1+4+1+4+4+4+4+4+4
;}
override public void ToBinary(ByteArray __data, Double __referenceDate) {
Write_int32(__data, version);
Write_int32(__data, medalExchangeIfDefenderWins);
Write_boolean(__data, opponentIsNPC);
Write_boolean(__data, matchFinalized);
Write_int32(__data, opponentMedals);
Write_boolean(__data, playerIsAttacker);
Write_String(__data, npcId);
Write_String(__data, opponentIcon);
Write_RxDate(__data, raidDate, __referenceDate);
Write_RxDate(__data, expirationDate, __referenceDate);
// rewardPackage is written mid-stream and lossesPackage is written last, each by its own ToBinary.
// Their layouts are nested inside this one, so changing them shifts everything that follows.
rewardPackage.ToBinary(__data, __referenceDate);
Write_String(__data, opponentName);
Write_int32(__data, opponentLevel);
Write_uint8(__data, matchState);
Write_int32(__data, numRerolls);
Write_String(__data, opponentNameId);
Write_int32(__data, medalExchangeIfAttackerWins);
Write_object_array(__data, opponentPets, typeof(RxPetRaiding_OpponentPetInfo), __referenceDate);
Write_RxGukey(__data, opponentGukey);
lossesPackage.ToBinary(__data, __referenceDate);
}

override public void FromBinary(ByteArray __data, Double __referenceDate) {
version = Read_int32(__data);
medalExchangeIfDefenderWins = Read_int32(__data);
opponentIsNPC = Read_boolean(__data);
matchFinalized = Read_boolean(__data);
opponentMedals = Read_int32(__data);
playerIsAttacker = Read_boolean(__data);
npcId = Read_String(__data);
opponentIcon = Read_String(__data);
raidDate = Read_RxDate(__data, __referenceDate);
expirationDate = Read_RxDate(__data, __referenceDate);
rewardPackage.FromBinary(__data, __referenceDate);
opponentName = Read_String(__data);
opponentLevel = Read_int32(__data);
matchState = Read_uint8(__data);
numRerolls = Read_int32(__data);
opponentNameId = Read_String(__data);
medalExchangeIfAttackerWins = Read_int32(__data);
// Fills the existing opponentPets vector, one RxPetRaiding_OpponentPetInfo per element, using the
// outer reference date.
Read_object_array(__data, opponentPets, typeof(RxPetRaiding_OpponentPetInfo), __referenceDate);
opponentGukey = Read_RxGukey(__data);
lossesPackage.FromBinary(__data, __referenceDate);
}
}
}
