/*
 * Provides a text field that does its editing through the shared RxTextInputManager. A click calls
 * Focus, which registers this field with its completion and enter handlers and hides the field
 * itself by setting alpha to 0 while focused. When the manager reports completion, alpha returns
 * to 1, the focus-out callback and event fire, and the prompt reappears if the text is empty.
 * Focus is ended when the field or an ancestor is hidden, when it leaves the stage, and on Enter
 * if endFocusOnEnter is set. The prompt label is created lazily at half opacity.
 */
using System;
using System.Dynamic;
using PlayScript;


using PlayScript.DynamicRuntime;
using PlayScript.Expando;

using _AS3_RxTextLabel_1225;
using game.ui3d.core;



namespace game.ui3d.controls
{
	public partial class RxTextInput : RxTextLabelPrimitive
	{
		private RxTextLabelPrimitive m_promptLabel;
		private bool m_enabled = true;
		private bool m_clearOnEnter;
		private bool m_selectOnFocus;
		private int m_maxChars;
		private string m_restrict;
		private bool m_endFocusOnEnter = true;
		private Delegate m_focusInCallback;
		private Delegate m_focusOutCallback;
		private Delegate m_textChangedCallback;
		private Delegate m_enterCallback;

		public RxTextInput() 
			 : base()
		{
			mouseChildren = true;
			mouseEnabled = true;
		}
		
		/// <summary>
		/// Hiding a focused field ends focus, so the manager is not left editing an invisible
		/// input.
		/// </summary>
		override public bool visible
		{
			set
			{
				base.visible = value;
				if (!value && IsFocused())
				{
					EndFocus();
				}
			}
		}
		
		virtual public bool endFocusOnEnter
		{
			get{ return m_endFocusOnEnter; }
			set
			{
				m_endFocusOnEnter = value;
			}
		}
		
		virtual public bool clearOnEnter
		{
			get{ return m_clearOnEnter; }
			set
			{
				m_clearOnEnter = value;
			}
		}
		
		virtual public bool selectOnFocus
		{
			get{ return m_selectOnFocus; }
			set
			{
				m_selectOnFocus = value;
			}
		}
		
		virtual public int maxChars
		{
			get{ return m_maxChars; }
			set
			{
				m_maxChars = value;
			}
		}
		
		virtual public string restrict
		{
			get{ return m_restrict; }
			set
			{
				m_restrict = value;
			}
		}
		
		/// <summary>
		/// The click listener exists only while the field is on stage; it is added with a weak
		/// reference.
		/// </summary>
		override protected void OnAddedToStage()
		{
			base.OnAddedToStage();
			SetEnabled(true);
		}
		
		/// <summary>
		/// Listeners and focus are released before unregistering from the manager and before the
		/// base teardown.
		/// </summary>
		override protected void OnRemovedFromStage()
		{
			SetEnabled(false);
			if (IsFocused())
			{
				EndFocus();
			}
			RxTextInputManager.instance.UnregisterTextInput(this);
			base.OnRemovedFromStage();
		}
		
		/// <summary>
		/// Font, color, alignment, size and z layer are copied from the field once, at creation.
		/// </summary>
		virtual protected void CreatePromptLabel()
		{
			m_promptLabel = new RxTextLabelPrimitive();
			m_promptLabel.SetFont(m_fontType, (int)pointSize);
			m_promptLabel.fontColor = fontColor;
			m_promptLabel.alignment = alignment;
			m_promptLabel.x = 0;
			m_promptLabel.y = 0;
			m_promptLabel.width = width;
			m_promptLabel.height = height;
			m_promptLabel.SetZSortLayer(m_zSortLayer);
			m_promptLabel.alpha = 0.5;
			
			
			addChild(m_promptLabel);
		}
		
		virtual public bool IsFocused()
		{
			return RxTextInputManager.instance.IsFocused(this);
		}
		
		/// <summary>
		/// Hands this field to the manager along with OnTextInputComplete, OnEnter and the
		/// text-changed callback. The focus-in callback runs after registration.
		/// </summary>
		virtual public void Focus()
		{
			RxTextInputManager.instance.SetTextInput(
				this,
				OnTextInputComplete,
				OnEnter,
				m_textChangedCallback
			);
			if (m_focusInCallback != null) { m_focusInCallback.DynamicInvoke(); };
			alpha = 0;
			if ((object)m_promptLabel != null)
			{
				m_promptLabel.visible = false;
			}
		}
		
		virtual public void EndFocus()
		{
			RxTextInputManager.instance.SetTextInput(
				null,
				null,
				null,
				null
			);
		}
		
		virtual public void DispatchChangeEvent()
		{
			if (hasEventListener("change"))
			{
				dispatchEvent(new flash.events.Event("change", false, false));
			}
		}
		
		/// <summary>
		/// Undoes Focus by restoring alpha and shows the prompt only when the text is null or
		/// empty.
		/// </summary>
		private void OnTextInputComplete()
		{
			alpha = 1;
			if (m_focusOutCallback != null) { m_focusOutCallback.DynamicInvoke(); };
			if (hasEventListener("textInputFocusOut"))
			{
				dispatchEvent(new game.ui.events.RxUIEvent("textInputFocusOut"));
			}
			if ((object)m_promptLabel != null)
			{
				m_promptLabel.visible = (text == null || text == "");
			}
		}
		
		/// <summary>
		/// Creates the prompt label on first use, so prompt setters may be called before any prompt
		/// exists.
		/// </summary>
		virtual public void SetPromptLocaleId(string promptLocaleId, _root.Array @params = null)
		{
			if ((object)m_promptLabel == null)
			{
				CreatePromptLabel();
			}
			m_promptLabel.SetLocaleId(promptLocaleId, @params);
		}
		
		virtual public void SetPromptFontColor(double r, double g, double b, double a = 1)
		{
			if ((object)m_promptLabel == null)
			{
				CreatePromptLabel();
			}
			m_promptLabel.SetColor(r, g, b, a);
		}
		
		virtual public void SetFocusInCallback(Delegate cb)
		{
			m_focusInCallback = cb;
		}
		
		virtual public void SetFocusOutCallback(Delegate cb)
		{
			m_focusOutCallback = cb;
		}
		
		virtual public void SetTextChangedCallback(Delegate cb)
		{
			m_textChangedCallback = cb;
		}
		
		virtual public void SetEnterCallback(Delegate cb)
		{
			m_enterCallback = cb;
		}
		
		virtual public void SetEnabled(bool value)
		{
			m_enabled = value;
			if (value)
			{
				addEventListener("click", (Action<engine.core.RxMouseEvent>)OnClick, false, 0, true);
			}
			else
			{
				removeEventListener("click", (Action<engine.core.RxMouseEvent>)OnClick);
			}
		}
		
		virtual public void OnClick(engine.core.RxMouseEvent @event)
		{
			Focus();
		}
		
		virtual public void RestrictToCharacters(string value)
		{
			m_restrict = value;
		}
		
		/// <summary>
		/// The enter callback runs before the text is cleared, so it can still read what was typed;
		/// focus ends last.
		/// </summary>
		virtual public void OnEnter()
		{
			if (m_enterCallback != null) { m_enterCallback.DynamicInvoke(); };
			if (m_clearOnEnter)
			{
				text = string.Empty;
			}
			if (m_endFocusOnEnter)
			{
				EndFocus();
			}
		}
		
		/// <summary>
		/// Walks up the parents to the nearest RxDialog. A dialog named "GuildEditPanel" is
		/// replaced by the manager's "guild" dialog, and the result is null when no dialog encloses
		/// the field.
		/// </summary>
		virtual public RxDialog GetParentDialog()
		{
			var dialog = default(RxDialog);
			for(var parent_ = parent; (object)parent_ != null; parent_ = parent_.parent)
			{
				if (parent_ is RxDialog)
				{
					dialog = parent_ as RxDialog;
					if (dialog.name == "GuildEditPanel")
					{
						dialog = Rx3DDialogManager.instance.GetDialogByName("guild");
					}
					break;
				}
			}
			
			return dialog ;
		}
		
		override protected void UnqueueForRender()
		{
			base.UnqueueForRender();
		}
		
		/// <summary>
		/// Ends focus when an ancestor becomes hidden, which the field's own visible setter would
		/// not catch.
		/// </summary>
		override protected void ValidateVisibility(bool parentVisible)
		{
			base.ValidateVisibility(parentVisible);
			if (!parentVisible && IsFocused())
			{
				EndFocus();
			}
		}
		
		/// <summary>
		/// Only for the default size, the line limit becomes the height divided by the pixel size,
		/// converted to an int; for example, height 64 with pixel size 16 allows 4 lines.
		/// </summary>
		override public void SetPointSize(uint pointSize, bool isDefaultSize = true)
		{
			base.SetPointSize(pointSize, isDefaultSize);
			if (isDefaultSize)
			{
				
				var numlines = PSConverter.ToInt((double)height / m_pixelSize);
				SetMaxLines(numlines, m_sizeFontToFit);
			}
		}
	}
}
