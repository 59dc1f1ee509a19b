/*
 * Renders one pet row in the summon list as a pet icon with summon controls, driven by the CSV row
 * in m_csvRow, where -1 skips all work. UpdateDisplayState picks the summoned or not-summoned
 * frame and background from the manager's CanSummon answer. It then calls UpdateCooldown, which
 * works out the summon failure reason and remaining cooldown, sets the cooldown, disabled and
 * level labels, greys the contents, and enables or disables the row. While summoning is not
 * possible, the renderer keeps itself on the UI update queue. It leaves that queue once enabled or
 * when removed from the stage. A click either requests a summon at once or, when a pet is already
 * out, asks for confirmation through one dialog shared by all renderers; level-ups of the local
 * hero also trigger a refresh.
 */
using System;
using Array = PlayScript.Core.ArrayClass;
using Boolean = System.Boolean;
using Byte = System.Byte;
using Char = System.Char;
using Decimal = System.Decimal;
using Double = System.Double;
using Error = PlayScript.Error;
using Float = System.Single;
using Function = System.Delegate;
using Int16 = System.Int16;
using Int32 = PlayScript.DynamicRuntime.PSInt;
using Int64 = System.Int64;
using IntPtr = System.IntPtr;
using Math = System.Math;
using Number = System.Double;
using Object = System.Object;
using SByte = System.SByte;
using String = System.String;
using UInt16 = System.UInt16;
using UInt32 = PlayScript.Core.UInt32;
using UInt64 = System.UInt64;
using RegExp = System.Text.RegularExpressions.Regex;
using Dictionary = System.Collections.Hashtable;
using AsInstanceofExtension = PlayScript.DynamicRuntime.AsInstanceofExtension;
using CSharpOperators = PlayScript.DynamicRuntime.CSharpOperators;
using CSharpCast = PlayScript.DynamicRuntime.CSharpCast;
using CSharpCastException = PlayScript.DynamicRuntime.CSharpCastException;

using game.ui3d.core;
using game.ui3d.controls;
using game.ui3d.graphics.utils;
using game.actor;
using game.asset;
using game.battlepets;
using game.core;
using game.events;
using game.ui;
using game.ui.core;
using game.managers;
using engine.asset;
using engine.core;
using engine.math;
using engine.localization;
using flash.geom;

namespace game.ui3d.battlepets
{
	public partial class RxBattlePetsSummonRenderer : RxBattlePetIcon
	{
		protected RxButton m_summonButton;
		protected RxTextLabel m_cooldownTitleLabel;
		protected RxTextLabel m_requiredLevelLabel;
		protected RxTextLabel m_disabledLevelLabel;
		protected RxUI3DElement m_frameSummoned;
		protected RxUI3DElement m_bgSummoned;
		protected RxUI3DElement m_frameNotSummoned;
		protected RxUI3DElement m_bgNotSummoned;
		protected RxBitmap m_disabledIndicator;
		protected RxBitmap m_cooldownIndicator;
		/// <summary>
		/// Container greyed and darkened while summoning is not possible.
		/// </summary>
		protected RxUI3DElement m_contentsContainer;
		
		/// <summary>
		/// Shared by every renderer. While a confirmation is open, further clicks on any row open
		/// nothing, and only OnSummonConfirmButtonClicked clears the field.
		/// </summary>
		protected static RxAlert s_summonConfirmDialog;
		
		/// <summary>
		/// The hero found when the row was added to the stage, kept so the level-up listener is
		/// removed from that same hero.
		/// </summary>
		private RxHeroLocal hero;

		//----------------------------------------------------------------------
		public RxBattlePetsSummonRenderer() : base(null, null, false, 0)
		{
			// Rows start disabled until UpdateCooldown decides whether summoning is possible.
			this.SetEnabled(false);
			
			// The whole row and the summon button (wired in OnSkinPartAdded) both lead to
			// OnSummonButtonClicked.
			this.SetCallback(this.OnSummonButtonClicked);
			
			this.m_useLargePetIcons = true;
		}
		
		//----------------------------------------------------------------------
		protected override void OnSkinPartAdded(String name, RxUI3DElement element)
		{
			// Every part kept here is hidden at first; UpdateDisplayState and UpdateCooldown later
			// show the ones that fit the pet's state, and the summon button also starts disabled.
			if (name == "summonButton")
			{
				this.m_summonButton = element as RxButton;
				this.m_summonButton.SetCallback(this.OnSummonButtonClicked);
				this.m_summonButton.SetLocaleId("button_label_battlepet_summon");
				this.m_summonButton.enabled = false;
				this.m_summonButton.visible = false;
			}
			else if (name == "cooldownTitleLabel")
			{
				this.m_cooldownTitleLabel = element as RxTextLabel;
				this.m_cooldownTitleLabel.visible = false;
			}
			else if (name == "requiredLevelLabel")
			{
				this.m_requiredLevelLabel = element as RxTextLabel;
				this.m_requiredLevelLabel.visible = false;
			}
			else if (name == "disabledLevelLabel")
			{
				this.m_disabledLevelLabel = element as RxTextLabel;
				this.m_disabledLevelLabel.visible = false;
				this.m_disabledLevelLabel.SetLocaleId("battlepet_summon_disabled_title");
			}
			else if (name == "frameSummoned")
			{
				this.m_frameSummoned = element;
				this.m_frameSummoned.visible = false;
			}
			else if (name == "bgSummoned")
			{
				this.m_bgSummoned = element;
				this.m_bgSummoned.visible = false;
			}
			else if (name == "frameNotSummoned")
			{
				this.m_frameNotSummoned = element;
				this.m_frameNotSummoned.visible = false;
			}
			else if (name == "bgNotSummoned")
			{
				this.m_bgNotSummoned = element;
				this.m_bgNotSummoned.visible = false;
			}
			else if (name == "disabledIndicator")
			{
				this.m_disabledIndicator = element as RxBitmap;
				this.m_disabledIndicator.visible = false;
			}
			else if (name == "cooldownIndicator")
			{
				this.m_cooldownIndicator = element as RxBitmap;
				this.m_cooldownIndicator.visible = false;
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}
		
		//----------------------------------------------------------------------
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			hero = RxHeroLocal.FindPlayer();
			if (hero != null)
			{
				// A level-up calls OnHeroLevelUp, so the required-level label and the enable state
				// are recomputed.
				hero.addEventListener("RxLevelUp", new Action<RxHeroEvent>(this.OnHeroLevelUp));
			}
		}
		
		//----------------------------------------------------------------------
		protected override void OnRemovedFromStage()
		{
			// make sure we are not part of the cooldown update queue
			RxUI.RemoveElementFromUpdateQueue(this);

			if (hero != null)
			{
				// Uses the hero stored on add, and a fresh delegate that equals the added one
				// because it wraps the same method on the same object.
				hero.removeEventListener("RxLevelUp", new Action<RxHeroEvent>(this.OnHeroLevelUp));
			}
			
			base.OnRemovedFromStage();
		}
		
		//----------------------------------------------------------------------
		override protected void UpdateDisplayState()
		{
			base.UpdateDisplayState();
			
			// make sure we are not part of the cooldown update queue
			RxUI.RemoveElementFromUpdateQueue(this);
			
			// Without a CSV row there is no pet to evaluate, so the parts keep their previous
			// state.
			if (m_csvRow != -1)
			{
				RxAssetCSV battlePetsCSV = RxGlobalAssets.s_battlePetsCSV;
				
				String group = battlePetsCSV.GetColString("group", m_csvRow);

				Boolean canSummon = RxBattlePetsManager.instance.CanSummon(group);
				
				if (m_summonButton != null)
				{
					m_summonButton.enabled = RxBattlePetsManager.instance.CanSummon(group);
				}
				
				// This enable state is provisional. UpdateCooldown below overrides it with the
				// cooldown and failure reason taken into account, unless the CSV data is missing.
				SetEnabled(canSummon);
				
				if (m_frameSummoned != null)
				{
					// Exactly one of the two frame-and-background pairs is visible, chosen by
					// canSummon.
					m_frameSummoned.visible = canSummon;
				}
				
				if (m_bgSummoned != null)
				{
					m_bgSummoned.visible = canSummon;
				}
				
				if (m_frameNotSummoned != null)
				{
					m_frameNotSummoned.visible = !canSummon;
				}
				
				if (m_bgNotSummoned != null)
				{
					m_bgNotSummoned.visible = !canSummon;
				}
				
				UpdateCooldown();
			}
		}
		
		//----------------------------------------------------------------------
		protected override void UpdateCooldown()
		{
			if (m_csvRow != -1)
			{				
				RxAssetCSV battlePetsCSV = RxGlobalAssets.s_battlePetsCSV;
				// Both tables are needed below; without them the row is left as it is.
				if (RxGlobalAssets.s_abilitiesCSV == null || battlePetsCSV == null)
				{
					return;
				}
			
				String group = battlePetsCSV.GetColString("group", m_csvRow);
				uint failureReason = RxBattlePetsManager.instance.GetSummonFailureReason(group);
				
				Number remainingTime = 0;
				
				RxHeroLocal hero = RxHeroLocal.FindPlayer();
				
				String abilityId = battlePetsCSV.GetColString("heroSummonAbility", m_csvRow);
				// The remaining cooldown is read only when the hero exists and the pet's summon
				// ability is a known row, in the normal abilities table or, in PVP, the PVP table.
				// Otherwise it stays 0 and the row counts as not cooling down.
				if (hero != null && (RxGlobalAssets.s_abilitiesCSV.RowExists(abilityId) || (RxMaster.IsPVP() && RxGlobalAssets.s_pvpabilitiesCSV.RowExists(abilityId))))
				{
					String skillName = group; // This works because the group is the same as the skill name that grants the pet ability
					remainingTime = hero.GetRemainingCooldown(skillName);
				}
				
				Boolean isCooldown = remainingTime > 0;
				
				if (m_cooldownTitleLabel != null)
				{
					// Failure reason 4 is the case that shows the cooldown title and value labels;
					// every other reason hides them.
					if (failureReason == 4)
					{
						m_cooldownTitleLabel.visible = true;
						m_cooldownTitleLabel.SetLocaleId(isCooldown ? "battlepet_summon_available_title" : "battlepet_summon_cooldown_title");
					}
					else 
					{
						m_cooldownTitleLabel.visible = false;
					}
				}
				
				if (m_cooldownIndicator != null)
				{
					m_cooldownIndicator.visible = failureReason == 4 && isCooldown;
				}
				
				// Reason 16 shows the disabled label and indicator.
				Boolean isDisabled = failureReason == 16;
				if (m_disabledLevelLabel != null)
				{
					m_disabledLevelLabel.visible = isDisabled;
				}
				
				if (m_disabledIndicator != null)
				{
					m_disabledIndicator.visible = isDisabled;
				}
				
				if (m_cooldownLabel != null)
				{
					if (failureReason == 4)
					{
						m_cooldownLabel.visible = true;
						if (!isCooldown)
						{
							// With no cooldown running, the label shows the summon ability's full
							// cooldown after guild reductions. For example, 100 s with a general
							// reduction of 0.1 becomes 90 s, and a further element reduction of
							// 0.2 makes it 72 s.
							Number coolDownSeconds = RxActor.GetNumberFromAbilitiesData("coolDown", abilityId, 0);
							
							// The server var is a comma-separated list of groups; a group in it
							// skips every reduction below.
							String[] exclusions = RxServerVars.instance.GetServerVars().battlepetCooldownReduxExclusions.Split(',');
							
							if (System.Array.IndexOf(exclusions, group) == -1)
							{
								// Cooldown redux for all battlepets
								coolDownSeconds -= coolDownSeconds * RxGuildSkillManager.instance.GetGuildSkillEffectForStatType(419);
								
								String[] fireDragons = RxServerVars.instance.GetServerVars().battlepetFireDragons.Split(',');
								String[] waterDragons = RxServerVars.instance.GetServerVars().battlepetWaterDragons.Split(',');
								String[] natureDragons = RxServerVars.instance.GetServerVars().battlepetNatureDragons.Split(',');
								String[] lightDragons = RxServerVars.instance.GetServerVars().battlepetLightDragons.Split(',');
								String[] shadowDragons = RxServerVars.instance.GetServerVars().battlepetShadowDragons.Split(',');
								
								// A group gets at most one element reduction: the first list
								// containing it wins, in the order fire, water, nature, light,
								// shadow.
								if (System.Array.IndexOf(fireDragons, group) != -1)
								{
									// Cooldown redux for fire battlepets
									coolDownSeconds -= coolDownSeconds * RxGuildSkillManager.instance.GetGuildSkillEffectForStatType(420);
								}
								else if (System.Array.IndexOf(waterDragons, group) != -1)
								{
									// Cooldown redux for water battlepets
									coolDownSeconds -= coolDownSeconds * RxGuildSkillManager.instance.GetGuildSkillEffectForStatType(421);
								}
								else if (System.Array.IndexOf(natureDragons, group) != -1)
								{
									// Cooldown redux for nature battlepets
									coolDownSeconds -= coolDownSeconds * RxGuildSkillManager.instance.GetGuildSkillEffectForStatType(422);
								}
								else if (System.Array.IndexOf(lightDragons, group) != -1)
								{
									// Cooldown redux for light battlepets
									coolDownSeconds -= coolDownSeconds * RxGuildSkillManager.instance.GetGuildSkillEffectForStatType(423);
								}
								else if (System.Array.IndexOf(shadowDragons, group) != -1)
								{
									// Cooldown redux for shadow battlepets
									coolDownSeconds -= coolDownSeconds * RxGuildSkillManager.instance.GetGuildSkillEffectForStatType(424);
								}
							}

							// The reduced seconds are converted to an int before formatting with
							// preset 11.
							m_cooldownLabel.SetLocaleId("battlepet_summon_cooldown_value", new Array(RxLocalizedDate.SecondsFormattedWithPreset(PlayScript.DynamicRuntime.PSConverter.ToInt(coolDownSeconds), 11)));
						}
						else
						{
							// While cooling down, the label shows the time still remaining
							// instead.
							m_cooldownLabel.SetLocaleId("battlepet_summon_available_value", new Array(RxLocalizedDate.SecondsFormattedWithPreset(PlayScript.DynamicRuntime.PSConverter.ToInt(remainingTime), 11)));
						}
					}
					else 
					{
						m_cooldownLabel.visible = false;
					}
				}
				
				// The row is usable only with no cooldown left and a failure reason of 0; this
				// replaces the state set in UpdateDisplayState.
				Boolean enabled = !isCooldown && failureReason == 0;
				
				if (m_summonButton != null)
				{
					m_summonButton.enabled = enabled;
				}
				
				SetEnabled(enabled, true);
				
				if (m_contentsContainer != null)
				{
					if (enabled)
					{
						// Both colour matrices are added or removed together, so a disabled row is
						// both grey and darkened.
						m_contentsContainer.RemoveColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
						m_contentsContainer.RemoveColorMatrix(RxColorMatrixConstants.DARK_TRANSFORM);
					}
					else
					{
						m_contentsContainer.AddColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
						m_contentsContainer.AddColorMatrix(RxColorMatrixConstants.DARK_TRANSFORM);
					}
				}
				
				if (m_requiredLevelLabel != null)
				{
					if (failureReason == 8)
					{
						int level = battlePetsCSV.GetColInt("level", m_csvRow);
						// The required level shown is capped at the hero's max level: a CSV level
						// of 60 with a max level of 50 shows 50.
						int max = RxMath.MinInt(level, RxHero.GetMaxLevel());
						
						m_requiredLevelLabel.SetLocaleId("battlepet_summon_required_level", new Array(max));
						m_requiredLevelLabel.visible = true;
					}
					else
					{
						m_requiredLevelLabel.visible = false;
					}
				}
				
				// A disabled row stays on the cooldown ticker only while it has a stage; once
				// enabled, or when removed from the stage, it leaves the ticker.
				if (enabled)
				{
					// remove ourselves from the cooldown ticker
					RxUI.RemoveElementFromUpdateQueue(this);
				}
				else if (this.stage != null)
				{
					// add ourselves to cooldown ticker
					RxUI.AddElementToUpdateQueue(this);
				}
			}
		}
		
		//----------------------------------------------------------------------
		protected virtual void OnSummonButtonClicked()
		{
			if (m_csvRow != -1)
			{
				if (RxBattlePetsManager.instance.GetNumPetActors() == 0)
				{
					// no pets are active, just request a new one
					RequestSummon();
				}
				else
				{
					// request confirmation to dismiss old pet and replace
					if (s_summonConfirmDialog == null)
					{
						// The dialog is created once and shared; its result goes to the renderer
						// that opened it.
						s_summonConfirmDialog = new RxAlert();
						s_summonConfirmDialog.SetTitleId("battlepet_summon_replace_confirmation_title");
						
						s_summonConfirmDialog.SetMessageId("battlepet_summon_replace_confirmation_message");
						s_summonConfirmDialog.ConfigureButtonVisiblity(true, true, false, true);
						
						s_summonConfirmDialog.SetButtonClickCallback(this.OnSummonConfirmButtonClicked);
						s_summonConfirmDialog.Show();
					}		
				}
			}
		}
		
		//----------------------------------------------------------------------
		protected virtual void OnSummonConfirmButtonClicked(RxAlert dialog, uint result)
		{
			// A result of 0 confirms the replacement. Any result closes the dialog and clears the
			// shared field, so a later click can open a new one.
			if (result == 0)
			{
				RequestSummon();
			}
			
			if (s_summonConfirmDialog != null)
			{
				s_summonConfirmDialog.Hide();
				s_summonConfirmDialog = null;
			}
			else 
			{
				RxLog.Error("missing dialog in summmon confirm callback");
			}
		}
		
		//----------------------------------------------------------------------
		protected virtual void RequestSummon()
		{
			RxAssetCSV battlePetsCSV = RxGlobalAssets.s_battlePetsCSV;
			
			String group = battlePetsCSV.GetColString("group", m_csvRow);
			
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (hero != null)
			{
				// The response comes back through OnSummonResponseEvent, which is passed to the
				// hero with the request.
				hero.RequestSummonPet(group, this.OnSummonResponseEvent);
			}
		}
		
		//----------------------------------------------------------------------
		protected virtual void OnSummonResponseEvent(RxBattlePetsEvent evt)
		{
			// After a response the row is re-evaluated, so the new cooldown and failure reason are
			// shown.
			this.UpdateCooldown();
			
			// clean up the one time listener
			RxBattlePetsManager.instance.removeEventListener("summonResponse", new Action<RxBattlePetsEvent>(this.OnSummonResponseEvent));
		}
		
		//----------------------------------------------------------------------
		public virtual void OnHeroLevelUp(RxHeroEvent evt)
		{
			// Level-ups of other heroes are ignored; only the local hero's level affects this row.
			if(!evt.hero.IsLocalHero()) { return; }
			this.UpdateCooldown();
		}
	}
}
