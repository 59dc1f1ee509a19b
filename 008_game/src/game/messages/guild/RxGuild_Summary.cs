/*
 * Carries a guild's summary as a message body. ToBinary writes the public fields to a ByteArray
 * and FromBinary reads them back. Both walk one fixed field order, which differs from the
 * declaration order. GetBinarySize predicts the byte count of that output by adding per-field
 * sizes for the variable-width values to a constant for the rest. All three methods take the
 * reference date that the creation date is written and read with.
 */
using System;
using engine.network;
using flash.utils;
using game.messages;
namespace game.messages.guild {
public class RxGuild_Summary:RxNetMessageBase {
public int score;
public string name;
/// <summary>
/// NaN marks a creation date that has not been set or read yet.
/// </summary>
public System.Double dateCreated = double.NaN;
public string motto;
public uint level;
public uint skillLevel;
public string raidId;
public uint icon;
public string raidLeaderboardId;
public uint invitePermissions;
public int xp;
public uint nMaxMembers;
public uint nMembers;
public string id;
public int skillXp;
public string motd;
public int raidCurrency;
public const System.Boolean fixedSize = false;
/// <summary>
/// The 37 covers the fields that have no size helper: four int32 values (16 bytes), five uint8
/// values (5 bytes), and the remaining 16 bytes, which belong to the id written by Write_RxGukey.
/// The strings, the uintv permissions and the date vary in length, so each is measured on its own.
/// </summary>
public override System.Int32 GetBinarySize(System.Double __referenceDate) {
return (RxNetMessageBase.GetSize_String(this.name) + RxNetMessageBase.GetSize_String(this.motto) + RxNetMessageBase.GetSize_String(this.motd) + RxNetMessageBase.GetSize_String(this.raidId) + RxNetMessageBase.GetSize_String(this.raidLeaderboardId) + RxNetMessageBase.GetSize_uintv(this.invitePermissions) + RxNetMessageBase.GetSize_RxDate(this.dateCreated, __referenceDate) + 37);
}
public override void ToBinary(ByteArray __data, System.Double __referenceDate) {
// The writer and the reader must keep this exact order. Swapping two lines in one method but not
// the other shifts every later field.
RxNetMessageBase.Write_String(__data, this.motto);
RxNetMessageBase.Write_int32(__data, this.score);
RxNetMessageBase.Write_RxDate(__data, this.dateCreated, __referenceDate);
RxNetMessageBase.Write_uint8(__data, this.level);
RxNetMessageBase.Write_uint8(__data, this.skillLevel);
RxNetMessageBase.Write_String(__data, this.raidId);
RxNetMessageBase.Write_uint8(__data, this.icon);
RxNetMessageBase.Write_String(__data, this.name);
RxNetMessageBase.Write_String(__data, this.raidLeaderboardId);
RxNetMessageBase.Write_uintv(__data, this.invitePermissions);
RxNetMessageBase.Write_int32(__data, this.xp);
RxNetMessageBase.Write_uint8(__data, this.nMaxMembers);
RxNetMessageBase.Write_uint8(__data, this.nMembers);
RxNetMessageBase.Write_RxGukey(__data, this.id);
RxNetMessageBase.Write_int32(__data, this.skillXp);
RxNetMessageBase.Write_String(__data, this.motd);
RxNetMessageBase.Write_int32(__data, this.raidCurrency);
}
public override void FromBinary(ByteArray __data, System.Double __referenceDate) {
this.motto = RxNetMessageBase.Read_String(__data);
this.score = RxNetMessageBase.Read_int32(__data);
// Uses the same reference date argument that Write_RxDate receives in ToBinary.
this.dateCreated = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
this.level = RxNetMessageBase.Read_uint8(__data);
this.skillLevel = RxNetMessageBase.Read_uint8(__data);
this.raidId = RxNetMessageBase.Read_String(__data);
this.icon = RxNetMessageBase.Read_uint8(__data);
this.name = RxNetMessageBase.Read_String(__data);
this.raidLeaderboardId = RxNetMessageBase.Read_String(__data);
this.invitePermissions = RxNetMessageBase.Read_uintv(__data);
this.xp = RxNetMessageBase.Read_int32(__data);
this.nMaxMembers = RxNetMessageBase.Read_uint8(__data);
this.nMembers = RxNetMessageBase.Read_uint8(__data);
this.id = RxNetMessageBase.Read_RxGukey(__data);
this.skillXp = RxNetMessageBase.Read_int32(__data);
this.motd = RxNetMessageBase.Read_String(__data);
this.raidCurrency = RxNetMessageBase.Read_int32(__data);
}
public RxGuild_Summary() {
}
} // end RxGuild_Summary
} // end package
