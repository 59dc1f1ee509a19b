/*
 * A single shared hub that turns game state changes into named events. Callers invoke the On... or
 * ServerMessage... methods, and each one dispatches an RxGameEvent of a matching type string to
 * its listeners. Map changes and load completion also toggle a loading flag, and JavaScript frame
 * opens and closes adjust a counter. CanEnterFullScreen reads both of these values.
 */
using System;
using PlayScript;

namespace game.core
{
    
    public class RxGameEventDispatcher : flash.events.EventDispatcher
    {
        /// <summary>
        /// Created when the class initialises, and returned by the instance property, though the
        /// public constructor still allows other instances.
        /// </summary>
        private static RxGameEventDispatcher s_instance = new RxGameEventDispatcher();

        public const string CHANGING_MAP = "changingMap";
        
        /// <summary>
        /// Set by OnChangingMap and cleared by OnGameLoadComplete; it starts false, so before any
        /// map change the game counts as not loading.
        /// </summary>
        private bool m_loading;
        
        /// <summary>
        /// Net count of opened minus closed JavaScript frames, with no lower bound.
        /// </summary>
        private int m_jsFramesOpen;

        public RxGameEventDispatcher()
        {
        }

        public static RxGameEventDispatcher instance
        {
            get
            {
                return s_instance;
            }
        }

        public virtual bool IsGameLoading()
        {
            return m_loading;
        }

        public virtual void OnChangingMap()
        {
            m_loading = true;
            // Checking for listeners first skips building an event when nobody subscribes; the
            // loading flag above is set either way.
            if (base.hasEventListener("changingMap"))
            {
                dispatchEvent(new game.events.RxGameEvent("changingMap", false, false));
            }
        }

        public virtual void OnGameLoadComplete()
        {
            m_loading = false;
            if (base.hasEventListener("gameLoadComplete"))
            {
                dispatchEvent(new game.events.RxGameEvent("gameLoadComplete", false, false));
            }
        }

        public virtual void OnJavaScriptFrameOpened()
        {
            m_jsFramesOpen++;
            if (base.hasEventListener("jsFrameOpened"))
            {
                dispatchEvent(new game.events.RxGameEvent("jsFrameOpened", false, false));
            }
        }

        public virtual void OnJavaScriptFrameClosed()
        {
            // A close without a matching open leaves the count negative, and CanEnterFullScreen
            // then stays false until enough opens bring it back to zero.
            m_jsFramesOpen--;
            if (base.hasEventListener("jsFrameClosed"))
            {
                dispatchEvent(new game.events.RxGameEvent("jsFrameClosed", false, false));
            }
        }

        public virtual void OnLocalHeroAbilitiesUpdated()
        {
            if (base.hasEventListener("localHeroAbilitiesUpdated"))
            {
                dispatchEvent(new game.events.RxGameEvent("localHeroAbilitiesUpdated", false, false));
            }
        }

        public virtual void OnLocalHeroInventoryUpdated()
        {
            if (base.hasEventListener("localHeroInventoryUpdated"))
            {
                dispatchEvent(new game.events.RxGameEvent("localHeroInventoryUpdated", false, false));
            }
        }

        public virtual void OnWillEnterPetHub()
        {
            if (base.hasEventListener("willEnterPetHub"))
            {
                dispatchEvent(new game.events.RxGameEvent("willEnterPetHub", false, false));
            }
        }

        public virtual void OnEnterPetHub()
        {
            if (base.hasEventListener("enterPetHub"))
            {
                dispatchEvent(new game.events.RxGameEvent("enterPetHub", false, false));
            }
        }

        public virtual void OnExitPetHub()
        {
            if (base.hasEventListener("exitPetHub"))
            {
                dispatchEvent(new game.events.RxGameEvent("exitPetHub", false, false));
            }
        }

        public virtual void OnEnterPetRaid()
        {
            if (base.hasEventListener("enterPetRaid"))
            {
                dispatchEvent(new game.events.RxGameEvent("enterPetRaid", false, false));
            }
        }

        public virtual void OnExitPetRaid()
        {
            if (base.hasEventListener("exitPetRaid"))
            {
                dispatchEvent(new game.events.RxGameEvent("exitPetRaid", false, false));
            }
        }

        public virtual void OnToggleWayfindingArrow()
        {
            if (base.hasEventListener("toggleWayfindingArrow"))
            {
                dispatchEvent(new game.events.RxGameEvent("toggleWayfindingArrow", false, false));
            }
        }

        public virtual void OnAutoplayChange()
        {
            if (base.hasEventListener("autoplayChange"))
            {
                dispatchEvent(new game.events.RxGameEvent("autoplayChange", false, false));
            }
        }

        public virtual bool CanEnterFullScreen()
        {
            // Example: after OnChangingMap, OnGameLoadComplete, and one frame opened then closed,
            // the flag is false and the count is 0, so this returns true.
            return (!m_loading && m_jsFramesOpen == 0);
        }

        public virtual void ServerMessageShown()
        {
            if (base.hasEventListener("serverStatusMessageShown"))
            {
                dispatchEvent(new game.events.RxGameEvent("serverStatusMessageShown", false, false));
            }
        }

        public virtual void ServerMessageHidden()
        {
            if (base.hasEventListener("serverStatusMessageHidden"))
            {
                dispatchEvent(new game.events.RxGameEvent("serverStatusMessageHidden", false, false));
            }
        }

        /// <summary>
        /// Only forwards to the base class, but makes useWeakReference default to true, so
        /// listeners added without that argument are held weakly and can be garbage-collected if
        /// nothing else references them.
        /// </summary>
        public override void addEventListener(string type, Delegate listener, bool useCapture = false, int priority = 0, bool useWeakReference = true)
        {
            base.addEventListener(type, listener, useCapture, priority, useWeakReference);
        }
    }
}
