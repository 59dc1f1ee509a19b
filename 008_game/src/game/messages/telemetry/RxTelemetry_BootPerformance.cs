/*
 * Fixed-size telemetry record of six numbers: boot time, loaded and cached bytes, total memory,
 * and GPU and CPU scores. Each is held as a double but sent with Write_float, and the 24-byte size
 * is six fields at four bytes each. ToBinary and FromBinary share one order starting with
 * cpuScore.
 */
using flash.utils;
using engine.network;

namespace game.messages.telemetry
{
    public class RxTelemetry_BootPerformance : RxNetMessageBase
    {
        // Constants
        public const int messageId = 59929;
        public const int binarySize = 24;
        public const bool fixedSize = true;
 
        /// <summary>
        /// Each field defaults to NaN, so one the sender never sets is not sent as zero.
        /// </summary>
        public double bootTime = double.NaN;
        public double loadedBytes = double.NaN;
        public double cacheBytes = double.NaN;
        public double totalMemory = double.NaN;
        public double gpuScore = double.NaN;
        public double cpuScore = double.NaN;

        // Constructors
        public RxTelemetry_BootPerformance()
        {
        }

        // Overrides
        public override int GetBinarySize(double __referenceDate)
        {
            // Returns the constant, since every field has the same four-byte width.
            return binarySize;
        }

        public override int GetId()
        {
            return messageId;
        }

        public override bool IsFixedSize()
        {
            return fixedSize;
        }

        public override bool IsCompressed()
        {
            return false;
        }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // Wire order differs from declaration order; FromBinary reads in exactly this
            // sequence.
            RxNetMessageBase.Write_float(__data, cpuScore);
            RxNetMessageBase.Write_float(__data, totalMemory);
            RxNetMessageBase.Write_float(__data, cacheBytes);
            RxNetMessageBase.Write_float(__data, bootTime);
            RxNetMessageBase.Write_float(__data, gpuScore);
            RxNetMessageBase.Write_float(__data, loadedBytes);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            cpuScore = RxNetMessageBase.Read_float(__data);
            totalMemory = RxNetMessageBase.Read_float(__data);
            cacheBytes = RxNetMessageBase.Read_float(__data);
            bootTime = RxNetMessageBase.Read_float(__data);
            gpuScore = RxNetMessageBase.Read_float(__data);
            loadedBytes = RxNetMessageBase.Read_float(__data);
        }
    }
}
