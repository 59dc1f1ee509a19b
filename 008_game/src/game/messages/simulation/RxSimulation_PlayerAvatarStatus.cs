/*
 * Sends the list of unlocked avatar ids as one string array, so the message size is just that
 * array's encoded size.
 */
using engine.network;
using flash.utils;
using _root;
using engine.core;
namespace game.messages.simulation
{
    public class RxSimulation_PlayerAvatarStatus : RxNetMessageBase
    {
        public RxSimulation_PlayerAvatarStatus() { }

        /// <summary>
        /// Starts empty and not fixed-length. FromBinary passes this same instance to
        /// Read_String_array rather than replacing it, so a reference taken before decoding points
        /// to the vector that receives the data.
        /// </summary>
        public Vector<string> unlockedAvatarIds = new Vector<string>(0u, false);

        public override int GetBinarySize(double __referenceDate) { return GetSize_String_array(this.unlockedAvatarIds); }

        public override int GetId() { return messageId; }

        public const int messageId = 35904;

        public override bool IsFixedSize() { return fixedSize; }

        public const bool fixedSize = false;

        public override bool IsCompressed() { return false; }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            Write_String_array(__data, this.unlockedAvatarIds);
        }
        
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            Read_String_array(__data, this.unlockedAvatarIds);
        }
        
    }
}
