/*
 * Reports a guild activity score awarded to one actor as two int32 values, for a fixed 8 bytes.
 */
using flash.utils;

namespace game.messages.simulation
{
    public class RxSimulation_HeroAwardedGuildActivityScore : engine.network.RxNetMessageBase
    {
        public int score;
        public int actorId;
        public const int messageId = 51049;
        /// <summary>
        /// 4 bytes each for score and actorId.
        /// </summary>
        public const int binarySize = 8;
        public const bool fixedSize = true;

        public RxSimulation_HeroAwardedGuildActivityScore()
        {
        }

        public override int GetBinarySize(double __referenceDate)
        {
            return 8;
        }

        public override int GetId()
        {
            return RxSimulation_HeroAwardedGuildActivityScore.messageId;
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
        /// Here score is written before actorId, the reverse of the other HeroAwarded score
        /// messages in this folder. Each class's own order must be kept on both sides.
        /// </summary>
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_int32(__data, this.score);
            engine.network.RxNetMessageBase.Write_int32(__data, this.actorId);
        }

        /// <summary>
        /// Mirrors ToBinary's order exactly; both fields are int32, so a mismatch would swap them
        /// silently.
        /// </summary>
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.score = engine.network.RxNetMessageBase.Read_int32(__data);
            this.actorId = engine.network.RxNetMessageBase.Read_int32(__data);
        }
    }
}
