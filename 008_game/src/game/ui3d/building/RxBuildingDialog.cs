/*
 * Shows a building's dialog from a layout file. As each named layout part arrives, it is kept in a
 * field and given its first visibility. Once all parts exist, the stats area is set up for
 * scrolling and RefreshDialogState fills the labels from m_building. Choosing another building in
 * the selection grid replaces m_building and refreshes again through SelectedBuildingDidChange,
 * which subclasses can extend. While on stage, the dialog listens to the building manager and
 * closes itself when building state is reset. The subclasses shown override OnSkinPartAdded and
 * call the base first.
 */
namespace game.ui3d.building
{
	using game.ui3d.controls;
	using engine.core;
	using flash.events;
	using game.scene;
	using engine.asset;
	using PlayScript;
	using _root;
	using Number = _root.Number;
	using flash.geom;
	using game.building;
	using game.inventory;
	using game.managers;
	using game.messages.platform;
	using game.network;
	using game.ui;
	using game.ui.data;
	using game.ui.events;
	using game.ui3d.core;
	
	public class RxBuildingDialog : RxDialog
	{
		#region Protected MemberVariables

		/// <summary>
		/// The building whose data the dialog shows. It is replaced when the grid selection
		/// changes, and every refresh reads from it anew.
		/// </summary>
		protected RxBuilding m_building;

		protected RxTextLabel m_titleLabel;

		protected RxTextLabel m_singleBuildingLevelLabel;

		protected RxBitmap m_buildingPortrait;

		protected RxTextLabel m_workerNameLabel;

		protected RxBuildingSelectionView m_buildingSelectionView;

		protected RxTextLabel m_upgradingUnlocksLabel;

		protected RxBuildingUpgradingUnlocksView m_upgradingUnlocksView;

		protected RxBuildingUpgradeStatDisplay m_capacityDisplay;

		protected RxBuildingUpgradeStatDisplay m_productionDisplay;

		protected RxBuildingUpgradeStatDisplay m_protectionDisplay;

		protected RxBuildingUpgradeStatDisplay m_timedBonusDisplay;

		protected RxUIElementContainer m_statsScrollView;

		protected RxUIElementContainer m_statsContainer;

		protected RxUI3DElement m_statsClipRect;

		protected RxScrollBarBase m_statsScrollBar;

		protected RxTextLabel m_tipText;

		/// <summary>
		/// Storage display parts keyed by the text after the last underscore in their part name.
		/// AddSkinPartToSkinPartArray fills it, and all entries are hidden once children are
		/// created.
		/// </summary>
		protected Array m_storageDisplays;
		#endregion

		public RxBuildingDialog( RxBuilding building, string xflFileName, string symbolName ) : base(null, null, false, 0u)
		{
			m_storageDisplays = new Array();
			m_building = building;
			// The layout is made once the building is set: its parts read it, and a layout already loaded adds them at once.
			CreateFromXFL(xflFileName, symbolName);
		}

		#region Protected Methods

		/// <summary>
		/// Runs for each layout part handed in by name. A known name stores the part in its field,
		/// and every part, known or not, is then offered to the storage display array.
		/// </summary>
		protected override void OnSkinPartAdded( string name, RxUI3DElement element )
		{
			base.OnSkinPartAdded(name, element);
			if (name == "dialogTitle")
			{
				m_titleLabel = element as RxTextLabel;
			}
			else if (name == "buildingSelectionView")
			{
				m_buildingSelectionView = element as RxBuildingSelectionView;
				// The selection view lists the buildings of this building's group, and its grid's
				// selection events drive OnSelectedBuildingChanged.
				m_buildingSelectionView.SetBuildingGroup(m_building.GetBuildingGroup());
				m_buildingSelectionView.GetBuildingsDataGrid().addEventListener("RxSelectionChanged", OnSelectedBuildingChanged, false, 0, true);
			}
			else if (name == "singleBuildingLevelLabel")
			{
				m_singleBuildingLevelLabel = element as RxTextLabel;
			}
			else if (name == "workerNameLabel")
			{
				m_workerNameLabel = element as RxTextLabel;
				// Stays hidden until RefreshDialogState finds a non-empty worker locale id for a
				// grouped building.
				m_workerNameLabel.visible = false;
			}
			else if (name == "buildingPortrait")
			{
				m_buildingPortrait = element as RxBitmap;
			}
			else if (name == "statsClipRect")
			{
				m_statsClipRect = element;
			}
			else if (name == "statsScrollView")
			{
				m_statsScrollView = element as RxUIElementContainer;
				// Excluded from bounds so the scrolled stats content is not counted in the
				// dialog's measured size.
				m_statsScrollView.includeInBounds = false;
			}
			else if (name == "statsScrollBar")
			{
				m_statsScrollBar = element as RxScrollBarBase;
			}
			else if (name == "capacityDisplay")
			{
				m_capacityDisplay = element as RxBuildingUpgradeStatDisplay;
				// Capacity and production displays are shown only for buildings that can generate
				// collectible resources.
				m_capacityDisplay.visible = m_building.CanGenerateCollectibleResources();
			}
			else if (name == "productionDisplay")
			{
				m_productionDisplay = element as RxBuildingUpgradeStatDisplay;
				m_productionDisplay.visible = m_building.CanGenerateCollectibleResources();
			}
			else if (name == "upgradingUnlocksView")
			{
				m_upgradingUnlocksView = element as RxBuildingUpgradingUnlocksView;
			}
			else if (name == "upgradingUnlocksLabel")
			{
				m_upgradingUnlocksLabel = element as RxTextLabel;
				// RefreshDialogState shows it again when upgrading unlocks other buildings.
				element.visible = false;
			}
			else if (name == "protectionDisplay")
			{
				m_protectionDisplay = element as RxBuildingUpgradeStatDisplay;
				m_protectionDisplay.visible = false;
			}
			else if (name == "timedBonusDisplay")
			{
				m_timedBonusDisplay = element as RxBuildingUpgradeStatDisplay;
				// Shown by RefreshDialogState only when the timed bonus manager has a state for
				// this building and level.
				m_timedBonusDisplay.visible = false;
			}
			else if (name == "tipText")
			{
				m_tipText = element as RxTextLabel;
				m_tipText.visible = false;
			}
				else if (name == "statsContainer")
				{
					m_statsContainer = element as RxUIElementContainer;
					// The vertical gap between stats rows is 5 on non-mobile targets and 2.5 on
					// mobile.
					m_statsContainer.GetLayout().SetVerticalGap(!RxTarget.IsMobile() ? 5 : 2.5);
				}
			// Every part, including those matched above, goes through the prefix check. Only names
			// starting with storageDisplay and containing an underscore are stored.
			AddSkinPartToSkinPartArray(name, element, "storageDisplay", "_", m_storageDisplays);
			// Runs for every part added, so the back key is enabled whatever the layout holds.
			SetBackKeyEnabled(true);
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			// Paired with the removal in OnRemovedFromStage, so the dialog reacts to state resets
			// only while on stage.
			RxBuildingManager.instance.addEventListener("buildingStateReset", OnBuildingStateReset, false, 0, false);
			// Opening the dialog for a building whose upgrade has finished clears the manager's
			// completed flag for it.
			if (m_building != null && m_building.IsUpgradeComplete())
			{
				RxBuildingManager.instance.ClearUpgradeCompletedFlag(m_building);
			}
		}

		protected override void OnRemovedFromStage()
		{
			RxBuildingManager.instance.removeEventListener("buildingStateReset", OnBuildingStateReset, false);
			base.OnRemovedFromStage();
		}

		/// <summary>
		/// Stores a part in the array under the text after the last delimiter when its name begins
		/// with the prefix. Example: storageDisplay_2, with prefix storageDisplay and delimiter
		/// underscore, splits into storageDisplay and 2, so entry 2 is set. A bare storageDisplay
		/// splits into one piece and is skipped. A repeated suffix overwrites the earlier part.
		/// </summary>
		protected virtual void AddSkinPartToSkinPartArray( string name, RxUI3DElement element, string elementPrefix, string indexDelimiter, Array array )
		{
			if (String.indexOf(name, elementPrefix, 0) == 0)
			{
				Array split = String.split(name, indexDelimiter, int.MaxValue);
				if (split.length > 1)
				{
					array[split[split.length - 1]] = element;
				}
			}
		}

		/// <summary>
		/// The scrolling and display setup runs only on success, but RefreshDialogState is called
		/// either way and checks m_childrenCreated itself.
		/// </summary>
		protected override void OnChildrenCreated( bool success )
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				if (m_closeButton != null)
				{
					m_closeButton.SetCallback(Hide);
				}
				if (m_titleLabel != null)
				{
					m_titleLabel.SetLocaleId(m_building.GetBuildingTitleLocaleId());
				}
				// The clip rect part serves only as a size template. Its width and height become
				// the scroll viewport, and then the part is taken out of the layout and the field
				// is cleared.
				Rectangle clipRect = null;
				if (m_statsClipRect != null)
				{
					clipRect = new Rectangle(0, 0, m_statsClipRect.width, m_statsClipRect.height);
					m_statsClipRect.removeFromParent();
					m_statsClipRect = null;
				}
				if (clipRect != null && m_statsScrollView != null)
				{
					m_statsScrollView.EnableScrolling(clipRect.width, clipRect.height);
				}
				if (m_statsScrollBar != null && m_statsScrollView != null)
				{
					m_statsScrollView.SetScrollBarComponent(m_statsScrollBar, false);
				}
				// Every collected storage display starts hidden.
				RxBuildingUpgradeStatDisplay required = null;
				var storageDisplayEnumerator = Array.GetValueEnumerator(m_storageDisplays);
				while (storageDisplayEnumerator.MoveNext())
				{
					required = storageDisplayEnumerator.Current as RxBuildingUpgradeStatDisplay;
					required.visible = false;
				}
				if (m_upgradingUnlocksView != null)
				{
					m_upgradingUnlocksView.SetBuilding(m_building);
				}
			}
			RefreshDialogState();
		}

		private void OnSelectedBuildingChanged( RxUISelectionEvent @event )
		{
			// The grid's selected data is a building id. The building found for it replaces
			// m_building before the unlocks view and the rest of the dialog are updated.
			m_building = RxBuildingManager.instance.GetBuildingWithId(m_buildingSelectionView.GetBuildingsDataGrid().GetSelectedData() as string);
			if (m_upgradingUnlocksView != null)
			{
				m_upgradingUnlocksView.SetBuilding(m_building);
			}
			SelectedBuildingDidChange();
		}

		/// <summary>
		/// Hook for subclasses to react to a new selection; by default it just refreshes.
		/// </summary>
		protected virtual void SelectedBuildingDidChange()
		{
			RefreshDialogState();
		}

		/// <summary>
		/// Redraws every building-dependent part from m_building. Calls made before children are
		/// created leave the dialog untouched.
		/// </summary>
		protected virtual void RefreshDialogState()
		{
			if (m_childrenCreated)
			{
				if (m_singleBuildingLevelLabel != null)
				{
					m_singleBuildingLevelLabel.SetLocaleId("building_label_level", new Array(Number.toString(m_building.GetLevel())));
				}
				if (m_buildingPortrait != null)
				{
					// Buildings in a group show the worker's large portrait; others show the
					// building portrait.
					if (m_building.GetBuildingGroup() != null)
					{
						m_buildingPortrait.SetUrl(m_building.GetBuildingWorkerPortraitLargeURL());
					}
					else
					{
						m_buildingPortrait.SetUrl(m_building.GetPortraitURL());
					}
				}
				if (m_workerNameLabel != null && m_building.GetBuildingGroup() != null)
				{
					string buildingWorkerLocaleId = m_building.GetBuildingWorkerLocaleId();
					// The worker label is shown only for a non-empty locale id; otherwise it keeps
					// its current visibility.
					if (buildingWorkerLocaleId != null && String.get_length(buildingWorkerLocaleId) > 0)
					{
						m_workerNameLabel.SetLocaleId(buildingWorkerLocaleId);
						m_workerNameLabel.visible = true;
					}
				}
				// The unlocks label and view appear together, and only when upgrading this
				// building unlocks at least one other building.
				bool unlocksBuildings = m_building.GetBuildingIdsUnlockedByUpgrading().length != 0;
				if (m_upgradingUnlocksLabel != null)
				{
					m_upgradingUnlocksLabel.visible = unlocksBuildings;
				}
				if (m_upgradingUnlocksView != null)
				{
					m_upgradingUnlocksView.visible = unlocksBuildings;
				}
				if (m_timedBonusDisplay != null)
				{
					// The bonus requirement id is the instance id and level joined by an
					// underscore; for example, instance id fishery at level 3 gives fishery_3.
					string id = m_building.GetInstanceId() + "_" + m_building.GetLevel();
					RxPlatform_TimedBonusState bonusStateForRequirement = RxTimedBonusManager.instance.GetBonusStateForRequirement("building", id);
					if (bonusStateForRequirement != null)
					{
						m_timedBonusDisplay.visible = true;
						m_timedBonusDisplay.SetTimedBonusStatData(bonusStateForRequirement.buffs, bonusStateForRequirement.nextBuffs);
					}
					else
					{
						m_timedBonusDisplay.visible = false;
					}
				}
			}
		}

		/// <summary>
		/// A reset of building state closes the dialog.
		/// </summary>
		protected virtual void OnBuildingStateReset( Event @event )
		{
			Hide(true);
		}

		#endregion

		/// <summary>
		/// The scroll view's layout is switched off while the dialog animates and back on in
		/// CleanUpAnimation. The unlocks view gets the same pair of calls.
		/// </summary>
		protected override void PrepareForAnimation()
		{
			if (m_statsScrollView != null)
			{
				m_statsScrollView.SetLayoutEnabled(false);
			}
			if (m_upgradingUnlocksView != null)
			{
				m_upgradingUnlocksView.PrepareForAnimation();
			}
		}

		protected override void CleanUpAnimation()
		{
			if (m_statsScrollView != null)
			{
				m_statsScrollView.SetLayoutEnabled(true);
			}
			if (m_upgradingUnlocksView != null)
			{
				m_upgradingUnlocksView.CleanUpAnimation();
			}
		}
	}
}
