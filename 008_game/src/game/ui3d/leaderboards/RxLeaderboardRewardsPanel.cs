/*
 * Fills a leaderboard rewards panel from one row of the leaderboard rewards CSV. Skin parts are
 * captured as they are added, and once children exist the scroll bar is bound to the brackets
 * grid. SetLeaderboardId either runs UpdateData at once or queues itself until children are
 * created. UpdateData reads numbered rank and reward columns until they run out. It sends places 1
 * to 3 to the three podium cells and every later place to m_rewardList, then appends a
 * participation entry and hands that list to the grid.
 */
using System;
using flash.events;
using game.actor;
using game.asset;
using engine.core;
using game.messages.specialevents;
using game.specialevents;
using game.ui.controls;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;
using PlayScript;
using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using _root;
using Array = _root.Array;
using String = _root.String;



namespace game.ui3d.leaderboards
{
	public class RxLeaderboardRewardsPanel : RxPanel
	{
		public RxLeaderboardRewardsPanel(string xflFileName = "leaderboard_rewards", string symbolName = null, bool preloadBitmaps = true) : base((string)(xflFileName), (string)(symbolName), (bool)(preloadBitmaps), (uint)(0U))
		{
			// This vector is created once and reused: UpdateData empties it by setting its length
			// to 0 and then refills it.
			this.m_rewardList = new Vector<object>((uint)0U, (bool)false);
		}
		
		/// <summary>
		/// Parts matched here are stored and not passed on to the base class; only names not listed
		/// fall through to base.OnSkinPartAdded.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "place1")
			{
				this.m_place1Cell = element as RxLeaderboardRewardRenderer;
			}
			else if (name == "place2")
			{
				this.m_place2Cell = element as RxLeaderboardRewardRenderer;
			}
			else if (name == "place3")
			{
				this.m_place3Cell = element as RxLeaderboardRewardRenderer;
			}
			else if (name == "bracketsGrid")
			{
				this.m_bracketsGrid = element as RxDataGrid;
				this.m_bracketsGrid.SetTouchScrollingEnabled(true, true);
			}
			else if (name == "titleLabel")
			{
				this.m_titleLabel = element as RxTextLabel;
				this.m_titleLabel.SetLocaleId("leaderboard_rewards_panel_title", null, false);
			}
			else if (name == "leaderboardLabel")
			{
				this.m_leaderboardNameLabel = element as RxTextLabel;
			}
			else if (name == "closeButton")
			{
				RxButton closeBtn = element as RxButton;
				closeBtn.SetCallback((Action<bool>)this.Hide, null);
			}
			else if (name == "scrollBar")
			{
				this.m_scrollBar = element as RxScrollBarBase;
			}
			else
			{
				base.OnSkinPartAdded((string)(name), (RxUI3DElement)(element));
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated((bool)(success));
			// The grid and scroll bar arrive separately through OnSkinPartAdded, so they are
			// linked only after all children exist, and only if both were found.
			if (success && this.m_scrollBar != null && this.m_bracketsGrid != null)
			{
				this.m_bracketsGrid.SetScrollBarComponent((RxScrollBarBase)(this.m_scrollBar), false);
			}
		}
		
		public virtual void SetLeaderboardId(string leaderboardId)
		{
			// The arguments are packed before the branch so that a deferred call can replay this
			// same leaderboard id.
			Array argsAry = (Array)(PlayScript.Support.CreateArgumentsArray((Delegate)(new Action<string>(this.SetLeaderboardId)), new object[]{leaderboardId}));
			if (this.m_childrenCreated)
			{
				this.m_leaderboardId = leaderboardId;
				this.UpdateData();
			}
			else
			{
				// Before children exist the labels and cells are not available, so the call is
				// queued and runs again after child creation, when the first branch is taken.
				this.AddInternalInitCallback(new Action<string>(this.SetLeaderboardId), argsAry);
			}
		}
		
		private void UpdateData()
		{
			RxSpecialEvent_EventScheduleData events = RxSpecialEventsManager.instance.GetEventData(this.m_leaderboardId);
			if (events != null && this.m_leaderboardNameLabel != null)
			{
				this.m_leaderboardNameLabel.SetLocaleId((string)events.announceheader_id, null, false);
			}
			// Every column read below uses this row index, so all places come from the single CSV
			// row mapped to the leaderboard id.
			int tableIndex = (int)RxGlobalAssets.s_leaderboardRewardsCSV.GetRowNumberFromFirstColumnMapping((string)this.m_leaderboardId);
			this.m_rewardList.length = 0;
			Vector<string> rewards;
			int index = 1;
			int curRank = 1;
			int prevRank;
			string rewardString;
			string rewardStringKnight;
			string rewardStringArcher;
			string rewardStringWizard;
			string placeLabel;
			// Each pass reads the columns suffixed with index: rank1, reward1, knightReward1,
			// archerReward1, wizardReward1 and placeLabel1 on the first pass, then rank2 and so
			// on.
			while (true)
			{
				prevRank = curRank;
				curRank = (int)RxGlobalAssets.s_leaderboardRewardsCSV.GetColInt((string)("rank" + (index)), (int)tableIndex, (int)0);
				rewards = new Vector<string>((uint)0U, (bool)false);
				rewardString = RxGlobalAssets.s_leaderboardRewardsCSV.GetColString((string)("reward" + (index)), (int)tableIndex);
				rewardStringKnight = RxGlobalAssets.s_leaderboardRewardsCSV.GetColString((string)("knightReward" + (index)), (int)tableIndex);
				rewardStringArcher = RxGlobalAssets.s_leaderboardRewardsCSV.GetColString((string)("archerReward" + (index)), (int)tableIndex);
				rewardStringWizard = RxGlobalAssets.s_leaderboardRewardsCSV.GetColString((string)("wizardReward" + (index)), (int)tableIndex);
				placeLabel = RxGlobalAssets.s_leaderboardRewardsCSV.GetColString((string)("placeLabel" + (index)), (int)tableIndex);
				// The list ends at the first place whose rank reads as 0, or which has neither a
				// shared reward nor a reward for any class.
				if (curRank == 0 || rewardString == null && rewardStringKnight == null && rewardStringArcher == null && rewardStringWizard == null)
				{
					break;
				}
				Array tempAry = Array_fn.Array();
				// Without a local player no class column is used, so only the shared rewards below
				// are listed.
				RxHeroLocal player = RxHeroLocal.FindPlayer();
				if (player != null)
				{
					// Class 0 reads the knight column, 1 the archer column and 2 the wizard
					// column; a class whose column is empty gets no class rewards.
					if (player.GetPlayerClass() == 0U && rewardStringKnight != null)
					{
						tempAry = (Array)(String.split((string)(rewardStringKnight), (object)(","), int.MaxValue));
					}
					else if (player.GetPlayerClass() == 1U && rewardStringArcher != null)
					{
						tempAry = (Array)(String.split((string)(rewardStringArcher), (object)(","), int.MaxValue));
					}
					else if (player.GetPlayerClass() == 2U && rewardStringWizard != null)
					{
						tempAry = (Array)(String.split((string)(rewardStringWizard), (object)(","), int.MaxValue));
					}
					else
					{
						tempAry = Array_fn.Array();
					}
					for (int member = 0; member < tempAry.length; member++)
					{
						rewards.push(PSConverter.ToString(tempAry[member]));
					}
				}
				// Shared rewards are appended after the class rewards.
				if (rewardString != null)
				{
					tempAry = (Array)(String.split((string)(rewardString), (object)(","), int.MaxValue));
					for (int member = 0; member < tempAry.length; member++)
					{
						rewards.push(PSConverter.ToString(tempAry[member]));
					}
				}
				// This also ends the list when the only rewards sat in another class's column,
				// e.g. a place with just an archerReward value shown to a class 0 player.
				if (curRank == 0 || rewards.length == 0)
				{
					break;
				}
				object rankData = (object)Object_fn.Object((string[])(new string[]{"placeLabelId", "index", "rank", "rewards"}), (object[])(new object[]{placeLabel, index, curRank, rewards}));
				// Places 1 to 3 go to the podium cells and are skipped if a cell is missing from
				// the skin. Place 4 onward goes to the grid list, so with five places the grid
				// gets places 4 and 5, then the participation entry.
				switch ((int)(index))
				{
					case 1:
					{
						if (this.m_place1Cell != null)
						{
							this.m_place1Cell.SetData((object)(rankData));
						}
						break;
					}
					case 2:
					{
						if (this.m_place2Cell != null)
						{
							this.m_place2Cell.SetData((object)(rankData));
						}
						break;
					}
					case 3:
					{
						if (this.m_place3Cell != null)
						{
							this.m_place3Cell.SetData((object)(rankData));
						}
						break;
					}
					default:
					{
						this.m_rewardList.push((object)(rankData));
						break;
					}
				}
				index++;
			}
			//end of while
			//participation
			{
				// rewards is always an empty vector here, because each pass creates a new one
				// before either break, so the participation entry holds only participation
				// rewards.
				string rewardStringPartic = RxGlobalAssets.s_leaderboardRewardsCSV.GetColString("participationReward", (int)tableIndex);
				string label = RxGlobalAssets.s_leaderboardRewardsCSV.GetColString("participationRewardLabel", (int)tableIndex);
				Array tempAry = Array_fn.Array();
				if (rewardStringPartic != null)
				{
					tempAry = (Array)(String.split((string)(rewardStringPartic), (object)(","), int.MaxValue));
				}
				for (int member = 0; member < tempAry.length; member++)
				{
					rewards.push(PSConverter.ToString(tempAry[member]));
				}
				// The participation entry has no rank or index, and it is added only if the
				// participation column yields at least one item.
				if (rewards.length > 0)
				{
					object rankData = (object)Object_fn.Object((string[])(new string[]{"placeLabelId", "rewards"}), (object[])(new object[]{label, rewards}));
					this.m_rewardList.push((object)(rankData));
				}
				if (this.m_bracketsGrid != null)
				{
					this.m_bracketsGrid.UpdateDataProviderWithSource((Vector<object>)(this.m_rewardList));
				}
			}
		}
		
		// :RxLeaderboardRewardsPanel
		private string m_leaderboardId;
		private RxLeaderboardRewardRenderer m_place1Cell;
		private RxLeaderboardRewardRenderer m_place2Cell;
		private RxLeaderboardRewardRenderer m_place3Cell;
		private Vector<object> m_rewardList;
		private RxTextLabel m_titleLabel;
		private RxTextLabel m_leaderboardNameLabel;
		private RxDataGrid m_bracketsGrid;
		private RxScrollBarBase m_scrollBar;
	}
	
}
