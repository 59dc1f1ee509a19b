/*
 * Shows one PvP player on the ready screen, with name, portrait, level, a waiting label and a
 * check mark that appears once the player is ready. SetFriendInfo stores the friend. After the
 * children exist, it finds the friend's hero by player index, and if no hero exists yet it listens
 * for global hero initialization until the matching hero arrives. While on stage the element sits
 * in the UI update queue, where Update refreshes the name, portrait and level on a timer. It also
 * listens for a party member leaving, which can hide the tile, and for match-ready events, which
 * hide the waiting label. OnRemovedFromStage removes all of these listeners and takes the element
 * out of the queue.
 */
using System;
using game.localization;
using PlayScript;
using PlayScript.BuiltIn;
using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using PlayScript.RegExp;

using engine;
using engine.core;
using flash.display;
using flash.events;
using flash.geom;
using flash.ui;
using flash.net;
using flash.system;
using flash.utils;
using game.actor;
using game.events;
using game.network;
using game.pvp;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.events;
using game.ui3d.core;
using game.ui3d;
using game.ui;
using game.ui.data;
using game.ui3d.dialogs;
using engine.social;
using engine.tween;
using engine.tween.easing;

namespace game.ui3d.pvp{
	public class RxPvPReadyPlayerElement:RxXFLElement{
		/// <summary>
		/// Starts at -1. In the code shown it is only written into the debug log.
		/// </summary>
		public int m_playerIndex = -1;

		/// <summary>
		/// The time between refreshes in Update, in the units of deltaTime.
		/// </summary>
		private const double UPDATE_INTERVAL = 0.15;

		private double m_updateTotal = 0;

		private RxUI3DElement m_checkMark;

		private RxTextLabel m_playerNameLabel;

		private RxBitmap m_portrait;

		private RxTextLabel m_rankValue;

		private RxTextLabel m_rankLabel;

		private RxTextLabel m_playerLevel;

		private RxTextLabel m_waitingLabel;

		private RxFriend m_friend;

		private RxHero m_hero;

		public RxPvPReadyPlayerElement(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = (uint)0):base(xflFileName, symbolName, preloadBitmaps, 0){
			mouseChildren=false;
			m_friend = null;
		}

		override protected void OnSkinPartAdded(string name, RxUI3DElement element){
			if(name=="checkMark"){
				m_checkMark = element;
				// The check mark stays hidden until PlayerIsReady shows it.
				m_checkMark.visible = false;
			} else if(name=="playerNameLabel"){
				m_playerNameLabel = element as RxTextLabel;
			} else if(name=="portrait"){
				m_portrait = element as RxBitmap;
			} else if(name=="rankLabel"){
				m_rankLabel = element as RxTextLabel;
				// Both rank parts are hidden at creation, and nothing here shows them again.
				m_rankLabel.visible = false;
			} else if(name=="rankValue"){
				m_rankValue = element as RxTextLabel;
				m_rankValue.visible = false;
			} else if(name=="playerLevel"){
				m_playerLevel = element as RxTextLabel;
			} else if(name=="waitingLabel"){
				m_waitingLabel = element as RxTextLabel;
				m_waitingLabel.SetLocaleId("label_pvp_waiting", null, false);
			}
		}

		override protected void OnChildrenCreated(bool success){
			base.OnChildrenCreated(success);
			RxFriend localPlayer = RxSocial.instance.GetLocalFriend();
			// Debug logging runs only when the local player's key equals this specific value.
			if(localPlayer!=null&&localPlayer.GetRumKey()=="PLAYER_KEY_PLACEHOLDER"){
				RxLog.Debug("RxPvPReadyPlayerElement.OnChildrenCreated index "+PSConverter.ImplicitToString(m_playerIndex)+" "+PSConverter.ImplicitToString(success), null);
			}
			if(success){
				InitializeUIElements();
				// Applies the friend stored before the children existed. This call is what
				// triggers the hero lookup.
				SetFriendInfo(m_friend);
			}
		}

		virtual public void SetFriendInfo(RxFriend friend){
			m_friend = friend;
			// Before the children exist, only the friend is stored; OnChildrenCreated applies it
			// later by calling this method again, so the hero lookup below then runs too.
			if(m_childrenCreated){
				if(m_friend!=null){
					// The hero is matched to the friend by player index. If it is not found, the
					// global listener below waits for it to initialize.
					SetHero(RxHero.FindPlayerByIndex(m_friend.GetPlayerIndex()));
					if(m_hero==null){
						RxHero.AddGlobalEventListener("RxInitialized", new Action<RxHeroEvent>(this.OnHeroInitialized));
					}
				}
				UpdateFriendElements();
			}
		}

		virtual public void UpdateFriendElements(){
			RxFriend localPlayer = RxSocial.instance.GetLocalFriend();
			// With no friend set, none of the parts change.
			if(m_friend!=null){
				if(m_playerNameLabel!=null){
					if(m_friend==RxSocial.instance.GetLocalFriend()){
						m_playerNameLabel.text = RxLocalizationManager.GetStringByName("label_you", null);
					} else {
						m_playerNameLabel.text = m_friend.GetUILabel(true);
					}
				}
				if(m_portrait!=null){
					m_portrait.SetUrlToFriendPortrait(m_friend);
				}
				if(m_playerLevel!=null){
					// The level appears only once the hero exists and is initialized. Because
					// Update calls this method repeatedly, the level shows up on the next refresh
					// after initialization.
					if(m_hero!=null&&m_hero.IsInitialized()){
						m_playerLevel.visible = true;
						m_playerLevel.SetLocaleId("label_class_level", _root.Array_fn.Array((object)new int[]{m_hero.GetLevel()}), false);
					} else {
						m_playerLevel.visible = false;
					}
				}
			}
		}

		private void SetHero(RxHero hero){
			// Detaches the delete listener from the previous hero, so that hero's deletion can no
			// longer clear this tile after it has been replaced.
			if(m_hero!=null){
				m_hero.removeEventListener("RxDelete", new Action<RxHeroEvent>(this.OnHeroDeleted));
			}
			m_hero = hero;
			if(m_hero!=null){
				m_hero.addEventListener("RxDelete", new Action<RxHeroEvent>(this.OnHeroDeleted));
			}
			UpdateFriendElements();
		}

		private void OnHeroDeleted(RxHeroEvent heroEvent){
			SetHero(null);
		}

		private void OnHeroInitialized(RxHeroEvent heroEvent){
			// The global event fires for every hero, so it is filtered by the friend's player
			// index. The listener is removed after the first match.
			if(m_friend!=null&&m_friend.GetPlayerIndex()==heroEvent.hero.GetPlayerIndex()){
				RxHero.RemoveGlobalEventListener("RxInitialized", new Action<RxHeroEvent>(this.OnHeroInitialized));
				SetHero(heroEvent.hero);
				UpdateFriendElements();
			}
		}

		private void OnMatchPlayerReady(RxPvPEvent pvpEvent){
			// Matches the event's player key against the friend's key. After the first match this
			// element unsubscribes, so later ready events are ignored.
			if(m_friend!=null&&pvpEvent!=null&&pvpEvent.GetRumPlayerGukey()==m_friend.GetRumKey()){
				RxPvPManager.instance.removeEventListener("matchPlayerReady", (Delegate)new Action<RxPvPEvent>(this.OnMatchPlayerReady), false);
				if(m_waitingLabel!=null){
					m_waitingLabel.visible = false;
				}
			}
		}

		/// <summary>
		/// An empty hook that subclasses can override. OnChildrenCreated calls it before the friend
		/// info is applied.
		/// </summary>
		virtual public void InitializeUIElements(){
		}

		virtual public void PlayerIsReady(uint playerClass){
			if(m_checkMark!=null){
				m_checkMark.visible = true;
				// The scale is reset to 1 before tweening from 15, so the animation always ends at
				// normal size, even if it is called again mid-tween. It shrinks from 15 to 1 over
				// 0.5 with an exponential ease-out.
				m_checkMark.scaleX = 1;
				m_checkMark.scaleY = 1;
				Tween.from(m_checkMark, 0.5, _root.Object_fn.Object(new string[]{"scaleX", "scaleY", "ease"}, new object[]{15, 15, new Func<double, double, double, double, double>(Expo.easeOut)}));
			}
			if(m_waitingLabel!=null){
				m_waitingLabel.visible = false;
			}
		}

		override public void Update( double deltaTime){
			// Nothing is refreshed until the children exist and a friend is set.
			if(!m_childrenCreated||m_friend==null){
				return;
			}
			m_updateTotal += deltaTime;
			if(m_updateTotal>UPDATE_INTERVAL){
				UpdateFriendElements();
				// The interval is subtracted rather than the total being zeroed, so leftover time
				// carries over. For example, a total of 0.16 triggers one refresh and leaves 0.01.
				m_updateTotal -= UPDATE_INTERVAL;
			}
		}

		override protected void OnAddedToStage(){
			base.OnAddedToStage();
			RxUI.AddElementToUpdateQueue(this);
			RxPartyManager.instance.addEventListener("partyMemberLeft", (Delegate)new Action<RxPartyManagerEvent>(this.OnPartyMemberLeft), false, 0, false);
			RxPvPManager.instance.addEventListener("matchPlayerReady", (Delegate)new Action<RxPvPEvent>(this.OnMatchPlayerReady), false, 0, false);
		}

		override protected void OnRemovedFromStage(){
			RxHero.RemoveGlobalEventListener("RxInitialized", new Action<RxHeroEvent>(this.OnHeroInitialized));
			RxPartyManager.instance.removeEventListener("partyMemberLeft", (Delegate)new Action<RxPartyManagerEvent>(this.OnPartyMemberLeft), false);
			RxPvPManager.instance.removeEventListener("matchPlayerReady", (Delegate)new Action<RxPvPEvent>(this.OnMatchPlayerReady), false);
			RxUI.RemoveElementFromUpdateQueue(this);
			base.OnRemovedFromStage();
		}

		/// <summary>
		/// Hides the tile when the friend's key is no longer in the party. Nothing here makes it
		/// visible again.
		/// </summary>
		private void OnPartyMemberLeft(RxPartyManagerEvent partyEvent){
			RxLog.Debug("RxPvPReadyPlayerElement.OnPartyMemberLeft", null);
			if(m_friend!=null){
				string rumPlayerGukey = m_friend.GetRumKey();
				if(!RxPartyManager.instance.IsPlayerInParty(rumPlayerGukey)){
					RxLog.Debug("NOT in party", _root.Object_fn.Object(new string[]{"rumPlayerGukey"}, new object[]{rumPlayerGukey}));
					visible = false;
				} else {
					RxLog.Debug("in party", _root.Object_fn.Object(new string[]{"rumPlayerGukey"}, new object[]{rumPlayerGukey}));
				}
			} else {
				RxLog.Debug("no friend", null);
			}
		}
	}
}
