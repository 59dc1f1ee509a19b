/*
 * Holds a player's test-group assignments as a list of RxTestGroups_TestRecord. It serializes the
 * list through the base class object-array helpers, passing each one the element type so that
 * entries can be sized, written and read.
 */
using engine.network;
using flash.utils;
using _root;
namespace game.messages.testgroups
{
    public class RxTestGroups_PlayerRecord : RxNetMessageBase
    {
        public override int GetBinarySize(double __referenceDate)
        {
            return GetSize_object_array(tests, typeof(RxTestGroups_TestRecord), __referenceDate);
        }

        public const bool fixedSize = false;

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            Write_object_array(__data, tests, typeof(RxTestGroups_TestRecord), __referenceDate);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            // Passes the existing tests vector, which is never reassigned in this class.
            Read_object_array(__data, tests, typeof(RxTestGroups_TestRecord), __referenceDate);
        }

        public Vector<RxTestGroups_TestRecord> tests = new Vector<RxTestGroups_TestRecord>(0u, false);
    }
}
