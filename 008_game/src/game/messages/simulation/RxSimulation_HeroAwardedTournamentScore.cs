/*
 * Reports a tournament score awarded to one actor as two int32 values, actorId then score, for a
 * fixed 8 bytes.
 */
using flash.utils;

namespace game.messages.simulation
{
    public class RxSimulation_HeroAwardedTournamentScore : engine.network.RxNetMessageBase
    {
        /// <summary>
        /// Declared before actorId but sent after it; ToBinary decides the wire order.
        /// </summary>
        public int score;
        public int actorId;
        public const int messageId = 25642;
        /// <summary>
        /// 4 bytes for each int32 field.
        /// </summary>
        public const int binarySize = 8;
        public const bool fixedSize = true;

        public RxSimulation_HeroAwardedTournamentScore()
        {
        }

        public override int GetBinarySize(double __referenceDate)
        {
            return 8;
        }

        public override int GetId()
        {
            return RxSimulation_HeroAwardedTournamentScore.messageId;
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
            engine.network.RxNetMessageBase.Write_int32(__data, this.actorId);
            engine.network.RxNetMessageBase.Write_int32(__data, this.score);
        }

        /// <summary>
        /// Reads in ToBinary's order. Because both values are int32, reading them in the wrong
        /// order would swap them with no error raised.
        /// </summary>
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.actorId = engine.network.RxNetMessageBase.Read_int32(__data);
            this.score = engine.network.RxNetMessageBase.Read_int32(__data);
        }
    }
}
