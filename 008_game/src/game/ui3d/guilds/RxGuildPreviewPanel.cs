/*
 * Sets up the guild preview tab. As skin parts load, it binds the find and create buttons to
 * callbacks from the caller and sets label locale ids. It also hides parts according to launch
 * parameters and wires the info button to open RxGuildPreviewRewardsPanel. Callbacks are bound
 * during part loading and again in the constructor, because parts load before the constructor
 * stores them.
 */
using System;
using PlayScript;
using game.ui3d.core;
using game.ui3d.controls;
using flash.events;
using flash.display;
using engine.core;
using game.ui;



namespace game.ui3d.guilds
{
	public class RxGuildPreviewPanel : RxGuildBaseTabPanel
	{
		private RxButton m_rewardButton;
		private RxButton m_findButton;
		private System.Delegate m_findFunction;

		private RxButton m_createButton;
		private System.Delegate m_createFunction;

		public RxGuildPreviewPanel(System.Delegate findCallback, System.Delegate createCallback) : base("panels/PreviewPanel", null)
		{
			m_findFunction = findCallback;
			m_createFunction = createCallback;
			// The layout is built in the base constructor (from the loaded file), before the callbacks are kept.
			if (m_findButton != null) m_findButton.SetCallback(m_findFunction, null);
			if (m_createButton != null) m_createButton.SetCallback(m_createFunction, null);
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element )
		{
			base.OnSkinPartAdded(name,element);

			if (name == "findGuild") {
				m_findButton = element as RxButton;
				// The friends label is used only when the parameter exists and is true; a missing
				// parameter gives the default find-guild label.
				var buttonDescKey = RxLaunchParameters.Exists("guild_preview_find_friend_search") && RxLaunchParameters.GetBoolean("guild_preview_find_friend_search") ? "button_label_friends_guild" : "button_label_preview_find_guild";
				m_findButton.SetLocaleId( buttonDescKey );
				m_findButton.SetCallback(m_findFunction, null);
				// Hidden only when the parameter exists and is false, so a missing parameter
				// leaves the button shown; the inset below follows the same rule.
				if (RxLaunchParameters.Exists("find_guild_enabled") && !RxLaunchParameters.GetBoolean("find_guild_enabled")) { 
					m_findButton.visible = false;
				}
			} else if (name == "findGuildButtonInset") {
				if (RxLaunchParameters.Exists("find_guild_enabled") && !RxLaunchParameters.GetBoolean("find_guild_enabled")) { 
					element.visible = false;
				}
			} else if (name == "createGuild") {
				m_createButton = element as RxButton;
				m_createButton.SetCallback(m_createFunction, null);
				m_createButton.SetLocaleId("button_label_preview_create_guild");
				
			} else if (name == "info01") {
				m_rewardButton = element as RxButton;
				// The info button opens a fresh rewards panel as a modal each time it is pressed.
				m_rewardButton.SetCallback(new System.Action(ShowRewards), null);

			} else if(name == "info02") {
				element.visible = false;
			
			} else if(name == "previewText01") {
				(element as RxTextLabel).SetLocaleId("guild_preview_panel_01");
			} else if(name == "previewText02") {
				(element as RxTextLabel).SetLocaleId("guild_preview_panel_02");
			} else if(name == "previewText03") {
				(element as RxTextLabel).SetLocaleId("guild_preview_panel_03");
			}
		}

		private void ShowRewards()
		{
			var rewardsPanel = new RxGuildPreviewRewardsPanel();
			rewardsPanel.ShowModal();
		}
	}
}
