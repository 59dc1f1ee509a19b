/*
 * Builds one debug row from an XFL symbol holding a label, a text input and a button, and passes
 * label text, button text, button callback and input text through to those parts. The base class
 * reports each named skin part through OnSkinPartAdded, which keeps typed references to them.
 * Setters called before m_childrenCreated is true, as the constructor's are, queue themselves with
 * their argument instead of touching parts that are not yet known. Without a symbol name, the
 * phone or non-phone text-input-with-button symbol is picked by RxTarget.IsPhone.
 */
using PlayScript;
using System;

using engine.core;
using game.ui3d.controls;
using game.ui3d.core;
namespace _AS3_RxDebugPanel_1258
{
	public class DebugTextInputRow : RxXFLElement
	{
		private const string TEXT_INPUT_WITH_BUTTON_SYMBOL = "textInputWithButton";
		private const string TEXT_INPUT_WITH_BUTTON_SYMBOL_PHONE = "textInputWithButtonPhone";
		
		private RxTextLabel m_textLabel;
		private RxTextInput m_textInput;
		private RxButton m_button;
		
		/// <summary>
		/// A label, a text input and a button from the given XFL file; without a symbol name the
		/// text-input-with-button symbol is used (its phone variant on phones).
		/// </summary>
		public DebugTextInputRow(string labelText, string buttonLabel, Delegate buttonCallback, string xflFileName, string symbolName = null)
			: base(xflFileName, symbolName != null ? symbolName : (RxTarget.IsPhone() ? TEXT_INPUT_WITH_BUTTON_SYMBOL_PHONE : TEXT_INPUT_WITH_BUTTON_SYMBOL))
		{
			SetLabelText(labelText);
			SetButtonLabel(buttonLabel);
			SetButtonCallback(buttonCallback);
		}
		
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// A part whose element is not of the expected type leaves its field null, since as
			// yields null; every method that uses these fields checks for null first.
			if(name == "button")
			{
				m_button = element as RxButton;
			}
			else if(name == "textLabel")
			{
				m_textLabel = element as RxTextLabel;
			}
			else if(name == "textInput")
			{
				m_textInput = element as RxTextInput;
			}
		}
		
		public virtual void SetButtonLabel(string labelText)
		{
			if(m_childrenCreated)
			{
				if(m_button != null)
				{
					m_button.SetLabel(labelText);
				}
			}
			else
			{
				// Defers by handing this same method and its argument to AddInternalInitCallback;
				// SetLabelText and SetButtonCallback defer the same way.
				AddInternalInitCallback(new Action<string>(SetButtonLabel), Support.CreateArgumentsArray(new Action<string>(SetButtonLabel), new object[]{labelText}));
			}
		}
		public virtual void SetLabelText(string labelText)
		{
			if(m_childrenCreated)
			{
				if(m_textLabel != null)
				{
					m_textLabel.SetText(labelText);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<string>(SetLabelText), Support.CreateArgumentsArray(new Action<string>(SetLabelText), new object[]{labelText}));
			}
		}
		public virtual void SetButtonCallback(Delegate func)
		{
			if(m_childrenCreated)
			{
				if(m_button != null)
				{
					m_button.SetCallback(func);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<Delegate>(SetButtonCallback), Support.CreateArgumentsArray(new Action<Delegate>(SetButtonCallback), new object[]{func}));
			}
		}
		public virtual string GetValue()
		{
			// Unlike the setters above, GetValue and SetText do not defer: before the text input
			// part is found, this returns null and SetText does nothing.
			return m_textInput != null ? m_textInput.text : null;
		}
		public virtual void SetText(string value)
		{
			if(m_textInput != null)
			{
				m_textInput.text = value;
			}
		}
	}
}
