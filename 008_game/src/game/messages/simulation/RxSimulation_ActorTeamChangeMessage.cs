/*
 * Reports that an actor's team and faction changed. It writes a 32-bit actor id, then the team as
 * a variable-length unsigned integer, then a 32-bit faction, and reads them back in the same
 * order.
 */
using engine.network;
using flash.utils;

namespace game.messages.simulation
{
   public class RxSimulation_ActorTeamChangeMessage : RxNetMessageBase
   {
      public uint team;
      
      public int actorId;
      
      public int faction;
      
      public const int messageId = 51330;
      
      public const bool fixedSize = false;
      
      public RxSimulation_ActorTeamChangeMessage()
      {
      }
      
      public override int GetBinarySize(double referenceDate)
      {
         // 8 covers the two int32 fields. The team's share depends on its value, because uintv is
         // variable length.
         return GetSize_uintv(team) + 8;
      }
      
      public override int GetId()
      {
         return 51330;
      }
      
      public override bool IsFixedSize()
      {
         return false;
      }
      
      public override bool IsCompressed()
      {
         return false;
      }
      
      public override void ToBinary(ByteArray data, double referenceDate)
      {
         Write_int32(data, actorId);
         // team sits between the two fixed fields, so faction can only be found after the
         // variable-length team value has been read.
         Write_uintv(data, team);
         Write_int32(data, faction);
      }
      
      public override void FromBinary(ByteArray data, double referenceDate)
      {
         actorId = Read_int32(data);
         team = Read_uintv(data);
         faction = Read_int32(data);
      }
   }
}
