/*
 * Shows a small local-cache dialog with a title, a message and a close button. Its tutorial arrow
 * is moved out of the panel into stage layer 11. The arrow is centered horizontally, placed below
 * the dialog and bobbed up and down by a tween. Moving to or from the stage, and repositioning the
 * dialog, re-add, reposition or stop the arrow.
 */
using System;
using engine.tween;
using engine.tween.easing;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.dialogs
{
	public class RxLocalCacheDialog : RxPanel
	{
		/// <summary>
		/// The height constant is the distance used to push the arrow below the stage center.
		/// </summary>
		private const int FLASH_DIALOG_WIDTH = 213;
		private const int FLASH_DIALOG_HEIGHT = 136;
		
		/// <summary>
		/// The base y for the arrow tween, since the tween itself keeps changing the arrow's y.
		/// </summary>
		private double m_calculatedArrowY;
		
		private RxBitmap m_tutorialArrow;
		
		public RxLocalCacheDialog(String xflFileName = "local_cache_dialog", string symbolName = null) : base(xflFileName, symbolName, false)
		{
		}
		
		protected override void OnSkinPartAdded(String name, RxUI3DElement element)
		{
			switch (name)
			{
				case "titleField":
					(element as RxTextLabel).SetLocaleId("dialog_local_cache_title");
					break;
				case "messageField":
					(element as RxTextLabel).SetLocaleId("dialog_local_cache_message");
					break;
				case "closeButton":
					m_closeButton = element as RxButton;
					m_closeButton.SetCallback(((Action)(this.OnCloseButtonClicked)));
					break;
				case "tutorialArrow":
					m_tutorialArrow = element as RxBitmap;
					m_tutorialArrow.visible = false;
					break;
				default:
					// Parts not handled here fall through to the base panel.
					base.OnSkinPartAdded(name, element);
					break;
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			
			if (success)
			{
				if (m_tutorialArrow != null)
				{
					m_tutorialArrow.removeFromParent();
					// Moving the arrow into stage layer 11 lets it sit outside the panel's own
					// bounds.
					RxUI3DStage.instance.AddElementToLayer(m_tutorialArrow, 11, -1);
				}
				
				// Positioning needs the stage size, so it is skipped until the dialog is on stage.
				// PositionDialog repositions it later.
				if (stage != null)
				{
					PositionTutorialArrow();
				}
			}
		}
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			
			// After a removal the arrow is no longer on the stage layer, so it is re-added here.
			// Its position is not recomputed at this point; it reuses the last calculated y.
			if (m_childrenCreated)
			{
				if (m_tutorialArrow != null)
				{
					m_tutorialArrow.removeFromParent();
					RxUI3DStage.instance.AddElementToLayer(m_tutorialArrow, 11, -1);
				}
				ToggleArrowAnimation(true);
			}	
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			
			if (m_tutorialArrow != null)
			{
				m_tutorialArrow.removeFromParent();
				ToggleArrowAnimation(false);
			}
		}
		
		protected override void PositionDialog()
		{
			base.PositionDialog();
			
			PositionTutorialArrow();
		}
		
		private void ToggleArrowAnimation(bool animate)
		{
			if (m_tutorialArrow != null)
			{
				m_tutorialArrow.visible = animate;
				// Killing earlier tweens first keeps repeated calls from stacking animations.
				Tween.killTweensOf(m_tutorialArrow, true);
				if (animate)
				{
					// Yoyos the arrow between the stored y and 50 units below it, taking 0.4 s per
					// leg.
					Tween.to(m_tutorialArrow, 0.4, _root.Object_fn.Object(new string[] { "yoyo", "repeat", "y", "ease" }, new object[] { true, -1, (m_calculatedArrowY + 50), new Func<double, double, double, double, double>(engine.tween.easing.Sine.easeInOut) }));
				}
			}
		}
		
		private void PositionTutorialArrow()
		{
			if (m_tutorialArrow != null)
			{
				// Example: on a 1280 x 720 stage with an 80 x 60 arrow, x = 600 - 10 = 590 and y =
				// 330 + 136 = 466.
				m_tutorialArrow.x = (int)((RxUI3DStage.instance.width - m_tutorialArrow.width) * 0.5) - 10;
				m_tutorialArrow.y = (int)((RxUI3DStage.instance.height - m_tutorialArrow.height) * 0.5) + FLASH_DIALOG_HEIGHT;
				m_calculatedArrowY = m_tutorialArrow.y;
				ToggleArrowAnimation(true);
			}
		}
		
		private void OnCloseButtonClicked()
		{
			Hide(true);
		}
	}
}
