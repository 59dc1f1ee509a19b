/*
 * Runs a state machine of named states, where each state is one callback invoked with a phase
 * string (enter, update or exit) and a delta time. ChangeState only requests a change, which takes
 * effect inside a later Update. A stack of earlier states supports push and pop navigation, and
 * pop skips disposable states. States live in a dynamic object keyed by name, so adding the same
 * name twice replaces the earlier state.
 */
using engine.core;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using _root;
using System.Runtime.CompilerServices;

namespace game.core
{
    public class RxStateMachine : _root.Object
    {
        // constants

        public const string ENTER = "enter";
        public const string UPDATE = "update";
        public const string EXIT = "exit";

        // dynamic access sites

        private static readonly PSSetIndex s_addStateSite = new PSSetIndex();
        private static readonly PSInvoke s_exitPreviousSite = new PSInvoke(2);
        private static readonly PSInvoke s_enterSite = new PSInvoke(2);
        private static readonly PSInvoke s_updateSite = new PSInvoke(2);
        private static readonly PSInvoke s_exitCurrentSite = new PSInvoke(2);
        private static readonly PSGetIndex s_requestStateSite = new PSGetIndex();
        private static readonly PSGetIndex s_pushStateSite = new PSGetIndex();

        // private vars

        protected RxState m_currentState;
        protected RxState m_requestedState;

        /// <summary>
        /// Every name lookup uses this map, and hasOwnProperty on it decides whether a name is
        /// known.
        /// </summary>
        protected object m_states = _root.Object_fn.Object();
        /// <summary>
        /// The top entry is the state that PopState will request next.
        /// </summary>
        protected Vector<RxState> m_stateStack = new Vector<RxState>();

        private const int STACK_WARN_LIMIT = 32;

        // accessors

        public virtual RxState CurrentState { get { return m_currentState; } }

        // constructor

        public RxStateMachine() : base()
        {
        }

        // public functions

        public virtual void AddState(string name, Delegate func, bool disposable = false)
        {
            s_addStateSite.SetIndexToReference<RxState>(m_states, name, new RxState(name, func, disposable));
        }

        /// <summary>
        /// A pending request is applied first: the current state exits, then the requested state
        /// becomes current, enters and receives its update call. For example, with current A and a
        /// request for B, the order is A exit, B enter, B update.
        /// </summary>
        public virtual RxState Update(double deltaTime)
        {
            if (m_requestedState != null)
            {
                if (m_currentState != null)
                {
                    s_exitPreviousSite.InvokeAction2<string, double>(m_currentState.Func, EXIT, deltaTime);
                }
                m_currentState = m_requestedState;
                m_requestedState = null;
                s_enterSite.InvokeAction2<string, double>(m_currentState.Func, ENTER, deltaTime);
            }

            s_updateSite.InvokeAction2<string, double>(m_currentState.Func, UPDATE, deltaTime);

            // A request made during this frame's enter or update exits the current state at once
            // and leaves it null. The pending request is returned, and the next Update enters it
            // with no second exit call.
            if (m_requestedState != null)
            {
                s_exitCurrentSite.InvokeAction2<string, double>(m_currentState.Func, EXIT, deltaTime);
                m_currentState = null;
            }

            return m_requestedState;
        }

        /// <summary>
        /// Only records a request, and returns whether one was recorded. It returns false for a
        /// null name, an unknown name, or the current state's name. While no state is current, any
        /// known name is accepted. A second call before Update overwrites the first.
        /// </summary>
        public virtual bool ChangeState(string stateName)
        {
            // validate state name
            if (stateName == null)
            {
                RxLog.Error("RxStateMachine: cannot request a null state", null);
                return false;
            }

            // make sure the requested state exists
            if (!Dynamic.hasOwnProperty(m_states, stateName))
            {
                RxLog.Error("RxStateMachine: requested unknown state", _root.Object_fn.Object(new string[] { "state" }, new object[] { stateName }));
                return false;
            }

            // check for redundant state change
            string currentStateName = (m_currentState == null) ? null : m_currentState.Name;
            if (stateName != currentStateName)
            {
                // set state change request indicating what state to change to
                m_requestedState = s_requestStateSite.GetIndexToReference<RxState>(m_states, stateName);
                return true;
            }

            return false;
        }

        public virtual void ClearStateChangeRequest()
        {
            m_requestedState = null;
        }

        /// <summary>
        /// The state being left is pushed, not the requested one, so a later PopState returns to
        /// it. Nothing is pushed if the request fails or no state is current.
        /// </summary>
        public virtual void PushState(string stateName)
        {
            // attempt to change state
            var success = ChangeState(stateName);

            // if successful, the current state will be valid. push it onto the stack so we can return to it
            if (success && m_currentState != null)
            {
                m_stateStack.push(m_currentState);

                if (m_stateStack.length >= STACK_WARN_LIMIT)
                {
                    RxLog.Warning("RxStateMachine: State stack is unusually large", _root.Object_fn.Object(new string[] { "stateName", "stateStack" }, new object[] { stateName, m_stateStack }));
                }
            }
        }

        /// <summary>
        /// Requests newState2 now and queues newState to follow it. For example, with current A,
        /// Push2States("B", "C") requests C and leaves the stack ending A, B. One PopState then
        /// goes to B, and the next goes to A.
        /// </summary>
        public virtual void Push2States(string newState, string newState2)
        {
            // validate state names
            if (newState == null || newState2 == null)
            {
                RxLog.Error("RxStateMachine: cannot request a null state", _root.Object_fn.Object(new string[] { "state1", "state2" }, new object[] { newState, newState2 }));
                return;
            }

            // make sure the requested state exists
            if (!Dynamic.hasOwnProperty(m_states, newState) || !Dynamic.hasOwnProperty(m_states, newState2))
            {
                // Both names are checked before any request is made, so a failure leaves the
                // request and the stack untouched.
                RxLog.Error("RxStateMachine: requested unknown state", _root.Object_fn.Object(new string[] { "state1", "state2" }, new object[] { newState, newState2 }));
                return;
            }

            // attempt to change state
            var success = ChangeState(newState2);

            // if successful, the current state will be valid. push both states onto the stack so we can return to it
            if (success)
            {
                // push current and b-states
                if (m_currentState != null)
                {
                    m_stateStack.push(m_currentState);
                }
                m_stateStack.push(s_pushStateSite.GetIndexToReference<RxState>(m_states, newState));

                if (m_stateStack.length >= STACK_WARN_LIMIT)
                {
                    RxLog.Warning("RxStateMachine: State stack is unusually large", _root.Object_fn.Object(new string[] { "newState", "newState2", "stateStack" }, new object[] { newState, newState2, m_stateStack }));
                }
            }
        }

        /// <summary>
        /// Drops disposable entries until it reaches a non-disposable one or the last entry. For a
        /// stack A, D1, D2 where only the D states are disposable, D2 and D1 are dropped and A is
        /// requested.
        /// </summary>
        public virtual void PopState()
        {
            if (m_stateStack.length == 0)
            {
                RxLog.Error("RxStateMachine: state stack underflow", null);
                return;
            }
            var topState = m_stateStack.pop();

            // pull states off the stack till we hit a viable one
            while (m_stateStack.length > 0 && topState.IsDisposable())
            {
                topState = m_stateStack.pop();
            }

            // check whether we accidentally popped a bad state - we could still have an empty stack
            if (topState.IsDisposable())
            {
                // Reached only when every popped entry was disposable. The bottom entry is still
                // requested below.
                RxLog.Error("RxStateMachine: popped state is disposable", _root.Object_fn.Object(new string[] { "state" }, new object[] { topState.Name }));
            }
            
            // The state is requested, not entered, so it takes effect on the next Update. The
            // request is ignored if that state is already current.
            ChangeState(topState.Name);
        }

        /// <summary>
        /// Returns to the bottom of the stack and discards everything above it. With an empty
        /// stack, nothing is requested.
        /// </summary>
        public virtual void PopAllStates()
        {
            if (m_stateStack.length > 0)
            {
                RxState state = m_stateStack[0];
                m_stateStack.length = 0; // constant time operation to reset the stack
                ChangeState(state.Name);
            }
        }
    }
}
