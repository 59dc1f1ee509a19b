using System;
using System.Diagnostics;

using PlayScript;



using PlayScript.DynamicRuntime;
using PlayScript.Expando;


using _root;

using engine.core; // MODS
using game.core; // MODS


using game.asset;
using game.events;
using game.inventory;
using game.messages.inventory;
using game.messages.store;
using game.network;
using game.store;
using game.ui.core;
using game.ui.data;
using game.ui3d.controls;

using game.ui3d.core;

using game.ui3d.skills; // MODS
using game.actor;
#if JSL  // Actionscript "native" classes to provide as JSL classes here
#endif

namespace game.ui3d.skills
{
	public class RxSkillsDetailRunesView : RxXFLElement
	{
		//============================================================================================
		//BEGIN: Type Declarations
		//============================================================================================

		//============================================================================================
		//BEGIN: Static Member Declarations
		//============================================================================================
		protected static string s_tutorialName;
		protected static Vector<string> s_tutorialValidItemNames;
		//============================================================================================
		//END: Static Member Declarations
		//============================================================================================

		//============================================================================================
		//BEGIN: Constants Declarations
		//============================================================================================
		protected const string MIN_RUNE_QUALITY = "good";
		protected const string MAX_RUNE_QUALITY = "legendary";
		protected const int MIN_RUNE_LEVEL = 1;
		protected const int MAX_RUNE_LEVEL = 10;
		//============================================================================================
		//END: Constants Declarations
		//============================================================================================

		//============================================================================================
		//BEGIN: Childeren Member Declarations
		//============================================================================================

		//============================================================================================
		//END: Childeren Member Declarations
		//============================================================================================

		//============================================================================================
		//BEGIN: Parent-shared Member Declarations
		//============================================================================================
		protected int m_skillId;
		//============================================================================================
		//END: Parent-shared Member Declarations
		//============================================================================================

		//============================================================================================
		//BEGIN: Member Declarations
		//============================================================================================
		protected RxArrayCollection m_runesData;
		
		protected RxDataGrid m_runesList;
		protected RxScrollBarBase m_runesScrollBar;
		protected RxButton m_runesInfoButton;
		//============================================================================================
		//END: Member Declarations
		//============================================================================================

		//============================================================================================
		//BEGIN: Children Accessor Declarations
		//============================================================================================
		//============================================================================================
		//END: Children Accessor Declarations
		//============================================================================================

		//============================================================================================
		//BEGIN: Member Accessor Declarations
		//============================================================================================
		//============================================================================================
		//END: Member Accessor Declarations
		//============================================================================================
		
		//============================================================================================
		//BEGIN: Constructors/Destructors
		//============================================================================================
		public RxSkillsDetailRunesView() : base()
		{
			SetupTutorial();

		}
		//============================================================================================
		//END: Constructors/Destructors
		//============================================================================================

		//============================================================================================
		//BEGIN: Initializers
		//============================================================================================
#if JSL
		public override void __initialize(bool initAllMembers = false)
		{
			base.__initialize();
		}
#endif
		//============================================================================================
		//END: Initializers
		//============================================================================================

		//============================================================================================
		//BEGIN: Methods
		//============================================================================================
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "itemsList")
			{
				m_runesList = element as RxDataGrid;
				m_runesList.SetSeparatorSymbol(typeof(RxButton), "skillspanel_rune", "(button)runesListSeparator");
				m_runesList.SetSelectedIndex(-1, true);
				
			}
			else if (name == "itemsScrollBar")
			{
				m_runesScrollBar = element as RxScrollBarBase;
			}
			else if (name == "runesInfoButton")
			{
				m_runesInfoButton = element as RxButton;
				m_runesInfoButton.SetLocaleId("dialog_skills_rune_info_button");
				m_runesInfoButton.SetCallback(OnRunesInfoButtonClicked);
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
				if (m_runesList != null)
				{
					m_runesList.SetScrollBarComponent(m_runesScrollBar);
				}
				SetupLists();
			}
		}
		
		public virtual void OnAbilitiesUpdated(RxGameEvent @event)
		{
		}
		
		public virtual void OnInventoryUpdated(RxGameEvent @event)
		{
			GenerateItemsData();
			SetupLists();
		}
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();

			if (m_runesList != null)
			{
				m_runesList.scrollPosition = 0;
				m_runesList.SetSelectedIndex(-1, true);
			}
			
			RxGameEventDispatcher.instance.addEventListener("localHeroAbilitiesUpdated", OnAbilitiesUpdated, false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("localHeroInventoryUpdated", OnInventoryUpdated, false, 0, true);
		}

		protected override void OnRemovedFromStage()
		{
			RxGameEventDispatcher.instance.removeEventListener("localHeroInventoryUpdated", OnInventoryUpdated);
			RxGameEventDispatcher.instance.removeEventListener("localHeroAbilitiesUpdated", OnAbilitiesUpdated);
			
			if (m_runesScrollBar != null)
			{
				m_runesScrollBar.EndScroll();
			}
			if (m_runesList != null)
			{
				m_runesList.SetSelectedIndex(-1, true);
			}
			
			base.OnRemovedFromStage();
		}

		public virtual void SetSkillId(int skillId, bool showUpgrade = true)
		{
			if (m_skillId != skillId)
			{
				m_skillId = skillId;
				
				GenerateItemsData();
				SetupLists();
			}
		}
		
		protected virtual void GenerateItemsData()
		{
			Vector<string> tutorialValidItemNames =	(s_tutorialName != null && RxUI.IsTutorialInProgress(s_tutorialName)) ? s_tutorialValidItemNames : null;
			
			Vector<object> items = new Vector<object>(0u);
			
			string skillName = RxAbilities.SkillIdToName(m_skillId);
			if (skillName != null && skillName.length > 0)
			{
				string itemTypeKeyStr = "skill_rune";
				
				Vector<RxInventory> inventories = new Vector<RxInventory>();
				
				RxHeroLocal heroView = RxHeroLocal.FindPlayer();
				if (heroView != null)
				{
					inventories.push(heroView.GetEquipmentInventory());
				}
				
				inventories.push(RxInventoryManager.GetLocalPlayerInventory());
				
				
				string craftedItemSkillName = null;
				string baseDefinition;
				
				Vector<RxItemRecord> itemRecords;
				RxItemRecord itemRecord;
				
				RxInventory storeInventory;
				
				RxListSeparatorData separatorData;
				
				Vector<RxStore_OfferInfo> storeOffers;
				
				Vector<RxSkillRuneRendererData> skillRunesData;
				
				RxStore_OfferInfo storeOffer;
				
				RxInventory_ItemDescription itemDesc;
				
				string storeSkillName;
				
				RxItemRecord storeItemRecord;

				#region Regular Craftable Rune Parsing
				
				foreach (RxInventory invent in inventories)
				{
					if (invent != null)
					{
						itemRecords = invent.GetAllItemsForType(itemTypeKeyStr);
	
						if (itemRecords != null)
						{
							foreach (RxItemRecord itemRecord_loopVar in itemRecords)
							{
								itemRecord = itemRecord_loopVar;
								if (itemRecord != null)
								{
									baseDefinition = itemRecord.GetBaseDefinition();
									
									if (tutorialValidItemNames == null || tutorialValidItemNames.indexOf(baseDefinition) != -1)
									{
										craftedItemSkillName = RxGlobalAssets.s_skillRunesCSV.GetMappedString("skillName", baseDefinition);
										if (craftedItemSkillName == skillName)
										{
											items.push(new RxSkillRuneRendererData(itemRecord, false, 0));
											
										}
									}
								}
							}
						}
					}
				}
				
				storeInventory = RxInventoryManager.GetLocalPlayerInventory(1);
				if (storeInventory != null)
				{
					itemRecords = storeInventory.GetAllItemsForType(itemTypeKeyStr);
					
					if (itemRecords != null)
					{
						foreach (RxItemRecord itemRecord_loopVar in itemRecords)
						{
							itemRecord = itemRecord_loopVar;
							if (itemRecord != null)
							{
								baseDefinition = itemRecord.GetBaseDefinition();
								if (tutorialValidItemNames == null || tutorialValidItemNames.indexOf(baseDefinition) != -1)
								{
									craftedItemSkillName = RxGlobalAssets.s_skillRunesCSV.GetMappedString("skillName", baseDefinition);
									if (craftedItemSkillName == skillName)
									{
										items.push(new RxSkillRuneRendererData(itemRecord, false, 1));
										
									}
								}
							}
						}
					}
				}
				
				#endregion 
				
				#region Rune Fragment Parsing
				
				separatorData = new RxListSeparatorData("dialog_skills_rune_fragment_header");
				items.push(separatorData);
				
				storeOffers = RxStore.instance.GetOffersByStore("skillRunes");
				
				skillRunesData = new Vector<RxSkillRuneRendererData>();
				
				if (storeOffers != null)
				foreach (RxStore_OfferInfo storeOffer_loopVar in storeOffers)
				{
					storeOffer = storeOffer_loopVar;
					if (storeOffer.items != null)
					{
						foreach (RxInventory_ItemDescription itemDesc_loopVar in storeOffer.items)
						{
							itemDesc = itemDesc_loopVar;
							storeSkillName = itemDesc.summaryInfo.fullName;
							
							craftedItemSkillName = RxGlobalAssets.s_skillRunesCSV.GetMappedString("skillName", storeSkillName);
							if (craftedItemSkillName == skillName)
							{
								storeItemRecord = RxItemRecord.CreateFromObject(itemDesc);
								if (tutorialValidItemNames == null || tutorialValidItemNames.indexOf(storeItemRecord.GetBaseDefinition()) != -1)
								{
									items.push(new RxSkillRuneRendererData(storeItemRecord, true, 0));
									break;
								}
							}
						}
					}
				}
				
				#endregion
			}
			
			m_runesData = new RxArrayCollection();
			
			if (items != null)
			{
				m_runesData.SetSource(items);
			}
		}

		protected virtual void SetupTutorial()
		{
			if (s_tutorialName == null)
			{
				s_tutorialName = RxLaunchParameters.GetString("skillRuneTutorialName");
			}
			
			if (s_tutorialValidItemNames == null && s_tutorialName != null && s_tutorialName.length > 0)
			{
				s_tutorialValidItemNames = RxLaunchParameters.GetVectorOfString("skillRuneTutorialValidItemNames");
			}
		}
		
		protected virtual void SetupLists()
		{
			if (m_runesList != null)
			{
				m_runesList.SetDataProvider(m_runesData);
			}
		}
		
		public virtual bool CanCraftAnyRune()
		{
			int itemRecordCount = m_runesList.GetNumItems();
			
			RxSkillRuneRenderer itemRenderer = null;
			for (int itemRecordIndex = 0; itemRecordIndex < itemRecordCount; ++itemRecordIndex)
			{
				itemRenderer = m_runesList.GetCellForIndex(itemRecordIndex) as RxSkillRuneRenderer;
				if (itemRenderer != null && itemRenderer.CanCraft())
				{
					return true;
				}
			}
			
			return false;
		}
		
		public virtual bool CanEvolveAnyRune()
		{
			int itemRecordCount = m_runesList.GetNumItems();
			
			RxSkillRuneRenderer itemRenderer = null;
			for (int itemRecordIndex = 0; itemRecordIndex < itemRecordCount; ++itemRecordIndex)
			{
				itemRenderer = m_runesList.GetCellForIndex(itemRecordIndex) as RxSkillRuneRenderer;
				if (itemRenderer != null && itemRenderer.CanEvolve())
				{
					return true;
				}
			}
			
			return false;
		}
		
		public virtual bool CanEquipAnyRune()
		{
			int itemRecordCount = m_runesList.GetNumItems();
			
			RxSkillRuneRenderer itemRenderer = null;
			for (int itemRecordIndex = 0; itemRecordIndex < itemRecordCount; ++itemRecordIndex)
			{
				itemRenderer = m_runesList.GetCellForIndex(itemRecordIndex) as RxSkillRuneRenderer;
				if (itemRenderer != null && itemRenderer.CanEquip())
				{
					return true;
				}
			}
			
			return false;
		}
		
		public virtual void OnRunesInfoButtonClicked()
		{
			RxLog.Debug("RxSkillsDetailRunesView.OnRunesInfoButtonClicked");
			
			RxAlert dialog = new RxAlert();
			dialog.SetTitleId("dialog_skills_rune_info_dialog_title");
			dialog.SetMessageId("dialog_skills_rune_info_dialog_message");
			dialog.ConfigureButtonVisiblity(true, true, false, true);
			dialog.SetAcceptButtonLabel("dialog_skills_rune_info_dialog_button2_label");
			dialog.SetDeclineButtonLabel("dialog_skills_rune_info_dialog_button1_label");
			dialog.SetButtonClickCallback(OnRunesInfoDialogButtonClicked);
			dialog.ShowModal();
		}
		
		public virtual void OnRunesInfoDialogButtonClicked(RxAlert dialog, int result)
		{
			RxLog.Debug("RxSkillsDetailRunesView.OnRunesInfoDialogButtonClicked " + result);
			
			switch (result)
			{
				case 0:
				{
					OnRunesInfoDialogShopButtonClicked(dialog);
					break;
				}
				case 1:
				{
					OnRunesInfoDialogArenaButtonClicked(dialog);
					break;
				}
				case 3:
				{
					dialog.Hide();
					break;
				}
			}
		}
		
		public virtual void OnRunesInfoDialogShopButtonClicked(RxAlert dialog)
		{
			RxLog.Debug("RxSkillsDetailRunesView.OnRunesInfoDialogShopButtonClicked");
			
			string skillName = RxAbilities.SkillIdToName(m_skillId);
			
			dynamic data = Object_fn.Object();
			
			data["skillName"] = skillName;
			
			data["view"] = "runes";
			
			string serializedData = JSON.stringify((object)data);
			
			Rx3DDialogManager.instance.SetLastPanelSeen("skillsDetail", serializedData);
			Rx3DDialogManager.instance.ShowGamePanel("shop", "skillRunes");
			
			dialog.Hide();
		}
		
		public virtual void OnRunesInfoDialogArenaButtonClicked(RxAlert dialog)
		{
			RxLog.Debug("RxSkillsDetailRunesView.OnRunesInfoDialogArenaButtonClicked");
			
			string skillName = RxAbilities.SkillIdToName(m_skillId);
			
			dynamic data = Object_fn.Object();
			
			data["skillName"] = skillName;
			
			data["view"] = "runes";
			
			string serializedData = JSON.stringify((object)data);
			
			Rx3DDialogManager.instance.SetLastPanelSeen("skillsDetail", serializedData);
			Rx3DDialogManager.instance.ShowGamePanel("arena", string.Empty);
			
			dialog.Hide();
		}
		
		//============================================================================================
		//END: Methods
		//============================================================================================
	}
}
