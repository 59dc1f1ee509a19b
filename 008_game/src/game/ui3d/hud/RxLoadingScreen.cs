using System;
using System.Linq;
using System.Runtime.CompilerServices;
using PlayScript;
using PlayScript.Expando;
using PlayScript.DynamicRuntime;
using Array = _root.Array;
using String = PlayScript.BuiltIn.String;
using flash.geom;
using flash.display;
using flash.errors;
using flash.events;
using flash.external;
using flash.net;
using flash.system;
using flash.ui;
using flash.utils;

using _root;

using engine.core;
using engine.tween;
using engine.math;
using game.actor;
using game.core;
using game.inventory;
using game.localization;
using game.asset;
using game.ui.events;
using game.ui3d.core;
using game.ui3d.controls;
using game.ui3d.events;

namespace game.ui3d.hud
{
/** 
* A loading screen that appears during initial app boot, and after each level transition.
*/
public class RxLoadingScreen : RxPanel
{
	public const string IMAGE_URL = "loading_image";
	
	const string LOGO_PARAM = "loading_screen_logo";
	
	const double SHOW_DURATION = 1;
	const double HIDE_DURATION = 1.5;
	
	private RxBitmap m_splashImage;
	private RxBitmap m_logo;
	private RxProgressBar m_loadingBar;
	
	private RxTextLabel m_hintField;
	
	public RxLoadingScreen(string xflFileName = "load_screen", string symbolName = null, bool preloadBitmaps = false, uint frame = 0)
	:base(xflFileName, symbolName, preloadBitmaps, frame)
	{
		m_centerAligned = true;
		
		m_mouseShieldAlpha = 1;
		m_mouseShieldHideDuration = SHOW_DURATION;
		m_mouseShieldHideDuration = HIDE_DURATION;
		
		// prevent disabling by settings animation
		SetBackKeyEnabled(false);
	}
	
	protected override void RegisterSkinParts()
	{
		DefineSkinPart("splashImage", true, (RxBitmap element) => {
			m_splashImage = element;
			m_splashImage.SetAutoSizeToContent (true);
			m_splashImage.SetUrl(IMAGE_URL);
			m_splashImage.addEventListener(Event.COMPLETE, OnSplashImagedLoaded);
		});
		
		DefineSkinPart("logo", true, (RxBitmap element) => {
			m_logo = element;
			
			SetupLogo (element);
		});
		
		DefineSkinPart("loadingBar", true, (RxProgressBar element) => {
			m_loadingBar = element;
			m_loadingBar.SetInfoTextLocaleId(null);
			m_loadingBar.maxValue = 1;
			m_loadingBar.value = 0;
		});
		
		DefineSkinPart("hintField", true, (RxTextLabel element) => {
			m_hintField = element;
			m_hintField.SetLocaleId(null);
			m_hintField.SetMaxLines (3);
			
			// staged to be refreshed for the new position
			m_hintField.addEventListener("resize", OnHintFieldResized);
			
			// start the set invisible at the beginning
			m_hintField.visible = false;
		});
	}
	
	protected virtual void OnHintFieldResized(Event @event) 
	{
		LayoutChildren ();
	}
	
	protected override void OnChildrenCreated(bool success)
	{
		base.OnChildrenCreated(success);
		
		if (success) {
			ShowHints ();
		}
	}
	
	private void SetupLogo(RxBitmap element) {
		var startX = element.x + 0.5*element.width;
		var startY = element.y + 0.5*element.height;
		
		// check for dynamic setting
		if (RxLaunchParameters.Exists(LOGO_PARAM))
		{
			// note that method may return unexpected results if not dealing with directly supported types - here we assume string
			// (see javadoc note in RxLaunchParameters)
			var urlString = RxLaunchParameters.GetString(LOGO_PARAM);
			RxLog.Info("loading screen logo "+urlString);
			
			// may get object with language variations
			dynamic logoSetting = RxLaunchParameters.GetObject(LOGO_PARAM);
			if (logoSetting != null) {
				// grab options for current locale
				var locale = game.localization.RxLocalizationManager.GetLocale();
				dynamic localeSetting = logoSetting[locale];
				
				if (localeSetting != null) {
					if (PlayScript.Dynamic.hasOwnProperty((object)localeSetting, "url"))
						element.url = localeSetting.url;
					if (PlayScript.Dynamic.hasOwnProperty((object)localeSetting, "width"))
						element.width = localeSetting.width;
					if (PlayScript.Dynamic.hasOwnProperty((object)localeSetting, "height"))
						element.height = localeSetting.height;
				}
			}
		}
		
		element.x = (startX - 0.5*element.width);
		element.y = (startY - 0.5*element.height);
	}
	
	public virtual void SetBackgroundUrl(string url)
	{
		
		var __contextArgs = PlayScript.Support.CreateArgumentsArray(new Action<string>(SetBackgroundUrl), new object[]{url});
		if (m_childrenCreated)
		{
			if(m_splashImage != null)
				m_splashImage.SetUrl(url);
		}
		else AddInternalInitCallback(new Action<string>(SetBackgroundUrl), __contextArgs);
	}

	/** Update message label in loading bar **/
	public virtual void SetMessageLocaleId(string localeId, Array @params = null )
	{
		
		var __contextArgs = PlayScript.Support.CreateArgumentsArray(new Action<string, Array>(SetMessageLocaleId), new object[]{localeId, @params});
		if (m_childrenCreated) {
			if(m_loadingBar != null)
				m_loadingBar.SetInfoTextLocaleId(localeId, @params);
		}
		else 
			AddInternalInitCallback(new Action<string, Array>(SetMessageLocaleId), __contextArgs);
	}
	

	/** Updates our label with a randomly chose hint from the CSV file, constrained by current player level */
	public virtual void ShowHints()
	{
		// prevent show twice
		if (m_hintField == null || m_hintField.visible)
			return;
		
		if (RxGlobalAssets.s_hintsCSV != null) 
		{
			// get available hints only
			var availableHints = new Array();
			for (int row = 1; row < RxGlobalAssets.s_hintsCSV.rows; row++) 
			{
				// make sure this one is available at current level
				string levelString = RxGlobalAssets.s_hintsCSV.GetColString("level", row);
				string isMobileString = RxGlobalAssets.s_hintsCSV.GetColString("isMobile", row);
				
				// is it mobile build?
				bool isMobile = false;
				#if TARGET_MOBILE				
				isMobile = true;
				#else
				isMobile = false;
				#endif
				
				bool isAllowedToBeShown = false; // by level
				bool isAllowedToBeShown2 = false; // by being mobile or not
				
				{
					// Handle level string setting
					if (levelString == "-1") {
						// no level specified - always show
						isAllowedToBeShown = true;
					} else {
						// find current player
						var player = RxHeroLocal.FindPlayer();
						if (player != null) {
							// see if string specifies a single number
							int level = player.GetLevel();
							
							// split string by '|' character
							Array levelSplit = levelString.split("|");
							if (levelSplit.length == 1) {
								// single level
								if (PSConverter.AsInt(levelSplit[0]) == level)
									isAllowedToBeShown = true;
							} else if (levelSplit.length == 2) {
								// min and max levels, inclusive
								int minLevel = PSConverter.ToInt(levelSplit[0]);
								int maxLevel = PSConverter.ToInt(levelSplit[1]);
								if(minLevel <= level && maxLevel >= level)
									isAllowedToBeShown = true;
							}
						} else {
							// if there is no player instance, then pick a hint anyways
							isAllowedToBeShown = true;
						}
					}
				}

				
				{
					// Handle mobile string setting
					if (isMobileString == "-1") {
						// no mobile specified - always show
						isAllowedToBeShown2 = true;
					} else if (isMobile && isMobileString == "1") {
						isAllowedToBeShown2 = true;
					} else if (!isMobile && isMobileString == "0") {
						isAllowedToBeShown2 = true;
					}
				}
				
				
				if (isAllowedToBeShown)
				{
					if (isAllowedToBeShown2)
						availableHints.push(RxGlobalAssets.s_hintsCSV.GetColString("text", row));
				}
			}
			
			// get a random pick from the available hints
			if (availableHints.length > 0) 
			{
				// pick random index from set of available hints
				int randomIndex = RxRandomNumber.GetRandomIntegerInRange(0, PSConverter.ToInt(availableHints.length - 1d));
				m_hintField.SetLocaleId(PSConverter.ToString(availableHints[randomIndex]));
				
				// show only after set locale!
				m_hintField.visible = true;
			}
		}

	}
	
	private void OnMapLoadProgress(Event e) {
		if (m_loadingBar != null) {
			var uievent = e as RxUIEvent;
			m_loadingBar.AnimateToValue(PSConverter.AsNumber(uievent.data), 0.5);
		}
	}
	
	protected override void RunShowAnimation()
	{
		alpha = 0;
		Tween.to(this, SHOW_DURATION, new {alpha = 1, onComplete = new Action(OnShowAnimationComplete)});
	}
	
	protected override void RunHideAnimation()
	{
		Tween.to(this, HIDE_DURATION, new {alpha = 0, onComplete = new Action(OnHideAnimationComplete)});
	}

	protected override void OnAddedToStage()
	{
		base.OnAddedToStage();
		
		stage.addEventListener("loadProgress", OnMapLoadProgress);
	}

	protected override void OnRemovedFromStage()
	{
		base.OnRemovedFromStage();
		
		stage.removeEventListener("loadProgress", OnMapLoadProgress);
		
		if(m_splashImage != null)
		{
			m_splashImage.SetUrl(null);
			m_splashImage.removeEventListener(Event.COMPLETE, OnSplashImagedLoaded);
		}
				
		if (m_hintField != null)
			m_hintField.removeEventListener("resize", OnHintFieldResized);
			
		if(m_logo != null)
			m_logo.SetUrl(null);

		// A bug: if you quickly exit back to the menu after playing world boss
		// the splash screen doesn't display when you enter out game again.  This engine change should
		// fix the issue
		RxMain.instance.HideBootLogo();
	}
	
	protected virtual void OnSplashImagedLoaded(Event @event) 
	{
		RxMain.instance.HideBootLogo();
	}
	
	protected override void LayoutChildren()
	{
		base.LayoutChildren();
	
		// fix y position because hint text changed height by new text set
		if (m_hintField != null) {
			m_hintField.y = RxUI3DStage.instance.height * 0.5 - m_hintField.height - 20;
		}
	}
}
}
