/*
 * Renders one row of the fish storage list. SetData takes a fish item id and reads its amount,
 * limit and fusion XP. It uses the row's index and the fishery's level to decide whether the row
 * is unlocked and whether it matches the fishery's present level. Locked rows are darkened and
 * show the level that unlocks them. While on stage, the renderer sits in the UI update queue, and
 * each update rewrites the countdown to the next resource on the current-level row.
 */
namespace game.ui3d.building
{
	using game.ui3d.controls;
	using game.ui.core;
	using PlayScript.DynamicRuntime;
	using game.asset;
	using game.building;
	using game.network;
	using engine.asset;
	using game.inventory;
	using game.ui3d.core;
	using game.ui3d.graphics.utils;
	using engine.localization;
	using PlayScript;
	using _root;
	
	public class RxBuildingFishStorageRenderer : RxXFLElement
	{
		#region Private MemberVariables

		private RxEquipmentSlot m_icon;

		private RxTextLabel m_amountAndCapacityLabel;

		private RxTextLabel m_xpAmountLabel;

		private RxTextLabel m_capacityLabel;

		private RxTextLabel m_titleLabel;

		private RxTextLabel m_availableInLabel;

		private RxTextLabel m_availableCountDownLabel;

		private RxBitmap m_lockedIcon;

		private RxTextLabel m_unlocksAtLevelLabel;

		private RxBitmap m_lockedDarkeningLayer;
		#endregion

		public RxBuildingFishStorageRenderer( string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0 ) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}

		#region Protected Methods

		/// <summary>
		/// Fixed labels get their locale ids as soon as their part arrives; labels that depend on
		/// the data are only stored.
		/// </summary>
		protected override void OnSkinPartAdded( string name, RxUI3DElement element )
		{
			base.OnSkinPartAdded(name, element);
			if (name == "fishStorageEquipmentSlot")
			{
				m_icon = element as RxEquipmentSlot;
				m_icon.ConfigureFlags(16933);
				m_icon.SetAutoLayout(true);
			}
			else if (name == "capacityLabel")
			{
				m_capacityLabel = element as RxTextLabel;
				m_capacityLabel.SetLocaleId("building_label_fishCapacity");
			}
			else if (name == "amountAndCapacityLabel")
			{
				m_amountAndCapacityLabel = element as RxTextLabel;
			}
			else if (name == "xpLabel")
			{
				RxTextLabel label = element as RxTextLabel;
				label.SetLocaleId("building_label_fish_xp");
			}
			else if (name == "xpAmountLabel")
			{
				m_xpAmountLabel = element as RxTextLabel;
			}
			else if (name == "lockedIcon")
			{
				m_lockedIcon = element as RxBitmap;
			}
			else if (name == "unlocksAtLevelLabel")
			{
				m_unlocksAtLevelLabel = element as RxTextLabel;
			}
			else if (name == "titleLabel")
			{
				m_titleLabel = element as RxTextLabel;
			}
			else if (name == "xpGroup")
			{
				RxUIElementContainer container = element as RxUIElementContainer;
				container.GetLayout().SetHorizontalGap(2);
			}
			else if (name == "availableInLabel")
			{
				m_availableInLabel = element as RxTextLabel;
				m_availableInLabel.SetLocaleId("battlepet_summon_available_title");
			}
			else if (name == "availableCountdownLabel")
			{
				m_availableCountDownLabel = element as RxTextLabel;
			}
		}

		public override void SetData( object data )
		{
			// Color matrices are cleared first so a row reused for other data does not stay
			// darkened. Null or empty data changes nothing else.
			RemoveAllColorMatrices();
			string resourceId = data as string;
			if (!string.IsNullOrEmpty(resourceId))
			{
				double currentResourceAmount = RxBuildingManager.instance.GetCurrentResourceAmount(resourceId);
				bool isUnlocked = false;
				bool isCurrentLevel = false;
				RxBuilding buildingWithId = RxBuildingManager.instance.GetBuildingWithId("fishery");
				// Row index maps to fishery level: row 0 needs level 1.
				double requiredLevel = GetCellIndex() + 1;
				// Example: with the fishery at level 2, row 1 needs level 2, so it is unlocked and
				// current; row 2 needs level 3 and is locked. Without a fishery building, every
				// row counts as locked.
				if (buildingWithId != null)
				{
					isUnlocked = requiredLevel <= buildingWithId.GetLevel();
					isCurrentLevel = requiredLevel == buildingWithId.GetLevel();
				}
				if (m_icon != null)
				{
					RxItemRecord item = RxItemRecord.CreateFromObject(resourceId);
					// The slot item carries the amount held now, converted to an unsigned count.
					item.SetQuantity(PSConverter.ToUInt(currentResourceAmount));
					m_icon.SetHasPreviewInfo(false);
					m_icon.SetData(item);
					m_icon.SetTryToUsePreviewItemForTooltip(true);
				}
				if (m_xpAmountLabel != null)
				{
					// Fusion XP comes from the item table entry for this fish.
					double mappedInt = RxGlobalAssets.s_itemCSV.GetMappedInt("fusionXP", resourceId);
					m_xpAmountLabel.SetTextToFormattedInt(PSConverter.ToInt(mappedInt));
				}
				if (m_capacityLabel != null)
				{
					m_capacityLabel.visible = isUnlocked;
				}
				if (m_titleLabel != null)
				{
					m_titleLabel.SetLocaleId(RxInventoryUtils.GetItemDisplayNameId(resourceId));
				}
				if (m_amountAndCapacityLabel != null)
				{
					double resourceLimit = RxBuildingManager.instance.GetResourceLimit(resourceId);
					// The text gets the current amount and the limit as its two parameters.
					m_amountAndCapacityLabel.SetLocaleId("building_label_amountAndCapacity", new Array(currentResourceAmount, resourceLimit));
					m_amountAndCapacityLabel.visible = isUnlocked;
				}
				if (m_lockedIcon != null)
				{
					m_lockedIcon.visible = !isUnlocked;
				}
				if (m_unlocksAtLevelLabel != null)
				{
					m_unlocksAtLevelLabel.visible = !isUnlocked;
					// The parameters are the fishery's title locale id and the needed level, so
					// row index 2 reads as level 3.
					m_unlocksAtLevelLabel.SetLocaleId("building_label_unlocksAtFisheryLevel", new Array(RxBuildingManager.GetBuildingTitleLocaleIdForInstanceId("fishery"), requiredLevel));
				}
				if (!isUnlocked)
				{
					AddColorMatrix(RxColorMatrixConstants.DARK_TRANSFORM);
				}
				// Only the row for the fishery's present level shows the availability title and
				// countdown.
				if (m_availableInLabel != null)
				{
					m_availableInLabel.visible = isCurrentLevel;
				}
				if (m_availableCountDownLabel != null)
				{
					m_availableCountDownLabel.visible = isCurrentLevel;
				}
			}
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			// Joining the update queue makes Update run while on stage. The countdown is filled
			// right away so it is not blank until the first update.
			RxUI.AddElementToUpdateQueue(this);
			UpdateCountdownTimerLabel();
		}

		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RxUI.RemoveElementFromUpdateQueue(this);
		}

		public override void Update( double deltaTime )
		{
			base.Update(deltaTime);
			UpdateCountdownTimerLabel();
		}

		/// <summary>
		/// Recomputes the row's level from the cell index on each call and writes only on the
		/// current-level row. A time of zero or less shows two dashes.
		/// </summary>
		private void UpdateCountdownTimerLabel()
		{
			bool isCurrentLevel = false;
			RxBuilding buildingWithId = RxBuildingManager.instance.GetBuildingWithId("fishery");
			double rowLevel = GetCellIndex() + 1;
			if (buildingWithId != null)
			{
				isCurrentLevel = rowLevel == buildingWithId.GetLevel();
			}
			if (m_availableCountDownLabel != null && isCurrentLevel)
			{
				double timeLeftUntilNextResource = buildingWithId.GetTimeLeftUntilNextResource();
				if (timeLeftUntilNextResource > 0.0)
				{
					m_availableCountDownLabel.SetText(RxLocalizedDate.SecondsToLocalizedTimeString(PSConverter.ToUInt(timeLeftUntilNextResource), 3, 2));
				}
				else
				{
					m_availableCountDownLabel.SetText("--");
				}
			}
		}

		#endregion
	}
}
