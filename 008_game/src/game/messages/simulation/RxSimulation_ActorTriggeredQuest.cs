/*
 * Tells that an actor triggered a quest. It sends the 32-bit actor id followed by the quest id as
 * a string, so the message size varies with the string.
 */
using engine.network;
using flash.utils;

namespace game.messages.simulation
{
   public class RxSimulation_ActorTriggeredQuest : RxNetMessageBase
   {
      public int actorId;
      
      public string questId;
      
      public const int messageId = 60051;
      
      public const bool fixedSize = false;
      
      public RxSimulation_ActorTriggeredQuest()
      {
      }
      
      public override int GetBinarySize(double referenceDate)
      {
         // 4 bytes for actorId plus whatever GetSize_String reports for questId.
         return GetSize_String(questId) + 4;
      }
      
      public override int GetId()
      {
         return 60051;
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
         Write_String(data, questId);
      }
      
      public override void FromBinary(ByteArray data, double referenceDate)
      {
         actorId = Read_int32(data);
         // Read order matches ToBinary: id first, string second.
         questId = Read_String(data);
      }
   }
}
