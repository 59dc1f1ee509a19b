/*
 * Builds a table of skill trees from the skills CSV, shared by all instances and keyed by class or
 * subclass identifier, and answers skill questions from it together with the inherited
 * m_abilitiesStateMessage. It also reads and edits the action bar held in that message. Every
 * change, whether buying a skill rank or assigning a bar slot, is sent as a request to
 * RxTransactionServer and is never written locally. Consumable slots come first on the bar,
 * followed by skill slots. The m_skillsToggled flag shifts skill indexes by NUM_SKILL_SLOTS so
 * that later entries of the action bar can be reached.
 */
#define USE_STATIC
#define USE_EXPLICIT_PROTOTYPE
using _root;
using System;
using System.Runtime.CompilerServices;
using PlayScript;
using PlayScript.DynamicRuntime;
using flash.display;
using flash.events;
using flash.filters;
using flash.geom;
using flash.net;
using flash.text;
using flash.text.engine;
using flash.ui;
using flash.utils;
using engine.asset;
using engine.core;
using game.asset;
using game.core;
using game.inventory;
using game.messages.abilities;
using game.network;

namespace game.actor{
	public class RxAbilitiesForPlayer : RxAbilities {
		public const  int    NUM_CONSUMABLE_SLOTS        = 4;
		public const  int    NUM_SKILL_SLOTS             = 5;
		/// <summary>
		/// Equals 9, made of five skill slots plus four consumable slots.
		/// </summary>
		public const  int    NUM_ABILITY_SLOTS           = NUM_SKILL_SLOTS + NUM_CONSUMABLE_SLOTS;
		
		/// <summary>
		/// When true, skill indexes are shifted by NUM_SKILL_SLOTS (5) in SetActionToBar,
		/// GetActionNameAtIndex and IsAbilityAtIndexUsable.
		/// </summary>
		protected     bool   m_skillsToggled;
		/// <summary>
		/// Dynamic object that maps a class identifier or a subclass identifier string to its
		/// RxSkillTreeData.
		/// </summary>
		private static object s_skillTrees;

		public RxAbilitiesForPlayer(int playerIndex) : base(playerIndex) {
			// The table is built only while s_skillTrees is still unset, so only the first
			// construction builds it and later instances reuse it.
			if( !PSConverter.ToBoolean(s_skillTrees)) { 
				InitializeSkillTreeData(); 
			}
		}
		public static void InitializeSkillTreeData() {
            s_skillTrees = Object_fn.Object();
            dynamic row;
            string playerClassIdentifierString, playerSubclassIdentifierString;
            RxSkillTreeData data;
            var hero = RxHeroLocal.FindPlayer();
            // The server level cap and the elite-skills state are read once per build, so the
            // table keeps the values that held at build time.
            int maxSkillLvlAllowed = (int)RxServerVars.instance.GetServerVars().maxAbilityLevel;
            bool isEliteSkillsActive = IsEliteSkillsActive(hero);
            // Starts at row 1, so row 0 of the CSV is never read.
            for (int i = 1; i < RxGlobalAssets.s_skillsCSV.rows; i++) {
                row = RxGlobalAssets.s_skillsCSV.GetRowAsObject(i);
                playerClassIdentifierString    = row["className"];
                playerSubclassIdentifierString = row["subclassName"];
                // Rows with no className, reqStats or reqLevel are skipped. So are rows whose
                // reqLevel is above the server cap, and rows above level 29 while elite skills are
                // inactive. For example, a row with reqLevel 30 is dropped unless elite skills are
                // active.
                if (playerClassIdentifierString == null || row.reqStats == null || row.reqLevel == null)
                    continue;
                else if ((PSConverter.ToInt(row.reqLevel) > maxSkillLvlAllowed) || (PSConverter.ToInt(row.reqLevel) > 29 && !isEliteSkillsActive)) {
                    continue;
                }
                uint   playerClass = RxPlayerClassUtils.GetPlayerClassForItemCSVIdentifier(playerClassIdentifierString);
                int    subclass = RxPlayerClassUtils.GetPlayerSubclassFromIndentifier(playerSubclassIdentifierString);
                // A subclass of -1 means the row belongs to the base class tree; any other value
                // files it under the subclass identifier string instead. Each tree is created the
                // first time a row for its key appears, and later rows are added to it.
                if (subclass == -1) {
                    if (!PlayScript.Dynamic.hasOwnProperty(s_skillTrees, playerClassIdentifierString)) {
                        data = new RxSkillTreeData(playerClassIdentifierString, false);
                        ((dynamic)s_skillTrees)[playerClassIdentifierString] = data;
                    }
                    else
                        data = ((dynamic)s_skillTrees)[playerClassIdentifierString] as RxSkillTreeData;
                }
                else {
                    if(!PlayScript.Dynamic.hasOwnProperty(s_skillTrees, playerSubclassIdentifierString)) {
                        data = new RxSkillTreeData(playerSubclassIdentifierString, false);
                        ((dynamic)s_skillTrees)[playerSubclassIdentifierString] = data;
                    }
                    else
                        data = ((dynamic)s_skillTrees)[playerSubclassIdentifierString] as RxSkillTreeData;
                }
                // Registers the ability in the chosen tree with its required stats, required level
                // and type.
                data.AddAbility((string)row.name, PSConverter.ToInt(row.reqStats), PSConverter.ToInt(row.reqLevel), (string)row.type);
            }
		}
		
		/// <summary>
		/// Resolves the identifier to a key in s_skillTrees. If subclass lookup gives "none", an
		/// error is logged and the base class tree is returned instead.
		/// </summary>
		public static RxSkillTreeData GetSkillTreeForClass(uint playerClass, int subclass = -1) {
			string identifier;
			if( subclass == -1 ) {
				identifier = RxPlayerClassUtils.GetIdentifierForPlayerClass(playerClass);
			} else {
				identifier = RxPlayerClassUtils.GetIdentifierForSubclass(playerClass, subclass);
				if( identifier == "none") {
					RxLog.Error("RxAbilitiesForPlayer failed to get subclass identifier, a serious feature-breaking error", null);
					identifier = RxPlayerClassUtils.GetIdentifierForPlayerClass(playerClass);
				}
			}
			return ((dynamic)s_skillTrees)[identifier];
		}
		
		/// <summary>
		/// Checks only the base class tree, never a subclass tree, by a linear scan of its passive
		/// skill names.
		/// </summary>
		public static bool IsPassiveSkill(string abilityName, RxHero hero) {
			var skills = GetSkillTreeForClass(hero.GetPlayerClass(), -1);
			if (skills != null) {
                Vector<string> passives = skills.GetPassiveSkills();
				foreach (string skill in passives){
					if (abilityName == skill) 
						return true;
				}
			}	
			return false;
		}
		
		/// <summary>
		/// Returns true as soon as any passive skill of the hero's class has a rank above 0 in
		/// rankFromPoints. Returns false when there is no local hero, no state message or no tree.
		/// </summary>
		public virtual bool IsAnyPassiveLearned() {
			var hero = RxHeroLocal.FindPlayer();
			if (hero != null && m_abilitiesStateMessage != null) {
				var skills = GetSkillTreeForClass(hero.GetPlayerClass());
				if (skills != null) {
                    Vector<string> passives = skills.GetPassiveSkills();
					foreach (string skill in passives) {
						if (m_abilitiesStateMessage.rankFromPoints[(uint)RxAbilities.SkillNameToId(skill)] > 0)
							return true;
					}
				}
			}	
			return false;
		}
		
		/// <summary>
		/// Checks active skills first, then passive skills, and returns false at the first skill
		/// without maximum points. It returns true when every skill is maxed, and also when the
		/// hero, state message or tree is missing.
		/// </summary>
		public virtual bool AreAllSkillsMaxedOut() {
			var hero = RxHeroLocal.FindPlayer();
			if (hero != null && m_abilitiesStateMessage != null) {
				var skills = GetSkillTreeForClass(hero.GetPlayerClass());
				if (skills != null) {
					string skillName = null;
					int skillId = -1;
					foreach (string activeSkill in skills.GetActiveSkills()){ 
						skillName = activeSkill;
						skillId = SkillNameToId(skillName);
						if (!AreMaximumPointsAllocatedToSkill(skillId))
							return false;
					}
                    Vector<string> passives = skills.GetPassiveSkills();
					foreach (string passive in passives){ 
						skillName = passive;
						skillId = SkillNameToId(skillName);
						if (!AreMaximumPointsAllocatedToSkill(skillId))
							return false;
					}
				}

			}
			return true;
		}
		/// <summary>
		/// Returns true if at least one passive skill of the hero's class is not locked by level.
		/// </summary>
		public virtual bool IsAnyPassiveUnlockedFromLevel() {
			var hero = RxHeroLocal.FindPlayer();
			if (hero != null && m_abilitiesStateMessage != null) {
				var skills = GetSkillTreeForClass(hero.GetPlayerClass());
				if (skills != null) {
                    Vector<string> passives = skills.GetPassiveSkills();
					foreach (string skill in passives){
						if (!IsSkillLockedDueToLevel(SkillNameToId(skill)))
							return true;
					}
				}
			}	
			return false;
		}


		/// <summary>
		/// Classes 1 and 2 share the same transform. Any other class value gets a default
		/// ColorTransform.
		/// </summary>
		public static ColorTransform GetBannerColorTransformForClass(uint playerClass) {
			switch( playerClass ) {
			case 0: return new ColorTransform(0.0, 0.65, 1.0, 1.0, 0.0, 0.0, -10.0, 0.0);
			case 1: return new ColorTransform(0.35, 1.0, 1.0, 1.0, 20.0, 0.0, -60.0, 0.0);
			case 2: return new ColorTransform(0.35, 1.0, 1.0, 1.0, 20.0, 0.0, -60.0, 0.0);
			}
			return new ColorTransform();
		}
		
		/// <summary>
		/// Invalid skill ids are ignored silently. A valid id only sends a request and leaves local
		/// state unchanged.
		/// </summary>
		public virtual void BuySkillRank(int skillId) {
			if (RxAbilities.IsValidSkillId(skillId)) {
				RxAbilities_BuyNextSkillRankRequest msg = new RxAbilities_BuyNextSkillRankRequest();
				msg.skill = (uint) skillId;
				RxTransactionServer.instance.SendMessage(msg);
			}
		}
// ============================================================
// ACTION BAR
// ============================================================
		public virtual void SetSkillOrAbilityToActionBar(int barIndex, string actionName) {
			SetActionToBar(barIndex, (uint) RxAbilities_ActionType.TYPE_SKILL_OR_ABILITY, actionName);
		}
		
		public virtual void SetItemToActionBar(int barIndex, string itemName) {
			SetActionToBar(barIndex, (uint) RxAbilities_ActionType.TYPE_CONSUMABLE_ITEM, itemName);
		}

		/// <summary>
		/// Shared by both public setters. A bad index or a type other than skill or consumable
		/// throws ArgumentError.
		/// </summary>
		private void SetActionToBar(int barIndex, uint actionType, string actionName) {
			// Reads m_abilitiesStateMessage.actionBar without a null check, so the state message
			// must already exist.
			if ((barIndex < 0 || barIndex >= m_abilitiesStateMessage.actionBar.length )
                || (actionType != (uint) RxAbilities_ActionType.TYPE_SKILL_OR_ABILITY && actionType != (uint) RxAbilities_ActionType.TYPE_CONSUMABLE_ITEM)) {
				throw new ArgumentError(string.Empty);
			}

			RxAssetCSV itemCSV = RxGlobalAssets.s_itemCSV;
			if(actionType == (uint) RxAbilities_ActionType.TYPE_SKILL_OR_ABILITY) {
				// A skill name that is also in the item table only logs a warning and is still
				// assigned.
				if( itemCSV.RowExists(actionName)) {
					RxLog.Warning("assigned ability is in items table", Object_fn.Object(new string[]{"actionName","barIndex",}, new object[]{actionName,barIndex,}));
				}

				// For skills the offset applies to every index. For example, barIndex 2 becomes 7
				// when the skill bar is toggled.
				int skillBarIndexOverflow = (m_skillsToggled ? NUM_SKILL_SLOTS : 0);
				barIndex += skillBarIndexOverflow;
			}
			
			RxAbilities_ActionBarAssignmentRequest msg = new RxAbilities_ActionBarAssignmentRequest();
			msg.barIndex = barIndex;
			msg.type = actionType;
			msg.actionName = actionName;
			RxTransactionServer.instance.SendMessage(msg);
		}
		
		/// <summary>
		/// A consumable can be assigned when its item row exists and its kind is "consumable" or
		/// "multiclick". A skill can be assigned when IsSkillUnlocked on this instance agrees.
		/// Every other type gives false.
		/// </summary>
		public virtual bool CanAssignActionForType(string actionName, uint actionType) {
			if (actionType == (uint) RxAbilities_ActionType.TYPE_CONSUMABLE_ITEM) {
				return RxGlobalAssets.s_itemCSV.RowExists(actionName) && 
					   (RxGlobalAssets.s_itemCSV.GetMappedString("kind", actionName) == "consumable"
					  ||RxGlobalAssets.s_itemCSV.GetMappedString("kind", actionName) == "multiclick");
			} else if( actionType == (uint) RxAbilities_ActionType.TYPE_SKILL_OR_ABILITY) {
				int skillId = RxAbilities.SkillNameToId(actionName);
                RxAbilitiesForPlayer abilities = RxHeroLocal.GetAbilities();
                if (abilities != null){
                    return IsSkillUnlocked(skillId);
                }
			}
			return false;
		}
		
		/// <summary>
		/// Finds the first consumable slot whose item leads to enhancedItemName and reassigns that
		/// slot. The chain is followed through "levelupshard" links, and each step is matched
		/// against both its "levelupshard" and its "evolvedshard" values. For example, a slot holds
		/// A, A levels up to B, and B's evolvedshard is the enhanced item; that slot is then
		/// updated.
		/// </summary>
		public virtual void UpdateActionToEnhancedItem(string enhancedItemName) {
			int originalItemIndex = -1;
			if (m_abilitiesStateMessage != null) {
				for (int index = 0; index < m_abilitiesStateMessage.actionBar.length; index++) {
					RxAbilities_ActionBarEntry actionEntry = m_abilitiesStateMessage.actionBar[index];
					if (actionEntry.type == (uint) RxAbilities_ActionType.TYPE_CONSUMABLE_ITEM &&
						RxGlobalAssets.s_socketPropertiesCSV.RowExists(actionEntry.actionName)) {
						string possibleOriginalItem = actionEntry.actionName;
						// The chain ends when a levelupshard value is null or empty.
						while (possibleOriginalItem != null && possibleOriginalItem != string.Empty) {
							string lvlUpItem = RxGlobalAssets.s_socketPropertiesCSV.GetMappedString("levelupshard", possibleOriginalItem);
							string evolvedItem = RxGlobalAssets.s_socketPropertiesCSV.GetMappedString("evolvedshard", possibleOriginalItem);
							if (lvlUpItem == enhancedItemName || evolvedItem == enhancedItemName) {
								originalItemIndex = index;
								break;
							}
							possibleOriginalItem = lvlUpItem;
						}
					}
					// Stops the outer scan once the inner chain walk has found a match, so only
					// the first matching slot is changed.
					if (originalItemIndex >= 0) break;
				}
			}
			if (originalItemIndex >= 0) {
				// Consumable assignments get no toggle offset, so the raw index found above is
				// used as is.
				SetActionToBar(originalItemIndex, (uint) RxAbilities_ActionType.TYPE_CONSUMABLE_ITEM, enhancedItemName);
			}
		}

		/// <summary>
		/// A skill is unlocked only when neither the points lock nor the level lock applies.
		/// </summary>
		public virtual bool IsSkillUnlocked(int skillId)
		{
			bool r1 = !IsSkillLockedDueToPoints(skillId);
			bool r2 = !IsSkillLockedDueToLevel(skillId);
			return r1 && r2;
		}

		/// <summary>
		/// Uses the raw index with no toggle offset. Returns 0 when the index is out of range or
		/// there is no state.
		/// </summary>
		public virtual uint GetActionTypeAtIndex(int barIndex) {
			if( m_abilitiesStateMessage == null || barIndex < 0 || barIndex >= m_abilitiesStateMessage.actionBar.length) {
				return 0;
			}
			return m_abilitiesStateMessage.actionBar[barIndex].type;
		}
		
		public virtual string GetActionNameAtIndex(int barIndex, bool ignoreToggleState = false) {
			if (m_abilitiesStateMessage == null || barIndex < 0 || barIndex >= m_abilitiesStateMessage.actionBar.length ){
				return null;
			}
			// Only indexes at or above NUM_CONSUMABLE_SLOTS are shifted, so index 4 reads entry 9
			// when toggled. Passing ignoreToggleState reads the raw entry.
			if (!ignoreToggleState && barIndex >= NUM_CONSUMABLE_SLOTS) {
				int skillBarIndexOverflow = (m_skillsToggled ? NUM_SKILL_SLOTS : 0);
				barIndex += skillBarIndexOverflow;
			}
			// Checked again because the shift can move the index past the end of the bar.
			if (barIndex >= 0 && barIndex < m_abilitiesStateMessage.actionBar.length) {
				var row = m_abilitiesStateMessage.actionBar[barIndex];
				return row.type == (uint) RxAbilities_ActionType.TYPE_EMPTY ? null : row.actionName;
			}
			return null;
		}

		/// <summary>
		/// Returns the raw index of the first entry with an equal name, whatever its type, or -1 if
		/// none matches.
		/// </summary>
		public virtual int GetIndexOfAction(string actionName) {
			int actionIndex = -1;
			if (m_abilitiesStateMessage != null) {
				for (int barIndex = 0; barIndex < m_abilitiesStateMessage.actionBar.length; barIndex++) {
					var row = m_abilitiesStateMessage.actionBar[barIndex];
					if (row.actionName == actionName) {
						actionIndex = barIndex;
						break;
					}
				}
			}
			return actionIndex;
		}

		/// <summary>
		/// Uses the toggle-aware name lookup, then converts the ability name to its skill name.
		/// </summary>
		public virtual string GetSkillNameAtIndex(int barIndex) {
			return RxAbilities.AbilityNameToSkillName(GetActionNameAtIndex(barIndex));
		}

		public virtual bool IsAbilityAtIndexUsable(int barIndex) {
			if (m_abilitiesStateMessage == null || barIndex < 0 || barIndex >= m_abilitiesStateMessage.actionBar.length)
				return false;
			if (barIndex >= NUM_CONSUMABLE_SLOTS) {
				int skillBarIndexOverflow = (m_skillsToggled ? NUM_SKILL_SLOTS : 0);
				barIndex += skillBarIndexOverflow;
			}
			RxAbilities_ActionBarEntry row = m_abilitiesStateMessage.actionBar[barIndex];
			// Usable means a skill-or-ability entry with bit 0 of its flags set.
			return (row.type == (uint) RxAbilities_ActionType.TYPE_SKILL_OR_ABILITY) && (0 != ((int)row.flags & 1));
		}
		
		/// <summary>
		/// Returns the raw index of the first consumable slot whose item type matches. A
		/// minQuantity of 0 skips the inventory check. A slot holding fewer items than minQuantity
		/// is passed over. If the general inventory is missing, the scan stops and -1 is returned.
		/// </summary>
		public virtual int GetFirstIndexOfConsumableType(string type, int minQuantity = 1) {
			if (m_abilitiesStateMessage != null) {
				for (int barIndex = 0; barIndex < m_abilitiesStateMessage.actionBar.length; barIndex++) {
					var row = m_abilitiesStateMessage.actionBar[barIndex];
					if (row.type == (uint) RxAbilities_ActionType.TYPE_CONSUMABLE_ITEM) {
						if (RxGlobalAssets.s_itemCSV.GetMappedString("type", row.actionName) == type) {
							if(minQuantity != 0) {
								RxInventory inventory = RxInventoryManager.GetLocalPlayerInventory(RxInventoryType.kInventoryType_General);
								if (inventory != null) {
									int quantity = inventory.CountTotalQuantityByName(row.actionName);
									if(quantity < minQuantity){
										continue; // go to next consumable
									}
								} else {
									break;
								}
							}
							return barIndex;
						}
					}
				}
			}
			return -1;
		}
		
		public virtual void ToggleSkillBar() {
            // Only flips the flag. Nothing is sent to the server, but every later toggle-aware
            // index lookup changes.
            m_skillsToggled = !m_skillsToggled;
        }
	
		public virtual bool IsSkillBarToggled() {
			return m_skillsToggled;
		}
	}
}
