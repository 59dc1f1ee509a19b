using System;
using System.Collections.Generic;
using PlayScript.DynamicRuntime;
using flash.utils;
using flash.errors;
using PlayScript;
using _root;

#if !UNIFIED
	using game.ui3d.guilds;
	using engine.social;
	using game.ui3d.graphics.utils;
	using game.ui3d.controls;
	using game.ui.events;
	using game.ui3d.core;
#endif

namespace _AS3_RxGuildDialog_1074
{
	/** @private **/
	public class GuildErrorDialog3D : RxDialog
	{
		public GuildErrorDialog3D():base("guildpanel", "error_dialog")
		{
			mouseEnabled = false;
		}
	}

	/** @private **/
	public class GuildDialogStateMachine3D : _root.Object
	{
		private GuildDialogState3D m_state;
		private Dictionary m_dict = new Dictionary();
		
		public GuildDialogStateMachine3D () {}
		
		public virtual void AddState(bool isGuildExists, string name, Delegate onSelect, Delegate onUnselect, params object[] elems )
		{
			var array = Support.CreateVariadicArray(elems);
			GuildDialogState3D state = new GuildDialogState3D(name, isGuildExists, onSelect, onUnselect, array);
			state.Exit();
			m_dict[name] = state;
		}
		
		public virtual void Clear()
		{
			m_dict = new Dictionary();
			m_state = null;
		}
		
		public virtual string GetState()
		{
			return m_state != null ? m_state.GetId() : null;
		}
		
		public virtual bool IsGuildExists()
		{
			return m_state != null && m_state.IsGuildExists();
		}
		
		public virtual void OnEditError(RxGuildErrorEvent e)
		{
			if (m_state != null) m_state.OnEditError(e);
		}
		
		public virtual void Update(double deltaTime)
		{
			if (m_state != null) m_state.Update(deltaTime);
		}
		
		public virtual bool TransitionTo(string name)
		{
			if (name != null && m_dict.hasOwnProperty(name))
			{
				GuildDialogState3D state = m_dict[name] as GuildDialogState3D;
				if (state != null)
				{
					if (m_state != null) m_state.Exit();
					m_state = state;
					m_state.Enter();
					return true;
				}
			}
			return false;
		}
	
	}
	
	/** @private **/
	public class GuildDialogState3D : _root.Object
	{
		private string m_id;
		private bool m_isGuildExists = false;
		private Delegate m_onSelect;
		private Delegate m_onUnselect;
		private Vector<RxUI3DElement> m_elements = new Vector<RxUI3DElement>();
	
		public GuildDialogState3D(string id, bool isGuildExists, Delegate onSelect, Delegate onUnselect, _root.Array elems)
		{
			m_id = id;
			m_isGuildExists = isGuildExists;
			m_onSelect = onSelect;
			m_onUnselect = onUnselect;
			foreach (object elem in elems)
			{
				var e = elem as RxUI3DElement;
				if (e == null) throw new IllegalOperationError(id + " non-RxUI3DElement passed to GuildDialogState3D: " + getQualifiedClassName_fn.getQualifiedClassName(elem));
				m_elements.push( e );
			}
		}
		
		public virtual void OnEditError(RxGuildErrorEvent @event)
		{
			foreach(var e in m_elements)
			{
				var edit_element = e as RxGuildBaseEditPanel;
				if (edit_element != null) edit_element.OnError(@event);
			}
		}
		
		public virtual void Update(double deltaTime)
		{
			foreach(var e in m_elements)
			{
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
		
		public virtual void Enter()
		{
			if (m_onSelect != null) new PSInvoke(0).InvokeAction0(m_onSelect);
			Transition(true);
		}
		
		public virtual void Exit()
		{
			if (m_onUnselect != null) new PSInvoke(0).InvokeAction0(m_onUnselect);
			Transition(false);
		}
		
		private void Transition(bool isEnter)
		{
			foreach(var e in m_elements)
			{
				e.visible = isEnter;
			}
		}
		
	}
}
