/*
 * Builds the options panel, where the player changes language, gameplay display toggles, graphics
 * quality, sound and music, a mobile debug overlay, account login and logout, and the
 * blocked-player list. The constructor prepares the graphics quality choices and the language
 * flag, then loads the "options" layout, whose named parts RegisterSkinParts wires to fields and
 * handlers. UpdateView copies current values from local settings, sound channels, the renderer,
 * the account manager and the social service into the controls. It runs once the children exist
 * and again each time the panel is added to the stage. Click and selection handlers write the
 * chosen value back, and some also push it straight into live game objects.
 */
using game.ui;
using game.ui.core;
using game.ui.data;
using game.ui.events;
using game.graphics.away3d;
using game.ui3d.controls;
using System;
using _root;
namespace game.ui3d.dialogs
{
	/// <summary>
	/// Panel whose controls are found by skin part name in the "options" layout; every control
	/// field stays null until its part is defined, so later code null-checks them before use.
	/// </summary>
	public class RxOptionsDialog:RxPanel
	{
		public RxOptionsDialog()
		{
			// Scale and rotate around the panel's middle rather than a corner.
			this.transformCenter = "center";
			RxRenderer renderer = RxRenderer.GetInstance();
			int gqMaxRecommended = renderer.GetGraphicsQualityMaxRecommended();
			// Graphics quality choices exist only outside constrained mode and when the renderer
			// reports a recommended maximum of zero or more; otherwise the list stays null and
			// UpdateView later disables the dropdown.
			if(!renderer.IsConstrainedMode() && gqMaxRecommended >= 0 )
			{
				this.m_availableGraphicsQualities = new Vector<string>();
				this.m_availableGraphicsQualities.push("option_graphics_quality_min");
				this.m_availableGraphicsQualities.push("option_graphics_quality_low");
				this.m_availableGraphicsQualities.push("option_graphics_quality_medium");
				this.m_availableGraphicsQualities.push("option_graphics_quality_high");
				this.m_availableGraphicsQualities.push("option_graphics_quality_max");
				// Truncates the five labels so the highest offered entry is the recommended
				// maximum. For example, with GRAPHICS_QUALITY_MIN at 0 and a recommended max of 2,
				// the length becomes 3, keeping min, low and medium. Index i in this list stands
				// for quality level GRAPHICS_QUALITY_MIN + i.
				this.m_availableGraphicsQualities.length = (uint)(gqMaxRecommended - RxRenderer.GRAPHICS_QUALITY_MIN + 1);
			}
			// Language selection stays on unless the launch parameter is present and set to false;
			// a missing parameter counts as enabled.
			this.m_languageSelectionEnabled = !engine.core.RxLaunchParameters.Exists(LANGUAGE_SELECTION_ENABLED_PARAMETER_NAME) || engine.core.RxLaunchParameters.GetBoolean(LANGUAGE_SELECTION_ENABLED_PARAMETER_NAME);
			// Both fields above are read by the skin part delegates, so they are assigned before
			// the layout is created.
			this.CreateFromXFL("options", null, true, 0, true);
		}
		
		/// <summary>
		/// Registers, per named layout part, a setup delegate that localizes the part, stores it in
		/// a field where later code needs it, and attaches click or selection handlers.
		/// </summary>
		protected override void RegisterSkinParts()
		{
			this.DefineSkinPart("titleField", true, delegate(RxTextLabel element)
			{
				element.SetLocaleId("LABEL_OPTIONS", null, false);
			});
			this.DefineSkinPart("acceptButton", true, delegate(RxButton element)
			{
				element.SetLocaleId("button_label_okay", null);
				element.SetCallback(new Action(this.OnAcceptButtonClicked), null);
			});
			this.DefineSkinPart("closeButton", true, delegate(RxButton element)
			{
				element.SetCallback(new Action(this.OnCloseButtonClicked), null);
			});
			this.DefineSkinPart("reportBugButton", true, delegate(RxButton element)
			{
				element.SetLocaleId("option_report_bug", null);
				// The report bug button is hidden and disabled only when its launch parameter
				// exists and is false; when the parameter is absent, the button works and gets its
				// callback.
				if(engine.core.RxLaunchParameters.Exists(REPORT_BUG_ENABLED_PARAMETER_NAME) && !engine.core.RxLaunchParameters.GetBoolean(REPORT_BUG_ENABLED_PARAMETER_NAME))
				{
					element.visible = false;
					element.enabled = false;
				}
				else
				{
					element.SetCallback(new Action(this.OnReportBugButtonClicked), null);
				}
			});
			// LANGUAGE
			this.DefineSkinPart("languageHeaderField", true, delegate(RxTextLabel element)
			{
				element.SetLocaleId("label_options_header_language", null, false);
				// The language header and description follow the same flag as the dropdown, so the
				// whole language section hides together.
				element.visible = this.m_languageSelectionEnabled;
			});
			this.DefineSkinPart("languageDropdownLabel", true, delegate(RxTextLabel element)
			{
				element.SetLocaleId("label_options_description", null, false);
				element.visible = this.m_languageSelectionEnabled;
			});
			this.DefineSkinPart("languageDropdown", true, delegate(RxDropdownMenu element)
			{
				this.m_languageDropdown = element;
				// When language selection is off, the dropdown is kept in the field but hidden and
				// given no listeners, and OnAddedToStage also skips it.
				if(!this.m_languageSelectionEnabled)
				{
					this.m_languageDropdown.visible = false;
				}
				else
				{
					this.m_languageDropdown.addEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(this.OnLanguageSelected), false, 0, true);
					this.m_languageDropdown.addEventListener("open", new Action<flash.events.Event>(this.OnLanguageDropdownToggled), false, 0, true);
					this.m_languageDropdown.addEventListener("close", new Action<flash.events.Event>(this.OnLanguageDropdownToggled), false, 0, true);
					this.m_languageDropdown.SetUpdateButtonOnSelection(true);
					this.m_languageDropdown.SetSizeToContent(true);
					string btnLabelId = "label_language_english";
					
					//figure out which label to use
					string locale = game.localization.RxLocalizationManager.GetLocale();
					// Maps the current locale to the label id shown on the dropdown button; any
					// locale not listed falls back to the English label.
					switch(locale)
					{
						case game.localization.RxLocalizationManager.LANGUAGE_ENGLISH:
							btnLabelId = "label_language_english";
							break;
						case game.localization.RxLocalizationManager.LANGUAGE_FRENCH:
							btnLabelId = "label_language_french";
							break;
						case game.localization.RxLocalizationManager.LANGUAGE_GERMAN:
							btnLabelId = "label_language_german";
							break;
						case game.localization.RxLocalizationManager.LANGUAGE_RUSSIAN:
							btnLabelId = "label_language_russian";
							break;
						case game.localization.RxLocalizationManager.LANGUAGE_TRADITIONAL_CHINESE:
							btnLabelId = "label_language_chinese_traditional";
							break;
						default:
							btnLabelId = "label_language_english";
							break;
					}
					//build dropdown options based on supported languages
					Vector<string> dropdownLabels = new Vector<string>();
					// The dropdown entries are the label ids themselves, added in a fixed order
					// for each supported language found in the available list. A null list offers
					// English alone, and an empty list offers nothing.
					_root.Array availableLangs = game.localization.RxLocalizationManager.GetAvailableLanguages();
					if( availableLangs == null )
					{
						dropdownLabels.push("label_language_english");
					}
					else
					{
						if(availableLangs.indexOf(game.localization.RxLocalizationManager.LANGUAGE_ENGLISH) != -1)
						{
							dropdownLabels.push("label_language_english");
						}
						if(availableLangs.indexOf(game.localization.RxLocalizationManager.LANGUAGE_FRENCH) != -1)
						{
							dropdownLabels.push("label_language_french");
						}
						if(availableLangs.indexOf(game.localization.RxLocalizationManager.LANGUAGE_GERMAN) != -1)
						{
							dropdownLabels.push("label_language_german");
						}
						if(availableLangs.indexOf(game.localization.RxLocalizationManager.LANGUAGE_RUSSIAN) != -1)
						{
							dropdownLabels.push("label_language_russian");
						}
						if(availableLangs.indexOf(game.localization.RxLocalizationManager.LANGUAGE_TRADITIONAL_CHINESE) != -1)
						{
							dropdownLabels.push("label_language_chinese_traditional");
						}
					}
					
					// if the old language selection is no longer available default to English
					if(dropdownLabels.indexOf(btnLabelId) == -1)
					{
						btnLabelId = "label_language_english"; //sets the value to English if the locale is not in the collection
					}
					
					m_languageDropdown.SetButtonLocaleId(btnLabelId);

					
					// OnLanguageSelected reads these same label strings back through
					// GetSelectedData and maps them to locales.
					this.m_languageDropdown.SetDataProvider(new RxArrayCollection(dropdownLabels));
				}
			});
			// GAME OPTIONS
			this.DefineSkinPart("gameOptionsHeaderField", true, delegate(RxTextLabel element)
			{
				element.SetLocaleId("label_options_header_performance", null, false);
			});
			this.DefineSkinPart("waypointsCheckBox", true, delegate(RxToggleButton element)
			{
				this.m_waypointsCheckBox = element;
				this.m_waypointsCheckBox.SetHideIconWhenUnselected(true);
				// Every checkbox follows the same pattern: the icon hides when unchecked, and the
				// click handler reads the new toggled state to store it.
				this.m_waypointsCheckBox.SetCallback(new Action(this.OnWaypointsButtonClicked), null);
				this.m_waypointsCheckBox.SetLocaleId("label_options_waypoints");
			});
			this.DefineSkinPart("combatTextCheckBox", true, delegate(RxToggleButton element)
			{
				this.m_combatTextCheckBox = element;
				this.m_combatTextCheckBox.SetHideIconWhenUnselected(true);
				this.m_combatTextCheckBox.SetCallback(new Action(this.OnCombatTextButtonClicked), null);
				this.m_combatTextCheckBox.SetLocaleId("label_options_combat_text");
			});
			this.DefineSkinPart("enemyHealthBarsCheckBox", true, delegate(RxToggleButton element)
			{
				this.m_enemyHealthBarsCheckBox = element;
				this.m_enemyHealthBarsCheckBox.SetHideIconWhenUnselected(true);
				this.m_enemyHealthBarsCheckBox.SetCallback(new Action(this.OnEnemyHealthBarsButtonClicked), null);
				this.m_enemyHealthBarsCheckBox.SetLocaleId("label_options_life_bars");
			});
			this.DefineSkinPart("showTextAboveHeadCheckBox", true, delegate(RxToggleButton element)
			{
				this.m_showTextAboveCheckBox = element;
				this.m_showTextAboveCheckBox.SetHideIconWhenUnselected(true);
				this.m_showTextAboveCheckBox.SetCallback(new Action(this.OnShowTextAboveHeadButtonClicked), null);
				this.m_showTextAboveCheckBox.SetLocaleId("label_options_show_above_text");
			});
			this.DefineSkinPart("counterAttackCheckBox", true, delegate(RxToggleButton element)
			{
				this.m_counterAttackCheckBox = element;
				this.m_counterAttackCheckBox.SetHideIconWhenUnselected(true);
				this.m_counterAttackCheckBox.SetCallback(new Action(this.OnCounterAttackButtonClicked), null);
				this.m_counterAttackCheckBox.SetLocaleId("label_options_counter_attack");
			});
			this.DefineSkinPart("graphicsQualityLabel", true, delegate(RxTextLabel element)
			{
				element.SetLocaleId("label_options_graphics_quality", null, false);
			});
			this.DefineSkinPart("graphicsQualityDropdown", true, delegate(RxDropdownMenu element)
			{
				this.m_graphicsQualityDropdown = element;
				this.m_graphicsQualityDropdown.addEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(this.OnGraphicsQualitySelected), false, 0, true);
				this.m_graphicsQualityDropdown.SetUpdateButtonOnSelection(true);
				this.m_graphicsQualityDropdown.SetSizeToContent(true);
				// The provider is the list built in the constructor, which may be null; UpdateView
				// then disables the dropdown rather than relying on its contents.
				this.m_graphicsQualityDropdown.SetDataProvider(new RxArrayCollection(this.m_availableGraphicsQualities));
			});
			// SOUND
			this.DefineSkinPart("soundHeaderField", true, delegate(RxTextLabel element)
			{
				element.SetLocaleId("label_options_header_sound", null, false);
			});
			this.DefineSkinPart("soundCheckBox", true, delegate(RxToggleButton element)
			{
				this.m_soundCheckBox = element;
				this.m_soundCheckBox.SetHideIconWhenUnselected(true);
				this.m_soundCheckBox.SetCallback(new Action(this.OnSoundButtonClicked), null);
				this.m_soundCheckBox.SetLocaleId("label_options_enable_sound");
			});
			this.DefineSkinPart("musicCheckBox", true, delegate(RxToggleButton element)
			{
				this.m_musicCheckBox = element;
				this.m_musicCheckBox.SetHideIconWhenUnselected(true);
				this.m_musicCheckBox.SetCallback(new Action(this.OnMusicButtonClicked), null);
				this.m_musicCheckBox.SetLocaleId("label_options_enable_music");
			});
			
			this.DefineSkinPart("showDebugButton", true, delegate(RxToggleButton element)
			{
				this.m_showDebugButton = element;
				this.m_showDebugButton.SetHideIconWhenUnselected(true);
				// This label is set as literal text, unlike the other controls, which use locale
				// ids.
				this.m_showDebugButton.SetLabel("Show Debug");
				this.m_showDebugButton.SetCallback(new Action(this.OnShowDebugButtonClicked), null);
			});
			
			this.DefineSkinPart("accountHeaderLabel", true, delegate(RxTextLabel element)
			{
				element.SetLocaleId("label_options_header_account");
			});
			this.DefineSkinPart("accountConnectLabel", true, delegate(RxTextLabel element)
			{
				this.m_accountConnectLabel = element;
			});
			this.DefineSkinPart("fbLogInButton", true, delegate(RxButton element)
			{
				this.m_fbLogInButton = element;
				m_fbLogInButton.SetLocaleId("options_fb_login_btn_label");
				m_fbLogInButton.SetCallback(OnFBLogInButtonClick);
				// Initial visibility comes from feature settings; UpdateView recomputes it from
				// the login state.
				m_fbLogInButton.visible = game.core.RxFeatureSettings.ShowFBLoginButton();
			});
			this.DefineSkinPart("rgLogInButton", true, delegate(RxButton element)
			{
				this.m_rgLogInButton = element;
				m_rgLogInButton.SetLocaleId("options_rg_login_btn_label");
				m_rgLogInButton.SetCallback(OnRGLogInButtonClick);
				m_rgLogInButton.visible = game.core.RxFeatureSettings.ShowRGLoginButton();
			});
			this.DefineSkinPart("login101XPButton", true, delegate(RxButton element)
			{
				this.m_101xpLogInButton = element;
				m_101xpLogInButton.SetLocaleId("label_connect_101xp");
				m_101xpLogInButton.SetCallback(On101XPLogInButtonClick);
				m_101xpLogInButton.visible = game.core.RxFeatureSettings.Show101XPLoginButton();
			});
			this.DefineSkinPart("logOutButton", true, delegate(RxButton element)
			{
				this.m_logOutButton = element;
				m_logOutButton.SetLocaleId("options_log_out_btn_label");
				m_logOutButton.SetCallback(OnLogOutButtonClick);
			});
			//SOCIAL
			this.DefineSkinPart("socialHeaderField", true, delegate(RxTextLabel element)
			{
				element.SetLocaleId("label_options_header_social", null, false);
			});
			this.DefineSkinPart("unblockPlayersButton", true, delegate(RxButton element)
			{
				this.m_unblockButton = element;
				m_unblockButton.SetLocaleId("option_unblock_players");
				m_unblockButton.SetCallback(new Action(this.OnUnblockPlayersButtonClicked), null);
			});
		}
		/// <summary>
		/// The view is filled from data only when the layout parts were built successfully.
		/// </summary>
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if( success )
			{
				this.UpdateView();
			}
		}
		/// <summary>
		/// Registers the dropdown listeners again because OnRemovedFromStage removes them; the view
		/// is then refreshed so values changed elsewhere while hidden show up.
		/// </summary>
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			// The language listeners are added only while language selection is enabled, matching
			// the setup in RegisterSkinParts.
			if (this.m_languageDropdown != null && this.m_languageSelectionEnabled)
			{
				this.m_languageDropdown.addEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(this.OnLanguageSelected), false, 0, true);
				this.m_languageDropdown.addEventListener("open", new Action<flash.events.Event>(this.OnLanguageDropdownToggled), false, 0, true);
				this.m_languageDropdown.addEventListener("close", new Action<flash.events.Event>(this.OnLanguageDropdownToggled), false, 0, true);
			}
			if (this.m_graphicsQualityDropdown != null)
			{
				this.m_graphicsQualityDropdown.addEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(this.OnGraphicsQualitySelected), false, 0, true);
			}
			this.UpdateView();
		}
		/// <summary>
		/// Detaches the dropdown listeners before the base removal runs.
		/// </summary>
		protected override void OnRemovedFromStage()
		{
			if (this.m_languageDropdown != null)
			{
				this.m_languageDropdown.removeEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(this.OnLanguageSelected), false);
				this.m_languageDropdown.removeEventListener("open", new Action<flash.events.Event>(this.OnLanguageDropdownToggled), false);
				this.m_languageDropdown.removeEventListener("close", new Action<flash.events.Event>(this.OnLanguageDropdownToggled), false);
			}
			if (this.m_graphicsQualityDropdown != null)
			{
				this.m_graphicsQualityDropdown.removeEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(this.OnGraphicsQualitySelected), false);
			}
			base.OnRemovedFromStage();
		}
		
		// Update view from data.
		private void UpdateView()
		{
			// Does nothing until the layout parts exist, so calls from OnAddedToStage before
			// creation finishes are harmless.
			if (this.m_childrenCreated)
			{
				if (this.stage != null)
				{
					engine.core.RxLog.Info("RxOptionsDialog: shown");
				}
				if (this.m_soundCheckBox != null)
				{
					// Channel 0 drives the sound checkbox and channel 1 the music checkbox; a
					// checked box means the channel is not muted.
					this.m_soundCheckBox.toggled = !engine.sound.RxSoundChannel.IsMute(0);
				}
				if (this.m_musicCheckBox != null)
				{
					this.m_musicCheckBox.toggled = !engine.sound.RxSoundChannel.IsMute(1);
				}
				if(this.m_waypointsCheckBox != null)
				{
					this.m_waypointsCheckBox.toggled = game.core.RxLocalSettings.GetBoolean("showWaypoints");
				}
				if (this.m_combatTextCheckBox != null)
				{
					// Combat text and enemy health bars are stored inverted: the checkbox shows
					// the negation of the setting, and their click handlers store the negation of
					// the checkbox, so a true setting appears unchecked.
					this.m_combatTextCheckBox.toggled = !game.core.RxLocalSettings.GetBoolean("combatText");
				}
				if (this.m_enemyHealthBarsCheckBox != null)
				{
					this.m_enemyHealthBarsCheckBox.toggled = !game.core.RxLocalSettings.GetBoolean("enemyLifeBars");
				}
				if( this.m_counterAttackCheckBox != null )
				{
					this.m_counterAttackCheckBox.toggled = game.core.RxLocalSettings.GetBoolean("counterAutoAttack");
				}
				if( this.m_showTextAboveCheckBox != null )
				{
					this.m_showTextAboveCheckBox.toggled = game.core.RxLocalSettings.GetBoolean("textAboveHead");
				}
				if (this.m_graphicsQualityDropdown != null)
				{
					// Without quality choices, the dropdown shows the minimum label and is
					// disabled; otherwise its button shows the label for the renderer's current
					// level.
					if(this.m_availableGraphicsQualities == null || this.m_availableGraphicsQualities.length == 0)
					{
						this.m_graphicsQualityDropdown.SetButtonLocaleId("option_graphics_quality_min");
						this.m_graphicsQualityDropdown.SetEnabled(false, true);
					}
					else
					{
						// GetLabelForActiveSetting returns null when the current level lies
						// outside the offered list.
						this.m_graphicsQualityDropdown.SetButtonLocaleId(this.GetLabelForActiveSetting());
						this.m_graphicsQualityDropdown.SetEnabled(true, true);
					}
				}
				if( this.m_showDebugButton != null )
				{
					// The debug toggle appears only on mobile targets when the transaction server
					// allows the debug panel, and its checked state comes from the stored setting.
					m_showDebugButton.visible = engine.core.RxTarget.IsMobile() && game.network.RxTransactionServer.instance.AllowDebugPanelDisplay();
					m_showDebugButton.toggled = game.core.RxLocalSettings.GetBoolean("mobileDebugUi");
				}
				// The account section updates only when the FB login button, the logout button,
				// the connect label and at least one of the RG or 101XP login buttons all exist.
				if( this.m_fbLogInButton != null && ( m_rgLogInButton != null || m_101xpLogInButton != null) && this.m_logOutButton != null && this.m_accountConnectLabel != null )
				{
					bool rgEnabled = engine.core.RxLaunchParameters.GetBoolean("torvaTorLoginEnabled");
					bool pxpEnabled = engine.core.RxLaunchParameters.GetBoolean("enable_101xp_login");
					
					// Logged in: all login buttons hide, logout shows, and the label shows the
					// account type in upper case. A null type is passed through unchanged.
					if( game.core.RxAccountManager.instance.IsLoggedIn() )
					{
						m_fbLogInButton.visible = false;
						if( m_rgLogInButton != null )
						{
							m_rgLogInButton.visible = false;							
						}
						if( m_101xpLogInButton != null )
						{
							m_101xpLogInButton.visible = false;
						}
						m_logOutButton.visible = true;
						string accountType = game.core.RxAccountManager.instance.GetCurrentAccountType();
						if( accountType != null )
						{
							accountType = accountType.toUpperCase();
						}
						m_accountConnectLabel.SetLocaleId("options_account_logged_in_label", new _root.Array(accountType), false);
					}
					else
					{
						// Logged out: each login button follows its feature setting, and the RG
						// button also needs its launch parameter.
						m_fbLogInButton.visible = game.core.RxFeatureSettings.ShowFBLoginButton();
						if( m_rgLogInButton != null )
						{
							m_rgLogInButton.visible = game.core.RxFeatureSettings.ShowRGLoginButton() && rgEnabled;							
						}
						if(m_101xpLogInButton != null)
						{
							m_101xpLogInButton.visible = game.core.RxFeatureSettings.Show101XPLoginButton();
						}
						m_logOutButton.visible = false;
						m_accountConnectLabel.SetLocaleId("options_account_logged_out_label");
						// With the FB button hidden, the RG and 101XP buttons move to the logout
						// button's x position; the logout button is hidden in this branch, so that
						// slot is free.
						if(!game.core.RxFeatureSettings.ShowFBLoginButton())
						{
							if(m_rgLogInButton != null)
							{
								m_rgLogInButton.x = m_logOutButton.x;
							}
							if(m_101xpLogInButton != null)
							{
								m_101xpLogInButton.x = m_logOutButton.x;
							}
						}
					}
					// This repositioning runs whether or not the player is logged in. When the RG
					// launch parameter is false and the 101XP option is off or has no button, the
					// FB button takes the logout button's x position.
					if(!rgEnabled)
					{
						if(!pxpEnabled || m_101xpLogInButton == null)
						{
							m_fbLogInButton.x = m_logOutButton.x;
						}
					}
				}
				if( m_unblockButton != null )
				{
					_root.Array blockedPlayers = engine.social.RxSocial.instance.GetBlockedPlayers();
					// Unblocking is offered only when the social service returns a non-empty
					// blocked list; a null list counts as empty.
					m_unblockButton.SetEnabled(blockedPlayers != null && blockedPlayers.length > 0, true);
				}
			}
		}
		
		// Handlers.
		private void OnShowTextAboveHeadButtonClicked()
		{
			engine.core.RxLog.Debug("TEXT ABOVE HEAD IS ENABLED? " + this.m_showTextAboveCheckBox.toggled);
			// Stores the setting and refreshes the local hero's name label so the change is
			// visible immediately; with no local hero, only the setting is saved.
			game.core.RxLocalSettings.SetBoolean("textAboveHead", this.m_showTextAboveCheckBox.toggled);
			game.actor.RxHeroLocal player = game.actor.RxHeroLocal.FindPlayer();
			if (player != null)
			{
				player.ShowLocalNameLabel();
			}
		}
		private void OnEnemyHealthBarsButtonClicked()
		{
			// Stores the inverted value to match UpdateView, then broadcasts a settings-changed
			// message so entities can react without a restart.
			game.core.RxLocalSettings.SetBoolean("enemyLifeBars", !this.m_enemyHealthBarsCheckBox.toggled);
			game.core.RxEntity.BroadcastMessage(new game.core.RxMessage_LocalSettingChanged());
		}
		private void OnCounterAttackButtonClicked()
		{
			game.core.RxLocalSettings.SetBoolean("counterAutoAttack", this.m_counterAttackCheckBox.toggled);
			
			// apply setting instantly, don't wait for the local hero to be re-created
			game.actor.RxHeroLocal player = game.actor.RxHeroLocal.FindPlayer();
			if( player != null )
			{
				// Pushes the option into the existing hero's controller because the stored setting
				// alone would apply only once the hero is created again.
				player.GetController().SetAutoCounterAttackOption(this.m_counterAttackCheckBox.toggled);
			}
		}
		private void OnCombatTextButtonClicked()
		{
			// Inverted storage like enemy health bars; no message is broadcast, so only code that
			// reads the setting later sees the change.
			game.core.RxLocalSettings.SetBoolean("combatText", !this.m_combatTextCheckBox.toggled);
		}
		private void OnWaypointsButtonClicked()
		{
			game.core.RxLocalSettings.SetBoolean("showWaypoints", this.m_waypointsCheckBox.toggled);
			// The dispatcher may not exist outside a running game, so the waypoint arrow refresh
			// is skipped then.
			if(game.core.RxGameEventDispatcher.instance != null)
			{
				game.core.RxGameEventDispatcher.instance.OnToggleWayfindingArrow();
			}
		}
		private void OnSoundButtonClicked()
		{
			RxUI.SetSoundEnabled(this.m_soundCheckBox.toggled);
		}
		private void OnMusicButtonClicked()
		{
			RxUI.SetMusicEnabled(this.m_musicCheckBox.toggled, true);
		}
		private void OnShowDebugButtonClicked()
		{
			game.core.RxLocalSettings.SetBoolean("mobileDebugUi", this.m_showDebugButton.toggled);
			game.ui3d.hud.RxHud hud = game.ui3d.core.RxUI3DStage.instance.GetHud();
			// The HUD may be absent, in which case only the stored setting changes.
			if(hud != null){
				hud.UpdateMobileDebugUI();
			}
		}

		/// <summary>
		/// Starts a two-step confirmation. Auto-close is off so the same alert can be reused to
		/// show the result.
		/// </summary>
		protected virtual void OnUnblockPlayersButtonClicked()
		{
			RxAlert alert = new RxAlert();
			alert.ConfigureButtonVisiblity(true, true, false, false, 1);
			alert.SetAcceptButtonLabel("button_label_unblock");
			alert.SetTitleId("dialog_unblock_all_players_title");
			alert.SetMessageId("dialog_unblock_all_players_message");
			alert.SetButtonClickCallback(OnUnblockConfirmationButtonClicked);
			alert.SetAutoCloseOnButtonClick(false);
			alert.ShowModal();
		}

		private void OnUnblockConfirmationButtonClicked(RxAlert alert, int result)
		{
			// Result 0 (the accept button) unblocks everyone, then turns the open alert into a
			// single-button success message with a new callback. Any other result closes it.
			if(result == 0)
			{
				engine.social.RxSocial.instance.UnblockAllPlayers();
				alert.ConfigureButtonVisiblity(true, false, false, false, 0);
				alert.SetAcceptButtonLabel("LABEL_OK");
				alert.SetMessageId("dialog_unblock_all_players_message_success");
				alert.SetButtonClickCallback(OnUnblockConfirmationButtonClicked2);
			}
			else
			{
				alert.Hide(false);
			}
		}

		private void OnUnblockConfirmationButtonClicked2(RxAlert alert, int result)
		{
			alert.Hide(false);
			// Refreshes the view so the unblock button becomes disabled now that the blocked list
			// is empty.
			this.UpdateView();
		}

		protected virtual void OnCloseButtonClicked()
		{
			this.Hide(false);
		}
		protected virtual void OnCancelButtonClicked()
		{
			this.Hide(false);
		}
		protected virtual void OnAcceptButtonClicked()
		{
			this.Hide(false);
		}
		/// <summary>
		/// Hides the options panel after toggling the bug panel so the two do not stay open
		/// together.
		/// </summary>
		protected virtual void OnReportBugButtonClicked()
		{
			game.ui3d.core.Rx3DDialogManager.instance.ToggleBugPanel();
			this.Hide(false);
		}

		protected virtual void OnLanguageSelected(RxUISelectionEvent @event)
		{
			if (this.m_languageDropdown != null)
			{
				// The selected item is the label id string given as the data provider; an unknown
				// or null selection sets the English locale.
				string selectedLanguage = this.m_languageDropdown.GetSelectedData() as string;
				if (selectedLanguage == "label_language_english")
				{
					game.localization.RxLocalizationManager.SetLocale(game.localization.RxLocalizationManager.LANGUAGE_ENGLISH);
				}
				else if (selectedLanguage == "label_language_french")
				{
					game.localization.RxLocalizationManager.SetLocale(game.localization.RxLocalizationManager.LANGUAGE_FRENCH);
				}
				else if (selectedLanguage == "label_language_german")
				{
					game.localization.RxLocalizationManager.SetLocale(game.localization.RxLocalizationManager.LANGUAGE_GERMAN);
				}
				else if (selectedLanguage == "label_language_russian")
				{
					game.localization.RxLocalizationManager.SetLocale(game.localization.RxLocalizationManager.LANGUAGE_RUSSIAN);
				}
				else if (selectedLanguage == "label_language_chinese_traditional")
				{
					game.localization.RxLocalizationManager.SetLocale(game.localization.RxLocalizationManager.LANGUAGE_TRADITIONAL_CHINESE);
				}
				else
				{
					game.localization.RxLocalizationManager.SetLocale(game.localization.RxLocalizationManager.LANGUAGE_ENGLISH);
				}
			}
		}
		protected virtual void OnGraphicsQualitySelected(RxUISelectionEvent @event)
		{
			if (this.m_graphicsQualityDropdown != null)
			{
				int nweQualityLevel;
				RxRenderer renderer = RxRenderer.GetInstance();
				// Constrained mode always applies the minimum level, whatever was picked.
				if(renderer.IsConstrainedMode())
				{
					nweQualityLevel = RxRenderer.GRAPHICS_QUALITY_MIN;
				}
				else
				{
					string selectedGraphicsQuality = this.m_graphicsQualityDropdown.GetSelectedData() as string;
					// Turns the list index back into a level. For example, picking the third entry
					// (index 2) gives GRAPHICS_QUALITY_MIN + 2. A level above the renderer's
					// recommended maximum resets to the minimum.
					nweQualityLevel = RxRenderer.GRAPHICS_QUALITY_MIN + (int)this.m_availableGraphicsQualities.indexOf(selectedGraphicsQuality);
					if(nweQualityLevel > renderer.GetGraphicsQualityMaxRecommended())
					{
						nweQualityLevel = RxRenderer.GRAPHICS_QUALITY_MIN;
					}
				}
				renderer.SetGraphicsQuality(nweQualityLevel);

			}
		}
		
		
		
		private void OnFBLogInButtonClick()
		{
			// Each login button passes its own provider string; all three share OnLoginComplete.
			game.core.RxAccountManager.instance.Login(new Action<bool, bool>(this.OnLoginComplete), "facebook", null, null);
		}
		
		private void OnRGLogInButtonClick()
		{
			game.core.RxAccountManager.instance.Login(new Action<bool, bool>(this.OnLoginComplete), "rumble", null, null);			
		}
		
		private void On101XPLogInButtonClick()
		{
			game.core.RxAccountManager.instance.Login(new Action<bool, bool>(this.OnLoginComplete), "101xp", null, null);
		}
		
		/// <summary>
		/// Success closes the options panel. A failure that was not canceled shows a non-modal
		/// alert with the FB failure message for every provider. A cancel does nothing.
		/// </summary>
		private void OnLoginComplete(bool success, bool canceled)
		{
			if(success)
			{
				this.Hide(false);				
			}
			else if( !canceled )
			{
				RxAlert alert = new RxAlert();
				alert.SetTitleId("login_dialog_login_failed_title");
				alert.SetMessageId("login_dialog_fb_login_failed_msg");
				alert.ConfigureButtonVisiblity(true, false, false, true, 0);
				alert.SetAcceptButtonLabel("LABEL_OK");
				alert.SetAutoCloseOnButtonClick(true);
				alert.Show(false);
			}
		}
		
		private void OnLogOutButtonClick()
		{
			RxAlert alert = new RxAlert();
			alert.SetMessageId("options_dialog_confirm_logout_message");
			alert.SetTitleId("options_dialog_confirm_logout_title");
			alert.ConfigureButtonVisiblity(true, true, false, true, 0);
			alert.SetAcceptButtonLabel("LABEL_YES");
			alert.SetDeclineButtonLabel("LABEL_NO");
			alert.ConfigureButtonVisiblity(true, true, false, false, -1);
			alert.SetAutoCloseOnButtonClick(true);
			// Button index 0 is the accept button, labeled yes; only it logs out. The alert closes
			// itself after any button.
			alert.SetButtonClickCallback(delegate(RxDialog dialog, int btnIndex)
			{
				if( btnIndex == 0)
				{ 
					game.core.RxAccountManager.instance.Logout(true);
				}
			});
			alert.ShowModal(false, true);
		}
		
		// Private.
		private string GetLabelForActiveSetting()
		{
			RxRenderer renderer = RxRenderer.GetInstance();
			int offsetQuality = renderer.GetGraphicsQuality() - RxRenderer.GRAPHICS_QUALITY_MIN;
			if(offsetQuality >= 0 && offsetQuality < this.m_availableGraphicsQualities.length)
			{
				return this.m_availableGraphicsQualities[offsetQuality];
			}
			return null;
		}

		/// <summary>
		/// Runs on both the open and close events: it resets the dropdown tooltip and logs which
		/// event occurred.
		/// </summary>
		protected virtual void OnLanguageDropdownToggled(flash.events.Event @event)
		{
			if (this.m_languageDropdown != null)
			{
				this.m_languageDropdown.SetTooltip(null, "top", null, null, null, null, -1, 0.4, 0u);
				engine.core.RxLog.Info("RxOptionsDialog: language list " + @event.type);
			}
		}
		/// <summary>
		/// Adds nothing to the base rendering.
		/// </summary>
		public override void Render(game.ui3d.graphics.utils.RxUIRenderState renderState, bool layoutOnly)
		{
			base.Render(renderState, layoutOnly);
		}
		
		// Private.
		private const string REPORT_BUG_ENABLED_PARAMETER_NAME = "kr_options_report_bug_enabled";
		/// <summary>
		/// Launch parameter that turns off the language section when present and false.
		/// </summary>
		private const string LANGUAGE_SELECTION_ENABLED_PARAMETER_NAME = "kr_options_language_selection_enabled";
		private RxDropdownMenu m_languageDropdown;
		private RxToggleButton m_waypointsCheckBox;
		private RxToggleButton m_combatTextCheckBox;
		private RxToggleButton m_enemyHealthBarsCheckBox;
		private RxToggleButton m_counterAttackCheckBox;
		private RxToggleButton m_showTextAboveCheckBox;
		private RxDropdownMenu m_graphicsQualityDropdown;
		private RxToggleButton m_soundCheckBox;
		private RxToggleButton m_musicCheckBox;
		private RxToggleButton m_showDebugButton;
		private RxTextLabel m_accountConnectLabel;
		private RxButton m_fbLogInButton;
		private RxButton m_rgLogInButton;
		private RxButton m_101xpLogInButton;
		private RxButton m_logOutButton;
		private RxButton m_unblockButton;
		/// <summary>
		/// Starts true but is always replaced in the constructor before the layout is built.
		/// </summary>
		private bool m_languageSelectionEnabled = true;
		/// <summary>
		/// Quality label ids in ascending order, index i meaning level GRAPHICS_QUALITY_MIN + i;
		/// null in constrained mode or without a recommended maximum.
		/// </summary>
		private Vector<string> m_availableGraphicsQualities;
	}
}
