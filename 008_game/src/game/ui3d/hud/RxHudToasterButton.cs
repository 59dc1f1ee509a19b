/*
 * Drives one HUD toaster button. SetData takes a data object whose row indexes the HUD toasters
 * CSV. From that row, and from live special event, store, skill and building state, it builds the
 * button's title, icon, sale, free and bonus badges, background slot and countdown end time. While
 * the button is on stage, Update refreshes the time-remaining label; once the end time passes, it
 * marks the row's panel as seen and runs the ended callback. OnMouseClick marks the panel seen,
 * opens whatever the row points to and then runs the same ended callback. SetData needs the skin
 * parts to exist first; until they do, it queues itself to run again.
 */
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using engine.asset;
using engine.core;
using engine.localization;
using engine.math;
using game.actor;
using game.asset;
using game.building;
using game.inventory;
using game.messages.specialevents;
using game.messages.store;
using game.specialevents;
using game.store;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.panels;
using game.ui3d.store;
using game.ui.core;

namespace game.ui3d.hud
{
	public class RxHudToasterButton : RxButton
	{
		/// <summary>
		/// Toaster type codes carried in the data's type member. GetRowBasedOnSystemTrigger maps
		/// codes 0 through 5 to a system toaster name. Codes 6 and STT_NUM fall to its default case
		/// and give row -1.
		/// </summary>
		public const int STT_UNSPENT_SKILL_POINTS = 0;
		public const int STT_FORGE = 1;
		public const int STT_APPRENTICE_AVAILABLE = 2;
		public const int STT_APPRENTICE_COMPLETE = 3;
		public const int STT_ACHIEVEMENT_COLLECT = 4;
		public const int STT_ACHIEVEMENT_NEW = 5;
		public const int STT_NEW_SKILL_UNLOCKED = 6;
		public const int STT_NUM = 7;
		/// <summary>
		/// Number of background variants. It sizes both background vectors and bounds the row's
		/// slot column, which SetData accepts only in the range 0..2.
		/// </summary>
		private const int NUM_SLOTS = 3;
		/// <summary>
		/// Passed as the source id when a click opens a game panel, triggers a timed dialog or
		/// toggles the shop.
		/// </summary>
		public const string VENDOR_ID = "hub_toaster";
		private RxTextLabel m_endsInLabel;
		private RxTextLabel m_timeRemainingLabel;
		private RxEquipmentSlot m_slot;
		private RxTextLabel m_saleLabel;
		private RxBitmap m_saleImage;
		private RxTextLabel m_freeLabel;
		private RxBitmap m_freeImage;
		private RxTextLabel m_bonusLabel;
		private RxBitmap m_bonusImage;
		/// <summary>
		/// Indexed by the row's slot column. Entries stay null until the bg1..bg3 skin parts are
		/// created, and SetData skips null entries. The shapes vector below follows the same
		/// indexing.
		/// </summary>
		private Vector<RxBitmap> m_backgroundImages = new Vector<RxBitmap>(RxHudToasterButton.NUM_SLOTS, false);
		private Vector<RxShape> m_backgroundShapes = new Vector<RxShape>(RxHudToasterButton.NUM_SLOTS, false);
		private RxTextLabel m_veryShortNameLabel;
		/// <summary>
		/// The delegate and its argument list are run by ExecuteEndedCallback. That happens when
		/// the countdown expires and after every click that is not minimized.
		/// </summary>
		private System.Delegate m_endedCallback;
		private Array m_endedCallbackParams;
		/// <summary>
		/// End of the countdown in milliseconds since the epoch. A value of 0 means no countdown
		/// and hides the time-remaining label.
		/// </summary>
		private double m_endDate;
		/// <summary>
		/// Level id stored by the gold bonus branch. When it is set, OnMouseClick passes it to the
		/// dialog instead of the row's dialogContext column.
		/// </summary>
		private string m_dialogContext;
		/// <summary>
		/// Set through Minimize. A click while this is true only runs the click callback and does
		/// nothing else.
		/// </summary>
		private bool m_isMinimized;
		private System.Delegate m_onClickCallback;
		/// <summary>
		/// Icon box size taken from the skin once the children exist; SetIconUrl fits each new
		/// bitmap inside it. Both values stay 0 until then, and a 0 turns the fitting off.
		/// </summary>
		private double m_iconOriginalHeight;
		private double m_iconOriginalWidth;

		public RxHudToasterButton()
			:base(null, null, false, 0u)
		{
		}

		/// <summary>
		/// Each callback stores the created element and starts it hidden. Only what SetData or
		/// Update turns on afterwards is shown.
		/// </summary>
		protected override void RegisterSkinParts()
		{
			base.RegisterSkinParts();
			this.DefineSkinPart("endsInLabel", true, new System.Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				this.m_endsInLabel = element;
				this.m_endsInLabel.SetLocaleId("leaderboard_event_ends_in", null, false);
				this.m_endsInLabel.SetMaxLines(1, true);
				this.m_endsInLabel.visible = false;
			}));
			this.DefineSkinPart("timeRemainingLabel", true, new System.Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				this.m_timeRemainingLabel = element;
				this.m_timeRemainingLabel.visible = false;
				this.m_timeRemainingLabel.SetMaxLines(1, true);
			}));
			// The parts bg1, bg2 and bg3 fill indices 0, 1 and 2, which match the accepted values
			// of the row's slot column.
			this.DefineSkinPart("bg1", false, new System.Action<RxBitmap>(delegate(RxBitmap element)
			{
				this.m_backgroundImages[0] = element;
				this.m_backgroundImages[0].visible = false;
			}));
			this.DefineSkinPart("bg2", false, new System.Action<RxBitmap>(delegate(RxBitmap element)
			{
				this.m_backgroundImages[1] = element;
				this.m_backgroundImages[1].visible = false;
			}));
			this.DefineSkinPart("bg3", false, new System.Action<RxBitmap>(delegate(RxBitmap element)
			{
				this.m_backgroundImages[2] = element;
				this.m_backgroundImages[2].visible = false;
			}));
			this.DefineSkinPart("bg1Shape", false, new System.Action<RxShape>(delegate(RxShape element)
			{
				this.m_backgroundShapes[0] = element;
				this.m_backgroundShapes[0].visible = false;
			}));
			this.DefineSkinPart("bg2Shape", false, new System.Action<RxShape>(delegate(RxShape element)
			{
				this.m_backgroundShapes[1] = element;
				this.m_backgroundShapes[1].visible = false;
			}));
			this.DefineSkinPart("bg3Shape", false, new System.Action<RxShape>(delegate(RxShape element)
			{
				this.m_backgroundShapes[2] = element;
				this.m_backgroundShapes[2].visible = false;
			}));
			// The slot only displays an offer item. It ignores the mouse, so clicks reach the
			// button itself, and its tooltip is driven by this button's rollOver and rollOut
			// handlers. It starts hidden and only the item offer branch of SetData shows it.
			this.DefineSkinPart("slot", true, new System.Action<RxEquipmentSlot>(delegate(RxEquipmentSlot element)
			{
				this.m_slot = element;
				this.m_slot.mouseEnabled = false;
				this.m_slot.mouseChildren = false;
				this.m_slot.SetEnabled(false, true);
				this.m_slot.SetAutoLayout(true);
				this.m_slot.ConfigureFlags(16940u);
				this.m_slot.visible = false;
			}));
			// The sale, free and bonus labels get fixed locale ids here. SetSaleData then turns
			// each label and its image on or off per row.
			this.DefineSkinPart("saleLabel", true, new System.Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				this.m_saleLabel = element;
				this.m_saleLabel.visible = false;
				this.m_saleLabel.SetLocaleId("label_sale", null, false);
			}));
			this.DefineSkinPart("saleImage", true, new System.Action<RxBitmap>(delegate(RxBitmap element)
			{
				this.m_saleImage = element;
				this.m_saleImage.visible = false;
			}));
			this.DefineSkinPart("freeLabel", true, new System.Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				this.m_freeLabel = element;
				this.m_freeLabel.visible = false;
				this.m_freeLabel.SetLocaleId("label_currency_free", null, false);
			}));
			this.DefineSkinPart("freeImage", true, new System.Action<RxBitmap>(delegate(RxBitmap element)
			{
				this.m_freeImage = element;
				this.m_freeImage.visible = false;
			}));
			this.DefineSkinPart("bonusLabel", true, new System.Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				this.m_bonusLabel = element;
				this.m_bonusLabel.visible = false;
				this.m_bonusLabel.SetLocaleId("label_bonus", null, false);
			}));
			this.DefineSkinPart("bonusImage", true, new System.Action<RxBitmap>(delegate(RxBitmap element)
			{
				this.m_bonusImage = element;
				this.m_bonusImage.visible = false;
			}));
			this.DefineSkinPart("veryShortLabel", true, new System.Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				this.m_veryShortNameLabel = element;
				this.m_veryShortNameLabel.visible = false;
				this.m_veryShortNameLabel.SetMaxLines(1, true);
			}));
		}

		/// <summary>
		/// The skin's icon size is recorded only on success. On failure the originals stay 0, and
		/// SetIconUrl leaves icons at the size the base class gives them.
		/// </summary>
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				this.m_iconOriginalHeight = this.m_icon.height;
				this.m_iconOriginalWidth = this.m_icon.width;
			}
		}

		/// <summary>
		/// Joining the UI update queue is what makes Update run each frame. The last
		/// addEventListener argument asks for weak references to the rollOver and rollOut
		/// listeners.
		/// </summary>
		protected override void OnAddedToStage()
		{
			RxUI.AddElementToUpdateQueue(this);
			this.addEventListener("rollOver", new System.Action<RxMouseEvent>(this.OnRollOver), false, 0, true);
			this.addEventListener("rollOut", new System.Action<RxMouseEvent>(this.OnRollOut), false, 0, true);
		}

		/// <summary>
		/// Leaving the stage stops Update calls, so the countdown neither refreshes nor expires
		/// while the button is off stage.
		/// </summary>
		protected override void OnRemovedFromStage()
		{
			RxUI.RemoveElementFromUpdateQueue(this);
		}

		/// <summary>
		/// The item tooltip is shown only while the slot is visible, which SetData allows only for
		/// item offer toasters.
		/// </summary>
		public virtual void OnRollOver(RxMouseEvent @event)
		{
			if (this.m_slot != null)
			{
				if (this.m_slot.visible)
				{
					this.m_slot.ShowTooltip();
				}
			}
		}

		/// <summary>
		/// The tooltip is hidden whether or not the slot is visible. OnMouseClick does the same
		/// before opening anything.
		/// </summary>
		public virtual void OnRollOut(RxMouseEvent @event)
		{
			if (this.m_slot != null)
			{
				this.m_slot.HideTooltip();
			}
		}

		/// <summary>
		/// After the base class loads the icon, it is scaled uniformly to fit the original box.
		/// Example: a box 100 wide by 80 high and a bitmap 200 by 100 give a height scale of 0.8
		/// and a width scale of 0.5. The smaller, 0.5, yields a 100 by 50 icon. Any zero dimension
		/// skips the scaling.
		/// </summary>
		public override void SetIconUrl(string url, bool supportsHiRes = false)
		{
			base.SetIconUrl(url, supportsHiRes);
			if (this.m_icon != null)
			{
				if (this.m_icon.bitmapHeight > 0)
				{
					if (this.m_icon.bitmapWidth > 0)
					{
						if (this.m_iconOriginalHeight > 0)
						{
							if (this.m_iconOriginalWidth > 0)
							{
								double heightScale = this.m_iconOriginalHeight / this.m_icon.bitmapHeight;
								double widthScale = this.m_iconOriginalWidth / this.m_icon.bitmapWidth;
								// Taking the smaller factor keeps the aspect ratio and keeps both
								// sides within the box.
								double scale = RxMath.MinNumber(heightScale, widthScale);
								this.m_icon.height = this.m_icon.bitmapHeight * scale;
								this.m_icon.width = this.m_icon.bitmapWidth * scale;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Steps run in a fixed order, and each may call SetLocaleId, so a later source overrides
		/// an earlier title. The order is: default announcement, system trigger, event trigger,
		/// event type, gold bonus tag, sale tag, timed dialog offer, then the row's own title
		/// column. Null data is stored but returns at once, so the current visuals stay on screen.
		/// </summary>
		public override void SetData(object data)
		{
			// Row from before this call. The end time is recomputed only when the row changes, so
			// applying the same row again keeps a running countdown.
			int previousRow = this.GetDataRow();
			base._data = data;
			if (base._data == null)
			{
				return;
			}
			// While the skin parts are not yet created, the else branch queues this same call with
			// the same data to run after creation.
			if (this.m_childrenCreated)
			{
				if (RxHudToasterButton.SetDataSites.Site0 == null)
				{
					RxHudToasterButton.SetDataSites.Site0 = new PSGetMember("type");
				}
				// A data object whose type converts to true has its row rewritten in place. The
				// new row is the next pending system toaster of that type, or -1 when none exists
				// or the type is unmapped.
				if (RxHudToasterButton.SetDataSites.Site0.GetMemberImplicitToBoolean(base._data))
				{
					if (RxHudToasterButton.SetDataSites.Site1 == null)
					{
						RxHudToasterButton.SetDataSites.Site1 = new PSSetMember("row");
					}
					if (RxHudToasterButton.SetDataSites.Site2 == null)
					{
						RxHudToasterButton.SetDataSites.Site2 = new PSGetMember("type");
					}
					RxHudToasterButton.SetDataSites.Site1.SetMemberToInt(base._data, this.GetRowBasedOnSystemTrigger(RxHudToasterButton.SetDataSites.Site2.GetMemberToInt(base._data)));
				}
				// Clears the backgrounds left by a previous row. The last steps of this method
				// show only the one that matches this row's slot.
				for (int i = 0; i < RxHudToasterButton.NUM_SLOTS; i++)
				{
					if (this.m_backgroundImages[i] != null)
					{
						this.m_backgroundImages[i].visible = false;
					}
					if (this.m_backgroundShapes[i] != null)
					{
						this.m_backgroundShapes[i].visible = false;
					}
				}
				// Reset here so a gold bonus level id from a previous row cannot reach this row's
				// click.
				this.m_dialogContext = null;
				this.SetLocaleId("hud_announcement", null);
				if (this.m_veryShortNameLabel != null)
				{
					this.m_veryShortNameLabel.SetLocaleId("hud_announcement", null, false);
				}
				bool showTitle = true;
				if (RxHudToasterButton.SetDataSites.Site3 == null)
				{
					RxHudToasterButton.SetDataSites.Site3 = new PSGetMember("row");
				}
				// The row is read after the system toaster rewrite above, so rowAsObject is the
				// CSV row actually displayed.
				object rowAsObject = RxGlobalAssets.s_hudToastersCSV.GetRowAsObject(RxHudToasterButton.SetDataSites.Site3.GetMemberToInt(data));
				RxSpecialEvent_EventScheduleData eventData = null;
				RxSpecialEvent_EventScheduleData tagEventData = null;
				RxSpecialEvent_LeaderboardData leaderboardData = null;
				if (RxHudToasterButton.SetDataSites.Site4 == null)
				{
					RxHudToasterButton.SetDataSites.Site4 = new PSGetMember("icon");
				}
				this.SetIconUrl(RxHudToasterButton.SetDataSites.Site4.GetMemberToString(rowAsObject), false);
				// Hidden for every row. Only the item offer branch below shows it again.
				this.m_slot.visible = false;
				this.SetSaleData(rowAsObject);
				if (RxHudToasterButton.SetDataSites.Site5 == null)
				{
					RxHudToasterButton.SetDataSites.Site5 = new PSGetMember("systemTrigger");
				}
				if (!PSUnaryOperation.UntypedEqualsNull(RxHudToasterButton.SetDataSites.Site5.GetMemberToUntyped(rowAsObject)))
				{
					if (RxHudToasterButton.SetDataSites.Site6 == null)
					{
						RxHudToasterButton.SetDataSites.Site6 = new PSGetMember("systemTrigger");
					}
					string systemTrigger = RxHudToasterButton.SetDataSites.Site6.GetMemberImplicitToString(rowAsObject);
					// Trigger values not listed here keep the default announcement title.
					switch (systemTrigger)
					{
					case "unspentSkillPoints":
					{
						RxAbilitiesForPlayer abilities = RxHeroLocal.GetAbilities();
						if (abilities != null)
						{
							int availablePoints = abilities.GetAvailablePoints();
							// One point or fewer uses the singular key. For example, 3 points
							// picks the plural key and passes 3 as its argument.
							string localeId = availablePoints > 1 ? "hud_unspent_skill_points" : "hud_unspent_skill_point";
							this.SetLocaleId(localeId, Array_fn.Array((object)new int[] { availablePoints }));
						}
						break;
					}
					// The skill branch sets its own title and icon. Clearing showTitle keeps the
					// row's title column from overwriting them.
					case "newSkillUnlocked":
						this.SetNewSkillUnlockedData(rowAsObject);
						showTitle = false;
						break;
					case "buildingUpgradeComplete":
					{
						// The portrait comes from the next building whose upgrade has finished.
						// OnMouseClick opens that same building and clears its flag.
						RxBuilding nextUpgradeCompletedBuilding = RxBuildingManager.instance.GetNextUpgradeCompletedBuilding();
						if (nextUpgradeCompletedBuilding != null)
						{
							this.SetIconUrl(nextUpgradeCompletedBuilding.GetPortraitURL(), false);
						}
						this.SetLocaleId("building_label_upgrade_complete", null);
						showTitle = false;
						break;
					}
					}
				}
				if (RxHudToasterButton.SetDataSites.Site7 == null)
				{
					RxHudToasterButton.SetDataSites.Site7 = new PSGetMember("eventTrigger");
				}
				// Among the visible active events whose base id equals the row's eventTrigger,
				// this picks the one with the latest startDate. Example: matching events starting
				// at 100 and 300 select the second. A non-matching event starting at 500 does not
				// raise the bar, because latestStartDate moves only on a match.
				if (!PSUnaryOperation.UntypedEqualsNull(RxHudToasterButton.SetDataSites.Site7.GetMemberToUntyped(rowAsObject)))
				{
					Array activeEvents = RxSpecialEventsManager.instance.GetActiveEvents();
					if (activeEvents.length > 0u)
					{
						double latestStartDate = -1.0;
						Array.ArrayEnumeratorStruct valueEnumerator = Array.GetValueEnumerator(activeEvents);
						while (valueEnumerator.MoveNext())
						{
							string eventId = PSConverter.ToString(valueEnumerator.Current);
							if (RxSpecialEventsManager.instance.IsEventVisible(eventId))
							{
								// tagEventData is overwritten for every visible event. Only
								// eventData keeps the event that was chosen.
								tagEventData = RxSpecialEventsManager.instance.GetEventData(eventId);
								if (tagEventData.startDate > latestStartDate)
								{
									if (RxHudToasterButton.SetDataSites.Site8 == null)
									{
										RxHudToasterButton.SetDataSites.Site8 = new PSGetMember("eventTrigger");
									}
									if (RxHudToasterButton.SetDataSites.Site8.GetMemberImplicitToString(rowAsObject) == RxSpecialEventsManager.GetBaseEventId(tagEventData))
									{
										eventData = tagEventData;
										latestStartDate = tagEventData.startDate;
									}
								}
							}
						}
						// A leaderboard title wins. Otherwise an event whose tags contain sale_
						// gets the sale title with its percentage.
						if (eventData != null)
						{
							leaderboardData = RxSpecialEventsManager.instance.GetLeaderboardData(eventData.eventId);
							if (leaderboardData != null && PSConverter.ToBoolean(leaderboardData.leaderboardTitle))
							{
								this.SetLocaleId(leaderboardData.leaderboardTitle, null);
							}
							else if (_root.String.indexOf(eventData.eventTags, "sale_", 0.0) != -1)
							{
								this.SetSaleEventData(rowAsObject, eventData);
							}
						}
					}
				}
				if (RxHudToasterButton.SetDataSites.Site9 == null)
				{
					RxHudToasterButton.SetDataSites.Site9 = new PSGetMember("eventType");
				}
				// Each known event type fetches its leaderboard event into eventData. That event
				// later supplies the end time when the row has neither an endDate nor a duration.
				// Titles and icons come from the event found by tag.
				if (!PSUnaryOperation.UntypedEqualsNull(RxHudToasterButton.SetDataSites.Site9.GetMemberToUntyped(rowAsObject)))
				{
					if (RxHudToasterButton.SetDataSites.SiteA == null)
					{
						RxHudToasterButton.SetDataSites.SiteA = new PSGetMember("eventType");
					}
					string eventType = RxHudToasterButton.SetDataSites.SiteA.GetMemberImplicitToString(rowAsObject);
					switch (eventType)
					{
					case "bounty":
						// Bounty uses the individual leaderboard event. Its title and toaster icon
						// apply only when they are present, and an empty icon string keeps the
						// current icon.
						eventData = RxSpecialEventsManager.instance.GetLeaderboardEventData("event");
						tagEventData = RxSpecialEventsManager.instance.GetEventDataForTag("individualLeaderboardActive");
						if (tagEventData != null)
						{
							leaderboardData = RxSpecialEventsManager.instance.GetLeaderboardData(tagEventData.eventId);
							if (leaderboardData != null && leaderboardData.leaderboardTitle != null)
							{
								this.SetLocaleId(leaderboardData.leaderboardTitle, null);
							}
							if (tagEventData.toasterIcon != null && _root.String.get_length(tagEventData.toasterIcon) > 0)
							{
								this.SetIconUrl(tagEventData.toasterIcon, false);
							}
						}
						break;
					case "tournament":
						// The tournament event's tag value selects a tournament config row. The
						// title comes from the first leaderboard listed there that has a non-empty
						// title; the rest are not read.
						eventData = RxSpecialEventsManager.instance.GetLeaderboardEventData("metaEvent");
						tagEventData = RxSpecialEventsManager.instance.GetEventDataForTag("tournament");
						if (tagEventData != null)
						{
							string eventTagValueString = RxSpecialEventsManager.instance.GetEventTagValueString(tagEventData.eventId);
							int rowNumberFromFirstColumnMapping = RxGlobalAssets.s_tournamentconfigCSV.GetRowNumberFromFirstColumnMapping(eventTagValueString);
							Array colStringArray = RxGlobalAssets.s_tournamentconfigCSV.GetColStringArray("leaderboardEventIds", rowNumberFromFirstColumnMapping);
							Array.ArrayEnumeratorStruct leaderboardEnumerator = Array.GetValueEnumerator(colStringArray);
							while (leaderboardEnumerator.MoveNext())
							{
								string leaderboardId = PSConverter.ToString(leaderboardEnumerator.Current);
								RxSpecialEvent_LeaderboardData tournamentLeaderboardData = RxSpecialEventsManager.instance.GetLeaderboardData(leaderboardId);
								if (tournamentLeaderboardData != null && tournamentLeaderboardData.leaderboardTitle != null && _root.String.get_length(tournamentLeaderboardData.leaderboardTitle) > 0)
								{
									this.SetLocaleId(tournamentLeaderboardData.leaderboardTitle, null);
									break;
								}
							}
						}
						break;
					case "arena":
						// Arena applies the leaderboard title only when it is non-empty. The icon
						// is left as the row set it.
						eventData = RxSpecialEventsManager.instance.GetLeaderboardEventData("arena");
						tagEventData = RxSpecialEventsManager.instance.GetEventDataForTag("arenaActive");
						if (tagEventData != null)
						{
							leaderboardData = RxSpecialEventsManager.instance.GetLeaderboardData(tagEventData.eventId);
							if (leaderboardData != null && leaderboardData.leaderboardTitle != null && _root.String.get_length(leaderboardData.leaderboardTitle) > 0)
							{
								this.SetLocaleId(leaderboardData.leaderboardTitle, null);
							}
						}
						break;
					// Other event types resolve only eventData, which is used for the end time
					// fallback.
					default:
						if (RxHudToasterButton.SetDataSites.SiteB == null)
						{
							RxHudToasterButton.SetDataSites.SiteB = new PSGetMember("eventType");
						}
						eventData = RxSpecialEventsManager.instance.GetEventDataForToasterType(RxHudToasterButton.SetDataSites.SiteB.GetMemberToString(rowAsObject));
						break;
					}
				}
				if (RxHudToasterButton.SetDataSites.SiteC == null)
				{
					RxHudToasterButton.SetDataSites.SiteC = new PSGetMember("eventTag");
				}
				// Only the exact tag goldBonus_ is handled. Its event supplies the percentage and
				// the level for the title and the click.
				if (!PSUnaryOperation.UntypedEqualsNull(RxHudToasterButton.SetDataSites.SiteC.GetMemberToUntyped(rowAsObject)))
				{
					if (RxHudToasterButton.SetDataSites.SiteD == null)
					{
						RxHudToasterButton.SetDataSites.SiteD = new PSGetMember("eventTag");
					}
					if (RxHudToasterButton.SetDataSites.SiteD.GetMemberImplicitToString(rowAsObject) == "goldBonus_")
					{
						if (RxHudToasterButton.SetDataSites.SiteE == null)
						{
							RxHudToasterButton.SetDataSites.SiteE = new PSGetMember("eventTag");
						}
						eventData = RxSpecialEventsManager.instance.GetEventDataForTag(RxHudToasterButton.SetDataSites.SiteE.GetMemberToString(rowAsObject));
						if (eventData != null)
						{
							this.SetGoldBonusEventData(rowAsObject, eventData);
						}
					}
				}
				if (RxHudToasterButton.SetDataSites.SiteF == null)
				{
					RxHudToasterButton.SetDataSites.SiteF = new PSGetMember("eventSale");
				}
				// gemSaleEvent is used as the tag unchanged. Any other value gets the sale_
				// prefix, so a value X looks up the tag sale_X. When an event is found, it sets
				// the sale title with its percentage.
				if (!PSUnaryOperation.UntypedEqualsNull(RxHudToasterButton.SetDataSites.SiteF.GetMemberToUntyped(rowAsObject)))
				{
					object untyped;
					if (RxHudToasterButton.SetDataSites.Site10 == null)
					{
						RxHudToasterButton.SetDataSites.Site10 = new PSGetMember("eventSale");
					}
					if (RxHudToasterButton.SetDataSites.Site10.GetMemberImplicitToString(rowAsObject) == "gemSaleEvent")
					{
						if (RxHudToasterButton.SetDataSites.Site11 == null)
						{
							RxHudToasterButton.SetDataSites.Site11 = new PSGetMember("eventSale");
						}
						untyped = RxHudToasterButton.SetDataSites.Site11.GetMemberToUntyped(rowAsObject);
					}
					else
					{
						if (RxHudToasterButton.SetDataSites.Site12 == null)
						{
							RxHudToasterButton.SetDataSites.Site12 = new PSGetMember("eventSale");
						}
						untyped = "sale_" + RxHudToasterButton.SetDataSites.Site12.GetMemberImplicitToString(rowAsObject);
					}
					string saleTag = PSConverter.ImplicitToString(untyped);
					eventData = RxSpecialEventsManager.instance.GetEventDataForTag(saleTag);
					if (eventData != null)
					{
						this.SetSaleEventData(rowAsObject, eventData);
					}
				}
				if (RxHudToasterButton.SetDataSites.Site13 == null)
				{
					RxHudToasterButton.SetDataSites.Site13 = new PSGetMember("showPanelDialogType");
				}
				// Looks up the next timed dialog of this type in toasterTestGroup and reads its
				// showPanelTimes row. A -1 row or a missing row is logged and leaves the title
				// unchanged.
				if (!PSUnaryOperation.UntypedEqualsNull(RxHudToasterButton.SetDataSites.Site13.GetMemberToUntyped(rowAsObject)))
				{
					Rx3DTimedDialogsManager timedDialogsManager = Rx3DDialogManager.instance.GetTimedDialogsManager();
					if (RxHudToasterButton.SetDataSites.Site14 == null)
					{
						RxHudToasterButton.SetDataSites.Site14 = new PSGetMember("showPanelDialogType");
					}
					int rowOfNextTriggeredDialog = timedDialogsManager.GetRowOfNextTriggeredDialog(RxHudToasterButton.SetDataSites.Site14.GetMemberToString(rowAsObject), "toasterTestGroup");
					if (rowOfNextTriggeredDialog != -1)
					{
						object dialogRow = RxGlobalAssets.s_showPanelTimesCSV.GetRowAsObject(rowOfNextTriggeredDialog);
						if (dialogRow != null)
						{
							if (RxHudToasterButton.SetDataSites.Site15 == null)
							{
								RxHudToasterButton.SetDataSites.Site15 = new PSGetMember("toasterIcon");
							}
							// A non-empty toasterIcon on the dialog row replaces the toaster icon.
							// A length of 0 keeps the current icon.
							if (!PSUnaryOperation.UntypedEqualsNull(RxHudToasterButton.SetDataSites.Site15.GetMemberToUntyped(dialogRow)))
							{
								if (RxHudToasterButton.SetDataSites.Site16 == null)
								{
									RxHudToasterButton.SetDataSites.Site16 = new PSGetMember("length");
								}
								if (RxHudToasterButton.SetDataSites.Site17 == null)
								{
									RxHudToasterButton.SetDataSites.Site17 = new PSGetMember("toasterIcon");
								}
								if (PSBinaryOperation.GreaterThanObjInt(RxHudToasterButton.SetDataSites.Site16.GetMemberToUntyped(RxHudToasterButton.SetDataSites.Site17.GetMemberToUntyped(dialogRow)), 0))
								{
									if (RxHudToasterButton.SetDataSites.Site18 == null)
									{
										RxHudToasterButton.SetDataSites.Site18 = new PSGetMember("toasterIcon");
									}
									this.SetIconUrl(RxHudToasterButton.SetDataSites.Site18.GetMemberToString(dialogRow), false);
								}
							}
							if (RxHudToasterButton.SetDataSites.Site19 == null)
							{
								RxHudToasterButton.SetDataSites.Site19 = new PSGetMember("dialogType");
							}
							// The offer lookup is skipped for referafriend dialogs.
							if (RxHudToasterButton.SetDataSites.Site19.GetMemberImplicitToString(dialogRow) != "referafriend")
							{
								if (RxHudToasterButton.SetDataSites.Site1A == null)
								{
									RxHudToasterButton.SetDataSites.Site1A = new PSGetMember("dialogData");
								}
								// The dialog row's dialogData column is used as the store
								// telemetry id of its offer.
								string telemetryId = RxHudToasterButton.SetDataSites.Site1A.GetMemberImplicitToString(dialogRow);
								Array aisleIds = Array_fn.Array((object)new string[]
								{
									"_itemoffer",
									"featured"
								});
								RxStore_OfferInfo offerInfo = null;
								// Searches the aisles in order and stops at the first aisle that
								// holds the offer.
								for (int aisleIndex = 0; aisleIndex < aisleIds.length; aisleIndex++)
								{
									string aisleId = PSConverter.ImplicitToString(aisleIds[aisleIndex]);
									offerInfo = RxStore.instance.GetOfferByAisleAndTelemetryId(aisleId, telemetryId);
									if (offerInfo != null)
									{
										break;
									}
								}
								if (offerInfo != null)
								{
									if (RxHudToasterButton.SetDataSites.Site1B == null)
									{
										RxHudToasterButton.SetDataSites.Site1B = new PSGetMember("showPanelDialogType");
									}
									// Item offers use the first item's display name and quantity
									// as the title and show that item in the slot. An offer with
									// no items is logged and adds nothing.
									if (RxHudToasterButton.SetDataSites.Site1B.GetMemberImplicitToString(rowAsObject) == "itemoffer")
									{
										if (offerInfo.items.length > 0u)
										{
											this.SetLocaleId("hud_toaster_item_offer", Array_fn.Array((object)new string[]
											{
												RxInventoryUtils.GetItemDisplayNameId(offerInfo.items[0].summaryInfo.fullName, (int)offerInfo.items[0].dynamicInfo.quantity, false)
											}));
											this.m_slot.visible = true;
											this.m_slot.mouseEnabled = false;
											this.m_slot.mouseChildren = false;
											this.m_slot.SetData(offerInfo.items[0]);
										}
										else
										{
											if (RxHudToasterButton.SetDataSites.Site1C == null)
											{
												RxHudToasterButton.SetDataSites.Site1C = new PSGetMember("id");
											}
											RxLog.Error("Item offer HUD toaster does not have any items in its offer", Object_fn.Object(new string[]
											{
												"id"
											}, new object[]
											{
												RxHudToasterButton.SetDataSites.Site1C.GetMemberToUntyped(rowAsObject)
											}));
										}
									}
									else
									{
										if (RxHudToasterButton.SetDataSites.Site1D == null)
										{
											RxHudToasterButton.SetDataSites.Site1D = new PSGetMember("showPanelDialogType");
										}
										// Bundle and cross-promo offers use the offer's display id
										// as the title. Any other dialog type is logged and keeps
										// the earlier title.
										bool hasOfferTitle = RxHudToasterButton.SetDataSites.Site1D.GetMemberImplicitToString(rowAsObject) == "bundleoffer";
										if (!hasOfferTitle)
										{
											if (RxHudToasterButton.SetDataSites.Site1E == null)
											{
												RxHudToasterButton.SetDataSites.Site1E = new PSGetMember("showPanelDialogType");
											}
											hasOfferTitle = RxHudToasterButton.SetDataSites.Site1E.GetMemberImplicitToString(rowAsObject) == "crosspromo";
										}
										if (hasOfferTitle)
										{
											this.SetLocaleId(offerInfo.offerDisplayId, null);
										}
										else
										{
											if (RxHudToasterButton.SetDataSites.Site1F == null)
											{
												RxHudToasterButton.SetDataSites.Site1F = new PSGetMember("id");
											}
											if (RxHudToasterButton.SetDataSites.Site20 == null)
											{
												RxHudToasterButton.SetDataSites.Site20 = new PSGetMember("showPanelDialogType");
											}
											RxLog.Error("no title found for HUD toaster... bad showPanelDialogType", Object_fn.Object(new string[]
											{
												"id",
												"showPanelDialogType"
											}, new object[]
											{
												RxHudToasterButton.SetDataSites.Site1F.GetMemberToUntyped(rowAsObject),
												RxHudToasterButton.SetDataSites.Site20.GetMemberToUntyped(rowAsObject)
											}));
										}
									}
								}
								else
								{
									if (RxHudToasterButton.SetDataSites.Site21 == null)
									{
										RxHudToasterButton.SetDataSites.Site21 = new PSGetMember("id");
									}
									RxLog.Error("no offer found for HUD toaster", Object_fn.Object(new string[]
									{
										"id"
									}, new object[]
									{
										RxHudToasterButton.SetDataSites.Site21.GetMemberToUntyped(rowAsObject)
									}));
								}
							}
						}
						else
						{
							if (RxHudToasterButton.SetDataSites.Site22 == null)
							{
								RxHudToasterButton.SetDataSites.Site22 = new PSGetMember("id");
							}
							if (RxHudToasterButton.SetDataSites.Site23 == null)
							{
								RxHudToasterButton.SetDataSites.Site23 = new PSGetMember("showPanelDialogType");
							}
							RxLog.Error("no valid showPanelTimes CSV row for HUD toaster", Object_fn.Object(new string[]
							{
								"toasterId",
								"showPanelDialogType"
							}, new object[]
							{
								RxHudToasterButton.SetDataSites.Site22.GetMemberToUntyped(rowAsObject),
								RxHudToasterButton.SetDataSites.Site23.GetMemberToUntyped(rowAsObject)
							}));
						}
					}
					else
					{
						if (RxHudToasterButton.SetDataSites.Site24 == null)
						{
							RxHudToasterButton.SetDataSites.Site24 = new PSGetMember("id");
						}
						if (RxHudToasterButton.SetDataSites.Site25 == null)
						{
							RxHudToasterButton.SetDataSites.Site25 = new PSGetMember("showPanelDialogType");
						}
						RxLog.Error("No valid showPanelTimes row for HUD toaster", Object_fn.Object(new string[]
						{
							"toasterId",
							"showPanelDialogType"
						}, new object[]
						{
							RxHudToasterButton.SetDataSites.Site24.GetMemberToUntyped(rowAsObject),
							RxHudToasterButton.SetDataSites.Site25.GetMemberToUntyped(rowAsObject)
						}));
					}
				}
				// The row's title column applies only when no branch claimed the title and the row
				// has neither an eventSale nor an eventTag. Those branches set their own
				// parameterised titles when their event is found.
				if (showTitle)
				{
					if (RxHudToasterButton.SetDataSites.Site26 == null)
					{
						RxHudToasterButton.SetDataSites.Site26 = new PSGetMember("title");
					}
					if (!PSUnaryOperation.UntypedEqualsNull(RxHudToasterButton.SetDataSites.Site26.GetMemberToUntyped(rowAsObject)))
					{
						if (RxHudToasterButton.SetDataSites.Site27 == null)
						{
							RxHudToasterButton.SetDataSites.Site27 = new PSGetMember("eventSale");
						}
						if (PSUnaryOperation.UntypedEqualsNull(RxHudToasterButton.SetDataSites.Site27.GetMemberToUntyped(rowAsObject)))
						{
							if (RxHudToasterButton.SetDataSites.Site28 == null)
							{
								RxHudToasterButton.SetDataSites.Site28 = new PSGetMember("eventTag");
							}
							if (PSUnaryOperation.UntypedEqualsNull(RxHudToasterButton.SetDataSites.Site28.GetMemberToUntyped(rowAsObject)))
							{
								if (RxHudToasterButton.SetDataSites.Site29 == null)
								{
									RxHudToasterButton.SetDataSites.Site29 = new PSGetMember("title");
								}
								this.SetLocaleId(RxHudToasterButton.SetDataSites.Site29.GetMemberToString(rowAsObject), null);
							}
						}
					}
				}
				// When veryShortTitle is present, the short label shows it. When the column is
				// absent, the label keeps the hud_announcement text set earlier in this call.
				if (this.m_veryShortNameLabel != null)
				{
					if (RxHudToasterButton.SetDataSites.Site2A == null)
					{
						RxHudToasterButton.SetDataSites.Site2A = new PSGetMember("veryShortTitle");
					}
					if (!PSUnaryOperation.UntypedEqualsNull(RxHudToasterButton.SetDataSites.Site2A.GetMemberToUntyped(rowAsObject)))
					{
						this.m_veryShortNameLabel.visible = true;
						if (RxHudToasterButton.SetDataSites.Site2B == null)
						{
							RxHudToasterButton.SetDataSites.Site2B = new PSGetMember("veryShortTitle");
						}
						this.m_veryShortNameLabel.SetLocaleId(RxHudToasterButton.SetDataSites.Site2B.GetMemberToString(rowAsObject), null, false);
					}
				}
				if (RxHudToasterButton.SetDataSites.Site2C == null)
				{
					RxHudToasterButton.SetDataSites.Site2C = new PSGetMember("row");
				}
				// The old row is compared with the possibly rewritten new one, and only a change
				// recomputes the end time. Priority: the endDate column parsed to milliseconds,
				// else now plus duration seconds times 1000 (3600 gives now + 3,600,000), else the
				// event's end, else 0.
				if (PSBinaryOperation.InequalityIntObj(previousRow, RxHudToasterButton.SetDataSites.Site2C.GetMemberToUntyped(base._data)))
				{
					if (RxHudToasterButton.SetDataSites.Site2D == null)
					{
						RxHudToasterButton.SetDataSites.Site2D = new PSGetMember("endDate");
					}
					if (!PSUnaryOperation.UntypedEqualsNull(RxHudToasterButton.SetDataSites.Site2D.GetMemberToUntyped(rowAsObject)))
					{
						if (RxHudToasterButton.SetDataSites.Site2E == null)
						{
							RxHudToasterButton.SetDataSites.Site2E = new PSGetMember("endDate");
						}
						this.m_endDate = RxDate.ToMillisecondsSinceEpoch(RxHudToasterButton.SetDataSites.Site2E.GetMemberToString(rowAsObject), false);
					}
					else
					{
						if (RxHudToasterButton.SetDataSites.Site2F == null)
						{
							RxHudToasterButton.SetDataSites.Site2F = new PSGetMember("duration");
						}
						if (!PSUnaryOperation.UntypedEqualsNull(RxHudToasterButton.SetDataSites.Site2F.GetMemberToUntyped(rowAsObject)))
						{
							double now = RxDate.Now(true);
							if (RxHudToasterButton.SetDataSites.Site30 == null)
							{
								RxHudToasterButton.SetDataSites.Site30 = new PSGetMember("duration");
							}
							this.m_endDate = now + RxHudToasterButton.SetDataSites.Site30.GetMemberToNumber(rowAsObject) * 1000.0;
						}
						else if (eventData != null)
						{
							this.m_endDate = eventData.endDate;
						}
						else
						{
							this.m_endDate = 0.0;
						}
					}
				}
				if (this.m_timeRemainingLabel != null)
				{
					// The label shows only when a countdown exists. Update fills in its text and
					// hides it again on expiry.
					this.m_timeRemainingLabel.visible = (this.m_endDate > 0.0);
				}
				// A slot is valid only when it converts to true and lies in [0, NUM_SLOTS).
				// Otherwise the error is logged and the row object's slot is set to 1. For
				// example, slot 2 shows bg3, while slot 5 is logged and shows bg2.
				bool validSlot = false;
				if (RxHudToasterButton.SetDataSites.Site31 == null)
				{
					RxHudToasterButton.SetDataSites.Site31 = new PSGetMember("slot");
				}
				if (RxHudToasterButton.SetDataSites.Site31.GetMemberImplicitToBoolean(rowAsObject))
				{
					if (RxHudToasterButton.SetDataSites.Site32 == null)
					{
						RxHudToasterButton.SetDataSites.Site32 = new PSGetMember("slot");
					}
					if (!PSBinaryOperation.LessThanObjInt(RxHudToasterButton.SetDataSites.Site32.GetMemberToUntyped(rowAsObject), 0))
					{
						if (RxHudToasterButton.SetDataSites.Site33 == null)
						{
							RxHudToasterButton.SetDataSites.Site33 = new PSGetMember("slot");
						}
						validSlot = !PSBinaryOperation.GreaterThanOrEqualObjInt(RxHudToasterButton.SetDataSites.Site33.GetMemberToUntyped(rowAsObject), RxHudToasterButton.NUM_SLOTS);
					}
				}
				if (!validSlot)
				{
					if (RxHudToasterButton.SetDataSites.Site34 == null)
					{
						RxHudToasterButton.SetDataSites.Site34 = new PSGetMember("id");
					}
					RxLog.Error("invalid slot for HUD toaster", Object_fn.Object(new string[]
					{
						"id"
					}, new object[]
					{
						RxHudToasterButton.SetDataSites.Site34.GetMemberToUntyped(rowAsObject)
					}));
					if (RxHudToasterButton.SetDataSites.Site35 == null)
					{
						RxHudToasterButton.SetDataSites.Site35 = new PSSetMember("slot");
					}
					RxHudToasterButton.SetDataSites.Site35.SetMemberToInt(rowAsObject, 1);
				}
				if (RxHudToasterButton.SetDataSites.Site36 == null)
				{
					RxHudToasterButton.SetDataSites.Site36 = new PSGetIndex();
				}
				if (RxHudToasterButton.SetDataSites.Site37 == null)
				{
					RxHudToasterButton.SetDataSites.Site37 = new PSGetMember("slot");
				}
				// Shows the background image, and below it the shape, at the slot index, but only
				// for skin parts that were created.
				if (RxHudToasterButton.SetDataSites.Site36.GetIndexImplicitToBoolean(this.m_backgroundImages, RxHudToasterButton.SetDataSites.Site37.GetMemberToUntyped(rowAsObject)))
				{
					if (RxHudToasterButton.SetDataSites.Site38 == null)
					{
						RxHudToasterButton.SetDataSites.Site38 = new PSSetMember("visible");
					}
					if (RxHudToasterButton.SetDataSites.Site39 == null)
					{
						RxHudToasterButton.SetDataSites.Site39 = new PSGetIndex();
					}
					if (RxHudToasterButton.SetDataSites.Site3A == null)
					{
						RxHudToasterButton.SetDataSites.Site3A = new PSGetMember("slot");
					}
					RxHudToasterButton.SetDataSites.Site38.SetMemberToBoolean(RxHudToasterButton.SetDataSites.Site39.GetIndexToUntyped(this.m_backgroundImages, RxHudToasterButton.SetDataSites.Site3A.GetMemberToUntyped(rowAsObject)), true);
				}
				if (RxHudToasterButton.SetDataSites.Site3B == null)
				{
					RxHudToasterButton.SetDataSites.Site3B = new PSGetIndex();
				}
				if (RxHudToasterButton.SetDataSites.Site3C == null)
				{
					RxHudToasterButton.SetDataSites.Site3C = new PSGetMember("slot");
				}
				if (RxHudToasterButton.SetDataSites.Site3B.GetIndexImplicitToBoolean(this.m_backgroundShapes, RxHudToasterButton.SetDataSites.Site3C.GetMemberToUntyped(rowAsObject)))
				{
					if (RxHudToasterButton.SetDataSites.Site3D == null)
					{
						RxHudToasterButton.SetDataSites.Site3D = new PSSetMember("visible");
					}
					if (RxHudToasterButton.SetDataSites.Site3E == null)
					{
						RxHudToasterButton.SetDataSites.Site3E = new PSGetIndex();
					}
					if (RxHudToasterButton.SetDataSites.Site3F == null)
					{
						RxHudToasterButton.SetDataSites.Site3F = new PSGetMember("slot");
					}
					RxHudToasterButton.SetDataSites.Site3D.SetMemberToBoolean(RxHudToasterButton.SetDataSites.Site3E.GetIndexToUntyped(this.m_backgroundShapes, RxHudToasterButton.SetDataSites.Site3F.GetMemberToUntyped(rowAsObject)), true);
				}
			}
			else
			{
				// The same data is passed through again, so this call repeats in full once the
				// children exist.
				this.AddInternalInitCallback(new System.Action<object>(this.SetData), Array_fn.Array((object)new object[]
				{
					data
				}));
			}
		}

		/// <summary>
		/// Picks the unlocked skill with the highest required level above the level at which the
		/// skills panel was last viewed for this class. Example: last viewed at 10, with unlocked
		/// skills requiring 8, 12 and 15, gives the 15 one. On a tie the first found in row order
		/// is kept. Nothing changes when the hero is missing or not initialized, or when no skill
		/// qualifies.
		/// </summary>
		private void SetNewSkillUnlockedData(object csvData)
		{
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (hero != null)
			{
				if (hero.IsInitialized())
				{
					RxAbilitiesForPlayer abilities = RxHeroLocal.GetAbilities();
					RxSkillTreeData skillTreeForClass = RxAbilitiesForPlayer.GetSkillTreeForClass(hero.GetPlayerClass(), -1);
					int numRows = skillTreeForClass.GetNumRows();
					int highestRequiredLevel = 0;
					int newSkillId = 0;
					for (int i = 0; i < numRows; i++)
					{
						Array skillsForRow = skillTreeForClass.GetSkillsForRow(i);
						if (skillsForRow != null)
						{
							for (int j = 0; j < skillsForRow.length; j++)
							{
								string skillShortName = skillsForRow[j] as string;
								int skillId = RxAbilities.SkillNameToId(skillShortName);
								// Id 0 marks a short name with no known id; it is logged and
								// skipped. Id 0 is also newSkillId's value for none found.
								if (skillId == 0)
								{
									RxLog.Error("Invalid skill id in skillsdialog", null);
								}
								else
								{
									int requiredLevelForSkill = abilities.GetRequiredLevelForSkill(skillId);
									// A skill counts as unlocked only when it is locked neither by
									// points nor by level.
									bool unlocked = !abilities.IsSkillLockedDueToPoints(skillId) && !abilities.IsSkillLockedDueToLevel(skillId);
									if (unlocked)
									{
										if (requiredLevelForSkill > RxUI.GetLevelSkillsPanelWasLastViewed((int)hero.GetPlayerClass()) && requiredLevelForSkill > highestRequiredLevel)
										{
											highestRequiredLevel = requiredLevelForSkill;
											newSkillId = skillId;
										}
									}
								}
							}
						}
					}
					if (newSkillId != 0)
					{
						// The skill's display name is the argument of hud_new_skill. A missing
						// icon URL is logged with the skill id and name, and the current icon is
						// kept.
						string colString = RxGlobalAssets.s_skillsCSV.GetColString("dispName", newSkillId);
						this.SetLocaleId("hud_new_skill", Array_fn.Array((object)new string[]
						{
							colString
						}));
						string iconUrl = RxGlobalAssets.s_skillsCSV.GetColString("icon", newSkillId);
						if (iconUrl != null && _root.String.get_length(iconUrl) > 0)
						{
							this.SetIconUrl(iconUrl, false);
						}
						else
						{
							RxLog.Error("RxHudToasterButton.SetNewSkillUnlockedData missing skill icon url", Object_fn.Object(new string[]
							{
								"skillId",
								"skillName"
							}, new object[]
							{
								newSkillId,
								RxGlobalAssets.s_skillsCSV.GetColString("name", newSkillId)
							}));
						}
					}
				}
			}
		}

		/// <summary>
		/// Each badge pair shows only when its column equals 1. Any other value, including a
		/// missing one, hides it, so no badge remains from a previous row.
		/// </summary>
		private void SetSaleData(object csvData)
		{
			if (RxHudToasterButton.SaleDataSites.Site0 == null)
			{
				RxHudToasterButton.SaleDataSites.Site0 = new PSGetMember("isSale");
			}
			bool isSale = PSBinaryOperation.EqualityObjInt(RxHudToasterButton.SaleDataSites.Site0.GetMemberToUntyped(csvData), 1);
			if (this.m_saleLabel != null)
			{
				this.m_saleLabel.visible = isSale;
			}
			if (this.m_saleImage != null)
			{
				this.m_saleImage.visible = isSale;
			}
			if (RxHudToasterButton.SaleDataSites.Site1 == null)
			{
				RxHudToasterButton.SaleDataSites.Site1 = new PSGetMember("isFree");
			}
			bool isFree = PSBinaryOperation.EqualityObjInt(RxHudToasterButton.SaleDataSites.Site1.GetMemberToUntyped(csvData), 1);
			if (this.m_freeLabel != null)
			{
				this.m_freeLabel.visible = isFree;
			}
			if (this.m_freeImage != null)
			{
				this.m_freeImage.visible = isFree;
			}
			if (RxHudToasterButton.SaleDataSites.Site2 == null)
			{
				RxHudToasterButton.SaleDataSites.Site2 = new PSGetMember("isBonus");
			}
			bool isBonus = PSBinaryOperation.EqualityObjInt(RxHudToasterButton.SaleDataSites.Site2.GetMemberToUntyped(csvData), 1);
			if (this.m_bonusLabel != null)
			{
				this.m_bonusLabel.visible = isBonus;
			}
			if (this.m_bonusImage != null)
			{
				this.m_bonusImage.visible = isBonus;
			}
		}

		/// <summary>
		/// Requires a non-null title column. The percentage is the event's tag value times 100 as
		/// an int, so 0.25 gives 25. The level id is the first ':'-separated part of eventTags with
		/// its first 10 characters, the length of goldBonus_, removed. For example,
		/// goldBonus_X:more gives X. The level id also becomes the click's dialog context.
		/// </summary>
		private void SetGoldBonusEventData(object csvData, RxSpecialEvent_EventScheduleData eventData)
		{
			if (RxHudToasterButton.GoldBonusSites.Site0 == null)
			{
				RxHudToasterButton.GoldBonusSites.Site0 = new PSGetMember("title");
			}
			if (!PSUnaryOperation.UntypedEqualsNull(RxHudToasterButton.GoldBonusSites.Site0.GetMemberToUntyped(csvData)))
			{
				int percent = PSConverter.ToInt(RxSpecialEventsManager.instance.GetEventTagValueNumber(eventData.eventId) * 100.0);
				Array eventTags = _root.String.split(eventData.eventTags, ":", int.MaxValue);
				if (RxHudToasterButton.GoldBonusSites.Site1 == null)
				{
					RxHudToasterButton.GoldBonusSites.Site1 = new PSInvokeMember("slice", 1);
				}
				string levelId = RxHudToasterButton.GoldBonusSites.Site1.InvokeFunc1<int, string>(eventTags[0], 10);
				string levelName = RxGlobalAssets.s_levelsCSV.GetMappedString("dispName", levelId);
				this.m_dialogContext = levelId;
				if (RxHudToasterButton.GoldBonusSites.Site2 == null)
				{
					RxHudToasterButton.GoldBonusSites.Site2 = new PSGetMember("title");
				}
				this.SetLocaleId(RxHudToasterButton.GoldBonusSites.Site2.GetMemberToString(csvData), Array_fn.Array((object)new object[]
				{
					percent,
					levelName
				}));
			}
		}

		/// <summary>
		/// Requires a title that converts to true. The percentage is computed as in the gold bonus
		/// case, so 0.3 gives 30, and it is the title's only argument.
		/// </summary>
		private void SetSaleEventData(object csvData, RxSpecialEvent_EventScheduleData eventData)
		{
			if (RxHudToasterButton.SaleEventSites.Site0 == null)
			{
				RxHudToasterButton.SaleEventSites.Site0 = new PSGetMember("title");
			}
			if (RxHudToasterButton.SaleEventSites.Site0.GetMemberImplicitToBoolean(csvData))
			{
				int percent = PSConverter.ToInt(RxSpecialEventsManager.instance.GetEventTagValueNumber(eventData.eventId) * 100.0);
				if (RxHudToasterButton.SaleEventSites.Site1 == null)
				{
					RxHudToasterButton.SaleEventSites.Site1 = new PSGetMember("title");
				}
				this.SetLocaleId(RxHudToasterButton.SaleEventSites.Site1.GetMemberToString(csvData), Array_fn.Array((object)new int[]
				{
					percent
				}));
			}
		}

		/// <summary>
		/// Maps a type code to the row of the next system toaster waiting under that name. Codes
		/// outside 0 to 5 return -1.
		/// </summary>
		private int GetRowBasedOnSystemTrigger(int type)
		{
			switch (type)
			{
			case 0:
				return Rx3DDialogManager.instance.GetTimedDialogsManager().GetRowOfNextSystemToaster("unspentSkillPoints");
			case 1:
				return Rx3DDialogManager.instance.GetTimedDialogsManager().GetRowOfNextSystemToaster("forgeItemReady");
			case 2:
				return Rx3DDialogManager.instance.GetTimedDialogsManager().GetRowOfNextSystemToaster("apprenticeAvailable");
			case 3:
				return Rx3DDialogManager.instance.GetTimedDialogsManager().GetRowOfNextSystemToaster("apprenticeComplete");
			case 4:
				return Rx3DDialogManager.instance.GetTimedDialogsManager().GetRowOfNextSystemToaster("achievementCollect");
			case 5:
				return Rx3DDialogManager.instance.GetTimedDialogsManager().GetRowOfNextSystemToaster("achievementNew");
			default:
				return -1;
			}
		}

		/// <summary>
		/// Does nothing when the button is disabled or when the data's row converts to false. The
		/// CSV row is fetched before any check on the end time, because it is needed if the
		/// countdown expires this frame.
		/// </summary>
		public override void Update(double deltaTime)
		{
			if (!this.IsEnabled())
			{
				return;
			}
			if (base._data != null)
			{
				if (RxHudToasterButton.UpdateSites.Site0 == null)
				{
					RxHudToasterButton.UpdateSites.Site0 = new PSGetMember("row");
				}
				if (RxHudToasterButton.UpdateSites.Site0.GetMemberImplicitToBoolean(base._data))
				{
					double now = RxDate.Now(true);
					RxAssetCSV hudToastersCSV = RxGlobalAssets.s_hudToastersCSV;
					if (RxHudToasterButton.UpdateSites.Site1 == null)
					{
						RxHudToasterButton.UpdateSites.Site1 = new PSGetMember("row");
					}
					object rowAsObject = hudToastersCSV.GetRowAsObject(RxHudToasterButton.UpdateSites.Site1.GetMemberToInt(base._data));
					if (this.m_endDate > 0.0)
					{
						if (this.m_endDate > now)
						{
							if (this.m_timeRemainingLabel != null)
							{
								// Remaining seconds are rounded up. For example, 1500 ms left
								// shows 2 seconds, and the label reaches 0 only at expiry.
								int secondsRemaining = PSConverter.ToInt(_root.Math.ceil((this.m_endDate - now) / 1000.0));
								this.m_timeRemainingLabel.text = RxLocalizedDate.SecondsFormattedWithPreset(secondsRemaining, 11);
								this.m_timeRemainingLabel.visible = true;
							}
						}
						else
						{
							// The end time is zeroed first, so expiry is handled once per
							// countdown. After that the panel is marked seen and the ended
							// callback runs.
							this.m_endDate = 0.0;
							if (this.m_timeRemainingLabel != null)
							{
								this.m_timeRemainingLabel.visible = false;
							}
							Rx3DDialogManager.instance.GetTimedDialogsManager().MarkPanelSeen(rowAsObject, true, true);
							this.ExecuteEndedCallback();
						}
					}
				}
			}
		}

		/// <summary>
		/// Replaces any earlier callback. The params array becomes the callback's argument list.
		/// </summary>
		public virtual void SetEndedCallback(System.Delegate callback, Array @params)
		{
			this.m_endedCallback = callback;
			this.m_endedCallbackParams = @params;
		}

		/// <summary>
		/// For item offer rows the data is dropped before the callback runs. Later Update and click
		/// handling on this button then do nothing until SetData supplies new data.
		/// </summary>
		private void ExecuteEndedCallback()
		{
			if (base._data != null)
			{
				RxAssetCSV hudToastersCSV = RxGlobalAssets.s_hudToastersCSV;
				if (RxHudToasterButton.EndedCallbackSites.Site0 == null)
				{
					RxHudToasterButton.EndedCallbackSites.Site0 = new PSGetMember("row");
				}
				if (hudToastersCSV.GetColString("showPanelDialogType", RxHudToasterButton.EndedCallbackSites.Site0.GetMemberToInt(base._data)) == "itemoffer")
				{
					base._data = null;
				}
			}
			if (this.m_endedCallback != null)
			{
				// Applied with a null this object and the stored argument array.
				Function.apply(this.m_endedCallback, null, this.m_endedCallbackParams);
			}
		}

		/// <summary>
		/// The minimized flag is read before the click callback runs, since that callback may
		/// change it. A minimized toaster runs only the callback and skips the panel, the ended
		/// callback and the base click.
		/// </summary>
		public override void OnMouseClick()
		{
			bool isMinimized = this.m_isMinimized;
			if (this.m_onClickCallback != null)
			{
				if (RxHudToasterButton.MouseClickSites.Site0 == null)
				{
					RxHudToasterButton.MouseClickSites.Site0 = new PSInvoke(0);
				}
				RxHudToasterButton.MouseClickSites.Site0.InvokeAction0(this.m_onClickCallback);
			}
			if (isMinimized)
			{
				return;
			}
			if (this.m_slot != null)
			{
				this.m_slot.HideTooltip();
			}
			// The row is marked seen first. The click then branches on the dialog column: paywall,
			// buildingInfoPanel, any other dialog name, then showPanelDialogType, then eventSale.
			if (RxGlobalAssets.s_hudToastersCSV != null && base._data != null)
			{
				if (RxHudToasterButton.MouseClickSites.Site1 == null)
				{
					RxHudToasterButton.MouseClickSites.Site1 = new PSGetMember("row");
				}
				object rowAsObject = RxGlobalAssets.s_hudToastersCSV.GetRowAsObject(RxHudToasterButton.MouseClickSites.Site1.GetMemberToInt(base._data));
				if (rowAsObject != null)
				{
					if (Rx3DDialogManager.instance.GetTimedDialogsManager() != null)
					{
						Rx3DDialogManager.instance.GetTimedDialogsManager().MarkPanelSeen(rowAsObject, true, true);
					}
					if (RxHudToasterButton.MouseClickSites.Site2 == null)
					{
						RxHudToasterButton.MouseClickSites.Site2 = new PSGetMember("dialog");
					}
					if (RxHudToasterButton.MouseClickSites.Site3 == null)
					{
						RxHudToasterButton.MouseClickSites.Site3 = new PSGetMember("dialog");
					}
					if (RxHudToasterButton.MouseClickSites.Site2.GetMemberImplicitToString(rowAsObject) == "paywall")
					{
						RxPurchaseManager3D.ShowPaywall();
					}
					else if (RxHudToasterButton.MouseClickSites.Site3.GetMemberImplicitToString(rowAsObject) == "buildingInfoPanel")
					{
						// Enters the hub first, then opens the info panel for the next upgraded
						// building, then clears that building's completed flag.
						RxMaster.EnterPetHub();
						RxBuilding nextUpgradeCompletedBuilding = RxBuildingManager.instance.GetNextUpgradeCompletedBuilding();
						if (RxHudToasterButton.MouseClickSites.Site4 == null)
						{
							RxHudToasterButton.MouseClickSites.Site4 = new PSGetMember("dialog");
						}
						Rx3DDialogManager.instance.ShowGamePanel(RxHudToasterButton.MouseClickSites.Site4.GetMemberToString(rowAsObject), nextUpgradeCompletedBuilding, null, -1, true);
						RxBuildingManager.instance.ClearUpgradeCompletedFlag(nextUpgradeCompletedBuilding);
					}
					else
					{
						if (RxHudToasterButton.MouseClickSites.Site5 == null)
						{
							RxHudToasterButton.MouseClickSites.Site5 = new PSGetMember("dialog");
						}
						if (RxHudToasterButton.MouseClickSites.Site8 == null)
						{
							RxHudToasterButton.MouseClickSites.Site8 = new PSGetMember("showPanelDialogType");
						}
						// Any other dialog name opens that game panel. Its context is the gold
						// bonus level id when one was stored, and otherwise the row's
						// dialogContext column.
						if (!PSUnaryOperation.UntypedEqualsNull(RxHudToasterButton.MouseClickSites.Site5.GetMemberToUntyped(rowAsObject)))
						{
							object untyped;
							// A level id set by the gold bonus branch overrides the row's
							// dialogContext column. Each SetData clears it before the new row is
							// applied.
							if (this.m_dialogContext != null)
							{
								untyped = this.m_dialogContext;
							}
							else
							{
								if (RxHudToasterButton.MouseClickSites.Site6 == null)
								{
									RxHudToasterButton.MouseClickSites.Site6 = new PSGetMember("dialogContext");
								}
								untyped = RxHudToasterButton.MouseClickSites.Site6.GetMemberToUntyped(rowAsObject);
							}
							string dialogContext = PSConverter.ImplicitToString(untyped);
							if (RxHudToasterButton.MouseClickSites.Site7 == null)
							{
								RxHudToasterButton.MouseClickSites.Site7 = new PSGetMember("dialog");
							}
							Rx3DDialogManager.instance.ShowGamePanel(RxHudToasterButton.MouseClickSites.Site7.GetMemberToString(rowAsObject), dialogContext, RxHudToasterButton.VENDOR_ID, -1, true);
						}
						else if (!PSUnaryOperation.UntypedEqualsNull(RxHudToasterButton.MouseClickSites.Site8.GetMemberToUntyped(rowAsObject)))
						{
							if (Rx3DDialogManager.instance.GetTimedDialogsManager() != null)
							{
								Rx3DTimedDialogsManager timedDialogsManager = Rx3DDialogManager.instance.GetTimedDialogsManager();
								if (RxHudToasterButton.MouseClickSites.Site9 == null)
								{
									RxHudToasterButton.MouseClickSites.Site9 = new PSGetMember("showPanelDialogType");
								}
								int rowOfNextTriggeredDialog = timedDialogsManager.GetRowOfNextTriggeredDialog(RxHudToasterButton.MouseClickSites.Site9.GetMemberToString(rowAsObject), "toasterTestGroup");
								if (rowOfNextTriggeredDialog != -1)
								{
									Rx3DDialogManager.instance.GetTimedDialogsManager().TriggerDialogByRow(rowOfNextTriggeredDialog, RxHudToasterButton.VENDOR_ID, true);
								}
							}
						}
						else
						{
							if (RxHudToasterButton.MouseClickSites.SiteA == null)
							{
								RxHudToasterButton.MouseClickSites.SiteA = new PSGetMember("eventSale");
							}
							// gemSaleEvent opens the paywall. Other sale values look up the sale_
							// event and open the shop aisle of the first store offer whose keyword
							// matches that event's tag.
							if (RxHudToasterButton.MouseClickSites.SiteA.GetMemberImplicitToString(rowAsObject) == "gemSaleEvent")
							{
								RxPurchaseManager3D.ShowPaywall();
							}
							else
							{
								if (RxHudToasterButton.MouseClickSites.SiteB == null)
								{
									RxHudToasterButton.MouseClickSites.SiteB = new PSGetMember("eventSale");
								}
								if (!PSUnaryOperation.UntypedEqualsNull(RxHudToasterButton.MouseClickSites.SiteB.GetMemberToUntyped(rowAsObject)))
								{
									if (RxHudToasterButton.MouseClickSites.SiteC == null)
									{
										RxHudToasterButton.MouseClickSites.SiteC = new PSGetMember("eventSale");
									}
									RxSpecialEvent_EventScheduleData saleEventData = RxSpecialEventsManager.instance.GetEventDataForTag("sale_" + RxHudToasterButton.MouseClickSites.SiteC.GetMemberImplicitToString(rowAsObject));
									if (saleEventData != null && saleEventData.eventTags != null)
									{
										Array eventTags = _root.String.split(saleEventData.eventTags, ":", int.MaxValue);
										// The sale tag is used only when eventTags splits into
										// exactly two parts. Slicing 5 characters drops the sale_
										// prefix, so sale_X:0.3 yields the keyword X.
										string saleTag = PSConverter.ImplicitToString(eventTags.length != 2u ? null : eventTags[0]);
										if (saleTag != null)
										{
											string keyword = _root.String.slice(saleTag, 5);
											if (keyword != null)
											{
												Vector<RxStore_OfferInfo> storeOffersWithKeyword = RxStore.instance.GetStoreOffersWithKeyword(keyword);
												if (storeOffersWithKeyword.length > 0u)
												{
													RxStore_AisleInfo aisleForOffer = RxStore.instance.GetAisleForOffer(storeOffersWithKeyword[0]);
													if (aisleForOffer != null)
													{
														// Nothing opens when no offer has the keyword or the
														// first offer has no aisle.
														RxShopPanel.ToggleShop(false, aisleForOffer.name, RxHudToasterButton.VENDOR_ID, -1, string.Empty);
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// Runs for every click that is not minimized, including rows with no matching branch
			// and clicks with no CSV or no data.
			this.ExecuteEndedCallback();
			base.OnMouseClick();
		}

		/// <summary>
		/// Returns the data's row as an int, or -1 when there is no data or its row converts to
		/// false. SetData calls this before storing new data.
		/// </summary>
		public virtual int GetDataRow()
		{
			object row = -1;
			if (PSConverter.ToBoolean(base._data))
			{
				if (RxHudToasterButton.DataRowSites.Site0 == null)
				{
					RxHudToasterButton.DataRowSites.Site0 = new PSGetMember("row");
				}
				if (RxHudToasterButton.DataRowSites.Site0.GetMemberImplicitToBoolean(base._data))
				{
					if (RxHudToasterButton.DataRowSites.Site1 == null)
					{
						RxHudToasterButton.DataRowSites.Site1 = new PSGetMember("row");
					}
					row = RxHudToasterButton.DataRowSites.Site1.GetMemberToUntyped(base._data);
				}
			}
			return PSConverter.ToInt(row);
		}

		/// <summary>
		/// Only stores the flag. OnMouseClick reads it, and the display is not changed here.
		/// </summary>
		public virtual void Minimize(bool value)
		{
			this.m_isMinimized = value;
		}

		/// <summary>
		/// Invoked with no arguments at the start of every click, minimized or not.
		/// </summary>
		public virtual void SetOnClickCallback(System.Delegate onClickCallback)
		{
			this.m_onClickCallback = onClickCallback;
		}

		/// <summary>
		/// Dynamic member access sites, created lazily on first use, stored statically and shared
		/// by every instance. Each call point owns its own site, even when several read the same
		/// member name.
		/// </summary>
		private static class EndedCallbackSites
		{
			public static PSGetMember Site0;
		}

		private static class DataRowSites
		{
			public static PSGetMember Site0;
			public static PSGetMember Site1;
		}

		private static class MouseClickSites
		{
			public static PSInvoke Site0;
			public static PSGetMember Site1;
			public static PSGetMember Site2;
			public static PSGetMember Site3;
			public static PSGetMember Site4;
			public static PSGetMember Site5;
			public static PSGetMember Site6;
			public static PSGetMember Site7;
			public static PSGetMember Site8;
			public static PSGetMember Site9;
			public static PSGetMember SiteA;
			public static PSGetMember SiteB;
			public static PSGetMember SiteC;
		}

		private static class SetDataSites
		{
			public static PSGetMember Site0;
			public static PSSetMember Site1;
			public static PSGetMember Site2;
			public static PSGetMember Site3;
			public static PSGetMember Site4;
			public static PSGetMember Site5;
			public static PSGetMember Site6;
			public static PSGetMember Site7;
			public static PSGetMember Site8;
			public static PSGetMember Site9;
			public static PSGetMember SiteA;
			public static PSGetMember SiteB;
			public static PSGetMember SiteC;
			public static PSGetMember SiteD;
			public static PSGetMember SiteE;
			public static PSGetMember SiteF;
			public static PSGetMember Site10;
			public static PSGetMember Site11;
			public static PSGetMember Site12;
			public static PSGetMember Site13;
			public static PSGetMember Site14;
			public static PSGetMember Site15;
			public static PSGetMember Site16;
			public static PSGetMember Site17;
			public static PSGetMember Site18;
			public static PSGetMember Site19;
			public static PSGetMember Site1A;
			public static PSGetMember Site1B;
			public static PSGetMember Site1C;
			public static PSGetMember Site1D;
			public static PSGetMember Site1E;
			public static PSGetMember Site1F;
			public static PSGetMember Site20;
			public static PSGetMember Site21;
			public static PSGetMember Site22;
			public static PSGetMember Site23;
			public static PSGetMember Site24;
			public static PSGetMember Site25;
			public static PSGetMember Site26;
			public static PSGetMember Site27;
			public static PSGetMember Site28;
			public static PSGetMember Site29;
			public static PSGetMember Site2A;
			public static PSGetMember Site2B;
			public static PSGetMember Site2C;
			public static PSGetMember Site2D;
			public static PSGetMember Site2E;
			public static PSGetMember Site2F;
			public static PSGetMember Site30;
			public static PSGetMember Site31;
			public static PSGetMember Site32;
			public static PSGetMember Site33;
			public static PSGetMember Site34;
			public static PSSetMember Site35;
			public static PSGetIndex Site36;
			public static PSGetMember Site37;
			public static PSSetMember Site38;
			public static PSGetIndex Site39;
			public static PSGetMember Site3A;
			public static PSGetIndex Site3B;
			public static PSGetMember Site3C;
			public static PSSetMember Site3D;
			public static PSGetIndex Site3E;
			public static PSGetMember Site3F;
		}

		private static class GoldBonusSites
		{
			public static PSGetMember Site0;
			public static PSInvokeMember Site1;
			public static PSGetMember Site2;
		}

		private static class SaleDataSites
		{
			public static PSGetMember Site0;
			public static PSGetMember Site1;
			public static PSGetMember Site2;
		}

		private static class SaleEventSites
		{
			public static PSGetMember Site0;
			public static PSGetMember Site1;
		}

		private static class UpdateSites
		{
			public static PSGetMember Site0;
			public static PSGetMember Site1;
		}
	}
}
