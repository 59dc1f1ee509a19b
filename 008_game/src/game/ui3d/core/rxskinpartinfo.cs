/*
 * Holds one skin part's settings: whether it is required, an optional init callback and an
 * auto-registered flag, plus the element later assigned through the element property.
 */
using System;
using System.Runtime.CompilerServices;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using engine.core;
using engine.math;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.core {	
	public class RxSkinPartInfo : _root.Object {
		
		protected bool m_required = true;
		
		protected Delegate m_initFunc;
		
		protected RxUI3DElement m_element = null;
		
		protected bool m_autoRegistered = true;
		
		public RxSkinPartInfo(bool required = true, Delegate initFunc = null, bool autoRegistered = false) : base() {
			
			m_required = required;
			
			m_initFunc = initFunc;
			
			m_autoRegistered = autoRegistered;
			
			m_element = null;
			
		}
		
		public virtual RxUI3DElement element {
			get { return m_element; }
			set { m_element = value; }
		}
		
		
		public virtual bool required {
			get { return m_required; }
		}
		
		/// <summary>
		/// Passes the assigned element as the callback's only argument, and only when both are set;
		/// returns false otherwise.
		/// </summary>
		public virtual bool ExecuteCallback() {
			if (m_initFunc != null && m_element != null) {
				m_initFunc.DynamicInvoke(m_element);
				return true;
			}
			return false;
		}
		
		
	}
}
