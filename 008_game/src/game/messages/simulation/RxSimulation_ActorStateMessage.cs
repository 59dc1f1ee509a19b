/*
 * Carries one actor's state change: action, animation sequence, level and experience, path nodes,
 * target and ability, movement permission and timing. ToBinary writes the fields in a fixed order
 * that is not the declaration order. FromBinary must read them back in exactly that order, because
 * the stream carries no field tags. The size varies because action and xp use variable-length
 * integers and sequence is a string.
 */
using engine.network;
using flash.utils;

namespace game.messages.simulation
{
   public class RxSimulation_ActorStateMessage : RxNetMessageBase
   {
      /// <summary>
      /// 65535 is the largest value that fits the 16-bit encoding used for node0, node1 and
      /// attackNodeIndex.
      /// </summary>
      public const uint INVALID_NODE = 65535;
      
      public int actorId;
      
      public uint action;
      
      public string sequence;
      
      public uint level;
      
      public uint xp;
      
      public int additionalxp;
      
      public int xpIncrementLevel;
      
      public uint node0;
      
      public uint node1;
      
      public int targetId;
      
      public int abilityId;
      
      public uint abilityIndex;
      
      public uint attackNodeIndex;
      
      public uint inputSequenceNumber;
      
      public uint allowMovement;
      
      public uint sendDeleteDeath;
      
      public const int messageId = 23833;
      
      public const bool fixedSize = false;
      
      /// <summary>
      /// Both doubles start as NaN and are sent through Write_float whether or not they were set.
      /// </summary>
      public double simTime = double.NaN;
      
      public double speed = double.NaN;
      
      public RxSimulation_ActorStateMessage()
      {
      }
      
      public override int GetBinarySize(double referenceDate)
      {
         // 42 is the sum of the fixed-width fields: seven int32 or float values at 4 bytes (28),
         // six uint16 at 2 bytes (12) and two uint8 at 1 byte (2).
         return GetSize_uintv(action) + GetSize_String(sequence) + GetSize_uintv(xp) + 42;
      }
      
      public override int GetId()
      {
         return 23833;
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
         Write_uint16(data, level);
         Write_int32(data, xpIncrementLevel);
         Write_uintv(data, xp);
         Write_int32(data, abilityId);
         Write_uint16(data, node1);
         Write_uint8(data, sendDeleteDeath);
         Write_int32(data, additionalxp);
         Write_uint16(data, node0);
         Write_String(data, sequence);
         Write_uint16(data, attackNodeIndex);
         Write_float(data, simTime);
         Write_int32(data, actorId);
         Write_uint8(data, allowMovement);
         Write_int32(data, targetId);
         Write_uint16(data, abilityIndex);
         Write_float(data, speed);
         Write_uintv(data, action);
         Write_uint16(data, inputSequenceNumber);
      }
      
      /// <summary>
      /// Mirror of ToBinary. Moving or adding a field in one method but not the other shifts every
      /// later read.
      /// </summary>
      public override void FromBinary(ByteArray data, double referenceDate)
      {
         level = Read_uint16(data);
         xpIncrementLevel = Read_int32(data);
         xp = Read_uintv(data);
         abilityId = Read_int32(data);
         node1 = Read_uint16(data);
         sendDeleteDeath = Read_uint8(data);
         additionalxp = Read_int32(data);
         node0 = Read_uint16(data);
         sequence = Read_String(data);
         attackNodeIndex = Read_uint16(data);
         simTime = Read_float(data);
         actorId = Read_int32(data);
         allowMovement = Read_uint8(data);
         targetId = Read_int32(data);
         abilityIndex = Read_uint16(data);
         speed = Read_float(data);
         action = Read_uintv(data);
         inputSequenceNumber = Read_uint16(data);
      }
   }
}
