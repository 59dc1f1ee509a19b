/*
 * Requests purchase of the next promotion with an empty payload, so the message id alone carries
 * the request.
 */
using engine.network;
using flash.utils;

namespace game.messages.simulation
{
   public class RxSimulation_BuyNextPromotion : RxNetMessageBase
   {
      public const int messageId = 17290;
      
      public const int binarySize = 0;
      
      public const bool fixedSize = true;
      
      public RxSimulation_BuyNextPromotion()
      {
      }
      
      public override int GetBinarySize(double referenceDate)
      {
         // Zero bytes, because both serializers below write and read nothing.
         return 0;
      }
      
      public override int GetId()
      {
         return 17290;
      }
      
      public override bool IsFixedSize()
      {
         return true;
      }
      
      public override bool IsCompressed()
      {
         return false;
      }
      
      /// <summary>
      /// Nothing is written, and the matching FromBinary also consumes nothing, so the stream
      /// position stays in step.
      /// </summary>
      public override void ToBinary(ByteArray data, double referenceDate)
      {
      }
      
      public override void FromBinary(ByteArray data, double referenceDate)
      {
      }
   }
}
