/*
 * Shows a cross-promotion dialog with a picture, a text, a title and a link button. Skin parts are
 * caught by name as the skin adds them, and the button layout is set once all children exist.
 * SetData then fills the title, image, button labels and text from a dynamic data object, and if
 * children are not ready yet it queues itself to run again. Each link button hides the dialog and
 * opens one entry of the comma-separated `linkUrl`: the iOS button opens the first entry and the
 * Android button opens the last.
 */
using System;
using engine.core;
using engine.math;
using engine.resource;
using PlayScript;

using PlayScript.DynamicRuntime;
using flash.display;
using flash.events;
using flash.geom;
using flash.net;
using flash.system;
using flash.utils;
using _root;

namespace game.ui3d.dialogs{
	public class RxCrossPromoLinkDialog : game.ui3d.controls.RxPanel
	{
		protected game.ui3d.controls.RxBitmap m_promoImage;
		protected game.ui3d.controls.RxUIElementContainer m_buttonContainer;
		
		protected game.ui3d.controls.RxButton m_linkButton_ios;
		protected game.ui3d.controls.RxButton m_linkButton_android;
		
		protected game.ui3d.controls.RxTextLabel m_promoText;
		
		public RxCrossPromoLinkDialog(string xflFileName="tablet_cross_promo", string symbolName="cross_promo_link_dialog") : base(xflFileName, symbolName)
		{

		}
		
		protected override void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			
			// A part named plain "linkButton" is stored as the iOS button, so a skin with a single
			// generic button opens the first URL entry.
			if(name == "linkButton" || name == "linkButton_ios")
			{
				m_linkButton_ios = element as game.ui3d.controls.RxButton;
				m_linkButton_ios.SetCallback(OnIosLinkButtonClicked); 
			}
			else if(name == "linkButton_android")
			{
				m_linkButton_android = element as game.ui3d.controls.RxButton;
				m_linkButton_android.SetCallback(OnAndroidLinkButtonClicked); 
			}
			else if(name == "promoImage")
			{
				m_promoImage = element as game.ui3d.controls.RxBitmap;		
			}	
			else if(name == "buttonContainer")
			{
				m_buttonContainer = element as game.ui3d.controls.RxUIElementContainer;		
			}
			else if (name == "promoText")
			{
				m_promoText = element as game.ui3d.controls.RxTextLabel;
			}		
		}
		
		/// <summary>
		/// Only one button is shown (Android when present), so the container is centred to keep the single button
		/// in the middle.
		/// </summary>
		protected override  void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if(success)
			{
				// The iOS button is hidden only when both buttons exist, so a skin that has only
				// the iOS button still shows it.
				if(m_linkButton_ios != null && m_linkButton_android != null)
				{
					m_linkButton_ios.visible = false;	
				}
				
				if(m_linkButton_android != null)
				{
					m_linkButton_android.visible = true;	
				}
				
				if(m_buttonContainer != null)
				{
					m_buttonContainer.GetLayout().align = "center";
				}
			}
		}
		
		public override void SetData(object data)
		{
			base.SetData(data);
														
			// Fields can be bound only after the skin parts exist; `_data` is read here after the
			// base call has run.
			if(m_childrenCreated && _data != null)
			{
				if(_data.titleLabelId!=null)
				{
					SetTitleBarText(_data.titleLabelId);	
				}
				
				if(_data.promoImageUrl!=null && m_promoImage!=null)
				{
					m_promoImage.SetUrl(_data.promoImageUrl, false);	
				}
				
				if(_data.linkButtonLabelId!=null)
				{
					if(m_linkButton_ios!=null)
					{
						m_linkButton_ios.SetLocaleId(_data.linkButtonLabelId, null);	
					}
					
					if(m_linkButton_android!=null)
					{
						m_linkButton_android.SetLocaleId(_data.linkButtonLabelId, null);	
					}
				}		
				
				if(_data.promoTextLabelId!=null && m_promoText!=null)
				{
					m_promoText.SetLocaleId(_data.promoTextLabelId, null);	
				}		
			}
			else
			{
				// Defers the whole call with the same argument so that it runs again after
				// initialization, when the parts are available.
				AddInternalInitCallback(SetData, new _root.Array(data));
				return;
			}
		}
		
		void OnIosLinkButtonClicked()
		{
			Hide();

			string pickedUrl = _data.linkUrl;
			// With `linkUrl` "a,b" the split gives ["a", "b"], and iOS opens "a"; a value with no
			// comma gives one entry, which both buttons open.
			_root.Array URLs = _root.String.split(pickedUrl, ",");
			pickedUrl = (string)URLs[0];

			URLRequest url = new URLRequest(pickedUrl);
			
			game.ui.core.RxUI.NavigateToUrl(url, null, false, true);
		}
		
		void OnAndroidLinkButtonClicked()
		{
			Hide();

			string pickedUrl = _data.linkUrl;
			_root.Array URLs = _root.String.split(pickedUrl, ",");
			// pop returns the last entry, so "a,b" opens "b" and "a" opens "a".
			pickedUrl = (string)URLs.pop();
			
			URLRequest url = new URLRequest(pickedUrl);
			
			game.ui.core.RxUI.NavigateToUrl(url, null, false, true);
		
		}
		
		protected override void LayoutChildren()
		{
			// The base layout runs first so that the widths are current. Centring then gives, for
			// a width of 400 and a container of 200, x = 100.
			base.LayoutChildren();

			// center the parent link buttons container
			m_buttonContainer.x = (width - m_buttonContainer.width) / 2;
		}
		
		
	}
}
