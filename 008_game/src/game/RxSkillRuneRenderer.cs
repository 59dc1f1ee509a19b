/*
 * Shows one skill rune or rune fragment in a 3D UI panel and wires its action buttons to forge
 * dialogs, equipment moves and store purchases. Skin parts arrive through OnSkinPartAdded, which
 * caches each named control, hides or disables it and hooks the button callbacks. SetData then
 * unpacks an RxSkillRuneRendererData into the item, the fragment flag and the inventory type, and
 * calls UpdateDisplay. UpdateDisplay branches to a fragment view or a rune view. The fragment view
 * compares owned currency with a single store offer price. The rune view reads level and
 * experience from the enhancement table and decides which of equip, unequip, fuse and evolve to
 * show. The Can* queries only read back the resulting button state, so they reflect the last
 * display update or click.
 */
using System;

using _root;

using PlayScript;

using engine.core;
using engine.asset;

using game.actor;
using game.asset;
using game.inventory;
using game.messages;
using game.messages.store;
using game.messages.telemetry;
using game.network;
using game.store;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.inventory;
using game.ui3d.store;

namespace game
{
namespace ui3d
{
namespace skills
{

/// <summary>
/// The control fields stay null when the skin has no part of that name, so most uses check them
/// before touching them.
/// </summary>
public class RxSkillRuneRenderer : RxXFLElement
{
	/// <summary>
	/// Set only through SetData; while it is null, UpdateDisplay does nothing and every click
	/// handler logs an error and returns.
	/// </summary>
	protected RxItemRecord m_item;
	protected bool m_isFragment;
	/// <summary>
	/// Not used by the display; it is passed unchanged as the second argument of EquipItem when
	/// equipping.
	/// </summary>
	protected int m_inventoryType;
	protected RxTextLabel m_nameLabel;
	protected RxTextLabel m_levelLabel;
	protected RxTextLabel m_xpLabel;
	protected RxTextLabel m_quantityLabel;
	protected RxButton m_fusionButton;
	protected RxButton m_evoButton;
	protected RxButton m_equipButton;
	protected RxButton m_unequipButton;
	protected RxButton m_craftButton;
	protected RxProgressBar m_progressBar;
	protected RxEquipmentSlot m_itemSlot;

	/// <summary>
	/// Both base constructor arguments are null; the controls arrive later, one by one, through
	/// OnSkinPartAdded.
	/// </summary>
	public RxSkillRuneRenderer () : base(null, null)
	{
	}

	/// <summary>
	/// Called once per named skin part; unknown names only reach the base handler. Labels, fuse,
	/// evo, craft, slot and progress start hidden, while equip and unequip start visible but
	/// disabled, until UpdateDisplay decides what to show.
	/// </summary>
	override protected void OnSkinPartAdded (string name, RxUI3DElement element)
	{
		if (name == "nameLabel") {
			m_nameLabel = (RxTextLabel)element;
			m_nameLabel.visible = false;
		}
		else if (name == "levelLabel") {
			m_levelLabel = (RxTextLabel)element;
			m_levelLabel.visible = false;
		}
		else if (name == "xpLabel") {
			m_xpLabel = (RxTextLabel)element;
			m_xpLabel.visible = false;
		}
		else if (name == "quantityLabel") {
			m_quantityLabel = (RxTextLabel)element;
			m_quantityLabel.visible = false;
		}
		else if (name == "fuseButton") {
			m_fusionButton = (RxButton)element;
			m_fusionButton.SetLocaleId("dialog_skills_rune_fuse_button");
			m_fusionButton.SetCallback(OnFusionButtonClicked);
			m_fusionButton.visible = false;
		}
		else if (name == "evoButton") {
			m_evoButton = (RxButton)element;
			m_evoButton.SetLocaleId("dialog_skills_rune_evo_button");
			m_evoButton.SetCallback(OnEvolutionButtonClicked);
			m_evoButton.visible = false;
		}
		else if (name == "equipButton") {
			m_equipButton = (RxButton)element;
			m_equipButton.SetLocaleId("dialog_skills_rune_equip_button");
			m_equipButton.SetCallback(OnEquipButtonClicked);
			m_equipButton.enabled = false;
		}
		else if (name == "unequipButton") {
			m_unequipButton = (RxButton)element;
			m_unequipButton.SetLocaleId("dialog_skills_rune_unequip_button");
			m_unequipButton.SetCallback(OnUnEquipButtonClicked);
			m_unequipButton.enabled = false;
		}
		else if (name == "craftButton") {
			m_craftButton = (RxButton)element;
			m_craftButton.SetLocaleId("dialog_skills_rune_craft_button");
			m_craftButton.SetCallback(OnCraftButtonClicked);
			m_craftButton.visible = false;
		}
		else if (name == "itemSlot") {
			m_itemSlot = (RxEquipmentSlot)element;
			m_itemSlot.SetAutoLayout(true);
			m_itemSlot.ConfigureFlags(1+4+32+512+49152);
			m_itemSlot.visible = false;
		}
		else if (name == "runeFragProgress") {
			m_progressBar = (RxProgressBar)element;
			// maxValue and value are set later
			m_progressBar.visible = false;
		}

		// The base handler runs after the field is cached, for every part name, handled here or
		// not.
		base.OnSkinPartAdded (name, element);
	}

	override protected void OnAddedToStage()
	{
		base.OnAddedToStage();
	}

	override protected void OnRemovedFromStage()
	{
		base.OnRemovedFromStage();
	}

	override public void SetData (object value)
	{
		// This is a reference check, so passing the same data object again skips the redraw; to
		// refresh after the item itself changes, call UpdateDisplay directly.
		if (_data == value) {
			return;
		}

		_data = value;

		// Data of any other type, null included, is stored but leaves the previously unpacked
		// item, flag and inventory type in place.
		if (_data is RxSkillRuneRendererData)
		{
			RxSkillRuneRendererData rendererData = _data as RxSkillRuneRendererData;

			m_item = rendererData.GetItemRecord();
			m_isFragment = rendererData.GetIsFragment();
			m_inventoryType = rendererData.GetInventoryType();
		}
		
		UpdateDisplay();
	}

	////////////////////////////////

	public virtual bool CanCraft ()
	{
		// Derived only from button state: it is true after a fragment redraw found enough
		// currency, and false once a craft request has disabled the button.
		return (m_craftButton != null && m_craftButton.visible && m_craftButton.enabled);
	}

	public virtual bool CanEvolve ()
	{
		return (m_evoButton != null && m_evoButton.visible && m_evoButton.enabled);
	}

	public virtual bool CanEquip ()
	{
		return (m_equipButton != null && m_equipButton.visible && m_equipButton.enabled);
	}

	/// <summary>
	/// Maps the rune's base definition to a skill name through the skill runes table and asks the
	/// abilities whether that skill is locked by level. It returns false when there is no item or
	/// no local player.
	/// </summary>
	private bool IsEquippable ()
	{
		if (m_item != null) {
			string baseDef = m_item.GetBaseDefinition ();

			string skillName = RxGlobalAssets.s_skillRunesCSV.GetMappedString ("skillName", baseDef);

			RxHeroLocal player = RxHeroLocal.FindPlayer ();
			if (player != null) {
				return !RxHeroLocal.GetAbilities ().IsSkillLockedDueToLevel (RxAbilities.SkillNameToId (skillName));
			}
		}

		return false;
	}

	public virtual void UpdateDisplay ()
	{
		// With no item or no base definition, no control is touched, so every control keeps its
		// last state.
		if (m_item == null) {
			return;
		}

		string itemName = m_item.GetBaseDefinition();
		if (itemName == null) {
			return;
		}

		if (m_isFragment) {
			UpdateDisplayForRuneFragment(itemName);
		}
		else {
			UpdateDisplayForRune(itemName);
		}
	}

	/// <summary>
	/// Shows the name and slot, then requires exactly one skillRunes store offer for this item,
	/// priced in exactly one currency item. Otherwise it returns early and leaves the progress bar
	/// and all buttons as they were.
	/// </summary>
	public virtual void UpdateDisplayForRuneFragment (string itemName)
	{
		RxAssetCSV itemCSV = RxGlobalAssets.s_itemCSV;

		if (m_nameLabel != null) {
			m_nameLabel.SetLocaleId (itemCSV.GetMappedString ("dispName", itemName));
			m_nameLabel.visible = true;
		}

		// no level display for fragments
		if (m_levelLabel != null) {
			m_levelLabel.visible = false;
		}

		if (m_itemSlot != null) {
			m_itemSlot.SetData (m_item);
			m_itemSlot.visible = true;
		}

		// note these are rune items, not runefragment items but store offer is expecting/parsing
		// runefragment names
		Vector<RxStore_OfferInfo> offerArr = game.store.RxStore.instance.GetOffersByStore ("skillRunes", itemName);
		if ((offerArr == null) || (offerArr.length != 1) || (offerArr[0].currencyItems == null) || (offerArr[0].currencyItems.length != 1)) {
			return;
		}

		string requiredCurrencyName = offerArr[0].currencyItems[0].currencyItem;
		int requiredCurrencyAmount = (int)offerArr[0].currencyItems[0].price;

		// Currency is counted across local player inventories 0 and 1, the same ones the craft
		// purchase may draw from.
		Vector<RxInventory> inventories = new Vector<RxInventory> (0);
		inventories.push (RxInventoryManager.GetLocalPlayerInventory (0));
		inventories.push (RxInventoryManager.GetLocalPlayerInventory (1));

		int numFragments = CountItemsInInventories (requiredCurrencyName, inventories);

		if (m_progressBar != null) {

			// Unclamped so a surplus shows. With a price of 10, owning 7 shows 7 of 10 and leaves
			// craft disabled with the cannot-afford tooltip and counter 0. Owning 12 shows 12 of
			// 10 and enables craft with counter 1.
			m_progressBar.SetConstrainValueToMax (false);
			m_progressBar.maxValue = requiredCurrencyAmount;
			m_progressBar.value = numFragments;
			m_progressBar.SetValueLabelFormat ("dialog_skill_rune_fragment_progress");
			m_progressBar.visible = true;
		}

		if (m_craftButton != null) {
			m_craftButton.visible = true;

			bool buttonEnabled = (numFragments >= requiredCurrencyAmount);

			m_craftButton.enabled = buttonEnabled;
			m_craftButton.SetCounterValue (m_craftButton.enabled ? 1 : 0);

			if (buttonEnabled) {
				m_craftButton.SetTooltip (null);
			}
			else {
				// The last argument is 1 when the clickToShowInventoryTooltips launch parameter is
				// set, otherwise 0.
				m_craftButton.SetTooltip ("dialog_skills_rune_craft_fail_cannot_afford", "bottom", null, null, null, null, 11, 0, RxLaunchParameters.GetBoolean ("clickToShowInventoryTooltips") ? 1u : 0u);
			}
		}

		// Equip, unequip, fuse and evolve apply only to full runes, so they are hidden for
		// fragments.
		if (m_equipButton != null) {
			m_equipButton.visible = false;
		}

		if (m_unequipButton != null) {
			m_unequipButton.visible = false;
		}

		if (m_fusionButton != null) {
			m_fusionButton.visible = false;
		}

		if (m_evoButton != null) {
			m_evoButton.visible = false;
		}
	}

	/// <summary>
	/// The level is shown as starLevel out of a fixed maximum of 10. A rune with no row in the
	/// enhancement table keeps level 0 and shows neither the level label nor the progress bar.
	/// </summary>
	public virtual void UpdateDisplayForRune (string itemName)
	{
		RxAssetCSV itemCSV = RxGlobalAssets.s_itemCSV;

		if (m_nameLabel != null) {
			m_nameLabel.SetLocaleId (itemCSV.GetMappedString ("dispName", itemName));
			m_nameLabel.visible = true;
		}

		int level = 0;
		int maxLevel = 10;
		bool isEnhanceable = RxGlobalAssets.s_enhancementPropertiesCSV.RowExists (itemName);
		if (isEnhanceable) {

			level = RxGlobalAssets.s_enhancementPropertiesCSV.GetMappedInt ("starLevel", itemName, 0);

			if (m_levelLabel != null) {
				string locId = "label_item_rune_level";
				m_levelLabel.SetLocaleId (locId, Array_fn.Array (new int[] { level, maxLevel }));
				m_levelLabel.visible = true;
			}
		}
		else {
			m_levelLabel.visible = false;
		}

		if (m_itemSlot != null) {
			m_itemSlot.SetData (m_item);
			m_itemSlot.visible = true;
		}

		if (m_progressBar != null) {

			if (isEnhanceable) {
				// Unlike the fragment view, the value is constrained to maxValue here.
				m_progressBar.SetConstrainValueToMax (true);

				double itemMaxExperience = RxGlobalAssets.s_enhancementPropertiesCSV.GetMappedNumber ("experiencetolevel", itemName, 0);
				// An experiencetolevel of 0 or missing is treated as maxed: the bar is drawn full
				// at 1 of 1 with the max label format, which also avoids a zero maximum.
				if (itemMaxExperience > 0) {
					double itemCurrentExperience = m_item.GetInventoryItemDescription ().dynamicInfo.experience;
					m_progressBar.maxValue = itemMaxExperience;
					m_progressBar.value = itemCurrentExperience;
					m_progressBar.SetValueLabelFormat ("dialog_skills_rune_xp_format");
				}
				else {
					m_progressBar.maxValue = 1;
					m_progressBar.value = 1;
					m_progressBar.SetValueLabelFormat ("dialog_skills_rune_xp_max");
				}
			
				m_progressBar.visible = true;
			}
			else {
				m_progressBar.visible = false;
			}
		}

		bool canEquip = false;
		bool canReplace = false;

		RxHeroLocal player = RxHeroLocal.FindPlayer ();
		if (player != null) {
			RxEquipmentInventory equipInventoryComponent = player.GetEquipmentInventory ();
			if (equipInventoryComponent != null) {
				// find any item index (or none) to equip at
				Vector<int> destSlotIndices = RxEquipmentInventory.GetEquippableIndicesByItemRecord (m_item);
				// The rune must map to exactly one equipment slot. If that slot holds this same
				// record, canEquip is false and unequip is offered instead, and any other occupant
				// makes the equip a replacement. Zero or several slots log an error and leave both
				// flags false.
				if (destSlotIndices != null && destSlotIndices.length == 1) {
					RxItemRecord itemInSlot = equipInventoryComponent.GetItemAtIndex (destSlotIndices [0]);
					canReplace = (itemInSlot != null);
					canEquip = (m_item != itemInSlot);
				}
				else {
					RxLog.Error ("invalid equip indices for rune", Object_fn.Object (new string[] { "runeItemName", "equipIndices" }, new object[] { itemName, destSlotIndices }));
				}
			}
		}

		if (m_equipButton != null) {
			m_equipButton.visible = canEquip;
			// The button is visible whenever the rune is not already in its slot, but enabled only
			// if its skill is unlocked at the player's level. The counter badge shows 1 only for
			// an unlocked rune going into an empty slot.
			m_equipButton.enabled = canEquip && IsEquippable ();
			m_equipButton.SetCounterValue (canEquip && !canReplace && IsEquippable () ? 1 : 0);
		}
		
		if (m_unequipButton != null) {
			int sourceInventoryType = 0;
			RxInventory sourceInventory = RxInventoryManager.GetLocalPlayerInventory (sourceInventoryType);
				
			// Unequipping needs a free slot in inventory 0, the same destination that
			// OnUnEquipButtonClicked uses.
			bool hasSpaceForUnequippedItem = (sourceInventory != null && sourceInventory.GetNumOpenSlots () != 0);
			m_unequipButton.visible = !canEquip;
			m_unequipButton.enabled = !canEquip && hasSpaceForUnequippedItem;

			if (!hasSpaceForUnequippedItem) {
				m_unequipButton.SetTooltip ("dialog_skills_rune_unequip_fail_inv_full", "bottom", null, null, null, null, 11, 0, RxLaunchParameters.GetBoolean ("clickToShowInventoryTooltips") ? 1u : 0u);
			}
		}

		// At level 10 or above, fusion gives way to evolution. Fuse shows below the maximum;
		// evolve shows at the maximum only when the table names a non-empty evolveditem, so
		// starLevel 10 with an evolveditem gives a visible evo button with counter 1 and a hidden
		// fuse button.
		bool enableCraftProcesses = (level >= maxLevel);

		if (m_fusionButton != null) {
			m_fusionButton.visible = (isEnhanceable && !enableCraftProcesses);
		}

		if (m_evoButton != null) {
			bool canEvolve = false;

			if (isEnhanceable) {
				string evolvedItemName = RxGlobalAssets.s_enhancementPropertiesCSV.GetMappedString ("evolveditem", itemName);
				canEvolve = (evolvedItemName != null && evolvedItemName.Length > 0);
			}

			m_evoButton.visible = (isEnhanceable && enableCraftProcesses && canEvolve);
			m_evoButton.SetCounterValue (m_evoButton.visible ? 1 : 0);
		}

		if (m_craftButton != null) {
			// Crafting belongs to fragments only.
			m_craftButton.visible = false;
		}

		InvalidateDisplayState ();
	}

	////////////////////////////////

	public virtual void OnFusionButtonClicked ()
	{
		if (m_item == null) {
			RxLog.Debug ("RxSkillRuneRenderer.OnFuseButtonClicked NO ITEM");
			RxLog.Error ("can not fuse missing skill rune item");
			return;
		}

		string itemName = m_item.GetBaseDefinition();
		if (itemName == null) {
			RxLog.Debug ("RxSkillRuneRenderer.OnFuseButtonClicked NO ITEM NAME");
			return;
		}

		RxLog.Debug ("RxSkillRuneRenderer.OnFuseButtonClicked '" + itemName + "'");

		string skillName = RxGlobalAssets.s_skillRunesCSV.GetMappedString ("skillName", itemName);

		// Stores skillsDetail as the last panel seen, with a JSON extra holding this rune's skill
		// name and the runes view, then opens the forge dialog in fusion mode for this item.
		object extra = Object_fn.Object (new string[] { "skillName", "view" }, new object[] { skillName, "runes" });
		string extraStr = JSON.stringify (extra);
		Rx3DDialogManager.instance.SetLastPanelSeen ("skillsDetail", extraStr);
		Rx3DDialogManager.instance.ShowForgeDialog ("fusion", m_item);
	}

	public virtual void OnEvolutionButtonClicked ()
	{
		if (m_item == null) {
			RxLog.Debug ("RxSkillRuneRenderer.OnEvolutionButtonClicked NO ITEM");
			RxLog.Error ("can not evolve missing skill rune item");
			return;
		}

		string itemName = m_item.GetBaseDefinition();
		if (itemName == null) {
			RxLog.Debug ("RxSkillRuneRenderer.OnEvolutionButtonClicked NO ITEM NAME");
			return;
		}

		RxLog.Debug ("RxSkillRuneRenderer.OnEvolutionButtonClicked '" + itemName + "'");

		string skillName = RxGlobalAssets.s_skillRunesCSV.GetMappedString ("skillName", itemName);

		object extra = Object_fn.Object (new string[] { "skillName", "view" }, new object[] { skillName, "runes" });
		string extraStr = JSON.stringify (extra);
		Rx3DDialogManager.instance.SetLastPanelSeen ("skillsDetail", extraStr);
		// Same steps as fusion; only the forge mode differs.
		Rx3DDialogManager.instance.ShowForgeDialog ("evolution", m_item);
	}

	public virtual void OnEquipButtonClicked ()
	{
		if (m_item == null) {
			RxLog.Debug ("RxSkillRuneRenderer.OnEquipButtonClicked NO ITEM");
			RxLog.Error ("can not equip missing skill rune item");
			return;
		}

		string itemName = m_item.GetBaseDefinition();
		if (itemName == null) {
			RxLog.Debug ("RxSkillRuneRenderer.OnEquipButtonClicked NO ITEM NAME");
			return;
		}

		RxLog.Debug ("RxSkillRuneRenderer.OnEquipButtonClicked '" + itemName + "'");

		RxEquipmentInventory equipmentInventoryComponent = RxInventoryManager.GetLocalPlayerEquipmentInventory ();
		if (equipmentInventoryComponent == null) {
			RxLog.Error ("can not find local player equipment inventory", Object_fn.Object (new string[] { "itemName" }, new object[] { itemName }));
			return;
		}

		// The button is disabled and its badge cleared before the equip call, so a second click
		// cannot repeat it; the next UpdateDisplay recomputes both.
		if (m_equipButton != null) {
			m_equipButton.enabled = false;
			m_equipButton.SetCounterValue(0);
		}

		equipmentInventoryComponent.EquipItem(m_item, m_inventoryType);
	}

	public virtual void OnUnEquipButtonClicked ()
	{
		if (m_item == null) {
			RxLog.Debug ("RxSkillRuneRenderer.OnUnEquipButtonClicked NO ITEM");
			RxLog.Error ("can not unequip skill rune: missing skill rune item");
			return;
		}

		string itemName = m_item.GetBaseDefinition();
		if (itemName == null) {
			RxLog.Debug ("RxSkillRuneRenderer.OnUnEquipButtonClicked NO ITEM NAME");
			return;
		}

		RxLog.Debug ("RxSkillRuneRenderer.OnUnEquipButtonClicked '" + itemName + "'");

		RxEquipmentInventory equipmentInventoryComponent = RxInventoryManager.GetLocalPlayerEquipmentInventory();
		if (equipmentInventoryComponent == null) {
			RxLog.Error ("can not unequip skill rune: can not find local player equipment inventory", Object_fn.Object (new string[] { "itemName" }, new object[] { itemName }));
			return;
		}

		// Unequipped runes go only to inventory 0, and a full inventory stops here, matching the
		// disabled state set in UpdateDisplayForRune.
		int destinationInventoryType = 0;
		RxInventory destinationInventory = RxInventoryManager.GetLocalPlayerInventory (destinationInventoryType);
		if (destinationInventory == null) {
			RxLog.Error ("can not unequip skill rune: can not find destination inventory", Object_fn.Object (new string[] { "itemName" }, new object[] { itemName }));
			return;
		}

		bool isDestInventoryFull = (destinationInventory.GetNumOpenSlots () == 0);
		if (isDestInventoryFull) {
			RxLog.Error ("can not unequip skill rune: destination inventory is full", Object_fn.Object (new string[] { "itemName" }, new object[] { itemName }));
			return;
		}

		int destinationInventoryIndex = destinationInventory.GetIndexOfFirstEmptySlot ();
		if (destinationInventoryIndex != -1) {
			// The result is read as a pair, with the inventory at index 0 and the slot at index 1.
			// The equipped rune is then swapped into the first empty slot of inventory 0.
			Vector<int> sourceIndices = RxInventoryManager.FindItem (m_item);

			if (sourceIndices == null) {
				return;
			}

			int sourceInventoryIndex = sourceIndices [0];
			int sourceSlotIndex = sourceIndices [1];
			bool swapSuccess = RxInventoryManager.SwapItems (sourceInventoryIndex, sourceSlotIndex, destinationInventoryType, destinationInventoryIndex);
			if (!swapSuccess) {
				return;
			}

			// Disabled only after a successful swap; if the swap fails, the button stays usable.
			if (m_unequipButton != null) {
				m_unequipButton.enabled = false;
			}
		}
	}

	public virtual void OnCraftButtonClicked ()
	{
		if (m_item == null) {
			RxLog.Debug ("RxSkillRuneRenderer.OnCraftButtonClicked NO ITEM");
			RxLog.Error ("can not craft missing skill rune item");
			return;
		}

		string itemName = m_item.GetBaseDefinition();
		if (itemName == null) {
			RxLog.Debug ("RxSkillRuneRenderer.OnCraftButtonClicked NO ITEM NAME");
			return;
		}

		RxLog.Debug ("RxSkillRuneRenderer.OnCraftButtonClicked '" + itemName + "'");

		RxTelemetry_UIInfo uiInfo = new RxTelemetry_UIInfo ();

		Vector<RxStore_OfferInfo> offerArr = game.store.RxStore.instance.GetOffersByStore ("skillRunes", itemName);
		// Same single-offer, single-currency rule as the fragment view; anything else does
		// nothing.
		if ((offerArr == null) || (offerArr.length != 1) || (offerArr[0].currencyItems == null) || (offerArr[0].currencyItems.length != 1)) {
			return;
		}

		// The purchase may use inventories 0 and 1. Once the request is sent, the button is
		// disabled and a busy indicator is shown until the response arrives.
		bool success = RxPurchaseManager3D.RequestPurchase (offerArr [0], OnStorePurchaseResponseMessage, uiInfo, false, Vector_fn.Vector<int> (Array_fn.Array (new int[] { 0, 1 }))); // inventory #0 and #1
		if (success) {
			// hit server - disable
			if (m_craftButton != null) {
				m_craftButton.enabled = false;
				m_craftButton.SetCounterValue(0);
				m_craftButton.ToggleBusyIndicator(true);
			}
		}
	}

	private void OnStorePurchaseResponseMessage (game.store.RxStore storeFront, RxStore_PurchaseResponseMessage msg)
	{
		// Runs for any response value: it only clears the busy indicator and keeps the craft
		// button disabled, so re-enabling it needs a fresh UpdateDisplay.
		RxLog.Debug ("RxSkillRuneRenderer.OnStorePurchaseResponseMessage response " + msg.response);

		if (m_craftButton != null) {
			m_craftButton.enabled = false;
			m_craftButton.SetCounterValue(0);
			m_craftButton.ToggleBusyIndicator(false);
		}
	}

	private int CountItemsInInventories (string itemName, Vector<RxInventory> inventories)
	{
		// Sums GetNumItemsWithName over the given inventories and skips null entries; an empty
		// list gives 0.
		int count = 0;

		foreach (RxInventory currInventory in inventories) {
			if (currInventory != null) {
				count += currInventory.GetNumItemsWithName (itemName);
			}
		}

		return count; 
	}

}

}
}
}
