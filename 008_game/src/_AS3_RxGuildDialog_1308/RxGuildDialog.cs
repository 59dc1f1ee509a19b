/*
 * Runs the guild dialog screens as named states. Each state shows its UI elements on enter and
 * hides them on exit, and it can run optional select and unselect delegates. The state machine
 * stores states by name, passes update and edit-error calls only to the current state, and
 * switches states by calling Exit and then Enter. GuildErrorDialog3D is a separate dialog built
 * from the guildpanel error_dialog symbol.
 */
using System;
using PlayScript;
using flash.errors;
using flash.utils;
using game.ui3d.controls;
using game.ui3d.core;
using engine.social;
using game.ui3d.guilds;
using PlayScript.DynamicRuntime;

namespace _AS3_RxGuildDialog_1308
{
	public class GuildErrorDialog3D : RxDialog
	{
		public GuildErrorDialog3D() : base("guildpanel", "error_dialog", false, (uint)0)
		{
			mouseEnabled = false;
		}
	}

	public class GuildDialogStateMachine3D : _root.Object
	{
		private GuildDialogState3D m_state;

		private flash.utils.Dictionary m_dict = new flash.utils.Dictionary(false);

		public GuildDialogStateMachine3D() : base()
		{
		}

		/// <summary>
		/// A state must be added before TransitionTo can reach it. AddState calls Exit at once, so
		/// the new state's elements start hidden and its onUnselect delegate runs. Adding an
		/// existing name replaces the stored state without exiting the old one.
		/// </summary>
		public virtual void AddState(bool isGuildExists, string name, Delegate onSelect, Delegate onUnselect, params object[] elems)
		{
			_root.Array args = PlayScript.Support.CreateVariadicArray(elems);
			GuildDialogState3D state = new GuildDialogState3D(name, isGuildExists, onSelect, onUnselect, args);
			state.Exit();
			m_dict[name] = state;
		}

		/// <summary>
		/// Drops all states without calling Exit on the current one, so its elements keep their
		/// visibility.
		/// </summary>
		public virtual void Clear()
		{
			m_dict = new flash.utils.Dictionary(false);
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

		/// <summary>
		/// Returns false when no state is active.
		/// </summary>
		public virtual bool IsGuildExists()
		{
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
				m_state.Update((double)deltaTime);
			}
		}

		/// <summary>
		/// A null or unknown name returns false and leaves the current state as it is. Moving to
		/// the current state runs its Exit and then its Enter again.
		/// </summary>
		public virtual bool TransitionTo(string name)
		{
			if (name != null && m_dict.hasOwnProperty(name))
			{
				GuildDialogState3D state = m_dict[name] as GuildDialogState3D;
				if (state != null)
				{
					if (m_state != null)
					{
						m_state.Exit();
					}
					m_state = state;
					m_state.Enter();
					return true;
				}
			}
			return false;
		}
	}

	public class GuildDialogState3D : _root.Object
	{
		private string m_id;

		private bool m_isGuildExists;

		private Delegate m_onSelect;

		private Delegate m_onUnselect;

		private _root.Vector<RxUI3DElement> m_elements = new _root.Vector<RxUI3DElement>(0u, false);

		/// <summary>
		/// Every element must be an RxUI3DElement. The first one that is not throws
		/// IllegalOperationError, naming the state and the element's class.
		/// </summary>
		public GuildDialogState3D(string id, bool isGuildExists, Delegate onSelect, Delegate onUnselect, _root.Array elems) : base()
		{
			m_id = id;
			m_isGuildExists = isGuildExists;
			m_onSelect = onSelect;
			m_onUnselect = onUnselect;
			object elem;
			RxUI3DElement e;
			_root.Array.ArrayEnumeratorStruct enumerator = _root.Array.GetValueEnumerator(elems);
			while (enumerator.MoveNext())
			{
				elem = (object)enumerator.Current;
				e = elem as RxUI3DElement;
				if (e == null)
				{
					throw new IllegalOperationError(id + " non-RxUI3DElement passed to GuildDialogState3D: " + getQualifiedClassName_fn.getQualifiedClassName(elem));
				}
				m_elements.push(e);
			}
		}

		/// <summary>
		/// Only elements that are RxGuildBaseEditPanel receive the error; all other elements are
		/// skipped.
		/// </summary>
		public virtual void OnEditError(RxGuildErrorEvent @event)
		{
			RxUI3DElement e;
			RxGuildBaseEditPanel panel;
			_root.Vector<RxUI3DElement>.VectorEnumeratorStruct enumerator = _root.Vector<RxUI3DElement>.GetValueEnumerator(m_elements);
			while (enumerator.MoveNext())
			{
				e = enumerator.Current;
				panel = e as RxGuildBaseEditPanel;
				if (panel != null)
				{
					panel.OnError(@event);
				}
			}
		}

		public virtual void Update(double deltaTime)
		{
			RxUI3DElement e;
			_root.Vector<RxUI3DElement>.VectorEnumeratorStruct enumerator = _root.Vector<RxUI3DElement>.GetValueEnumerator(m_elements);
			while (enumerator.MoveNext())
			{
				e = enumerator.Current;
				e.Update(deltaTime);
			}
		}

		public virtual string GetId()
		{
			return m_id;
		}

		public virtual bool IsGuildExists()
		{
			return m_isGuildExists;
		}

		/// <summary>
		/// The delegate is invoked with no arguments and runs before visibility changes.
		/// </summary>
		public virtual void Enter()
		{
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
			RxUI3DElement e;
			_root.Vector<RxUI3DElement>.VectorEnumeratorStruct enumerator = _root.Vector<RxUI3DElement>.GetValueEnumerator(m_elements);
			while (enumerator.MoveNext())
			{
				e = enumerator.Current;
				e.visible = isEnter;
			}
		}
	}
}
