/*
 * Telemetry summary for one map play: graphics quality level, play and load times, the share of
 * time spent at the primary quality, a firstLoad string and three sample series held as lists of
 * doubles. The three scalar times go out with Write_float and the lists with Write_float_array, so
 * the size varies with list lengths and the string. ToBinary and FromBinary follow one shared
 * order starting with primaryGraphicsQuality.
 */
using _root;
using flash.utils;
using engine.network;

namespace game.messages.telemetry
{
    public class RxTelemetry_MapPlayPerformance : RxNetMessageBase
    {
        // Constants
        public const int messageId = 5374;
        public const bool fixedSize = false;

        // Properties
        public double totalPlayTime = double.NaN;
        public double loadTime = double.NaN;
        public double ratioOfTimeInPrimaryGraphicsQuality = double.NaN;
        public string firstLoad;
        /// <summary>
        /// Sent with Write_int8 as a single signed byte.
        /// </summary>
        public int primaryGraphicsQuality;
        public Vector<double> backbufferSize;
        public Vector<double> memoryUsage;
        public Vector<double> framesPerSec;
         
        public RxTelemetry_MapPlayPerformance()
        {
            // Created here because FromBinary fills each list in place.
            memoryUsage = new Vector<double>();
            framesPerSec = new Vector<double>();
            backbufferSize = new Vector<double>();
        }

        public override int GetBinarySize(double __referenceDate)
        {
            // Trailing 13 is the fixed part: 1 byte for primaryGraphicsQuality plus 3 × 4 bytes
            // for totalPlayTime, ratioOfTimeInPrimaryGraphicsQuality and loadTime.
            return RxNetMessageBase.GetSize_String(firstLoad) + RxNetMessageBase.GetSize_float_array(backbufferSize) + RxNetMessageBase.GetSize_float_array(framesPerSec) + RxNetMessageBase.GetSize_float_array(memoryUsage) + 13;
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
            // memoryUsage is written second but backbufferSize last; FromBinary must keep the same
            // sequence.
            RxNetMessageBase.Write_int8(__data, primaryGraphicsQuality);
            RxNetMessageBase.Write_float_array(__data, memoryUsage);
            RxNetMessageBase.Write_float(__data, totalPlayTime);
            RxNetMessageBase.Write_float(__data, ratioOfTimeInPrimaryGraphicsQuality);
            RxNetMessageBase.Write_float(__data, loadTime);
            RxNetMessageBase.Write_String(__data, firstLoad);
            RxNetMessageBase.Write_float_array(__data, framesPerSec);
            RxNetMessageBase.Write_float_array(__data, backbufferSize);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            primaryGraphicsQuality = RxNetMessageBase.Read_int8(__data);
            RxNetMessageBase.Read_float_array(__data, memoryUsage);
            totalPlayTime = RxNetMessageBase.Read_float(__data);
            ratioOfTimeInPrimaryGraphicsQuality = RxNetMessageBase.Read_float(__data);
            loadTime = RxNetMessageBase.Read_float(__data);
            firstLoad = RxNetMessageBase.Read_String(__data);
            RxNetMessageBase.Read_float_array(__data, framesPerSec);
            RxNetMessageBase.Read_float_array(__data, backbufferSize);
        }
    }
}
