/*
 * A guild-search tab loaded from "panels/FindGuildPanel" that attaches three caller-supplied
 * delegates to the recommended-guild, friends'-guild and back buttons. Each delegate is stored and
 * then attached again to any button that already exists, since parts can arrive before the fields
 * are set.
 */
using flash.display;
using flash.events;
using game.ui3d.core;
using PlayScript;
using System;
using engine.social;
using flash.text;
using engine.core;
using game.ui;
using game.ui.core;
using flash.filters;
using game.ui3d.controls;
using game.localization;

namespace game.ui3d.guilds
{
	public class RxGuildFindPanel : RxGuildBaseTabPanel{
		
		public RxGuildFindPanel(Delegate recommendCallback, Delegate friendCallback, Delegate backCallback) : base("panels/FindGuildPanel")
		{
			m_recommendFunction = recommendCallback;
			m_friendFunction = friendCallback;
			m_backFunction = backCallback;
			// The layout is built in the base constructor (from the loaded file), before the callbacks are kept.
			if (m_recommendButton != null) m_recommendButton.SetCallback( m_recommendFunction );
			if (m_friendButton != null) m_friendButton.SetCallback( m_friendFunction );
			if (m_backButton != null) m_backButton.SetCallback( m_backFunction );
		}

		private RxButton m_recommendButton;
		private Delegate m_recommendFunction;
		private RxButton m_friendButton;
		private Delegate m_friendFunction;
		
		/// <summary>
		/// Only the recommended and friends buttons are picked up here, and every other part goes
		/// to the base handler first.
		/// </summary>
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded( name, element );
			if ( name == "recommendedGuild" ) {
				m_recommendButton = ( element as RxButton );
				m_recommendButton.SetLocaleId( "button_label_recommended_guild" );
				// When this runs inside the base constructor, the delegate is still null. The
				// constructor's later SetCallback calls then attach the real delegate.
				m_recommendButton.SetCallback( m_recommendFunction );
			} else if ( name == "friendsGuild" )  {
				m_friendButton = ( element as RxButton );
				m_friendButton.SetCallback( m_friendFunction );
				m_friendButton.SetLocaleId("button_label_friends_guild");
			}					
		}
	}
}
