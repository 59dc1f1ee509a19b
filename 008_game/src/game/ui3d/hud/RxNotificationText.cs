/*
 * Shows a one-shot notification in which a text label zooms in from four times its size while a
 * background bitmap grows in width to match the label, and then both fade or shrink away. The
 * label and background are found by skin-part name in OnSkinPartAdded and are kept hidden until
 * PlayShowAnimation runs. SetLabel may be called before the skin parts exist; in that case the
 * call is queued and replayed later. The m_animating flag makes PlayShowAnimation ignore new
 * requests until the timeline's completion handler clears it.
 */
using System;
using System.Linq;

using PlayScript;
using _root;
using game.events;

using engine.tween;
using game.ui3d.core;
using game.ui3d.controls;

using flash.events;
using game.ui.events;
using flash.geom;
using flash.display;
using game.data;

using Object = System.Object;
using Array = _root.Array;

namespace game.ui3d.hud {	
	public class RxNotificationText : RxXFLElement {

		//----------------------------------
		// CONST
		//----------------------------------
		private const double AUTO_HIDE_DURATION = 5;
		
		
		//----------------------------------
		// PRIVATE VARIABLES
		//----------------------------------
		private bool m_autoHideWhenComplete = true;
		/// <summary>
		/// True from the start of PlayShowAnimation until OnShowAnimationComplete; while it is set,
		/// further show requests are dropped.
		/// </summary>
		private bool m_animating;
		
		private RxTextLabel m_notificationLabel;
		private RxBitmap m_notificationBackground;


		//----------------------------------
		// CONSTRUCTOR
		//----------------------------------
		public RxNotificationText(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0)
		: base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			// Turning off mouse input on this element and its children lets clicks pass through
			// the notification to whatever lies beneath.
			mouseEnabled = false;
			mouseChildren = false;
		}
		
		
		//----------------------------------
		// OVERRIDES
		//----------------------------------
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			
			if (name == "notificationLabel")
			{
				m_notificationLabel = element as RxTextLabel;
				// Hidden until PlayShowAnimation makes it visible, so the skin does not show the
				// label before a notification plays.
				m_notificationLabel.visible = false;
				// Set once here, before any scale tween in PlayShowAnimation runs on this label.
				m_notificationLabel.transformCenter = "middleLeft";
			}
			else if (name == "notificationBackground")
			{
				m_notificationBackground = element as RxBitmap;
				m_notificationBackground.visible = false;
			}
		}
		
		//----------------------------------
		// PUBLIC METHODS
		//----------------------------------
		public virtual void SetLabel(string localeId, Array @params = null)
		{
			//Push the call to the init queue if the children are not created yet.
			Delegate method = new Action<string, Array>(SetLabel);
			// The arguments are packed now so they can be passed along with the queued callback
			// below.
			Array args = Support.CreateArgumentsArray(method, localeId, @params);
			
			if (m_childrenCreated)	{
				if (m_notificationLabel != null)
					m_notificationLabel.SetLocaleId(localeId, @params);	
			}	
			else {
				// Until the children are created, m_notificationLabel may not exist yet, so the
				// call is queued through AddInternalInitCallback with the same arguments.
				AddInternalInitCallback(new Action<string, Array>(SetLabel), args);
			}
		}
		
		public virtual void PlayShowAnimation(bool autoHideWhenComplete = true)
		{
			if (m_animating)
				return;
			
			// Set before the timeline is built, so a second call made during the animation returns
			// at the guard above.
			m_animating = true;
			m_autoHideWhenComplete = autoHideWhenComplete;
			
			// Timeline.
			Timeline timeline = new Timeline(new
				{
					onComplete = new Action(OnShowAnimationComplete)
				});
			
			// The show tweens and the hide tweens are kept in separate arrays so they can be
			// appended to the timeline as two groups, the hide group after the show group.
			Array tweens = new Array();
			Array tweensAutoHide = new Array();
			
			//The width of the background bitmap is the width of the notification label.
			double backgroundWidth = 440;
			
			//Set the initial state of the notification label.
			if (m_notificationLabel != null)
			{
				// The width is read before the label is scaled up to 4 below. If the label is
				// missing, the background keeps the 440 fallback.
				backgroundWidth = m_notificationLabel.width;
				
				m_notificationLabel.alpha = 0;
				m_notificationLabel.scaleX = 4;
				m_notificationLabel.scaleY = 4;
				
				m_notificationLabel.visible = true;
				
				// Tweens.
				tweens.push(Tween.to(m_notificationLabel, 0.3, new
				       {
					       delay = 0.1,
					       scaleX = 1,
					       scaleY = 1,
					       alpha = 1,
					       ease = engine.tween.easing.Expo.easeOut
				       }));
				
				// The fade-out is added even when autoHideWhenComplete is false; that flag only
				// decides whether the whole element is hidden in OnShowAnimationComplete.
				tweensAutoHide.push(Tween.to(m_notificationLabel, 0.5, new
				       {
					       delay = AUTO_HIDE_DURATION,
					       autoAlpha = 0,
					       ease = engine.tween.easing.Expo.easeOut
				       }));
			}
			
			if (m_notificationBackground != null) {
				m_notificationBackground.visible = true;
				
				// Setting the final width first lets Tween.from animate the width from 1 up to the
				// label's width.
				m_notificationBackground.width = backgroundWidth;

				// Tweens.
				tweens.push(Tween.from(m_notificationBackground, 1, new
				       {
					       width = 1,
					       ease = engine.tween.easing.Expo.easeOut
				       }));
				
				tweensAutoHide.push(Tween.to(m_notificationBackground, 0.5, new
				       {
					       delay = AUTO_HIDE_DURATION,
					       width =1,
					       ease = engine.tween.easing.Expo.easeOut
				       }));
			}
			
			// The show group is appended first and the auto-hide group second, so the hide group's
			// 5-second delay follows the show tweens.
			timeline.appendMultiple(tweens);
			timeline.appendMultiple(tweensAutoHide);
			timeline.play();
			
		
		}
		

		//----------------------------------
		// EVENT HANDLERS
		//----------------------------------

		private void OnShowAnimationComplete()
		{
			// Clearing the flag lets the next PlayShowAnimation call run.
			m_animating = false;
			if (m_autoHideWhenComplete)
				visible = false;
		}	
		
		//----------------------------------
		// PRIVATE METHODS
		//----------------------------------
		private void KillTweens() {
			if (m_notificationLabel != null)
				Tween.killTweensOf(m_notificationLabel);
			if (m_notificationBackground != null)
				Tween.killTweensOf(m_notificationBackground);
		}	

	}
}
