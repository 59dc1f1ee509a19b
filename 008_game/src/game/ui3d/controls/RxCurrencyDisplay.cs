/*
 * A clickable display that shows how much of one currency or item the player has, with an optional
 * progress meter toward an inventory limit, and that opens a purchase or source screen when
 * clicked. Configuration arrives through SetData or the public setters. Setters called before the
 * skin children exist are queued with AddInternalInitCallback and run again later.
 * SetCurrencyItemName sorts the item into hard currency, token or inventory item using the item
 * CSV, and SetHero then subscribes to the one hero event that matches that type. Each subscribed
 * event leads to UpdateCurrencyCount, which finds the total and limit and either tweens or sets
 * the amount property, which in turn writes the label text. A custom currency instead supplies its
 * own dispatcher, event type and amount callback; the listener is attached now if the control is
 * on stage, or in OnAddedToStage, and Reset removes it when the control leaves the stage.
 */
using engine.tween;
using flash.events;
using PlayScript.Expando;
using System;
using game.actor;
using game.ui3d.core;
using game.events;
using game.managers;
using game.building;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using game.asset;
using game.inventory;
using game.ui3d.inventory;
using game.ui3d.panels;
using game.scene;
using game.ui3d.store;
using game.specialevents;
using engine.core;
using game.core;
using game.ui3d;


namespace game.ui3d.controls
{
	public class RxCurrencyDisplay : RxButton
	{

		
		

		/// <summary>
		/// Currency type values stored in m_currencyType. The type decides which hero event SetHero
		/// listens for, how UpdateCurrencyCount reads the total, and which branch
		/// OnBuyButtonClicked takes.
		/// </summary>
		public const int CURRENCY_TYPE_HARD = 0;
		
		

		public const int CURRENCY_TYPE_TOKEN = 1;
		
		

		public const int CURRENCY_TYPE_ITEM = 2;
		
		

		/// <summary>
		/// Assigned only by SetCustomCurrencyData. With this type the total comes from
		/// m_customCurrencyGetAmountCallback rather than from the hero.
		/// </summary>
		public const int CURRENCY_TYPE_CUSTOM = 3;
		
		

		/// <summary>
		/// Keys that SetData looks for on its dynamic data object. A key is applied only when it is
		/// present, so a missing key leaves the current setting unchanged.
		/// </summary>
		public const string CURRENCY_DISPLAY_DATA_HERO = "hero";
		
		

		public const string CURRENCY_DISPLAY_DATA_CURRENCY_ITEM_NAME = "currencyItemName";
		
		

		public const string CURRENCY_DISPLAY_DATA_AMOUNT = "amount";
		
		

		public const string CURRENCY_DISPLAY_DATA_IS_PURCHASABLE = "isPurchasable";
		
		

		public const string CURRENCY_DISPLAY_DATA_IS_COST_DISPLAY = "isCostDisplay";
		
		

		/// <summary>
		/// A value of -1 means "no limit" for m_itemInventoryMax. It is also the starting amount,
		/// and it is passed to the label formatter when the limit should not be shown in the text.
		/// </summary>
		private const int NO_INVENTORY_MAX_FLAG = -1;
		
		

		protected RxUI3DElement m_buyIcon;
		
		

		protected RxProgressBar m_currencyMeter;
		
		

		protected RxTextLabel m_insufficientCostField;
		
		

		protected RxTextLabel m_titleLabel;
		
		

		protected RxHero m_hero;
		
		

		protected string m_itemName;
		
		

		/// <summary>
		/// Defaults to CURRENCY_TYPE_HARD (0) until SetCurrencyItemName or SetCustomCurrencyData
		/// assigns a type.
		/// </summary>
		protected int m_currencyType;
		
		

		/// <summary>
		/// When true, amount holds a price rather than the player's holdings. UpdateCurrencyCount
		/// compares the holdings against that price and leaves amount unchanged.
		/// </summary>
		protected bool m_isCostDisplay;
		
		

		/// <summary>
		/// Called with the item name to get an inventory limit. UpdateCurrencyCount adds the guild
		/// skill bonus to the result. The ITEM type and some HARD items then replace this limit
		/// with their CSV value.
		/// </summary>
		protected Delegate m_customLimit;
		
		

		protected string m_customFormatId;
		
		

		/// <summary>
		/// When true, UpdateCurrencyCount returns at once, so the amount changes only through
		/// SetData or direct assignment.
		/// </summary>
		private bool m_isOpponentCurrency;
		
		

		protected EventDispatcher m_customCurrencyEventDispatcher;
		
		

		protected string m_customCurrencyEventType;
		
		

		protected Delegate m_customCurrencyGetAmountCallback;
		
		

		/// <summary>
		/// Set when SetCustomCurrencyData runs while the control is off stage. OnAddedToStage then
		/// attaches the listener and clears this flag.
		/// </summary>
		protected bool m_customCurrencyDelayRegister;
		
		

		/// <summary>
		/// Starts at -1, so the first real count (for example 0) differs from it and is always
		/// written to the label.
		/// </summary>
		protected int m_amount = NO_INVENTORY_MAX_FLAG;
		
		

		protected int m_itemInventoryMax = NO_INVENTORY_MAX_FLAG;
		
		

		protected bool m_canPurchase = true;
		
		

		protected bool m_showsLimitInText = true;
		
		

		protected Type m_tooltipClass = typeof(RxEquipmentTooltip);
		
		
		public RxCurrencyDisplay(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base( xflFileName,  symbolName,  preloadBitmaps,  frame)
		{
		}
		
		

		/// <summary>
		/// UpdateCurrencyCount tweens this property by its name, so intermediate values also pass
		/// through this setter. Each value written here refreshes both text fields with the same
		/// formatting. The limit is passed only while m_showsLimitInText is true; otherwise -1
		/// hides it.
		/// </summary>
		public virtual int amount
		{
			get
			{
				return m_amount;
			}
			set
			{
				m_amount = value;
				
				if ((object)(m_labelField) != null)
				{
					
					m_labelField.SetTextToFormattedInt(m_amount, false, m_showsLimitInText ? m_itemInventoryMax : NO_INVENTORY_MAX_FLAG, m_customFormatId);
				}
				
				if ((object)(m_insufficientCostField) != null)
				{
					
					m_insufficientCostField.SetTextToFormattedInt(m_amount, false, m_showsLimitInText ? m_itemInventoryMax : NO_INVENTORY_MAX_FLAG, m_customFormatId);
				}
			}
		}
		
		
		
		

		/// <summary>
		/// Write-only. It blocks live recounting for a display that shows another player's value.
		/// </summary>
		public virtual bool isOpponentCurrency
		{
			set
			{
				
				m_isOpponentCurrency = value;
			}
		}
		
		
		/// <summary>
		/// Binds the named child symbols to fields. The insufficient-cost field starts hidden, and
		/// only the cost-display branch of UpdateCurrencyCount makes it visible.
		/// </summary>
		protected override void RegisterSkinParts()
		{
			base.RegisterSkinParts();
			
			DefineSkinPart("buyIcon", true, new Action<RxUI3DElement>(delegate(RxUI3DElement element) {
				m_buyIcon = element;
			}));
			
			DefineSkinPart("currencyMeter", true, new Action<RxProgressBar>(delegate(RxProgressBar element) {
				m_currencyMeter = element;
			}));
			
			DefineSkinPart("insufficientCostField", true, new Action<RxTextLabel>(delegate(RxTextLabel element) {
				m_insufficientCostField = element;
				
				m_insufficientCostField.visible = false;
			}));
			
			DefineSkinPart("titleLabel", true, new Action<RxTextLabel>(delegate(RxTextLabel element) {
				m_titleLabel = element;
			}));
		}
		
		
		/// <summary>
		/// Once the children exist, the icon and count are refreshed without animation so the
		/// display does not tween up from its starting value.
		/// </summary>
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			
			if (success)
			{
				
				UpdateComponentDisplay();
				
				UpdateCurrencyCount(false);
			}
		}
		
		
		/// <summary>
		/// A deferred custom-currency listener is attached here, before the base call. Building
		/// state changes and hero ability updates also trigger a recount. Per Flash's
		/// addEventListener signature, the last argument of the game dispatcher call requests a
		/// weak reference.
		/// </summary>
		protected override void OnAddedToStage()
		{
			
			if (m_customCurrencyDelayRegister && (object)(m_customCurrencyEventDispatcher) != null && m_customCurrencyEventType != null)
			{
				
				m_customCurrencyDelayRegister = false;
				
				m_customCurrencyEventDispatcher.addEventListener(m_customCurrencyEventType, new Action<Event>(OnTokenCountInvalidated), false, 0, false);
			}
			
			base.OnAddedToStage();
			
			RxBuildingManager.instance.addEventListener("buildingStateUpdated", new Action<Event>(OnTokenCountInvalidated), false, 0, false);
			
			RxGameEventDispatcher.instance.addEventListener("localHeroAbilitiesUpdated", new Action<Event>(OnTokenCountInvalidated), false, 0, true);
		}
		
		
		/// <summary>
		/// Reset removes the custom currency. A CUSTOM display then has no amount callback and
		/// reads 0 until SetCustomCurrencyData is called again.
		/// </summary>
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			
			RxBuildingManager.instance.removeEventListener("buildingStateUpdated", new Action<Event>(OnTokenCountInvalidated), false);
			
			RxGameEventDispatcher.instance.removeEventListener("localHeroAbilitiesUpdated", new Action<Event>(OnTokenCountInvalidated), false);
			
			Reset();
		}
		
		
		private string GetParentName()
		{
			
			if ((object)(parent) == null)
			{
				
				return "no parent";
			}
			
			return parent.name;
		}
		
		
		/// <summary>
		/// Detaches the custom listener, if any, and forgets the dispatcher, event type and
		/// callback. m_currencyType keeps its current value.
		/// </summary>
		public virtual void Reset()
		{
			if ((object)m_customCurrencyEventDispatcher != null && m_customCurrencyEventType != null)
			{
				
				m_customCurrencyEventDispatcher.removeEventListener(m_customCurrencyEventType, new Action<Event>(OnTokenCountInvalidated), false);
			}
			
			m_customCurrencyEventDispatcher = null;
			
			m_customCurrencyEventType = null;
			
			m_customCurrencyGetAmountCallback = null;
		}
		
		
		public virtual void SetTooltipClass(Type tooltipClass)
		{
			
			m_tooltipClass = tooltipClass;
		}
		
		
		/// <summary>
		/// Swaps the hero safely: all of the old hero's currency events are removed, and only the
		/// event matching m_currencyType is added. CUSTOM adds none, because its updates come from
		/// the custom dispatcher. Passing null simply unhooks the old hero. SetCurrencyItemName
		/// calls this with the current hero to rewire events after the type changes.
		/// </summary>
		public virtual void SetHero(RxHero hero)
		{
			
			if (m_childrenCreated)
			{
				
				if ((object)(m_hero) != null)
				{
					
					m_hero.removeEventListener("RxTokenCurrencyUpdated", new Action<Event>(OnTokenCountInvalidated));
					
					m_hero.removeEventListener("RxInventoryUpdated", new Action<Event>(OnTokenCountInvalidated));
					
					m_hero.removeEventListener("RxCurrencyUpdated", new Action<Event>(OnTokenCountInvalidated));
					
					m_hero.removeEventListener("RxDelete", new Action<RxHeroEvent>(OnHeroDeleted));
				}
				
				m_hero = hero;
				
				if ((object)(m_hero) != null)
				{
					
					if (m_currencyType == CURRENCY_TYPE_HARD)
					{
						
						m_hero.addEventListener("RxCurrencyUpdated", new Action<Event>(OnTokenCountInvalidated));
					}
					else
					{
						
						if (m_currencyType == CURRENCY_TYPE_TOKEN)
						{
							
							m_hero.addEventListener("RxTokenCurrencyUpdated", new Action<Event>(OnTokenCountInvalidated));
						}
						else
						{
							
							if (m_currencyType == CURRENCY_TYPE_ITEM)
							{
								
								m_hero.addEventListener("RxInventoryUpdated", new Action<Event>(OnTokenCountInvalidated));
							}
						}
					}
				}
				
				UpdateComponentDisplay();
				
				UpdateCurrencyCount(false);
				
				return;
			}
			else
			{
				
				// Before the children exist, the call is stored with its argument and replayed
				// once creation finishes. The other setters follow the same pattern.
				_root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<RxHero>(SetHero), new object[] { hero });
				
				AddInternalInitCallback(new Action<RxHero>(SetHero), args);
				
				return;
			}
		}
		
		
		/// <summary>
		/// Also gates clicks, since ExecuteClickCallback ignores every click while this is false.
		/// The tooltip is rebuilt because its mode depends on this flag.
		/// </summary>
		public virtual void SetCanPurchase(bool value)
		{
			
			m_canPurchase = value;
			
			if (m_childrenCreated)
			{
				
				if ((object)(m_buyIcon) != null)
				{
					
					m_buyIcon.visible = value;
				}
				
				SetCurrencyTooltip();
				
				return;
			}
			
			_root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<bool>(SetCanPurchase), new object[] { value });
			
			AddInternalInitCallback(new Action<bool>(SetCanPurchase), args);
		}
		
		
		/// <summary>
		/// Only stores the format id. It takes effect the next time amount is assigned.
		/// </summary>
		public virtual void SetTextFormatId(string stringId)
		{
			
			m_customFormatId = stringId;
		}
		
		
		/// <summary>
		/// Recounts with the default animation so the label is rewritten with or without the limit.
		/// </summary>
		public virtual void SetShowsLimitInText(bool value)
		{
			
			m_showsLimitInText = value;
			
			if (m_childrenCreated)
			{
				
				UpdateCurrencyCount();
				
				return;
			}
			else
			{
				
				_root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<bool>(SetShowsLimitInText), new object[] { value });
				
				AddInternalInitCallback(new Action<bool>(SetShowsLimitInText), args);
				
				return;
			}
		}
		
		
		/// <summary>
		/// PSConverter.ToBoolean treats both null and an empty name as false, so no recount happens
		/// until an item is named. UpdateCurrencyCount itself does nothing before the children
		/// exist.
		/// </summary>
		public virtual void SetCustomItemLimitFunction(Delegate value)
		{
			
			m_customLimit = value;
			
			if (PSConverter.ToBoolean(m_itemName))
			{
				
				UpdateCurrencyCount(false);
			}
		}
		
		
		private void OnHeroDeleted(RxHeroEvent _event)
		{
			
			SetHero(null);
		}
		
		
		public virtual string GetItemName()
		{
			
			return m_itemName;
		}
		
		
		/// <summary>
		/// Naming an item always drops any custom currency first. Classification follows the item
		/// CSV: kind "currency" with type "token" gives TOKEN, any other "currency" gives HARD, and
		/// every other kind gives ITEM. A null name skips classification and keeps the previous
		/// type.
		/// </summary>
		public virtual void SetCurrencyItemName(string itemName)
		{
			
			m_itemName = itemName;
			
			if (m_childrenCreated)
			{
				
				if ((object)m_customCurrencyEventDispatcher != null && m_customCurrencyEventType != null)
				{
					
					m_customCurrencyEventDispatcher.removeEventListener(m_customCurrencyEventType, new Action<Event>(OnTokenCountInvalidated), false);
				}
				
				m_customCurrencyEventDispatcher = null;
				
				m_customCurrencyEventType = null;
				
				m_customCurrencyGetAmountCallback = null;
				
				if (m_itemName != null)
				{
					
					// Resetting to -1 makes the next count differ from the stored amount, so the
					// label and meter are refreshed for the new item. This holds even when the new
					// total equals the old item's total.
					amount = NO_INVENTORY_MAX_FLAG;
					
					string kind = RxGlobalAssets.s_itemCSV.GetMappedString("kind", m_itemName);
					
					if (kind == "currency")
					{
						
						string type = RxGlobalAssets.s_itemCSV.GetMappedString("type", m_itemName);
						
						if (type == "token")
						{
							
							m_currencyType = CURRENCY_TYPE_TOKEN;
						}
						else
						{
							
							m_currencyType = CURRENCY_TYPE_HARD;
						}
					}
					else
					{
						
						m_currencyType = CURRENCY_TYPE_ITEM;
					}
					
					SetCurrencyTooltip();
					
					if ((object)m_titleLabel != null)
					{
						
						m_titleLabel.SetLocaleId(RxInventoryUtils.GetItemDisplayNameId(m_itemName, -1, false), null, false);
					}
				}
				
				// Rewires the hero listeners for the newly chosen type and recounts without
				// animation.
				SetHero(m_hero);
				
				InvalidateDisplayState();
				
				return;
			}
			else
			{
				
				_root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<string>(SetCurrencyItemName), new object[] { itemName });
				
				AddInternalInitCallback(new Action<string>(SetCurrencyItemName), args);
				
				return;
			}
		}
		
		
		/// <summary>
		/// Chooses one of three tooltip setups. A purchasable display in click-to-show mode gets no
		/// tooltip content. Equipment tooltips describe the item record. Any other tooltip class
		/// finds its skin file and symbol at runtime.
		/// </summary>
		private void SetCurrencyTooltip()
		{
			
			if (m_canPurchase && RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips"))
			{
				
				SetTooltip(null, "top", null, null, null, null, -1, 0d, 0u);
			}
			else
			{
				
				if (m_tooltipClass == typeof(RxEquipmentTooltip))
				{
					
					if (m_itemName != null)
					{
						
						// The final argument is 1 when the launch parameter asks for click-to-show
						// tooltips, and 0 otherwise.
						SetTooltip(RxInventoryUtils.CreateItemRecordFromString(m_itemName), "bottom", null, typeof(RxEquipmentTooltip), "tooltips", "itemTooltip/(game.ui3d.inventory.RxEquipmentTooltip)equipmentTooltip", 10, 0d, !RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips") ? 0u : 1u);
					}
				}
				else
				{
					
					// GetXFLFileName and GetXFLSymbolName are invoked by name on the
					// m_tooltipClass Type object. Their call sites are created once and cached in
					// TooltipSites.
					if ((object)TooltipSites.FileName == null)
					{
						
						TooltipSites.FileName = new PSInvokeMember("GetXFLFileName", 0);
					}
					
					string xflFileName = TooltipSites.FileName.InvokeFunc0<string>((object)m_tooltipClass);
					
					if ((object)TooltipSites.SymbolName == null)
					{
						
						TooltipSites.SymbolName = new PSInvokeMember("GetXFLSymbolName", 0);
					}
					
					string xflSymbolName = TooltipSites.SymbolName.InvokeFunc0<string>((object)m_tooltipClass);
					
					SetTooltip(m_itemName, "left", null, m_tooltipClass, xflFileName, xflSymbolName, 10, 0d, !RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips") ? 0u : 1u);
				}
			}
		}
		
		
		/// <summary>
		/// A null callback is logged but still accepted. UpdateCurrencyCount then skips the CUSTOM
		/// branch, and the total stays 0.
		/// </summary>
		public virtual void SetCustomCurrencyData(EventDispatcher eventDispatcher, string eventType, Delegate getCurrencyAmountCallback)
		{
			
			if (getCurrencyAmountCallback == null)
			{
				
				RxLog.Error("custom currency must provide callback", (object)Object_fn.Object(new string[] { "itemName" }, new object[] { m_itemName }));
			}
			
			if (m_childrenCreated)
			{
				
				m_currencyType = CURRENCY_TYPE_CUSTOM;
				
				m_customCurrencyEventDispatcher = eventDispatcher;
				
				m_customCurrencyEventType = eventType;
				
				m_customCurrencyGetAmountCallback = getCurrencyAmountCallback;
				
				// Off stage, the listener cannot be attached yet, so the flag defers it to
				// OnAddedToStage.
				if ((object)stage != null)
				{
					
					if ((object)(m_customCurrencyEventDispatcher) != null && m_customCurrencyEventType != null)
					{
						
						m_customCurrencyEventDispatcher.addEventListener(m_customCurrencyEventType, new Action<Event>(OnTokenCountInvalidated), false, 0, false);
					}
				}
				else
				{
					
					m_customCurrencyDelayRegister = true;
				}
				
				UpdateComponentDisplay();
				
				UpdateCurrencyCount(false);
				
				InvalidateDisplayState();
				
				return;
			}
			else
			{
				
				_root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<EventDispatcher, string, Delegate>(SetCustomCurrencyData), new object[] { eventDispatcher, eventType, getCurrencyAmountCallback });
				
				AddInternalInitCallback(new Action<EventDispatcher, string, Delegate>(SetCustomCurrencyData), args);
				
				return;
			}
		}
		
		
		/// <summary>
		/// Equipment tooltips on this control hide the sell value. Other tooltip classes are
		/// created unchanged.
		/// </summary>
		protected override RxTooltipBase CreateTooltip()
		{
			
			if (m_tooltipClass == typeof(RxEquipmentTooltip))
			{
				
				RxTooltipBase tooltip = base.CreateTooltip() as RxEquipmentTooltip;
				
				if ((object)tooltip != null)
				{
					
					(tooltip as RxEquipmentTooltip).SetShowSellValue(false);
				}
				
				return tooltip;
			}
			
			return base.CreateTooltip();
		}
		
		
		/// <summary>
		/// The action hint is chosen after the base shows the tooltip. It is cleared when purchase
		/// is off, reads "play event" for the special event reward currency, and reads "buy"
		/// otherwise.
		/// </summary>
		public override void ShowTooltip()
		{
			base.ShowTooltip();
			
			if (m_tooltipClass == typeof(RxEquipmentTooltip))
			{
				
				RxEquipmentTooltip equipmentTooltip = m_tooltip as RxEquipmentTooltip;
				
				if ((object)equipmentTooltip != null)
				{
					
					if (!m_canPurchase)
					{
						
						equipmentTooltip.SetInfoLabelId(null, null, 0xFFFFFFu);
					}
					else
					{
						
						if (m_itemName == "special_event_currency_reward")
						{
							
							equipmentTooltip.SetInfoLabelId("tooltip_action_label_play_event", null, 0xFFFFFFu);
						}
						else
						{
							
							equipmentTooltip.SetInfoLabelId("tooltip_action_label_buy", null, 0xFFFFFFu);
						}
					}
				}
			}
		}
		
		
		/// <summary>
		/// The default click action, used only when no click callback is assigned. Most HARD names
		/// open a specific purchase dialog or game panel, and any other HARD name falls back to the
		/// platinum dialog. TOKEN opens the bounty token dialog. ITEM opens the event shop, the
		/// guild contribution panel or a single-item purchase. CUSTOM does nothing.
		/// </summary>
		protected virtual void OnBuyButtonClicked()
		{
			
			if (m_currencyType == CURRENCY_TYPE_HARD)
			{
				
				if (m_itemName == "gold")
				{
					
					// A goldWalletLimit of -1 means no cap. For example, with a limit of 1000 and
					// a displayed amount of 1000, an alert is shown instead of the buy dialog. The
					// check uses the displayed amount, which may be mid-tween.
					if ((object)RxServerVars.instance != null && (object)RxServerVars.instance.GetServerVars() != null && RxServerVars.instance.GetServerVars().goldWalletLimit != NO_INVENTORY_MAX_FLAG && amount >= RxServerVars.instance.GetServerVars().goldWalletLimit)
					{
						
						RxAlert goldWalletLimitDialog = new RxAlert(-1, null, null);
						
						goldWalletLimitDialog.SetTitleId("dialog_title_buy_gold", null);
						
						goldWalletLimitDialog.SetMessageId("dialog_message_reached_goldLimit", null, false, null);
						
						goldWalletLimitDialog.SetAcceptButtonLabel("button_label_okay", null);
						
						goldWalletLimitDialog.ConfigureButtonVisiblity(true, false, false, false, 0);
						
						goldWalletLimitDialog.SetAutoCloseOnButtonClick(true);
						
						goldWalletLimitDialog.SetCloseButtonVisible(false);
						
						goldWalletLimitDialog.Show(false, 11, true, -1);
					}
					else
					{
						
						RxPurchaseManager3D.ShowBuyGoldDialog(false);
					}
				}
				else
				{
					
					if (m_itemName == "arenaEnergy")
					{
						
						RxPurchaseManager3D.ShowBuyArenaEnergyDialog(false);
					}
					else
					{
						
						if (m_itemName == "metaEventEnergy")
						{
							
							RxPurchaseManager3D.ShowBuyMetaEventEnergyDialog(false);
						}
						else
						{
							
							if (m_itemName == "petRaidEnergy")
							{
								
								// The panel is recorded as last seen before the shop opens,
								// presumably so the panel manager can return to it.
								Rx3DDialogManager.instance.SetLastPanelSeen("battlepets_raid_panel", string.Empty);
								
								RxShopPanel.ToggleShop(false, "pets", "hud_shop", -1, string.Empty);
							}
							else
							{
								
								if (m_itemName == "guildRaidEnergy")
								{
									
									Rx3DDialogManager.instance.SetLastPanelSeen("guild", "guildRaids");
									
									RxShopPanel.ToggleShop(false, null, "hud_shop", -1, string.Empty);
								}
								else
								{
									
									if (m_itemName == "pvpWingSkinToken" || m_itemName == "pvpWingStatToken")
									{
										
										Rx3DDialogManager.instance.SetLastPanelSeen("battlewings", string.Empty);
										
										Rx3DDialogManager.instance.ShowGamePanel("pvp_main", null, null, -1, true);
									}
									else
									{
										
										RxPurchaseManager3D.ShowBuyPlatinumDialog(false);
									}
								}
							}
						}
					}
				}
			}
			else
			{
				
				if (m_currencyType == CURRENCY_TYPE_TOKEN)
				{
					
					RxPurchaseManager3D.ShowBuyBountyTokensDialog(m_itemName, false);
				}
				else
				{
					
					if (m_currencyType == CURRENCY_TYPE_ITEM)
					{
						
						if (RxSpecialEventsManager.instance.IsEventCurrency(m_itemName) || m_itemName == "special_event_currency_goldbar")
						{
							
							// Passes 9 when any modal dialog is open, and -1 otherwise.
							int blockingDialogID = Rx3DDialogManager.instance.GetNumModalDialogs() != 0 ? 9 : -1;
							
							RxShopPanel.ToggleShop(false, "events", "hud_event_currency", blockingDialogID, string.Empty);
						}
						else
						{
							
							if (m_itemName == "special_guild_raid_cash")
							{
								
								Rx3DDialogManager.instance.ShowGamePanel("guild", "guildContribute", null, -1, true);
							}
							else
							{
								
								RxPurchaseManager3D.ShowBuySingleItemDialog(m_itemName, false);
							}
						}
					}
				}
			}
		}
		
		
		/// <summary>
		/// With purchase off, clicks are ignored entirely. An assigned callback replaces the
		/// default buy routing rather than running alongside it.
		/// </summary>
		protected override void ExecuteClickCallback()
		{
			
			if (m_canPurchase)
			{
				
				if (m_callback == null)
				{
					
					OnBuyButtonClicked();
				}
				else
				{
					
					base.ExecuteClickCallback();
				}
			}
		}
		
		
		/// <summary>
		/// Sets the icon only when an item name is set. Otherwise the current icon is kept.
		/// </summary>
		private void UpdateComponentDisplay()
		{
			
			if (PSConverter.ToBoolean(m_itemName))
			{
				
				SetIconUrl(RxItemPackageAsset.GetInventoryImageUrl(m_itemName, true, 3u, false), false);
			}
		}
		
		
		/// <summary>
		/// Works out the current total and the limit, then moves amount and the meter to match.
		/// Without a hero the total stays 0, and m_itemInventoryMax keeps its previous value.
		/// </summary>
		protected virtual void UpdateCurrencyCount(bool animate = true)
		{
			
			int total = 0;
			
			if (m_childrenCreated)
			{
				
				if (m_isOpponentCurrency)
				{
					
					return;
				}
				
				if ((object)m_hero != null)
				{
					
					m_itemInventoryMax = NO_INVENTORY_MAX_FLAG;
					
					if (m_customLimit != null)
					{
						
						if ((object)CountSites.CustomLimit == null)
						{
							
							CountSites.CustomLimit = new PSInvoke(1);
						}
						
						m_itemInventoryMax = PSConverter.ToInt(CountSites.CustomLimit.InvokeFunc1<string, object>((object)m_customLimit, m_itemName));
						
						m_itemInventoryMax += RxGuildSkillManager.instance.GetGuildInventoryMaxIncreaseValue(m_itemName);
					}
					
					// Storage-limited resources are read from the building manager first. A
					// matching hero branch below may then overwrite this total.
					if (PlayScript.Support.DynamicIn((object)RxBuildingManager.instance.GetResourceTypesLimitedByStorage(), (object)m_itemName))
					{
						
						total = PSConverter.ToInt(RxBuildingManager.instance.GetCurrentResourceAmount(m_itemName));
					}
					
					// Only the energy names read their limit from the CSV, defaulting to -1. Other
					// HARD names keep the custom limit or -1.
					if (m_currencyType == CURRENCY_TYPE_HARD)
					{
						
						if (m_itemName == "gold")
						{
							
							total = (int)(m_hero.gold);
						}
						else
						{
							
							if (m_itemName == "platinum")
							{
								
								total = (int)(m_hero.platinum);
							}
							else
							{
								
								if (m_itemName == "arenaEnergy")
								{
									
									total = (int)(m_hero.arenaEnergy);
									
									m_itemInventoryMax = RxGlobalAssets.s_itemCSV.GetMappedInt("inventoryMax", m_itemName, -1);
								}
								else
								{
									
									if (m_itemName == "metaEventEnergy")
									{
										
										total = (int)(m_hero.metaEventEnergy);
										
										m_itemInventoryMax = RxGlobalAssets.s_itemCSV.GetMappedInt("inventoryMax", m_itemName, -1);
									}
									else
									{
										
										if (m_itemName == "petRaidMedals")
										{
											
											total = (int)(m_hero.petRaidMedals);
										}
										else
										{
											
											if (m_itemName == "petRaidEnergy")
											{
												
												total = (int)(m_hero.petRaidEnergy);
												
												m_itemInventoryMax = RxGlobalAssets.s_itemCSV.GetMappedInt("inventoryMax", m_itemName, -1);
											}
											else
											{
												
												if (m_itemName == "special_promote_soul_fine")
												{
													
													total = (int)(m_hero.soulFine);
												}
												else
												{
													
													if (m_itemName == "dragonDust")
													{
														
														total = (int)(m_hero.dragonDust);
													}
													else
													{
														
														if (m_itemName == "guildContributionPoints")
														{
															
															total = (int)(m_hero.guildContributionPoints);
														}
													}
												}
											}
										}
									}
								}
							}
						}
						
						m_itemInventoryMax += RxGuildSkillManager.instance.GetGuildInventoryMaxIncreaseValue(m_itemName);
					}
					else
					{
						
						if (m_currencyType == CURRENCY_TYPE_TOKEN)
						{
							
							total = m_hero.GetTokenCurrencyAmount(m_itemName);
						}
						else
						{
							
							if (m_currencyType == CURRENCY_TYPE_ITEM)
							{
								
								// Counts the single item across inventories 0 and 1. The result is
								// a dynamic object keyed by item name.
								object itemCounts = RxInventoryManager.CountItemsInInventories(Vector_fn.Vector<string>((object)Array_fn.Array((object)new string[] { m_itemName })), Vector_fn.Vector<int>((object)Array_fn.Array((object)new int[] { 0, 1 })), null);
								
								if ((object)CountSites.ItemCount == null)
								{
									
									CountSites.ItemCount = new PSGetIndex();
								}
								
								total = CountSites.ItemCount.GetIndexToInt(itemCounts, m_itemName);
								
								// The CSV limit replaces any custom limit for inventory items, and
								// the guild bonus is then added.
								m_itemInventoryMax = RxGlobalAssets.s_itemCSV.GetMappedInt("inventoryMax", m_itemName, -1);
								
								m_itemInventoryMax += RxGuildSkillManager.instance.GetGuildInventoryMaxIncreaseValue(m_itemName);
							}
							else
							{
								
								if (m_currencyType == CURRENCY_TYPE_CUSTOM && m_customCurrencyGetAmountCallback != null)
								{
									
									if ((object)CountSites.CustomAmount == null)
									{
										
										CountSites.CustomAmount = new PSInvoke(0);
									}
									
									total = PSConverter.ToInt(CountSites.CustomAmount.InvokeFunc0<object>((object)m_customCurrencyGetAmountCallback));
								}
							}
						}
					}
					
					// In cost mode, amount is the price. For example, with a price of 50 and
					// holdings of 30, the insufficient field shows and the normal label hides. The
					// total is then set back to the price so the amount stays 50.
					if (m_isCostDisplay)
					{
						
						m_insufficientCostField.visible = total < m_amount;
						
						m_labelField.visible = !(m_insufficientCostField.visible);
						
						total = m_amount;
					}
				}
				
				// An update runs when the total changed, or when a limit exists and the meter may
				// need refreshing.
				if (total != m_amount || m_itemInventoryMax != NO_INVENTORY_MAX_FLAG)
				{
					
					double meterValue = 0;
					
					if (m_itemInventoryMax != NO_INVENTORY_MAX_FLAG)
					{
						
						// Example: a total of 30 with a limit of 120 gives a meter value of 0.25.
						// Without a limit the meter goes to 0.
						meterValue = (double)(total) / (double)(m_itemInventoryMax);
					}
					
					if (animate)
					{
						
						// Duration grows by 0.01 per unit of change and is capped at 1. A change
						// of 35 gives 0.35; a change of 500 gives 1.
						int difference = PSConverter.ToInt(_root.Math.abs((double)(m_amount - total)));
						
						double animationDuration = _root.Math.min(1d, difference / 100d);
						
						// Earlier amount tweens on this control are killed so they cannot compete
						// with the new one.
						Tween.killTweensOf(this, true);
						
						Tween.to(this, animationDuration, (object)Object_fn.Object(new string[] { CURRENCY_DISPLAY_DATA_AMOUNT }, new object[] { total }));
						
						if ((object)m_currencyMeter != null)
						{
							
							m_currencyMeter.AnimateToValue(meterValue, animationDuration);
						}
					}
					else
					{
						
						amount = total;
						
						if ((object)m_currencyMeter != null)
						{
							
							m_currencyMeter.value = meterValue;
						}
					}
				}
			}
		}
		
		
		/// <summary>
		/// Every subscribed event, whatever its type, triggers an animated recount.
		/// </summary>
		protected virtual void OnTokenCountInvalidated(Event _event)
		{
			
			UpdateCurrencyCount();
		}

		/// <summary>
		/// The order of keys matters. The cost flag is read first so later counts use it. The item
		/// name comes before the amount because SetCurrencyItemName resets the amount to -1. The
		/// hero comes last so its recount sees the final type.
		/// </summary>
		public override void SetData(object data)
		{
			_data = data;
			if (PSConverter.ToBoolean(_data))
			{
				if (PlayScript.Support.DynamicIn(data, (object)CURRENCY_DISPLAY_DATA_IS_COST_DISPLAY))
				{
					if ((object)DataSites.IsCostDisplay == null)
					{
						DataSites.IsCostDisplay = new PSGetIndex();
					}
					m_isCostDisplay = DataSites.IsCostDisplay.GetIndexImplicitToBoolean(data, CURRENCY_DISPLAY_DATA_IS_COST_DISPLAY);
				}
				if (PlayScript.Support.DynamicIn(data, (object)CURRENCY_DISPLAY_DATA_CURRENCY_ITEM_NAME))
				{
					if ((object)DataSites.CurrencyItemName == null)
					{
						DataSites.CurrencyItemName = new PSGetIndex();
					}
					SetCurrencyItemName(DataSites.CurrencyItemName.GetIndexToString(data, CURRENCY_DISPLAY_DATA_CURRENCY_ITEM_NAME));
				}
				if (PlayScript.Support.DynamicIn(data, (object)CURRENCY_DISPLAY_DATA_AMOUNT))
				{
					if ((object)DataSites.Amount == null)
					{
						DataSites.Amount = new PSGetIndex();
					}
					amount = DataSites.Amount.GetIndexToInt(data, CURRENCY_DISPLAY_DATA_AMOUNT);
				}
				if (PlayScript.Support.DynamicIn(data, (object)CURRENCY_DISPLAY_DATA_IS_PURCHASABLE))
				{
					if ((object)DataSites.IsPurchasable == null)
					{
						DataSites.IsPurchasable = new PSGetIndex();
					}
					SetCanPurchase(DataSites.IsPurchasable.GetIndexToBoolean(data, CURRENCY_DISPLAY_DATA_IS_PURCHASABLE));
				}
				if (PlayScript.Support.DynamicIn(data, (object)CURRENCY_DISPLAY_DATA_HERO))
				{
					if ((object)DataSites.Hero == null)
					{
						DataSites.Hero = new PSGetIndex();
					}
					SetHero(DataSites.Hero.GetIndexToReference<global::game.actor.RxHero>(data, CURRENCY_DISPLAY_DATA_HERO));
				}
			}
			// Runs even when data is falsy, so the icon and display state still refresh.
			UpdateComponentDisplay();
			InvalidateDisplayState();
		}
		/// <summary>
		/// Dynamic call sites created lazily on first use and shared by every instance, because
		/// these classes are static.
		/// </summary>
		private static class TooltipSites
		{
			public static PSInvokeMember FileName;
			public static PSInvokeMember SymbolName;
		}
		private static class DataSites
		{
			public static PSGetIndex IsCostDisplay;
			public static PSGetIndex CurrencyItemName;
			public static PSGetIndex Amount;
			public static PSGetIndex IsPurchasable;
			public static PSGetIndex Hero;
		}
		private static class CountSites
		{
			public static PSInvoke CustomLimit;
			public static PSGetIndex ItemCount;
			public static PSInvoke CustomAmount;
		}
	}
}
