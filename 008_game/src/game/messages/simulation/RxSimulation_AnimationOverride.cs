/*
 * Holds a pair of animation names, old and new, and serializes them as two strings. The size is
 * the sum of the two string sizes. Only the size and the two serializers are overridden, so GetId,
 * IsFixedSize and IsCompressed come from RxNetMessageBase.
 */
using engine.network;
using flash.utils;

namespace game.messages.simulation
{
   public class RxSimulation_AnimationOverride : RxNetMessageBase
   {
      public string oldAnim;
      
      public string newAnim;
      
      public const bool fixedSize = false;
      
      public RxSimulation_AnimationOverride()
      {
      }
      
      public override int GetBinarySize(double referenceDate)
      {
         return GetSize_String(oldAnim) + GetSize_String(newAnim);
      }
      
      public override void ToBinary(ByteArray data, double referenceDate)
      {
         // newAnim goes first on the wire, the reverse of the field order, and FromBinary reads in
         // that same order.
         Write_String(data, newAnim);
         Write_String(data, oldAnim);
      }
      
      public override void FromBinary(ByteArray data, double referenceDate)
      {
         newAnim = Read_String(data);
         oldAnim = Read_String(data);
      }
   }
}
