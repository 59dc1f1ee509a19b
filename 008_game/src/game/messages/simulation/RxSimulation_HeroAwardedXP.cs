/*
 * Reports XP given to an actor together with a reason code, packed as xp, actorId and a type byte
 * for a fixed 9 bytes.
 */
using flash.utils;

namespace game.messages.simulation
{
    public class RxSimulation_HeroAwardedXP : engine.network.RxNetMessageBase
    {
        /// <summary>
        /// type holds one of these four codes, 0 to 3, all of which fit in the single byte
        /// Write_uint8 sends.
        /// </summary>
        public const uint XP_TYPE_LEVEL_SCORING = 2u;
        public const uint XP_TYPE_REWARD = 1u;
        public const uint XP_TYPE_UNKNOWN = 3u;
        public const uint XP_TYPE_ACTOR_KILLED = 0u;
        public int xp;
        /// <summary>
        /// Any value outside the XP_TYPE_* codes is not rejected here, but it must fit in one byte,
        /// 0 to 255.
        /// </summary>
        public uint type;
        public int actorId;
        public const int messageId = 56148;
        /// <summary>
        /// 9 is 4 bytes for xp, 4 for actorId and 1 for type.
        /// </summary>
        public const int binarySize = 9;
        public const bool fixedSize = true;

        public RxSimulation_HeroAwardedXP()
        {
        }

        public override int GetBinarySize(double __referenceDate)
        {
            return 9;
        }

        public override int GetId()
        {
            return RxSimulation_HeroAwardedXP.messageId;
        }

        public override bool IsFixedSize()
        {
            return true;
        }

        public override bool IsCompressed()
        {
            return false;
        }

        /// <summary>
        /// The wire order is xp, actorId, type; FromBinary reads them in the same sequence.
        /// </summary>
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_int32(__data, this.xp);
            engine.network.RxNetMessageBase.Write_int32(__data, this.actorId);
            engine.network.RxNetMessageBase.Write_uint8(__data, this.type);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.xp = engine.network.RxNetMessageBase.Read_int32(__data);
            this.actorId = engine.network.RxNetMessageBase.Read_int32(__data);
            this.type = engine.network.RxNetMessageBase.Read_uint8(__data);
        }
    }
}
