using System;
using engine.tween;
using engine.tween.easing;
using PlayScript;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.dialogs
{
	/// <summary>
	/// A dialog to communicate any type of client generated error. Errors can now be stored
	/// in one place as opposed to making a dialog for each new error type. A common
	/// dialog reduces fragmentation and all we need to do to add a new error is to
	/// provide the title string id, description string id, icon graphic url, and
	/// the action buttons to show.
	/// </summary>
	public class RxClientErrorDialog : RxPanel
	{
		// UI elements.
		protected RxTextLabel m_titleLabel;
		protected RxTextLabel m_messageLabel;
		protected RxBitmap m_icon;
		protected RxButton m_actionButton;
		
		/// <summary>A string id for the action. This will also be the label for the button.</summary>
		protected string m_action;
		
		/// <summary>Callback that we request when the action button is selected.</summary>
		protected Delegate m_callback;
		
		public RxClientErrorDialog()
			: base("client_errors")
		{
			// Animation setup.
			transformCenter = "center";
			
			// We don't want the back button closing any dialog that this is triggered by.
			SetBackKeyEnabled(false);
		}
		
		/// <inheritdoc />
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "headerText")
			{
				m_titleLabel = element as RxTextLabel;
			}
			else if (name == "errorDescriptionField")
			{
				m_messageLabel = element as RxTextLabel;
			}
			else if (name == "errorGraphic")
			{
				m_icon = element as RxBitmap;
			}
			else if (name == "acceptButton")
			{
				m_actionButton = element as RxButton;
				m_actionButton.SetCallback(new Action(OnActionButtonClick));
			}
		}
		
		/// <inheritdoc />
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			
			if (success)
			{
				// We need to reset our measured size since we are possibly reusing the dialog with different data.
				m_measuredWidth = double.NaN;
				m_measuredHeight = double.NaN;
			}
		}
		
		/// <inheritdoc />
		protected override void RunHideAnimation()
		{
			Tween.to(this, 0.2, _root.Object_fn.Object(
				new string[] { "alpha", "ease", "onComplete" },
				new object[] { 0, new Func<double, double, double, double, double>(Sine.easeIn), new Action(OnHideAnimationComplete) }));
		}
		
		/// <summary>
		/// Sets up the dialog with all of the necessary information for the client error.
		/// </summary>
		/// <param name="titleId">The string id of the title.</param>
		/// <param name="msgId">The string id of the description/error message.</param>
		/// <param name="btnIds">The string ids of the action buttons; the first one labels the action button.</param>
		/// <param name="iconUrl">(optional) The url for the graphic to use. This should reference a non-class graphic, like one of the error messages in the "system" folder.</param>
		/// <param name="cb">(optional) The callback to invoke when the action button is selected. The callback should provide the action string id as the only parameter.</param>
		public virtual void ShowWithParams(string titleId, string msgId, _root.Array btnIds, string iconUrl, Delegate cb)
		{
			// The arguments are packed before the check so the same call can be replayed once the
			// skin children exist.
			_root.Array args = Support.CreateArgumentsArray(new Action<string, string, _root.Array, string, Delegate>(ShowWithParams), new object[] { titleId, msgId, btnIds, iconUrl, cb });
			if (m_childrenCreated)
			{
				if (m_titleLabel != null)
				{
					m_titleLabel.SetLocaleId(titleId);
				}
				if (m_messageLabel != null)
				{
					m_messageLabel.SetLocaleId(msgId);
				}
				
				// m_action stays null when no button ids are given, and the callback then receives
				// null.
				string btnId = null;
				if (btnIds != null && btnIds.length > 0 && m_actionButton != null)
				{
					btnId = btnIds[0] as string;
					m_actionButton.SetLocaleId(btnId);
				}

				// An empty or null url keeps the icon from the previous use of this dialog.
				if (!string.IsNullOrEmpty(iconUrl) && m_icon != null)
				{
					m_icon.url = iconUrl;
				}

				m_action = btnId;
				// The callback is overwritten on each show, so only the most recent caller is
				// notified.
				m_callback = cb;
								
				// Each setter below follows the same rule: it is applied right away if the
				// children exist, and otherwise queued to run after they are created.
				ShowModal(false, true, -1, false);
			}
			else
			{
				AddInternalInitCallback(new Action<string, string, _root.Array, string, Delegate>(ShowWithParams), args);
			}
		}

		/// <summary>
		/// Sets the string id of the title label.
		/// </summary>
		/// <param name="localeId">The string id of the text to show in the title label.</param>
		/// <param name="params">(optional) Params to replace tokens in the string id with. Look into the
		/// data to verify parameter order before passing.</param>
		public virtual void SetTitleLocaleId(string localeId, _root.Array @params = null)
		{
			_root.Array args = Support.CreateArgumentsArray(new Action<string, _root.Array>(SetTitleLocaleId), new object[] { localeId, @params });
			if (m_childrenCreated)
			{
				if (m_titleLabel != null)
				{
					m_titleLabel.SetLocaleId(localeId, @params);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<string, _root.Array>(SetTitleLocaleId), args);
			}
		}
		
		/// <summary>
		/// Sets the string id of the description message.
		/// </summary>
		/// <param name="localeId">The string id of the text to show in the message label.</param>
		/// <param name="params">(optional) Params to replace tokens in the string id with. Look into the
		/// data to verify parameter order before passing.</param>
		public virtual void SetMessageLocaleId(string localeId, _root.Array @params = null)
		{
			_root.Array args = Support.CreateArgumentsArray(new Action<string, _root.Array>(SetMessageLocaleId), new object[] { localeId, @params });
			if (m_childrenCreated)
			{
				if (m_messageLabel != null)
				{
					m_messageLabel.SetLocaleId(localeId, @params);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<string, _root.Array>(SetMessageLocaleId), args);
			}
		}
		
		/// <summary>
		/// Sets the image to use as the icon.
		/// </summary>
		/// <param name="url">The url to the graphic to show in the icon space.</param>
		public virtual void SetIconURL(string url)
		{
			_root.Array args = Support.CreateArgumentsArray(new Action<string>(SetIconURL), new object[] { url });
			if (m_childrenCreated)
			{
				if (m_icon != null)
				{
					m_icon.url = url;
				}
			}
			else
			{
				AddInternalInitCallback(new Action<string>(SetIconURL), args);
			}
		}
		
		/// <summary>
		/// Sets the string id of the action button.
		/// </summary>
		/// <param name="localeId">The string id of the text to show on the action button.</param>
		/// <param name="params">(optional) Params to replace tokens in the string id with. Look into the
		/// data to verify parameter order before passing.</param>
		public virtual void SetActionButtonLocaleId(string localeId, _root.Array @params = null)
		{
			_root.Array args = Support.CreateArgumentsArray(new Action<string, _root.Array>(SetActionButtonLocaleId), new object[] { localeId, @params });
			if (m_childrenCreated)
			{
				if (m_actionButton != null)
				{
					m_actionButton.SetLocaleId(localeId, @params);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<string, _root.Array>(SetActionButtonLocaleId), args);
			}
		}
		
		/// <summary>
		/// Allows the action button to be toggled to enabled or disabled.
		/// </summary>
		/// <param name="value">If <c>true</c>, the button will be enabled.  If <c>false</c>, the button will be disabled.</param>
		public virtual void SetActionButtonEnabled(bool value)
		{
			_root.Array args = Support.CreateArgumentsArray(new Action<bool>(SetActionButtonEnabled), new object[] { value });
			if (m_childrenCreated)
			{
				if (m_actionButton != null)
				{
					m_actionButton.SetEnabled(value);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<bool>(SetActionButtonEnabled), args);
			}
		}
		
		/// <summary>
		/// When the action button is clicked, close the dialog and pass the request along to the callback function.
		/// </summary>
		private void OnActionButtonClick()
		{
			if (m_callback != null)
			{
				// The callback is called with the action id as its only argument. A delegate with
				// any other signature throws here.
				m_callback.DynamicInvoke(m_action);
			}
			// Hide runs after the callback, so a callback that shows this same dialog again is
			// then hidden.
			Hide();
		}
		
		/// <inheritdoc />
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			// Click events are turned on so the error can always be dismissed, even if a caller
			// had disabled them.
			RxUI3DStage.instance.SetClickEventsEnabled(true);
		}
	}
}
