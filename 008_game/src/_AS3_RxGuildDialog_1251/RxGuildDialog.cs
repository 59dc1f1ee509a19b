/*
 * Groups 3D UI elements into named guild dialog states so that only the current state's elements
 * are shown. GuildDialogStateMachine3D keeps the states in a dictionary keyed by name. AddState
 * builds a GuildDialogState3D and exits it at once, so every state starts hidden. TransitionTo
 * exits the current state and enters the chosen one, which runs its select delegate and then shows
 * its elements; Update calls and edit errors go only to the current state. GuildErrorDialog3D is a
 * dialog loaded from the "guildpanel" / "error_dialog" skin with mouse input turned off on the
 * dialog itself.
 */
using System;
using Array = _root.Array;
using Object = _root.Object;

using engine.core;
using engine.social;
using flash.utils;
using game.localization;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.guilds;

namespace _AS3_RxGuildDialog_1251
{
    public class GuildErrorDialog3D : RxDialog
    {
        public GuildErrorDialog3D() : base("guildpanel", "error_dialog")
        {
            this.mouseEnabled = false;
        }
    }

    public class GuildDialogStateMachine3D : Object
    {
        private GuildDialogState3D m_state = null;
        /// <summary>
        /// Maps state names to states; adding a name that is already present replaces the earlier
        /// state.
        /// </summary>
        private Dictionary m_dict = new Dictionary(false);

        public GuildDialogStateMachine3D()
        {
        }

        public virtual void AddState(bool isGuildExists, String name, Delegate onSelect, Delegate onUnselect, params object[] elems)
        {
            // Any element that is not an RxUI3DElement makes the state constructor throw, so no
            // state is registered.
            Array elemArray = PlayScript.Support.CreateVariadicArray(elems);
            GuildDialogState3D state = new GuildDialogState3D(name, isGuildExists, onSelect, onUnselect, elemArray);
            // Exiting here hides the elements and also runs onUnselect, so that delegate fires
            // once at registration time.
            state.Exit();
            m_dict[name] = state;
        }

        public virtual void Clear()
        {
            // The current state is dropped without Exit, so its elements keep whatever visibility
            // they had.
            m_dict = new Dictionary(false);
            m_state = null;
        }

        public virtual string GetState()
        {
            if (m_state != null)
            {
                return m_state.GetId();
            }

            return null;
        }

        public virtual bool IsGuildExists()
        {
            // Reports false when no state has been entered yet.
            return m_state != null && m_state.IsGuildExists();
        }

        public virtual void OnEditError(RxGuildErrorEvent e)
        {
            if (m_state != null)
            {
                m_state.OnEditError(e);
            }
        }

        public virtual void Update(double deltaTime)
        {
            if (m_state != null)
            {
                m_state.Update(deltaTime);
            }
        }

        /// <summary>
        /// Returns false and keeps the current state for a null name, an unknown name or a
        /// non-state value. Naming the current state exits it and then enters it again.
        /// </summary>
        public virtual bool TransitionTo(String name)
        {
            if (name != null && m_dict.hasOwnProperty(name))
            {
                GuildDialogState3D nextState = m_dict[name] as GuildDialogState3D;

                if (nextState != null)
                {
                    // Previous state exit
                    if (m_state != null)
                    {
                        // Exit runs before Enter, so an element shared by both states ends up
                        // visible.
                        m_state.Exit();
                    }

                    m_state = nextState;
                    m_state.Enter();

                    return true;
                }
            }

            return false;
        }
    }

    public class GuildDialogState3D : Object
    {
        private String m_id;
        private bool m_isGuildExists;
        private _root.Vector<RxUI3DElement> m_elements = new _root.Vector<RxUI3DElement>(0u, false);
        private Delegate m_onSelect;
        private Delegate m_onUnselect;

        public GuildDialogState3D(String id, bool isGuildExists, Delegate onSelect, Delegate onUnselect, Array elems)
        {
            m_id = id;
            m_isGuildExists = isGuildExists;
            m_onSelect = onSelect;
            m_onUnselect = onUnselect;

            // Each element is checked, and the error names the offending type.
            foreach (object elemObj in elems)
            {
                RxUI3DElement elem = elemObj as RxUI3DElement;

                if (elem == null)
                {
                    throw (new flash.errors.IllegalOperationError(id + " non-RxUI3DElement passed to GuildDialogState3D: " + flash.utils.getQualifiedClassName_fn.getQualifiedClassName(elemObj)));
                }

                m_elements.push(elem);
            }
        }

        /// <summary>
        /// Only elements that are RxGuildBaseEditPanel receive the error; all other elements ignore
        /// it.
        /// </summary>
        public virtual void OnEditError(RxGuildErrorEvent @event)
        {
            foreach (RxUI3DElement elem in m_elements)
            {
                RxGuildBaseEditPanel baseEdit = elem as RxGuildBaseEditPanel;

                if (baseEdit != null)
                    baseEdit.OnError(@event);
            }
        }

        public virtual void Update(double deltaTime)
        {
            foreach (RxUI3DElement elem in m_elements)
            {
                elem.Update(deltaTime);
            }
        }

        public virtual String GetId()
        {
            return m_id;
        }

        public virtual bool IsGuildExists()
        {
            return m_isGuildExists;
        }

        public virtual void Enter()
        {
            // The select delegate runs before the elements become visible.
            if (m_onSelect != null)
            {
                m_onSelect.DynamicInvoke();
            }

            Transition(true);
        }

        public virtual void Exit()
        {
            if (m_onUnselect != null)
            {
                m_onUnselect.DynamicInvoke();
            }

            Transition(false);
        }

        private void Transition(bool isEnter)
        {
            foreach (RxUI3DElement elem in m_elements)
            {
                elem.visible = isEnter;
            }
        }
    }
}
