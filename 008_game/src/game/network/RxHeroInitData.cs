/*
 * Pairs an RxHero with its RxSimulation_CreateActorMessage in public fields. The constructor
 * stores both references as passed, without checking either for null.
 */
using System;
using game.messages.simulation;
using game.actor;

namespace game.network
{
    public class RxHeroInitData : _root.Object
    {
        public RxHero m_hero;
        public RxSimulation_CreateActorMessage m_createActor;

        // ------------------------------------------------------------------------------
        public RxHeroInitData(RxHero hero, RxSimulation_CreateActorMessage createActor)
        {
            m_hero = hero;
            m_createActor = createActor;
        }
    }
}
