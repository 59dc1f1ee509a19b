/*
 * Holds the latest timed-bonus states pushed by the server and looks them up by id or by
 * requirement. AddMessageListeners must run before any state arrives; each update replaces the
 * whole list and raises BONUS_UPDATE for any listeners. Lookups return null until then.
 */
using System;
using flash.events;
using game.events;
using game.messages.platform;
using game.network;
using PlayScript;
using _root;

namespace game.managers {
/* RxTimedBonusManager.as begin */
public class RxTimedBonusManager : EventDispatcher {
    
    public static RxTimedBonusManager instance { get { return s_instance; } }
    /// <summary>
    /// Created eagerly, so the instance exists before anyone calls AddMessageListeners.
    /// </summary>
    private static RxTimedBonusManager s_instance = new RxTimedBonusManager();

    private Vector<game.messages.platform.RxPlatform_TimedBonusState> m_bonusStates;
    
    public RxTimedBonusManager() {
    }
    
    public virtual void AddMessageListeners() {
        RxTransactionServer.getInstance().AddListener(32887u, new System.Action<RxPlatform_TimedBonusStateMessage>(OnTimedBonusUpdate));
    }
    
    private void OnTimedBonusUpdate(RxPlatform_TimedBonusStateMessage msg) {
        // Replaces the list rather than merging into it.
        m_bonusStates = msg.bonuses;
        if (hasEventListener("BONUS_UPDATE")) {
            dispatchEvent(new RxTimedBonusEvent("BONUS_UPDATE"));
        }
    }

    public virtual RxPlatform_TimedBonusState GetBonusState(string id) {
        // Strips the "timed_bonus_" prefix, so prefixed and bare ids find the same entry.
        id = _root.String.replace(id, "timed_bonus_", string.Empty);

        RxPlatform_TimedBonusState bonus = null;
        if (m_bonusStates == null) {
            return null;
        }
        // Returns the first matching entry, or null if none matches.
        foreach (RxPlatform_TimedBonusState var in m_bonusStates) {
            if (var.id == id) {
                bonus = var;
                break;
            }
        }
        return bonus;
    }
    
    public virtual RxPlatform_TimedBonusState GetBonusStateForRequirement(string req, string param) {
        RxPlatform_TimedBonusState bonus = null;
        if (m_bonusStates == null) {
            return null;
        }
        foreach (RxPlatform_TimedBonusState var in m_bonusStates) {
            // Both the requirement and its parameter must match exactly.
            if (var.requirement == req && var.requirementParam == param) {
                bonus = var;
                break;
            }
        }
        return bonus;
    }

}
/* RxTimedBonusManager.as end */
}
