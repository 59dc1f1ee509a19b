using System;
using PlayScript.DynamicRuntime;
using flash.utils;
using PlayScript;
using _root;

#if !UNIFIED
	using engine.math;
	using game.ui3d.controls;
	using game.ui3d.core;
#endif

namespace _AS3_RxDebugPanel_991
{
	/** @private **/
	public class DebugTextInputRow : RxXFLElement
	{
		private const string TEXT_INPUT_WITH_BUTTON_SYMBOL = "textInputWithButton";
		private const string TEXT_INPUT_WITH_BUTTON_SYMBOL_PHONE = "textInputWithButtonPhone";
	
		private RxTextLabel m_textLabel;
		private RxTextInput m_textInput;
		private RxButton m_button;
	
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "button")
			{
				m_button = element as RxButton;
			} else if (name == "textLabel")
			{
				m_textLabel = element as RxTextLabel;
			} else if (name == "textInput")
			{
				m_textInput = element as RxTextInput;
			}
		}
		
		public virtual void SetButtonLabel(string labelText)
		{
			if (m_childrenCreated)
			{
				if (m_button != null)
				{
					m_button.SetLabel(labelText);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<string>(SetButtonLabel), PlayScript.Support.CreateArgumentsArray(new Action<string>(SetButtonLabel), new object[] { labelText }));
			}
		}
		
		public virtual void SetLabelText(string labelText)
		{
			if (m_childrenCreated)
			{
				if (m_textLabel != null)
				{
					m_textLabel.SetText(labelText);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<string>(SetLabelText), PlayScript.Support.CreateArgumentsArray(new Action<string>(SetLabelText), new object[] { labelText }));
			}
		}
		
		public virtual void SetButtonCallback(Delegate func)
		{
			if (m_childrenCreated)
			{
				if (m_button != null)
				{
					m_button.SetCallback(func, null);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<Delegate>(SetButtonCallback), PlayScript.Support.CreateArgumentsArray(new Action<Delegate>(SetButtonCallback), new object[] { func }));
			}
		}
		
		public virtual string GetValue()
		{
			return m_textInput != null ? m_textInput.text : null;
		}
		
		public virtual void SetText(string value)
		{
			if (m_textInput != null)
			{
				m_textInput.text = value;
			}
		}
		
	}
	
	/** @private **/
	public class JewelInfo : _root.Object
	{
		public string baseName; // corresponding to item category id
		public string shape;
		public int numLevels;		// upper bound of level id + 1 (ie. levels 1 - 3 == 4)
		public _root.Array qualities; // for toggling through different look variations.
		
		/** User presentable display string **/
		public string m_label;
		public string m_lowerCaseLabel;
		
		public virtual string label
		{
			get { return m_label; }
			set { m_label = value; m_lowerCaseLabel = _root.String.toLocaleLowerCase(value); }
		}
		
		public JewelInfo(string baseName, string shape, int numLevels = 0, _root.Array qualities = null)
		{
			this.baseName = baseName;
			this.shape = shape;
			this.numLevels = numLevels;
			this.qualities = qualities != null ? qualities : Array_fn.Array();
		}
	}
}
