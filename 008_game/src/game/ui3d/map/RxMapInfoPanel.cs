/*
 * Drives the map details panel for one map group. It fills in the title, boss name and boss icon
 * from the levels CSV, the mastery bar, and three banners bound to difficulties 0, 1 and 2.
 * Clicking a banner runs party-size, inventory and skill-point checks in that order, and only then
 * asks the simulation to change map. While on stage the panel listens for party and map-change
 * events and re-checks whether a change is allowed. When it is not, it shows a waiting overlay
 * with party portraits. SetMapGroupIdentifier queues itself until the skin's children exist.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using _root;
using Object=PlayScript.Expando.ObjectExpando;
using Array=_root.Array;
using XML=System.Xml.Linq.XElement;
using XMLList=PlayScript.RuntimeTypes.XMLList;
using engine.asset;
using engine.core;
using engine.math;
using game.ui3d.controls;
using engine.social;
using game.ui.utils;
using game.ui3d.core;
using game.ui3d.graphics.utils;
using game.ui3d.social;
using game.ui.core;
using game.asset;
using game.actor;
using game.constants;
using game.managers;
using game.ui.events;
using game.ui3d.events;
using game.specialevents;
using game.inventory;
using game.network;
using game.scoring;

namespace game.ui3d.map
{
	public class RxMapInfoPanel : RxPanel
	{
		private RxMapInfoPanelBanner m_normalBanner;

		private RxMapInfoPanelBanner m_heroicBanner;

		private RxMapInfoPanelBanner m_championBanner;

		private RxBitmap m_bossIcon;

		private RxTextLabel m_titleField;

		private RxTextLabel m_bossNameField;

		private RxMasteryBar m_masteryBar;

		private RxUI3DElement m_waitingForPartyContainer;

		private RxTextLabel m_waitingForPartyLabel;

		private RxPartyPortrait m_portrait1;

		private RxPartyPortrait m_portrait2;

		private string m_mapGroupIdentifier;

		private int m_selectedDifficulty;

		public RxMapInfoPanel(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			// Sets the inherited centering flag for this panel.
			this.m_centerAligned = true;
		}

		protected override int GetTextRendererSizeForLayer(int layerIndex)
		{
			// Layer 1 gets a text renderer size of 1024; every other layer gets 128.
			if (layerIndex == (int)1)
			{
				return (int)1024;
			}
			return (int)128;
		}

		protected override void RegisterSkinParts()
		{
			this.DefineSkinPart("closeButton", true, delegate(RxButton element)
			{
				this.m_closeButton = element;
				// The close button calls Hide with no callback arguments.
				this.m_closeButton.SetCallback(new Action<bool>(this.Hide), null);
			});
			this.DefineSkinPart("normalBanner", true, delegate(RxMapInfoPanelBanner element)
			{
				this.m_normalBanner = element;
				// Each banner passes its own fixed difficulty as the callback argument, so a click
				// on the heroic banner calls OnBannerClicked(1).
				this.m_normalBanner.SetCallback(new Action<int>(this.OnBannerClicked), Array_fn.Array(0));
			});
			this.DefineSkinPart("heroicBanner", true, delegate(RxMapInfoPanelBanner element)
			{
				this.m_heroicBanner = element;
				this.m_heroicBanner.SetCallback(new Action<int>(this.OnBannerClicked), Array_fn.Array(1));
			});
			this.DefineSkinPart("championBanner", true, delegate(RxMapInfoPanelBanner element)
			{
				this.m_championBanner = element;
				this.m_championBanner.SetCallback(new Action<int>(this.OnBannerClicked), Array_fn.Array(2));
			});
			this.DefineSkinPart("bossIcon", true, delegate(RxBitmap element)
			{
				this.m_bossIcon = element;
			});
			this.DefineSkinPart("titleField", true, delegate(RxTextLabel element)
			{
				this.m_titleField = element;
				// Title, boss name and mastery bar are all marked with includeInBounds false.
				this.m_titleField.includeInBounds = false;
			});
			this.DefineSkinPart("bossNameField", true, delegate(RxTextLabel element)
			{
				this.m_bossNameField = element;
				this.m_bossNameField.includeInBounds = false;
			});
			this.DefineSkinPart("masteryBar", true, delegate(RxMasteryBar element)
			{
				this.m_masteryBar = element;
				this.m_masteryBar.includeInBounds = false;
			});
			this.DefineSkinPart("waitingForPartyContainer", true, delegate(RxUI3DElement element)
			{
				this.m_waitingForPartyContainer = element;
				// Starts hidden until CheckIfClientCanChangeMap decides. The container itself
				// takes mouse events while its children take none.
				this.m_waitingForPartyContainer.visible = false;
				this.m_waitingForPartyContainer.mouseEnabled = true;
				this.m_waitingForPartyContainer.mouseChildren = false;
			});
			this.DefineSkinPart("waitingForPartyLabel", true, delegate(RxTextLabel element)
			{
				this.m_waitingForPartyLabel = element;
			});
			this.DefineSkinPart("portrait1", true, delegate(RxPartyPortrait element)
			{
				this.m_portrait1 = element;
				// Portraits show only the friend, with health bar and level label turned off.
				this.m_portrait1.SetHealthBarVisible(false);
				this.m_portrait1.SetLevelLabelVisible(false);
			});
			this.DefineSkinPart("portrait2", true, delegate(RxPartyPortrait element)
			{
				this.m_portrait2 = element;
				this.m_portrait2.SetHealthBarVisible(false);
				this.m_portrait2.SetLevelLabelVisible(false);
			});
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				// Evaluates the waiting overlay as soon as the children exist, rather than waiting
				// for the first party or map-change event.
				this.CheckIfClientCanChangeMap((RxUIEvent)null);
			}
		}

		public virtual void SetMapGroupIdentifier(string groupIdentifier)
		{
			this.m_mapGroupIdentifier = groupIdentifier;
			if (this.m_childrenCreated)
			{
				// Row is -1 when the group is not in the CSV's first column. In that case every
				// content field keeps its previous value, but the overlay is still re-checked
				// below.
				int rowNumberFromFirstColumnMapping = RxGlobalAssets.s_levelsCSV.GetRowNumberFromFirstColumnMapping(this.m_mapGroupIdentifier);
				if (rowNumberFromFirstColumnMapping != -1)
				{
					if (this.m_masteryBar != (object)null)
					{
						// Mastery from the scoreboard is truncated to an int for the bar.
						this.m_masteryBar.SetMapGroupIdentifier(this.m_mapGroupIdentifier, (int)RxSimulationScoreboard.GetMasteryForMap(this.m_mapGroupIdentifier));
					}
					if (this.m_titleField != (object)null)
					{
						this.m_titleField.SetLocaleId(RxUI.GetMapDisplayNameStringId(this.m_mapGroupIdentifier), (Array)null, false);
					}
					if (this.m_bossNameField != (object)null)
					{
						// The boss name from the bossName column is passed as the locale string's
						// parameter.
						this.m_bossNameField.SetLocaleId("label_map_boss_name", Array_fn.Array(RxGlobalAssets.s_levelsCSV.GetColString("bossName", rowNumberFromFirstColumnMapping)), false);
					}
					if (this.m_bossIcon != (object)null)
					{
						this.m_bossIcon.SetUrl(RxGlobalAssets.s_levelsCSV.GetColString("largeIcon", rowNumberFromFirstColumnMapping), true);
					}
					if (this.m_normalBanner != (object)null)
					{
						// Every banner gets the same group plus its own difficulty, which it uses
						// to resolve its own CSV row.
						this.m_normalBanner.SetMapId(this.m_mapGroupIdentifier, (int)0, true);
					}
					if (this.m_heroicBanner != (object)null)
					{
						this.m_heroicBanner.SetMapId(this.m_mapGroupIdentifier, (int)1, true);
					}
					if (this.m_championBanner != (object)null)
					{
						this.m_championBanner.SetMapId(this.m_mapGroupIdentifier, (int)2, true);
					}
				}
				this.CheckIfClientCanChangeMap((RxUIEvent)null);
			}
			else
			{
				// Replayed with the same identifier once the children are created.
				this.AddInternalInitCallback(new Action<string>(this.SetMapGroupIdentifier), Array_fn.Array(groupIdentifier));
			}
		}

		/// <summary>
		/// Returns -1 at once for a negative difficulty, without touching any state. Otherwise it
		/// resolves group and difficulty to a map identifier and returns the simulation's result.
		/// Any result other than 1 hides the panel; a result of 1 leaves it open.
		/// </summary>
		private int RequestMapChange(int difficulty)
		{
			if (difficulty < (int)0)
			{
				return (int)-1;
			}
			this.m_selectedDifficulty = (int)-1;
			int csvRowForMapWithGroupIdentifier = RxProgressionManager.GetCSVRowForMapWithGroupIdentifier(this.m_mapGroupIdentifier, difficulty);
			string mapIdentifierWithCSVRow = RxProgressionManager.GetMapIdentifierWithCSVRow(csvRowForMapWithGroupIdentifier);
			// The -1 and 60000 arguments are passed through unchanged.
			int result = RxSimulation.RequestMapChange(mapIdentifierWithCSVRow, (int)-1, (uint)60000);
			if (result != 1)
			{
				this.Hide(true);
			}
			return result;
		}

		/// <summary>
		/// The three checks run in order and stop at the first failure, so a party-size failure
		/// never reaches the inventory or skill-point checks. If any check fails, no request is
		/// made and the panel stays open. The result of RequestMapChange is not used here.
		/// </summary>
		private void OnBannerClicked(int difficulty)
		{
			int csvRowForMapWithGroupIdentifier = RxProgressionManager.GetCSVRowForMapWithGroupIdentifier(this.m_mapGroupIdentifier, difficulty);
			string mapIdentifierWithCSVRow = RxProgressionManager.GetMapIdentifierWithCSVRow(csvRowForMapWithGroupIdentifier);
			bool canPlay = true;
			if (!RxProgressionManager.CheckPartySizeForMap(mapIdentifierWithCSVRow, true))
			{
				canPlay = false;
			}
			else
			{
				if (!RxInventoryManager.CheckInventoryFullForMap(mapIdentifierWithCSVRow))
				{
					canPlay = false;
				}
				else
				{
					if (!RxHeroLocal.CheckSkillPointsForMap(mapIdentifierWithCSVRow))
					{
						canPlay = false;
					}
				}
			}
			if (canPlay)
			{
				this.RequestMapChange(difficulty);
			}
		}

		/// <summary>
		/// True only when the UI allows a map change and the party is loaded. It also serves as an
		/// event listener, hence the event parameter and bool return; direct calls pass null.
		/// </summary>
		private bool CheckIfClientCanChangeMap(RxUIEvent @event = null)
		{
			bool partyLoaded = RxPartyManager.instance.IsPartyLoaded();
			bool canChangeMap = RxUI.CanUIChangeMap() && partyLoaded;
			if (this.m_waitingForPartyContainer != (object)null)
			{
				this.m_waitingForPartyContainer.visible = !canChangeMap;
			}
			// The label text is chosen only while blocked. An unloaded party wins; otherwise UI
			// state flag 4 selects the voting message. If neither applies, the label keeps
			// whatever text it last had.
			if (this.m_waitingForPartyLabel != (object)null && !canChangeMap)
			{
				if (!partyLoaded)
				{
					this.m_waitingForPartyLabel.SetLocaleId("dialog_message_waiting_party_not_loaded", (Array)null, false);
				}
				else
				{
					if (RxUI.IsUIStateFlagSet((uint)4))
					{
						this.m_waitingForPartyLabel.SetLocaleId("dialog_message_waiting_voting", (Array)null, false);
					}
				}
			}
			// Portraits are refreshed only while blocked; when a change is allowed the overlay is
			// hidden and the portraits are left as they were.
			if (!canChangeMap)
			{
				if (this.m_portrait1 != (object)null)
				{
					RxFriend friendForPartyIndex = RxPartyManager.instance.GetFriendForPartyIndex((int)1, false, (Delegate)null);
					// A portrait is shown only for a friend in party slot 1 or 2 whose player
					// index is -1; any other case hides it.
					if (friendForPartyIndex != (object)null && friendForPartyIndex.GetPlayerIndex() == -1)
					{
						this.m_portrait1.visible = true;
						this.m_portrait1.SetFriend(friendForPartyIndex);
					}
					else
					{
						this.m_portrait1.visible = false;
					}
				}
				if (this.m_portrait2 != (object)null)
				{
					RxFriend friendForPartyIndex2 = RxPartyManager.instance.GetFriendForPartyIndex((int)2, false, (Delegate)null);
					if (friendForPartyIndex2 != (object)null && friendForPartyIndex2.GetPlayerIndex() == -1)
					{
						this.m_portrait2.visible = true;
						this.m_portrait2.SetFriend(friendForPartyIndex2);
					}
					else
					{
						this.m_portrait2.visible = false;
					}
				}
			}
			return canChangeMap;
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			// Both events re-run the same check, and only while the panel is on stage.
			RxUI.addEventListener("partyUpdated", new Func<RxUIEvent, bool>(this.CheckIfClientCanChangeMap));
			RxUI.addEventListener("RxCanChangeMap", new Func<RxUIEvent, bool>(this.CheckIfClientCanChangeMap));
		}

		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			// Removal passes new delegates bound to the same instance and method as the ones
			// added.
			RxUI.removeEventListener("partyUpdated", new Func<RxUIEvent, bool>(this.CheckIfClientCanChangeMap));
			RxUI.removeEventListener("RxCanChangeMap", new Func<RxUIEvent, bool>(this.CheckIfClientCanChangeMap));
		}
	}
}
