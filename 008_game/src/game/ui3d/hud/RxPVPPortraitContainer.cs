/*
 * Keeps the PvP HUD's party portraits and remaining-lives readout in step with party, hero, quest
 * and map-load events. Named skin parts are collected into an index-addressed list of player
 * displays, and each display gets the friend at the matching party index. Lives are worked out
 * from the active max-death quest, and a drop or gain since the last reading picks which animation
 * runs. Listeners are added when the element reaches the stage and removed with the same handlers
 * when it leaves.
 */
using _root;
using engine.social;
using engine.tween;
using engine.tween.easing;
using flash.events;
using game.actor;
using game.core;
using game.events;
using game.managers;
using game.mission;
using game.quest;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.social;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace game.ui3d.hud
{
	public class RxPVPPortraitContainer : RxXFLElement
	{
		/// <summary>
		/// Cached dynamic member accessors for the lives-remaining label, which is typed as object.
		/// Each one is created on first use and reused after that.
		/// </summary>
		private static class LivesRemainingSites
		{
			public static PSInvokeMember SetLocaleIdWithArgs;

			public static PSInvokeMember SetLocaleId;

			public static PSSetMember SetVisible;

			public static PSSetMember SetAlpha;
		}

		/// <summary>
		/// Cached dynamic setters for the lives-lost indicator, which is also typed as object and
		/// so is set through dynamic access.
		/// </summary>
		private static class LivesLostSites
		{
			public static PSSetMember SetY;

			public static PSSetMember SetAlpha;

			public static PSSetMember SetVisible;
		}

		private const string PLAYER_DISPLAY_PREFIX = "playerDisplay";

		/// <summary>
		/// -1 means no max-death quest is active and the life count is hidden. Any other value is
		/// the last lives-left reading, kept so the next reading can be compared with it.
		/// </summary>
		private int m_numLives = -1;

		/// <summary>
		/// The quest that m_numLives was read from. Animations play only when the new reading comes
		/// from this same quest.
		/// </summary>
		private string m_deathQuestId;

		/// <summary>
		/// Indexed by the number after the "playerDisplay" prefix, so it can contain null gaps.
		/// </summary>
		private Vector<RxPVPPlayerDisplay> m_playerDisplays = new Vector<RxPVPPlayerDisplay>();

		private RxTextLabel m_lifeCountLabel;

		private RxTextLabel m_livesLostLabel;

		private object m_livesLostIndicator;

		private object m_livesRemainingLabel;

		private RxButton m_battlePetSummonButton;

		public RxPVPPortraitContainer(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u)
			: base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// A prefix test. For example, "playerDisplay2" matches, and the 2 after the prefix
			// becomes the slot index.
			if (_root.String.substr(name, 0.0, _root.String.get_length("playerDisplay")) == "playerDisplay")
			{
				RxFriend localFriend = RxSocial.instance.GetLocalFriend();
				// The display is not registered when the local friend's rum key is one of these
				// two fixed values.
				if (localFriend != null && (localFriend.GetRumKey() == "00000000000000000000000000000001" || localFriend.GetRumKey() == "00000000000000000000000000000002"))
				{
					return;
				}
				string s = _root.String.substr(name, _root.String.get_length("playerDisplay"));
				int displayIndex = PSConverter.ToInt(s);
				// Grows the list so the index is valid. Slots in between stay empty, which is why
				// the readers check each entry for null.
				if (m_playerDisplays.length <= displayIndex)
				{
					m_playerDisplays.length = (uint)(displayIndex + 1);
				}
				RxPVPPlayerDisplay rxPVPPlayerDisplay = (m_playerDisplays[displayIndex] = element as RxPVPPlayerDisplay);
				rxPVPPlayerDisplay.SetAutoUpdateInfo(true);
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
				// The portraits and the life count can only be filled once the skin parts are
				// bound.
				ResetPartyPortraits();
				UpdateLifeCount();
			}
		}

		/// <summary>
		/// Asks the party manager for the friend at each slot index and passes it on. A slot can
		/// receive no friend, which clears it through SetFriend.
		/// </summary>
		public virtual void ResetPartyPortraits()
		{
			if (!m_childrenCreated)
			{
				return;
			}
			int partyIndex = 0;
			while (partyIndex < m_playerDisplays.length)
			{
				RxFriend friendForPartyIndex = RxPartyManager.instance.GetFriendForPartyIndex(partyIndex);
				UpdatePartyPortrait(friendForPartyIndex, partyIndex);
				partyIndex++;
			}
		}

		public virtual RxButton GetBattlePetSummonButton()
		{
			return null;
		}

		/// <summary>
		/// Lives left is the quest's required progress minus its current progress. For example,
		/// with 5 required and 2 made, 3 lives are left. If the previous reading from the same
		/// quest was 4, the lost-life animation plays. On the first reading, or after the quest
		/// changes, the value is stored without any animation.
		/// </summary>
		public virtual void UpdateLifeCount()
		{
			string activeMaxDeathQuestId = RxQuestManager.GetActiveMaxDeathQuestId();
			if (activeMaxDeathQuestId != null)
			{
				int livesLeft = RxQuestManager.GetQuestRequiredProgress(activeMaxDeathQuestId) - RxQuestManager.GetQuestProgress(activeMaxDeathQuestId);
				if (m_deathQuestId == activeMaxDeathQuestId)
				{
					if (m_numLives > livesLeft)
					{
						m_numLives = livesLeft;
						PlayLostLifeAnimation();
					}
					else if (m_numLives < livesLeft)
					{
						m_numLives = livesLeft;
						PlayGainedLifeAnimation();
					}
				}
				else
				{
					m_numLives = livesLeft;
				}
				m_deathQuestId = activeMaxDeathQuestId;
			}
			else
			{
				// With no death quest active, the -1 sentinel hides the label further down.
				m_numLives = -1;
				m_deathQuestId = null;
			}
			if (m_lifeCountLabel != null)
			{
				if (m_numLives == -1)
				{
					m_lifeCountLabel.visible = false;
				}
				else
				{
					m_lifeCountLabel.SetTextToFormattedInt(m_numLives);
					m_lifeCountLabel.visible = true;
				}
			}
		}

		private void UpdatePartyPortrait(RxFriend friend, int partyIndex)
		{
			// Slots at or past the party manager's maximum party size are left untouched.
			if (m_childrenCreated && partyIndex < RxPartyManager.instance.GetMaxPartyMembers())
			{
				RxPVPPlayerDisplay rxPVPPlayerDisplay = m_playerDisplays[partyIndex];
				if (rxPVPPlayerDisplay != null)
				{
					rxPVPPlayerDisplay.SetFriend(friend);
				}
			}
		}

		private void PlayGainedLifeAnimation()
		{
		}

		private void PlayLostLifeAnimation()
		{
			if (m_livesLostIndicator != null)
			{
				// Stops any tween still running, so a second loss in quick succession restarts the
				// animation from its reset state.
				Tween.killTweensOf(m_livesLostIndicator);
				if (LivesLostSites.SetY == null)
				{
					LivesLostSites.SetY = new PSSetMember("y");
				}
				LivesLostSites.SetY.SetMemberToNumber(m_livesLostIndicator, 0.0);
				if (LivesLostSites.SetAlpha == null)
				{
					LivesLostSites.SetAlpha = new PSSetMember("alpha");
				}
				LivesLostSites.SetAlpha.SetMemberToInt(m_livesLostIndicator, 0);
				if (LivesLostSites.SetVisible == null)
				{
					LivesLostSites.SetVisible = new PSSetMember("visible");
				}
				LivesLostSites.SetVisible.SetMemberToBoolean(m_livesLostIndicator, true);
				// The first tween fades the indicator in, lifts it to y -15 and scales it to 1.2
				// over 0.7 with a Back ease. The second tween starts after a 0.8 delay, lifts it
				// further to -25 and fades it out through autoAlpha.
				double target = 0.7;
				string[] names = new string[5] { "alpha", "y", "scaleX", "scaleY", "ease" };
				object[] values = new object[5] { 1.0, -15.0, 1.2, 1.2, null };
				object ease = new System.Func<double, double, double, double, double, double>(Back.easeInOut);
				values[4] = ease;
				Tween.to(m_livesLostIndicator, target, Object_fn.Object(names, values));
				Tween.to(m_livesLostIndicator, 1.0, Object_fn.Object(new string[3] { "delay", "y", "autoAlpha" }, new object[3] { 0.8, -25.0, 0.0 }));
			}
			// The lives-remaining message plays even when no lives-lost indicator is bound.
			PlayLivesRemainingAnimation();
		}

		private void PlayLivesRemainingAnimation()
		{
			if (m_livesRemainingLabel == null)
			{
				return;
			}
			Tween.killTweensOf(m_livesRemainingLabel);
			// The singular string is used only for exactly one life. Any other count, 0 included,
			// uses the string that takes the count as an argument.
			if (m_numLives != 1)
			{
				if (LivesRemainingSites.SetLocaleIdWithArgs == null)
				{
					LivesRemainingSites.SetLocaleIdWithArgs = new PSInvokeMember("SetLocaleId", 2);
				}
				LivesRemainingSites.SetLocaleIdWithArgs.InvokeAction2(m_livesRemainingLabel, "hud_label_revive_lives", _root.Array_fn.Array(m_numLives));
			}
			else
			{
				if (LivesRemainingSites.SetLocaleId == null)
				{
					LivesRemainingSites.SetLocaleId = new PSInvokeMember("SetLocaleId", 1);
				}
				LivesRemainingSites.SetLocaleId.InvokeAction1(m_livesRemainingLabel, "hud_label_revive_lives_singular");
			}
			if (LivesRemainingSites.SetVisible == null)
			{
				LivesRemainingSites.SetVisible = new PSSetMember("visible");
			}
			LivesRemainingSites.SetVisible.SetMemberToBoolean(m_livesRemainingLabel, true);
			if (LivesRemainingSites.SetAlpha == null)
			{
				LivesRemainingSites.SetAlpha = new PSSetMember("alpha");
			}
			// Alpha starts at 0 so the timeline's first step fades the label in from nothing.
			LivesRemainingSites.SetAlpha.SetMemberToNumber(m_livesRemainingLabel, 0.0);
			// Each cycle fades the label in over 1 and back out over 1. The timeline is set to
			// repeat 3 with a delay of 1 between repeats.
			Timeline timeline = new Timeline(Object_fn.Object(new string[2] { "repeat", "repeatDelay" }, new object[2] { 3, 1.0 }));
			timeline.append(Tween.to(m_livesRemainingLabel, 1.0, Object_fn.Object(new string[1] { "autoAlpha" }, new object[1] { 1.0 })));
			timeline.append(Tween.to(m_livesRemainingLabel, 1.0, Object_fn.Object(new string[1] { "autoAlpha" }, new object[1] { 0.0 })));
		}

		private void OnPartyUpdated(RxPartyManagerEvent @event)
		{
			// A "playerJoin" event whose party index is -1 is ignored. Every other event rebuilds
			// all portraits.
			if (@event.type != "playerJoin" || @event.partyIndex != -1)
			{
				ResetPartyPortraits();
			}
		}

		private void OnHeroInitialized(RxHeroEvent @event)
		{
			ResetPartyPortraits();
		}

		private void OnQuestStateChanged(RxQuestEvent @event)
		{
			if (@event.taskProgressChanged)
			{
				UpdateLifeCount();
			}
		}

		protected virtual void OnBattlePetSummonButtonClicked()
		{
			Rx3DDialogManager.instance.ToggleBattlePetSummonPanel();
		}

		protected virtual void OnMapLoaded(Event @event)
		{
			uint battlePetsEnabled = RxServerVars.instance.GetServerVars().battlePetsEnabled;
			if (m_battlePetSummonButton != null)
			{
				// The summon button is shown only when battle pets are enabled on the server, the
				// player is outside the hub and not on a pet raid map, and the mission manager
				// reports the button as unlocked.
				m_battlePetSummonButton.visible = battlePetsEnabled > 0 && !RxMain.InHub() && !RxProgressionManager.IsMapAPetRaidMap(RxMaster.GetMapName()) && (RxServerVars.instance.GetServerVars().battlePetsEnabled > 0 || !RxProgressionManager.IsArenaMap(RxMaster.GetMapName())) && RxMissionManager.instance.IsPetSummonButtonUnlocked();
			}
			for (int i = 0; i < m_playerDisplays.length; i++)
			{
				RxPVPPlayerDisplay rxPVPPlayerDisplay = m_playerDisplays[i];
				if (rxPVPPlayerDisplay != null && rxPVPPlayerDisplay.GetPortrait() != null)
				{
					// Portraits whose index is past the maximum party size are hidden.
					rxPVPPlayerDisplay.GetPortrait().visible = i < RxPartyManager.instance.GetMaxPartyMembers();
				}
			}
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			RxPartyManager.instance.addEventListener("playerJoin", new System.Action<RxPartyManagerEvent>(OnPartyUpdated));
			RxPartyManager.instance.addEventListener("partyMemberLeft", new System.Action<RxPartyManagerEvent>(OnPartyUpdated));
			RxPartyManager.instance.addEventListener("localPlayerLeft", new System.Action<RxPartyManagerEvent>(OnPartyUpdated));
			// This listener is registered with a weak reference, unlike the party-manager
			// listeners.
			RxGameEventDispatcher.instance.addEventListener("gameLoadComplete", new System.Action<Event>(OnMapLoaded), useCapture: false, 0, useWeakReference: true);
			RxQuestManager.addEventListener("questStateChanged", OnQuestStateChanged);
			RxHero.AddGlobalEventListener("RxLocalInitialized", OnHeroInitialized);
		}

		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RxPartyManager.instance.removeEventListener("playerJoin", new System.Action<RxPartyManagerEvent>(OnPartyUpdated));
			RxPartyManager.instance.removeEventListener("partyMemberLeft", new System.Action<RxPartyManagerEvent>(OnPartyUpdated));
			RxPartyManager.instance.removeEventListener("localPlayerLeft", new System.Action<RxPartyManagerEvent>(OnPartyUpdated));
			RxGameEventDispatcher.instance.removeEventListener("gameLoadComplete", new System.Action<Event>(OnMapLoaded));
			RxQuestManager.removeEventListener("questStateChanged", OnQuestStateChanged);
			RxHero.RemoveGlobalEventListener("RxLocalInitialized", OnHeroInitialized);
		}
	}
}
