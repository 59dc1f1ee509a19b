using System;

using flash.utils;
using PlayScript;
using _root;

#if !UNIFIED
	using engine.tween;
	using game.ui3d.controls;
	using game.ui3d.util;
	using game.ui3d.graphics.utils;
	using game.ui.events;
	using engine.resource;
	using game.ui3d.core;
#endif

namespace _AS3_RxConversationDialog_1110
{	
	/** @private **/
	public class RxDialogPortrait : RxButton
	{
		private string m_portraitId;
		private bool m_animatePortrait = false;
		
		public RxDialogPortrait(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0)
			: base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			// portrait should not be touchable
			mouseEnabled = false;
			mouseChildren = false;
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			if (m_texture != null)
			{
				m_texture.addEventListener("RxInitialized", new Action<RxUIEvent>(OnIconLoaded), false, 0, true);
			}
		}
		
		public virtual string GetPortraitId ()
		{
			return m_portraitId;
		}
		
		public virtual void SetPortraitId (string portraitId)
		{
			m_portraitId = portraitId;
			if (portraitId == null || portraitId.Length == 0) return;
			if (m_childrenCreated)
			{
				m_animatePortrait = false;
				if (m_texture != null)
				{
					SetIconUrl("portraits/" + portraitId + ".jxr", false);
					m_animatePortrait = !m_texture.IsAssetLoaded();
				}
			}
			else AddInternalInitCallback(new Action<string>(SetPortraitId), PlayScript.Support.CreateArgumentsArray(new Action<string>(SetPortraitId), new object[] { portraitId }));
		}
		
		public virtual void SetToSpeaker ( bool isSpeaker, bool animate)
		{
			if (isSpeaker)
			{
				RemoveColorMatrix(RxColorMatrixConstants.SEPIA_FILTER);
			}
			else
			{
				AddColorMatrix(RxColorMatrixConstants.SEPIA_FILTER);
			}
		}
		
		private void OnIconLoaded(RxUIEvent @event)
		{
			if (m_animatePortrait && m_texture != null)
			{
				m_texture.alpha = 0;
				Tween.to(m_texture, 0.5, Object_fn.Object(new string[] { "alpha" }, new object[] { 1 }));
			}
		}
	}
}
