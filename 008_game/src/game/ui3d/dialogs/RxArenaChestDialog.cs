/*
 * Shows an arena reward chest dialog that lists the items a mission grants in a centred grid, with
 * a title and a close button whose labels switch between preview and collect wording.
 * SetRewardData and SetIsPreviewMode can be called before the skin parts exist. In that case they
 * queue themselves with AddInternalInitCallback and run again once the children are created.
 * OnSkinPartAdded stores the title, grid and close button and gives them their starting labels,
 * and OnItemGridChildAdded configures each equipment slot the grid adds. Store updates are
 * switched off while the dialog is on stage and switched back on when it leaves.
 */
using game.messages.inventory;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui.data;
using game.ui.core;
using game.ui3d.events;
using flash.events;
using game.ui3d.hud;
using game.asset;
using game.inventory;
using game.network;
using game.ui3d.layouts;

using _root;

namespace game.ui3d.dialogs
{
	public class RxArenaChestDialog : RxDialog
	{
		/// <summary>
		/// Rebuilt from scratch on every SetRewardData call, so items from an earlier mission never
		/// carry over into the grid.
		/// </summary>
		protected Vector<RxInventory_ItemDescription> m_receivedItems;
        protected RxTextLabel m_titleField;
        protected RxDataGrid m_itemGrid;
		
		/// <summary>
		/// Chest artwork parts; the bitmaps below are filled only through OnChestSkinPartAdded, by
		/// matching part names.
		/// </summary>
		protected RxXFLElement m_chest;
		protected RxBitmap m_chestClosed;
		protected RxBitmap m_chestOpenBottom;
		protected RxBitmap m_chestOpenTop;
		protected RxBitmap m_flare1;
		protected RxBitmap m_flare2;
		protected RxBitmap m_flare3;

		/// <summary>
		/// By default the dialog loads its layout from the "arena_chest_open" skin; callers can
		/// pass another skin or symbol.
		/// </summary>
		public RxArenaChestDialog(string xflFileName = "arena_chest_open", 
								  string symbolName = null,
								  bool preloadBitmaps = false) : base(xflFileName, symbolName, preloadBitmaps)
		{
			// Puts the transform origin at the centre and turns on back-key handling for this
			// dialog.
			transformCenter = "center";
			SetBackKeyEnabled(true);
		}

		/// <summary>
		/// Runs once per named skin part; names not listed here are ignored. The title and close
		/// button start with the preview wording, and SetIsPreviewMode can change it later.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
        {
            if (name == "titleField")
            {
                m_titleField = element as RxTextLabel;
                m_titleField.SetLocaleId("dialog_arena_milestone_preview_title");
            }
            else if (name == "itemGrid")
            {
                m_itemGrid = element as RxDataGrid;
                m_itemGrid.GetLayout().align = "center";
                // Listens with a weak reference, so the listener alone does not keep the dialog
                // alive; it configures each cell as the grid creates it.
                m_itemGrid.addEventListener("childAdded", OnItemGridChildAdded, false, 0, true);
            }
            else if (name == "closeButton")
            {
                m_closeButton = element as RxButton;
                m_closeButton.SetLocaleId("dialog_arena_milestone_preview_close");
                m_closeButton.SetCallback(OnCloseButtonClicked);
            }
        } 
		
		protected virtual void OnChestSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "chestOpenBottom")
			{
				m_chestOpenBottom = element as RxBitmap;
			}
			else if (name == "chestOpenTop")
			{
				m_chestOpenTop = element as RxBitmap;
			}
			else if (name == "chestClosed")
			{
				m_chestClosed = element as RxBitmap;
			}
			else if (name == "flare1")
			{
				m_flare1 = element as RxBitmap;
			}
			else if (name == "flare2")
			{
				m_flare2 = element as RxBitmap;
			}
			else if (name == "flare3")
			{
				m_flare3 = element as RxBitmap;
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
		}
		
		protected virtual void OnChestInitialized(Event event_sic) 
		{
			m_chest.removeEventListener("RxInitialized", OnChestInitialized);
		}
		
		/// <summary>
		/// Only equipment-slot cells are configured; any other child type fails the cast and is
		/// left untouched.
		/// </summary>
		protected virtual void OnItemGridChildAdded(RxDataGridEvent event_sic)
		{
			RxEquipmentSlot slot = event_sic.child as RxEquipmentSlot;
			if(slot != null)
			{
				slot.ConfigureFlags(17188u);
				slot.SetTooltip();
			}
		}
		
		/// <summary>
		/// Leaving preview mode changes only the title; the close button keeps whatever label it
		/// already has.
		/// </summary>
		public virtual void SetIsPreviewMode(bool isPreview) {

            if (m_childrenCreated)
            {
                if (m_titleField != null)
                {
                    if (isPreview)
                    {
                        m_titleField.SetLocaleId("dialog_arena_milestone_preview_title");
                    }
                    else
                    {
                        m_titleField.SetLocaleId("dialog_arena_milestone_collect_title");
                    }
                }

                if (m_closeButton != null)
                {
                    if (isPreview)
                    {
                        m_closeButton.SetLocaleId("dialog_arena_milestone_preview_close");
                    }
                }
            }
            else
            {
                // The argument is packed into an array so the queued callback can replay this same
                // call once the skin parts exist.
                AddInternalInitCallback(SetIsPreviewMode, Array_fn.Array(isPreview));
            }
		}
		
		/// <summary>
		/// Looks up the mission's "rewardItems" entry in the mission CSV, parses it into item
		/// records and turns each record into an inventory item description for the grid. A missing
		/// or empty entry leaves the list empty, so the grid is given an empty collection.
		/// </summary>
		public virtual void SetRewardData(string missionName) {

			m_receivedItems = new Vector<RxInventory_ItemDescription>();
			string rewardString = RxGlobalAssets.s_missionCSV.GetMappedString("rewardItems", missionName);
			Vector<RxItemRecord> rewardItems = null;
			if(rewardString != null && rewardString.Length > 0)
			{
				rewardItems = RxInventoryUtils.ParseRewardString(rewardString, missionName);
			}
			
			if(rewardItems != null)
			{
				for(int i = 0; i < rewardItems.length; i++)
				{
					m_receivedItems.push(rewardItems[i].GetInventoryItemDescription());
				}
			}

            // If the skin is not built yet the list is still filled now, but the grid is only fed
            // when the queued call replays, and that replay rebuilds the list.
            if (m_childrenCreated)
			{
				if (m_itemGrid != null)
				{
					RxArrayCollection itemCollection = new RxArrayCollection(m_receivedItems);
                    RxVerticalGridLayout itemListLayout = m_itemGrid.GetLayout() as RxVerticalGridLayout;
                    if (itemListLayout != null)
                    {
                    }
					m_itemGrid.SetDataProvider(itemCollection);
				}				
			}
			else
			{
				AddInternalInitCallback(SetRewardData, Array_fn.Array(missionName));
			}
		}
		
		private void OnCloseButtonClicked()
		{
            Hide(true);
        }

		/// <summary>
		/// Store updates stay paused for as long as this dialog is shown; OnRemovedFromStage
		/// switches them back on, so the two overrides must stay paired.
		/// </summary>
		protected override void OnAddedToStageAndInitialized()
		{
            base.OnAddedToStageAndInitialized();
            game.store.RxStore.instance.SetUpdatesEnabled(false);
        }

		protected override void OnRemovedFromStage()
		{
            base.OnRemovedFromStage();
            game.store.RxStore.instance.SetUpdatesEnabled(true);
        }
	}
}
