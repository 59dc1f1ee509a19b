/*
 * Reply that carries the joining player's index as one signed byte.
 */
using flash.utils;

namespace game.messages.simulation
{
    public class RxSimulation_JoinResponse : engine.network.RxNetMessageBase
    {
        /// <summary>
        /// Held as an int but sent through Write_int8, so only -128 to 127 can be carried; that
        /// byte is the whole binarySize of 1.
        /// </summary>
        public int playerIndex;
        public const int messageId = 32617;
        public const int binarySize = 1;
        public const bool fixedSize = true;

        public RxSimulation_JoinResponse()
        {
        }

        public override int GetBinarySize(double __referenceDate)
        {
            return 1;
        }

        public override int GetId()
        {
            return RxSimulation_JoinResponse.messageId;
        }

        public override bool IsFixedSize()
        {
            return true;
        }

        public override bool IsCompressed()
        {
            return false;
        }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_int8(__data, this.playerIndex);
        }

        /// <summary>
        /// Read_int8 supplies the value, so what arrives here is always within -128 to 127.
        /// </summary>
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.playerIndex = engine.network.RxNetMessageBase.Read_int8(__data);
        }
    }
}
