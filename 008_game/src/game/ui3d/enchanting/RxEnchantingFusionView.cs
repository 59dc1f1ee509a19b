/*
 * Runs a shard fusion screen inside an inventory panel. The first shard assigned becomes the base
 * (template) item, and later shards fill ingredient slots; each change recomputes the cost,
 * projected experience and button states through UpdateViewState and UpdateFusionValues. A fuse or
 * instant fuse plays a confirm animation while a request goes to the crafting manager, and the two
 * can finish in either order, so m_confirmAnimComplete and m_serverActionComplete let the later
 * one drive completion. The completion delegate set by SetCraftButtonCallback receives the success
 * flag, the server response and the base level captured before fusing, and m_fusionInProgress
 * blocks new assignments and currency-driven refreshes while a fusion runs.
 */
namespace game.ui3d.enchanting {
public class RxEnchantingFusionView : game.ui3d.core.RxXFLElement, game.ui3d.inventory.RxIUIInventoryView {
    /// <summary>
    /// Event type dispatched by AssignItemToBaseSlot after a shard becomes the base item.
    /// </summary>
    public const string FUSION_BASE_FILLED = "fusionbasefilled";

    /// <summary>
    /// Event type dispatched by AssignItemToIngredientSlot after a shard fills an ingredient slot.
    /// </summary>
    public const string FUSION_SLOT_FILLED = "fusionslotfilled";

    private game.ui3d.inventory.RxInventoryPanel m_inventoryPanel;
    /// <summary>
    /// Regular fusion price: m_fusionMultiplier added once per occupied ingredient slot in
    /// UpdateFusionValues, shown on the craft button and checked by RequestFusion.
    /// </summary>
    private int m_fusionCost;
    /// <summary>
    /// Per-ingredient price taken from the store offer for the base shard's tier, or 1 when no
    /// offer exists; ResetView puts it back to 1.
    /// </summary>
    private int m_fusionMultiplier;
    /// <summary>
    /// True from the moment a fuse request is sent until the failure response or the end of the
    /// completion animation.
    /// </summary>
    private bool m_fusionInProgress;
    /// <summary>
    /// Definition name of the shard the level-up tween is currently animating; it starts as the
    /// base shard and advances along the levelupshard chain.
    /// </summary>
    private string m_currentShardName;
    /// <summary>
    /// Experience still left to animate; OnLevelUpAnimComplete reduces it each time a level
    /// threshold is crossed.
    /// </summary>
    private int m_currentXpGained;
    private int m_currentShardLevel;
    /// <summary>
    /// Experience of the shard being animated within its current level; it is reset to 0 after each
    /// level crossed.
    /// </summary>
    private int m_currentShardXp;
    /// <summary>
    /// Invoked with no arguments when a fuse or instant fuse request is sent.
    /// </summary>
    private System.Delegate m_craftStartCallback;
    /// <summary>
    /// Invoked with (success, response, pre-fusion level) from SendCompleteCallback.
    /// </summary>
    private System.Delegate m_craftCompleteCallback;
    private game.messages.crafting.RxCrafting_CraftRecipeResponse m_response;
    /// <summary>
    /// This flag and m_serverActionComplete are cleared at fuse start; whichever of the animation
    /// or the response sees the other's flag already set starts the completion animation.
    /// </summary>
    private bool m_confirmAnimComplete;
    private bool m_serverActionComplete;
    /// <summary>
    /// Experience the server reports as gained, taken from the response's craftTypeParam.
    /// </summary>
    private int m_actualXpGained;
    private game.messages.inventory.RxInventory_ItemDescription m_updatedItem;
    private uint m_updatedItemSlotIndex;
    private int m_responseFusionType;
    private game.ui3d.controls.RxButton m_craftButton;
    private game.ui3d.controls.RxButton m_instantFuseButton;
    private game.ui3d.enchanting.RxEnchantingSlotContainer m_slotContainer;
    private game.ui3d.controls.RxTextLabel m_levelUpLabel;
    private game.ui3d.controls.RxTextLabel m_jewelLevelLabel;
    private game.ui3d.controls.RxTextLabel m_jewelLevelNumLabel;
    private game.ui3d.controls.RxTextLabel m_experienceToEarnLabel;
    private game.ui3d.controls.RxProgressBar m_progressBar;
    public RxEnchantingFusionView(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame) {
    }
    /// <summary>
    /// Binds skin parts by name as they are created. Both buttons start disabled and stay that way
    /// until UpdateViewState enables them, and the experience label starts with zero for both
    /// values.
    /// </summary>
    protected override void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element) {
        if (name == "slotContainer"){
            m_slotContainer = element as game.ui3d.enchanting.RxEnchantingSlotContainer;
            m_slotContainer.SetSlotClickCallback(new System.Action<int>(OnIngredientSlotClicked));
        }
        else if (name == "craftButton"){
            m_craftButton = element as game.ui3d.controls.RxButton;
            m_craftButton.SetLocaleId("label_enchant_fuse_item");
            m_craftButton.SetEnabled(false);
            m_craftButton.SetCallback(new System.Action(OnCraftButtonClicked));
        }
        else if (name == "instantFuseButton"){
            m_instantFuseButton = element as game.ui3d.controls.RxButton;
            m_instantFuseButton.SetLocaleId("label_enchant_instant_fuse_item");
            m_instantFuseButton.SetEnabled(false);
            m_instantFuseButton.SetCallback(new System.Action(OnInstantFuseButtonClicked));
        }
        else if (name == "levelUpLabel"){
            m_levelUpLabel = element as game.ui3d.controls.RxTextLabel;
            m_levelUpLabel.visible = false;
        }
        else if (name == "jewelLevelLabel"){
            m_jewelLevelLabel = element as game.ui3d.controls.RxTextLabel;
            m_jewelLevelLabel.visible = false;
        }
        else if (name == "jewelLevelNumLabel"){
            m_jewelLevelNumLabel = element as game.ui3d.controls.RxTextLabel;
            m_jewelLevelNumLabel.visible = false;
        }
        else if (name == "experienceToEarnLabel"){
            m_experienceToEarnLabel = element as game.ui3d.controls.RxTextLabel;
            m_experienceToEarnLabel.SetLocaleId("label_experience_to_earn", _root.Array_fn.Array(new int[] { 0, 0 }), false);
        }
        else if (name == "progressBar"){
            m_progressBar = element as game.ui3d.controls.RxProgressBar;
        }
    }
    //UI Interface Functions

    public virtual void InitializeView(game.actor.RxHero hero, game.ui3d.inventory.RxInventoryPanel owner) {
        // Keeps the owning panel for filtering, sell button and telemetry calls. ResetView(true)
        // then applies the jewel filter to the pod, and during an enchanting tutorial the pod is
        // filled with tutorial items.
        m_inventoryPanel = owner;
        //set up callbacks for events we're interested in
        game.ui3d.core.Rx3DDragManager.addEventListener("dragAccepted", new System.Action<game.ui.events.RxDragEvent>(OnDropAccepted));
        //clear the view of all items
        ResetView(true);
        if (m_inventoryPanel != null) {
            game.ui3d.inventory.RxInventoryPod pod = m_inventoryPanel.GetInventoryPod();
            if (pod != null) {
                pod.SetSortTypeDropdownVisible(true);
                //for tutorial, populate the pod with the fusion tutorial items
                if (game.mission.RxMissionManager.instance.IsAnEnchantingTutorialActive()) {
                    pod.PopulateForFusionTutorial();
                }
            }
        }
    }

    /// <summary>
    /// Undoes the drag listener added in InitializeView and clears every slot together with the pod
    /// filter.
    /// </summary>
    public virtual void CloseView() {
        //cleanup callbacks
        game.ui3d.core.Rx3DDragManager.removeEventListener("dragAccepted", new System.Action<game.ui.events.RxDragEvent>(OnDropAccepted));
        //clear the view of all items
        ResetView(true);
    }

    /// <summary>
    /// When the skin children are not built yet, the call is queued with its arguments through
    /// AddInternalInitCallback and replayed later. Items of type "shard" are wrapped with shard
    /// index 0 and assigned at once. Any other item opens the shard selection popup, whose choice
    /// returns through OnShardSelectedFromDialog.
    /// </summary>
    public virtual void AssignItemToSlot(game.network.RxItemRecord itemRecord, int slotIndex = -1) {
        _root.Array args = PlayScript.Support.CreateArgumentsArray(new System.Action<game.network.RxItemRecord, int>(AssignItemToSlot), new object[] { itemRecord, slotIndex });
	
        if (!m_childrenCreated){
            AddInternalInitCallback(new System.Action<game.network.RxItemRecord, int>(AssignItemToSlot), args);
            return;
        }
        
        // Nothing is assigned while a fusion is running, when the slot container is missing, or
        // when IsSlotAvailable refuses.
        if (m_slotContainer != null && IsSlotAvailable(slotIndex) == true && m_fusionInProgress == false
            && IsSlotAvailable(slotIndex) == true) {
            if (itemRecord.GetType() == "shard") {
                game.inventory.RxEnchantingItem enchantingItem = new game.inventory.RxEnchantingItem(itemRecord, 0);
                AssignItemWrapperToSlot(enchantingItem, slotIndex);
            } else {
               RxEnchantingView.OpenShardSelectPopup(itemRecord, slotIndex, "fusion", new System.Action<game.network.RxItemRecord, int>(OnShardSelectedFromDialog), false);
            }
        }
    }
    
    /// <summary>
    /// Routing depends only on whether a base item exists: with no template the wrapper becomes the
    /// base, otherwise it goes to an ingredient slot. The view state is refreshed in every case,
    /// including when the container is missing.
    /// </summary>
    public virtual void AssignItemWrapperToSlot(game.inventory.RxEnchantingItem itemWrapper, int slotIndex) {    
        if (m_slotContainer != null) {
            if (m_slotContainer.GetTemplateItem() == null) {
                AssignItemToBaseSlot(itemWrapper);
            } else {
                AssignItemToIngredientSlot(itemWrapper, slotIndex);
            }
        }
        UpdateViewState();
    }

    /// <summary>
    /// A drop on the template slot clears the whole view first, so the template becomes empty and
    /// AssignItemWrapperToSlot makes the dropped item the new base. An index of -1 is accepted only
    /// for that template slot.
    /// </summary>
    private void OnDropAccepted(game.ui.events.RxDragEvent @event) {
        RxEnchantingItemSlot dropTarget = @event.dropTarget as RxEnchantingItemSlot;
        if (dropTarget != null) {
            if (m_slotContainer.IsSlotTemplateSlot(dropTarget)) {
                ResetView(true);
            }
            int slotIndex = m_slotContainer.GetIndexOfSlot(dropTarget);
            if (slotIndex != -1 || m_slotContainer.IsSlotTemplateSlot(dropTarget)) {
                AssignItemToSlot(@event.dragData as game.network.RxItemRecord, slotIndex);
            }
        }
    }

    /// <summary>
    /// A shard chosen from the popup is passed with slot -1; routing then relies on whether a base
    /// already exists.
    /// </summary>
    private void OnShardSelectedFromDialog(game.network.RxItemRecord itemRecord, int shardIndex) {
        game.inventory.RxEnchantingItem enchantingItem = new game.inventory.RxEnchantingItem(itemRecord, shardIndex);
        AssignItemWrapperToSlot(enchantingItem, -1);
    }

    /// <summary>
    /// Returns true when no base item is set, or when six or fewer ingredient slots are already
    /// assigned.
    /// </summary>
    private bool IsSlotAvailable(int slotIndex = -1) {
        return m_slotContainer.GetTemplateItem() == null|| m_slotContainer.GetNumAssignedIngredientSlots() <= 6;
    }

    /// <summary>
    /// Both delegates are called through DynamicInvoke, so their parameter lists must match the
    /// arguments passed in PerformFuse, PerformInstantFuse and SendCompleteCallback.
    /// </summary>
    public virtual void SetCraftButtonCallback(System.Delegate craftStartCallback, System.Delegate craftCompleteCallback) {
        m_craftStartCallback = craftStartCallback;
        m_craftCompleteCallback = craftCompleteCallback;
    }

    //----- UI Interface Functions -----

    private void AssignItemToBaseSlot(game.inventory.RxEnchantingItem itemWrapper) {
        // Captured so the call can be replayed with the same wrapper when the container is not
        // ready.
        _root.Array args = PlayScript.Support.CreateArgumentsArray(new System.Action<game.inventory.RxEnchantingItem>(AssignItemToBaseSlot), new object[] { itemWrapper });
	
        game.network.RxItemRecord shard = itemWrapper.GetShard();
        if (shard == null) {
            return;
        }
        // Makes the base wrapper the focus item of the enclosing enchanting view.
        RxEnchantingView.SetFocusItem(itemWrapper);
        if (m_slotContainer != null && itemWrapper != null) {
            // Clears the slots and the cost but passes false, so the inventory pod filtering set
            // up earlier stays as it is.
            ResetView(false);
            m_slotContainer.SetTitleId("label_fusion_instructions_2");
            m_slotContainer.AssignItemWrapperToBaseSlot(itemWrapper);

            // This one socket-table row drives the next-level preview, the store price key and the
            // experience threshold below.
            int socketTableRow = game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(shard.GetBaseDefinition());
            
            //update next level icon
            string levelUpShard = game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetColString("levelupshard", socketTableRow);
            // Builds a record for the next level's shard so the container can compare current and
            // post-fusion stats, with its sell value read from the item table.
            game.network.RxItemRecord nextItemRecord = game.network.RxItemRecord.CreateFromObject(levelUpShard);
            if (nextItemRecord != null) {
                nextItemRecord.SetSell(PlayScript.DynamicRuntime.PSConverter.ToInt(game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("sell", levelUpShard)));
            }
            m_slotContainer.SetComparisonData(nextItemRecord, "label_current", "label_afterfusion");
            
            //look up the fusion cost multiplier for this tier
            string fusionCsvKey = game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetColString("fusioncost", socketTableRow);
            // The first currency price of the matching special offer becomes the per-ingredient
            // multiplier; for example, a price of 5 with three ingredients gives
            // UpdateFusionValues a cost of 15.
            game.messages.store.RxStore_OfferInfo offerInfo = game.store.RxStore.instance.GetOfferByAisleAndItem("_special_enchanting", fusionCsvKey, 1, -1);
            m_fusionMultiplier = m_fusionMultiplier = PlayScript.DynamicRuntime.PSConverter.ToInt(offerInfo == null ? (object)1 : (object)offerInfo.currencies[0].price);
            
            // With only a base item, regular fusion has nothing to consume, so only instant fusion
            // is offered. UpdateViewState, which AssignItemWrapperToSlot calls afterwards, makes
            // the final decision.
            if (m_craftButton != null) {
                m_craftButton.SetEnabled(false);
            }
            if (m_instantFuseButton != null) {
                m_instantFuseButton.SetEnabled(true);
            }

            // A zero threshold is shown as a full bar, 1 of 1, instead of a zero maximum.
            double xpForLevelUp = PlayScript.DynamicRuntime.PSConverter.ToInt(game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetColString("experiencetolevel", socketTableRow));
            double currentXp = 0;
            currentXp = shard.GetExperience();
            if (xpForLevelUp == 0){
                xpForLevelUp = 1;
                currentXp = 1;
            }
            if (m_progressBar != null) {
                m_progressBar.maxValue = xpForLevelUp;
                m_progressBar.value = currentXp;
                m_progressBar.visible = true;
            }
            
            //notify that the base slot is filled
            dispatchEvent(new flash.events.Event(FUSION_BASE_FILLED));
        } else {
            // Reached when the container is missing; the call is queued with its saved arguments
            // for when the children are created.
            AddInternalInitCallback(new System.Action<game.inventory.RxEnchantingItem>(AssignItemToBaseSlot), args);
            return;
        }
    }

    /// <summary>
    /// Enables the craft button right away; UpdateViewState, called by AssignItemWrapperToSlot
    /// afterwards, may disable it again, for example for a shard that can't level.
    /// </summary>
    private void AssignItemToIngredientSlot(game.inventory.RxEnchantingItem itemWrapper, int slotIndex = -1) {
        if (m_slotContainer != null) {
            m_slotContainer.AssignItemWrapperToSlot(itemWrapper, slotIndex);
        }
        if (m_craftButton != null) {
            m_craftButton.SetEnabled(true);
        }
        dispatchEvent(new flash.events.Event(FUSION_SLOT_FILLED));
    }

    /// <summary>
    /// Zeroes the cost and restores the multiplier to 1 before the refresh, so stale prices from an
    /// earlier base never show. With resetFilter it also reapplies the jewel filter, disables
    /// selling and turns on store mode in the pod.
    /// </summary>
    private void ResetView(bool resetFilter = true) {
        m_fusionCost = 0;
        m_fusionMultiplier = 1;

        if (resetFilter && m_inventoryPanel != null) {
            m_inventoryPanel.SetInventoryPodFiltering(8, null, "label_enchanting_jewels", "label_enchanting_jewels_description", false, true, 2);
            m_inventoryPanel.SetSellButtonEnabled(false);
            game.ui3d.inventory.RxInventoryPod pod = m_inventoryPanel.GetInventoryPod();
            if (pod != null) {
                pod.SetStoreModeEnabled(true);
            }
        }
        if (m_slotContainer != null) {
            m_slotContainer.ResetView(true);
            m_slotContainer.SetTitleId("label_fusion_instructions_1");
        }

        UpdateViewState();
    }
    
    /// <summary>
    /// UpdateFusionValues runs first so prices and the projected level are current before the
    /// buttons are enabled. Without a slot container both buttons end disabled.
    /// </summary>
    private void UpdateViewState() {
        bool craftEnabled = true;
        bool instantFuseEnabled = false;
        UpdateFusionValues();
        if (m_slotContainer != null) {
            game.network.RxItemRecord templateItem = m_slotContainer.GetTemplateItem();
            if (templateItem != null) {
                int socketTableRow = game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(templateItem.GetBaseDefinition());
                string evolvedShard = game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetColString("evolvedshard", socketTableRow);
                string levelUpShard = game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetColString("levelupshard", socketTableRow);
                // Equivalent to "evolvedshard is set or levelupshard is missing": such a base
                // can't be fused further, so both buttons stay off and the third instruction title
                // is shown.
                if (evolvedShard != null || (evolvedShard == null && levelUpShard == null)) {
                    craftEnabled = false;
                    m_slotContainer.SetTitleId("label_fusion_instructions_3");
                }
            }
            if (craftEnabled) {
                // Regular fusion needs at least one ingredient. Instant fusion is offered only
                // with a base and zero ingredients, so the two buttons are never enabled together.
                craftEnabled = m_slotContainer.GetNumAssignedIngredientSlots() > 0;
                instantFuseEnabled = templateItem != null && m_slotContainer.GetNumAssignedIngredientSlots() == 0;
            }

            //highlight the inventory slots
            if (m_inventoryPanel != null) {
                game.ui3d.inventory.RxInventoryPod pod = m_inventoryPanel.GetInventoryPod();
                if (pod != null) {
                    // Slot highlighting in the pod runs on every refresh while the container
                    // exists, whether or not a base is set.
                    pod.HighlightSlots(true, 6, null);
                }
            }
        } else {
            craftEnabled = false;
            instantFuseEnabled = false;
        }
        if (m_craftButton != null) {
            m_craftButton.SetEnabled(craftEnabled);
        }
        if (m_instantFuseButton != null) {
            m_instantFuseButton.SetEnabled(instantFuseEnabled);
        }
    }

    /// <summary>
    /// The cost adds m_fusionMultiplier for each occupied ingredient slot. Projected experience
    /// sums each ingredient's experiencetogrant, increased when its shape matches the base's shape,
    /// and is then walked along the levelupshard chain to find the shard the base would become. The
    /// results go to the comparison panel, the experience label, the progress bar and both price
    /// tags.
    /// </summary>
    private void UpdateFusionValues() {
        m_fusionCost = 0;

        int addedExperience = 0;
        game.network.RxItemRecord selectedShard = null;

        int socketTableRow = -1;
        int shardExperience = 0;

        string sameShapeFusionCsvKey = string.Empty;
        string ingredientShapeFusionCsvKey = string.Empty;
        
        game.network.RxItemRecord templateItem = null; 
        
        if (m_slotContainer != null) {
            templateItem = m_slotContainer.GetTemplateItem();
            if (templateItem != null)
            {
                socketTableRow = game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(templateItem.GetBaseDefinition());
                sameShapeFusionCsvKey = game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetColString("shape", socketTableRow);    
            }
           
            // The server-provided same-shape bonus is a fraction multiplied into the ingredient's
            // experience; the chain below replaces it with 3.0 for the listed base shape keys.
            double sameShapeBonusInPercent = game.core.RxServerVars.instance.GetServerVars().sameShapeFusionBonus;

            if (sameShapeFusionCsvKey == "tournament058")
            {
                sameShapeBonusInPercent = 3.0;
            }
            else if (sameShapeFusionCsvKey == "tournament059")
            {
                sameShapeBonusInPercent = 3.0;
            }
            else if (sameShapeFusionCsvKey == "tournament060")
            {
                sameShapeBonusInPercent = 3.0;
            }
            else if (sameShapeFusionCsvKey == "tournament061")
            {
                sameShapeBonusInPercent = 3.0;
            }
            else if (sameShapeFusionCsvKey == "tournament062")
            {
                sameShapeBonusInPercent = 3.0;
            }
            else if (sameShapeFusionCsvKey == "tournament063")
            {
                sameShapeBonusInPercent = 3.0;
            }
            else if (sameShapeFusionCsvKey == "tournament064")
            {
                sameShapeBonusInPercent = 3.0;
            }
            else if (sameShapeFusionCsvKey == "tournament065")
            {
                sameShapeBonusInPercent = 3.0;
            }
            else if (sameShapeFusionCsvKey == "tournament066")
            {
                sameShapeBonusInPercent = 3.0;
            }
            else if (sameShapeFusionCsvKey == "tournament067")
            {
                sameShapeBonusInPercent = 3.0;
            }
            else if (sameShapeFusionCsvKey == "tournament068")
            {
                sameShapeBonusInPercent = 3.0;
            }
            else if (sameShapeFusionCsvKey == "tournament069")
            {
                sameShapeBonusInPercent = 3.0;
            }
            else if (sameShapeFusionCsvKey == "tournament070")
            {
                sameShapeBonusInPercent = 3.0;
            }
            else if (sameShapeFusionCsvKey == "tournament071")
            {
                sameShapeBonusInPercent = 3.0;
            }
            else if (sameShapeFusionCsvKey == "tournament072")
            {
                sameShapeBonusInPercent = 3.0;
            }
            else if (sameShapeFusionCsvKey == "tournament073")
            {
                sameShapeBonusInPercent = 3.0;
            }
            else if (sameShapeFusionCsvKey == "tournament074")
            {
                sameShapeBonusInPercent = 3.0;
            }
            else if (sameShapeFusionCsvKey == "tournament075")
            {
                sameShapeBonusInPercent = 3.0;
            }

            else if (sameShapeFusionCsvKey == "tournament076")
            {
                sameShapeBonusInPercent = 3.0;
            }

            else if (sameShapeFusionCsvKey == "tournament077")
            {
                sameShapeBonusInPercent = 3.0;
            }

            else if (sameShapeFusionCsvKey == "tournament078")
            {
                sameShapeBonusInPercent = 3.0;
            }

            else if (sameShapeFusionCsvKey == "tournament079")
            {
                sameShapeBonusInPercent = 3.0;
            }

            else if (sameShapeFusionCsvKey == "tournament080")
            {
                sameShapeBonusInPercent = 3.0;
            }

            else if (sameShapeFusionCsvKey == "tournament081")
            {
                sameShapeBonusInPercent = 3.0;
            }
            else if (sameShapeFusionCsvKey == "tournament082")
            {
                sameShapeBonusInPercent = 3.0;
            }

            // Only slots holding an item record count toward experience and cost.
            _root.Vector<RxEnchantingItemSlot> list = m_slotContainer.GetIngredientSlots();
            for (
            int i = 0;
 i < list.length;i++) {
                RxEnchantingItemSlot slot = list[i];
                if (slot != null) {
                    selectedShard = slot.GetItemRecord();
                    if (selectedShard != null) {
                        socketTableRow = game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(selectedShard.GetBaseDefinition());
                        shardExperience = PlayScript.DynamicRuntime.PSConverter.ToInt(game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetColString("experiencetogrant", socketTableRow));

                        // check if the shard shape is matching, then add bonus % from server vars
                        ingredientShapeFusionCsvKey = game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetColString("shape", socketTableRow);
                        if (sameShapeFusionCsvKey == ingredientShapeFusionCsvKey)
                        {
                            // Adds the bonus share on top: a grant of 40 with a bonus of 0.25
                            // gives 50, and with 3.0 it gives 160.
                            shardExperience = PlayScript.DynamicRuntime.PSConverter.ToInt(shardExperience + (shardExperience * sameShapeBonusInPercent));
                        }

                        // Each counted ingredient also adds one multiplier to the cost.
                        addedExperience += shardExperience;
                        //update the cost of the fusion
                        m_fusionCost += m_fusionMultiplier;
                    }
                }
            }
        }
        double currentExperience = 0;
        if (templateItem != null) {
            currentExperience = templateItem.GetExperience();
        }
        // With no base, the bar uses 100 as its maximum.
        double xpForLevel = 100;
        if (templateItem != null) {
            socketTableRow = game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(templateItem.GetBaseDefinition());
            xpForLevel = PlayScript.DynamicRuntime.PSConverter.ToInt(game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetColString("experiencetolevel", socketTableRow));
            int socketTableRowNext = game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(templateItem.GetBaseDefinition());
            int xpToLevel = PlayScript.DynamicRuntime.PSConverter.ToInt(game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetColString("experiencetolevel", socketTableRowNext));
            string levelUpShard = game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetColString("levelupshard", socketTableRowNext);
            game.network.RxItemRecord nextItemRecord = templateItem;
            int additional = addedExperience;
            // Turns the level threshold into the experience still missing for the current level.
            xpToLevel = PlayScript.DynamicRuntime.PSConverter.ToInt(xpToLevel - currentExperience);
            // The walk advances only while the leftover experience is strictly greater than the
            // next threshold. For example, a base with 30 of 100 needs 70; an added 200 leaves
            // 130, and a next level of 120 leaves 10, so the walk ends two levels up. It also
            // stops when no levelupshard follows.
            while (additional > xpToLevel && levelUpShard != null) {
                nextItemRecord = game.network.RxItemRecord.CreateFromObject(levelUpShard);
                additional -= xpToLevel;
                socketTableRowNext = game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(levelUpShard);
                xpToLevel = PlayScript.DynamicRuntime.PSConverter.ToInt(game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetColString("experiencetolevel", socketTableRowNext));
                levelUpShard = game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetColString("levelupshard", socketTableRowNext);
            }
            // When no level is crossed, nextItemRecord is the template record itself, so the
            // template's sell value is set here too.
            if (nextItemRecord != null) {
                nextItemRecord.SetSell(PlayScript.DynamicRuntime.PSConverter.ToInt(game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("sell", nextItemRecord.GetBaseDefinition())));
            }
            m_slotContainer.SetComparisonData(nextItemRecord, null, null);
            if (m_experienceToEarnLabel != null) {
                // Shows the total added experience and the projected item level.
                m_experienceToEarnLabel.SetLocaleId("label_experience_to_earn", _root.Array_fn.Array(new int[] { addedExperience, nextItemRecord.GetItemLevel() }), false);
            }
        } else {
            if (m_experienceToEarnLabel != null) {
                m_experienceToEarnLabel.SetLocaleId("label_experience_to_earn", _root.Array_fn.Array(new int[] { addedExperience, 0 }), false);
            }
        }
        // As in AssignItemToBaseSlot, a zero threshold becomes a full 1-of-1 bar.
        if (xpForLevel == 0 && templateItem != null) {
            xpForLevel = 1;
            currentExperience = 1;
        }
        if (m_progressBar != null) {
            m_progressBar.maxValue = xpForLevel;
            // The maximum covers only the base's current level, while the value includes all of
            // the added experience.
            m_progressBar.value = currentExperience + addedExperience;
        }
        if (m_craftButton != null) {
            m_craftButton.SetPriceValue(m_fusionCost);
        }

        if (m_instantFuseButton != null) {
            // With no base the instant price is 0; otherwise it covers the experience needed to
            // reach the end of the chain.
            int instantFuseCost = m_slotContainer.GetTemplateItem() == null ? 0 : GetInstantFuseCostFor(m_slotContainer.GetTemplateItem());
            m_instantFuseButton.SetPriceValue(instantFuseCost, 1);
        }
    }

    /// <summary>
    /// Gem price is the experience needed divided by the experience per gem, rounded up: 250 needed
    /// at 100 per gem costs 3.
    /// </summary>
    private int GetInstantFuseCostFor(game.network.RxItemRecord item) {
        int xpNeeded = GetExperienceNeededForMaxLevel(item);
        int xpPerGem = GetInstantFuseExpPerGem();
        return PlayScript.DynamicRuntime.PSConverter.ToInt(_root.Math.ceil((double)xpNeeded / xpPerGem));
    }

    /// <summary>
    /// During the shard-fusion sale, the per-gem amount is divided by the event's tag value, so a
    /// value of 0.5 turns 100 into 200 experience per gem and halves the price.
    /// </summary>
    private int GetInstantFuseExpPerGem() {
        int baseAmount = game.core.RxServerVars.instance.GetServerVars().instantFusionJewelExpPerGem;
        //check for instant fusion sale
        game.messages.specialevents.RxSpecialEvent_EventScheduleData eventData = game.specialevents.RxSpecialEventsManager.instance.GetEventDataForTag("sale_shardfusion");
        if (eventData != null) {
            double saleMultiplier = game.specialevents.RxSpecialEventsManager.instance.GetEventTagValueNumber(eventData.eventId);
            return PlayScript.DynamicRuntime.PSConverter.ToInt(baseAmount / saleMultiplier);
        }
        return baseAmount;
    }

    /// <summary>
    /// Starts from minus the item's current experience and adds experiencetolevel for every shard
    /// along the levelupshard chain, ending at a null or empty name. For example, 30 experience
    /// with levels of 100 and 120 gives -30 + 100 + 120 = 190. Negative totals are clamped to 0.
    /// </summary>
    private int GetExperienceNeededForMaxLevel(game.network.RxItemRecord item) {
        int expNeeded = -item.GetExperience();
        string itemToUpgrade = item.GetBaseDefinition();
        while (itemToUpgrade != null && _root.String.get_length(itemToUpgrade) > 0) {
            int socketTableRow = game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(itemToUpgrade);
            expNeeded = PlayScript.DynamicRuntime.PSConverter.ToInt(expNeeded + game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetColInt("experiencetolevel", socketTableRow));
            itemToUpgrade = game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetColString("levelupshard", socketTableRow);
        }
        return PlayScript.DynamicRuntime.PSConverter.ToInt(_root.Math.max(expNeeded, 0));
    }
    
    private void OnCraftButtonClicked() {
        RequestFusion();
    }
    
    /// <summary>
    /// Both buttons are disabled before the currency check. If funds are short, the buy dialog
    /// opens and the buttons stay off until a later UpdateViewState, for example one triggered by a
    /// currency update.
    /// </summary>
    private bool RequestFusion() {
        if (m_slotContainer == null) {
            return false;
        }
        if (m_craftButton != null) {
            m_craftButton.SetEnabled(false);
        }
        if (m_instantFuseButton != null) {
            m_instantFuseButton.SetEnabled(false);
        }
        bool hasEnoughCurrency = game.ui3d.store.RxPurchaseManager3D.LocalHeroHasEnoughCurrency(0, (uint)m_fusionCost);
        if (hasEnoughCurrency) {
            PerformFuse();
        } else {
            string panelMetaData = m_inventoryPanel.GetPanelTelemetryIdForView() + ".fusebutton|insufficientFunds";
            game.ui3d.store.RxPurchaseManager3D.ShowBuyGoldDialog(true);
        }
        return hasEnoughCurrency;
    }
    
    /// <summary>
    /// The base shard's name, experience and level are captured before the request, because the
    /// server response changes the item. The level-up tween animates from this snapshot, and the
    /// completion delegate receives the captured level.
    /// </summary>
    private void PerformFuse() {
        game.network.RxItemRecord templateItem = m_slotContainer.GetTemplateItem();
        m_currentShardName = templateItem.GetBaseDefinition();
        m_currentShardXp = templateItem.GetExperience();
        m_currentShardLevel = templateItem.GetItemLevel();
        m_confirmAnimComplete = false;
        m_serverActionComplete = false;
        // Both completion flags were cleared above, so the animation callback and OnCraftResponse
        // can arrive in either order.
        m_slotContainer.PlayConfirmAnim(new System.Action(OnConfirmAnimComplete));
        engine.sound.RxSoundTable.Play("ui", "uiForgeStart", 0);
        //send the request to the server
        game.messages.telemetry.RxTelemetry_UIInfo data = game.ui.core.RxUITelemetry.CreateUITelemetryDataObject(null, m_inventoryPanel.GetPanelTelemetryIdForView(), "craftButton", game.ui3d.core.Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName());
        game.crafting.RxCraftingManager.SendFusionRequestWithMarkedItems(99, 0, data, new System.Action<game.messages.crafting.RxCrafting_CraftRecipeResponse>(OnCraftResponse), 6);
        // Marked in progress so currency updates do not recompute the view or re-enable buttons
        // while fusing. A successful completion or a failed response clears it.
        m_fusionInProgress = true;
        // The start delegate fires after the in-progress flag is set.
        if (m_craftStartCallback != null) {
            m_craftStartCallback.DynamicInvoke();
        }
    }

    /// <summary>
    /// Asks for confirmation in a modal alert that shows the same gem price the button displays.
    /// </summary>
    private void OnInstantFuseButtonClicked() {
        game.ui3d.controls.RxAlert confirmationAlert = new game.ui3d.controls.RxAlert();
        confirmationAlert.ConfigureButtonVisiblity(true, true, false, false);
        confirmationAlert.SetTitleId("label_enchant_confirm_title");
        int cost = m_slotContainer.GetTemplateItem() == null ? 0 : GetInstantFuseCostFor(m_slotContainer.GetTemplateItem());
        confirmationAlert.SetMessageId("label_enchant_confirm_message", _root.Array_fn.Array(new int[] { cost }));
        confirmationAlert.SetButtonClickCallback(new System.Action<game.ui3d.controls.RxAlert, int>(OnConfirmInstantFusionButtonClicked));
        confirmationAlert.ShowModal();
    }

    private void OnConfirmInstantFusionButtonClicked(game.ui3d.controls.RxAlert alert, int result) {
        // Only result 0 starts the request; the alert is hidden for every result.
        if (result == 0) {
            RequestInstantFusion();
        }
        alert.Hide();
    }

    /// <summary>
    /// Mirrors RequestFusion, but the price comes from GetInstantFuseCostFor, a different currency
    /// is checked, and a shortfall opens the platinum purchase dialog.
    /// </summary>
    private bool RequestInstantFusion() {
        if (m_slotContainer == null) {
            return false;
        }
        if (m_craftButton != null) {
            m_craftButton.SetEnabled(false);
        }
        if (m_instantFuseButton != null) {
            m_instantFuseButton.SetEnabled(false);
        }
        int cost = GetInstantFuseCostFor(m_slotContainer.GetTemplateItem());
        bool hasEnoughCurrency = game.ui3d.store.RxPurchaseManager3D.LocalHeroHasEnoughCurrency(1, (uint)(cost));
        if (hasEnoughCurrency) {
            PerformInstantFuse();
        } else {
            string panelMetaData = m_inventoryPanel.GetPanelTelemetryIdForView() + ".instantFusebutton|insufficientFunds";
            game.ui3d.store.RxPurchaseManager3D.ShowBuyPlatinumDialog(true);
        }
        return hasEnoughCurrency;
    }

    /// <summary>
    /// Same snapshot and flag handling as PerformFuse. The animation callback is
    /// OnInstantFuseConfirmAnimComplete, which goes straight to the completion animation without
    /// the level-up tween.
    /// </summary>
    private void PerformInstantFuse() {
        game.network.RxItemRecord templateItem = m_slotContainer.GetTemplateItem();
        m_currentShardName = templateItem.GetBaseDefinition();
        m_currentShardXp = templateItem.GetExperience();
        m_currentShardLevel = templateItem.GetItemLevel();
        m_confirmAnimComplete = false;
        m_serverActionComplete = false;
        m_slotContainer.PlayConfirmAnim(new System.Action(OnInstantFuseConfirmAnimComplete));
        engine.sound.RxSoundTable.Play("ui", "uiForgeStart", 0);
        //send the request to the server
        game.messages.telemetry.RxTelemetry_UIInfo data = game.ui.core.RxUITelemetry.CreateUITelemetryDataObject(null, m_inventoryPanel.GetPanelTelemetryIdForView(), "instantFuseButton", game.ui3d.core.Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName());
        game.crafting.RxCraftingManager.SendInstantFusionRequestWithMarkedItems(99, 3, data, new System.Action<game.messages.crafting.RxCrafting_CraftRecipeResponse>(OnCraftResponse));
        m_fusionInProgress = true;
        if (m_craftStartCallback != null) {
            m_craftStartCallback.DynamicInvoke();
        }
    }

    /// <summary>
    /// Runs the tween only when the server has already answered, because this callback is then the
    /// later of the two. When the response comes after the animation, OnCraftResponse goes straight
    /// to RunCompleteAnimation and the tween is skipped.
    /// </summary>
    private void OnConfirmAnimComplete() {
        m_confirmAnimComplete = true;
        if (m_serverActionComplete) {
            m_currentXpGained = m_actualXpGained;
            if (m_slotContainer!=null){
                game.network.RxItemRecord baseItem = m_slotContainer.GetTemplateItem();
                if (baseItem != null) {
                    // Sets the bar to the base item's experience before the tween starts.
                    m_progressBar.value = baseItem.GetExperience();
                }
            }
            StartLevelUpAnim();
        }
    }

    /// <summary>
    /// When the response is already in, instant fusion skips the level-by-level tween and shows the
    /// completion animation.
    /// </summary>
    private void OnInstantFuseConfirmAnimComplete() {
        m_confirmAnimComplete = true;
        if (m_serverActionComplete) {
            m_currentXpGained = m_actualXpGained;
            if (m_slotContainer!=null){
                game.network.RxItemRecord baseItem = m_slotContainer.GetTemplateItem();
                if (baseItem != null) {
                    m_progressBar.value = baseItem.GetExperience();
                }
            }
            RunCompleteAnimation();
        }
    }
    
    /// <summary>
    /// Tweens the bar over 0.5 seconds to the snapshot experience plus the remaining gain, capped
    /// at the current level's threshold. Existing tweens on the bar are killed first so repeated
    /// steps don't stack.
    /// </summary>
    private void StartLevelUpAnim() {
        int socketTableRow = game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(m_currentShardName);
        double xpToLevel = PlayScript.DynamicRuntime.PSConverter.ToInt(game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetColString("experiencetolevel", socketTableRow));
        double targetValue = engine.math.RxMath.MinNumber((m_currentShardXp + m_currentXpGained), xpToLevel);
        double tweenDuration = 0.5;
        engine.tween.Tween.killTweensOf(m_progressBar, false);
        engine.tween.Tween.to(m_progressBar, tweenDuration, _root.Object_fn.Object(new string[] { "value", "onComplete" }, new object[] { targetValue, new System.Action(OnLevelUpAnimComplete) }));
    }
    
    /// <summary>
    /// If the threshold is reached, the shard advances to its levelupshard and the gain is reduced
    /// by what that level used. For example, 30 experience plus 200 gained against 100 leaves 130
    /// gained at 0 experience, and the next step is scheduled after 0.05 seconds. A threshold of 0
    /// or one that isn't reached ends the loop with the completion animation.
    /// </summary>
    private void OnLevelUpAnimComplete() {
        int socketTableRow = game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetRowNumberFromFirstColumnMapping(m_currentShardName);
        double xpToLevel = game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetColInt("experiencetolevel", socketTableRow, 0);
        if (xpToLevel > 0 && (m_currentShardXp + m_currentXpGained) >= xpToLevel) {
            string levelUpShard = game.asset.RxGlobalAssets.s_socketPropertiesCSV.GetColString("levelupshard", socketTableRow);
            m_currentShardName = levelUpShard;
            m_currentXpGained = PlayScript.DynamicRuntime.PSConverter.ToInt(m_currentXpGained - (xpToLevel - m_currentShardXp));
            m_currentShardXp = 0;
            m_progressBar.value = 0;
            m_progressBar.maxValue = xpToLevel;
            engine.tween.Tween.delayedCall(0.05, new System.Action(StartLevelUpAnim));
        } else {
            RunCompleteAnimation();
        }
    }

    /// <summary>
    /// The response is kept so the completion delegate can receive it.
    /// </summary>
    private void OnCraftResponse(game.messages.crafting.RxCrafting_CraftRecipeResponse msg) {
        m_response = msg;
        // On failure, the completion callback gets false. m_fusionInProgress is cleared here.
        if (msg.failureFlags != 0) {
            // On failure the error is reported and logged, the in-progress flag is cleared, the
            // buttons are recomputed, and the delegate gets false; no completion animation plays.
            RxClientError.OnStoreError("Enchanting Fusion: " + PlayScript.DynamicRuntime.PSConverter.ImplicitToString(msg.requestedRecipeId));
            engine.core.RxLog.Error("RxEnchantingView: Failed to complete a fusing operation. recipeId: " + PlayScript.DynamicRuntime.PSConverter.ImplicitToString(msg.requestedRecipeId) + ", operation: " + PlayScript.DynamicRuntime.PSConverter.ImplicitToString(msg.requestedOperation) + ", flags: " + PlayScript.DynamicRuntime.PSConverter.ImplicitToString(msg.failureFlags), null);
            m_fusionInProgress = false;
            UpdateViewState();
            SendCompleteCallback(false);
        } else {
            m_updatedItem = msg.updatedItemDesc;
            m_updatedItemSlotIndex = msg.updatedItemSlotIndex;
            m_responseFusionType = (int)msg.craftType;
            m_actualXpGained = msg.craftTypeParam;
            // The completion animation starts here only when the confirm animation has already
            // finished; otherwise the animation callback starts it.
            m_serverActionComplete = true;
            if (m_confirmAnimComplete) {
                RunCompleteAnimation();
            }
        }
    }

    /// <summary>
    /// Without a slot container no animation plays, so the completion delegate never fires and
    /// m_fusionInProgress stays set.
    /// </summary>
    private void RunCompleteAnimation() {
        if (m_slotContainer != null) {
            m_slotContainer.PlayActionCompleteAnim(new System.Action(OnCraftAnimationComplete));
        }
    }

    private void OnCraftAnimationComplete() {
        // The delegate runs before the flag is cleared, so currency updates raised during it still
        // skip UpdateViewState.
        SendCompleteCallback(true);
        m_fusionInProgress = false;
    }
    
    /// <summary>
    /// Restores child mouse interaction on both success and failure, and passes the base level
    /// captured when the fuse began.
    /// </summary>
    private void SendCompleteCallback(bool success) {
        //re-enable interaction
        this.mouseChildren = true;
        if (m_craftCompleteCallback != null) {
            m_craftCompleteCallback.DynamicInvoke(success, m_response, m_currentShardLevel);
        }
    }

    /// <summary>
    /// A click reporting -1 clears every slot and restores the pod filter; any other index only
    /// refreshes the buttons and prices.
    /// </summary>
    private void OnIngredientSlotClicked(int slotIndex) {
        if (slotIndex == -1) {
            ResetView();
        }
        UpdateViewState();
    }

    /// <summary>
    /// Listens for currency changes only while the view is on stage; OnRemovedFromStage removes the
    /// listener.
    /// </summary>
    protected override void OnAddedToStage() {
        base.OnAddedToStage();
        game.actor.RxHeroLocal heroLocal = game.actor.RxHeroLocal.FindPlayer();
        if (heroLocal != null) {
            heroLocal.addEventListener("RxCurrencyUpdated", new System.Action<flash.events.Event>(OnCurrencyUpdated));
        }
    }

    protected override void OnRemovedFromStage() {
        base.OnRemovedFromStage();
        game.actor.RxHeroLocal heroLocal = game.actor.RxHeroLocal.FindPlayer();
        if (heroLocal != null) {
            heroLocal.removeEventListener("RxCurrencyUpdated", new System.Action<flash.events.Event>(OnCurrencyUpdated));
        }
    }

    /// <summary>
    /// Refreshes the buttons after a currency change, which can re-enable them after a failed funds
    /// check. It does nothing while a fusion is in progress.
    /// </summary>
    protected virtual void OnCurrencyUpdated(flash.events.Event @event) {
        if (!m_fusionInProgress) {
            UpdateViewState();
        }
    }

}
}
