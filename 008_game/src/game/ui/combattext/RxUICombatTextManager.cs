/*
 * Offers static entry points that spawn combat text popups and one static list of 3D combat texts
 * drawn every frame. Item pickups and actor events find the actor's top-center world position and
 * pass it to ShowCombatTextAtWorldPos. That method projects the position to viewport coordinates.
 * ShowCombatText then builds a styled element through CreateElementForType, gives it its data and
 * starts its animation. Separately, AddItem and RemoveItem maintain the list that Render draws
 * with a single font renderer, which Initialize must create first. Each spawning entry point first
 * checks IsCombatTextEnabled.
 */
using System;
using game.core;
using game.ui.core;
using flash.display;
using game;
using engine.core;
using engine.resource;
using flash.events;
using game.actor;
using game.ui.combattext;
using game.managers;
using game.graphics;


using engine.graphics.font;
using engine.graphics.camera;
using engine.math;

using game.asset;

using game.ui3d.combattext;

namespace game.ui.combattext
{
    public class RxUICombatTextManager : _root.Object
    {
        /// <summary>
        /// These type codes select a style in CreateElementForType. The values must stay distinct,
        /// because they are used as switch case labels.
        /// </summary>
        public const uint TYPE_DAMAGE = 0;
        public const uint TYPE_CRIT = 1;
        public const uint TYPE_SUPER_CRIT = 2;
        public const uint TYPE_DODGE = 3;
        public const uint TYPE_PARRY = 4;
        public const uint TYPE_BLOCK = 5;
        public const uint TYPE_GOLD = 6;
        public const uint TYPE_INVENTORY_FULL = 7;
        public const uint TYPE_KNOCKBACK = 8;
        public const uint TYPE_STUN = 9;
        public const uint TYPE_ATTACKSPEED = 10;
        public const uint TYPE_CONSUMABLE_LOW = 11;
        public const uint TYPE_HEALTH_LOW = 12;
        public const uint TYPE_HEALTH_VERY_LOW = 13;
        public const uint TYPE_MANA_LOW = 14;
        public const uint TYPE_KNOCKDOWN_RESISTED = 15;
        public const uint TYPE_KNOCKDOWN_IMMUNE = 16;
        public const uint TYPE_STUN_RESISTED = 17;
        public const uint TYPE_STUN_IMMUNE = 18;
        public const uint TYPE_FEAR_RESISTED = 19;
        public const uint TYPE_FEAR_IMMUNE = 20;
        public const uint TYPE_XP = 21;
        public const uint TYPE_AVOID = 22;
        public const uint TYPE_POLYMORPH_RESISTED = 23;
        public const uint TYPE_POLYMORPH_IMMUNE = 24;
        public const uint TYPE_POISON_RESISTED = 25;
        public const uint TYPE_POISON_IMMUNE = 26;
        public const uint TYPE_NORMAL_TOKEN = 27;
        public const uint TYPE_HEROIC_TOKEN = 28;
        public const uint TYPE_CHAMPION_TOKEN = 29;
        public const uint TYPE_DUNGEON_TOKEN_1 = 30;
        public const uint TYPE_PLATINUM = 31;
        public const uint TYPE_IMMUNE = 32;
        public const uint TYPE_SCORE = 33;
        public const uint TYPE_EVENT_SCORE = 34;
        public const uint TYPE_TOURNAMENT_SCORE = 35;
        public const uint TYPE_ARENA_SCORE = 36;
        public const uint TYPE_GUILD_SCORE = 37;
        public const uint TYPE_ITEM_AT_INVENTORY_CAP = 38;

        /// <summary>
        /// The live set of texts drawn by Render. Only AddItem and RemoveItem change it.
        /// </summary>
        private static _root.Vector<RxUICombatText3D> s_combatTexts = new _root.Vector<RxUICombatText3D>(0, false);

        /// <summary>
        /// Stays null until Initialize runs. Render hands this one renderer to every item.
        /// </summary>
        private static RxBitmapFontRenderer s_fontRenderer = null;

        /// <summary>
        /// Only the six item names in the switch produce text; any other name is silently ignored.
        /// The quantity becomes the element's data.
        /// </summary>
        public static void ShowCombatTextForItemPickup(RxActor actor, string itemName, int quantity, RxVector4 offset = null)
        {
            if (IsCombatTextEnabled() == false)
                return;
            if (actor == null)
                return;

            // -1 marks an item name with no combat text type.
            int combatTextType = -1;

			switch (itemName)
			{
				case "platinum":
					combatTextType = (int)RxUICombatTextManager.TYPE_PLATINUM;
					break;
				case "gold":
					combatTextType = (int)RxUICombatTextManager.TYPE_GOLD;
					break;
				case "special_dungeonShard1":
					combatTextType = (int)RxUICombatTextManager.TYPE_DUNGEON_TOKEN_1;
					break;
				case "special_bountyTokenChampion":
					combatTextType = (int)RxUICombatTextManager.TYPE_CHAMPION_TOKEN;
					break;
				case "special_bountyTokenHeroic":
					combatTextType = (int)RxUICombatTextManager.TYPE_HEROIC_TOKEN;
					break;
				case "special_bountyTokenNormal":
					combatTextType = (int)RxUICombatTextManager.TYPE_NORMAL_TOKEN;
					break;
			}

            if (combatTextType >= 0)
            {
                RxVector4 pos = new RxVector4(0, 0, 0, 0);

                // GetTopCenterWorldPos fills pos and returns whether it succeeded. If it fails,
                // nothing is shown.
                if (actor.GetTopCenterWorldPos(pos))
                {
                    if (offset != null)
                        RxVector4.Add(pos, pos, offset);

                    ShowCombatTextAtWorldPos(pos, (uint)combatTextType, quantity);
                }
            }
        }

        public static void ShowCombatTextAtActorPosition(RxActor actor, uint type, object data = null, bool removeAfterAnimation = true, string damageType = "none", int elementalBonus = 0)
        {
            if (IsCombatTextEnabled() == false)
                return;
            if (actor == null)
                return;

            //if in arena and the damage is mine or is to the enemy then do not spawn, don't want combat text habdling the damage display events
            if (type == RxUICombatTextManager.TYPE_DAMAGE || type == RxUICombatTextManager.TYPE_CRIT || type == RxUICombatTextManager.TYPE_SUPER_CRIT)
            {
                // Only the three damage types are suppressed on arena maps. Other types still show
                // there.
                string sMapName = RxMaster.GetMapName();
                if (RxProgressionManager.IsArenaMap(sMapName) == true)
                    return;
            }

            RxVector4 pos = new RxVector4(0, 0, 0, 0);

            if (actor.GetTopCenterWorldPos(pos))
            {
                ShowCombatTextAtWorldPos(pos, type, data, removeAfterAnimation, damageType, elementalBonus);
            }
        }

        public static void ShowCombatTextAtWorldPos(RxVector4 worldPos, uint type, object data, bool removeAfterAnimation = true, string damageType = "none", int elementalBonus = 0)
        {
            if (IsCombatTextEnabled() == false)
                return;
            if (worldPos == null)
                return;

            // Both vectors are borrowed from a pool and returned once ShowCombatText finishes, so
            // neither may be kept after this method. Setting w to 1 makes the copy a homogeneous
            // point.
            RxVector4 transformedPos = RxVector4.PoolAlloc();
            transformedPos.Copy(worldPos);
            transformedPos.w = 1.0f;

            RxVector4 transformedVector = RxVector4.PoolAlloc();
            var view = RxUI.GetView3D();
            var camera = view.camera;

            // Projecting into a viewport at origin 0,0 with the view's size gives screen pixel
            // coordinates in the first two components.
            camera.TransformToViewport(
                transformedVector, transformedPos,
                0, 0,
                view.width, view.height
                );

            // The caller's worldPos is passed as the linked position, not the pooled copy, because
            // the copy is freed right after this call.
            ShowCombatText(transformedVector.x, transformedVector.y, type, data, worldPos, removeAfterAnimation, damageType, elementalBonus);

            RxVector4.PoolFree(transformedPos);
            transformedPos = null;

            RxVector4.PoolFree(transformedVector);
            transformedVector = null;
        }

        public static void ShowCombatText(double screenPosX, double screenPosY, uint type, object data, RxVector4 linkedWorldPos = null, bool removeAfterAnimation = true, string damageType = "none", int elementalBonus = 0)
        {
            if (IsCombatTextEnabled() == false)
                return;

            // Unknown types produce null and show nothing.
            var newItem = CreateElementForType(type, damageType, elementalBonus);

            if (newItem == null)
                return;

            // Data and type must be set before Animate starts the element.
            newItem.SetData(data, type, linkedWorldPos);

            newItem.Animate(removeAfterAnimation);
        }

        /// <summary>
        /// Works in two stages. The damage type first picks a crit color and an elemental bonus
        /// label. The display type then picks the element class and style. Damage types not listed,
        /// including "none", leave the color at 0 and the label null. Example: "fire" with
        /// TYPE_CRIT gives a crit element labelled critical in 0xff6600.
        /// </summary>
        private static RxUICombatText CreateElementForType(uint type, string damageType = "none", int elementalBonus = 0)
        {
            uint critColor = 0;
            string bonusLabel = null;
            switch (damageType)
            {
                case "fire":
                    critColor = 0xff6600;
                    bonusLabel = "combat_label_bonus_fire";
                    break;

                case "ice":
                    critColor = 0xffff;
                    bonusLabel = "combat_label_bonus_ice";
                    break;

                case "lightning":
                    critColor = 0xff00ff;
                    bonusLabel = "combat_label_bonus_lightning";
                    break;

                case "earth":
                    critColor = 0xffc080;
                    bonusLabel = "combat_label_bonus_earth";
                    break;

                case "light":
                    critColor = 0xffff00;
                    bonusLabel = "combat_label_bonus_light";
                    break;

                case "shadow":
                    critColor = 0xae1bb3;
                    bonusLabel = "combat_label_bonus_shadow";
                    break;

                case "nature":
                    critColor = 0x00cc00;
                    bonusLabel = "combat_label_bonus_nature";
                    break;
            }

            switch (type)
            {
                case TYPE_DAMAGE:
                    // Poison and event damage are checked before the elemental bonus, so they
                    // never show a bonus label.
                    if (damageType == "poison") // Specialized poison damage handling
                    {
                        return new RxUICombatText3D("text_styles", "damage_poison");
                    }
                    else if (damageType == "event") // Handle event damage effects
                    {
                        // The current map's "eventDamage" entry in the levels table decides the
                        // style. A missing or empty entry falls back to the shadow style.
                        String goldItemName = RxGlobalAssets.s_levelsCSV.GetMappedString("eventDamage", RxMaster.GetMapName());
                        if (goldItemName == null || goldItemName == String.Empty)
                        {
                            return new RxUICombatText3D("text_styles", "damage_shadow");
                        }
                        return new RxUICombatText3D("text_styles", "damage_event");
                    }
                    // A positive elemental bonus shows normal damage as a crit-style element with
                    // the element's label. With an unlisted damage type, that label is null and
                    // the color is 0.
                    if (elementalBonus > 0)
                        return new RxUICritCombatText3D(type, "text_styles", "crit", bonusLabel, critColor);
                    // Plain damage still carries the elemental color, which is 0 when no element
                    // matched.
                    return new RxUICombatText3D("text_styles", "damage", critColor);

                case TYPE_CRIT:
                    return new RxUICritCombatText3D(type, "text_styles", "crit", "combat_label_critical", critColor);

                case TYPE_SUPER_CRIT:
                    return new RxUICritCombatText3D(type, "text_styles", "superCrit", "combat_label_supercrit", critColor);

                // Both inventory types reuse the health-low style.
                case TYPE_INVENTORY_FULL:
                case TYPE_ITEM_AT_INVENTORY_CAP:
                    return new RxUICombatText3D("text_styles", "healthLow");

                case TYPE_HEALTH_LOW:
                    return new RxUICombatText3D("text_styles", "healthLow");

                case TYPE_MANA_LOW:
                    return new RxUICombatText3D("text_styles", "manaLow");

                case TYPE_CONSUMABLE_LOW:
                    return new RxUICombatText3D("text_styles", "consumableLow");

                //-- Pickups
                case TYPE_GOLD:
                    return new RxUICombatText3D("text_styles", "gold");

                case TYPE_XP:
                    return new RxUICombatText3D("text_styles", "xp");

                case TYPE_EVENT_SCORE:
                // All four score types share the xp style.
                case TYPE_TOURNAMENT_SCORE:
                case TYPE_ARENA_SCORE:
                case TYPE_GUILD_SCORE:
                    return new RxUICombatText3D("text_styles", "xp");

                //-- Other
                case TYPE_HEALTH_VERY_LOW:
                    return new RxUICombatText3D("text_styles", "healthDanger");

                case TYPE_KNOCKBACK:
                // Every status, avoidance, resist and immunity type shares the basic text style.
                case TYPE_STUN:
                case TYPE_ATTACKSPEED:
                case TYPE_DODGE:
                case TYPE_PARRY:
                case TYPE_BLOCK:
                case TYPE_KNOCKDOWN_RESISTED:
                case TYPE_KNOCKDOWN_IMMUNE:
                case TYPE_STUN_RESISTED:
                case TYPE_STUN_IMMUNE:
                case TYPE_FEAR_RESISTED:
                case TYPE_FEAR_IMMUNE:
                case TYPE_AVOID:
                case TYPE_POLYMORPH_RESISTED:
                case TYPE_POLYMORPH_IMMUNE:
                case TYPE_POISON_RESISTED:
                case TYPE_POISON_IMMUNE:
                case TYPE_IMMUNE:
                    return new RxUICombatText3D("text_styles", "basicText");

                case TYPE_NORMAL_TOKEN:
                // Platinum shares the normal token style.
                case TYPE_PLATINUM:
                    return new RxUICombatText3D("text_styles", "normalToken");

                case TYPE_HEROIC_TOKEN:
                    return new RxUICombatText3D("text_styles", "heroicToken");

                case TYPE_CHAMPION_TOKEN:
                    return new RxUICombatText3D("text_styles", "championToken");

                case TYPE_DUNGEON_TOKEN_1:
                    // The dungeon token is drawn with the damage_shadow style.
                    return new RxUICombatText3D("text_styles", "damage_shadow");

                case TYPE_SCORE:
                    // TYPE_SCORE reuses the mana-low style.
                    return new RxUICombatText3D("text_styles", "manaLow");

                default:
                   // Every constant 0–38 has a case above, so null is returned only for values
                   // outside that range.
                   return null;
            }
        }

        public static bool IsCombatTextEnabled()
        {
            // In the hub, text is always enabled, whatever the local setting says.
            if (RxMain.InHub())
            {
                return true;
            }

            // The result is the negation of the "combatText" setting, so a stored true turns
            // combat text off.
            var ls = RxLocalSettings.GetBoolean("combatText");
            return !(ls);
        }

        public static void AddItem(RxUICombatText3D item)
        {
            // Duplicates are not checked, so an item added twice is drawn twice.
            s_combatTexts.push(item);
        }

        public static void RemoveItem(RxUICombatText3D item)
        {
            var index = s_combatTexts.indexOf(item);
            // Only the first matching entry is removed, and a missing item is ignored.
            if (index >= 0)
                s_combatTexts.splice(index, 1);
        }

        public static void Initialize(away3d.Stage3DProxy stage3DProxy)
        {
            // Later calls do nothing, and their stage3DProxy is ignored.
            if (s_fontRenderer == null)
            {
                s_fontRenderer = new RxBitmapFontRenderer();
                s_fontRenderer.Create(stage3DProxy);
            }
        }

        public static void Render(RxCamera3D camera)
        {
            // Items are drawn in the order they were added. Initialize must already have run, or
            // each item receives a null renderer.
            for (var i = 0u; i < s_combatTexts.length; i++)
            {
                s_combatTexts[i].Render3D(camera, s_fontRenderer);
            }
        }
    }
}
