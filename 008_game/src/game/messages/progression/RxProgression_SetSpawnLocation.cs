/*
 * Declares a network message type with no fields or serialization of its own.
 */
namespace game.messages.progression {
    public class RxProgression_SetSpawnLocation : engine.network.RxNetMessageBase {
        public RxProgression_SetSpawnLocation() { }
    }
}
