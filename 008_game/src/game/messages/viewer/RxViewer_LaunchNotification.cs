/*
 * Carries a launch notification made of three strings and a timestamp, written in the order
 * method, id, timestamp, message. FromBinary reads them back in the same sequence.
 */
using engine.network;
using flash.utils;
namespace game.messages.viewer
{
    public class RxViewer_LaunchNotification : RxNetMessageBase
    {
        public string id;

        /// <summary>
        /// Starts as NaN rather than zero until it is assigned or read from data.
        /// </summary>
        public double timestamp = double.NaN;

        public string message;

        public string method;

        public override int GetBinarySize(double __referenceDate)
        {
            // The extra 4 bytes cover the timestamp, which is the only non-string field and is
            // written with Write_float.
            return GetSize_String(id) + GetSize_String(message) + GetSize_String(method) + 4;
        }

        public const bool fixedSize = false;

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            Write_String(__data, method);
            Write_String(__data, id);
            Write_float(__data, timestamp);
            Write_String(__data, message);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            method = Read_String(__data);
            id = Read_String(__data);
            timestamp = Read_float(__data);
            message = Read_String(__data);
        }
    }
}
