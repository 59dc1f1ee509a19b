/*
 * Shows three mode buttons (forge, fusion, evolution) and reports which one the player picks as
 * the string "forge", "fusion" or "evolution" to a delegate set through SetModeSelectCallback.
 * OnSkinPartAdded binds the buttons and their labels as skin parts arrive, giving each button its
 * click handler and locale id. InitializeView stores the owning inventory panel and calls
 * RefreshView, or defers itself until the children exist. RefreshView resets the panel's inventory
 * pod and sets whether the fusion and evolution buttons are enabled from server variables and
 * tutorial progress. The view joins the update queue while it is on stage.
 */
using System;
using _root;
using engine.core;
using game.actor;
using game.core;
using game.crafting;
using game.data;
using game.mission;
using game.network;
using game.scene;
using game.ui3d;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.inventory;
using playscript;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace game.ui3d.forge
{
	public class RxForgeModeSelectView : RxXFLElement, RxIUIInventoryView
	{
		public RxForgeModeSelectView(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}
		
		
		/// <summary>
		/// Parts are matched by exact name, and any other name is ignored. The result of each "as"
		/// cast is used at once, so a part whose name matches but whose type differs would fail on
		/// the next call.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "forgeModeButton") {
				this.m_forgeModeButton = element as RxButton;
				this.m_forgeModeButton.SetCallback(new Action(this.OnForgeModeSelected), null);
				this.m_forgeModeButton.SetLocaleId("forge_dialog_forge_mode_button");
			} else if (name == "forgeModeLabel") {
				this.m_forgeModeLabel = element as RxTextLabel;
				this.m_forgeModeLabel.SetLocaleId("forge_dialog_forge_mode_label");
			} else if (name == "fuseModeButton") {
				this.m_fuseModeButton = element as RxButton;
				this.m_fuseModeButton.SetCallback(new Action(this.OnFusionModeSelected), null);
				this.m_fuseModeButton.SetLocaleId("forge_dialog_fusion_mode_button");
			} else if (name == "fuseModeLabel") {
				this.m_fuseModeLabel = element as RxTextLabel;
				this.m_fuseModeLabel.SetLocaleId("forge_dialog_fusion_mode_label");
			} else if (name == "evolveModeButton") {
				this.m_evolveModeButton = element as RxButton;
				this.m_evolveModeButton.SetCallback(new Action(this.OnEvolutionModeSelected), null);
				this.m_evolveModeButton.SetLocaleId("forge_dialog_evolution_mode_button");
			} else if (name == "evolveModeLabel") {
				this.m_evolveModeLabel = element as RxTextLabel;
				this.m_evolveModeLabel.SetLocaleId("forge_dialog_evolution_mode_label");
			}
		}
		
		
		/// <summary>
		/// The inventory panel is stored before the children check, so RefreshView can use it on
		/// either path.
		/// </summary>
		public virtual void InitializeView(RxHero hero, RxInventoryPanel owner)
		{
			m_inventoryPanel = owner;
			if(m_childrenCreated)
			{
				RefreshView();
			}
			else
			{
				// Hands this same method and its arguments to AddInternalInitCallback, so the call
				// can be made again once the children have been created.
				Action<RxHero, RxInventoryPanel> callback = new Action<RxHero, RxInventoryPanel>(InitializeView);
				_root.Array args = PlayScript.Support.CreateArgumentsArray(callback, new object[] { hero, owner });
				AddInternalInitCallback(callback, args);
			}
		}
		
		public virtual void CloseView()
		{
		}
		
		public virtual void RefreshView()
		{
			if (this.m_inventoryPanel != null)
			{
				RxInventoryPod inventoryPod;
				if ((inventoryPod = this.m_inventoryPanel.GetInventoryPod()) != null)
				{
					// Clears every filter on the pod, so the item list starts unfiltered in mode
					// selection.
					inventoryPod.FilterItems(0, null, null, null, null, false, false, 0);
				}
				this.m_inventoryPanel.SetSellButtonEnabled(false);
				// Like the check above, store mode is enabled only when a pod is present.
				if (inventoryPod != null)
				{
					inventoryPod.SetStoreModeEnabled(true);
				}
			}
			// Fusion availability comes from a separate server flag for mobile and for web, and a
			// value of 0 means off.
			bool fusionEnabled = false;
			if (RxTarget.IsMobile()) {
				fusionEnabled = (RxServerVars.instance.GetServerVars().itemFusionEnabledMobile != 0u);
			} 
			else {
				fusionEnabled = (RxServerVars.instance.GetServerVars().itemFusionEnabledWeb != 0u);
			}
			// Fusion stays enabled only if a forge fusion tutorial is running or
			// "tut_item_enchanting" has been completed. For example, with the web flag at 1, no
			// tutorial active and the mission not completed, both buttons are disabled.
			if (fusionEnabled && !RxMissionManager.instance.IsAForgeFusionTutorialActive() && !RxMissionManager.instance.IsMissionCompleted("tut_item_enchanting")) 
			{
				fusionEnabled = false;
			}
			if (this.m_fuseModeButton != null) 
			{
				this.m_fuseModeButton.enabled = fusionEnabled;
				this.m_fuseModeButton.SetApplyMouseOverFilters(fusionEnabled);
			}
			if (this.m_evolveModeButton != null) 
			{
				// The evolution button uses the fusion flag, so both modes are always enabled or
				// disabled together.
				this.m_evolveModeButton.enabled = fusionEnabled;
				this.m_evolveModeButton.SetApplyMouseOverFilters(fusionEnabled);
			}
		}
		
		protected virtual void OnForgeModeSelected()
		{
			if (this.m_modeSelectCallback != null)
			{
				// The delegate is called through a cached one-argument PSInvoke. If no callback
				// has been set, clicks do nothing.
				s_forgeModeInvoke.InvokeAction1<string>(this.m_modeSelectCallback, "forge");
			}
		}
		
		protected virtual void OnFusionModeSelected()
		{
			if (this.m_modeSelectCallback != null)
			{
				s_fusionModeInvoke.InvokeAction1<string>(this.m_modeSelectCallback, "fusion");
			}
		}
		
		protected virtual void OnEvolutionModeSelected()
		{
			if (this.m_modeSelectCallback != null)
			{
				s_evolutionModeInvoke.InvokeAction1<string>(this.m_modeSelectCallback, "evolution");
			}
		}
		
		public virtual void SetModeSelectCallback(Delegate callback)
		{
			this.m_modeSelectCallback = callback;
		}
		
		public override void Update(double deltaTime)
		{
		}
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			AddToUpdateQueue();
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RemoveFromUpdateQueue();
		}
		/// <summary>
		/// Finds the first forge recipe row whose level range contains the current crafting level.
		/// It returns an object holding the "row" id and its "data", or null when there are no rows
		/// or none match.
		/// </summary>
		private object GetUpgradeRecipeForNextLevel()
		{
			object recipe;
			string craftingType = RxCraftingManager.GetCraftingTypeForView("forge");
			_root.Array cSVRowsForCraftingType = RxCraftingManager.GetCSVRowsForCraftingType(craftingType, true, 0, 0, null, -1);
			uint craftingLevel = RxCraftingManager.GetCraftingLevel(craftingType);
			if (cSVRowsForCraftingType != null)
			{
				for (int i = 0; i < cSVRowsForCraftingType.length; i++)
				{
					recipe = RxCraftingManager.GetRowDataForRecipe(PSConverter.ToInt(cSVRowsForCraftingType[i]));
					// A row matches when its data is truthy, craftingLevelMin <= level <=
					// craftingLevelMax (both bounds inclusive), and outputQuantity1 > -1. For
					// example, level 5 matches min 3 and max 7, while level 8 does not.
					if (PSConverter.ToBoolean(recipe)
						&& PSBinaryOperation.GreaterThanOrEqualUIntObj(craftingLevel, s_craftingLevelMinGetter.GetMemberToUntyped(recipe))
						&& PSBinaryOperation.LessThanOrEqualUIntObj(craftingLevel, s_craftingLevelMaxGetter.GetMemberToUntyped(recipe))
						&& PSBinaryOperation.GreaterThanObjInt(s_outputQuantityGetter.GetMemberToUntyped(recipe), -1))
					{
						return _root.Object_fn.Object(new string[] { "row", "data" }, new object[] { cSVRowsForCraftingType[i], recipe });
					}
				}
			}
			return null;
		}
		private RxButton m_forgeModeButton;
		
		private RxTextLabel m_forgeModeLabel;
		
		private RxButton m_fuseModeButton;
		
		private RxTextLabel m_fuseModeLabel;
		
		private RxButton m_evolveModeButton;
		
		private RxTextLabel m_evolveModeLabel;
		
		private Delegate m_modeSelectCallback;
		
		private RxInventoryPanel m_inventoryPanel;
		
		private static readonly PSInvoke s_forgeModeInvoke = new PSInvoke(1);
		
		private static readonly PSInvoke s_fusionModeInvoke = new PSInvoke(1);
		
		private static readonly PSInvoke s_evolutionModeInvoke = new PSInvoke(1);
		
		/// <summary>
		/// These getters are cached and reused to read recipe fields by name from untyped row data.
		/// </summary>
		private static readonly PSGetMember s_craftingLevelMinGetter = new PSGetMember("craftingLevelMin");
		
		private static readonly PSGetMember s_craftingLevelMaxGetter = new PSGetMember("craftingLevelMax");
		
		private static readonly PSGetMember s_outputQuantityGetter = new PSGetMember("outputQuantity1");
	}
}
