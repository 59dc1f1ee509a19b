/*
 * Describes one test assignment: a test name, its group name and an int bucket, written with the
 * bucket first and then the two strings.
 */
using engine.network;
using flash.utils;
namespace game.messages.testgroups
{
    public class RxTestGroups_TestRecord : RxNetMessageBase
    {
        public override int GetBinarySize(double __referenceDate)
        {
            // The constant 4 is the byte width of the int32 bucket, added to the sizes of the two
            // strings.
            return GetSize_String(testName) + GetSize_String(testGroupName) + 4;
        }

        public const bool fixedSize = false;

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            Write_int32(__data, bucket);
            Write_String(__data, testName);
            Write_String(__data, testGroupName);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            bucket = Read_int32(__data);
            testName = Read_String(__data);
            testGroupName = Read_String(__data);
        }

        public string testName;

        public string testGroupName;

        public int bucket;

        /// <summary>
        /// Named sentinel value for bucket. This class neither sets it nor checks for it.
        /// </summary>
        public const int INVALID_BUCKET = -1;
    }
}
