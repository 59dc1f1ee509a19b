using System;

namespace game
{
    /// <summary>
    /// Each type value is the index of its name in ENTITY_TYPE_NAMES. Adding a type means appending
    /// both the constant and its name.
    /// </summary>
    public class RxEntityType : _root.Object
    {
        public const int ENTITY_TYPE_HERO = 0;
        public const int ENTITY_TYPE_ENEMY = 1;
        public const int ENTITY_TYPE_NEUTRAL = 2;
        public const int ENTITY_TYPE_PROJECTILE = 3;
        public const int ENTITY_TYPE_ITEM = 4;
        public const int ENTITY_TYPE_SPAWNER = 5;
        public const int ENTITY_TYPE_HEROSPAWN = 6;
        public const int ENTITY_TYPE_PORTAL = 7;
        public const int ENTITY_TYPE_FRIENDLY = 8;
        public const int ENTITY_TYPE_CAMERA = 9;
        public const int ENTITY_TYPE_NAV = 10;
        public const int ENTITY_TYPE_SCENE = 11;
        public const int ENTITY_TYPE_HUD = 12;
        public const int ENTITY_TYPE_UTILITY = 13;
        public const int ENTITY_TYPE_PETRAIDSPAWN = 14;
        public const int ENTITY_TYPE_WAYPOINT = 15;
        /// <summary>
        /// Not an entity type of its own (there is no name for it): the controller compares a target
        /// against it, and no entity reports it.
        /// </summary>
        public const int CORPSE = 16;

        /// <summary>
        /// Sixteen names for types 0 through 15, in the same order as the constants.
        /// </summary>
        public static readonly _root.Vector<string> ENTITY_TYPE_NAMES = _root.Vector_fn.Vector<string>(new string[] { "hero", "enemy", "neutral", "projectile", "item", "spawner", "herospawn", "portal", "friendly", "camera", "nav", "scene", "hud", "utility", "petraidspawn", "waypoint" });

        public RxEntityType()
        {
        }
    }
}
