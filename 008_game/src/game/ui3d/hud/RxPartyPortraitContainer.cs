/*
 * Runs the party HUD: it collects skin parts by name, including the life-count labels, the
 * pet-summon button and party portraits whose names are "portrait" followed by an index, and keeps
 * the portraits in a vector keyed by that index. Once its children are created successfully, it
 * fills each portrait with the friend at the same party index and computes the life count. While
 * it is on stage, party, UI, hero, quest and game-load events re-sync the portraits, the life
 * count and the visibility of the pet button. The life count comes from the active max-death
 * quest: required progress minus current progress. A drop between updates on the same quest plays
 * the lost-life and lives-remaining animations.
 */
using System;

using PlayScript;
using _root;
using game.events;

using engine.tween;
using game.ui3d.core;
using game.ui3d.controls;

using flash.events;
using game.ui.events;
using flash.geom;
using game.ui.core;
using flash.display;

using Object = System.Object;
using Array = _root.Array;
using game.data;
using game.quest;
using engine.social;
using game.actor;
using game.mission;
using game.managers;
using game.core;
using game.ui3d.social;

namespace game.ui3d.hud {	
	public class RxPartyPortraitContainer : RxXFLElement
	{
		//----------------------------------
		// CONST
		//----------------------------------
		private const string PORTRAIT_PREFIX = "portrait";


		/// <summary>
		/// Holds the quest id seen by the last UpdateLifeCount, so that a change in the life count
		/// is animated only when the quest is still the same.
		/// </summary>
		private string m_deathQuestId = null;
		
		//----------------------------------
		// PRIVATE VARIABLES
		//----------------------------------
		private int m_numLives = -1;
		
		private RxTextLabel m_lifeCountLabel = null;
		private RxTextLabel m_livesLostLabel = null;
		
		/// <summary>
		/// These are dynamic, so the property accesses on them, such as y, alpha and SetLocaleId,
		/// are resolved at runtime.
		/// </summary>
		private dynamic m_livesLostIndicator;
		private dynamic m_livesRemainingLabel;
		
		private RxButton m_battlePetSummonButton = null;

		/// <summary>
		/// Indexed by the number after the "portrait" prefix. Slots whose part has not arrived, or
		/// was skipped, stay null.
		/// </summary>
		private Vector<RxPartyPortrait> m_partyPortraits  = new Vector < RxPartyPortrait >();

		//----------------------------------
		// CONSTRUCTOR
		//----------------------------------
		public RxPartyPortraitContainer(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0)
		: base(xflFileName, symbolName, preloadBitmaps, frame) {

		}

		//----------------------------------
		// OVERRIDES
		//----------------------------------
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// The base OnSkinPartAdded is called only for names that none of these branches match.
			if (name == "lifeCountLabel")
				m_lifeCountLabel = element as RxTextLabel;
			else if (name == "livesLostIndicator") {
				m_livesLostIndicator = element;
				
				m_livesLostIndicator.includeInBounds = false;
				
				m_livesLostIndicator.visible = false;
				
			}
			else if (name == "livesLostLabel")
			{
				m_livesLostLabel = element as RxTextLabel;
				
				// Starts with -1 as its formatted value.
				m_livesLostLabel.SetTextToFormattedInt(-1);
			}
			else if (name == "livesRemainingLabel")
			{
				m_livesRemainingLabel = element as RxTextLabel;
				
				m_livesRemainingLabel.includeInBounds = false;
				
				m_livesRemainingLabel.visible = false;
			}
			else if (name == "petSummonButton")
			{
				m_battlePetSummonButton = element as RxButton;
				element.visible = false;
			}
			else if (name.substr(0, PORTRAIT_PREFIX.length) == PORTRAIT_PREFIX)
			{
				// We don't want to show portaits for abortive sessions on this device
				RxFriend localFriend = RxSocial.instance.GetLocalFriend();
				if (localFriend != null)
				{
					// When the local friend's key equals either of these two fixed values, the
					// method returns before the portrait is stored or wired, so that slot stays
					// null.
					if (localFriend.GetRumKey() == "0123456789abcdef0123456789abcdef" || localFriend.GetRumKey() == "fedcba9876543210fedcba9876543210")
					{
						return;
					}
				}

				// For example, "portrait2": the prefix is 8 characters long, so substr(8) gives
				// "2" and partyIndex is 2.
				string partyIndexStr = name.substr(PORTRAIT_PREFIX.length);
				int partyIndex = PlayScript.DynamicRuntime.PSConverter.ToInt(partyIndexStr);
				
				if (m_partyPortraits.length <= partyIndex)
				{
					// With partyIndex 2 and an empty vector, the length becomes 3; slots 0 and 1
					// stay null until their own parts are added.
					m_partyPortraits.length = (uint)(partyIndex + 1);
				}
				
				RxPartyPortrait portrait = element as RxPartyPortrait;
				m_partyPortraits[partyIndex] = portrait;

				portrait.SetAutoUpdateInfo(true);
				// The party index is passed as the callback argument, so OnPlayerPortraitClicked
				// knows which slot was clicked.
				portrait.SetCallback(new Action<int>(OnPlayerPortraitClicked), new Array(partyIndex));
			}
			else
				base.OnSkinPartAdded(name, element);
		}

		/// <summary>
		/// Both refreshes run only on success, because ResetPartyPortraits and UpdatePartyPortrait
		/// do nothing until m_childrenCreated is set.
		/// </summary>
		protected override void OnChildrenCreated(bool success) {
			base.OnChildrenCreated(success);

			if(success) {
				ResetPartyPortraits();
				UpdateLifeCount();
			}
		}

		//----------------------------------
		// PUBLIC METHODS
		//----------------------------------
		public virtual void ResetPartyPortraits()
		{
			if (m_childrenCreated)
			{
				// Walks every slot, including null ones; UpdatePartyPortrait skips null portraits
				// and indices beyond the maximum party size.
				for (int i = 0; i < m_partyPortraits.length; ++i)
				{
					RxFriend friend = RxPartyManager.instance.GetFriendForPartyIndex(i);
					UpdatePartyPortrait(friend, i);
				}
			}
		}

		public virtual RxButton GetBattlePetSummonButton()
		{
			return m_battlePetSummonButton;
		}

		public virtual void UpdateLifeCount() {
			// update number of multiple lives
			string deathQuestId = RxQuestManager.GetActiveMaxDeathQuestId();
			if (deathQuestId != null) {
				// The total number of remaining lives is the total of lives available minus the number of lives you have used.
				int currentLives = RxQuestManager.GetQuestRequiredProgress(deathQuestId) - RxQuestManager.GetQuestProgress(deathQuestId);
				if (m_deathQuestId == deathQuestId) {
					// if we're still on the same questID, and we've lost a life (indicated by less lives than last update)
					if (m_numLives > currentLives) {
						// The new count is stored before the animation, because
						// PlayLivesRemainingAnimation reads m_numLives to build its text.
						m_numLives = currentLives;
						PlayLostLifeAnimation();
					}
					// We don't want to play the gained life anim because we could have just restarted the map in which case
					// the quest state would have been reset.
					else if(m_numLives < currentLives) {
						m_numLives = currentLives;
						PlayGainedLifeAnimation();
					}
				} else {
					// On a different quest id, the count is only recorded; no animation plays for
					// the first value on a new quest.
					m_numLives = currentLives;
				}
				m_deathQuestId = deathQuestId;
			} else {
				// Only the count is reset here, and m_deathQuestId keeps the last quest id.
				m_numLives = -1;
			}
			if(m_lifeCountLabel != null) {
				if(m_numLives == -1) {
					m_lifeCountLabel.visible = false;
				} else {
					m_lifeCountLabel.SetTextToFormattedInt(m_numLives);
					m_lifeCountLabel.visible = true; //should be controlled at a higher level by a quest check
				}
			}
		}

		private void UpdatePartyPortrait(RxFriend friend, int partyIndex)
		{
			if (!m_childrenCreated)
			{
				return;
			}

			// Portraits at or beyond the party manager's maximum member count are not given a
			// friend.
			if (partyIndex >= RxPartyManager.instance.GetMaxPartyMembers())
			{
				return;
			}

			RxPartyPortrait partyPortrait = m_partyPortraits[partyIndex];
			if(partyPortrait != null) {
				partyPortrait.SetFriend(friend);
			}
		}

		private void PlayGainedLifeAnimation() {
		}
		
		private void PlayLostLifeAnimation()
		{
			if (m_livesLostIndicator != null)
			{
				// Stopping earlier tweens and resetting y and alpha makes a quick second life loss
				// restart the indicator from its start position.
				Tween.killTweensOf(m_livesLostIndicator);
				
				m_livesLostIndicator.y = 0;
				m_livesLostIndicator.alpha = 0;
				m_livesLostIndicator.visible = true;
				
				// Rises to y -15, grows to 1.2 scale and fades in over 0.7s. The second tween
				// starts at 0.8s and moves it to -25 while fading it out over 1s.
				Tween.to(m_livesLostIndicator, 0.7, new { alpha = 1, y = -15, scaleX = 1.2, scaleY = 1.2, ease = engine.tween.easing.Back.easeInOut});
				Tween.to(m_livesLostIndicator, 1, new { delay = 0.8, y = -25, autoAlpha = 0 });
				
			}
			
				// Runs whether or not the indicator exists.
				PlayLivesRemainingAnimation();
		}
		
		private void PlayLivesRemainingAnimation()
		{
			if (m_livesRemainingLabel != null)
			{
				Tween.killTweensOf(m_livesRemainingLabel);
				
				// A count of exactly 1 uses the singular text id; any other count, including 0,
				// uses the plural id with the count as its parameter.
				if (m_numLives != 1)
					m_livesRemainingLabel.SetLocaleId("hud_label_revive_lives", new Array(m_numLives));
				else
					m_livesRemainingLabel.SetLocaleId("hud_label_revive_lives_singular");
				
				m_livesRemainingLabel.visible = true;
				m_livesRemainingLabel.alpha = 0;
				
				// Each pass fades the label in for 1s and out for 1s, and the timeline repeats 3
				// times with a 1s pause between repeats.
				Timeline timeline = new Timeline(new
				                                 {
					repeat = 3,
					repeatDelay = 1
				});
				timeline.append(Tween.to(m_livesRemainingLabel, 1, new {autoAlpha = 1}));
				timeline.append(Tween.to(m_livesRemainingLabel, 1, new {autoAlpha = 0}));
			}
		}

		//----------------------------------
		// EVENT HANDLERS
		//----------------------------------
		private void OnPlayerPortraitClicked(int index)
		{
			// The index comes from the argument array given to SetCallback when the portrait was
			// added.
			RxPartyPortrait portrait = m_partyPortraits[index];
			if (portrait != null)
			{
				if (portrait.GetFriend() != null)
				{
					// A slot that holds a friend opens that portrait's action menu; an empty slot
					// opens the friends panel instead.
					portrait.ShowActionMenu("right");
				}
				else
				{
					Rx3DDialogManager.instance.ShowFriendsPanel();
				}
			}
		}
		
		private void OnPartyUpdated(RxPartyManagerEvent eventData)
		{
			// Party updated event is the last in the chain now.. we need to handle the local player join
			// up front in some additional cases.
			if (eventData.type != "playerJoin" || eventData.partyIndex != -1)
			{
				ResetPartyPortraits();
			}
		}
		
		private void OnPartyUpdatedUI(RxUIEvent @event)
		{
			ResetPartyPortraits();
		}
		
		private void OnHeroInitialized(RxHeroEvent @event)
		{
			ResetPartyPortraits();
		}

		private void OnQuestStateChanged(RxQuestEvent @event) {
			// Only progress changes recompute lives; other quest state changes are ignored here.
			if(@event.taskProgressChanged)
				UpdateLifeCount();
		}

		protected virtual void OnBattlePetSummonButtonClicked()
		{
			Rx3DDialogManager.instance.ToggleBattlePetSummonPanel();
		}

		protected virtual void OnMapLoaded(Event @event)
		{
			// The button is shown only if the battle-pets server variable is above zero, the
			// player is not in the hub, the current map is not a pet raid map, and the pet summon
			// button is unlocked.
			uint battlePetsEnabled = RxServerVars.instance.GetServerVars().battlePetsEnabled;
			
			if (m_battlePetSummonButton != null)
			{
				m_battlePetSummonButton.visible = (battlePetsEnabled > 0 && !RxMain.InHub() && !RxProgressionManager.IsMapAPetRaidMap(RxMaster.GetMapName()) && (RxServerVars.instance.GetServerVars().battlePetsEnabled > 0 || !RxProgressionManager.IsArenaMap(RxMaster.GetMapName())) && RxMissionManager.instance.IsPetSummonButtonUnlocked());
			}

			for (int i = 0; i < m_partyPortraits.length; ++i)
			{
				RxPartyPortrait partyPortrait = m_partyPortraits[i];
				if (partyPortrait != null)
				{
					// After each map load, portraits at indices at or beyond the maximum party
					// size are hidden.
					partyPortrait.visible = i < RxPartyManager.instance.GetMaxPartyMembers();
				}
			}
		}

		//----------------------------------
		// PRIVATE METHODS
		//----------------------------------
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();

			RxPartyManager.instance.addEventListener("playerJoin", new Action<RxPartyManagerEvent>(OnPartyUpdated));
			RxPartyManager.instance.addEventListener("partyMemberLeft", new Action<RxPartyManagerEvent>(OnPartyUpdated));
			RxPartyManager.instance.addEventListener("localPlayerLeft", new Action<RxPartyManagerEvent>(OnPartyUpdated));
			RxUI.addEventListener("partyUpdated", new Action<RxUIEvent>(OnPartyUpdatedUI));
			
			// The game-load listener is added with a weak reference (the last argument is true),
			// unlike the other listeners here.
			RxGameEventDispatcher.instance.addEventListener("gameLoadComplete", new Action<Event>(OnMapLoaded), false, 0, true);
			RxQuestManager.addEventListener("questStateChanged", new Action<RxQuestEvent>(OnQuestStateChanged));

			RxHero.AddGlobalEventListener("RxLocalInitialized", new Action<RxHeroEvent>(OnHeroInitialized));
		}
		
		protected override void OnRemovedFromStage()
		{
			// Removes the same event types and handlers that OnAddedToStage registered.
			base.OnRemovedFromStage();
			
			RxPartyManager.instance.removeEventListener("playerJoin", new Action<RxPartyManagerEvent>(OnPartyUpdated));
			RxPartyManager.instance.removeEventListener("partyMemberLeft", new Action<RxPartyManagerEvent>(OnPartyUpdated));
			RxPartyManager.instance.removeEventListener("localPlayerLeft", new Action<RxPartyManagerEvent>(OnPartyUpdated));
			RxUI.removeEventListener("partyUpdated", new Action<RxUIEvent>(OnPartyUpdatedUI));
			
			RxGameEventDispatcher.instance.removeEventListener("gameLoadComplete", new Action<Event>(OnMapLoaded));
			RxQuestManager.removeEventListener("questStateChanged", new Action<RxQuestEvent>(OnQuestStateChanged));
			
			RxHero.RemoveGlobalEventListener("RxLocalInitialized", new Action<RxHeroEvent>(OnHeroInitialized));
		}
		
	}
}
