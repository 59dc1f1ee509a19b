/*
 * Client-side hero actor that keeps one player's server-fed state: class, promotion and title
 * data, XP, currencies, tokens and the stats granted by equipped items. It also drives the hero's
 * visuals, including material passes, name plates, the mini health bar, teleport, faction and
 * revive effects, and the 2D click rectangle. The constructor loads per-hero materials, creates
 * abilities and tries to send a player-state request. IsConfigured is then polled until the class
 * status message and the equipment inventory are both ready, and
 * InitializeHeroFromCreateActorMessage builds the path, attack node and bounds. Later server
 * messages arrive through the Handle* and On* methods, and inventory changes rebuild
 * m_statsFromItems, which GetStat combines with skill, promotion, guild, wing and PvP values. A
 * static dispatcher broadcasts hero-wide events while per-hero events go through the instance
 * dispatcher, and Delete releases everything the hero registered.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using PlayScript;
using _root;
using Math = System.Math;
using away3d;
using away3d.containers;
using flash.display;
using flash.errors;
using flash.events;
using flash.geom;
using flash.text;
using flash.ui;
using flash.utils;
using game.asset;
using game.classpromotion;
using game.core;
using game.events;
using game.graphics;
using game.graphics.vfx;
using game.inventory;
using game.managers;
using game.messages.abilities;
using game.messages.gamedata;
using game.messages.inventory;
using game.messages.platform;
using game.messages.simulation;
using game.network;
using game.pathfinding;
using game.scene;
using game.ui.controls;
using game.ui.core;
using game.ui3d.core;
using game.ui3d.hud;
using game.vanityskin;
using game.wings;
using engine.asset;
using engine.core;
using engine.graphics.camera;
using engine.graphics.material;
using engine.math;
using engine.social;

namespace game.actor
{
	/** @private Class that represents character actors controlled by other entities (players, AI, etc). */
	public class RxHero : RxActorState
	{
		//--------------------------------------------------------------------------
		//
		// Constants
		//
		//--------------------------------------------------------------------------

		private static EventDispatcher s_eventDispatcher = new EventDispatcher();

		/// <summary>
		/// Screen pixels subtracted from the projected top of the bound in Update, so the 2D click
		/// and tooltip rectangle starts a little above the hero's head.
		/// </summary>
		public const int TOOLTIP_Y_OFFSET = 20;

		//--------------------------------------------------------------------------
		//
		// Private/Protected Variables 
		//
		//--------------------------------------------------------------------------

		private int m_playerIndex = -1;
		/// <summary>
		/// Reset to 0 by InitializeHeroMembers; no other code here reads or writes it.
		/// </summary>
		protected int m_createNewPath;

		/// <summary>
		/// Sprite holding the attack-spot circles drawn by DebugRender; it is removed and rebuilt
		/// on every debug render call while debugging is on.
		/// </summary>
		private Sprite m_debugSpot;
		/// <summary>
		/// Debug text panel showing node, state, XP, cooldown, ability and animation; it exists
		/// only while the heroDebug launch parameter is 1 for the viewer's own hero.
		/// </summary>
		private TextField m_debugNode;
		/// <summary>
		/// Filled from the heroAnim launch parameter in the constructor; the next field likewise
		/// comes from heroVFX.
		/// </summary>
		private string m_debugAnim;
		private string m_debugVFX;
		/// <summary>
		/// Platform profile key; Delete also uses it to drop this player's guild record.
		/// </summary>
		private string m_playerGukey;

		/// <summary>
		/// Current class id from the latest class status message; it indexes the per-class vectors
		/// below and selects the m_class name string.
		/// </summary>
		private uint m_playerClass;
		private int m_playerSubclass = -1;
		/// <summary>
		/// Becomes true on the first class status message; until then InventoryConfigured reports
		/// false and LoadOrUnloadAbilities skips the revive unload.
		/// </summary>
		private bool m_gotClass;
		/// <summary>
		/// Packed unlock bits: bit n set means class id n is unlocked, as tested by
		/// IsPlayerClassUnlocked.
		/// </summary>
		private uint m_unlockedClassFlags;
		/// <summary>
		/// Per-class levels indexed by class id; null until the class message arrives, in which
		/// case GetLevelForClass answers -1.
		/// </summary>
		private Vector<uint> m_classLevels;
		/// <summary>
		/// Per-class character types; replaced as a whole by the class message and written one
		/// entry at a time by SetCharacterTypeForClass.
		/// </summary>
		private Vector<uint> m_classCharacterTypes;
		/// <summary>
		/// Ensures SendStateRequest registers its listener and sends a request at most once for
		/// this hero.
		/// </summary>
		private bool m_sentStateRequest;
		private uint m_advancedXP;
		private uint m_additionalAdvancedSkillLevelXP;
		/// <summary>
		/// Unlock flags indexed by subclass number; read by IsPlayerSubclassUnlocked for the knight
		/// class, and the archer and wizard vectors below serve the same role.
		/// </summary>
		private Vector<bool> m_knightSubclassesUnlocked;
		private Vector<uint> m_knightSubclassLevels;
		private Vector<uint> m_knightSubclassCharacterTypes;
		private Vector<bool> m_archerSubclassesUnlocked;
		private Vector<uint> m_archerSubclassLevels;
		private Vector<uint> m_archerSubclassCharacterTypes;
		private Vector<bool> m_wizardSubclassesUnlocked;
		private Vector<uint> m_wizardSubclassLevels;
		private Vector<uint> m_wizardSubclassCharacterTypes;
		/// <summary>
		/// Promotion level per class id; the entry for m_playerClass feeds promotion stats and the
		/// promotion part of the power score.
		/// </summary>
		private Vector<uint> m_classPromotionLevels;
		private Vector<uint> m_classPromotionMaxLevels;
		/// <summary>
		/// Active title id per class id as sent by the server; an empty entry makes
		/// GetActiveTitleIDForClass fall back to the available titles.
		/// </summary>
		private Vector<string> m_activeTitleIDs;
		/// <summary>
		/// Maps class name strings, the same values stored in m_class, to the title vectors taken
		/// from the class message.
		/// </summary>
		private Dictionary m_availableTitleIDs = new Dictionary();
		/// <summary>
		/// Counts of equipped items whose base definition contains a cross-set marker;
		/// EvaluateItemStats rebuilds them and adds each one to sets of the matching type.
		/// </summary>
		private int m_crossItemSetEquipCount;
		private int m_crossClothingSetEquipCount;
		private int m_crossTrinketSetEquipCount;
	
		/// <summary>
		/// Created by InitializeAbilities during construction and deleted and nulled in Delete;
		/// once it is null, GetStat returns only the base value.
		/// </summary>
		protected RxAbilities m_abilities;
	
		/// <summary>
		/// Currency balances written by OnCurrencyUpdate; they stay zero until an update with a
		/// long enough balances array arrives.
		/// </summary>
		protected uint m_gold;
		protected uint m_platinum;
		protected uint m_arenaEnergy;
		protected uint m_metaEventEnergy;
		protected uint m_pvpEnergy;
		protected uint m_pvpRating;

		/// <summary>
		/// Token name to quantity map maintained by OnTokenCurrencyUpdate; names never seen read
		/// back as 0 through GetTokenCurrencyAmount.
		/// </summary>
		protected dynamic m_tokenCurrencies = _root.Object_fn.Object();
		protected uint m_purchasedPlatinum;
		protected uint m_petRaidMedals;
		protected uint m_petRaidEnergy;
		protected uint m_dragonResource;
		protected uint m_dragonDust;
		protected uint m_buildingResourceA;
		protected uint m_buildingResourceB;
		protected uint m_buildingResourceC;
		protected uint m_battlepetCurrencyA;
		protected uint m_battlepetCurrencyB;
		protected uint m_battlepetCurrencyC;

		/// <summary>
		/// Sequence that plays an item's onUse definition after a successful use response; Update
		/// ticks it every frame.
		/// </summary>
		protected RxSequence m_usedItemSequence;
	
		/// <summary>
		/// Total stat bonus from items, sockets, set bonuses and the vanity skin, indexed by stat
		/// type; it holds STAT_LAST slots and EvaluateItemStats rebuilds it from zero.
		/// </summary>
		protected Vector<double> m_statsFromItems = new Vector<double>(RxAbilities_StatType.STAT_LAST);
		/// <summary>
		/// Maps an item set name to the number of equipped items in that set, counting distinct
		/// definitions when the set enforces uniqueness.
		/// </summary>
		private dynamic m_itemSetEquipCounts = _root.Object_fn.Object();

		protected uint m_soulFine;
		protected uint m_guildContributionPoints;

		/// <summary>
		/// Latest immunity message for this player; its time field is counted down in place by
		/// UpdateImmunity and set to zero when the hero attacks.
		/// </summary>
		protected RxSimulation_PlayerImmunityTimerMessage m_immunityMsg;
		private RxWorldFXChain m_immunityVFX;
		/// <summary>
		/// Immune state currently applied to the materials; UpdateImmunity calls SetupMaterials
		/// only when the newly computed state differs from it.
		/// </summary>
		private bool m_immune;

		/// <summary>
		/// Per-hero xray material; its pass 0 becomes material pass 2, and the immune material's
		/// pass 0 becomes pass 3.
		/// </summary>
		protected RxMaterial m_xrayMaterial;
		protected RxMaterial m_immuneMaterial;

		/// <summary>
		/// Vertical bound offset taken from the character CSV boundY column, defaulting to 0.
		/// </summary>
		private int m_boundOffset = 0;
		/// <summary>
		/// Pooled vector holding bound width and height from the character CSV; Update projects it
		/// to build the click rectangle, and Delete returns it to the pool.
		/// </summary>
		private RxVector4 m_boundSize = null;
		
		public int m_totalScore = 0;
		
		//--------------------------------------------------------------------------
		//
		// Constructor
		//
		//--------------------------------------------------------------------------
	
		/**
		 * Constructor.
		 * 
		 * Instantiates an object of RxHero.  Sets up a path and transform (off-screen) if a valid spawn node is provided.  Starts listening 
		 * for state updates from the server for this player if we are logged in.  Grabs an appropriate idle animation if available.
		 * 
		 * @param playerGukey A string that coresponds with an key to a user profile on the platform level.
	     * @param playerIndex Index representing this player's location in the array of all players on the client. ( 0 index is local player )
		 * @param spawnNode If spawning off screen, provide a valid node so the client can fade in near the server position rather than near [0,0,0].
		 */	
		public RxHero (string playerGukey, int playerIndex, int spawnNode = -1) : base(RxEntityPhase.ENTITY_PHASE_HERO, RxEntityType.ENTITY_TYPE_HERO, null, null, -1)
		{
			// The identifiers must be stored first because InitializeAbilities and
			// SendStateRequest below both read m_playerIndex.
			this.m_playerGukey = playerGukey;
			this.m_playerIndex = playerIndex;

			// Model name
			if (RxLaunchParameters.Exists("heroCharacter"))
				m_modelName = RxLaunchParameters.GetString("heroCharacter");

			// Animation Suite
			if (RxLaunchParameters.Exists("heroRig"))
				m_animSuite = RxLaunchParameters.GetString("heroAnimSuite");

			// Debug Animation
			m_debugAnim = RxLaunchParameters.GetString("heroAnim");

			// Debug VFX
			m_debugVFX = RxLaunchParameters.GetString("heroVFX");

			// Each lookup replaces the shared material with the result of Instance(false); the
			// field stays null when the asset or its material is missing, and later code checks
			// for that.
			RxAssetMaterial materialInfo;
			materialInfo = RxAssetMaterial.Lookup("materials/xray.xml");
			m_xrayMaterial = null;
			if (materialInfo != null)
			{
				m_xrayMaterial = materialInfo.GetMaterial();
				if (m_xrayMaterial != null)
					m_xrayMaterial = m_xrayMaterial.Instance(false);
			}
		
			materialInfo = RxAssetMaterial.Lookup("materials/immune.xml");
			m_immuneMaterial = null;
			if (materialInfo != null)
			{
				m_immuneMaterial = materialInfo.GetMaterial();
				if (m_immuneMaterial != null)
					m_immuneMaterial = m_immuneMaterial.Instance(false);
			}
		
			// Starts non-immune, which matches the first SetupMaterials call made in
			// InitializeActorVisualsBasic.
			m_immune = false;

			m_sentStateRequest = false;
			// InitializeAbilities is virtual, so a subclass override runs here, before that
			// subclass's own constructor body has run.
			InitializeAbilities();
			// Clears every item stat slot so GetStat adds zero until EvaluateItemStats first runs.
			for (int i = 0; i < RxAbilities_StatType.STAT_LAST; i++)
			{
				m_statsFromItems[i] =  0.0;
			}
		
			m_usedItemSequence = new RxSequence(this, null, null, null, null);
			// This can return without sending when the player is not logged in or the state gate
			// fails; IsConfigured calls it again later.
			SendStateRequest();
		
			// A spawn node gives a one-node path from that node to itself, so the path mover
			// begins at the spawn node instead of the origin.
			if (spawnNode != -1)
			{
				Vector<int> path = RxPath2.Create2(spawnNode, spawnNode);
				m_pathMover = new RxPathMover(path, 1.0, this);
			}
		}

		//--------------------------------------------------------------------------
		//
		// Events
		//
		//--------------------------------------------------------------------------

		/**
		 * Adds a static event listener to RxHero.
		 * 
		 * @param type Event id string.
		 * @param listener Function that should be called when this event occurs.
		 */
		public static void AddGlobalEventListener(string type, Delegate listener /* (event:Event) */ )
		{
			// Registered as non-capture, priority 0, with a weak reference, so the static
			// dispatcher does not by itself keep a listener alive.
			s_eventDispatcher.addEventListener(type, listener, false, 0, true);
		}

		/**
		 * Removes a static event listener from RxHero.
		 * 
		 * @param type Event id string.
		 * @param listener Function that should be removed.
		 */
		public static void RemoveGlobalEventListener(string type, Delegate listener /* (event:Event) */ )
		{
			s_eventDispatcher.removeEventListener(type, listener);
		}

		/**
		 * Broadcasts a hero event to all listeners of the static event dispatcher.
		 * 
		 * @param hero Hero that the event is about.
		 * @param type Event id string.
		 */
		public static void DispatchHeroEvent(RxHero hero, string type)
		{
			// Skips building the event object when no listener exists for this type.
			if (s_eventDispatcher.hasEventListener(type))
			{
				s_eventDispatcher.dispatchEvent(new RxHeroEvent(type, hero));
			}
		}

		//--------------------------------------------------------------------------
		//
		// Getters and Setters
		//
		//--------------------------------------------------------------------------

		/**
		 * @return guild contribution points
		 */
		public virtual uint guildContributionPoints
		{
			get { return m_guildContributionPoints; }
		}

		public virtual uint pvpEnergy
		{
			get { return m_pvpEnergy; }
		}

		public virtual uint dragonDust
		{
			get { return m_dragonDust; }
		}

		public virtual uint soulFine
		{
			get { return m_soulFine; }
		}
	
		/// <summary>
		/// Each currency getter returns the last value stored by OnCurrencyUpdate, or zero before
		/// any valid update.
		/// </summary>
		public virtual uint gold
		{
			get { return m_gold; }
		}

		public virtual uint platinum
		{
			get { return m_platinum; }
		}

		public virtual uint arenaEnergy
		{
			get { return m_arenaEnergy; }
		}

		public virtual uint metaEventEnergy
		{
			get { return m_metaEventEnergy; }
		}
	
		public virtual uint petRaidMedals
		{
			get { return m_petRaidMedals; }
		}

		public virtual uint petRaidEnergy
		{
			get { return m_petRaidEnergy; }
		}

		public virtual uint dragonResource
		{
			get { return m_dragonResource; }
		}
	
		public virtual uint buildingResourceA
		{
			get { return m_buildingResourceA; }
		}

		public virtual uint buildingResourceB
		{
			get { return m_buildingResourceB; }
		}

		public virtual uint buildingResourceC
		{
			get { return m_buildingResourceC; }
		}

		public virtual uint battlepetCurrencyA
		{
			get { return m_battlepetCurrencyA; }
		}

		public virtual uint battlepetCurrencyB
		{
			get { return m_battlepetCurrencyB; }
		}

		public virtual uint battlepetCurrencyC
		{
			get { return m_battlepetCurrencyC; }
		}

		public virtual uint purchasedPlatinum
		{
			get { return m_purchasedPlatinum; }
		}

		//--------------------------------------------------------------------------
		//
		// Methods 
		//
		//--------------------------------------------------------------------------

		protected virtual void InitializeAbilities()
		{
			// Abilities are created for this player index, so m_playerIndex must already be set.
			m_abilities = new RxAbilities(m_playerIndex);
		}

		protected virtual bool HasMiniHealthBar()
		{
			// A mini health bar is wanted only when the party manager reports a PvP mode.
			return RxPartyManager.instance.GetPvPMode() != RxPartyManager.PVP_MODE_NONE;
		}
		
		// Specify the locale id to use when the player becomes dangerously low on hp
		protected virtual string GetPVELowHealthBarLocaleId()
		{
			// The base version returns null, so PvE health bars get no low-health label unless a
			// subclass overrides this.
			return null;
		}
	
		//--------------------------------------------------------------------------
		//
		// Base Class Overrides
		//
		//--------------------------------------------------------------------------

		protected override void InitHealthBar()
		{
			// Show Mini Health Bar
			bool showMiniHealthBar = HasMiniHealthBar() && RxLaunchParameters.GetNumber("herominihealthbar") == 1;
			
			// Check for conflict
			if (m_healthBarOverride && m_noHealthBarOverride)
			{
				// Setting both overrides counts as a configuration error: it is logged and the
				// existing health bar is left untouched.
				RxLog.Error(
					"RxActorState.InitHealthBar - illegal contradictory health bar overrides",
					_root.Object_fn.Object(new string[] { "spawnerName" }, new object[] { m_spawnerName })
				);
				return;
			}
			
			// Check for active override
			if (m_healthBarOverride)
				showMiniHealthBar = true;
			else if (m_noHealthBarOverride)
				showMiniHealthBar = false;

			// Example: PvP mode on with herominihealthbar at 1, but m_noHealthBarOverride set,
			// gives false, and any existing bar is removed.
			if (showMiniHealthBar)
			{
				// A bar that is already visible is kept as it is rather than rebuilt, so a mode
				// change does not relabel it.
				if (false == IsHealthBarVisible())
				{
					m_healthBar3D = new RxActorHealthBar(this);
					// In PvE the bar gets the subclass's low-health locale id and a show threshold
					// from a launch parameter; in PvP it gets no locale id.
					if (RxPartyManager.instance.GetPvPMode() == RxPartyManager.PVP_MODE_NONE)
					{
						m_healthBar3D.SetLocaleId(GetPVELowHealthBarLocaleId(), null);
						m_healthBar3D.SetShowThreshold(RxLaunchParameters.GetNumber("heroMiniHealthBarThreshold"));
					}
					else
					{
						m_healthBar3D.SetLocaleId(null, null);
					}
					
					m_healthBar3D.Show();
				}
			}
			else
			{
				RemoveHealthBar();
			}
		}
		
		public override void SetUpBound(bool forceClickable = false)
		{
			// The base is always called with true; the real clickable state is then set by
			// UpdateClickability, but only when a local hero exists.
			base.SetUpBound(true);
			
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player != null)
			{
				UpdateClickability(player);
			}
		}
		
		public virtual void UpdateClickability(RxHeroLocal heroLocal)
		{
			// These flags feed the click rule below: self, opponent of the local hero, hub map,
			// and immunity time still running.
			bool isSelf = heroLocal == this;
			bool isOpponent = (heroLocal != null && heroLocal.IsOpponent(this)); 
			bool noMoreClickStopping = RxMaster.IsInHub();
			bool isImmune = m_immunityMsg != null && m_immunityMsg.time > 0.0;
			
			/*
				For all other characters in hub, opponents only in non-hub, display and allow click
			*/
			bool clickable = (noMoreClickStopping && !isSelf) || (isOpponent && !isImmune);
			
			// If we don't want targetting help, we don't want anything but opponents
			if (heroLocal != null && !string.IsNullOrEmpty(heroLocal.GetCurrentAbility()))
			{
				// When the local hero's selected ability has attackType helpfriendly, the rule is
				// replaced: only non-opponent, non-immune heroes outside the hub are clickable.
				// Example: in the hub, every other hero turns unclickable while such an ability is
				// selected.
				string attackType = RxActor.GetStringFromAbilitiesData("attackType", heroLocal.GetCurrentAbility());
				if (attackType == "helpfriendly")
				{
					// If friendly, targetable only if we're on our own side AND not in the hub
					// Note: number of names showing is handled in the plate above, purposefully separated
					// but clearly this could be combined easily down the line
					clickable = (!isOpponent && !isImmune && !noMoreClickStopping);
				}
			}
			
			// Applies the result; Update computes the 2D bound rectangle only while clicking is
			// disabled.
			EnableClick(clickable);
		}
		
		protected override void Delete()
		{
			// An uninitialized hero only logs a warning and gets no teleport-out effect.
			if (IsInitialized())
			{
				PlayTeleportVFX();
			}
			else
			{
				RxLog.Warning("deleting uninitialized hero");
			}
			
			if (m_boundSize != null)
			{
				// Returns the pooled bound vector allocated in InitializeHeroMembers.
				RxVector4.PoolFree(m_boundSize);
			}
			
			HideNameLabel();
			// The plate's anchor and friend actors are cleared before it is hidden and dropped, so
			// it keeps no reference to this hero.
			if (m_namePlate3D != null)
			{
				m_namePlate3D.SetAnchorActor(null);
				m_namePlate3D.SetFriendActor(null);
				m_namePlate3D.Hide();
				m_namePlate3D = null;
			}
			HideLocalNameLabel();
			if (m_localnamePlate3D != null)
			{
				m_localnamePlate3D.SetHero(null);
				m_localnamePlate3D.Hide();
				m_localnamePlate3D = null;
			}

			// Inventory is keyed by player index and the guild record by profile key, so both are
			// removed for this player.
			RxInventoryManager.RemoveInventoryForPlayerIndex(this.m_playerIndex);
			RxGuildPlayerRecord.RemoveRecord(this.m_playerGukey);

			// Abilities, immunity effect and per-hero materials are each released once and nulled,
			// so a later null check sees them gone.
			if (m_abilities != null)
			{
				m_abilities.Delete();
				m_abilities = null;
			}
			if (m_immunityVFX != null)
			{
				KillVFX(m_immunityVFX);
				m_immunityVFX = null;
			}
			if (m_xrayMaterial != null)
			{
				m_xrayMaterial.Delete();
				m_xrayMaterial = null;
			}
			if (m_immuneMaterial != null)
			{
				m_immuneMaterial.Delete();
				m_immuneMaterial = null;
			}

			// Delete our default material pass
			EnableMaterialPass(0, true);
			// Together with re-enabling pass 0, clearing passes 1 to 3 removes the extra passes
			// installed by SetupMaterials and other equipment updates.
			SetMaterialPass(1, null);
			SetMaterialPass(2, null);
			SetMaterialPass(3, null);
			
			RxAssetManager assetManager = RxMain.instance.GetAssetManagerCurrentMap();

			// Hero-specific cleanup runs before base.Delete; the party manager, the UI and finally
			// RxDelete listeners are notified afterwards.
			base.Delete();

			RxPartyManager.instance.OnHeroDeleted(this);
			RxUI.OnHeroDeleted(this);
			
			if (hasEventListener("RxDelete"))
			{
				RxHeroEvent heroEvent = new RxHeroEvent("RxDelete", this);
				dispatchEvent(heroEvent);
			}
		}
	
		/**
		 * @return Reference to the Actor State Machine used to drive baseline character AI
		 */
		public virtual RxAbilities GetAbilities()
		{
			return m_abilities;
		}
	
		//--------------------------------------------------------------------------
		//
		// Event Handlers
		//
		//--------------------------------------------------------------------------
	
		/**
		 * Private helper function that sends a request for data about this player over our server socket.
		 */
		private void SendStateRequest()
		{
			// Guards in order: already sent, not logged in, then a remote hero outside game state
			// 3; only the local hero passes the last check in any game state.
			if (m_sentStateRequest)
			{
				return;
			}
			
			if (false == RxTransactionServer.instance.IsLoggedIn())
			{
				return;
			}
			
			if ((false == IsLocalHero()) && (RxMaster.GetGameState() != 3))
			{
				return;
			}
			
			// The flag is set before the listener and message go out, so any repeat call during
			// sending returns early.
			m_sentStateRequest = true;
			
			// OnPlayerState ignores messages whose player index is not this hero's.
			RxTransactionServer.instance.AddListener(RxPlayerStateMessage.messageId, new Action<RxPlayerStateMessage>(OnPlayerState));
			RxRequestPlayerStateMessage msg = new RxRequestPlayerStateMessage();
			msg.playerIndex = m_playerIndex;
			RxTransactionServer.instance.SendMessage(msg);
			RxLog.Trace("hero", "Sent State Request for player: " + GetPlayerIndex());
		}
	
		/**
		 * @return Whether the hero is configured (works in stages, sends out a query first, waits for that to process
		 * the next time its called queries inventory, then waits for that to process.
		 */
		public virtual bool IsConfigured()
		{
			// Polling check: each call retries the state request, then reports ready only once the
			// class message has arrived and the equipment inventory is configured and loaded.
			SendStateRequest();
		
			bool inventoryConfiged = InventoryConfigured();
	
			return inventoryConfiged;
		}
	
		private bool InventoryConfigured()
		{
			// Before any class message the inventory is not consulted at all, so the result is
			// false.
			RxInventory inventory = (m_gotClass == false) ? null : GetEquipmentInventory();
			return (inventory == null) ? false : inventory.IsConfigured() && inventory.IsLoaded();
		}

		// ------------------------------------------------------------------
		//
		//   RxActorState public interface
		//
		// ------------------------------------------------------------------

		/** @inheritDoc */
		public override RxEquipmentInventory GetEquipmentInventory()
		{	
			return RxInventoryManager.GetPlayerEquipmentInventory(GetPlayerIndex());
		}
	
		/** @inheritDoc */
		public override uint GetPlayerClass()
		{	
			return m_playerClass; 
		}
		
		public virtual int GetLevelForClass(uint playerClass)
		{
			// Returns -1 when the class data is missing or the class id is out of range.
			if (m_classLevels == null || playerClass >= m_classLevels.length)
				return -1;
			return (int)m_classLevels[playerClass];
		}

		/**
		 * @inheritDoc
		 */
		public override int GetCharacterTypeForClass(uint playerClass)
		{	
			// Unlike the level getters, the missing-data answer here is 0, not -1.
			if (m_classCharacterTypes == null || playerClass >= m_classCharacterTypes.length)
				return 0;
			return (int)m_classCharacterTypes[playerClass]; 
		}

		public virtual void SetCharacterTypeForClass(uint playerClass, int characterType)
		{
			// The class message must have arrived first: the vector is written without the null or
			// range check the getter uses. The local value changes at once, and the server is told
			// about the selection.
			m_classCharacterTypes[playerClass] = (uint)characterType;
			
			// Server authoratative character type change
			RxSimulation_PlayerCharacterTypeUpdate msg = new RxSimulation_PlayerCharacterTypeUpdate();
			msg.playerIndex = this.GetPlayerIndex();
			msg.selectedCharacterType = (uint)characterType;
			RxTransactionServer.instance.SendMessage(msg);
		}

		public override string GetItemCSVModelColumn()
		{
			// The current class id picks the model column name used for item CSV lookups.
			return RxItemRecord.s_playerClassToModelColumnMap[m_playerClass];
		}
	
		/**
		 * @return whether the local player is the player this object represents
		 */
		public virtual bool IsLocalHero()
		{
			// Local status is decided by player index only; a mismatch with the RxHeroLocal type
			// is logged but never changes the answer.
			bool byPlayerIndex = GetPlayerIndex() == RxSimulation.GetPlayerIndex();
			bool byDynamicType = this is RxHeroLocal;
			
			if (byPlayerIndex != byDynamicType)
			{
				RxLog.Warning(
					"RxHero::IsLocalHero() inconsistency issue", 
					_root.Object_fn.Object(
						new string[] { "isLocalHero", "isRxHeroLocal", "playerIndex", "simPlayerIndex" },
						new object[] { byPlayerIndex, byDynamicType, GetPlayerIndex(), RxSimulation.GetPlayerIndex() }
					)
				);
			}
			
			return byPlayerIndex;
		}

		public override void SetBasicAbility()
		{
			string ability = null;
			
			// Maps the stance to its default attack ability; an unknown stance logs an error and
			// leaves ability null.
			switch (GetStanceName())
			{
				case "normal":
					ability = "abilitySword";
					break;
				case "archer":
					ability = "abilityMissile";
					break;
				case "dualwield":
					ability = "abilitySwordDualWield";
					break;
				case "caster":
					ability = "abilityCast";
					break;
				default:
					RxLog.Error("Unknown hero stance", _root.Object_fn.Object(new string[] { "stance" }, new object[] { GetStanceName() }));
					break;
            }
			
			// VFX are swapped only on change. Example: going from normal to archer stance unloads
			// abilitySword effects and loads abilityMissile.
			if (ability != m_basicAbility)
			{
				if (m_basicAbility != null)
					RxAbilities.LoadOrUnloadAbilityVFX(m_basicAbility, false);
				m_basicAbility = ability;
				RxAbilities.LoadOrUnloadAbilityVFX(m_basicAbility, true);
			}
		}

		/** @inheritDoc */
		public override string GetBasicAbility()
		{
			// An empty override counts as no override, so the stance-based ability is returned.
			if (m_basicAbilityOverride != null && m_basicAbilityOverride != string.Empty)
				return m_basicAbilityOverride;
			return m_basicAbility;
		}

		/** @inheritDoc */
		public override void SetOverrideBasicAbility(string basicAbilityOverride)
		{
			// VFX are swapped only when the value changes, and null or empty names are never
			// loaded or unloaded.
			if (m_basicAbilityOverride != basicAbilityOverride)
			{
				if (m_basicAbilityOverride != null && m_basicAbilityOverride != string.Empty)
					RxAbilities.LoadOrUnloadAbilityVFX(m_basicAbilityOverride, false);
				
				if (basicAbilityOverride != null && basicAbilityOverride != string.Empty)
					RxAbilities.LoadOrUnloadAbilityVFX(basicAbilityOverride, true);
			}
			
			// Assign the new override value.
			// We don't set to null here like we do in RxActor, because we handling the "no" value different in GetBasicAbility()
			m_basicAbilityOverride = basicAbilityOverride;
		}

		public virtual int GetPromotionLevelForClass(uint playerClass)
		{
			// Same sentinel as the level getter: -1 for missing data or an out-of-range class id.
			if (m_classPromotionLevels == null || playerClass >= m_classPromotionLevels.length)
				return -1;
			return (int)m_classPromotionLevels[playerClass]; 
		}
		
		public virtual int GetPromotionMaxLevelForClass(uint playerClass)
		{
			if (m_classPromotionMaxLevels == null || playerClass >= m_classPromotionMaxLevels.length)
				return -1;
			return (int)m_classPromotionMaxLevels[playerClass]; 
		}

		public virtual string GetActiveTitleIDForClass(uint playerClass)
		{
			// Returns null when titles are missing or the class id is out of range.
			if (m_activeTitleIDs == null || playerClass >= m_activeTitleIDs.length)
				return null;
			string titleID = m_activeTitleIDs[playerClass];
			// An empty title from the server falls back to the last entry of
			// GetAvailableTitleIDsForClass; if that list is empty, the empty string is returned.
			if (titleID == string.Empty)
			{
				// Unexpected case - server passed back blank title ID, see if we can provide something sane to show
				// based on available classes
				Vector<string> titles = GetAvailableTitleIDsForClass(playerClass);
				if (titles.length > 0)
				{
					return titles[(int)titles.length - 1]; // Arbitrarily select the final option (highest unlocked version)
				}
			}
			return titleID; 
		}

		public virtual string GetActiveTitleId()
		{
			// This looks up by the m_class name string; when no entry exists it uses the same
			// last-entry fallback for m_playerClass, or returns null.
			if (m_activeTitleIDs == null || PlayScript.Dynamic.hasOwnProperty(m_activeTitleIDs, m_class) == false)
			{
				// Server didn't pass in any titles yet for this player
				Vector<string> titles = GetAvailableTitleIDsForClass(m_playerClass);
				if (titles.length > 0)
				{
					return titles[(int)titles.length - 1]; // Arbitrarily select the final option (highest unlocked version)
				}
				return null;
			}
			
			return m_activeTitleIDs[m_class]; 
		}

		public virtual Vector<string> GetAvailableTitleIDsForClass(uint playerClass)
		{
			// Get all arrays passed down from the server
			Vector<string> titles = ((dynamic)m_availableTitleIDs[m_class]).concat();
			
			// Add 'No Title' as a selectable option
			titles.push("label_no_title");
			
			// If we still didn't load any titles, something is wrong
			if (titles.length == 1)
			{
				// Fall back to unlocked promotion levels as source of
				// "current" titles
				int promotionLevel = GetPromotionLevelForClass(playerClass);
				// Fallback when the server sent no titles, so only the appended no-title label is
				// present. Row keys are m_class plus the level number: promotion level 2 for
				// classKnight looks up classKnight1 and classKnight2, and level -1 adds nothing.
				RxAssetCSV csv = RxGlobalAssets.s_classPromotionLevelsCSV;
				string title;
				for (int t = 1; t <= promotionLevel; t++)
				{
					title = csv.GetMappedString("title", m_class + t);
					if (!string.IsNullOrEmpty(title))
					{
						titles.push(title);
					}
				}
			}
			
			// The list always ends with label_no_title unless promotion titles were appended after
			// it.
			return titles;
		}
		
		/// <summary>
		/// Does nothing here.
		/// </summary>
		public virtual void AddNewTitleToClass(string titleID)
		{
		}
	
		/**
		 * Handle an incoming player class message by setting our packed class bit array.
		 * 
		 * @param msg RxSimulation_PlayerClassMessage
		 */
		public virtual void HandlePlayerClassStatusMessage(RxSimulation_PlayerClassStatus msg)
		{
			// A null message is ignored; otherwise every class-related field is replaced wholesale
			// from the message.
			if (msg != null)
			{
				m_gotClass = true;
				m_playerClass = msg.currentClass;
			
				m_classCharacterTypes = msg.characterTypes;
			
				m_unlockedClassFlags = msg.unlockedClassFlags;
				
				m_classLevels = msg.classLevels;
			
				m_classPromotionLevels = msg.promotionLevels;
				m_classPromotionMaxLevels = msg.promotionMaxLevels;

				m_activeTitleIDs = msg.activeTitles;

				m_availableTitleIDs["classKnight"] = msg.knightTitles;
				m_availableTitleIDs["classWizard"] = msg.wizardTitles;
				m_availableTitleIDs["classArcher"] = msg.archerTitles;

				// Skill tree data is initialized before abilities are loaded and before the class
				// name changes below.
				RxAbilitiesForPlayer.InitializeSkillTreeData();

				// With loading true, this class's LoadOrUnloadAbilities override has no work of
				// its own; only unloading is handled there.
				LoadOrUnloadAbilities(true);

				// Turn off previous revive ability
				string oldRevive = GetReviveAbilityName();

				RxInventory localInventory;

				// Set the class (e.g. 'knight' ) this corresponds to our playerClass index
				switch(m_playerClass)
				{
					// m_class changes only for the three known class ids; any other id is logged
					// and m_class keeps its previous value. The old revive name was captured
					// above, before this switch.
					case RxGlobalConsts.KNIGHT_CLASS: m_class = "classKnight"; break;
					case RxGlobalConsts.ARCHER_CLASS: m_class = "classArcher"; break;
					case RxGlobalConsts.WIZARD_CLASS: m_class = "classWizard"; break;
					default: RxLog.Debug("Invalid player class", _root.Object_fn.Object(new string[] { "playerClass" }, new object[] { m_playerClass })); break;
				}
			
				// Notify change
				if (IsLocalHero())
				{
					// Only the local hero's class change is reported to the UI.
					RxUI.OnPlayerClassChanged();
				}
				
				// Titles
                OnTitlesUpdated();
				
				// Inventory
				OnInventoryUpdated();
			
			
				// Play any client side actions
				if (oldRevive != null)
				{
					// Example: switching from knight to wizard unloads classKnightRevive effects,
					// then loads classWizardRevive.
					RxAbilities.LoadOrUnloadAbilityVFX(oldRevive, false);
				}

				if (m_class != null)
				{
					RxAbilities.LoadOrUnloadAbilityVFX(GetReviveAbilityName(), true);
				}
				
				// Clear any playing sequences
				foreach (RxSequence endSequence in m_abilitySequences.Values) endSequence.EndSequence();
				
				// Play client-side equip action
				localInventory = (IsLocalHero()) ? RxInventoryManager.GetLocalPlayerInventory(RxInventoryType.kInventoryType_General) : null;
				// Only the local hero replays item ability VFX loading, through its general
				// inventory.
				if (localInventory != null)
				{
					localInventory.LoadOrUnloadItemsAbilities(RxAbilities.LoadOrUnloadAbilityVFX);
				}
			}
		}

		// Provide the class' revive ability, if any
		protected virtual string GetReviveAbilityName()
		{
			// Example: classArcher gives classArcherRevive; with no class yet the answer is null.
			return m_class == null ? null : m_class + "Revive";
		}

		/**
		 * @inheritDoc
		 */
		protected override void LoadOrUnloadAbilities(bool loading)
		{
			// Only unloading is handled: the basic ability, and after a class message the revive
			// ability.
			if (!loading)
			{
				if (!string.IsNullOrEmpty(GetBasicAbility()))
					RxAbilities.LoadOrUnloadAbilityVFX(GetBasicAbility(), false);
				
				if (m_gotClass)
				{
					//Get the PlayerClass mapped with the m_class which is a string;
					uint playerClassFromUtil = RxPlayerClassUtils.GetPlayerClassForLegacyClassIdentifier(m_class);
					// The revive ability is unloaded only when m_class maps to a valid class;
					// otherwise class, controller and state machine details are logged instead.
					if (playerClassFromUtil != RxGlobalConsts.PLAYER_CLASS_INVALID)
						RxAbilities.LoadOrUnloadAbilityVFX(GetReviveAbilityName(), false);
					else
						RxLog.Error("unknown player class", 
							_root.Object_fn.Object(
								new string[] { "className", "playerClass", "playerClassFromUtil", "hasController", "hasStateMachine", "classIdList" },
								new object[] { m_class, 
									m_playerClass, 
									RxPlayerClassUtils.GetPlayerClassForLegacyClassIdentifier(m_class), 
									(m_controller != null), 
									(m_stateMachine != null), 
									RxPlayerClassUtils.GetClassIdentifierList() 
								}));
				}
			}
		}

		/**
		 * Query whether a particular player class has been unlocked.
		 * @return true if the provided class has been unlocked by the player
		 */
		public virtual bool IsPlayerClassUnlocked(uint classId)
		{
			// Tests bit classId of the packed flags. Example: flags 0b101 report class ids 0 and 2
			// as unlocked and id 1 as locked.
			return 0 != (m_unlockedClassFlags & (1u << (int)classId));
		}
		
		public virtual bool IsPlayerSubclassUnlocked(uint playerClass, int subclass)
		{
			if (!IsPlayerClassUnlocked(playerClass))
				return false;
			// Subclass -1 means the base class, which is available as soon as the class itself is
			// unlocked.
			if (subclass == -1)
				// base class only available for promoted subclasses
				return true;
			// Class ids other than the three known ones return false.
			switch (playerClass)
			{
				case RxGlobalConsts.KNIGHT_CLASS:
					return m_knightSubclassesUnlocked[subclass];
				case RxGlobalConsts.ARCHER_CLASS:
					return m_archerSubclassesUnlocked[subclass];
				case RxGlobalConsts.WIZARD_CLASS:
					return m_wizardSubclassesUnlocked[subclass];
			}
			
			return false;
		}
	
		/**
		 * Handle a UseInventoryItem response
		 * 
		 * @param msg RxInventory_UseInventoryItemResponse
		 */
		public virtual void HandleUseInventoryItemResponse(RxInventory_UseInventoryItemResponse msg)
		{
			// Only handled for this player and for item ids that resolve to a record; any other
			// message is ignored.
			if (msg != null)
			{
				if (msg.playerIndex == m_playerIndex)
				{
					RxItemRecord itemRecord = RxItemRecord.GetFromNetId(msg.itemId, false);
					if (itemRecord != null)
					{
						// The onUse sequence plays only on success, but the record's dirty flag is
						// cleared after every response for a known item.
						if (msg.response == RxInventory_UseInventoryItemResponse.RESPONSE_SUCCESS)
						{
							string baseDef = RxGlobalAssets.s_itemCSV.GetMappedString("onUse", itemRecord.GetBaseDefinition());
							if (baseDef != null && baseDef.Length > 0)
							{
								// Remote heroes play the use sequence as ephemeral.
								bool isEphemeral = false;
								
								if (!IsLocalHero())
								{
									isEphemeral = true;
								}
							
								// When the sequence already has a target, animation and tracking
								// move to that target's first character model.
								if (m_usedItemSequence.GetCurrentTarget() != null)
								{
									RxModel trackMod = m_usedItemSequence.GetCurrentTarget().GetCharacterModels().GetModel(0);
									if (trackMod != null)
									{
										m_usedItemSequence.SetAnimModel(trackMod, m_usedItemSequence.GetCurrentTarget().GetAnimationSuiteName());
										m_usedItemSequence.SetTrackedObject(trackMod);
									}
								}
							
								m_usedItemSequence.Play(baseDef, isEphemeral);
							}
						}
						
						itemRecord.SetDirty(false);
					}
				}
			}
		}

		/**
		 * Handle an immunity timer message.
		 * 
		 * @param msg RxSimulation_PlayerImmunityTimerMessage
		 */
		public virtual void HandleImmunityTimerMessage(RxSimulation_PlayerImmunityTimerMessage msg)
		{
			if (msg != null)
			{
				if (msg.playerIndex == m_playerIndex)
				{
					// The message object itself is stored, and its time field is changed in place
					// from here on.
					m_immunityMsg = msg;
					
					// Shave a little off the time so that things will start blinking at whatever time mark we set :)
					// Blink time only gets in the way of the cooldown clock time...
					m_immunityMsg.time -= 0.25;
					if (m_immunityMsg.time < 0.0)
					{
						m_immunityMsg.time = 0.0;
					}
				}
			}
			
			// Clickability is recalculated on every call, even when the message was null or for
			// another player.
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			UpdateClickability(player);
		}
	
		/**
		 * @return First hero by the player's index attribute
		 */
		public static RxHero FindPlayerByIndex(int index)
		{
			Vector<RxEntity> players = RxEntity.FindByType(RxEntityType.ENTITY_TYPE_HERO);
			// Every hero-type entity is treated as an RxHero; the first match by index is
			// returned, or null.
			foreach (RxHero hero in players) if (hero.m_playerIndex == index) return hero;
			return null;
		}
	
		/**
		 * @return Localized Player
		 */
		public static RxHero FindPlayer()
		{
			// The local player is the hero whose index equals the simulation's player index.
			int playerIndex = RxSimulation.GetPlayerIndex();
			return FindPlayerByIndex(playerIndex);
		}

		/**
		 * @return The local player's position as a formatted string: "x, y, z".
		 */
		public static string GetPositionAsString()
		{
			// Returns question marks when there is no local hero, no path mover or no position;
			// otherwise each axis is shown with one decimal.
			string result = "?, ?, ?";
			RxHero hero = RxHero.FindPlayer();
			if (hero != null && hero.m_pathMover != null)
			{
				RxVector4 position = hero.GetPos();
				if (position != null)
				{
					result = _root.Number.toFixed(position.x, 1) + ", " + _root.Number.toFixed(position.y, 1) + ", " + _root.Number.toFixed(position.z, 1);
				}
			}
			return result;
		}

		/**
		 * @return The local player's state as a string.
		 */
		public static string GetState()
		{
			// Returns a question mark unless the local hero has a state machine with a current
			// state.
			string result = "?";
			RxHero hero = RxHero.FindPlayer();
			if (hero != null && hero.GetStateMachine() != null && hero.GetStateMachine().CurrentState != null)
			{
				result = hero.GetStateMachine().CurrentState.Name;
			}
			return result;
		}

		/**
		 * Initialize a newly created hero using the provided data.  Should only be called after RxHero
		 * has been constructed
		 * 
		 * @param view
		 * @param gameCamera
		 * @param createActor
		 * @param spawnerName
		 * @param level
		 * @param spawnNode
		 */
		public virtual void InitializeHeroFromCreateActorMessage(
			View3D view,
			RxGameCamera gameCamera, 
			RxSimulation_CreateActorMessage createActor,
			string spawnerName,
			int level,
			int xpIncrementLevel,
			int spawnNode
			)
		{
			// The create-actor fields are forwarded unchanged, with NaN for both trigger
			// coordinates.
			InitializeHero(view,
				gameCamera,
				createActor.entityX,
				createActor.entityY,
				createActor.maxLifetime,
				double.NaN,
				double.NaN,
				createActor.ownerId,
				createActor.entityAngle,
				createActor.idlePath,
				spawnerName,
				level,
				xpIncrementLevel,
				spawnNode,
				createActor.faction);
		}
		
		/**
		 * Do the real initialization work  
		 */
		protected virtual void InitializeHero	(	View3D view, 
				RxGameCamera gameCamera,
				double x,
				double y,
				double maxLifetime,
				double triggerX,
				double triggerY,
				int ownerId,
				double angle,
				Vector<uint> idlePath,
				string spawnerName,
				int level,
				int xpIncrementLevel,
				int spawnNode, int faction)
		{
			// Heroes always join the friendly team; only RxHeroLocal gets the mouse controller.
			InitializeActorState(view, gameCamera, x, y, maxLifetime, triggerX, triggerY, ownerId, angle, idlePath, spawnerName, RxSimulation_ActorTeam.friendly, faction, level, xpIncrementLevel, spawnNode, 0, this is RxHeroLocal ? "mouse" : null);

			// This must follow InitializeActorState, because InitializeHeroMembers reads
			// m_pathMover and m_character; the initialized event is sent last, once the hero is
			// fully set up.
			InitializeHeroMembers();
			DispatchHeroInitialization();
		}
		
		protected virtual void InitializeHeroMembers()
		{
			m_debugSpot = null;
			m_debugNode = null;
			m_createNewPath = 0;
		
			// The path starts as a single node at the mover's closest node, so m_pathMover must
			// exist here.
			int currentNode = m_pathMover.GetClosestNode();
			m_path = RxPath.Create(s_nav, currentNode, currentNode);
			m_requestPath = false;

			m_attackNode = new RxAttackNode(s_nav, this);
		
			// Compute the size
			double boundWidth = RxGlobalAssets.s_characterCSV.GetMappedNumber("boundWidth", m_character, 0.0);
			double boundHeight = RxGlobalAssets.s_characterCSV.GetMappedNumber("boundHeight", m_character, 0.0);

			// Bound width and height come from the character CSV, defaulting to 0, and Update
			// projects them to build the click rectangle.
			m_boundSize = RxVector4.PoolAlloc();
			m_boundSize.Set(boundWidth, boundHeight, 0.0, 0.0);
			m_boundOffset = (int)(RxGlobalAssets.s_characterCSV.GetMappedNumber("boundY", m_character, 0.0));

			// The 2D bound starts empty until Update's first projection sets it.
			m_bound2D = new Rectangle(0.0, 0.0, 0, 0);
		}
		
		/**
		 * Implementation to replace base actor one
		 */
		protected override void AddStateMachineStates()
		{
			base.AddStateMachineStates();
			// Adds the hero-only revive state, which OnDeathUpdate enters through a revive
			// transition.
			m_stateMachine.AddState("revive", _reviveState, true);
		}
		
		protected virtual void DispatchHeroInitialization()
		{
			RxUI.OnHeroInitialized(this);
			// The UI is notified before RxInitialized listeners on the static dispatcher.
			DispatchHeroEvent(this, "RxInitialized");
		}
		
		/**
		 * No-op for Heroes.
		 * Heroes' (i.e. players') inventory is handled out-of-band, by offline vn RxInventory_Message mechanism.
		 *
		 * Override RxActor/RxActorState & Co. default, where inventory is provided with CreateActor message at the time of spawn.
		 */
		protected override void InitializeEquipment()
		{
		}
	
		protected virtual void PlayTeleportVFX()
		{
			// The same multiplayer entry effect plays on appear, on removal and around some state
			// updates.
			SpawnVFX("enter_multiplayer", null, null, GetPos(), null, 0.0, 1.0, 0.0);
		}

		protected override void InitializeActorVisualsBasic()
		{
			base.InitializeActorVisualsBasic();
		
			// Applies the initial, non-immune material passes before any effect plays.
			SetupMaterials(m_immune);
		
			PlayTeleportVFX();
		
			// Add in the player point VFX - or get the stock one, if no mapname
			if (RxMaster.GetMapName() != CHARACTER_NONE)
			{
				// The map's levels CSV row may name a player effect for channel 0; none is played
				// when the map is CHARACTER_NONE or the column is null.
				string playerPointVFX = RxGlobalAssets.s_levelsCSV.GetMappedString("playerVFX", RxMaster.GetMapName());
				if (playerPointVFX != null)
					PlayVFXOnChannel(0, playerPointVFX, false, false);
			}		
		}
	
		protected override void InitializeFactionVFX()
		{
			// Only other heroes get a faction aura: an ally effect when factions match, otherwise
			// an opponent one. The hero-specific launch parameter is tried first, then the generic
			// one, and a faction of 0 or below on either side means no aura.
			if (!IsViewerLocalHero())
			{
				RxHeroLocal player = RxHeroLocal.FindPlayer();
				if (player != null)
				{
					if ((player.GetFaction() > 0) && (GetFaction() > 0))
					{
						string factionVFX;
					
						if (player.GetFaction() == GetFaction())
						{
							factionVFX = RxLaunchParameters.GetString("heroAllyVFXName");
							if (factionVFX == null || factionVFX.Length == 0)
							{
								factionVFX = RxLaunchParameters.GetString("allyVFXName");
							}
						}
						else
						{
							factionVFX = RxLaunchParameters.GetString("heroOpponentVFXName");
							if (factionVFX == null || factionVFX.Length == 0)
							{
								factionVFX = RxLaunchParameters.GetString("opponentVFXName");
							}
						}
					
						if (factionVFX != null && factionVFX.Length > 0)
						{
							PlayVFXOnChannel(VFX_CHANNEL_AURA, factionVFX, false, true);
						}
					}
				}
			}
		}

		/** @inheritDoc */
		public virtual uint GetXP()
		{
			return m_xp;
		}

		/**
		 * @inheritDoc
		 */
		public virtual uint GetAdditionalSkillLevelXP()
		{
			return m_additionalXP;
		}
		
		/**
		 * @inheritDoc
		 */
		public virtual uint GetAdvancedXP()
		{
			return m_advancedXP;
		}

		public virtual uint GetAdditionalAdvancedSkillLevelXP()
		{
			return m_additionalAdvancedSkillLevelXP;
		}

		public virtual void HandleLevelUpMessage(RxSimulation_PlayerLevelUpMessage msg)
		{
			// Both level-up kinds play the same sequence, with this hero as source and target.
			PlayAbilitySequence("seqLevelUp", this, this, null);
		}
		
		public virtual void HandleAdditionalSkillLevelUpMessage(RxSimulation_PlayerAdditionalSkillLevelUpMessage msg)
		{
			PlayAbilitySequence("seqLevelUp", this, this, null);
		}

		/** @inheritDoc */
		public static int GetMaxLevel()
		{
			// The highest level is the experience CSV row count minus one; for example, 51 rows
			// give level 50.
			return RxGlobalAssets.s_experienceCSV.rows - 1;
		}

		/**
		 * @inheritDoc
		 */
		public virtual int GetXPForLevel(uint level)
		{
			// Only levels 1 to rows minus 1 have an XP value; anything else returns -1.
			if (level < 1 || level >= RxGlobalAssets.s_experienceCSV.rows)
				return -1;
			
			return RxGlobalAssets.s_experienceCSV.GetColInt("experience", (int)level);
		}
		
		/**
		 * @param setName item set (CSV cell value)
		 * @return number of equipped items for an item set
		 */
		public virtual int GetEquipCountForItemSet(string setName)
		{
			// Unknown or null set names count as 0 equipped items.
			return (setName != null && PlayScript.Dynamic.hasOwnProperty(m_itemSetEquipCounts, setName) == true) ? (int)m_itemSetEquipCounts[setName] : 0;
		}
	
		/** 
		 * @return count of number of items nominally belonging to the first set
		 */
		public virtual int GetCrossItemSetEquipCount()
		{
			return m_crossItemSetEquipCount;
		}
	
		/** 
		 * @return count of number of items nominally belonging to the clothing set
		 */
		public virtual int GetCrossClothingSetEquipCount()
		{
			return m_crossClothingSetEquipCount;
		}
		
		/** 
		 * @return count of number of items nominally belonging to the trinket set
		 */
		public virtual int GetCrossTrinketSetEquipCount()
		{
			return m_crossTrinketSetEquipCount;
		}
		
		/**
		 * Event handler for receiving updated XP information for any hero
		 *
		 * @param msg message containing xp information
		 */
		private void OnPlayerState(RxPlayerStateMessage msg)
		{
			// Only experience and additional experience are taken from the message.
			if (msg.playerIndex == m_playerIndex)
			{
				m_xp = (uint)msg.experience;
				m_additionalXP = (uint)msg.additionalExperience;
			}
		}
		
		/**
		 * Event handler for receiving updated Token Currency information.
		 * @param msg {@link RxSimulation_TokenCurrencyUpdateMessage} Message containing updated Token Currency balance information.
		 */
		public virtual void OnTokenCurrencyUpdate(RxSimulation_TokenCurrencyUpdateMessage msg)
		{
			string tokenName;
			dynamic deltas = _root.Object_fn.Object();
			int lastTokenCount = 0;
			
			foreach (RxPlatform_TokenCurrency tCur in msg.balances)
			{
				tokenName = tCur.name;
				//Cache the old value if it exists in the dictionary.
				lastTokenCount = (PlayScript.Dynamic.hasOwnProperty(m_tokenCurrencies, tokenName)) ? (int)m_tokenCurrencies[tokenName] : 0;
				
				// The delta is the new quantity minus the cached one: 10 cached and 15 received
				// gives +5. A token seen for the first time reports its whole quantity, and tokens
				// absent from the message keep their value with no delta.
				deltas[tokenName] = tCur.quantity - lastTokenCount;
				
				//Setup our local dictionary.
				m_tokenCurrencies[tokenName] = tCur.quantity;
			}
			
			if (hasEventListener("RxTokenCurrencyUpdated"))
			{
				RxHeroEvent eventDispatch = new RxHeroEvent("RxTokenCurrencyUpdated", this);
				eventDispatch.currencyDeltas = deltas;
				dispatchEvent(eventDispatch);
			}
		}
		
		public virtual int GetTokenCurrencyAmount(string tokenName)
		{
			// Unknown tokens read as 0.
			return (m_tokenCurrencies != null && PlayScript.Dynamic.hasOwnProperty(m_tokenCurrencies, tokenName)) ? (int)m_tokenCurrencies[tokenName] : 0;
		}
		
		public virtual void PrintTokenAmountsToConsole()
		{
			RxLog.Debug(""+ m_gold      + "  gold");
			RxLog.Debug(""+ m_platinum  + "  platinum");
			RxLog.Debug(""+ m_arenaEnergy  + " Arena Energy");
			RxLog.Debug(""+ m_petRaidEnergy  + " Pet Raid Energy");
			RxLog.Debug(""+ m_metaEventEnergy  + " metaEventEnergy");
			RxLog.Debug(""+ m_pvpRating  + " PvP Rating");

			foreach (string key in RxUtilities.GetKeys(m_tokenCurrencies))
			{
				RxLog.Debug(""+ m_tokenCurrencies[key] + "  "+ key);
			}
		}
		
		/**
		 * Event handler for receiving globals update messages.
		 *
		 * @param msg Message containing globals information
		 */
		public virtual void OnCurrencyUpdate(RxSimulation_CurrencyUpdateMessage msg)
		{
			// Balances are applied only when more than five arrive; a shorter array leaves every
			// balance unchanged and optionally logs. purchasedPlatinum is updated either way.
			int currencyArraySize = 5;
			
			//  Sanity Check
			if (msg.balances.length > currencyArraySize)
			{
				m_gold = (uint)msg.balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_GOLD];
				m_platinum = (uint)msg.balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM];
				m_arenaEnergy = (uint)msg.balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_ARENA];
				m_metaEventEnergy = (uint)msg.balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_META_EVENT];

				m_pvpEnergy = (uint)msg.balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PVP_ENERGY];
				m_pvpRating = (uint)msg.balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PVP_RATING];

				m_petRaidMedals = (uint)msg.balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PETRAID_MEDALS];
				m_petRaidEnergy = (uint)msg.balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PETRAID_ENERGY];

				m_dragonResource = (uint)msg.balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_DRAGON_RESOURCE];
				
				m_buildingResourceA = (uint)msg.balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_BUILDING_RESOURCE_A];
				m_buildingResourceB = (uint)msg.balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_BUILDING_RESOURCE_B];
				m_buildingResourceC = (uint)msg.balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_BUILDING_RESOURCE_C];

				m_battlepetCurrencyA = (uint)msg.balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_BATTLEPET_A];
				m_battlepetCurrencyB = (uint)msg.balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_BATTLEPET_B];
				m_battlepetCurrencyC = (uint)msg.balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_BATTLEPET_C];
				
				m_dragonDust = (uint)msg.balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_DRAGON_DUST];
				m_soulFine = (uint)msg.balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_SOUL_FINE];

				m_guildContributionPoints = (uint)msg.balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_GUILD_CONTRIBUTION_POINTS];
			}
			else if (RxLaunchParameters.GetBoolean("isEmptyCurrencyMessageLoggingEnabled"))
			{
				RxLog.Warning("RxHero - Currency Update Ignored because balances length is too short.",
								_root.Object_fn.Object(
									new string[] { "balancesLength", "expectedLength" },
									new object[] { msg.balances.length, currencyArraySize }
								));
			}

			m_purchasedPlatinum = (uint)msg.purchasedPlatinum;
		}
		
		/**
		 * Get the total value of a specific type of currency.
		 *
		 * @param currency The type of currency.
		 *
		 * @returns Total amount of the currency.
		 */
		public virtual int GetValueForCurrency(int currency)
		{
			// Only gold and platinum are mapped; every other currency id returns 0.
			switch (currency)
			{
				case RxSimulation_CurrencyUpdateMessage.CURRENCY_GOLD:
					return (int)gold;
				case RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM:
					return (int)platinum;
			}
			return 0;
		}
	
		/** @inheritDoc */
		public override void ReceiveState(RxSimulation_ActorStateMessage state, int node0, int node1, RxActor targetActor, int inputSequenceNumber)
		{
			// When the incoming action is 11, the teleport effect plays twice, once before and
			// once after the base state handling.
			bool wasIdle = (state.action == 11);
			
			if (wasIdle)
			{
				PlayTeleportVFX();
			}
			
		    base.ReceiveState(state, node0, node1, targetActor, inputSequenceNumber);
		
			if (wasIdle)
			{
				PlayTeleportVFX();
			}
		}	

		/** @inheritDoc */
		protected override void ReceiveAttackActorEvent(RxSimulation_ActorStateMessage state, RxActor targetActor, int inputSequenceNumber)
		{
			base.ReceiveAttackActorEvent(state, targetActor, inputSequenceNumber);
			
			// Any attack other than the class revive sets the remaining immunity time to zero, so
			// UpdateImmunity drops immunity next frame unless the message flags keep it.
			string abilityName = RxActor.GetStringFromAbilitiesDataById("name", state.abilityId);
			if (abilityName != GetReviveAbilityName())
			{
				// Whenever we attack, our immunity fades, since immunity prevents your attacks from hitting
				if (m_immunityMsg != null)
				{
					m_immunityMsg.time = 0;
				}
			}
			
			// The click rule depends on immunity, so it is recalculated after the change.
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			UpdateClickability(player);
		}
	
		/**
		 * Return the index into the player arrays.  The localized hero is always the first, followed by other
		 * heroes connected to the game.
		 */
		public override int GetPlayerIndex()
		{
			return m_playerIndex;
		}
	
		/**
		 * If there is a platform login
		 */
		public virtual string GetPlayerGukey()
		{
			return this.m_playerGukey;
		}

		public virtual void OnPlayerLeft()
		{
			// Health is forced below zero and a died message is queued for this hero.
			m_health = -1.0;
			QueueMessage(new RxMessage_Died(this, false));
		}

		public virtual void OnInventoryUpdated()
		{
			// Models are rebuilt only when the inventory is configured, but stats are still
			// re-evaluated and callbacks run, and then the event and UI are notified.
			if (GetEquipmentInventory().IsConfigured())
			{
				UpdateEquipmentModels(false);
			}
			EvaluateItemStats();
			ExecuteItemChangeCallbacks();
			if (hasEventListener("RxInventoryUpdated"))
			{
				dispatchEvent(new RxHeroEvent("RxInventoryUpdated", this));
			}
			RxUI.OnInventoryUpdated(this);
		}

		public virtual void OnTitlesUpdated()
		{
			// Title changes are announced under the RxTitlAdded event type, with that exact
			// spelling.
			if (hasEventListener("RxTitlAdded"))
			{
				dispatchEvent(new RxHeroEvent("RxTitlAdded", this));
			}
		}

		public virtual void OnVanitySkinUpdated()
		{
			// Passes 1 to 3 are cleared before models are rebuilt for the new skin; stats are
			// recomputed because a skin can carry custom attributes.
			SetMaterialPass(1, null);
			SetMaterialPass(2, null);
			SetMaterialPass(3, null);
			if (GetEquipmentInventory().IsConfigured())
			{
				UpdateEquipmentModels(false);
			}
			EvaluateItemStats();
			if (hasEventListener("RxVanitySkinUpdate"))
			{
				dispatchEvent(new RxHeroEvent("RxVanitySkinUpdate", this));
			}
		}

		public virtual void OnWingUpdated()
		{
			if (GetEquipmentInventory().IsConfigured())
			{
				UpdateEquipmentModels(false);
			}
			if (hasEventListener("RxWingUpdate"))
			{
				dispatchEvent(new RxHeroEvent("RxWingUpdate", this));
			}
		}

		/**
		 * Parse a "value statType" pair and add it to the item stats.
		 *
		 * @return true if the pair was parsed and applied
		 */
		private bool ParseStatValueTypePair(string str)
		{
			// Expects exactly two space-separated parts, the value then the stat name. Three
			// parts, a NaN value or an unknown stat name (ArgumentError, caught) all return false
			// and add nothing.
			bool parsed = false;
			string[] parts = str.Split(' ');
			if (parts.Length == 2)
			{
				try
				{
					int statType = RxAbilities_StatType.valueOf(parts[1]);
					double value = _root.parseFloat_fn.parseFloat(parts[0]);
					if (!double.IsNaN(value))
					{
						m_statsFromItems[statType] += value;
						parsed = true;
					}
				}
				catch (_root.ArgumentError)
				{
				}
			}
			return parsed;
		}

		private bool IsAbilityItemStat(string statName)
		{
			// Ability-named attributes are not stats; EvaluateItemStats skips them so valueOf is
			// never tried on those names.
			bool isAbilityStat = false;
			if (statName != null)
			{
				switch (statName)
				{
					case "abilityMortalStrike":
					case "abilitySweepingStrike":
					case "abilityBurn":
					case "abilityParry":
					case "abilityCharge":
					case "abilityShieldThrow":
					case "abilityRegeneration":
					case "abilityFortify":
					case "abilitySwordPlant":
					case "abilityShieldSpikes":
					case "abilityStamina":
					case "abilityDefend":
					case "abilityWhirlwind":
					case "abilityProtect":
					case "abilityBerserk":
					case "abilityHolyShield":
					case "abilityBattleCry":
					case "abilityLayOnHands":
					case "abilityDualWield":
					case "abilityHolyForm":
					case "abilityVolley":
					case "abilitySpreadShot":
					case "abilityFocus":
					case "abilityDodge":
					case "abilityIceArrow":
					case "abilityDecoy":
					case "abilityExploit":
					case "abilityQuickness":
					case "abilityFlameArrow":
					case "abilityShock":
					case "abilityHaste":
					case "abilityDrain":
					case "abilityFireStorm":
					case "abilitySmokescreen":
					case "abilityPierce":
					case "abilitySniper":
					case "abilityMarkOfDeath":
					case "abilityPoisonArrows":
					case "abilityFalcon":
					case "abilityTurret":
					case "abilityFireball":
					case "abilityFreeze":
					case "abilityInsight":
					case "abilityWisdom":
					case "abilityIncinerate":
					case "abilityIceArmor":
					case "abilitySpirit":
					case "abilityTreasureHunter":
					case "abilityChainLightning":
					case "abilityFireDrake":
					case "abilityInspiration":
					case "abilityStrokeOfGenius":
					case "abilityBlizzard":
					case "abilityPolymorph":
					case "abilityProtectionBubble":
					case "abilityTeleport":
					case "abilityHealingFountain":
					case "abilityDeathRay":
					case "abilityMimic":
					case "abilityArchmage":
						isAbilityStat = true;
						break;
				}
			}
			return isAbilityStat;
		}

		/**
		 * Recompute the stats granted by equipped items, sockets, item set bonuses and the active vanity skin.
		 */
		private void EvaluateItemStats()
		{
			// Recomputation starts from zero; if the inventory is missing or not configured, the
			// previous totals are kept unchanged.
			RxEquipmentInventory inventory = GetEquipmentInventory();
			if (inventory != null && inventory.IsConfigured())
			{
				for (uint statIndex = 0; statIndex < RxAbilities_StatType.STAT_LAST; statIndex++)
				{
					m_statsFromItems[statIndex] = 0.0;
				}

				m_itemSetEquipCounts = _root.Object_fn.Object();
				m_crossItemSetEquipCount = 0;
				m_crossClothingSetEquipCount = 0;
				m_crossTrinketSetEquipCount = 0;

				int statType;
				// Every equipment slot is visited; empty slots are skipped.
				for (int itemIndex = 0; itemIndex < RxInventory.ITEM_INDEX_EQUIP_MAX; itemIndex++)
				{
					RxItemRecord itemRecord = inventory.GetItemAtIndex(itemIndex);
					if (itemRecord != null)
					{
						// Base armor is added for each item before its attributes.
						m_statsFromItems[RxAbilities_StatType.STAT_ARMOR] += itemRecord.GetArmor();

						// Item attributes
						for (int attributeIndex = 0; attributeIndex < itemRecord.GetNumAttributes(); attributeIndex++)
						{
							// An unknown attribute name only logs a warning; the other attributes
							// still apply.
							if (!IsAbilityItemStat(itemRecord.GetAttributeName(attributeIndex)))
							{
								try
								{
									statType = RxAbilities_StatType.valueOf(itemRecord.GetAttributeName(attributeIndex));
									m_statsFromItems[statType] += itemRecord.GetAttributeValue(attributeIndex);
								}
								catch (_root.ArgumentError)
								{
									RxLog.Warning("EvaluateItemStats - Item Stat Error");
								}
							}
						}

						// Main socket attributes
						for (int socketIndex = 0; socketIndex < itemRecord.GetNumSocketAttributes(); socketIndex++)
						{
							try
							{
								// Empty or CHARACTER_NONE socket names are skipped; other names
								// are looked up as stat types.
								if (itemRecord.GetSocketAttributeName(socketIndex) != string.Empty && itemRecord.GetSocketAttributeName(socketIndex) != CHARACTER_NONE)
								{
									statType = RxAbilities_StatType.valueOf(itemRecord.GetSocketAttributeName(socketIndex));
									double magnitude = itemRecord.GetSocketAttributeMagnitude(socketIndex);
									// A magnitude below 0.00001 is logged but still added.
									if (magnitude < 0.00001)
									{
										RxLog.Warning("Socket attribute magnitude of 0.0",
											_root.Object_fn.Object(
												new string[] { "name", "indexvalue", "numsockets" },
												new object[] { itemRecord.GetSocketAttributeName(socketIndex), socketIndex, itemRecord.GetNumSocketAttributes() }
											));
									}
									m_statsFromItems[statType] += magnitude;
								}
							}
							catch (_root.ArgumentError)
							{
								RxLog.Warning("EvaluateItemStats - Main Socket Stat Error");
							}
						}

						// Secondary socket attributes
						for (int socketIndex = 0; socketIndex < itemRecord.GetNumSocketSecondaryAttributes(); socketIndex++)
						{
							try
							{
								if (itemRecord.GetSocketSecondaryAttributeName(socketIndex) != string.Empty && itemRecord.GetSocketSecondaryAttributeName(socketIndex) != CHARACTER_NONE)
								{
									statType = RxAbilities_StatType.valueOf(itemRecord.GetSocketSecondaryAttributeName(socketIndex));
									m_statsFromItems[statType] += itemRecord.GetSocketSecondaryAttributeMagnitude(socketIndex);
								}
							}
							catch (_root.ArgumentError)
							{
								RxLog.Warning("EvaluateItemStats - Secondary Socket Stat Error");
							}
						}

						// Cross set counts
						string baseDefinition = itemRecord.GetBaseDefinition();
						// Each item counts toward at most one cross-set marker, the first that
						// matches in this order.
						if (baseDefinition.IndexOf("set_emma", StringComparison.Ordinal) >= 0)
						{
							m_crossItemSetEquipCount++;
						}
						else if (baseDefinition.IndexOf("set_clothing_vip", StringComparison.Ordinal) >= 0)
						{
							m_crossClothingSetEquipCount++;
						}
						else if (baseDefinition.IndexOf("set_trinket_vip", StringComparison.Ordinal) >= 0)
						{
							m_crossTrinketSetEquipCount++;
						}

						// Item set counts
						string itemSet = RxInventoryManager.GetItemSetForItem(itemRecord.GetBaseDefinition());
						if (itemSet != null && itemSet.Length > 0)
						{
							// Increments the set count, starting at 1 the first time a set is
							// seen.
							m_itemSetEquipCounts[itemSet] = PlayScript.Dynamic.hasOwnProperty(m_itemSetEquipCounts, itemSet) ? m_itemSetEquipCounts[itemSet] + 1 : 1;
						}
					}
				}

				// Item set bonuses
				foreach (string itemSetName in RxUtilities.GetKeys(m_itemSetEquipCounts))
				{
					// Row numbers of 0 or below count as not found and log an error.
					int row = RxGlobalAssets.s_itemSetsCSV.GetRowNumberFromFirstColumnMapping(itemSetName);
					if (row > 0)
					{
						int equipCount = (int)m_itemSetEquipCounts[itemSetName];
						int enforceUniqueColumn = RxGlobalAssets.s_itemSetsCSV.GetColumnNumberFromFirstRowMapping("enforceUnique");
						int enforceUnique = RxGlobalAssets.s_itemSetsCSV.GetInt(enforceUniqueColumn, row);

						// Example: two copies of the same definition in a unique-enforced set
						// count as 1, and the stored count is replaced with that value.
						if (enforceUnique == 1)
						{
							// Only count distinct items of the set
							dynamic uniqueItems = _root.Object_fn.Object();
							equipCount = 0;
							for (int itemIndex = 0; itemIndex < RxInventory.ITEM_INDEX_EQUIP_MAX; itemIndex++)
							{
								RxItemRecord setItem = inventory.GetItemAtIndex(itemIndex);
								if (setItem != null)
								{
									string setOfItem = RxInventoryManager.GetItemSetForItem(setItem.GetBaseDefinition());
									if (setOfItem == itemSetName)
									{
										uniqueItems[setItem.GetBaseDefinition()] = 1;
									}
								}
							}
							foreach (string uniqueItem in RxUtilities.GetKeys(uniqueItems))
							{
								equipCount++;
							}
							m_itemSetEquipCounts[itemSetName] = equipCount;
						}

						string setType = RxGlobalAssets.s_itemSetsCSV.GetColString("type", row);
						if (setType == "equipment")
						{
							// Cross-set items add to every set of the matching type: 2
							// equipment-set items plus 1 cross item give a count of 3.
							equipCount += m_crossItemSetEquipCount;
						}
						else if (setType == "clothing")
						{
							equipCount += m_crossClothingSetEquipCount;
						}
						else if (setType == "trinket")
						{
							equipCount += m_crossTrinketSetEquipCount;
						}

						// Bonus columns run consecutively from bonus1, and a count of n applies
						// bonus1 to bonusn together. Each cell holds semicolon-separated value and
						// stat pairs, and empty pieces are skipped.
						int bonusColumn = RxGlobalAssets.s_itemSetsCSV.GetColumnNumberFromFirstRowMapping("bonus1");
						for (int bonusIndex = 0; bonusIndex < equipCount; bonusIndex++)
						{
							string bonusString = RxGlobalAssets.s_itemSetsCSV.GetString(bonusColumn + bonusIndex, row);
							if (bonusString != null)
							{
								string[] bonuses = bonusString.Split(';');
								for (int b = 0; b < bonuses.Length; b++)
								{
									string tempBonusString = bonuses[b];
									if (tempBonusString != null && tempBonusString.Length > 0 && !ParseStatValueTypePair(tempBonusString))
									{
										RxLog.Error("Error parsing item set bonus", _root.Object_fn.Object(new string[] { "tempBonusString" }, new object[] { tempBonusString }));
									}
								}
							}
						}
					}
					else
					{
						RxLog.Error("Could not find item set", _root.Object_fn.Object(new string[] { "itemSetName" }, new object[] { itemSetName }));
					}
				}

				// Vanity skin bonuses
				string customAttributes = RxVanitySkinManager.GetActiveVanitySkinItemId(GetPlayerIndex());
				// The active skin's item row supplies comma-separated value and stat pairs; an
				// entry that fails to parse logs an error and adds nothing.
				customAttributes = customAttributes == null ? null : RxGlobalAssets.s_itemCSV.GetMappedString("customAttributes", customAttributes);
				if (customAttributes != null)
				{
					string[] attributes = customAttributes.Split(',');
					for (int a = 0; a < attributes.Length; a++)
					{
						if (!ParseStatValueTypePair(attributes[a]))
						{
							RxLog.Error("Error parsing vanity skin bonus " + customAttributes);
						}
					}
				}
			}
		}

		protected override void ExecuteItemChangeCallbacks()
		{
			base.ExecuteItemChangeCallbacks();
			// Material passes are reapplied after the base callbacks so the current immune state
			// holds after an item change.
			SetupMaterials(m_immune);
		}

		public override void UpdateEquipmentVFX()
		{
			// Equipment VFX refresh runs the full inventory update path.
			OnInventoryUpdated();
		}

		/// <summary>
		/// When immune, pass 0 and the xray pass are disabled and the immune pass is enabled; when
		/// not immune, the opposite.
		/// </summary>
		private void SetupMaterials(bool immune)
		{
			m_immune = immune;
			EnableMaterialPass(0, !m_immune);
			if (m_xrayMaterial != null)
			{
				SetMaterialPass(2, m_xrayMaterial.GetPass(0), !m_immune);
			}
			if (m_immuneMaterial != null)
			{
				SetMaterialPass(3, m_immuneMaterial.GetPass(0), m_immune);
			}
		}

		protected override void Update(double deltaTime)
		{
			// Nothing updates until the hero is initialized.
			if (!IsInitialized())
			{
				return;
			}

			base.Update(deltaTime);

			m_usedItemSequence.Update(deltaTime);

			// The attack node follows the end node of the current path and sends its state each
			// frame.
			m_attackNode.Update(m_pathMover.GetEndNode());
			if (m_attackNode != null)
			{
				m_attackNode.SendState(0);
			}

			UpdateImmunity(deltaTime);

			// While clicking is off, the feet position and the feet plus bound size are projected
			// to the viewport. Example: bottom x 100, top x 120 gives width 20 and left edge 90;
			// top y 50 after the offset with bottom y 150 gives height 100.
			if (!IsClickEnabled() && m_pathMover != null)
			{
				RxVector4 bottom = RxVector4.PoolAlloc();
				RxVector4 top = RxVector4.PoolAlloc();

				bottom.Copy(m_pathMover.GetPos());
				// w is set to 1 so the position projects as a point.
				bottom.w = 1.0f;
				top.Copy(m_boundSize);
				RxVector4.Add(top, bottom, m_boundSize);

				RxCamera3D camera = m_view.camera;
				camera.TransformToViewport(bottom, bottom, 0, 0, m_view.width, m_view.height);
				camera.TransformToViewport(top, top, 0, 0, m_view.width, m_view.height);
				top.y -= TOOLTIP_Y_OFFSET;

				int width = (int)(top.x - bottom.x);
				Set2DBounds((int)(top.x - width * 1.5), (int)top.y, width, (int)(bottom.y - top.y));

				// Both temporary vectors go back to the pool each frame.
				RxVector4.PoolFree(bottom);
				RxVector4.PoolFree(top);
			}

			// A non-zero deltaTime that differs from the frame time is logged as a cheat.
			if (deltaTime != 0.0 && deltaTime != RxFrameUpdate.GetFrameTime())
			{
				RxLog.Cheat("deltaTime hack detected");
			}
		}

		private void UpdateImmunity(double deltaTime)
		{
			// Immunity needs the hero alive, plus either non-zero message flags or time remaining;
			// a value above 0.99 for stat 345 forces it regardless.
			bool immune = false;
			if (m_immunityMsg != null)
			{
				m_immunityMsg.time -= deltaTime;
				if (m_immunityMsg.time <= 0.0)
				{
					m_immunityMsg.time = 0.0;
				}
				immune = m_health > 0.0 && (m_immunityMsg.flags != 0 || m_immunityMsg.time > 0.0);
			}

			if (GetStat(345) > 0.99)
			{
				immune = true;
			}

			// Material passes are switched only on a change of state, not every frame.
			if (immune != m_immune)
			{
				SetupMaterials(immune);
			}
		}

		private bool BoundsWillAutoUpdate()
		{
			return m_bound != null && isVisible() && !IsAsleep();
		}

		protected virtual void SetAvailable(string abilityName, double time)
		{
			// A null ability or negative time is ignored; otherwise the time is stored under the
			// ability's cooldown name.
			if (abilityName == null || time < 0.0)
			{
				return;
			}
			((dynamic)m_available)[RxActorState.GetCooldownNameForAbility(abilityName)] = time;
		}

		public virtual void ShowLocalNameLabel()
		{
			// Follows the textAboveHead local setting: the plate is created lazily when on, and
			// hidden and dropped when off.
			bool textAboveHead = RxLocalSettings.GetBoolean("textAboveHead");
			RxLog.Debug("ShowLocalNameLabel: " + (textAboveHead ? "true" : "false"));
			if (textAboveHead)
			{
				if (m_localnamePlate3D == null)
				{
					m_localnamePlate3D = new RxLocalHeroNamePlate();
					m_localnamePlate3D.Show();
				}
				m_localnamePlate3D.visible = textAboveHead;
				m_localnamePlate3D.SetHero(this);
			}
			else if (m_localnamePlate3D != null)
			{
				HideLocalNameLabel();
				m_localnamePlate3D.Hide();
				m_localnamePlate3D = null;
			}
		}

		public virtual void HideLocalNameLabel()
		{
			if (m_localnamePlate3D != null)
			{
				m_localnamePlate3D.visible = false;
			}
		}

		public virtual void ShowNameLabel()
		{
			// The plate is created once and reused; each call re-anchors it to this hero and shows
			// all labels.
			if (m_namePlate3D == null)
			{
				m_namePlate3D = new RxHeroNamePlate();
				m_namePlate3D.Show();
			}
			m_namePlate3D.visible = true;
			m_namePlate3D.SetShowLabels(true, true, true);
			m_namePlate3D.SetAnchorActor(this);
			m_namePlate3D.SetFriendActor(this);
		}

		public virtual void HideNameLabel()
		{
			if (m_namePlate3D != null)
			{
				m_namePlate3D.visible = false;
			}
		}

		public override void ShowSpeechBubble(object tooltipData, _root.Array tooltipParams, double duration = 5.0, bool animate = true, bool chatStyle = false, RxVector4 worldPos = null, Point offset = null, bool hideOnDeath = true, bool overrideCurrentBubble = true)
		{
			// When a bubble appears, the name label is hidden until OnSpeechBubbleClosed restores
			// it.
			base.ShowSpeechBubble(tooltipData, tooltipParams, duration, animate, chatStyle, worldPos, offset, overrideCurrentBubble, true);
			if (m_speechBubble3D != null)
			{
				m_speechBubble3D.SetHideCallback(OnSpeechBubbleClosed, null);
				HideNameLabel();
			}
		}

		protected virtual void OnSpeechBubbleClosed()
		{
			// The label comes back only if a name plate was created before.
			if (IsNamePlateVisible())
			{
				ShowNameLabel();
			}
		}

		protected virtual bool IsNamePlateVisible()
		{
			return m_namePlate3D != null;
		}

		public virtual int GetTotalScore()
		{
			return m_totalScore;
		}

		public override void DebugRender(Sprite sprite, int on)
		{
			// While on, the hero marker and radius circle are created once, the path is redrawn
			// when it changes, the attack spots every call, and the sim position marker when it is
			// set; off removes all of them.
			if (on == 1)
			{
				if (m_debugSprite == null)
				{
					m_debugParent = sprite;		//Save the debug screen for the debug node.
					m_debugSprite = new Sprite();
					m_debugSprite.graphics.beginFill(0xffffff);
					m_debugSprite.graphics.drawCircle(0, 0, 5);
					m_debugSprite.graphics.endFill();
					sprite.addChild(m_debugSprite);
				
					double debugRadius = DebugConvertValue(m_radius);				
					if (!double.IsNaN(debugRadius))
					{
						Sprite circle = new Sprite();
						circle.graphics.beginFill(0xff0000, 0.25);
						circle.graphics.drawCircle(0, 0, debugRadius);
						circle.graphics.endFill();
						m_debugSprite.addChild(circle);
					}
				}
					
				// A changed path discards the old path sprite and the spot sprite so they are
				// rebuilt below.
				if (m_debugCurrentPath != m_path)
				{
					if (m_debugPath != null)
					{
						sprite.removeChild(m_debugPath);
						m_debugPath = null;
						if (m_debugSpot != null)
						{
							sprite.removeChild(m_debugSpot);
							m_debugSpot = null;
						}
					}
				}
				
				RxVector4 pos = RxVector4.PoolAlloc();
				if (m_debugPath == null)
				{
					if (m_path != null)
					{
						//We should show the path.
						m_debugCurrentPath = m_path;
					
						// Node positions are drawn in the debug plane using x and z.
						DebugConvert(pos, s_nav.GetNodePos(m_path[0]));
						m_debugPath = new Sprite();
						m_debugPath.graphics.beginFill(0xffffff);
						m_debugPath.graphics.lineStyle(2, 0xffffff, 1, false, "normal", null, null, 3);
						m_debugPath.graphics.moveTo(pos.x, pos.z);
						for (int i = 1; i < m_path.length; ++i)
						{
							DebugConvert(pos, s_nav.GetNodePos(m_path[i]));
							m_debugPath.graphics.lineTo(pos.x, pos.z);
							m_debugPath.graphics.moveTo(pos.x, pos.z);
						}
						m_debugPath.x = 0;
						m_debugPath.y = 0;
						
						m_debugPath.graphics.endFill();
						
						sprite.addChild(m_debugPath);
					}
				}
				

				if (m_debugSpot != null)
				{
					sprite.removeChild(m_debugSpot);
					m_debugSpot = null;
				}
				
				// The spot sprite is rebuilt on every call, and spot entries of -1 are skipped.
				m_debugSpot = new Sprite();
				
				m_debugSpot.graphics.beginFill(0x00ffff);
				RxVector4 spotPos = RxVector4.PoolAlloc();
				
				if (m_attackNode != null)
				{
					for (int j = 0; j < m_attackNode.GetTotalSpots(); j++)
					{
						int attackPos = m_attackNode.GetDebugIndex(j);
						if (attackPos != -1)
						{
							DebugConvert(spotPos, s_nav.GetNodePos(attackPos));
							m_debugSpot.graphics.drawCircle(spotPos.x, spotPos.z, 2.5);
						}
					}
				
				}
				
				RxVector4.PoolFree(spotPos);
				spotPos = null;
				
				m_debugSpot.x = 0;
				m_debugSpot.y = 0;
				
				m_debugSpot.graphics.endFill();
				sprite.addChild(m_debugSpot);
				
				if (m_pathMover != null)
				{
					int node = m_pathMover.GetClosestNode();
					DebugConvert(pos, s_nav.GetNodePos(node));

					m_debugSprite.x = pos.x;
					m_debugSprite.y = pos.z;
				}
				
				// A sim position with x equal to 0 is treated as unset.
				if (m_simPosition != null && m_simPosition.x != 0)
				{
					if (m_simDebugSprite == null)
					{
						m_simDebugSprite = new Sprite();
						m_simDebugSprite.graphics.beginFill(0xc0c0c0);
						m_simDebugSprite.graphics.drawCircle(0, 0, 4);
						m_simDebugSprite.graphics.endFill();
						sprite.addChild(m_simDebugSprite);
					}
					
					DebugConvert(pos, m_simPosition);
					m_simDebugSprite.x = pos.x;
					m_simDebugSprite.y = pos.z;
				}
				
				RxVector4.PoolFree(pos);
				pos = null;
			}
			else
			{
				if (m_debugSprite != null)
				{
					sprite.removeChild(m_debugSprite);
					m_debugSprite = null;
				}

				if (m_debugPath != null)
				{
					sprite.removeChild(m_debugPath);
					m_debugPath = null;
				}
				if (m_debugSpot != null)
				{
					sprite.removeChild(m_debugSpot);
					m_debugSpot = null;
				}
				if (m_simDebugSprite != null)
				{
					sprite.removeChild(m_simDebugSprite);
					m_simDebugSprite = null;
				}
			}
			
			if (s_nav != null)
			{
				// The text panel is shown only when heroDebug is 1 and this is the viewer's hero;
				// otherwise it is removed.
				if ( (RxLaunchParameters.GetInt("heroDebug") == 1) && IsViewerLocalHero())
				{
					string ability = GetCurrentAbility();
					if (m_debugNode == null)
					{
						m_debugNode = new TextField();
						m_debugNode.textColor = 0xff;
						m_debugNode.scaleX = 1;
						m_debugNode.scaleY = 1;
						m_debugNode.background = true; 
						m_debugNode.backgroundColor = 0xffffff;
						m_debugNode.width = 120;
						m_debugNode.height = (110);
						m_debugNode.x = RxEntity.GetDebugScreenWidth() / 2.0 + 60;
						m_debugNode.y = 2;
						sprite.addChild(m_debugNode);
					}
				
					string t = "Hero: ";
				
					if (m_pathMover != null)
					{
						t += m_pathMover.GetClosestNode() + "\n";
						t += "(" + s_nav.GetNodePos(m_pathMover.GetClosestNode()).x + "," + s_nav.GetNodePos(m_pathMover.GetClosestNode()).z + ")\n";
					}
						
					if (m_stateMachine != null) t += "State: "+ m_stateMachine.CurrentState.Name + "\n";
					t += "XP: "+ m_xp + " Level: "+ m_level + "\n";
					t += "Cool:" + (int)GetRemainingCooldown(ability) + "\n";
					// When an ability package is active, a star marks a selected ability that
					// changed during this call.
					if (m_currentAbilityPackage != -1)
					{
						t += "Ab: " + ability;
						if (ability != GetCurrentAbility())
							t += "*";
						t += "\n"; 
					}
					else
					{
						t += "Ab: " + GetCurrentAbility() + "\n"; 
					}
					if (m_sequence != null) t += "Anim: "+ m_sequence.animName + "\n";
					m_debugNode.text = t;
				}
				else if (m_debugNode != null)
				{
					sprite.removeChild(m_debugNode);
					m_debugNode = null;
				}
			}
		}
	
		/** @inheritDoc */
		public override bool DebugShouldRender()
		{
			return true;
		}
	
		/** @inheritDoc */
		public override RxVector4 DebugGetPos()
		{
			// Uses the first item model's x and z; that model must exist.
			RxModel mod = m_itemModels.GetModel(0);
			m_debugPos.x = (float)mod.x;
			m_debugPos.z = (float)mod.z;
			return m_debugPos;
		}

		/**
		 * Calculate total damage value for the player's current character.
		 *
		 * @returns Total damage value for the player's current character.
		 */
		public virtual double GetRightHandDamage()
		{
			// Example: right hand 10, left hand 4, offhand stat 0.5, weapon damage 3 and weapon
			// damage percent 0.2 give (10 + 2 + 3) × 1.2 = 18.
			RxItemRecord rightHandItem = null;
			RxItemRecord leftHandItem = null;
			RxEquipmentInventory inventory = GetEquipmentInventory();
			if (inventory != null)
			{
				rightHandItem = inventory.GetItemAtIndex(RxInventory.ITEM_INDEX_EQUIP_RIGHT_HAND);
				leftHandItem = inventory.GetItemAtIndex(RxInventory.ITEM_INDEX_EQUIP_LEFT_HAND);
			}
		
			double rightHandDamage = (rightHandItem != null) ? rightHandItem.GetDamage() : 0;
			double leftHandDamage = (leftHandItem != null) ? leftHandItem.GetDamage() : 0;
		
			rightHandDamage += (leftHandDamage * GetStat(RxAbilities_StatType.STAT_OFFHAND_DAMAGE));
			rightHandDamage += GetStat(RxAbilities_StatType.STAT_WEAPON_DAMAGE);
			rightHandDamage *= 1.0 + GetStat(RxAbilities_StatType.STAT_WEAPON_DAMAGE_PERCENT);
		
			return rightHandDamage;
		}
	
		/**
		 * Calculate the total power score of the player, using local inventory and current stats.
		 *
		 * @returns Power score of the player, based on current loadout and stats.
		 */
		public virtual int GetPowerScore()
		{
			// Sums the item powerScore and the powerscore of each non-empty socket shard, then
			// adds promotions and, for the local hero with wings enabled, the wing effect.
			int powerScore = 0;
			RxAssetCSV itemCSV = RxGlobalAssets.s_itemCSV;
			RxAssetCSV socketPropertiesCSV = RxGlobalAssets.s_socketPropertiesCSV;
			
			RxEquipmentInventory inventory = GetEquipmentInventory();
			if (inventory != null && inventory.IsConfigured())
			{
				for (int itemIndex = 0; itemIndex < RxInventory.ITEM_INDEX_EQUIP_MAX; ++itemIndex)
				{
					RxItemRecord itemRecord = inventory.GetItemAtIndex(itemIndex);
					if (itemRecord != null)
					{
						// Item score portion
						powerScore += itemCSV.GetMappedInt("powerScore", itemRecord.GetBaseDefinition());
					
						// Gem/rune score portion
						int socketIndex = 0;
						for(socketIndex = 0; socketIndex < itemRecord.GetNumSocketAttributes(); ++socketIndex)
						{
							if (itemRecord.GetSocketShardName(socketIndex) != string.Empty && itemRecord.GetSocketShardName(socketIndex) != CHARACTER_NONE)
							{
								powerScore += socketPropertiesCSV.GetMappedInt("powerscore", itemRecord.GetSocketShardName(socketIndex));
							}
						}
					}
				}
			}
			
			// Promotion score portion
			powerScore += GetPowerScoreFromPromotions();
			if (IsLocalHero() && RxServerVars.instance.GetServerVars().wingsFeatureEnabled > 0)
				powerScore = (int)(RxWingManager.instance.GetWingEffectForStatType(-1, -1, -1) + powerScore);
			
			return powerScore;
		}
		
		public virtual int GetPowerScoreFromPromotions()
		{
			if (m_classPromotionLevels != null)
			{
				// m_playerClass must be a valid index into the promotion levels; without promotion
				// data the answer is 0.
				int promotionLevel = (int)m_classPromotionLevels[m_playerClass]; 
				return (int)RxClassPromotionManager.instance.GetPowerScoreFromPromotion(m_class, promotionLevel);
			}
			return 0;
		}
	
		/**
		 * @return The total computed armor amount including modifiers
		 */
		public virtual double GetTotalArmor()
		{
			// Example: armor 100 and armor percent 0.25 give 125.
			return GetStat(RxAbilities_StatType.STAT_ARMOR) * (1.0 + GetStat(RxAbilities_StatType.STAT_ARMOR_PERCENT));
		}

		public override double GetStat(uint statType)
		{
			// Only stat types below STAT_LAST with abilities present add the item, skill,
			// promotion, guild and wing sum plus any PvP extra; anything else returns only the
			// base value.
			double returnValue = base.GetStat(statType);
			if (statType < RxAbilities_StatType.STAT_LAST && m_abilities != null)
			{
				returnValue += GetStatWithoutBuffValues(statType);
				returnValue += GetStatPvPValues(statType);
			}
			return returnValue;
		}

		private double GetStatWithoutBuffValues(uint statType)
		{
			double returnValue = 0.0;
			returnValue += m_statsFromItems[statType];
			if (m_abilities != null)
			{
				returnValue += m_abilities.GetStatFromSkills(statType);
			}
			if (m_classPromotionLevels != null)
			{
				returnValue += RxClassPromotionManager.instance.GetTotalStatValueFromPromotions(m_class, (int)m_classPromotionLevels[m_playerClass], (int)statType);
			}
			if(RxServerVars.instance.GetServerVars().guildContributionEnabled != 0)
			{
				returnValue += RxGuildSkillManager.instance.GetGuildSkillEffectForStatType((int)statType);// return an summery of stattype.
			}
			if (IsLocalHero() && RxServerVars.instance.GetServerVars().wingsFeatureEnabled > 0)
				returnValue += RxWingManager.instance.GetWingEffectForStatType((int)statType, -1, -1);
			
			
			// The cap applies to this sum only; the base value and the PvP extra are added outside
			// it.
			returnValue = ApplyStatCaps(statType, returnValue);
			
			return returnValue;
		}

		private double GetStatPvPValues(uint statType)
		{
			if (RxMaster.IsPVP())
			{
				if (statType == RxAbilities_StatType.STAT_ARMOR)
				{
					// In PvP a stat gains its PvP counterpart through a further GetStat call; for
					// example, armor also adds GetStat of STAT_PVP_ARMOR.
					return GetStat(RxAbilities_StatType.STAT_PVP_ARMOR);
				}
				else if (statType == RxAbilities_StatType.STAT_WEAPON_DAMAGE)
				{
					return GetStat(RxAbilities_StatType.STAT_PVP_WEAPON_DAMAGE);
				}
				else if (statType == RxAbilities_StatType.STAT_SPELL_PHYSICAL_DAMAGE)
				{
					return GetStat(RxAbilities_StatType.STAT_PVP_SPELL_PHYSICAL_DAMAGE);
				}
				else if (statType == RxAbilities_StatType.STAT_SPELL_MAGICAL_DAMAGE)
				{
					return GetStat(RxAbilities_StatType.STAT_PVP_SPELL_MAGICAL_DAMAGE);
				}
				else if (statType == RxAbilities_StatType.STAT_MOVESPEED_PERCENT)
				{
					return GetStat(RxAbilities_StatType.STAT_PVP_MOVESPEED_PERCENT);
				}
				else if (statType == RxAbilities_StatType.STAT_EVADE_CHANCE)
				{
					return GetStat(RxAbilities_StatType.STAT_PVP_EVADE_CHANCE);
				}
			}
			return 0.0;
		}
		
		private double ApplyStatCaps(uint statType, double value)
		{
			RxGameData_ServerTuningVariables serverVars = RxServerVars.instance.GetServerVars();
			double cap = -1.0;
			if (statType == RxAbilities_StatType.STAT_MOVESPEED_PERCENT)
			{
				// Only move speed is capped, and only by a positive cap: with a cap of 0.5, a
				// value of 0.8 becomes 0.5.
				cap = serverVars.moveSpeedStatCap;
				if (cap > 0.0)
				{
					value = RxMath.MinNumber(value, cap);
				}
			}
			return value;
		}

		/**
		 * @returns The 3D model viewer of interest.
		 */
		public virtual RxActor3DViewport GetActorViewport()
		{
			// The inventory viewport is preferred over the wings viewport; null when neither
			// exists.
			if (Rx3DDialogManager.instance.GetInventoryActor3DViewport() != null)
			{
				return Rx3DDialogManager.instance.GetInventoryActor3DViewport();
			}
			else if (Rx3DDialogManager.instance.GetWingsActor3DViewport() != null)
			{
				return Rx3DDialogManager.instance.GetWingsActor3DViewport();
			}
			
			return null;
		}

		public override RxWorldFXChain SpawnVFXInActorViewport(
			string name, 
			RxModel trackedObject, 
			RxModel targetedObject, 
			RxVector4 offset, 
			RxVector4 targetOffset, 
			double depthBias,
			double timeScale,
			double timeOffset,
			int priority,
			int materialType)
		{
			RxWorldFXChain vfxChain = null;
			
			RxActor3DViewport viewport = GetActorViewport();
			if (viewport != null)
			{
				// An effect spawns only when this hero appears in the viewport; the tracked object
				// defaults to the hero's model there, and the position is taken from it.
				int actorIndex = viewport.GetIndexOfActor(this);
				if (actorIndex != -1)
				{
					if (trackedObject == null)
						trackedObject = viewport.GetActorModel(actorIndex);
					RxVector4 position = (trackedObject == null) ? null : trackedObject.position;
					RxScene scene = viewport.GetScene();
					vfxChain = SpawnVFXInScene(scene, name, trackedObject, targetedObject, offset, position, depthBias, timeScale, timeOffset, priority, materialType);
				}
			}
			
			return vfxChain;
		}

	  /**
	   * Static convenience method for safely obtaining a hero's stat value, even if the hero is null or unset.
	   *
	   * @param hero The hero for which to obtain the given stat, or null if unknown.
	   *
	   * @param statKey e.g. RxAbilities_StatType.STAT_DEPTH_BIAS.
	   *
	   * @return The hero's corresponding stat value, or 0 if the hero is null or not yet configured.
	   */
		public static double GetStatSafe(RxHero hero, uint statKey)
		{
			// A null hero gives 0 instead of a stat value.
			double result = 0;
			if (hero != null)
			{
				result = hero.GetStat(statKey);
			}
			return result;
		}

		/**
		 * Return the hero associated with the provided playerIndex value.
		 */
		public static RxHero GetHero(int playerIndex)
		{
			// Same search as FindPlayerByIndex, but it compares through the virtual
			// GetPlayerIndex.
			Vector<RxEntity> heroes = RxEntity.FindByType(RxEntityType.ENTITY_TYPE_HERO);
			foreach (RxHero hero in heroes)
			{
				if (hero.GetPlayerIndex() == playerIndex)
				{
					return hero;
				}
			}
			return null;
		}

		protected virtual void _reviveState(string method, double deltaTime) 
		{
			switch (method)
			{
				case "enter":
					// On enter, the sequence named by the transition parameter plays and cooldowns
					// are cleared.
					string seq = GetTransitionParamString("seq");
					// No spawning effects on revive in pve
					PlaySequence(seq, false, false, false);
					ClearCooldowns(true);
					break;
				
				case "update":
					// The state pops itself once the revive sequence stops running.
					if (!m_sequence.IsRunning())
						m_stateMachine.PopState();
					break;
				
				case "exit":
					// Re-apply hero character configuration.
					SetUpBound(false);
					if (m_shadowplane != null)
					{
						m_shadowplane.scaleX = m_origShadowPlaneX;
						m_shadowplane.scaleZ = m_origShadowPlaneZ;
					}
					SetDying(false);
					if (this is RxHeroLocal)
					{
						RxHeroLocal heroLocal = this as RxHeroLocal;
						heroLocal.abilitiesUsable = true;
						heroLocal.itemsUsable = true;
					}
					InitHealthBar();
					break;
			}
		}

		/* override HACK: do not yet understand consequences 
		 * of clearing charecter swaps of dying actors, main reason 
		 */
		protected override void ClearCharacterSwapsIfDead() 
		{
		}
		
		protected override bool DeathTransitionFromNullStateFixer(string transition) 
		{
			// From a null state a death transition is forced straight into death and reported as
			// handled; other transitions are only logged when verbose.
			if ("death" == transition)
			{
				m_lastState = m_stateMachine.CurrentState;
				m_lastTransition = transition;
				m_stateMachine.ChangeState("death");
				return true;
			}
			
			// Debugging transition state
			if (m_stateVerboseDebug)
			{
				RxLog.Info("transition " + transition + " state null current state " + (m_stateMachine.CurrentState == null ? "null" : m_stateMachine.CurrentState.Name));
			}
			return false;
		}

		// Heroes respawn differently than the server
		protected override void OnDeathUpdate()
		{
			// Don't want setting the resurrect HP to cause an update state message to come in here.
			if (this.GetHealth() > 0.0)
			{
				// Enter HERO only state
				PushTransition("revive");
			}
		}

		public override string GetAbilitySequence(string abilityName)
		{
			// Maps the ability to its skill and finds the skill's inventory slot; 65535 is the
			// default for no slot. In PvP a PvP rune row for the slotted item supplies the
			// sequence; without that row the regular rune table is tried; otherwise the base
			// sequence is used.
			string abilityBase = RxAbilities.AbilityNameToSkillName(abilityName);
			
			// This will be gross and ugly and in need of much refactoring in our server world - linear loops over all
			// abilities / skills is fine in the offline world here though :)
			int slot = 65535;
			if (abilityBase != null)
				slot = RxGlobalAssets.s_skillsCSV.GetMappedInt("inventorySlot", abilityBase, 65535);
			if (slot != 65535)
			{
				RxEquipmentInventory inventory = GetEquipmentInventory();
				if (inventory != null)
				{
					RxItemRecord itemRecord = inventory.GetItemAtIndex(slot);
					if (itemRecord != null)
					{
						string baseItem = itemRecord.GetBaseDefinition();
						if (RxMaster.IsPVP() && RxGlobalAssets.s_pvpSkillRunesCSV != null && RxGlobalAssets.s_pvpSkillRunesCSV.RowExists(baseItem))
						{
							string ret = RxGlobalAssets.s_pvpSkillRunesCSV.GetMappedString("abilitySeq", baseItem);
							if (ret != null)
								return ret;
						}
						else if (RxGlobalAssets.s_skillRunesCSV.RowExists(baseItem))
						{						
							string runeSeq = RxGlobalAssets.s_skillRunesCSV.GetMappedString("abilitySeq", baseItem);
							if (runeSeq != null)
								return runeSeq;
						}
					}
				}
			}
			return base.GetAbilitySequence(abilityName);
		}
	}
}
