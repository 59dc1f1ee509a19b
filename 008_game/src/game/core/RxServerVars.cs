/*
 * Keeps the latest server tuning-variables message for the whole process. Initialize subscribes
 * the singleton to a transaction server, and each incoming message replaces the stored one.
 * UPDATE_EVENT listeners are then notified so they can re-read the values through GetServerVars.
 * Until the first message arrives, GetServerVars returns an empty default-constructed message.
 */
using engine.core;
using PlayScript;
using System;
using _root;
using System.Runtime.CompilerServices;
using game.network;
using game.inventory;
using flash.events;
using game.messages.gamedata;
using game.actor;
using game.graphics.vfx;

namespace game.core
{
    public class RxServerVars : flash.events.EventDispatcher
    {
        // constants

        public const string UPDATE_EVENT = "UPDATE";

        // singleton

        private static RxServerVars s_instance = new RxServerVars();
        public static RxServerVars instance { get { return s_instance; } }

        // private members

        private RxGameData_ServerTuningVariables m_serverVarsMessage = new RxGameData_ServerTuningVariables();

        // constructor

        public RxServerVars() : base()
        {
        }

        // public functions

        public virtual void Initialize(RxTransactionServer server)
        {
            // Nothing is received until this subscription is made.
            server.AddListener(RxGameData_ServerTuningVariables.messageId, new System.Action<RxGameData_ServerTuningVariables>(ReceivedServerVars));
        }

        // private functions

        private void ReceivedServerVars(RxGameData_ServerTuningVariables msg)
        {
            m_serverVarsMessage = msg;
            RxLog.Info("Received RxServerVars update", null);
            // The event is only built and dispatched when something listens. It neither bubbles
            // nor can be cancelled.
            if(hasEventListener(UPDATE_EVENT))
            {
                dispatchEvent(new Event(UPDATE_EVENT, false, false));
            }
        }

        public virtual RxGameData_ServerTuningVariables GetServerVars()
        {
            return m_serverVarsMessage;
        }
    }
}
