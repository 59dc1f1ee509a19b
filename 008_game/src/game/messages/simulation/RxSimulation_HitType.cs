/*
 * Holds only the hit-type codes 0 to 9 as constants. Unlike the other classes here, it declares no
 * fields or messageId and overrides none of the size or serialization methods.
 */
using flash.utils;

namespace game.messages.simulation
{
    public class RxSimulation_HitType : engine.network.RxNetMessageBase
    {
        public const uint HIT_TYPE_LEFT = 1u;
        public const uint HIT_TYPE_DOWN = 4u;
        public const uint HIT_TYPE_BACKDOWN = 5u;
        public const uint HIT_TYPE_DEFAULT = 0u;
        public const uint HIT_TYPE_STUN = 6u;
        public const uint HIT_TYPE_RIGHT = 2u;
        public const uint HIT_TYPE_KNOCKBACK = 3u;
        public const uint HIT_TYPE_POLYMORPH = 8u;
        public const uint HIT_TYPE_FLEE = 7u;
        public const uint HIT_TYPE_SILENCE = 9u;

        public RxSimulation_HitType()
        {
        }
    }
}
