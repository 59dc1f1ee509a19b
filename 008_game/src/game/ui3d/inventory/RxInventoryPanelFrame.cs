/*
 * Gives an inventory panel frame a title label, close button, icon and icon frame, picked out by
 * name as skin parts are added, and setters that forward values to those parts. Each setter first
 * packs its own arguments. If m_childrenCreated is set, it applies the value to any part that was
 * found. Otherwise it hands itself and those arguments to AddInternalInitCallback and leaves the
 * parts untouched.
 */
using game.ui3d.controls;
using game.ui3d.core;
using System;
using PlayScript;
using _root;
using Array = _root.Array;
using Object = System.Object;

namespace game.ui3d.inventory
{
	public class RxInventoryPanelFrame : RxXFLElement
	{
		protected RxTextLabel m_titleField;
		protected RxButton m_closeButton;
		protected RxBitmap m_icon;
		protected RxBitmap m_iconFrame;

		                /// <summary>
		                /// All three arguments go straight to the base constructor, plus a fixed
		                /// trailing uint of 0.
		                /// </summary>
		                public RxInventoryPanelFrame ( string xflFileName = default(string), string symbolName = default(string), bool preloadBitmaps = default(bool)) : base ((string)(xflFileName), (string)(symbolName), (bool)(preloadBitmaps), (uint)(0 ))
		{
		}
		/**
		 * @inheritDoc
		 */
		protected override void OnSkinPartAdded ( string name, RxUI3DElement element )
		{
			// Parts are matched by exact name, and any other name is ignored. The `as` cast yields
			// null when the element has another type, so the field may then stay null.
			if (name == "titleField")
			{
				m_titleField = (RxTextLabel)(element as RxTextLabel);
			}
			else
			{
				if (name == "closeButton")
				{
					m_closeButton = (RxButton)(element as RxButton);
				}
				else
				{
					if (name == "icon")
					{
						m_icon = (RxBitmap)(element as RxBitmap);
					}
					else
					{
						if (name == "iconFrame")
						{
							m_iconFrame = (RxBitmap)(element as RxBitmap);
						}
					}
				}
			}
		}
		
		public virtual void SetTitleId ( string stringId, Array @params = default(Array) )
		{
			var __ps_this = this;
			// The argument array is built on every call, though only the branch where children do
			// not exist yet uses it.
			Array __ps_arguments = PlayScript.Support.CreateArgumentsArray(
				(Delegate)( (Action<string, Array>)SetTitleId ),
				new Object [] { stringId, @params }
			);
			// Once children exist, a missing title part makes this a no-op rather than an error.
			if (m_childrenCreated)
			{
				if (__ps_this.m_titleField != null)
				{
					// The final false is passed through unchanged to SetLocaleId.
					__ps_this.m_titleField.SetLocaleId(stringId, @params, false);
				}
			}
			else
			{
				AddInternalInitCallback(
					(Action<string, Array>)SetTitleId,
					__ps_arguments
				);
			}
		}

		public virtual void SetIconUrl ( string value, bool supportsHiRes = false )
		{
			var __ps_this = this;
			Array __ps_arguments = PlayScript.Support.CreateArgumentsArray(
				(Delegate)( (Action<string, bool>)SetIconUrl ),
				new Object [] { value, supportsHiRes }
			);
			if (m_childrenCreated)
			{
				if (__ps_this.m_icon != null)
				{
					__ps_this.m_icon.SetUrl(value, supportsHiRes);
				}
			}
			else
			{
				AddInternalInitCallback(
					(Action<string, bool>)SetIconUrl,
					__ps_arguments
				);
			}
		}

		/// <summary>
		/// This sets the icon and the icon frame together. If SetIconFrameVisible is called
		/// afterwards, it can set the frame on its own, and whichever call runs last decides the
		/// frame's visibility.
		/// </summary>
		public virtual void SetIconVisible ( bool value )
		{
			var __ps_this = this;
			Array __ps_arguments = PlayScript.Support.CreateArgumentsArray(
				(Delegate)( (Action<bool>)SetIconVisible ),
				new Object [] { value }
			);
			if (m_childrenCreated)
			{
				if (__ps_this.m_icon != null)
				{
					__ps_this.m_icon.visible = (bool)(value);
				}
				if (__ps_this.m_iconFrame != null)
				{
					__ps_this.m_iconFrame.visible = (bool)(value);
				}
			}
			else
			{
				AddInternalInitCallback(
					(Action<bool>)SetIconVisible,
					__ps_arguments
				);
			}
		}

		/// <summary>
		/// Unlike SetIconVisible, this changes only the frame and never the icon.
		/// </summary>
		public virtual void SetIconFrameVisible ( bool value )
		{
			var __ps_this = this;
			Array __ps_arguments = PlayScript.Support.CreateArgumentsArray(
				(Delegate)( (Action<bool>)SetIconFrameVisible ),
				new Object [] { value }
			);
			if (m_childrenCreated)
			{
				if (__ps_this.m_iconFrame != null)
				{
					__ps_this.m_iconFrame.visible = (bool)(value);
				}
			}
			else
			{
				AddInternalInitCallback(
					(Action<bool>)SetIconFrameVisible,
					__ps_arguments
				);
			}
		}

		public virtual void SetCloseButtonCallback ( Delegate callback, Array @params = default(Array) )
		{
			var __ps_this = this;
			Array __ps_arguments = PlayScript.Support.CreateArgumentsArray(
				(Delegate)( (Action<Delegate, Array>)SetCloseButtonCallback ),
				new Object [] { callback, @params }
			);
			if (m_childrenCreated)
			{
				if (__ps_this.m_closeButton != null)
				{
					// The callback and its optional params are forwarded together to the button's
					// SetCallback.
					__ps_this.m_closeButton.SetCallback(callback, @params);
				}
			}
			else
			{
				AddInternalInitCallback(
					(Action<Delegate, Array>)SetCloseButtonCallback,
					__ps_arguments
				);
			}
		}

		/**
		 * Control whether the close button can currently be pressed
		 * or not.
		 * @param value
		 */
		public virtual void SetCloseButtonEnabled ( bool value )
		{
			var __ps_this = this;
			Array __ps_arguments = PlayScript.Support.CreateArgumentsArray(
				(Delegate)( (Action<bool>)SetCloseButtonEnabled ),
				new Object [] { value }
			);
			if (m_childrenCreated)
			{
				if (__ps_this.m_closeButton != null)
				{
					// This changes only whether the button can be pressed; its callback stays as
					// set by SetCloseButtonCallback.
					__ps_this.m_closeButton.enabled = (bool)(value);
				}
			}
			else
			{
				AddInternalInitCallback(
					(Action<bool>)SetCloseButtonEnabled,
					__ps_arguments
				);
			}
		}
	}
}
