/*
 * Asks the player to grant publish permissions, with title and description text chosen by a
 * request id and an optional feature image. Like the other panels, its setters queue themselves
 * until the skin parts exist. The request button asks RxAccountManager for permissions only on
 * mobile or when the "rumble_channel" launch parameter is "fb", and hides the dialog once that
 * request answers; in every other case it hides at once. Removing the dialog from the stage clears
 * the image URL.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using engine.core;
using engine.localization;
using engine.tween.easing;
using flash.events;
using game.core;
using game.ui3d.controls;
using game.ui3d.core;
using game.asset;

namespace game.ui3d.dialogs
{
	public class RxFBPermissionsRequestDialog : RxPanel
	{
		private RxTextLabel m_titleField;
		private RxTextLabel m_descriptionField;
		private RxBitmap m_featureImage;
		private RxButton m_requestPermissionsButton;
		
		/* PlayScript Lambda Expressions */
		private static Func<double, double, double, double, double, double> s_showEase;
		private static Func<double, double, double, double, double, double> s_hideEase;
		
		public RxFBPermissionsRequestDialog() : base("fb_permissions_dialog", null, false, 0)
		{
			m_centerAligned = true;
		}
		
		override protected void RegisterSkinParts()
		{
			DefineSkinPart( "closeButton", true, (RxButton element) =>
			{
				element.SetCallback( new Action(OnCloseButtonClicked));
			}
			);
			DefineSkinPart( "requestPermissionsButton", true, (RxButton element) =>
			{
				element.SetCallback( new Action(OnRequestPermissionsButtonClicked));
				element.SetLocaleId( "button_label_share_with_friends");
			}
			);
			DefineSkinPart( "titleField", true, (RxTextLabel element) =>
			{
				m_titleField = element;
				// The title font shrinks to fit, and the description is capped at three lines.
				m_titleField.SetSizeFontToFit( true);
			}
			);
			DefineSkinPart( "descriptionField", true, (RxTextLabel element) =>
			{
				m_descriptionField = element;
				m_descriptionField.SetMaxLines( 3);
			}
			);
			DefineSkinPart( "announcementImage", true, (RxBitmap element) =>
			{
				m_featureImage = element;
				// The image starts with no URL, so nothing shows until SetImageURL supplies one.
				m_featureImage.url = null;
			}
			);
		}
		
		virtual public void SetPermissionRequestId(string requestId)
		{
			if (m_childrenCreated)
			{
				if (m_titleField != null)
				{
					// Locale ids are built by appending the request id; for example, id "x" reads
					// "request_permissions_dialog_title_x" and
					// "request_permissions_dialog_message_x".
					m_titleField.SetLocaleId( "request_permissions_dialog_title_" + requestId);
				}
				if (m_descriptionField != null)
				{
					m_descriptionField.SetLocaleId( "request_permissions_dialog_message_" + requestId);
				}
			}
			else
			{
				AddInternalInitCallback( new Action<string>(SetPermissionRequestId), Array_fn.Array(requestId));
			}
		}
		
		virtual public void SetImageURL(string imageUrl)
		{
			if (m_childrenCreated)
			{
				if (m_featureImage != null)
				{
					// A null URL leaves the current image as it is and does not clear it.
					if (imageUrl != null)
					{
						m_featureImage.SetUrl( imageUrl);
					}
				}
			}
			else
			{
				AddInternalInitCallback( new Action<string>( SetImageURL), Array_fn.Array(imageUrl));
			}
		}
		
		private void OnCloseButtonClicked()
		{
			Hide( true);
			return;
		}
		
		private void OnRequestPermissionsButtonClicked()
		{
			if (RxTarget.IsMobile() || (RxLaunchParameters.GetString( "rumble_channel") == "fb"))
			{
				// The callback hides the dialog whether or not an error came back; the token and
				// the error are not inspected.
				RxAccountManager.instance.RequestFBPublishPermissions( (string newAccessToken, string error) =>
				{
					Hide( true);
					return;
				}
				);
			}
			else
			{
				Hide( true);
			}
			return;
		}
		
		override protected bool OnBackKeyPressed()
		{
			OnCloseButtonClicked();
			return true;
		}
		
		override protected void RunShowAnimation()
		{
			if (! m_childrenCreated)
			{
				return;
			}
			this.alpha = 0;
			scaleX = 0.7;
			scaleY = 0.7;
			engine.tween.Tween.to( (this), 0.4, _root.Object_fn.Object( new string[]{"autoAlpha", "scaleX", "scaleY", "ease", "onComplete"}, new object[]{1, 1, 1, (s_showEase ?? (s_showEase = engine.tween.easing.Back.easeOut)), new Action(OnShowAnimationComplete)}));
			return;
		}
		
		override protected void RunHideAnimation()
		{
			engine.tween.Tween.to( (this), 0.4, _root.Object_fn.Object( new string[]{"scaleX", "scaleY", "alpha", "ease", "onComplete"}, new object[]{0.6, 0.6, 0, (s_hideEase ?? (s_hideEase = engine.tween.easing.Back.easeIn)), new Action(OnHideAnimationComplete)}));
			return;
		}
		
		override protected void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			if (m_featureImage != null)
			{
				// Clearing the URL on removal means a reused dialog shows no old image until
				// SetImageURL is called again.
				m_featureImage.url = null;
			}
			return;
		}
	}
}
