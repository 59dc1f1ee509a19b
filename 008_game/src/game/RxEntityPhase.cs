/*
 * Numbers the entity update phases 0 to 7 and names them; a phase value indexes
 * ENTITY_PHASE_NAMES, so the constants and the name list must stay in the same order.
 */
using System;

namespace game
{
    public class RxEntityPhase : _root.Object
    {
        public const int ENTITY_PHASE_NAV = 0;
        public const int ENTITY_PHASE_HERO = 1;
        public const int ENTITY_PHASE_CAMERA = 2;
        public const int ENTITY_PHASE_NPC = 3;
        public const int ENTITY_PHASE_SCENE = 4;
        public const int ENTITY_PHASE_HUD = 5;
        public const int ENTITY_PHASE_POSTHUD = 6;
        public const int ENTITY_PHASE_FINAL = 7;

        public static readonly _root.Vector<string> ENTITY_PHASE_NAMES = _root.Vector_fn.Vector<string>(new string[] { "nav", "hero", "camera", "npc", "scene", "hud", "posthud", "final" });

        public RxEntityPhase()
        {
        }
    }
}
