
/*
 * Shows one player's row on a PvP score screen, with name, portrait, place, kills, deaths and
 * score. OnSkinPartAdded keeps a reference to each label or bitmap as the skin creates it.
 * SetFriendInfo stores the friend and the name text and fills whichever parts already exist, and
 * OnSkinPartAdded applies the stored values to parts created later, so the two calls can come in
 * either order. SetScore looks up the player's statistics on the scoreboard by player index,
 * gathers them by name and writes localized text into the place, kills, deaths and score labels.
 */
using PlayScript;
using PlayScript.BuiltIn;
using PlayScript.Expando;
using PlayScript.RegExp;

using engine;
using engine.core;
using engine.social;
using flash.display;
using flash.events;
using flash.text;
using flash.net;
using flash.system;
using flash.utils;
using game;
using game.actor;
using game.data;
using game.events;
using game.inventory;
using game.localization;
using game.messages.statistics;
using game.network;
using game.scoring;
using game.ui;
using game.ui3d;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.dialogs;
using game.ui3d.events;

namespace game.ui3d.pvp{
	public class RxPvPPlayerInfoScoreElement:RxXFLElement{
		protected RxTextLabel m_playerName;

		protected RxBitmap m_portrait;

		protected RxTextLabel m_playerLevel;

		protected RxTextLabel m_placeValue;

		protected RxTextLabel m_killsValue;

		protected RxTextLabel m_deathsValue;

		protected RxTextLabel m_scoreValue;

		protected RxFriend m_friendInfo;

		protected string m_nameString = string.Empty;

		public RxPvPPlayerInfoScoreElement(string label = null, string mode = null, TextFormat textFormat = null, string labelPlacement = null):base((string)null, (string)null, false, 0){
			mouseChildren=false;
		}

		override protected void OnSkinPartAdded(string name, RxUI3DElement element){
			if(name=="nameField"){
				m_playerName = element as RxTextLabel;
				// m_nameString stays empty until SetFriendInfo runs, so a name field created first
				// shows an empty name until then.
				m_playerName.SetLocaleId("pvp_player_name", _root.Array_fn.Array((object)new string[]{m_nameString}), false);
			} else if(name=="portrait"){
				m_portrait = element as RxBitmap;
				if(m_portrait!=null && m_friendInfo!=null){
					m_portrait.SetUrlToFriendPortrait(m_friendInfo);
				}
			} else if(name=="arenaLevel"){
				m_playerLevel = element as RxTextLabel;
				// The level label is hidden when created, and nothing in this class shows it
				// again.
				m_playerLevel.visible = false;
			} else if(name=="placeLabel"){
				m_placeValue = element as RxTextLabel;
			} else if(name=="killsLabel"){
				m_killsValue = element as RxTextLabel;
			} else if(name=="deathsLabel"){
				m_deathsValue = element as RxTextLabel;
			} else if(name=="scoreValue"){
				m_scoreValue = element as RxTextLabel;
			}
		}

		override protected void OnChildrenCreated(bool success){
			base.OnChildrenCreated(success);
			// Re-applies the element's current data now that the skin parts exist.
			SetData(_data);
		}

		virtual public void SetFriendInfo(RxFriend friend){
			if(friend!=null){
				m_friendInfo = friend;
				// The local player is labelled with the localized "you" string instead of their
				// own name.
				if(m_friendInfo==RxSocial.instance.GetLocalFriend()){
					m_nameString = RxLocalizationManager.GetStringByName("label_you", null);
				} else {
					m_nameString = m_friendInfo.GetUILabel(true);
				}
				if(m_portrait!=null){
					m_portrait.SetUrlToFriendPortrait(friend);
				}
				if(m_playerName!=null){
					m_playerName.SetLocaleId("pvp_player_name", _root.Array_fn.Array((object)new string[]{m_nameString}), false);
				}
			}
		}

		virtual public void SetScore(RxStatistics_PlayerLevelScore scoreData){
			Dictionary stats = new Dictionary(false);
			// Each statistic's name becomes a dictionary key. If a name appears twice, the later
			// value overwrites the earlier one.
			_root.Vector<RxStatistics_Statistic> statistics = RxSimulationScoreboard.GetStatisticsForPlayerIndex(scoreData.playerIndex, false);
			RxStatistics_Statistic statistic;
			for(int i = 0, aux_length = (int)(statistics.length);i<aux_length;++i){
				statistic = statistics[i];
				stats[statistic.name] = statistic.value;
			}
			if(m_placeValue!=null){
				// Place 4 gets the fixed last-place text. Any other place is passed as a number,
				// so place 2 fills "pvp_player_place_value" with 2.
				if(scoreData.place==(uint)4){
					m_placeValue.SetLocaleId("pvp_reward_panel_placement_last", null, false);
				} else {
					m_placeValue.SetLocaleId("pvp_player_place_value", _root.Array_fn.Array((object)new uint[]{scoreData.place}), false);
				}
			}
			if(m_killsValue!=null){
				// The kills and deaths labels read the entries named "killsOpponentHero" and
				// "deaths" from the dictionary built above.
				m_killsValue.SetLocaleId("pvp_player_kills_value", _root.Array_fn.Array((object)new object[]{stats["killsOpponentHero"]}), false);
			}
			if(m_deathsValue!=null){
				m_deathsValue.SetLocaleId("pvp_player_deaths_value", _root.Array_fn.Array((object)new object[]{stats["deaths"]}), false);
			}
			if(m_scoreValue!=null){
				// Only the first entry of the scores list is shown.
				m_scoreValue.SetLocaleId("pvp_player_score_value", _root.Array_fn.Array((object)new uint[]{scoreData.scores[0]}), false);
			}
		}
	}
}
