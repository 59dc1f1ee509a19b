/*
 * Names the map to change to, carried as a single string, so both the payload and its size come
 * from that string.
 */
using engine.network;
using flash.utils;

namespace game.messages.simulation
{
   public class RxSimulation_ChangeMapMessage : RxNetMessageBase
   {
      public string mapName;
      
      public const int messageId = 5298;
      
      public const bool fixedSize = false;
      
      public RxSimulation_ChangeMapMessage()
      {
      }
      
      public override int GetBinarySize(double referenceDate)
      {
         // There is no fixed part, so the size is the string's size alone.
         return GetSize_String(mapName);
      }
      
      public override int GetId()
      {
         return 5298;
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
         Write_String(data, mapName);
      }
      
      public override void FromBinary(ByteArray data, double referenceDate)
      {
         // This is the only field, so reading it consumes the whole payload.
         mapName = Read_String(data);
      }
   }
}
