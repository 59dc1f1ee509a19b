/*
 * Sends a list of map states as one variable-size message. GetBinarySize, ToBinary and FromBinary
 * all pass the mapState vector to the shared object-array helpers with the element type
 * RxProgression_MapState, so the helpers can size, write and build each element.
 */
namespace game.messages.progression {
    public class RxProgression_MapsUnlockedMessage : engine.network.RxNetMessageBase {
         public _root.Vector<game.messages.progression.RxProgression_MapState> mapState = new _root.Vector<game.messages.progression.RxProgression_MapState>();
        public const int messageId = 59005;
        public const bool fixedSize = false;
        public RxProgression_MapsUnlockedMessage() { }
        override public int GetBinarySize(double __referenceDate) {
            return GetSize_object_array(mapState,typeof(RxProgression_MapState), __referenceDate);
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
            Write_object_array(__data,mapState,typeof(RxProgression_MapState), __referenceDate);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            // Reads into the vector the field already holds rather than assigning a new one.
            Read_object_array(__data,mapState,typeof(RxProgression_MapState), __referenceDate);
        }
    }
}
