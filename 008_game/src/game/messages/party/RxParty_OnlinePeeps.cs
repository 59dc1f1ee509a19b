/*
 * Carries two lists of names, friends and guild mates, as variable-size party message 41028.
 * GetBinarySize, ToBinary and FromBinary all handle the lists in the same order, friends then
 * guildMates. That shared order is what lets the reader find each list where the writer put it.
 */
using engine.network;
using System;
using flash.utils;
using _root;
namespace game.messages.party
{
public class RxParty_OnlinePeeps : RxNetMessageBase
{
public const int messageId = 41028;
public const bool fixedSize = false;
public Vector<string> friends = new Vector<string>(0u, false);
public Vector<string> guildMates = new Vector<string>(0u, false);
public RxParty_OnlinePeeps() {}
override public int GetBinarySize(Double __referenceDate)
{
return GetSize_String_array(friends)
+ GetSize_String_array(guildMates)
;}
override public int GetId() {return messageId;}
override public bool IsFixedSize() { return false; }
override public bool IsCompressed() { return false; }

override public void ToBinary(ByteArray __data, Double __referenceDate) {
Write_String_array(__data, friends);
Write_String_array(__data, guildMates);
}

override public void FromBinary(ByteArray __data, Double __referenceDate) {
Read_String_array(__data, friends);
Read_String_array(__data, guildMates);
}
}
}
