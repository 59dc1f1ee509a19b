/*
 * Reports an arena score between two actors as three 32-bit integers, in a fixed 12-byte message.
 */
using engine.network;
using flash.utils;

namespace game.messages.simulation
{
   public class RxSimulation_ArenaScoreMessage : RxNetMessageBase
   {
      public int actorId;
      
      public int targetActorId;
      
      public int scoreValue;
      
      public const int messageId = 23275;
      
      public const int binarySize = 12;
      
      public const bool fixedSize = true;
      
      public RxSimulation_ArenaScoreMessage()
      {
      }
      
      public override int GetBinarySize(double referenceDate)
      {
         // Three int32 fields at 4 bytes each.
         return 12;
      }
      
      public override int GetId()
      {
         return 23275;
      }
      
      public override bool IsFixedSize()
      {
         return true;
      }
      
      public override bool IsCompressed()
      {
         return false;
      }
      
      public override void ToBinary(ByteArray data, double referenceDate)
      {
         // The wire order is targetActorId, scoreValue, actorId, not the declaration order.
         // FromBinary reads in that same order, so swapping lines in only one method would
         // scramble the values.
         Write_int32(data, targetActorId);
         Write_int32(data, scoreValue);
         Write_int32(data, actorId);
      }
      
      public override void FromBinary(ByteArray data, double referenceDate)
      {
         targetActorId = Read_int32(data);
         scoreValue = Read_int32(data);
         actorId = Read_int32(data);
      }
   }
}
