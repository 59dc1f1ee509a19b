/*
 * Shows one hero title as a dropdown button, with an optional countdown to the title's expiry.
 * SetData records the title id. Once children exist, it sets the locale label, and for titles in
 * the class titles table that have an "expiringDate", it stores the date in epoch milliseconds and
 * shows the time-left label. While on the update queue, Update refreshes the countdown. At zero it
 * hides the label, leaves the queue and tells the title manager to remove the expired title.
 */
using _root;
using engine.core;
using engine.localization;
using flash.display;
using flash.events;
using flash.external;
using flash.filters;
using flash.geom;
using flash.media;
using flash.net;
using flash.text;
using flash.ui;
using game.asset;
using game.core;
using game.scene;
using game.localization;
using PlayScript;
using PlayScript.DynamicRuntime;

using System.Runtime.CompilerServices;
using game.ui3d.core;
using game.ui.core;
using game.ui.data;
using game.ui.events;
using game.ui3d.controls;
using game.classpromotion;
using game.messages.abilities;
using game.ui3d.events;

using engine.sound;
using engine.tween;
using engine.tween.easing;

namespace game.ui3d.classpromotion
{
	public class RxTitleDropdown : RxButton
	{
		protected RxTextLabel m_timeLeft;
		
		protected RxTextLabel m_isNewLabel;
		
		private int m_lastTimeRemaining;
		
		/// <summary>
		/// A value of -1 means the title never expires, and Update then skips the countdown.
		/// </summary>
		private double expiringDate = -1;
		private string m_title;       
		
		public RxTitleDropdown()
			: base()
		{
			m_applyDisabledFilter = true;
			
			SetAutoLayoutLabel(false);
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			
			if (name == "timeLeft")
			{
				
				m_timeLeft = element as RxTextLabel;
				
				m_timeLeft.visible = false;
			}
			else if (name == "newLabel")
			{
				
				m_isNewLabel = element as RxTextLabel;
			}
			else
			{
				
				base.OnSkinPartAdded(name, element);
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			
			base.OnChildrenCreated(success);
			if (success)
			{
				
				
				// Registers for per-frame Update calls. It is removed from the queue when the
				// title expires or the element leaves the stage, and added again when it returns.
				RxUI.AddElementToUpdateQueue(this);
				
				if (m_isNewLabel != null)
				{
					m_isNewLabel.SetLocaleId("label_new_shop_category");
				}
			}
		}
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			if (m_childrenCreated)
			{
				RxUI.AddElementToUpdateQueue(this);
			}
		}
		
		protected override void OnRemovedFromStage()
		{
			RxUI.RemoveElementFromUpdateQueue(this);
			base.OnRemovedFromStage();
		}
		
		public override void Update(double deltaTime)
		{
			
			base.Update(deltaTime);
			
			if (expiringDate != -1)
			{
				
				UpdateTimeRemainingField();
			}
		}
		
		
		private void UpdateTimeRemainingField()
		{
			
			var timeRemaining = RxDate.GetSecondsFromAUntilB(RxDate.Now(), expiringDate);
			// The text is rewritten only when the formatted string would change compared with the
			// last frame's value, not on every frame.
			if (RxLocalizedDate.TimeStringWillChange(m_lastTimeRemaining, timeRemaining, 102))
			{
				
				// When time runs out, this branch takes the element off the update queue, so it is
				// not checked again unless the element re-enters the stage.
				if (timeRemaining > 0)
				{
					m_timeLeft.text = RxLocalizedDate.SecondsFormattedWithPreset(timeRemaining, 10);
				}
				else
				{
					m_timeLeft.visible = false;
					RxUI.RemoveElementFromUpdateQueue(this);
					RxHeroTitleManager.instance.RemoveExpiredTitle(m_title);
				}
			}
			m_lastTimeRemaining = timeRemaining;
		}
		
		public override void SetData(object value)
		{
			
			// The value is read dynamically and must expose id and localeId members.
			var key = ((dynamic)value).id as string;
			var localeId = ((dynamic)value).localeId as string;
			_data = value;
			m_title = key;
			var bool_IsPromotionData = (RxGlobalAssets.s_classTitlesCSV.RowExists(key));
			// Before children exist, only _data and m_title are stored; the label and timer are
			// not set up here. Keys that are neither "label_no_title" nor in the table also leave
			// them unchanged.
			if (m_childrenCreated)
			{	
				if (key == "label_no_title" || bool_IsPromotionData)
				{
					SetLocaleId(localeId);
					// If the promotion has a Expiring date, set the timer up
					var expiringDateToSet = bool_IsPromotionData ? RxGlobalAssets.s_classTitlesCSV.GetMappedString("expiringDate", key) : null;
					if (expiringDateToSet != null)
					{
						expiringDate = RxDate.ToMillisecondsSinceEpochUTC(expiringDateToSet, true);
						m_timeLeft.visible = true;
					}
					else
					{
						expiringDate = -1;
						m_timeLeft.visible = false;
					}
					SetTooltip();
					InvalidateBounds();
				}
			}
		}
	}
}
