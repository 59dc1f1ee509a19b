/*
 * Shows the class-promotion success view for the local hero. As skin parts arrive it binds a
 * title, a portrait, a level label, a class title field, a close button and three flare elements.
 * Once both the children exist and the panel is on stage, SetValues sets the portrait and title
 * text and starts endless rotation tweens on the flares. The class title comes from the promotion
 * levels table, keyed by class name plus promotion level, and falls back to plain "Level N" text.
 * Closing hides the panel, reopens the "classPromo" game panel and kills the flare tweens.
 */
using _root;
using engine.core;
using engine.resource;
using engine.sound;
using engine.tween;
using flash.display;
using flash.events;
using flash.external;
using flash.filters;
using flash.geom;
using flash.media;
using flash.net;
using flash.text;
using flash.ui;
using game.actor;
using game.asset;
using game.classpromotion;
using game.core;
using game.messages.abilities;
using game.scene;
using game.ui.core;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using System.Runtime.CompilerServices;
using game.ui.data;
using engine.tween.easing;
using game.ui3d.events;

namespace game.ui3d.classpromotion
{
	public class RxPromotionSuccessPanel : RxPanel
	{		
		protected RxTextLabel m_resultTitle;
		
		protected RxTextLabel m_classTitleField;
		
		protected RxBitmap m_resultImg;
		
		protected RxTextLabel m_curPromoLevel;
		
		protected RxButton m_resultCloseButton;
		private RxUI3DElement m_flare01;
		
		private RxUI3DElement m_flare02;
		
		private RxUI3DElement m_flare03;
		
		public RxPromotionSuccessPanel() : base("class_promotion", "successView", true, 0u)
		{
			transformCenter = "center";
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			
			if (name == "resultButton")
			{
				m_resultCloseButton = element as RxButton;
				m_resultCloseButton.SetCallback(OnCloseButtonClicked);
				m_resultCloseButton.SetLocaleId("LABEL_CLOSE");
			}
			else if (name == "resultSuccessText") {
				m_resultTitle = element as RxTextLabel;
				m_resultTitle.SetLocaleId("label_promotion_successful");
			}
			else if (name == "classPortrait") {
				m_resultImg = element as RxBitmap;
			}
			else if (name == "curPromotionLabel") {
				m_curPromoLevel = element as RxTextLabel;
			}
			else if (name == "titleField") {
				m_classTitleField = element as RxTextLabel;
				m_classTitleField.visible = false;
			}
			else if (name == "flare_01")
			{
				m_flare01 = element;
				m_flare01.includeInBounds = false;
			}
			else if (name == "flare_02")
			{
				m_flare02 = element;
				m_flare02.includeInBounds = false;
			}
			else if (name == "flare_03")
			{
				m_flare03 = element;
				m_flare03.includeInBounds = false;
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			
			// The stage check defers filling to OnAddedToStage when the panel is not shown yet.
			if (success && (stage != null))
			{
				SetValues();
			}
		}
		
		protected override void OnAddedToStage()
		{
			
			base.OnAddedToStage();
			if (m_childrenCreated)
			{
				SetValues();
			}
		}
		
		private void SetValues()
		{
			
			var hero = RxHeroLocal.FindPlayer();
			// Without a local hero nothing is filled and the flares stay still.
			if (hero != null)
			{
				
				var newClass = hero.GetPlayerClass();
				
				SetCharacterIcon(newClass);
				// The class name comes from GetClass, while the promotion level is looked up by
				// the numeric class from GetPlayerClass.
				SetTitleInformation(hero.GetClass(), hero.GetPromotionLevelForClass(newClass));
				
				//Start Flare Anim
				StartFlareAnim();
			}
		}
		
		private void SetTitleInformation(string className, int curPromLevel)
		{
			
			m_curPromoLevel.text = "Level " + curPromLevel;
			
			// The lookup key is the class name with the level appended; for example, class name
			// "X" at level 3 gives "X3".
			var titleLocaleIdToParse = className + curPromLevel;
			var titleLocaleId = RxGlobalAssets.s_classPromotionLevelsCSV.GetMappedString("title", titleLocaleIdToParse);
			// With a mapped title, the title field shows the localized title and the level label
			// shows "Level N". Without one, the title field itself shows "Level N" and the level
			// label is hidden so the text does not appear twice.
			if(titleLocaleId != null){
				m_classTitleField.SetLocaleId(titleLocaleId);
				m_curPromoLevel.visible = true;
			}else{
				m_classTitleField.text = "Level " + curPromLevel;
				m_curPromoLevel.visible = false;
			}
			m_classTitleField.visible = true;
		}
		
		private void SetCharacterIcon(uint playerClass)
		{   
			m_resultImg.SetUrl(RxPlayerClassUtils.GetIconForClassSuccess(playerClass));
		}
		
		private void OnCloseButtonClicked()
		{
			Hide();
			Rx3DDialogManager.instance.ShowGamePanel("classPromo", null, null , -1, true);
			// The flare tweens repeat endlessly, so they are killed here; StartFlareAnim resets
			// rotation and starts new ones on the next show.
			if(m_flare01 != null){
				engine.tween.Tween.killTweensOf(m_flare01);
			}
			if(m_flare02 != null){
				engine.tween.Tween.killTweensOf(m_flare02);
			}
			if(m_flare03 != null){
				engine.tween.Tween.killTweensOf(m_flare03);
			}
		}
		
		/// <summary>
		/// Each flare is reset to rotation 0 and turns one full circle over a duration of 50 with
		/// linear easing, repeating forever (repeat -1). Flare 1 turns to -360, opposite to flares
		/// 2 and 3, which turn to 360.
		/// </summary>
		private void StartFlareAnim()
		{	
			if (m_flare01 != null){
				m_flare01.rotation = 0;
				engine.tween.Tween.to(m_flare01, 50, new PlayScript.Expando.ExpandoObject { { "repeat", -1 }, { "rotation", -360 }, { "ease", new Func<double, double, double, double, double>(Linear.easeNone) } });
			}
			if (m_flare02 != null){
				m_flare02.rotation = 0;
				engine.tween.Tween.to(m_flare02, 50, new PlayScript.Expando.ExpandoObject { { "repeat", -1 }, { "rotation", 360 }, { "ease", new Func<double, double, double, double, double>(Linear.easeNone) } });
			}
			if (m_flare03 != null){
				m_flare03.rotation = 0;
				engine.tween.Tween.to(m_flare03, 50, new PlayScript.Expando.ExpandoObject { { "repeat", -1 }, { "rotation", 360 }, { "ease", new Func<double, double, double, double, double>(Linear.easeNone) } });
			}
		}
	}
}
