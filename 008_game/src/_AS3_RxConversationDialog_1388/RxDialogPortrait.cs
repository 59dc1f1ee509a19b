/*
 * A portrait button that shows a character image in a conversation and tints non-speakers sepia. A
 * portrait id set before the children exist is queued and replayed later. Otherwise the icon gets
 * the new image, and a flag records whether that image still had to load. When the icon's
 * initialized event fires, that flag decides whether the portrait fades in.
 */
using engine.core;
using engine.tween;
using engine.tween.easing;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui.core;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using flash.display;
using flash.events;
using flash.geom;

using game.ui3d.graphics.utils;
using Array = _root.Array;

namespace _AS3_RxConversationDialog_1388
{
	public class RxDialogPortrait : RxButton
	{
		private string m_portraitId;
		private bool m_animatePortrait;
		
		public RxDialogPortrait (string xflFileName=null, string symbolName=null, bool preloadBitmaps=false, uint frame=0) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			// The portrait only displays; neither it nor its children take mouse input.
			this.mouseEnabled = false;
			this.mouseChildren = false;
		}
		
		protected override void OnChildrenCreated (bool success)
		{
			if (m_icon != null)
			{
				// The last argument registers the listener as a weak reference.
				m_icon.addEventListener("RxInitialized", new Action<RxUIEvent>(OnIconLoaded), false, 0, true);
			}
		}
		
		public virtual string GetPortraitId ()
		{
			return m_portraitId;
		}
		
		public virtual void SetPortraitId (string portraitId)
		{
			// Packs this call and its argument so the init-callback branch below can replay it
			// once the children exist.
			Array dataArgs = Support.CreateArgumentsArray(new Action<string>(SetPortraitId), new object[]{portraitId} );
			m_portraitId = portraitId;
			
			// A null or empty id is still stored above, but the current icon is left as it was.
			if (portraitId == null || portraitId.Length == 0)
			{
				return;
			}
			
			if (m_childrenCreated)
			{
				m_animatePortrait = false;
				if (m_icon != null) 
				{
					m_icon.SetUVCoords(0,0,1,1);
					SetIconUrl( "portraits/" + portraitId + ".jxr");
					// Only an image that was not loaded yet fades in when it arrives; an image
					// that is already loaded shows at once.
					m_animatePortrait = !m_icon.IsAssetLoaded();
				}
			}
			else 
			{
				AddInternalInitCallback(new Action<string>(SetPortraitId), dataArgs);
			}
		}
		
		public virtual void SetToSpeaker (bool isSpeaker, bool animate)
		{
			if (isSpeaker)
				RemoveColorMatrix(RxColorMatrixConstants.SEPIA_FILTER);
			else
				AddColorMatrix(RxColorMatrixConstants.SEPIA_FILTER);
		}
		
		private void OnIconLoaded (RxUIEvent @event)
		{
			if (m_animatePortrait && m_icon != null)
			{
				// The fade runs from fully transparent to opaque over 0.5 seconds.
				m_icon.alpha = 0;
				Tween.to(m_icon, 0.5, _root.Object_fn.Object(new string[] {"alpha"}, new object[] {1}));
			}
		}
	}
}
