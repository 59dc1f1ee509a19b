/*
 * Shows the forge's quality choices and its next upgrade offer, and passes the chosen recipe row
 * to whoever registered a mode-select callback. OnSkinPartAdded captures the named parts as the
 * layout builds. InitializeView and SetBackButtonCallback queue themselves with
 * AddInternalInitCallback until m_childrenCreated is set, and after that they act at once.
 * RefreshView enables each quality button according to whether its recipe can be crafted, and then
 * shows either a priced upgrade button or the mastered label. A quality pick and a confirmed
 * upgrade both end in OnRecipeSelected. While the view is on stage, Update looks for an active
 * forge special event on every tick.
 */
#pragma warning disable 109

using engine.core;
using engine.localization;
using engine.sound;
using engine.tween;
using engine.tween.easing;
using game.actor;
using game.crafting;
using game.inventory;
using game.messages.gamedata;
using game.messages.specialevents;
using game.messages.store;
using game.specialevents;
using game.store;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.inventory;
using System;
using _root;
using System.Text;
using System.Runtime;
using PlayScript;
using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using StringBuilder = System.Text.StringBuilder;

namespace game.ui3d.forge
{
	public class RxForgeQualitySelectView : RxXFLElement, RxIUIInventoryView
	{
		/// <summary>
		/// Called with a single int recipe row when a quality or a confirmed upgrade is chosen;
		/// while it is null, selections go nowhere.
		/// </summary>
		private Delegate m_modeSelectCallback;
		
		/// <summary>
		/// Kept so RefreshView can clear its busy state and CloseView can hide it; null when no
		/// upgrade dialog is open.
		/// </summary>
		private RxForgeUpgradeConfirmationDialog m_upgradeDialog;
		
		private RxUI3DElement m_qualitySelectView;
		
		private RxTextLabel m_dailyEventLabel;
		
		private RxTextLabel m_dailyEventDescriptionLabel;
		
		private RxTextLabel m_dailyEventTimeLabel;
		
		private RxTextLabel m_qualityInstructionsLabel;
		
		private RxButton m_fineQualitySelectButton;
		
		private RxButton m_superiorQualitySelectButton;
		
		private RxButton m_epicQualitySelectButton;
		
		private RxButton m_legendaryQualitySelectButton;
		
		private RxButton m_upgradeForgeButton;
		
		private RxTextLabel m_upgradeLabel;
		
		private RxTextLabel m_upgradeUnlockLabel;
		
		private RxTextLabel m_forgeMasteredLabel;
		
		private RxButton m_backButton;
		
		/// <summary>
		/// Row of the upgrade recipe, captured when the dialog opens so the confirm handler can
		/// send it later; stays -1 until the upgrade button has found a recipe.
		/// </summary>
		private int m_upgradeRow = -1;

		public RxForgeQualitySelectView(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = (uint)(0)) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}

		/// <summary>
		/// Runs once per named part; the `as` results are used without null checks, so each named
		/// part must have the expected type. All four quality buttons share one handler and differ
		/// only in the quality identifier bound as its argument.
		/// </summary>
		protected override  void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "dailyEventLabel")
			{
				this.m_dailyEventLabel = element as RxTextLabel;
				this.m_dailyEventLabel.SetLocaleId("label_forge_daily_event_title", null, false);
			}
			else if (name == "dailyEventDescriptionLabel")
			{
				this.m_dailyEventDescriptionLabel = element as RxTextLabel;
				this.m_dailyEventDescriptionLabel.SetLocaleId("label_forge_daily_event_description", null, false);
			}
			else if (name == "dailyEventTimeLabel")
			{
				this.m_dailyEventTimeLabel = element as RxTextLabel;
				this.m_dailyEventTimeLabel.SetLocaleId("label_forge_daily_event_time_remaining", null, false);
			}
			else if (name == "qualityInstructionsLabel")
			{
				this.m_qualityInstructionsLabel = element as RxTextLabel;
				this.m_qualityInstructionsLabel.SetLocaleId("label_forge_quality_instructions", null, false);
			}
			else if (name == "fineQualitySelectButton")
			{
				this.m_fineQualitySelectButton = element as RxButton;
				// The fine button uses the identifier "good", which is one of the keys
				// GetRecipeRowForQuality recognises.
				this.m_fineQualitySelectButton.SetCallback(new Action<string>(this.OnQualityButtonSelected), _root.Array_fn.Array("good"));
				this.m_fineQualitySelectButton.SetLocaleId(RxInventoryUtils.GetLocIdForQualityIdentifier("good"), null);
			}
			else if (name == "superiorQualitySelectButton")
			{
				this.m_superiorQualitySelectButton = element as RxButton;
				this.m_superiorQualitySelectButton.SetCallback(new Action<string>(this.OnQualityButtonSelected), _root.Array_fn.Array("superior"));
				this.m_superiorQualitySelectButton.SetLocaleId(RxInventoryUtils.GetLocIdForQualityIdentifier("superior"), null);
			}
			else if (name == "epicQualitySelectButton")
			{
				this.m_epicQualitySelectButton = element as RxButton;
				this.m_epicQualitySelectButton.SetCallback(new Action<string>(this.OnQualityButtonSelected), _root.Array_fn.Array("epic"));
				this.m_epicQualitySelectButton.SetLocaleId(RxInventoryUtils.GetLocIdForQualityIdentifier("epic"), null);
			}
			else if (name == "legendaryQualitySelectButton")
			{
				this.m_legendaryQualitySelectButton = element as RxButton;
				this.m_legendaryQualitySelectButton.SetCallback(new Action<string>(this.OnQualityButtonSelected), _root.Array_fn.Array("legendary"));
				this.m_legendaryQualitySelectButton.SetLocaleId(RxInventoryUtils.GetLocIdForQualityIdentifier("legendary"), null);
			}
			else if (name == "upgradeForgeButton")
			{
				this.m_upgradeForgeButton = element as RxButton;
				this.m_upgradeForgeButton.SetLocaleId("label_forge_upgrade_forge", null);
				this.m_upgradeForgeButton.SetCallback(new Action(this.OnUpgradeForgeButtonClicked), null);
			}
			else if (name == "upgradeUnlockLabel")
			{
				this.m_upgradeUnlockLabel = element as RxTextLabel;
				// Lets the font shrink so the localized unlock text fits the label's bounds.
				this.m_upgradeUnlockLabel.SetSizeFontToFit(true);
				this.m_upgradeUnlockLabel.SetLocaleId("label_forge_next_upgrade_unlocks", null, false);
			}
			else if (name == "upgradeLabel")
			{
				// No text is set here; RefreshView sets the locale and quality style from the next
				// unlocked recipe.
				this.m_upgradeLabel = element as RxTextLabel;
				return;
			}
			else if (name == "forgeMasteredLabel")
			{
				this.m_forgeMasteredLabel = element as RxTextLabel;
				this.m_forgeMasteredLabel.SetLocaleId("label_forge_mastered", null, false);
			}
			else if (name == "backButton")
			{
				this.m_backButton = element as RxButton;
				this.m_backButton.SetLocaleId("button_label_back", null);
			}
		}

		public virtual  void SetModeSelectCallback(Delegate callback)
		{
			this.m_modeSelectCallback = callback;
		}

		/// <summary>
		/// If the children do not exist yet, the call is packed with its argument and replayed once
		/// they are created. Until then the back button has no callback.
		/// </summary>
		public virtual  void SetBackButtonCallback(Delegate callback)
		{
			_root.Array initArgs = PlayScript.Support.CreateArgumentsArray((Delegate)(new Action<Delegate>(this.SetBackButtonCallback)), new object[]{callback});
			if (this.m_childrenCreated)
			{
				if (this.m_backButton != null)
				{
					this.m_backButton.SetCallback(callback, null);
				}
			}
			else
			{
				this.AddInternalInitCallback(new Action<Delegate>(this.SetBackButtonCallback), initArgs);
			}
		}

		/// <summary>
		/// hero and owner are used only to replay the call later; once the children exist,
		/// initializing just refreshes the view.
		/// </summary>
		public virtual  void InitializeView(RxHero hero, RxInventoryPanel owner)
		{
			_root.Array initArgs = PlayScript.Support.CreateArgumentsArray((Delegate)(new Action<RxHero, RxInventoryPanel>(this.InitializeView)), new object[]{hero, owner});
			if (this.m_childrenCreated)
			{
				this.RefreshView();
			}
			else
			{
				this.AddInternalInitCallback(new Action<RxHero, RxInventoryPanel>(this.InitializeView), initArgs);
			}
		}

		/// <summary>
		/// Dropping the reference after hiding the dialog stops later refreshes from toggling a
		/// dialog that is already closed.
		/// </summary>
		public virtual  void CloseView()
		{
			if (this.m_upgradeDialog != null)
			{
				this.m_upgradeDialog.Hide(true);
				this.m_upgradeDialog = null;
			}
		}

		/// <summary>
		/// Brings button states and upgrade visibility up to date with the current crafting state.
		/// It can run before every part exists, because each part is null-checked.
		/// </summary>
		public virtual  void RefreshView()
		{
			bool canCraft = default(bool);
			if (this.m_fineQualitySelectButton != null)
			{
				// CanCraftRecipe returning zero means the recipe can be crafted; any other result
				// disables the button and shows that quality's unlock tooltip above it.
				canCraft = RxCraftingManager.CanCraftRecipe((uint)(this.GetRecipeRowForQuality("good")), 0, false, true, false, -1) == (uint)(0);
				this.m_fineQualitySelectButton.SetEnabled(canCraft, false);
				this.m_fineQualitySelectButton.SetTooltip((!canCraft ? "forge_unlock_fine_tooltip" : null), "top", null, null, null, null, 11, 0.0, 0);
			}
			if (this.m_superiorQualitySelectButton != null)
			{
				canCraft = RxCraftingManager.CanCraftRecipe((uint)(this.GetRecipeRowForQuality("superior")), 0, false, true, false, -1) == (uint)(0);
				this.m_superiorQualitySelectButton.SetEnabled(canCraft, false);
				this.m_superiorQualitySelectButton.SetTooltip((!canCraft ? "forge_unlock_superior_tooltip" : null), "top", null, null, null, null, 11, 0.0, 0);
			}
			if (this.m_epicQualitySelectButton != null)
			{
				canCraft = RxCraftingManager.CanCraftRecipe((uint)(this.GetRecipeRowForQuality("epic")), 0, false, true, false, -1) == (uint)(0);
				this.m_epicQualitySelectButton.SetEnabled(canCraft, false);
				this.m_epicQualitySelectButton.SetTooltip((!canCraft ? "forge_unlock_epic_tooltip" : null), "top", null, null, null, null, 11, 0.0, 0);
			}
			if (this.m_legendaryQualitySelectButton != null)
			{
				canCraft = RxCraftingManager.CanCraftRecipe((uint)(this.GetRecipeRowForQuality("legendary")), 0, false, true, false, -1) == (uint)(0);
				this.m_legendaryQualitySelectButton.SetEnabled(canCraft, false);
				this.m_legendaryQualitySelectButton.SetTooltip((!canCraft ? "forge_unlock_legendary_tooltip" : null), "top", null, null, null, null, 11, 0.0, 0);
			}
			// A null result means no recipe covers the current crafting level, so the view hides
			// the upgrade button and shows the mastered label.
			dynamic upgradeRecipe = this.GetUpgradeRecipeForNextLevel();
			if (upgradeRecipe != null && !PSUnaryOperation.UntypedEqualsNull((object)upgradeRecipe.data))
			{
				string offerName = upgradeRecipe.data.inputOfferName;
				// The price comes from the store offer in the "_special_forge" aisle named by the
				// recipe's inputOfferName. If no such offer exists, nothing in this branch changes
				// and visibilities stay as they were.
				RxStore_OfferInfo offer = RxStore.instance.GetOfferByAisleAndItem("_special_forge", offerName, 1, -1);
				if (offer != null)
				{
					uint currency = offer.currencies[0].currency;
					uint price = offer.currencies[0].price;
					if (this.m_upgradeForgeButton != null)
					{
						this.m_upgradeForgeButton.SetPriceValueToOffer(offer, false);
						this.m_upgradeForgeButton.visible = true;
					}
					if (this.m_upgradeUnlockLabel != null)
					{
						this.m_upgradeUnlockLabel.visible = true;
					}
					if (this.m_upgradeLabel != null)
					{
						this.m_upgradeLabel.visible = true;
					}
					if (this.m_forgeMasteredLabel != null)
					{
						this.m_forgeMasteredLabel.visible = false;
					}
					// Only the first recipe unlocked by the next upgrade decides the upgrade
					// label's text and its quality styling.
					_root.Array unlockedRecipes = RxCraftingManager.GetRecipesUnlockedAtNextUpgrade((uint)(1));
					if (unlockedRecipes != null && unlockedRecipes.length > 0)
					{
						dynamic recipeData = RxCraftingManager.GetRowDataForRecipe(PSConverter.ToInt((object)unlockedRecipes[0]));
						if (PSConverter.ToBoolean((object)recipeData))
						{
							string quality = RxInventoryUtils.GetQualityForItem(PSConverter.ToString((object)recipeData.outputItem1), true);
							if (this.m_upgradeLabel != null)
							{
								this.m_upgradeLabel.SetLocaleId(RxInventoryUtils.GetLocIdForItemQuality(PSConverter.ToString((object)recipeData.outputItem1)), null, false);
								this.m_upgradeLabel.StyleForItemQuality(quality);
							}
						}
					}
				}
			}
			else
			{
				if (this.m_upgradeForgeButton != null)
				{
					this.m_upgradeForgeButton.visible = false;
				}
				if (this.m_forgeMasteredLabel != null)
				{
					this.m_forgeMasteredLabel.visible = true;
				}
			}
			// Clears the busy state set in OnUpgradeConfirmationButtonClicked, so a refresh after
			// the craft leaves the dialog usable.
			if (this.m_upgradeDialog != null)
			{
				this.m_upgradeDialog.ToggleBusyState(false);
			}
		}

		/// <summary>
		/// Maps the four quality identifiers to recipe rows read from launch parameters; any other
		/// string yields -1.
		/// </summary>
		private int GetRecipeRowForQuality(string quality)
		{
			if (quality == "good")
			{
				return RxLaunchParameters.GetInt("forgeCraftingRowGood");
			}
			if (quality == "superior")
			{
				return RxLaunchParameters.GetInt("forgeCraftingRowSuperior");
			}
			if (quality == "epic")
			{
				return RxLaunchParameters.GetInt("forgeCraftingRowEpic");
			}
			if (quality == "legendary")
			{
				return RxLaunchParameters.GetInt("forgeCraftingRowLegendary");
			}
			return -1;
		}

		/// <summary>
		/// Finds the first active special event whose announcedialog_context is "forge" and fills
		/// the event labels from it. It does nothing unless all three labels exist, and returns
		/// whether such an event was found.
		/// </summary>
		private bool UpdateSpecialEventForge()
		{
			bool hasForgeEvent = false;
			if (this.m_dailyEventLabel != null && this.m_dailyEventDescriptionLabel != null && this.m_dailyEventTimeLabel != null)
			{
				_root.Array activeEvents = RxSpecialEventsManager.instance.GetActiveEvents();
				RxSpecialEvent_EventScheduleData forgeEvent = null;
				if (activeEvents.length > 0)
				{
					for (int i = 0; i < activeEvents.length; i++)
					{
						RxSpecialEvent_EventScheduleData eventData = RxSpecialEventsManager.instance.GetEventData(PSConverter.ToString(activeEvents[i]));
						if (eventData.announcedialog_context == "forge")
						{
							hasForgeEvent = true;
							forgeEvent = eventData;
							break;
						}
					}
				}
				if (this.m_childrenCreated)
				{
					double now = RxDate.Now(true);
					// An event whose endDate is already past counts as no event, so the view shows
					// the coming-soon text and hides the countdown.
					if (!hasForgeEvent || forgeEvent == null || forgeEvent != null && forgeEvent.endDate < now)
					{
						this.m_dailyEventDescriptionLabel.SetLocaleId("label_forge_daily_event_coming_soon", null, false);
						this.m_dailyEventTimeLabel.visible = false;
					}
					else
					{
						this.m_dailyEventLabel.visible = true;
						this.m_dailyEventDescriptionLabel.visible = true;
						this.m_dailyEventTimeLabel.visible = true;
						// The event's feature_dialog_bonusid is passed as the argument of the
						// description's localized string.
						this.m_dailyEventDescriptionLabel.SetLocaleId("label_forge_daily_event_description", _root.Array_fn.Array(forgeEvent.feature_dialog_bonusid), false);
						// Formats the time left between now and the event's endDate for the
						// countdown label.
						string timeRemaining = RxLocalizedDate.GetDateString(forgeEvent.endDate, now, 102, false);
						this.m_dailyEventTimeLabel.SetLocaleId("label_forge_daily_event_time_remaining", _root.Array_fn.Array(timeRemaining), false);
					}
				}
			}
			return hasForgeEvent;
		}

		protected virtual  void OnQualityButtonSelected(string quality)
		{
			this.OnRecipeSelected(this.GetRecipeRowForQuality(quality));
		}

		/// <summary>
		/// DynamicInvoke boxes the row, so the registered delegate must take exactly one int
		/// parameter.
		/// </summary>
		protected virtual  void OnRecipeSelected(int row)
		{
			if (this.m_modeSelectCallback != null)
			{
				this.m_modeSelectCallback.DynamicInvoke(row);
			}
		}

		/// <summary>
		/// Looks the recipe up again at click time so the dialog reflects the current crafting
		/// level. If there is no recipe, or its row is -1, it logs an error and opens nothing.
		/// </summary>
		protected virtual  void OnUpgradeForgeButtonClicked()
		{
			dynamic recipe = this.GetUpgradeRecipeForNextLevel();
			if (!PSConverter.ToBoolean((object)recipe) || recipe.row == -1)
			{
				RxLog.Error(("Couldn\'t find valid recipe for forge upgrade"), null);
				return;
			}
			this.m_upgradeRow = PSConverter.ToInt((object)recipe.row);
			// A new dialog is created on each click, and the field always points at the latest
			// one.
			this.m_upgradeDialog = new RxForgeUpgradeConfirmationDialog();
			this.m_upgradeDialog.SetRecipeRow((uint)(this.m_upgradeRow));
			this.m_upgradeDialog.SetConfirmCallback(new Action(this.OnUpgradeConfirmationButtonClicked));
			this.m_upgradeDialog.ShowModal(true, false, -1, false);
		}

		/// <summary>
		/// Marks the dialog busy, then sends the upgrade row through the same path a quality pick
		/// uses; RefreshView clears the busy flag later.
		/// </summary>
		private  void OnUpgradeConfirmationButtonClicked()
		{
			if (this.m_upgradeDialog != null)
			{
				this.m_upgradeDialog.ToggleBusyState(true);
			}
			this.OnRecipeSelected(this.m_upgradeRow);
		}

		/// <summary>
		/// Runs only while the view is in the update queue, which depends on it being on stage.
		/// </summary>
		public override  void Update(double deltaTime)
		{
			this.UpdateSpecialEventForge();
		}

		protected override  void OnAddedToStage()
		{
			base.OnAddedToStage();
			// Joining the update queue only while on stage stops the event countdown from updating
			// while the view is off screen.
			this.AddToUpdateQueue();
		}

		protected override  void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			this.RemoveFromUpdateQueue();
		}

		/// <summary>
		/// Goes through the forge crafting type's recipe rows in order and returns {row, data} for
		/// the first one whose range from craftingLevelMin to craftingLevelMax contains the current
		/// crafting level and whose outputQuantity1 is above -1. Returns null if none matches.
		/// </summary>
		private dynamic GetUpgradeRecipeForNextLevel()
		{
			dynamic recipe;
			string craftingType = RxCraftingManager.GetCraftingTypeForView("forge");
			_root.Array recipeRows = RxCraftingManager.GetCSVRowsForCraftingType(craftingType, true, 0, 0, null, -1);
			uint craftingLevel = RxCraftingManager.GetCraftingLevel(craftingType);
			if (recipeRows != null)
			{
				for (int i = 0; i < recipeRows.length; i++)
				{
					recipe = RxCraftingManager.GetRowDataForRecipe(PSConverter.ToInt(recipeRows[i]));
					if (PSConverter.ToBoolean((object)recipe))
					{
						// For example, at crafting level 2 a row with min 2, max 3 and
						// outputQuantity1 0 matches, but a row with min 3 is skipped.
						if (PSBinaryOperation.GreaterThanOrEqualUIntObj(craftingLevel, recipe.craftingLevelMin) && PSBinaryOperation.LessThanOrEqualUIntObj(craftingLevel, recipe.craftingLevelMax) && PSBinaryOperation.GreaterThanObjInt(recipe.outputQuantity1, -1))
						{
							return _root.Object_fn.Object(new string[]{"row", "data"}, new object[]{recipeRows[i], recipe});
						}
					}
				}
			}
			return null;
		}
	}
}
