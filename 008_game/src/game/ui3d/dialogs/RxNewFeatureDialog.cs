/*
 * Announces a new feature in a centered dialog with a localized title, a description and an image,
 * and on close can open another game panel by id. SetFeatureId and SetFeatureImage take effect at
 * once when the skin children exist; otherwise they queue themselves through
 * AddInternalInitCallback to run later with the same argument. Showing and hiding use
 * scale-and-fade tweens, and leaving the stage clears the image URL.
 */
using System;

using flash.geom;


using PlayScript;

using game.ui3d.controls;
using game.ui.core;
using flash.events;
using flash.utils;
using game.managers;
using engine.tween;
using System.Dynamic;

namespace game.ui3d.dialogs
{
	public class RxNewFeatureDialog : RxPanel
	{
		private RxTextLabel m_titleField;
		private RxTextLabel m_descriptionField;
		private RxBitmap m_featureImage;

		private string m_triggerDialogId;
		private string m_triggerDialogContext;

	    public RxNewFeatureDialog()
            : base("new_feature_dialog", null, false)
	    {
			m_centerAligned = true;
	    }

	    protected override void RegisterSkinParts()
	    {
			// Each part is wired by a typed callback when the skin supplies it; the close button
			// and the back key share the same close path.
			DefineSkinPart("closeButton", true, (RxButton element) => 
			{
				element.SetCallback(OnCloseButtonClicked);
				element.SetLocaleId("button_label_okay");
			});

			DefineSkinPart("titleField", true, (RxTextLabel element) => 
			{
				m_titleField = element;
				m_titleField.SetSizeFontToFit(true);
			});

			DefineSkinPart("descriptionField", true, (RxTextLabel element) => 
			{
				m_descriptionField = element;
				m_descriptionField.SetMaxLines(3);
			});

			DefineSkinPart("announcementImage", true, (RxBitmap element) =>
			{
				m_featureImage = element;
				// The image starts empty until SetFeatureImage supplies a URL.
				m_featureImage.url = null;
			});
	    }

		public virtual void SetFeatureId(string featureId)
		{
			if (m_childrenCreated)
			{
				if (m_titleField != null)
				{
					// Locale keys are built from the id: a feature id of shop gives
					// new_feature_dialog_title_shop and new_feature_dialog_message_shop.
					m_titleField.SetLocaleId("new_feature_dialog_title_" + featureId);
				}

				if (m_descriptionField != null)
				{
					m_descriptionField.SetLocaleId("new_feature_dialog_message_" + featureId);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<string>(SetFeatureId), _root.Array_fn.Array(new string[] { featureId }));
			}
		}

		
		public virtual void SetFeatureImage(string imageUrl)
		{	
			if (m_childrenCreated)
			{
				if(m_featureImage != null)
				{
					m_featureImage.SetUrl(imageUrl);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<string>(SetFeatureImage), _root.Array_fn.Array(new string[] { imageUrl }));
			}
		}

		public virtual void SetTriggerDialogContext(string triggerDialogContext)
		{
			m_triggerDialogContext = triggerDialogContext;
		}

		public virtual void SetTriggerDialogId(string triggerDialogId)
		{
			m_triggerDialogId = triggerDialogId;
		}

		private void OnCloseButtonClicked()
		{
			// Hides with animation first, then passes the stored id and context to
			// Rx3DDialogManager to show the follow-up panel.
			Hide(true);
			if (m_triggerDialogId != string.Empty)
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowGamePanel(m_triggerDialogId, m_triggerDialogContext);
		    }
	    }

	    protected override bool OnBackKeyPressed()
	    {
			// Goes through the close path, so the back key also opens the follow-up panel.
			OnCloseButtonClicked();
		    return true;
	    }

	    protected override void RunShowAnimation()
	    {
			// Without children there is nothing to animate, so the tween is skipped.
			if (!m_childrenCreated)
			{
				return;
			}

			// Starts invisible at 70% size, then over 0.4 seconds grows to full size and opacity
			// with a back ease-out that overshoots slightly.
			alpha = 0;
			scaleX = 0.7;
			scaleY = 0.7;
			Tween.to(this, 0.4, _root.Object_fn.Object(new string[]{ "autoAlpha", "scaleX", "scaleY", "ease", "onComplete" }, new object[]{ 1, 1, 1, new Func<double, double, double, double, double, double>(engine.tween.easing.Back.easeOut), new Action(OnShowAnimationComplete) }));
	    }

	    protected override void RunHideAnimation()
	    {
			// Shrinks to 60% and fades out over 0.4 seconds with a back ease-in, then
			// OnHideAnimationComplete runs.
			Tween.to(this, 0.4, _root.Object_fn.Object(new string[]{ "scaleX", "scaleY", "alpha", "ease", "onComplete" }, new object[]{ 0.6, 0.6, 0, new Func<double, double, double, double, double, double>(engine.tween.easing.Back.easeIn), new Action(OnHideAnimationComplete) }));
	    }

	    protected override void OnRemovedFromStage()
	    {
		    base.OnRemovedFromStage();
			// Clearing the URL means the next showing has no image until SetFeatureImage is called
			// again.
			if (m_featureImage != null)
			{
				m_featureImage.url = null;
			}
	    }
	}
}
