/*
 * Names a map and a portal as two variable-length strings. ToBinary writes portalName before
 * mapName, the reverse of their declaration order, and FromBinary reads them back in that same
 * order. Swapping either side alone would swap the two names.
 */
namespace game.messages.progression {
    public class RxProgression_SetMapName : engine.network.RxNetMessageBase {
         public System.String mapName;
         public System.String portalName;
        public const int messageId = 20030;
        public const bool fixedSize = false;
        public RxProgression_SetMapName() { }
        override public int GetBinarySize(double __referenceDate) {
            return GetSize_String(mapName) + GetSize_String(portalName);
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
            Write_String(__data,portalName);
            Write_String(__data,mapName);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            portalName = Read_String(__data);
            mapName = Read_String(__data);
        }
    }
}
