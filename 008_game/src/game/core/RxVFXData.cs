/*
 * Describes one visual effect fired by a sequence event. The constructor works out the effect name
 * and the actor it attaches to from the event parameters, and the other methods answer playback
 * questions from those same parameters. A caller adds up play time through Update and attaches the
 * world effect chain, once it exists, through SetWorldFXChain. CanPlayOnCharacter combines the
 * swap, character and clothing-visibility rules to decide whether the effect shows.
 */
using game.actor;

using PlayScript;
using _root;
using System;
using System.Runtime.CompilerServices;
using game.inventory;
using game.core;
using game.graphics.vfx;

namespace game.core
{
    public class RxVFXData : _root.Object
    {
        // private vars

        private RxSequenceEventParams m_eventParams;
        private RxSequence m_sequence;
        private double m_timeElapsed;
        private game.graphics.vfx.RxWorldFXChain m_chain;
        private string m_name;
        private game.actor.RxActor m_actor;

        // constructors

        public RxVFXData(RxSequence sequence, RxSequenceEventParams eventParams) : base()
        {
            m_eventParams = eventParams;
            m_sequence = sequence;

            // The command picks both the parameter that holds the effect name and the sequence
            // actor it plays on. vfx uses the vfx name on the origin, and newvfx uses the vfx name
            // on the current target. targetvfx and ownervfx use their own keys on the target and
            // the owner. A missing or different command leaves both name and actor null.
            string command = eventParams.GetString("command", null);
            if (command != null) switch (command)
            {
                case "vfx":
                    {
                        m_name = eventParams.GetString("vfx", null);
                        m_actor = sequence.GetOrigin();
                        break;
                    }

                case "newvfx":
                    {
                        m_name = eventParams.GetString("vfx", null);
                        m_actor = sequence.GetCurrentTarget();
                        break;
                    }

                case "targetvfx":
                    {
                        m_name = eventParams.GetString("targetvfx", null);
                        m_actor = sequence.GetTarget();
                        break;
                    }

                case "ownervfx":
                    {
                        m_name = eventParams.GetString("ownervfx", null);
                        m_actor = sequence.GetOwner();
                        break;
                    }
            }

            // When a part is given and the origin exists, a non-empty part override on the origin
            // replaces the name chosen by any command. An empty or null override keeps the earlier
            // name.
            string vfxPart = eventParams.GetString("part", null);
            if (vfxPart != null && vfxPart != string.Empty && sequence.GetOrigin() != null)
            {
                string originPartVFX = sequence.GetOrigin().GetPartVFXOverride(vfxPart);
                if (originPartVFX != null && originPartVFX != string.Empty)
                {
                    m_name = originPartVFX;
                }
            }
        }

        // public functions

        public virtual bool CanPlayOnCharacter(string character)
        {
            // Hide-on-swap takes priority over every other rule, so a fully swapped actor never
            // plays such an effect.
            if (IsHideOnSwap() && m_actor.IsFullySwapped())
            {
                return false;
            }

            string rule = m_eventParams.GetString("playOnCharacter", null);
            // With no playOnCharacter rule, only a visible item in the inventory slot named by the
            // hide rule can block the effect. clothing_main checks index 22 and clothing_off
            // checks index 23. An empty or unknown hide rule allows the effect.
            if (rule == null && m_actor != null)
            {
                // if no rule has been set check to see if there's a hide rule set
                var hideRule = GetHideIfClothingSlotVisible();
                var ei = m_actor.GetEquipmentInventory();
                game.network.RxItemRecord cloth = null;

                if (hideRule == "clothing_main")
                {
                    cloth = ei.GetItemAtIndex(22);
                    if (cloth != null && cloth.IsModelVisible())
                    {
                        return false;
                    }
                }

                else if (hideRule == "clothing_off")
                {
                    cloth = ei.GetItemAtIndex(23);
                    if (cloth != null && cloth.IsModelVisible())
                    {
                        return false;
                    }
                }

                return true;
            }

            // When a rule is set, it must equal the character string exactly, case included.
            return  rule == character;
        }

        public virtual void Update(double deltaTime)
        {
            // Time adds up only through this call, as the sum of every deltaTime passed in since
            // construction.
            m_timeElapsed += deltaTime;
        }

        public virtual double GetTimeElapsed()
        {
            return m_timeElapsed;
        }

        public virtual game.core.RxSequence GetSequence()
        {
            return m_sequence;
        }

        public virtual game.core.RxSequenceEventParams GetEventParams()
        {
            return m_eventParams;
        }

        public virtual game.graphics.vfx.RxWorldFXChain GetWorldFXChain()
        {
            return m_chain;
        }

        public virtual void SetWorldFXChain(game.graphics.vfx.RxWorldFXChain chain)
        {
            m_chain = chain;
        }

        public virtual string GetName()
        {
            return m_name;
        }

        public virtual game.actor.RxActor GetActor()
        {
            return m_actor;
        }

        /// <summary>
        /// Maps partSwapType to a code: partialSelf gives 1, partialHarmful 2, fullSelf 4 and
        /// fullHarmful 5. Missing event parameters, a missing value or any other value give -1.
        /// </summary>
        public virtual int GetPartSwapType()
        {
            if (m_eventParams == null)
            {
                return -1;
            }

            string partType = m_eventParams.GetString("partSwapType", null);

            if (partType != null)
            {
                switch (partType)
                {
                    case "partialSelf":
                        return 1;
                    case "partialHarmful":
                        return 2;
                    case "fullSelf":
                        return 4;
                    case "fullHarmful":
                        return 5;
                    default:
                        break;
                }
            }

            return -1;
        }

        /// <summary>
        /// Maps materialType as partSwap to 1, buff to 2 and harmful to 3. Unlike GetPartSwapType,
        /// an unrecognised or missing value gives 0, and -1 comes back only when there are no event
        /// parameters.
        /// </summary>
        public virtual int GetMaterialType()
        {
            if (m_eventParams == null)
            {
                return -1;
            }

            string materialType = m_eventParams.GetString("materialType", null);

            if (materialType != null)
            {
                switch (materialType)
                {
                    case "partSwap":
                        return 1;
                    case "buff":
                        return 2;
                    case "harmful":
                        return 3;
                    default:
                        break;
                }
            }
            return 0;
        }

        public virtual bool IsEquipmentVFX()
        {
            return m_eventParams != null && m_eventParams.GetBoolean("isEquipment", false);
        }

        public virtual bool IsHideOnSwap()
        {
            return m_eventParams != null && m_eventParams.GetBoolean("hideOnSwap", false);
        }

        /// <summary>
        /// Defaults to an empty string, which matches neither clothing rule in CanPlayOnCharacter.
        /// </summary>
        public virtual string GetHideIfClothingSlotVisible()
        {
            return m_eventParams != null ? m_eventParams.GetString("hideIfClothingSlotVisible", string.Empty) : string.Empty;
        }
    }
}
