/*
 * An unchanging record of one state-machine state. It holds the state's name, the callback invoked
 * for each phase, and a flag telling PopState to skip the state.
 */
using PlayScript;
using System;
using _root;
using System.Runtime.CompilerServices;

namespace game.core
{
    public class RxState : _root.Object
    {
        // private vars

        private string m_name;
        private Delegate m_function;
        private bool m_disposable;

        // constructors

        public RxState(string name, Delegate func, bool disposable) : base()
        {
            m_name = name;
            m_function = func;
            m_disposable = disposable;
        }

        // accessors

        public virtual string Name { get { return m_name; } }
        /// <summary>
        /// RxStateMachine invokes this with a phase string and a delta time.
        /// </summary>
        public virtual Delegate Func { get { return m_function; } }

        // public and internal functions

        public virtual bool IsDisposable()
        {
            return m_disposable;
        }
    }
}
