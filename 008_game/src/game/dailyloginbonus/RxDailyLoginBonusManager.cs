using System;
using System.Collections.Generic;
using _root;
using flash.events;
using engine.asset;
using engine.core;
using game.asset;
using game.inventory;
using game.messages.dailyloginbonus;
using game.network;
using game.ui3d.core;

namespace game.dailyloginbonus
{
	/// <summary>
	/// The daily login calendar: BONUS_DAY_COUNT rewards, one collectable per day. The server's
	/// RxDailyLoginBonus_RecordStateMessage is kept as it arrives; a collection is sent as
	/// RxDailyLoginBonus_CollectRewardMessage and answered by a new state or a
	/// RxDailyLoginBonus_CollectFailure. Events: "daily_login_state_received" on every state,
	/// "daily_login_ready_for_collection" when a state leaves a reward ready, and
	/// "daily_login_collection_failure" on a failure.
	///
	/// A calendar's rewards come from the daily login bonus table (dailyloginbonus.csv), one row per
	/// reward set id: column "day1Items" to "day7Items" lists day N's items the way reward lists
	/// are written ("quantity name", comma separated), and "day1Special" to "day7Special" marks a
	/// day's reward as special (1 primary, 2 secondary highlight, empty or 0 none).
	///
	/// The calendar expires at a day boundary, so the boundaries are found from the expiration
	/// time. Once a boundary passes after today's reward was collected, the next reward counts as
	/// ready and the state is asked for again, so the server's answer confirms it.
	/// </summary>
	public class RxDailyLoginBonusManager : EventDispatcher
	{
		public const uint BONUS_DAY_COUNT = 7;

		private const string STATE_RECEIVED = "daily_login_state_received";
		private const string READY_FOR_COLLECTION = "daily_login_ready_for_collection";
		private const string COLLECTION_FAILURE = "daily_login_collection_failure";

		private const double DAY_MILLISECONDS = 24.0 * 60.0 * 60.0 * 1000.0;

		private static RxDailyLoginBonusManager s_instance;

		private RxDailyLoginBonus_RecordStateMessage m_state;
		private int m_lastFailureCode;
		/// <summary>
		/// Start of the next day when the state said today's reward was already collected; NaN
		/// when not known.
		/// </summary>
		private double m_nextDayStart = double.NaN;
		private bool m_stateRequestPending;
		private string m_rewardItemsSetId;
		private Dictionary<int, Vector<RxItemRecord>> m_rewardItems = new Dictionary<int, Vector<RxItemRecord>>();

		public static RxDailyLoginBonusManager instance
		{
			get
			{
				return s_instance;
			}
		}

		public RxDailyLoginBonusManager()
		{
			s_instance = this;
		}

		public virtual void AddTransactionServerListeners()
		{
			RxTransactionServer.instance.AddListener((uint)RxDailyLoginBonus_RecordStateMessage.messageId, new Action<RxDailyLoginBonus_RecordStateMessage>(OnRecordState));
			RxTransactionServer.instance.AddListener((uint)RxDailyLoginBonus_CollectFailure.messageId, new Action<RxDailyLoginBonus_CollectFailure>(OnCollectFailure));
		}

		/// <summary>
		/// Forgets the calendar, as on logout; the next state from the server starts it again.
		/// </summary>
		public virtual void Reset()
		{
			m_state = null;
			m_lastFailureCode = 0;
			m_nextDayStart = double.NaN;
			m_stateRequestPending = false;
			m_rewardItemsSetId = null;
			m_rewardItems.Clear();
		}

		public virtual void RequestDailyLoginBonusState()
		{
			m_stateRequestPending = true;
			RxTransactionServer.instance.SendMessage(new RxDailyLoginBonus_RequestMessage());
		}

		/// <summary>
		/// Claims the next reward of the current calendar.
		/// </summary>
		public virtual void SendCollectRewardMessage()
		{
			if (m_state == null)
			{
				RxLog.Error("daily login bonus collect before any state was received");
				return;
			}
			RxDailyLoginBonus_CollectRewardMessage msg = new RxDailyLoginBonus_CollectRewardMessage();
			msg.calenderId = m_state.calendarId;
			msg.numCollected = m_state.numCollected;
			RxTransactionServer.instance.SendMessage(msg);
		}

		public virtual void ShowCollectionDialog()
		{
			Rx3DDialogManager.instance.ShowDailyLoginBonusCollectionDialog();
		}

		public virtual bool HasData()
		{
			return m_state != null;
		}

		public virtual string GetRewardSetId()
		{
			return m_state != null ? m_state.rewardSetId : null;
		}

		public virtual int GetNumRewardsCollected()
		{
			return m_state != null ? m_state.numCollected : 0;
		}

		public virtual int GetLastCollectionDay()
		{
			return m_state != null ? m_state.lastCollectionDay : 0;
		}

		public virtual double GetExpirationTime()
		{
			return m_state != null ? m_state.expirationTime : double.NaN;
		}

		public virtual int GetLastFailureCode()
		{
			return m_lastFailureCode;
		}

		/// <summary>
		/// True while the next reward can be claimed: the calendar has one left, has not expired,
		/// and today's reward has not been collected.
		/// </summary>
		public virtual bool GetRewardReadyForCollection()
		{
			if (m_state == null || m_state.numCollected >= (int)BONUS_DAY_COUNT)
			{
				return false;
			}
			double now = RxDate.Now();
			if (RxDate.IsValid(m_state.expirationTime) && now >= m_state.expirationTime)
			{
				return false;
			}
			if (m_state.lastLoginDay > m_state.lastCollectionDay)
			{
				return true;
			}
			if (!double.IsNaN(m_nextDayStart) && now >= m_nextDayStart)
			{
				// A new day began since the state arrived; the server is asked for the new state.
				if (!m_stateRequestPending)
				{
					RequestDailyLoginBonusState();
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// When the next reward can be claimed: now if it already can, else the start of the next
		/// day; 0 when no reward is left or the calendar has expired.
		/// </summary>
		public virtual double GetNextCollectionTime()
		{
			if (m_state == null || m_state.numCollected >= (int)BONUS_DAY_COUNT)
			{
				return 0;
			}
			double now = RxDate.Now();
			if (GetRewardReadyForCollection())
			{
				return now;
			}
			return double.IsNaN(m_nextDayStart) ? 0 : m_nextDayStart;
		}

		/// <summary>
		/// The items of the reward for day dayIndex (0 is the first day), or null for a day
		/// outside the calendar or without a table entry.
		/// </summary>
		public virtual Vector<RxItemRecord> GetRewardItems(int dayIndex)
		{
			string rewardSetId = GetRewardSetId();
			if (rewardSetId == null || dayIndex < 0 || dayIndex >= (int)BONUS_DAY_COUNT)
			{
				return null;
			}
			if (m_rewardItemsSetId != rewardSetId)
			{
				m_rewardItems.Clear();
				m_rewardItemsSetId = rewardSetId;
			}
			Vector<RxItemRecord> items;
			if (m_rewardItems.TryGetValue(dayIndex, out items))
			{
				return items;
			}
			string itemList = GetRewardTableString("day" + (dayIndex + 1) + "Items", rewardSetId);
			if (string.IsNullOrEmpty(itemList))
			{
				return null;
			}
			items = new Vector<RxItemRecord>();
			foreach (string itemString in itemList.Split(','))
			{
				string trimmed = itemString.Trim();
				if (trimmed.Length > 0)
				{
					items.push(RxInventoryUtils.CreateItemRecordFromString(trimmed, null));
				}
			}
			m_rewardItems[dayIndex] = items;
			return items;
		}

		/// <summary>
		/// 1 or 2 for a day whose reward is highlighted as special, 0 otherwise.
		/// </summary>
		public virtual int GetSpecialRewardType(int dayIndex)
		{
			string rewardSetId = GetRewardSetId();
			if (rewardSetId == null)
			{
				return 0;
			}
			string special = GetRewardTableString("day" + (dayIndex + 1) + "Special", rewardSetId);
			return string.IsNullOrEmpty(special) ? 0 : PlayScript.DynamicRuntime.PSConverter.ToInt(special);
		}

		private void OnRecordState(RxDailyLoginBonus_RecordStateMessage msg)
		{
			m_state = msg;
			m_stateRequestPending = false;
			m_nextDayStart = double.NaN;
			if (msg.lastLoginDay <= msg.lastCollectionDay && RxDate.IsValid(msg.expirationTime))
			{
				double remaining = msg.expirationTime - RxDate.Now();
				if (remaining > 0)
				{
					double intoDay = remaining % DAY_MILLISECONDS;
					m_nextDayStart = RxDate.Now() + intoDay;
				}
			}
			dispatchEvent(new Event(STATE_RECEIVED));
			if (GetRewardReadyForCollection())
			{
				dispatchEvent(new Event(READY_FOR_COLLECTION));
			}
		}

		private void OnCollectFailure(RxDailyLoginBonus_CollectFailure msg)
		{
			m_lastFailureCode = msg.failureCode;
			RxLog.Warning("daily login bonus collection failed", Object_fn.Object(new string[] { "failureCode" }, new object[] { msg.failureCode }));
			dispatchEvent(new Event(COLLECTION_FAILURE));
		}

		private static string GetRewardTableString(string column, string rewardSetId)
		{
			RxAssetCSV table = RxGlobalAssets.s_dailyLoginBonusCSV;
			if (table == null || !table.ColExists(column) || !table.RowExists(rewardSetId))
			{
				return null;
			}
			return table.GetMappedString(column, rewardSetId);
		}
	}
}
