/*
 * Tracks Game Center sign-in of the local player on iOS and tells waiting code when the outcome is
 * known. If GameKit is supported, the constructor asks GameKitBinding to authenticate the player.
 * The two resulting events set m_availability to 3 (authenticated) or 2 (not authenticated) and
 * fire m_signal. When GameKit is unsupported, or the binding throws a ReferenceError, the signal
 * fires at once and availability keeps its current value. OnReady callbacks wait on the signal,
 * and GetPlayerId returns an id only after the authenticated event.
 */
using System;
using PlayScript;
using flash.events;
using ANE;
using Event = flash.events.Event;
using ErrorEvent = flash.events.ErrorEvent;

namespace engine.ios
{
    public class RxGameKit_iOS : RxGameKit
    {
        /// <summary>
        /// 0 until checked, 1 while authentication is pending, 2 when it failed, and 3 once the
        /// player is authenticated.
        /// </summary>
        private int m_availability;
        private engine.core.RxSignal m_signal = new engine.core.RxSignal();
        
        public RxGameKit_iOS() {
            try {
                // A ReferenceError from the binding still fires the signal, so OnReady callers are
                // not left waiting.
                _Initialize();
            }
            catch (_root.ReferenceError) {
                m_signal.Signal();
            }
        }
		
		public override int GetAvailability()
        {
            return m_availability;
        }
        
		public override string GetPlayerId()
        {
            if (m_availability == 3) {
                return GameKitBinding.instance.localPlayer.playerID;
            }
            else {
                return null;
            }
        }
		
		public override void OnReady(Delegate callback)
        {
            m_signal.OnReady(callback);
        }
        
        private void OnPlayerAuth(Event e)
        {
            LocalPlayer lp = GameKitBinding.instance.localPlayer;
            // The friend count is logged as 0 when the friends list is null.
            engine.core.RxLog.Info("RxGameCenter: local player authenticated", _root.Object_fn.Object(new string[] { "alias", "displayName", "playerID", "underage", "friendCount" }, new object[] { lp.@alias, lp.displayName, lp.playerID, lp.underage ? "yes" : "no", (lp.friends == null ? (object)0 : (object)lp.friends.length) }));
            m_availability = 3;
            m_signal.Signal();
            
            // Adds the player's alias and display name to the Loggly log context, so later log
            // entries carry them.
            engine.network.RxLoggly.AddContext("gk_alias", lp.@alias);
            engine.network.RxLoggly.AddContext("gk_display_name", lp.displayName);
        }

        private void OnPlayerNoAuth(ErrorEvent e)
        {
            engine.core.RxLog.Info("RxGameCenter: local player not authenticated: " + e.text, null);
            m_availability = 2;
            m_signal.Signal();
        }
		
		private void _Initialize()
        {
            if (GameKitBinding.isSupported) {
                m_availability = 1;
                GameKitBinding.instance.addEventListener(GameKitBinding.LOCAL_PLAYER_AUTHENTICATED_EVENT, new Action<Event>(OnPlayerAuth), false, 0, false);
                GameKitBinding.instance.addEventListener(GameKitBinding.LOCAL_PLAYER_NOT_AUTHENTICATED_EVENT, new Action<ErrorEvent>(OnPlayerNoAuth), false, 0, false);
                GameKitBinding.instance.authenticateLocalPlayer();
            }
            else {
                m_signal.Signal();
            }
        }
	}
}
