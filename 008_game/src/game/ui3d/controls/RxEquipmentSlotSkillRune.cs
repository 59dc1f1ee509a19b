/*
 * Shows a skill rune equipment slot as a skill icon with a skill tooltip instead of the usual
 * equipment look. The base slot's display updates, for a filled or an empty slot, and calls to
 * SetBaseSkillName all end in UpdateSkillIconAndTooltip, which works from the base skill name the
 * owner sets. The equipment tooltip hooks do nothing here, so only the skill tooltip set there is
 * used. Enabled state is recomputed from state and config flags and from any inventory drag, and
 * each enabled update ends by refreshing the highlight.
 */
namespace game.ui3d.controls
{
	using _root;

	using engine.social;

	using game.actor;
	using game.asset;
	using game.inventory;
	using game.network;
	using game.ui3d.core;
	using game.ui3d.graphics.utils;
	using game.ui3d.inventory;
	using game.ui3d.skills;

	public class RxEquipmentSlotSkillRune : RxEquipmentSlot
	{
		public RxEquipmentSlotSkillRune(string xflFileName = null, string symbolName = null, uint flags = 0U) : base(xflFileName, symbolName, flags)
		{
			// The equipment tooltip is turned off because the slot's tooltip is a skill tooltip
			// built in UpdateSkillIconAndTooltip.
			m_useEquipmentTooltip = false;
		}
		
		/// <summary>
		/// The icon and lock label are not passed to the base class and start hidden. The icon
		/// appears only once SetSkillIcon gets a URL, and the label only after SetLevelLocked.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "skillIcon")
			{
				m_skillIcon = element as RxBitmap;
				m_skillIcon.visible = false;
			}
			else if (name == "abilityLockedLabel")
			{
				m_levelLockLabel = element as RxTextLabel;
				m_levelLockLabel.visible = false;
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}

		protected override void UpdateDisplayForItemRecord()
		{
			base.UpdateDisplayForItemRecord();
			this.UpdateSkillIconAndTooltip();
		}

		protected override void UpdateDisplayStateForEmptySlot()
		{
			base.UpdateDisplayStateForEmptySlot();
			this.UpdateSkillIconAndTooltip();
		}

		public virtual void SetBaseSkillName(string name)
		{
			m_baseSkillName = name;
			this.UpdateSkillIconAndTooltip();
		}

		/// <summary>
		/// Greys the icon and shows the level text; for example, level 10 is passed as the single
		/// parameter of skill_label_level.
		/// </summary>
		public virtual void SetLevelLocked(int level)
		{
			if (m_skillIcon != null)
			{
				m_skillIcon.AddColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
			}
			if (m_levelLockLabel != null)
			{
				m_levelLockLabel.SetLocaleId("skill_label_level", new Array(new object[]{level}), false);
				m_levelLockLabel.visible = true;
			}
		}
		
		/// <summary>
		/// An icon URL is looked up by base skill name only when the slot holds no skill rune
		/// record, and a record that is not a skill rune is first logged with the cell index. With
		/// no URL the icon keeps its current image. The tooltip is rebuilt on every call.
		/// </summary>
		private void UpdateSkillIconAndTooltip()
		{
			string url = null;
			if (m_itemRecord != null && m_itemRecord.IsSkillRune())
			{
				url = null;
			}
			else
			{
				if (m_itemRecord != null)
				{
					engine.core.RxLog.Error(
							"item in skill rune equipment slot is not a skill rune!",
							new Object(new string[]{"equipmentSlot"}, new object[]{this.GetCellIndex()}));
				}
				
				if (m_baseSkillName != null)
				{
					url = RxGlobalAssets.s_skillsCSV.GetMappedString("icon", m_baseSkillName);
				}
			}
			
			if (url != null)
			{
				this.SetSkillIcon(url, false);
			}
			
			int skillId = RxAbilities.SkillNameToId(m_baseSkillName);
			
			Object skillTooltipParams = new Object(
					new string[]{"skillId", "showUpgrade"}, 
					new object[]{skillId, false});

			this.SetTooltip(skillTooltipParams,
			                "top", null, typeof(RxSkillTooltip), "skilltooltip", null, 8, 0.0, 0U);
		}

		public virtual void SetSkillIcon(string url, bool supportsHiRes = false)
		{
			if (m_skillIcon != null)
			{
				m_skillIcon.SetUrl(url, supportsHiRes);
				m_skillIcon.visible = true;
			}
		}
		
		protected override void SetupTooltip()
		{
			// Handled above
		}

		protected override bool ShowTooltipPanel()
		{
			return false;
		}

		protected override void HideTooltipPanel()
		{
			// nothing
		}
		
		protected override RxEquipmentTooltip GetComparisonTooltipForIndex(int i)
		{
			return null;
		}

		protected override void RemoveStageRemovalListeners()
		{
			// nothing
		}

		protected override RxTooltipBase GetSlotToolTip()
		{
			return null;
		}

		protected override void SetSlotToolTip(RxTooltipBase value)
		{
			// nothing
		}
		
		protected override void UpdateEnabledState()
		{
			// Starts enabled only when state bit 1 is clear. An inventory drag outside inventory
			// type 5 then enables the slot only for an item it can equip; otherwise the highlight
			// condition decides, and -1 means there is no condition.
			bool newEnabled = (m_stateFlags & 1U) == 0;
			bool enableHiddenIcon = false;
			if (newEnabled)
			{
				if (m_inventoryType != 5 && 
						Rx3DDragManager.IsDragging("inventory"))
				{
					if (!this.CanEquipItemRecordInThisSlot(Rx3DDragManager.GetDragData() as RxItemRecord))
					{
						newEnabled = false;
					}
				}
				else if (m_highlightCondition == -1)
				{
					newEnabled = true;
				}
				else
				{
					newEnabled = this.ItemSatisfiesHighlightCondition(true);
				}
			}

			// Mouse input follows the computed state only while the slot itself is enabled.
			if (this.IsEnabled())
			{
				this.mouseEnabled = newEnabled;
				this.mouseChildren = newEnabled;
			}
			
			if (m_iconContainer != null)
			{
				// The icon is greyed for a held item that is disabled or has state flag 16, or
				// when config flag 4096 is set. Config flag 8192 turns adding the darkening into
				// removing it.
				enableHiddenIcon = m_itemRecord != null && !newEnabled || 
						m_itemRecord != null && this.IsStateFlagSet(16U) || 
						this.IsConfigFlagSet(4096U);
				if (!newEnabled || enableHiddenIcon)
				{
					if (this.IsConfigFlagSet(8192U))
					{
						m_iconContainer.RemoveColorMatrix(RxColorMatrixConstants.MORE_DARK_TRANSFORM);
					}
					else
					{
						m_iconContainer.AddColorMatrix(RxColorMatrixConstants.MORE_DARK_TRANSFORM);
					}
					
					if (!newEnabled)
					{
						m_iconContainer.alpha = 0.5;
					}
					else
					{
						m_iconContainer.alpha = 1;
					}
					m_iconContainer.AddColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
				}
				else
				{
					m_iconContainer.RemoveColorMatrix(RxColorMatrixConstants.MORE_DARK_TRANSFORM);
					m_iconContainer.RemoveColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
					m_iconContainer.alpha = 1;
				}
			}
			
			this.UpdateHighlightState();
		}

		/// <summary>
		/// Precedence: dragging an item this slot can equip shows the highlight. A set condition
		/// that fails hides it. Otherwise it shows for a met condition, on hover unless config flag
		/// 8 is set, or for a new item when config flag 128 is set.
		/// </summary>
		protected override void UpdateHighlightState()
		{
			bool itemSatisfiesHighlightCondition = this.ItemSatisfiesHighlightCondition(false);
			bool dragging = Rx3DDragManager.IsDragging("inventory");
			bool showHighlightOnHover = !this.IsConfigFlagSet(8U);
			bool showNewHighlight = this.IsConfigFlagSet(128U);
			bool showHighlightForAbility = false;
			if (dragging)
			{
				// Drag highlighting applies only to the local hero's own equipment inventory.
				RxHero hero = this.GetHero();
				if (hero != null && hero.IsLocalHero() && m_inventoryType == RxInventoryManager.GetLocalPlayerEquipmentInventoryType())
				{
					showHighlightForAbility = 
							this.CanEquipItemRecordInThisSlot(
					    													Rx3DDragManager.GetDragData() as RxItemRecord);
				}
			}

			if (m_highlight != null)
			{
				if (showHighlightForAbility)
				{
					m_highlight.visible = true;
				}
				else if (!itemSatisfiesHighlightCondition && m_highlightCondition != -1)
				{
					m_highlight.visible = false;
				}
				else
				{
					m_highlight.visible = 
							itemSatisfiesHighlightCondition && this.ShouldShowHighlightForHighlightCondition() || 
							showHighlightOnHover && this.IsMouseOver() || 
							m_itemRecord != null && showNewHighlight && m_itemRecord.IsNew();
				}
			}
		}

		private RxBitmap m_skillIcon;

		private string m_baseSkillName;

		private RxTextLabel m_levelLockLabel;
	}
}
