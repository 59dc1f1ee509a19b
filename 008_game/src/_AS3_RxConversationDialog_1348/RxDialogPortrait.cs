/*
 * A button with mouse input turned off that shows a conversation portrait. Setting a portrait id
 * loads portraits/<id>.jxr into the icon, and non-speakers are tinted with a sepia colour matrix.
 * If the image was not yet loaded when set, the icon fades from alpha 0 to 1 once its
 * RxInitialized event fires.
 */
using System;
using PlayScript;
using flash.events;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using PlayScript.DynamicRuntime;

namespace _AS3_RxConversationDialog_1348
{
	public class RxDialogPortrait : RxButton
	{
		private string m_portraitId;

		private bool m_animatePortrait;

		public RxDialogPortrait(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = (uint)0) : base((string)xflFileName, (string)symbolName, (bool)preloadBitmaps, (uint)frame)
		{
			mouseEnabled = false;
			mouseChildren = false;
		}

		protected override void OnChildrenCreated(bool success)
		{
			if (icon != null)
			{
				// The final true asks for a weak-reference listener.
				icon.addEventListener("RxInitialized", new Action<RxUIEvent>(OnIconLoaded), false, 0, true);
			}
		}

		public virtual string GetPortraitId()
		{
			return m_portraitId;
		}

		public virtual void SetPortraitId(string portraitId)
		{
			_root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<string>(SetPortraitId), new object[] { portraitId });
			m_portraitId = portraitId;
			// A null or empty id is still stored but loads nothing.
			if (portraitId == null || portraitId.Length == 0)
			{
				return;
			}
			// Before the children are created, the call is handed to AddInternalInitCallback with
			// the same argument.
			if (m_childrenCreated)
			{
				m_animatePortrait = false;
				if (icon != null)
				{
					icon.SetUVCoords(0, 0, 1, 1);
					SetIconUrl("portraits/" + portraitId + ".jxr", false);
					// The fade is armed only when IsAssetLoaded is false right after SetIconUrl;
					// an image that is already loaded appears at once.
					m_animatePortrait = !icon.IsAssetLoaded();
				}
			}
			else
			{
				AddInternalInitCallback(new Action<string>(SetPortraitId), args);
			}
		}

		public virtual void SetToSpeaker(bool isSpeaker, bool animate)
		{
			if (isSpeaker)
			{
				RemoveColorMatrix(game.ui3d.graphics.utils.RxColorMatrixConstants.SEPIA_FILTER);
			}
			else
			{
				AddColorMatrix(game.ui3d.graphics.utils.RxColorMatrixConstants.SEPIA_FILTER);
			}
		}

		private void OnIconLoaded(RxUIEvent @event)
		{
			if (m_animatePortrait && icon != null)
			{
				icon.alpha = (double)0;
				engine.tween.Tween.to(icon, (double).5, _root.Object_fn.Object(new string[] { "alpha" }, new object[] { 1 }));
			}
		}
	}
}
