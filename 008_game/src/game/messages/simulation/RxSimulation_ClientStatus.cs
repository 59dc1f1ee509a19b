/*
 * Reports client-side diagnostics: lag and past-due counters, ping time and its error, a hit count
 * with a node, and the attack distance with an X/Z position. It also carries a list of per-bucket
 * ping counts. Fields are written in a fixed interleaved order, and FromBinary reads them in that
 * same order. The size varies only with the length of pingBucketCount.
 */
using _root;
using engine.network;
using flash.utils;

namespace game.messages.simulation
{
   public class RxSimulation_ClientStatus : RxNetMessageBase
   {
      public uint invisibleHits;
      
      public uint invisibleHitNode;
      
      public uint frameLagCount;
      
      public uint pingLagCount;
      
      public uint sequencePastDueCount;
      
      public uint sequenceEventPastDueCount;
      
      public const int messageId = 16520;
      
      public const bool fixedSize = false;
      
      /// <summary>
      /// These doubles start as NaN and are sent through Write_float unchanged if they are never
      /// set.
      /// </summary>
      public double pingTime = double.NaN;
      
      public double pingTimeError = double.NaN;
      
      public double attackDistance = double.NaN;
      
      public double attackDistancePosX = double.NaN;
      
      public double attackDistancePosZ = double.NaN;
      
      /// <summary>
      /// Built with the Flash Vector constructor at length 0 and not fixed, so it can grow.
      /// FromBinary passes this same instance to the reader rather than assigning a new one.
      /// </summary>
      public Vector<uint> pingBucketCount = new Vector<uint>(0u, false);
      
      public RxSimulation_ClientStatus()
      {
      }
      
      public override int GetBinarySize(double referenceDate)
      {
         // 32 is six uint16 counters at 2 bytes (12) plus five floats at 4 bytes (20); the array
         // adds its own size.
         return GetSize_uint16_array(pingBucketCount) + 32;
      }
      
      public override int GetId()
      {
         return 16520;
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
         Write_uint16(data, frameLagCount);
         Write_float(data, attackDistancePosZ);
         Write_uint16(data, invisibleHitNode);
         Write_float(data, attackDistance);
         Write_float(data, pingTime);
         Write_uint16(data, pingLagCount);
         // The variable-length array sits in the middle of the record, so every field after it can
         // only be found by reading the array first.
         Write_uint16_array(data, pingBucketCount);
         Write_uint16(data, invisibleHits);
         Write_float(data, attackDistancePosX);
         Write_float(data, pingTimeError);
         Write_uint16(data, sequenceEventPastDueCount);
         Write_uint16(data, sequencePastDueCount);
      }
      
      public override void FromBinary(ByteArray data, double referenceDate)
      {
         frameLagCount = Read_uint16(data);
         attackDistancePosZ = Read_float(data);
         invisibleHitNode = Read_uint16(data);
         attackDistance = Read_float(data);
         pingTime = Read_float(data);
         pingLagCount = Read_uint16(data);
         Read_uint16_array(data, pingBucketCount);
         invisibleHits = Read_uint16(data);
         attackDistancePosX = Read_float(data);
         pingTimeError = Read_float(data);
         sequenceEventPastDueCount = Read_uint16(data);
         sequencePastDueCount = Read_uint16(data);
      }
   }
}
