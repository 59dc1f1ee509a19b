/*
 * Runs the dialog panel that shows an unlocked vendor. Skin parts are captured by name as they are
 * added. SetVendorId fills the portrait, title, description and share button from the vendors CSV,
 * and waits for the children to exist before doing so. A nested view built from the vendor's
 * background symbol supplies the description and background labels, but only once its
 * "RxInitialized" event fires, which then refreshes the description. The show animation plays a
 * timeline of delayed tweens and reveals the accept button at the end, and accepting records
 * confirmation and hides the panel.
 */
using System;
using game.asset;
using game.scene;
using game.store;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;
using PlayScript;
using PlayScript.Expando;
using _root;
using PlayScript.DynamicRuntime;
using engine.tween;
using engine.core;
using engine.social;
using engine.tween.easing;

namespace game.ui3d.hud
{
	public class RxVendorUnlockDialog : RxPanel
	{
		public RxVendorUnlockDialog (string xflFileName = "vendor_unlock", string symbolName = null, bool preloadBitmaps = false,  uint frame = (uint)0) : base (xflFileName, symbolName, preloadBitmaps, frame)
		{ 
			transformCenter = "center";
		}

		/// <summary>
		/// Runs once per named skin part. The flare, lock and unlock images start hidden because
		/// RunShowAnimation makes them visible through delayed zero-length tweens.
		/// </summary>
		protected override void OnSkinPartAdded (string name, RxUI3DElement element)
		{
			if (name == "portraitImage3d") {
				m_portraitImage = element as RxBitmap;
			} else if (name == "mainContainer") {
				m_mainContainer = element;
			} else if (name == "content") {
				m_content = element;
			} else if (name == "viewContainer") {
				m_viewContainer = element as RxXFLElement;
			} else if (name == "titleField") {
				m_titleField = element as RxTextLabel;
			} else if (name == "descriptionField") {
				m_descriptionField = element as RxTextLabel;
			} else if (name == "background") {
				m_background = element as RxBitmap;
			} else if (name == "flareImage") {
				m_flareImage = element as RxBitmap;
				m_flareImage.visible = false;
			} else if (name == "lockImage") {
				m_lockImage = element as RxBitmap;
				m_lockImage.visible = false;
			} else if (name == "unlockImage") {
				m_unlockImage = element as RxBitmap;
				m_unlockImage.visible = false;
			} else if (name == "acceptButton") {
				m_acceptButton = element as RxButton;
				m_acceptButton.SetCallback (new Action (OnAcceptButtonClicked));
				m_acceptButton.SetLocaleId ("button_label_okay");
			} else if (name == "shareButton") {
				m_shareButton = element as RxToggleButton;
				m_shareButton.SetHideIconWhenUnselected (true);
				m_shareButton.SetLocaleId ("label_share_with_friends");
				// The share toggle starts on, but SetVendorId may hide it, and
				// IsShareButtonToggled then reports false.
				m_shareButton.SetToggled (true);
			}
		}

		/// <summary>
		/// After a successful build, re-applies the stored vendor id and mission index so the
		/// now-existing parts get filled; with no vendor id stored, no vendor content changes.
		/// </summary>
		protected override void OnChildrenCreated (bool success)
		{
			base.OnChildrenCreated (success);
			if (success) {
				SetVendorId (m_vendorId, m_missionIndex);
			}
		}

		/// <summary>
		/// True only when the button exists, is visible and is toggled, so a hidden share button
		/// reads as false even though it was toggled on.
		/// </summary>
		public virtual bool IsShareButtonToggled ()
		{
			return m_shareButton == null ? false : m_shareButton.visible && m_shareButton.IsToggled();
		}
		
		/// <summary>
		/// The values are stored first so they survive; before children exist, this call queues
		/// itself with the same arguments through AddInternalInitCallback. A null vendor id stores
		/// the values but touches no parts.
		/// </summary>
		public virtual void SetVendorId (string vendorId, int missionIndex)
		{
			m_vendorId = vendorId;
			m_missionIndex = missionIndex;

			if (m_childrenCreated) {
				if (PSConverter.ToBoolean (m_vendorId)) {
					if (m_viewContainer != null) {
						string backgroundSymbolName = RxGlobalAssets.s_vendorsCSV.GetMappedString ("backgroundSymbol", vendorId);
						// The listener is attached before CreateFromXFL so OnViewLoaded runs when
						// the nested view reports initialization.
						m_viewContainer.addEventListener ("RxInitialized", new Action<global::flash.events.Event> (OnViewLoaded));
						m_viewContainer.CreateFromXFL ("vendor_unlock", backgroundSymbolName);
					}

					if (m_portraitImage != null) {
						string portraitName = RxGlobalAssets.s_vendorsCSV.GetMappedString ("portrait", vendorId);
						// A vendor with no mapped portrait gets its portrait image hidden.
						if (PSConverter.ToBoolean (portraitName)) {
							m_portraitImage.visible = true;
							m_portraitImage.SetUrl (RxItemPackageAsset.GetCharacterPortraitImageUrl (portraitName));
							// UV coordinates 0,0 to 1,1 show the whole texture.
							m_portraitImage.SetUVCoords (0, 0, 1, 1);
						} else {
							m_portraitImage.visible = false;
						}
					}

					if (m_titleField != null) {
						m_titleField.SetLocaleId (RxGlobalAssets.s_vendorsCSV.GetMappedString ("titleString", vendorId));
					}

					if (m_shareButton != null) {
						RxFriend localFriend = RxSocial.instance.GetLocalFriend ();
						// Hidden when there is no local friend or the friend lacks an "fb" network
						// profile; nothing here shows it again.
						if (localFriend == null || localFriend.HasNetworkProfile ("fb") == false) {
							m_shareButton.visible = false;
						}
					}

					// The description label may not be found yet, since it lives in the nested
					// view; OnViewLoaded calls this again.
					UpdateDescriptionText ();
				}
			} else {
				AddInternalInitCallback (new Action<string, int> (SetVendorId), Support.CreateArgumentsArray ((Delegate)new Action<string, int> (SetVendorId), vendorId, missionIndex));
			}
		}

		public virtual int GetMissionIndex ()
		{
			return m_missionIndex;
		}

		public virtual bool WasConfirmed ()
		{
			return m_confirmed;
		}

		/// <summary>
		/// Does nothing until both a vendor id and a description label exist; the background text
		/// label is optional.
		/// </summary>
		void UpdateDescriptionText()
		{
			if (PSConverter.ToBoolean (m_vendorId) && m_descriptionField != null) {
				m_descriptionField.SetLocaleId (RxGlobalAssets.s_vendorsCSV.GetMappedString ("descriptionString", m_vendorId));

				if (m_backgroundText != null) {
					m_backgroundText.SetLocaleId (RxGlobalAssets.s_vendorsCSV.GetMappedString ("backgroundString", m_vendorId));
				}
			}
		}

		void OnAcceptButtonClicked()
		{
			// The flag is set before Hide so anything reading WasConfirmed after the hide sees
			// true.
			m_confirmed = true;
			Hide(true);
		}

		protected virtual void OnViewLoaded (global::flash.events.Event @event)
		{
			global::flash.events.EventDispatcher dispatcher = @event.target as global::flash.events.EventDispatcher;
			if (dispatcher != null) {
				// Detaches from whichever dispatcher raised the event before looking up the labels
				// by instance name.
				dispatcher.removeEventListener ("RxInitialized", new Action<global::flash.events.Event> (OnViewLoaded));
			}
			m_descriptionField = m_viewContainer.getChildByName ("descriptionField") as RxTextLabel;
			m_backgroundText = m_viewContainer.getChildByName ("backgroundText") as RxTextLabel;

			// Without a description label, an error is logged and the text update is skipped.
			if (m_descriptionField == null) {
				RxLog.Error ("RxVendorUnlockDialog: Loaded view content doesn't have a textfield with an instance name of descriptionField.");
			} else {
				UpdateDescriptionText ();
			}
		}

		public override bool HandleKey(uint keyCode)
		{
			// The Enter and close-all shortcuts both act as accept, but only once children exist
			// and no animation runs; either key is still reported as handled.
			if (keyCode == RxKeyboardShortcuts.SHORTCUT_DIALOG_ENTER || keyCode == RxKeyboardShortcuts.SHORTCUT_CLOSE_ALL_WINDOWS)
			{
				if (m_animating == false && m_childrenCreated)
				{
					OnAcceptButtonClicked();
				}

				return true;			
			} 

			return false;
		}

		protected override bool OnBackKeyPressed()
		{
			// The accept button is hidden during the show animation, so back presses then are
			// consumed without a click; this always returns true.
			if (m_acceptButton != null && m_acceptButton.visible && m_acceptButton.IsEnabled()) {
				m_acceptButton.DoClick();
			}

			return true;
		}

		override protected void RunShowAnimation ()
		{
			// Trace of the delays, in seconds: content scales 0.1 to 1 over 0.5; the lock appears
			// at 0.5 at scale 1.5, shrinks to 1 by 1.0, and fades at 1; the flare appears at 1 at
			// scale 2 and shrinks to 0 by 1.6; the unlock image appears at 1, swings its rotation
			// until 3, then shrinks out from 3 to 3.3.
			_root.Array tweens = Array_fn.Array ();
			if (m_content != null) {
				m_content.scaleX = 0.1;
				m_content.scaleY = 0.1;
				tweens.push (Tween.to (m_content, 0.5, Object_fn.Object (new string[] { "scaleX", "scaleY", "ease" }, new object[] { 1, 1, (Func<double,double,double,double,double>)Expo.easeOut })));
			}
			if (m_portraitImage != null) {
				tweens.push (Tween.from (m_portraitImage, 0.5, Object_fn.Object (new string[] { "delay", "y", "ease" }, new object[] { 0.1, "320", (Func<double,double,double,double,double>)Expo.easeOut })));
			}
			if (m_lockImage != null) {
				m_lockImage.scaleX = 1.5;
				m_lockImage.scaleY = 1.5;
				// Extra arguments to push append further tweens, so each image adds several tweens
				// in one call.
				tweens.push (Tween.to (m_lockImage, 0, Object_fn.Object (new string[] { "delay", "scaleX", "scaleY", "visible" }, new object[] { 0.5, 1.5, 1.5, true })), 
				             new object[] { Tween.to (m_lockImage, 0.5, Object_fn.Object (new string[] { "delay", "scaleX", "scaleY", "ease" }, new object[] { 0.5, 1, 1, (Func<double,double,double,double,double>)Expo.easeOut })), 
				                       Tween.to (m_lockImage, 0, Object_fn.Object (new string[] { "delay", "autoAlpha" }, new object[] { 1, 0 })) }
				             );
			}
			if (m_flareImage != null) {
				tweens.push (Tween.to (m_flareImage, 0, Object_fn.Object (new string[] { "delay", "scaleX", "scaleY", "visible" }, new object[] { 1, 2, 2, true })),
					new object[] {
						Tween.to (m_flareImage, 0.6, Object_fn.Object (new string[] { "delay", "y", "scaleX", "scaleY", "ease" }, new object[] { 1, "25", 0, 0, (Func<double,double,double,double,double>)Sine.easeInOut }))
					}
				);
			}
			if (m_unlockImage != null) {
				tweens.push (Tween.to (m_unlockImage, 0, Object_fn.Object (new string[] { "delay", "scaleX", "scaleY", "visible" }, new object[] { 1, 1.5, 1.5, true })),
					new object[] {
						Tween.to (m_unlockImage, 0.3, Object_fn.Object (new string[] { "delay", "scaleX", "scaleY", "visible" }, new object[] { 1, 1, 1, true })),
						Tween.from (m_unlockImage, 2, Object_fn.Object (new string[] { "delay", "rotation", "ease" }, new object[] { 1, "30", (Func<double,double,double,double,double,double,double>)Elastic.easeOut })),
						Tween.to (m_unlockImage, 0.3, Object_fn.Object (new string[] { "delay", "scaleX", "scaleY", "y", "autoAlpha", "ease" }, new object[] { 3, 0, 0, "50", 0, (Func<double,double,double,double,double,double>)Back.easeIn }))
					}
				);
			}
			if (m_acceptButton != null) {
				// Kept hidden until the timeline completes and OnShowAnimationComplete reveals it.
				m_acceptButton.visible = false;
			}

			Timeline tl = new Timeline (Object_fn.Object (new string[] { "onComplete" }, new object[] { new Action (OnShowAnimationComplete) }));
			// Offset 0 and stagger 0 start all tweens together, so each tween's own delay alone
			// decides when it runs.
			tl.appendMultiple (tweens, 0, "normal", 0);
			tl.play ();
		}

		protected override void OnShowAnimationComplete ()
		{
			base.OnShowAnimationComplete ();

			if (m_acceptButton != null) {
				m_acceptButton.visible = true;
				// The button fades in from a brightness and contrast of 3 to normal over 0.5
				// seconds.
				Tween.from (m_acceptButton, 0.5, Object_fn.Object (new string[] { "colorMatrixFilter", "immediateRender", "ease" }, new object[] { Object_fn.Object (new string[] { "brightness", "contrast" }, new object[] { 3, 3 }), false, (Func<double,double,double,double,double>)Sine.easeOut }));
			}
		}

		protected override void RunHideAnimation ()
		{
			// Mouse input is switched off so the panel ignores clicks while it scales to zero over
			// 0.4 seconds before OnHideAnimationComplete.
			mouseEnabled = false;
			mouseChildren = false;
			Tween.to (this, 0.4, Object_fn.Object (new string[] { "scaleX", "scaleY", "ease", "onComplete" }, new object[] { 0, 0, (Func<double,double,double,double,double,double>)Back.easeIn, new Action (OnHideAnimationComplete) }));
		}

		/// <summary>
		/// The vendor id stays null until SetVendorId. The public part fields are filled in
		/// OnSkinPartAdded, except the description and background labels, which come from
		/// OnViewLoaded.
		/// </summary>
		private string m_vendorId;
		private int m_missionIndex;
		private bool m_confirmed;
		public RxBitmap m_portraitImage;
		public RxUI3DElement m_content;
		public RxTextLabel m_titleField;
		public RxTextLabel m_descriptionField;
		public RxTextLabel m_backgroundText;
		public RxBitmap m_background;
		public RxBitmap m_flareImage;
		public RxBitmap m_lockImage;
		public RxBitmap m_unlockImage;
		public RxXFLElement m_viewContainer;
		public RxButton m_acceptButton;
		public RxUI3DElement m_mainContainer;
		public RxToggleButton m_shareButton;
	}
}
