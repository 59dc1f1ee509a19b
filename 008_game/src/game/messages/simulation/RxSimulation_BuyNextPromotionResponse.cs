/*
 * Answers a promotion purchase with the new, current-row and maximum promotion levels, the earned
 * title and a set of failure flags. ToBinary writes four 16-bit values around one string in a
 * fixed order, and FromBinary reads them back in the same order.
 */
using engine.network;
using flash.utils;

namespace game.messages.simulation
{
   public class RxSimulation_BuyNextPromotionResponse : RxNetMessageBase
   {
      /// <summary>
      /// Failure reasons are single bits from 1 to 128 that can be combined in failureFlags; a
      /// value of 0 has none of them set.
      /// </summary>
      public const uint FLAG_NO_AVAILABLE_ESCROW_SLOT = 8;
      
      public const uint FLAG_MISSING_INGREDIENTS = 2;
      
      public const uint FLAG_TRANSACTION_FAILED = 16;
      
      public const uint FLAG_ALREADY_MAX_PROMOTION = 1;
      
      public const uint FLAG_CLASS_PROMOTIONS_DISABLED = 32;
      
      public const uint FLAG_LOCKBOX_FAILED = 64;
      
      public const uint FLAG_OTHER_ERROR = 128;
      
      public const uint FLAG_INSUFFICIENT_CURRENCY = 4;
      
      public uint failureFlags;
      
      public uint newPromotionLevel;
      
      public uint curPromotionRowIndex;
      
      public uint maxPromotionLevel;
      
      public string titleEarned;
      
      public const int messageId = 35448;
      
      public const bool fixedSize = false;
      
      public RxSimulation_BuyNextPromotionResponse()
      {
      }
      
      public override int GetBinarySize(double referenceDate)
      {
         // 8 is four uint16 fields at 2 bytes each; the title adds its own string size.
         return GetSize_String(titleEarned) + 8;
      }
      
      public override int GetId()
      {
         return 35448;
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
         Write_uint16(data, curPromotionRowIndex);
         Write_String(data, titleEarned);
         Write_uint16(data, newPromotionLevel);
         Write_uint16(data, maxPromotionLevel);
         // failureFlags and the three level fields travel as uint16, so their values must stay
         // within 0 to 65535.
         Write_uint16(data, failureFlags);
      }
      
      public override void FromBinary(ByteArray data, double referenceDate)
      {
         curPromotionRowIndex = Read_uint16(data);
         titleEarned = Read_String(data);
         newPromotionLevel = Read_uint16(data);
         maxPromotionLevel = Read_uint16(data);
         failureFlags = Read_uint16(data);
      }
   }
}
