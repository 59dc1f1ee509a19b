/*
 * Announces a new apprentice level, putting the level number into two labels' localized text. The
 * level starts at 1 until SetNewLevel sets it. SetNewLevel re-localizes the labels that already
 * exist, and labels added later pick up the current value in OnSkinPartAdded, so the call order
 * does not matter. Showing fades in from 70% scale with a back ease-out; hiding shrinks to 60% and
 * fades out.
 */
using System;

using _root;
using flash.events;
using game.ui3d.controls;
using game.ui3d.core;
using engine.localization;
using game.ui.core;

using Array = _root.Array;

namespace game.ui3d.dialogs
{
	public class RxOfflineProgressionLevelUp : RxPanel
	{
		private RxButton m_okButton;
		private RxTextLabel m_titleField;
		private RxTextLabel m_descriptionField;
		private RxTextLabel m_levelupTitle;
		private RxTextLabel m_levelLabel;
		private RxTextLabel m_squireLevelLabel;
		/// <summary>
		/// Level shown in the subtitle and number labels; 1 until SetNewLevel is called.
		/// </summary>
		private int m_newLevel;
		
		private Delegate m_initializedCallback;

		public RxOfflineProgressionLevelUp(string xflFileName = "offline_quests", string symbolName = "levelUpDialog", bool preloadBitmaps = true, Delegate callback = null)
			: base(xflFileName, symbolName, preloadBitmaps, 0)
		{
			// Invoked once the children have been created successfully.
			m_initializedCallback = callback;
			m_newLevel = 1;
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			
			// The level argument is built for every part, but only the subtitle and number labels
			// use it.
			Array args = new Array();
			args.push(m_newLevel);
			
			if (name == "titleField")
			{
				m_titleField = element as RxTextLabel;
				m_titleField.SetLocaleId("dialog_offline_progression_apprentice_level_up");
			}
			else if (name == "closeButton")
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback(new Action(OnCloseButtonClicked));
			}
			else if (name == "okButton")
			{
				m_okButton = element as RxButton;
				m_okButton.SetLocaleId("LABEL_OK");
				m_okButton.SetCallback(new Action(OnOkButtonClicked));
			}
			else if (name == "descriptionField")
			{
				m_descriptionField = element as RxTextLabel;
				m_descriptionField.SetLocaleId("dialog_offline_progression_level_up_description");
			}
			else if (name == "levelupTitle")
			{
				m_levelupTitle = element as RxTextLabel;
				m_levelupTitle.SetLocaleId("dialog_offline_progression_level_up_subtitle", args);
			}
			else if (name == "levelLabel")
			{
				m_levelLabel = element as RxTextLabel;
				m_levelLabel.SetLocaleId("dialog_offline_progression_level_up_level_title");
			}
			else if (name == "squireLevelLabel")
			{
				m_squireLevelLabel = element as RxTextLabel;
				m_squireLevelLabel.SetLocaleId("dialog_offline_progression_level_up_level_number", args);
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			
			if (success)
			{
				if (m_initializedCallback != null)
				{
					// The callback runs before the panel joins the update queue.
					m_initializedCallback.DynamicInvoke();
				}
				RxUI.AddElementToUpdateQueue(this);
			}
		}
		
		/// <summary>
		/// Sets the level and rewrites the labels already created. Labels not yet added read
		/// m_newLevel when they arrive.
		/// </summary>
		public virtual void SetNewLevel(int newLevel)
		{
			m_newLevel = newLevel;
			
			Array args = new Array();
			args.push(m_newLevel);
			
			if (m_levelupTitle != null)
			{
				m_levelupTitle.SetLocaleId("dialog_offline_progression_level_up_subtitle", args);
			}
			
			if (m_squireLevelLabel != null)
			{
				m_squireLevelLabel.SetLocaleId("dialog_offline_progression_level_up_level_number", args);
			}
		}

		// EVENTS *****
		protected virtual void OnIconLoaded(Event @event)
		{
		}
		
		private void OnCloseButtonClicked()
		{
			Hide();
		}
		
		private void OnOkButtonClicked()
		{
			Hide();
		}
		
		protected override void RunShowAnimation()
		{
			// Before initialization there is nothing to animate, so no tween starts.
			if (IsInitialized() == false)
			{
				return;
			}
			
			// Starting values for the tween, which over 0.4 seconds brings opacity and scale to 1
			// with a back ease-out that slightly overshoots.
			alpha = 0;
			scaleX = 0.7;
			scaleY = 0.7;
			
			engine.tween.Tween.to(	this,
								  0.4,
								Object_fn.Object(
									new string[] { "autoAlpha", "scaleX", "scaleY", "ease", "onComplete" },
									new object[] {
										1,
										1,
										1,
										new Func<double, double, double, double, double, double>(engine.tween.easing.Back.easeOut),
										new Action(OnShowAnimationComplete)
									}));
		}
		
		protected override void RunHideAnimation()
		{
			// Over 0.4 seconds, shrinks to 60% and fades to 0 with a back ease-in, then calls
			// OnHideAnimationComplete.
			engine.tween.Tween.to(	this,
								  0.4,
								Object_fn.Object(
									new string[] { "scaleX", "scaleY", "alpha", "ease", "onComplete" },
									new object[] {
										0.6,
										0.6,
										0,
										new Func<double, double, double, double, double, double>(engine.tween.easing.Back.easeIn),
										new Action(OnHideAnimationComplete)
									}));
		}
	}
}
