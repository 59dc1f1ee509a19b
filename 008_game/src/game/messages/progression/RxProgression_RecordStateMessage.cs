/*
 * Holds a player's recorded progression state: an install date, per-level bytes, completed
 * tutorial ids and two single-byte values. The size sums the two arrays, the date sized against
 * __referenceDate, and 2 bytes for the last two fields. ToBinary and FromBinary share one order
 * that differs from the field declarations, with the date first and the two bytes last, so any
 * change to one side must be made to the other.
 */
namespace game.messages.progression {
    public class RxProgression_RecordStateMessage : engine.network.RxNetMessageBase {
         public _root.Vector<System.String> completedTutorials = new _root.Vector<System.String>();
         public _root.Vector<uint> levelOnLastSkillsPanelView = new _root.Vector<uint>();
         public double installDate = double.NaN;
         public uint uiFlags = 0;
         public uint hasEquippedSkillRune = 0;
        public const int messageId = 52672;
        public const bool fixedSize = false;
        public RxProgression_RecordStateMessage() { }
        override public int GetBinarySize(double __referenceDate) {
            // The date's size is taken against __referenceDate, just as ToBinary encodes it, so
            // both calls need the same reference value for the count to fit.
            return GetSize_String_array(completedTutorials) + GetSize_uint8_array(levelOnLastSkillsPanelView) + GetSize_RxDate(installDate,__referenceDate) + 2;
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
            Write_RxDate(__data,installDate,__referenceDate);
            Write_uint8_array(__data,levelOnLastSkillsPanelView);
            Write_String_array(__data,completedTutorials);
            Write_uint8(__data, uiFlags);
            Write_uint8(__data, hasEquippedSkillRune);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            installDate = Read_RxDate(__data,__referenceDate);
            // Both arrays are read into the vectors the fields already hold.
            Read_uint8_array(__data,levelOnLastSkillsPanelView);
            Read_String_array(__data,completedTutorials);
            uiFlags = Read_uint8(__data);
            hasEquippedSkillRune = Read_uint8(__data);
        }
    }
}
