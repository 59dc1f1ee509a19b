/*
 * Serializes a health update for one actor as a fixed 22-byte record: the nested health state
 * first, then the 32-bit actor id. FromBinary reads the same two parts in the same order.
 */
using engine.network;
using flash.utils;

namespace game.messages.simulation
{
   public class RxSimulation_ActorHealthUpdateMessage : RxNetMessageBase
   {
      /// <summary>
      /// Created along with the message, so both serializers can call into it at once.
      /// </summary>
      public RxSimulation_ActorHealthState healthState = new RxSimulation_ActorHealthState();
      
      public int actorId;
      
      public const int messageId = 37553;
      
      public const int binarySize = 22;
      
      public const bool fixedSize = true;
      
      public RxSimulation_ActorHealthUpdateMessage()
      {
      }
      
      public override int GetBinarySize(double referenceDate)
      {
         // Must equal the bytes healthState writes plus 4 bytes for actorId.
         return 22;
      }
      
      public override int GetId()
      {
         return 37553;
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
         healthState.ToBinary(data, referenceDate);
         Write_int32(data, actorId);
      }
      
      public override void FromBinary(ByteArray data, double referenceDate)
      {
         healthState.FromBinary(data, referenceDate);
         actorId = Read_int32(data);
      }
   }
}
