/*
 * A shared instance links on-screen RxTextInput controls to one native text input proxy.
 * SetTextInput makes a control current, copies its bounds and text settings to the proxy and
 * focuses it. The proxy's callbacks then copy text back into the control, until OnFocusOut hides
 * the proxy and clears the current control. A separate list of registered inputs drives next and
 * previous focus cycling with wraparound. Keyboard notifications move the current input's parent
 * dialog so the input stays above the keyboard.
 */
using System;
using System.Runtime.CompilerServices;
using PlayScript;
using _root;
using PlayScript.DynamicRuntime;


using engine.core;
using engine.math;
using flash.geom;
using flash.events;
using game.ui3d.controls;
using game.ui.core;

namespace game.ui3d.core
{
	public class RxTextInputManager : _root.Object
	{
		private static RxTextInputManager s_instance = new RxTextInputManager();
		public static RxTextInputManager instance
		{
			get
			{
				return s_instance;
			}
		}
		
		private RxTextInput m_textInput;
		
		private RxTextInputProxy m_nativeTextInput;
		
		private Delegate m_focusOutCallback;
		private Delegate m_enterCallback;
		private Delegate m_textChangedCallback;
		
		/// <summary>
		/// If the proxy cannot be created, only an error is logged, and m_nativeTextInput stays
		/// null.
		/// </summary>
		public RxTextInputManager() {
			m_nativeTextInput = RxTextInputProxy.NewInstance();
			
			if (m_nativeTextInput == null)
			{
				RxLog.Error("RxTextInputProxy not created", null);
			}
		}		

		
		/// <summary>
		/// The order of registration sets the cycling order for FocusNextField and
		/// FocusPreviousField; null and duplicates are not added.
		/// </summary>
		private Vector<RxTextInput> m_textInputsOnStage = new Vector<RxTextInput> ();
		public virtual void RegisterTextInput(RxTextInput textInput)
		{
			if (textInput != null && m_textInputsOnStage.indexOf(textInput) == -1)
			{
				m_textInputsOnStage.push(textInput);
			}
		}
		
		public virtual void UnregisterTextInput(RxTextInput textInput)
		{
			int index = m_textInputsOnStage.indexOf(textInput);
			
			if (index != -1) 
			{
				m_textInputsOnStage.splice(index, 1);
			}		
		}
		
		public virtual void FocusNextField()
		{
			if (m_textInputsOnStage.length < 2)
			{
				return;
			}
			
			// With no current input the search starts at 0, so the next field is index 1. A
			// current input that is not registered gives -1, and nothing is focused. Example: with
			// 3 inputs and the current one at 2, (2 + 1) % 3 = 0 wraps to the first.
			int index = m_textInput != null ? m_textInputsOnStage.indexOf(m_textInput) : 0;
			if (index != -1)
			{
				index = (int)((index + 1) % m_textInputsOnStage.length);
				
				RxTextInput input = m_textInputsOnStage[index];
				
				input.Focus();
			}
		}
		
		public virtual void FocusPreviousField()
		{
			if (m_textInputsOnStage.length < 2)
			{
				return;
			}
			
			int index = m_textInput != null ? m_textInputsOnStage.indexOf(m_textInput) : 0;
			if (index != -1)
			{
				// Example: the current input at 0 becomes -1, which wraps to length - 1, the last
				// input; with no current input the last one is also chosen.
				index--;
				
				if (index < 0)
				{
					index = (int)(m_textInputsOnStage.length - 1);
				}

				RxTextInput input = m_textInputsOnStage[index];
				
				input.Focus();
			}
		}
		
		public virtual void SetTextInput(RxTextInput textInput, Delegate focusOutCallback = null, Delegate enterCallback = null, Delegate changeCallback = null)
		{
			// Passing the control that is already current does nothing; this includes null when no
			// control is current.
			if (m_textInput == textInput) return;
			
			if (m_textInput != null)
			{
				// The keyboard is closed only when focus leaves all inputs; switching between two
				// inputs keeps it open and only ends the proxy's focus.
				if (textInput == null)
				{
					m_nativeTextInput.CloseKeyboard();
				}
				
				m_nativeTextInput.EndFocus();
			}
			
			if (textInput == null)
			{
				m_nativeTextInput.visible = false;
				return;
			}
			
			m_textInput = textInput;
			// This weak listener makes the proxy follow the control's position each time the
			// control's bounds update.
			m_textInput.addEventListener("RxBoundsUpdate", new Action<Event>(OnTextInputBoundsUpdated), false, 0, true);
			
			// This must come after m_textInput is set, because CopyTextProperties reads the text
			// and bounds from m_textInput.
			CopyTextProperties(textInput);
			
			m_focusOutCallback = focusOutCallback;
			m_enterCallback = enterCallback;
			m_textChangedCallback = changeCallback;
			
			m_nativeTextInput.visible = true;
			
			// The proxy always calls the manager's own handlers. These update the control before
			// invoking the stored delegates.
			m_nativeTextInput.SetFocusOutCallback(OnFocusOut);
			m_nativeTextInput.SetEnterCallback(OnEnter);
			m_nativeTextInput.SetTextChangedCallback(OnTextChanged);
			
			m_nativeTextInput.clearOnEnter = m_textInput.clearOnEnter;
			m_nativeTextInput.selectOnFocus = m_textInput.selectOnFocus;
			
			m_nativeTextInput.Focus();
		}
		
		protected virtual void OnTextInputBoundsUpdated(Event @event)
		{
			UpdateNativeTextInputBounds();
		}
		
		/// <summary>
		/// Takes the same path as a native focus out, including the focus-out delegate; nothing
		/// happens when no control is current.
		/// </summary>
		public virtual void HideTextInput()
		{
			if (m_textInput != null)
			{
				OnFocusOut();
			}
		}
		
		public virtual bool IsFocused(RxTextInput textInput)
		{
			return m_textInput == textInput;
		}

		public virtual string GetCurrentText()
		{
			if (m_nativeTextInput != null)
			{
				return m_nativeTextInput.text;
			}
			
			return null;
		}
		
		public virtual RxTextInput GetCurrentTextInput()
		{
			return m_textInput;
		}
		
		private void CopyTextProperties(RxTextInput textInput)
		{
			UpdateNativeTextInputBounds();
			
			string text = m_textInput.text;
			
			m_nativeTextInput.SetTextFormat(textInput.pointSize, textInput.GetFont().face, textInput.GetFont().bold);	
			
			// Only the x, y and z colour components are copied, and alpha is fixed at 1.
			m_nativeTextInput.SetTextColor(textInput.color.x, textInput.color.y, textInput.color.z, 1);
			
			m_nativeTextInput.SetMultiline(textInput.multiline);
			
			m_nativeTextInput.maxChars = m_textInput.maxChars;
			m_nativeTextInput.restrict = m_textInput.restrict;
			m_nativeTextInput.alignment = m_textInput.alignment;
			
			m_nativeTextInput.text = text;
		}
		
		public virtual void UpdateNativeTextInputBounds()
		{
			if (m_textInput != null && m_nativeTextInput != null)
			{
				flash.geom.Rectangle rect = m_textInput.GetBounds();
				m_nativeTextInput.x = (float)rect.x;
				m_nativeTextInput.y = (float)rect.y;
				m_nativeTextInput.width = (float)rect.width;
				m_nativeTextInput.height = (float)rect.height;
			}
		}
		
		private void OnTextChanged(string newText)
		{
			if (m_textInput != null)
			{
				// Each text change is written into the control, and the control's change event
				// fires before the optional callback runs with no arguments.
				m_textInput.text = newText;
				m_textInput.DispatchChangeEvent();
			}
			
			if (m_textChangedCallback != null)
			{
				m_textChangedCallback.DynamicInvoke();
			}
		}

		private void OnEnter() {
			if (m_textInput != null) {
				// Enter copies the proxy's text into the control but dispatches no change event.
				m_textInput.text = m_nativeTextInput.text;
			}
			if (m_enterCallback != null) {
				m_enterCallback.DynamicInvoke();
			}
		}
		
		private void OnFocusOut()
		{
			// Clearing m_textInput stops a later SetTextInput with the same control from being
			// skipped. The focus-out delegate is dropped after one call, while the enter and
			// change delegates stay until SetTextInput replaces them.
			m_nativeTextInput.visible = false;
			if (m_textInput != null) {
				m_textInput.removeEventListener("RxBoundsUpdate", new Action<Event>(OnTextInputBoundsUpdated), false);
				m_textInput = null;
			}
			if (m_focusOutCallback != null) 
			{
				m_focusOutCallback.DynamicInvoke();
				m_focusOutCallback = null;
			}
		}

		private double m_keyboardOffsetY;
		public virtual void KeyboardWillChange(double animDuration, double keyboardHeight) {

			double keyboardHeightInUnits = keyboardHeight;

			RxDialog dlg = m_textInput == null ? null : m_textInput.GetParentDialog();
			if (dlg != null) {
				// Example: a stage height of 800 and a keyboard of 300 put the keyboard's top edge
				// at 500. An input at global y 450 with height 40, plus the 20 spacer, reaches
				// 510, so the dialog moves by 10. At or above the edge the offset is 0 and the
				// dialog is not moved.
				double spacer = 20.0;
				double stageH = RxUI3DStage.instance.height;
				double kbTopEdge = stageH - keyboardHeightInUnits;
				RxVector4 inputPoint = m_textInput.localToGlobal(0,0);
				double inputBottom = inputPoint.y + m_textInput.height + spacer;
				if (inputBottom > kbTopEdge) {
					m_keyboardOffsetY = inputBottom - kbTopEdge;
				} else {
					m_keyboardOffsetY = 0;
				}
				if (m_keyboardOffsetY > 0) {
					dlg.MoveForKeyboard(m_keyboardOffsetY);
				}
			}

		}

		public virtual void KeyboardWillClose(double animDuration) {

			// The log call runs in every case, but the dialog is reset only when a current input
			// has a parent dialog.
			RxDialog dlg = m_textInput == null ? null : m_textInput.GetParentDialog();
			RxLog.Debug("Closing Keyboard for dlg", _root.Object_fn.Object(new string[] {"dlg", "input"}, new object[] {dlg, m_textInput}));
			if (dlg != null) {
				dlg.ResetMoveForKeyboard();
			}
		}

	}
}
