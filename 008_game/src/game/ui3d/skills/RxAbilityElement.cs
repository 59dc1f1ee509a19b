/*
 * A skill-tree button for one ability of the local hero. SetAbilityName picks the skill id and
 * looks up its type and rune accent icon from CSV tables. SetAbilityLevel and SetAbilityLevelText
 * then push the meter, frame, glow and label state into skin parts that OnSkinPartAdded caches by
 * name, and a click buys the next rank when the hero has enough points. While on stage the element
 * listens for inventory changes to refresh its pressed scale and toggled background. m_level
 * remembers the last level shown, so a later rise can trigger a flash.
 */
namespace game.ui3d.skills
{
	using System;
	using PlayScript;
	using PlayScript.DynamicRuntime;
	using engine.core;
	using engine.math;
	using engine.sound;
	using engine.tween;
	using engine.tween.easing;
	using game.actor;
	using game.asset;
	using game.core;
	using game.events;
	using game.mission;
	using game.network;
	using game.ui;
	using game.ui.core;
	using game.ui3d.controls;
	using game.ui3d.core;
	using game.ui3d.graphics.utils;
	using game.ui3d.store;
	using _root;
	
	public class RxAbilityElement : RxToggleButton
	{
		// States //
		protected bool m_iconIsVisible = true;
		/// <summary>
		/// Stays 0 until SetAbilityName runs; every table lookup, purchase and cost check uses it.
		/// </summary>
		protected int m_skillId = 0;
		/// <summary>
		/// -1 means no level has been shown yet, so the first SetAbilityLevel call records a level
		/// without playing the upgrade flash.
		/// </summary>
		protected int m_level = -1;
		protected bool m_processOnClick = true;

		// Debug //
		protected string m_skillType;

		// Tutorials //
		protected bool m_triggerSkillBarFullTutorial = false;

		// UI //
		protected RxTextLabel m_abilityLevelLabel;
		protected RxTextLabel m_abilityLockedLabel;
		protected RxUI3DElement m_iconContainer;
		protected RxUI3DElement m_abilityDarken;
		protected RxUI3DElement m_normalFrame;
		protected RxUI3DElement m_eliteFrame;
		protected RxTextLabel m_newLabel;

		protected RxBitmap m_toggledBg;

		protected RxProgressBar m_skillMeter = null;

		protected RxBitmap m_accentIcon = null;

		protected RxBitmap m_accentIconFrame = null;

		public RxAbilityElement(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, UInt32 frame = 0) : base(xflFileName, symbolName)
		{
		}

		/// <summary>
		/// Each known part is cached and put in its starting state: hidden or empty, with the meter
		/// at zero. Unknown names fall through to the base class.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "newLabel")
			{
				m_newLabel = element as RxTextLabel;
				m_newLabel.SetLocaleId("new_label");
			}
			else if (name == "abilityLevelLabel")
			{
				m_abilityLevelLabel = element as RxTextLabel;
				m_abilityLevelLabel.text = string.Empty;
			}
			else if (name == "abilityLockedLabel")
			{
				m_abilityLockedLabel = element as RxTextLabel;
				m_abilityLockedLabel.text = string.Empty;
				m_abilityLockedLabel.visible = false;
			}
			else if (name == "iconContainer")
			{
				m_iconContainer = element;
			}
			else if (name == "abilityDarken")
			{
				m_abilityDarken = element;
				m_abilityDarken.visible = false;
			}
			else if (name == "normalFrame")
			{
				m_normalFrame = element;
			}
			else if (name == "eliteFrame")
			{
				m_eliteFrame = element;
				m_eliteFrame.visible = false;
			}
			else if (name == "toggledBackground")
			{
				m_toggledBg = element as RxBitmap;
				m_toggledBg.visible = false;
			}
			else if (name == "skillMeter")
			{
				m_skillMeter = element as RxProgressBar;
				m_skillMeter.SetMode(RxProgressBar.BAR_MODE_CLIP);
				m_skillMeter.value = 0.0;
			}
			else if (name == "accentIcon")
			{
				m_accentIcon = element as RxBitmap;
				m_accentIcon.visible = false;
			}
			else if (name == "accentIconFrame")
			{
				m_accentIconFrame = element as RxBitmap;
				m_accentIconFrame.visible = false;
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
				// Reapplies the stored _data once the children exist, so values set before the
				// skin finished loading reach the new parts.
				SetData(_data);
			}
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();

			// The trailing true requests weak listener references; the matching removals are in
			// OnRemovedFromStage.
			RxGameEventDispatcher.instance.addEventListener("localHeroAbilitiesUpdated", new Action<RxGameEvent>(OnAbilitiesUpdated), false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("localHeroInventoryUpdated", new Action<RxGameEvent>(OnInventoryUpdated), false, 0, true);
		}
		
		protected override void OnRemovedFromStage()
		{
			RxGameEventDispatcher.instance.removeEventListener("localHeroInventoryUpdated", new Action<RxGameEvent>(OnInventoryUpdated), false);
			RxGameEventDispatcher.instance.removeEventListener("localHeroAbilitiesUpdated", new Action<RxGameEvent>(OnAbilitiesUpdated), false);
			
			base.OnRemovedFromStage();
		}

		public virtual void SetAbilityName(string name)
		{
			m_skillId = RxAbilities.SkillNameToId(name);
			// The type column decides later in SetAbilityLevel whether the passive glow or the
			// elite/normal frame branch is used.
			m_skillType = RxGlobalAssets.s_skillsCSV.GetColString("type", m_skillId);

			UpdateSkillRuneIcon();
		}

		private void UpdateSkillRuneIcon()
		{
			if (m_accentIcon != null)
			{
				m_accentIcon.visible = false;

				// Resolves skill to inventory slot to equipped item to base definition to rune
				// icon URL. If any step yields null, or the slot equals the ushort.MaxValue
				// default, the accent icon stays hidden.
				if (RxLaunchParameters.GetBoolean("useSkillRuneAccentIcon"))
				{
					RxHeroLocal player = RxHeroLocal.FindPlayer();
					if (player != null)
					{
						int slot = RxGlobalAssets.s_skillsCSV.GetColInt("inventorySlot", m_skillId, ushort.MaxValue);
						
						if (slot != ushort.MaxValue)
						{
							var equipment = player.GetEquipmentInventory();
							if (equipment != null)
							{
								RxItemRecord item = equipment.GetItemAtIndex(slot);
								if (item != null)
								{
									string definition = item.GetBaseDefinition();
									if (definition != null)
									{
										string url = RxGlobalAssets.s_skillRunesCSV.GetMappedString("accentIcon", definition);
										if (url != null)
										{
											m_accentIcon.SetUrl(url);
											m_accentIcon.visible = true;
										}
									}
								}
							}
						}
					}
				}
			}
			
			if (m_accentIconFrame != null)
			{
				// Frame visibility depends only on the mission unlock, not on whether an accent
				// icon was found.
				m_accentIconFrame.visible = RxMissionManager.instance.IsElementalIconUnlocked();
			}
		}
		
		public virtual int GetSkillId()
		{
			return m_skillId;
		}
		
		public virtual void SetIsIconActive(bool isIconActive)
		{
			if (m_icon != null)
			{
				// Only changes of state touch the filters: going inactive while active adds both,
				// going active while inactive removes both.
				if (!isIconActive && m_iconIsVisible)
				{
					m_icon.AddColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
					m_icon.AddColorMatrix(RxColorMatrixConstants.DARK_TRANSFORM);
				}
				else if (isIconActive && !m_iconIsVisible)
				{
					m_icon.RemoveColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
					m_icon.RemoveColorMatrix(RxColorMatrixConstants.DARK_TRANSFORM);
				}
				
				m_iconIsVisible = isIconActive;
				
				// UI //
				if (m_abilityDarken != null)
				{
					m_abilityDarken.visible = !m_iconIsVisible;
				}
			}
		}
		
		public virtual void SetProcessOnClick(bool value = true)
		{
			m_processOnClick = value;
		}
		
		public virtual void ProcessClick()
		{
			RxAbilitiesForPlayer abilities = RxHeroLocal.GetAbilities();
			if (abilities == null)
			{
				return;
			}
			
			if (abilities.IsSkillLockedDueToLevel(m_skillId))
			{
				return;
			}
			// The rank is read before buying, so rank 0 here identifies a skill the hero is
			// learning for the first time.
			int rank = abilities.GetSkillRank(m_skillId, true, false, true);
			int cost = abilities.GetNextRankUpgradeCost(m_skillId);
			// A cost of -1 means there is no next rank to buy, and the click does nothing.
			if (cost != -1)
			{
				if (abilities.GetAvailablePoints() >= cost)
				{
					abilities.BuySkillRank(m_skillId);

					if (RxLaunchParameters.GetBoolean("autoFillSkillsToActionBar"))
					{
						// Add the ability to the skillbar if it's not already on there but only if it is a new ability
						if (rank == 0 && RxAbilities.IsActiveType(m_skillId))
						{
							int slot = -1;
							bool actionAlreadyOnBar = false;
							// Scans bar slots 4 through 13, stopping early if the skill is already
							// there, and remembers the first empty slot. Example: slots 4 and 5
							// hold other actions and 6 is empty, so slot becomes 6. If every slot
							// is filled by other actions, slot stays -1 and the tutorial flag is
							// set.
							for (int i = 4; i < 14 && !actionAlreadyOnBar; i++)
							{
								string actionName = abilities.GetActionNameAtIndex(i, false);
								if (actionName != null && actionName.Length > 0)
								{
									if (m_skillId == RxAbilities.AbilityNameToSkillId(actionName))
									{
										actionAlreadyOnBar = true;
									}
								}
								else
								{
									if (slot == -1)
									{
										slot = i;
									}
								}
							}
							if (!actionAlreadyOnBar)
							{
								if (slot >= 0 && slot < 14)
								{
									RxActionBar actionBar = RxUI3DStage.instance.GetActionBar();
									if (actionBar != null)
									{
										string actionName = RxAbilities.SkillIdToName(m_skillId);
										actionBar.AssignActionToSlot(actionName, slot);
									}
								}
								else
								{
									m_triggerSkillBarFullTutorial = true;
								}
							}
						}
					}

					RxSoundTable.Play("ui", "uiSkillAcquire");
				}
				else
				{
					// The buy-points dialog is shown unless the launch parameter exists and is
					// false.
					if (!RxLaunchParameters.Exists("skills_dialog_upgrade_buy_skill_points_dialog_enabled") || 
						RxLaunchParameters.GetBoolean("skills_dialog_upgrade_buy_skill_points_dialog_enabled"))
					{
						RxPurchaseManager3D.ShowBuySkillPointsDialog(true);
					}
				}
			}
		}
		
		public virtual void SetAbilityLevel(int level, int levelWithoutItems, bool elite)
		{
			// With no levelcap value the cap is UInt16.MaxValue. A level above the cap is ignored
			// completely, including the m_level update.
			int capLevel = RxGlobalAssets.s_skillsCSV.GetColInt("levelcap", m_skillId, UInt16.MaxValue);
			if (level <= capLevel)
			{
				// UI //
				if (m_skillMeter != null)
				{
					// Fill fraction is level over cap; for example, level 3 with cap 5 gives 0.6.
					m_skillMeter.value = (double)(level)/(double)(capLevel);
				}
				
				if (m_iconContainer != null && m_skillType == "passive")
				{
					// levelWithoutItems is compared, so item bonuses alone never light the capped
					// glow. All three filters are set instantly with a zero duration.
					if (levelWithoutItems == capLevel)
					{
						// Passive skill capped
						Tween.to(m_iconContainer, 0, new {glowFilter = new {index = 0, color = 0xFFC643, inner = true, alpha = 1, strength = 4, blurX = 150, blurY = 150, quality = 2}});
						Tween.to(m_iconContainer, 0, new {glowFilter = new {index = 1, color = 0xE8A000, alpha = 1, strength = 0.7, blurX = 15, blurY = 15, quality = 2}});
						Tween.to(m_iconContainer, 0, new {dropShadowFilter = new {color = 0, alpha = 1, blurX = 3, blurY = 3, strength = 0.6, angle = 90, distance = 4}});
					}
					else if (m_level > level && m_iconIsVisible)
					{
						// Passive skill level reduced
						Tween.to(m_iconContainer, 0, new {glowFilter = new {index = 0, color = 0xFFC643, inner = true, alpha = 1, strength = 0, blurX = 150, blurY = 150, quality = 2}});
						Tween.to(m_iconContainer, 0, new {glowFilter = new {index = 1, color = 0xE8A000, alpha = 1, strength = 0, blurX = 15, blurY = 15, quality = 2}});
						Tween.to(m_iconContainer, 0, new {dropShadowFilter = new {color = 0, alpha = 1, blurX = 3, blurY = 3, strength = 0, angle = 90, distance = 4}});
					}
				}
				else if (m_normalFrame != null && m_eliteFrame != null)
				{
					// Non-passive skills, or passives without an icon container, show the elite or
					// normal frame instead.
					m_eliteFrame.visible = elite;
					m_normalFrame.visible = !elite;
				}
				
				// The flash plays only on a rise after an earlier level was recorded. m_level is
				// updated afterwards so the comparison uses the previous value.
				if (m_level != -1 && m_level < level)
				{
					// Ability level upgraded
					PlayFlashAnimation(level);
					if (m_triggerSkillBarFullTutorial)
					{
						RxUI.CheckStartTutorialScript("skillbarfull");
					}
				}
				
				m_level = level;
			}
		}
		
		private void PlayFlashAnimation(int abilityLevel)
		{
			if (m_icon != null)
			{
				// Running tweens are killed first so a new flash restarts from full glow. The glow
				// and brightness snap to their peak, then ease back to plain over 2 seconds.
				Tween.killTweensOf(m_icon, true);
				Tween.to(m_icon, 0, new {autoAlpha = 1, glowFilter = new {color = 0xFFAE26, alpha = 1, strength = 1.5, blurX = 40, blurY = 40, quality = 2}});
				Tween.to(m_icon, 2, new {glowFilter = new {color = 0xFFAE26, alpha = 0, strength = 0, blurX = 0, blurY = 0, quality = 2}, ease = new Func<double, double, double, double, double>(Sine.easeOut)});

				Tween.to(m_icon, 0, new {autoAlpha = 1, colorMatrixFilter = new {brightness = 2.5, contrast = 2.5}});
				Tween.to(m_icon, 2, new {colorMatrixFilter = new {brightness = 1, contrast = 1}, ease = new Func<double, double, double, double, double>(Expo.easeOut)});

				// The elite frame flashes with the icon only when it is currently shown.
				if (m_eliteFrame != null && m_eliteFrame.visible)
				{
					Tween.killTweensOf(m_eliteFrame, true);
					Tween.to(m_eliteFrame, 0, new {autoAlpha = 1, glowFilter = new {color = 0xFFAE26, alpha = 1, strength = 1.5, blurX = 40, blurY = 40, quality = 2}});
					Tween.to(m_eliteFrame, 2, new {glowFilter = new {color = 0xFFAE26, alpha = 0, strength = 0, blurX = 0, blurY = 0, quality = 2}, ease = new Func<double, double, double, double, double>(Sine.easeOut)});

					Tween.to(m_eliteFrame, 0, new {autoAlpha = 1, colorMatrixFilter = new {brightness = 2.5, contrast = 2.5}});
					Tween.to(m_eliteFrame, 2, new {colorMatrixFilter = new {brightness = 1, contrast = 1}, ease = new Func<double, double, double, double, double>(Expo.easeOut)});
				}
			}
		}
		
		public virtual void SetAbilityLevelText(string stringId, _root.Array @params, bool isLocked = false, bool isNew = false)
		{
			// Both labels must exist; then exactly one is shown, the locked label when isLocked,
			// otherwise the level label.
			if (m_abilityLevelLabel != null && m_abilityLockedLabel != null)
			{
				m_abilityLevelLabel.visible = false;
				m_abilityLockedLabel.visible = false;
				
				if (isLocked)
				{
					m_abilityLockedLabel.SetLocaleId(stringId, @params);
					m_abilityLockedLabel.visible = true;
				}
				else
				{
					m_abilityLevelLabel.SetLocaleId(stringId, @params);
					m_abilityLevelLabel.visible = true;
				}
			}
			
			if (m_newLabel != null)
			{
				// The new marker is always hidden on a locked ability.
				m_newLabel.visible = isLocked ? false : isNew;
			}
		}

		protected override void ExecuteClickCallback()
		{
			// Any purchase runs before the base click callback.
			if (m_processOnClick)
			{
				ProcessClick();
			}

			base.ExecuteClickCallback();
		}

		protected override void UpdateDisplayState()
		{
			// The icon shrinks to 0.9 while the mouse is held and returns to 1 on release.
			double scale = Convert.ToDouble(IsMouseDown() ? 0.9 : 1);

			RxAbilitiesForPlayer abilities = RxHeroLocal.GetAbilities();
			int cost = (abilities == null) ? -1 : abilities.GetNextRankUpgradeCost(m_skillId);

			// The press scale applies only to an active icon that still has a rank to buy. When
			// there are no abilities, the cost counts as -1.
			if (m_iconIsVisible && cost != -1)
			{
				if (m_icon != null)
				{
					Tween.to(m_icon, 0, new {scaleX = scale, scaleY = scale});
				}
				
				if (m_normalFrame != null)
				{
					Tween.to(m_normalFrame, 0, new {scaleX = scale, scaleY = scale});
				}
			}

			if (m_toggledBg != null)
			{
				// The toggled background follows the selection state of the button.
				m_toggledBg.visible = IsSelected();
			}

			base.UpdateDisplayState();
		}
		
		public virtual void OnAbilitiesUpdated(RxGameEvent @event)
		{
		}
		
		public virtual void OnInventoryUpdated(RxGameEvent @event)
		{
			// Inventory changes re-run the display update, which looks up the upgrade cost again.
			UpdateDisplayState();
		}
	}
}
