using System;
using _root;
using engine.asset;
using flash.events;
using game.asset;
using game.battlepets;
using game.inventory;
using game.localization;
using game.messages.battlepets;
using game.scene;
using game.ui.data;
using game.ui.utils;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.battlepets
{
	/// <summary>
	/// Details of one pet: name, quality, icon, level and XP bar, its stats and skills, and the
	/// evolution and fusion views that act on it. When the server sends the pets' state again the
	/// shown pet is refreshed; XP it gained fills the bar, level by level, before the new state is
	/// shown.
	/// </summary>
	public class RxBattlePetsInfoPanel : RxPanel
	{
		/// <summary>
		/// Stat rows shown for every pet, by the pet's stat index.
		/// </summary>
		private const int NUM_STATS = 4;

		protected RxTextLabel m_nameLabel;
		protected RxTextLabel m_levelLabel;
		protected RxTextLabel m_qualityLabel;
		protected RxBitmap m_icon;
		protected RxBitmap m_qualityBanner;
		protected RxProgressBar m_xpBar;
		protected RxDataGrid m_statsGrid;
		protected RxDataGrid m_skillsGrid;
		protected RxBattlePetsInfoEvolutionView m_evolutionView;
		protected RxBattlePetsInfoFusionView m_fusionView;

		private RxBattlePets_PetState m_petState;
		private string m_petGroup;
		private Vector<XpBarAnimationData> m_xpBarAnimations = new Vector<XpBarAnimationData>();
		private bool m_animatingXpBar;
		/// <summary>
		/// Counts stopped animations, so a step still waiting on its delay from an earlier
		/// animation does nothing.
		/// </summary>
		private int m_xpBarAnimationId;

		public RxBattlePetsInfoPanel() : base("battlepet_pet_info", null, false, 0u)
		{
			transformCenter = "center";
			mouseChildren = true;
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			switch (name)
			{
				case "nameLabel":
					m_nameLabel = element as RxTextLabel;
					break;
				case "levelLabel":
					m_levelLabel = element as RxTextLabel;
					break;
				case "qualityLabel":
					m_qualityLabel = element as RxTextLabel;
					break;
				case "icon":
					m_icon = element as RxBitmap;
					break;
				case "qualityBanner":
					m_qualityBanner = element as RxBitmap;
					break;
				case "xpBar":
					m_xpBar = element as RxProgressBar;
					break;
				case "statsGrid":
					m_statsGrid = element as RxDataGrid;
					// A stat row takes the pet's group when it is made, before the grid sets its data (the stat index).
					m_statsGrid.SetCellClassInitializer(new Action<RxUI3DElement, int>((cell, index) => (cell as RxBattlePetsStatRenderer).SetGroup(m_petGroup)));
					break;
				case "skillsGrid":
					m_skillsGrid = element as RxDataGrid;
					break;
				case "evolutionView":
					m_evolutionView = element as RxBattlePetsInfoEvolutionView;
					break;
				case "fusionView":
					m_fusionView = element as RxBattlePetsInfoFusionView;
					break;
				default:
					base.OnSkinPartAdded(name, element);
					break;
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				UpdateDisplay();
			}
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			RxBattlePetsManager.instance.addEventListener("stateReceived", new Action<Event>(OnPetStateReceived), false, 0, false);
		}

		protected override void OnRemovedFromStage()
		{
			RxBattlePetsManager.instance.removeEventListener("stateReceived", new Action<Event>(OnPetStateReceived), false);
			StopXpBarAnimation();
			base.OnRemovedFromStage();
		}

		/// <summary>
		/// Shows petState; a null state leaves the panel as it is.
		/// </summary>
		public virtual void SetPetState(RxBattlePets_PetState petState)
		{
			if (petState == null)
			{
				return;
			}
			StopXpBarAnimation();
			m_petState = petState;
			m_petGroup = RxGlobalAssets.s_battlePetsCSV.GetColString("group", petState.csvRow);
			UpdateDisplay();
		}

		private void OnPetStateReceived(Event @event)
		{
			if (m_petGroup == null)
			{
				return;
			}
			RxBattlePets_PetState newState = RxBattlePetsManager.instance.GetPet(m_petGroup);
			if (newState == null)
			{
				return;
			}
			RxBattlePets_PetState oldState = m_petState;
			m_petState = newState;
			if (m_childrenCreated && m_xpBar != null && oldState != null)
			{
				QueueXpBarAnimation(oldState, newState);
			}
			UpdateDisplay();
		}

		private int GetLevel(RxBattlePets_PetState petState)
		{
			return RxGlobalAssets.s_battlePetsCSV.GetColInt("level", petState.csvRow);
		}

		/// <summary>
		/// The bar runs from 0 to the XP the next level needs; a maxed pet shows it full.
		/// </summary>
		private double GetXpBarMax()
		{
			double needed = RxBattlePetsManager.instance.XPNeededForNextLevel(m_petGroup);
			return needed > 0 ? m_petState.currentXP + needed : m_petState.currentXP;
		}

		/// <summary>
		/// A gain within the level fills the bar to the new XP; each level gained first fills the
		/// bar to its end.
		/// </summary>
		private void QueueXpBarAnimation(RxBattlePets_PetState oldState, RxBattlePets_PetState newState)
		{
			int oldLevel = GetLevel(oldState);
			int newLevel = GetLevel(newState);
			if (newLevel == oldLevel && newState.currentXP <= oldState.currentXP)
			{
				return;
			}
			for (int level = oldLevel; level < newLevel; level++)
			{
				XpBarAnimationData fill = new XpBarAnimationData();
				fill.petLevelAtComplete = level + 1;
				fill.maxValue = m_xpBar.maxValue;
				fill.targetValue = m_xpBar.maxValue;
				m_xpBarAnimations.push(fill);
			}
			XpBarAnimationData last = new XpBarAnimationData();
			last.petLevelAtComplete = newLevel;
			last.maxValue = GetXpBarMax();
			last.targetValue = newState.currentXP;
			m_xpBarAnimations.push(last);
			if (!m_animatingXpBar)
			{
				PlayNextXpBarAnimation();
			}
		}

		private void PlayNextXpBarAnimation()
		{
			if (m_xpBarAnimations.length == 0)
			{
				m_animatingXpBar = false;
				return;
			}
			m_animatingXpBar = true;
			XpBarAnimationData step = m_xpBarAnimations.shift();
			if (m_xpBar.value >= step.maxValue || m_xpBar.maxValue != step.maxValue)
			{
				// A new level starts the bar again from empty.
				m_xpBar.maxValue = step.maxValue;
				m_xpBar.value = 0;
			}
			m_xpBar.AnimateToValue(step.targetValue, step.duration);
			if (m_levelLabel != null)
			{
				m_levelLabel.text = RxLocalizationManager.FormatNumber(step.petLevelAtComplete);
			}
			int animationId = m_xpBarAnimationId;
			engine.tween.Tween.delayedCall(step.duration, new Action(() =>
			{
				if (animationId == m_xpBarAnimationId)
				{
					PlayNextXpBarAnimation();
				}
			}), null);
		}

		private void StopXpBarAnimation()
		{
			m_xpBarAnimations.length = 0;
			m_xpBarAnimationId++;
			m_animatingXpBar = false;
		}

		protected virtual void UpdateDisplay()
		{
			if (!m_childrenCreated || m_petState == null)
			{
				return;
			}
			RxAssetCSV battlePetsCSV = RxGlobalAssets.s_battlePetsCSV;
			int level = GetLevel(m_petState);
			string quality = battlePetsCSV.GetColString("quality", m_petState.csvRow);
			if (m_nameLabel != null)
			{
				m_nameLabel.SetLocaleId(battlePetsCSV.GetColString("displayName", m_petState.csvRow));
			}
			if (m_levelLabel != null && !m_animatingXpBar)
			{
				// Level 0 is an unhatched pet, which has no level to show.
				m_levelLabel.visible = level > 0;
				m_levelLabel.text = RxLocalizationManager.FormatNumber(level);
			}
			if (m_qualityLabel != null)
			{
				string locId = RxInventoryUtils.GetLocIdForQualityIdentifier(quality);
				m_qualityLabel.visible = locId != null;
				if (locId != null)
				{
					m_qualityLabel.SetLocaleId("battlepet_list_quality_format", new _root.Array(locId));
					m_qualityLabel.StyleForItemQuality(quality);
				}
			}
			if (m_qualityBanner != null)
			{
				m_qualityBanner.SetColorTransform(RxUIColorUtils.GetItemBannerColorTransformForQuality(quality));
			}
			if (m_icon != null)
			{
				m_icon.SetUrl(RxItemPackageAsset.GetInventoryImageUrlFromIconName(battlePetsCSV.GetColString("icon", m_petState.csvRow), true));
			}
			if (m_xpBar != null && !m_animatingXpBar)
			{
				m_xpBar.maxValue = GetXpBarMax();
				m_xpBar.value = m_petState.currentXP;
			}
			if (m_statsGrid != null)
			{
				Vector<object> stats = new Vector<object>();
				for (int statType = 0; statType < NUM_STATS; statType++)
				{
					stats.push(statType);
				}
				m_statsGrid.SetDataProvider(new RxArrayCollection(stats));
				for (int i = 0; i < NUM_STATS; i++)
				{
					RxBattlePetsStatRenderer renderer = m_statsGrid.GetCellForIndex(i) as RxBattlePetsStatRenderer;
					if (renderer != null)
					{
						renderer.SetGroup(m_petGroup);
					}
				}
			}
			if (m_skillsGrid != null)
			{
				m_skillsGrid.SetDataProvider(new RxArrayCollection(m_petState.skills));
			}
			if (m_evolutionView != null)
			{
				m_evolutionView.SetPetState(m_petState);
			}
			if (m_fusionView != null)
			{
				m_fusionView.SetGroup(m_petGroup);
			}
			InvalidateBounds();
		}
	}
}
