/*
 * A guild emblem picker loaded from the "panels/EditEmblemPanel" layout. Each time it is shown,
 * plainly or modally, it reads the player's current guild, loads that guild's icon and selects the
 * matching cell in the icon grid. The submit button translates the selected grid cell back to an
 * icon and sends it through RxGuildManager.UpdateEmblemRequest. The panel closes only when that
 * request is accepted.
 */
using engine.social;
using flash.display;
using flash.events;
using game.localization;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;
using PlayScript;
using System;
namespace game.ui3d.guilds{
	public class RxGuildEditEmblem : RxGuildBaseEditPanel
	{
		public RxGuildEditEmblem (bool createFrame = false, bool animateShowAndHide = true, Delegate callback = null) : base ("panels/EditEmblemPanel")
		{}
		
		/// <summary>
		/// Refreshes from the current guild after the base show, so the grid matches the stored
		/// emblem each time the panel opens.
		/// </summary>
		public override void Show (bool animate = true, int targetLayer = -1, bool checkForEnvironmentClicks = false, int childIndex = -1)
		{
			base.Show (animate, targetLayer, checkForEnvironmentClicks, childIndex);
			OnShow ();
		}

		override public void ShowModal (bool animate = true, bool topLayer = false, int childIndex = -1, bool dismissOnMouseShieldClick = false)
		{
			base.ShowModal (animate, topLayer, childIndex, dismissOnMouseShieldClick);
			OnShow ();
		}

		private void OnShow ()
		{
			RxGuildData guild = RxGuildManager.instance.GetMyGuild ();
			UpdateData (guild, true);
		}

		/// <summary>
		/// Places the panel at the stage center, cast to int. For example, a 1280 by 720 stage
		/// gives x = 640, y = 360.
		/// </summary>
		override protected void PositionDialog ()
		{
			x = ( int )(RxUI.stageWidth * 0.5);
			y = ( int )(RxUI.stageHeight * 0.5);
		}

		/// <summary>
		/// A null guild leaves the icon and grid unchanged. An icon with no grid cell gives a
		/// negative index and falls back to cell 0.
		/// </summary>
		public override void UpdateData (RxGuildData data, bool isForce)
		{
			if (data != null) {
				m_guildIcon.SetUrl (RxGuildManager.instance.BuildGuildIconUrl (data.GetIcon (), "jxr"), false);	
				int newIndex = TranslateIconToGridIdx (data.GetIcon ());
				if (newIndex < 0) {
					newIndex = 0;//It is ok here to blindly aim for the first item.
				} 
				m_iconGrid.SetSelectedIndex (newIndex, true);
			}
		}


		private RxButton m_closeButton;
		private RxTextLabel m_header;
		private RxButton m_submit;


		/// <summary>
		/// Parts are matched by name, and any name not handled here goes to the base handler.
		/// </summary>
		override protected void OnSkinPartAdded (string name, RxUI3DElement element)
		{

			if (name == "closeButton") {
				m_closeButton = ( (element as RxButton) );
                m_closeButton.SetCallback (new Action<bool> (this.Hide));
			} else if (name == "guildCreateEmblemHeader") {
                m_header = ((element as RxTextLabel));
                m_header.SetLocaleId("guild_emblem_title");
            } else if (name == "Button") {
                m_submit = ((element as RxButton));
                m_submit.SetLocaleId("guild_emblem_submit");
                m_submit.SetCallback(new Action( () => {
                    // If the manager refuses the request, the panel stays open with the selection
                    // kept.
                    if (RxGuildManager.instance.UpdateEmblemRequest(TranslateGridIdxToIcon(m_iconGrid.GetSelectedIndex()))) {
                        Hide();
                    }
                }));
			} else {
				base.OnSkinPartAdded (name, element);
			}
		}
	}
}
