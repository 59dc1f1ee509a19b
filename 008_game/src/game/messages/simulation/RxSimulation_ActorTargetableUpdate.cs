/*
 * Tells whether an actor can be targeted, as a 4-byte actor id followed by a 1-byte flag, for a
 * fixed 5-byte message.
 */
using engine.network;
using flash.utils;

namespace game.messages.simulation
{
   public class RxSimulation_ActorTargetableUpdate : RxNetMessageBase
   {
      public uint isTargetable;
      
      public int actorId;
      
      public const int messageId = 50148;
      
      public const int binarySize = 5;
      
      public const bool fixedSize = true;
      
      public RxSimulation_ActorTargetableUpdate()
      {
      }
      
      public override int GetBinarySize(double referenceDate)
      {
         // 4 bytes of actorId plus 1 byte of isTargetable.
         return 5;
      }
      
      public override int GetId()
      {
         return 50148;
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
         Write_int32(data, actorId);
         Write_uint8(data, isTargetable);
      }
      
      public override void FromBinary(ByteArray data, double referenceDate)
      {
         actorId = Read_int32(data);
         // Read in the order ToBinary writes. isTargetable travels in a single byte, so it should
         // stay within 0 to 255.
         isTargetable = Read_uint8(data);
      }
   }
}
