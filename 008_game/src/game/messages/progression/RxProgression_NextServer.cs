/*
 * Names the next server as a host string followed by a two-byte port. The size is the string's
 * encoded size plus 2 bytes for the port. FromBinary reads the fields in the order ToBinary writes
 * them.
 */
namespace game.messages.progression {
    public class RxProgression_NextServer : engine.network.RxNetMessageBase {
         public System.String server;
         /// <summary>
         /// The port is written as uint16, so values read back lie in 0 to 65535.
         /// </summary>
         public uint port = 0;
        public const int messageId = 28970;
        public const bool fixedSize = false;
        public RxProgression_NextServer() { }
        override public int GetBinarySize(double __referenceDate) {
            return GetSize_String(server) + 2;
        }
        override public int GetId() {
            return messageId;
        }
        override public bool IsFixedSize() {
            return false;
        }
        override public bool IsCompressed() {
            return false;
        }
        override public void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
            Write_String(__data,server);
            Write_uint16(__data, port);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            server = Read_String(__data);
            port = Read_uint16(__data);
        }
    }
}
