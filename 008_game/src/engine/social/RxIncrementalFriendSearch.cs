/*
 * Filters a friend list by successive case-insensitive regular-expression searches on each
 * friend's label. It keeps parallel stacks of search strings and result lists, so a longer string
 * is filtered from the previous result and a shorter one can reuse a cached result. Stack entry 0
 * is the base list: all friends, or with the guild filter only friends whose stats show a
 * non-empty guild id. Missing stats are requested, and friends are appended to the base list as
 * their stats arrive. The constructor callback runs when the last requested stat arrives or a
 * 5-second timer fires.
 */
using flash.events;
using flash.utils;
using PlayScript;
using PlayScript.DynamicRuntime;
using _global = PlayScript;
using _root;
using engine.core;
using game.core;
using game.messages.playerStats;

namespace engine.social{
	public class RxIncrementalFriendSearch:_root.Object {
		public const int FILTER_NONE = 0;

		public const int FILTER_GUILDS = 1;

		/// <summary>
		/// Result lists, one per level; entry 0 is the base list and each later entry was filtered
		/// from the entry before it.
		/// </summary>
		private _root.Array m_searchStack;

		/// <summary>
		/// Search strings aligned with m_searchStack; entry 0 is always the empty string.
		/// </summary>
		private _root.Array m_searchBuffer;

		/// <summary>
		/// Top index of both stacks, kept equal to their length minus one.
		/// </summary>
		private int m_lastIndex;

		private int m_filter;

		/// <summary>
		/// Rum keys whose stats were requested and not yet received; m_requestedCount counts these
		/// distinct keys.
		/// </summary>
		private _root.Object m_requested;

		private int m_requestedCount;

		private bool m_initialized;

		private bool m_listenerAdded;

		private System.Delegate m_initializeCallback;

		private Timer m_timeOut;

		public RxIncrementalFriendSearch(System.Delegate initializeCallback, int filter = 0) {
			m_filter = filter;
			m_initialized = false;
			m_listenerAdded = false;
			m_requested = Object_fn.Object();
			m_requestedCount = 0;
			m_initializeCallback = initializeCallback;
			// One-shot 5000 ms timer; ItemRetrieved restarts it, so it fires 5 seconds after the
			// last stat received.
			m_timeOut = new Timer(5000, 1);
			m_timeOut.addEventListener("TIMER_COMPLETE", new System.Action<TimerEvent>(OnTimeOut));
			Reset(m_filter);
		}
		public virtual Vector<RxFriend> Results {
			get {
				// concat() with no arguments returns a copy, so callers cannot change the cached
				// stack entry.
				return m_searchStack[m_lastIndex].concat();
			}
		}

		public virtual string SearchString {
			get {
				return m_searchBuffer[m_lastIndex];
			}
		}

		public virtual bool IsInitialized() {
			return m_initialized;
		}

		/// <summary>
		/// Compares the stored base list with a freshly built one as sets: lengths must match and
		/// each element must appear in the other list. With the guild filter, building the fresh
		/// list may request stats again.
		/// </summary>
		public virtual bool HasListChanged() {
			Vector<RxFriend> searchList = (Vector<RxFriend>)m_searchStack[0];
			Vector<RxFriend> currentSearchList = GetInitialList(m_filter);
			if (searchList.length == currentSearchList.length){
				Dictionary searchListDict = new Dictionary();
				Dictionary currentListDict = new Dictionary();
				for (int i = 0; i < currentSearchList.length; i++) {
					searchListDict[searchList[i]] = true;
					currentListDict[currentSearchList[i]] = true;
				}
				for (int i = 0; i < currentSearchList.length; i++) {
					if (!(currentListDict[searchList[i]] && searchListDict[currentSearchList[i]])) return true;
				}
				return false;
			}
			else {
				return true;
			}
		}
		private Vector<RxFriend> GetInitialList(int filter) {
			Vector<RxFriend> searchList = new Vector<RxFriend>();
			Vector<RxFriend> friendsList = RxSocial.instance.GetFriends();
			if (filter == FILTER_NONE) {
				searchList = friendsList.concat();
			}
			else if (filter == FILTER_GUILDS){
				bool listenToStats = false;
				var stats = new Vector<string>();
				foreach(RxFriend friend in friendsList) {
					if (RxPlayerStatsManager.instance.HasStatsForID(friend.GetRumKey())){
						RxPlayerStats_Data data = RxPlayerStatsManager.instance.Get(friend.GetRumKey());
						if (data.guildId != null && data.guildId != string.Empty) {
							searchList.push(friend);
						}
					}
					else {
						listenToStats = true;
						// Only keys not already pending are counted, so repeated calls do not
						// inflate m_requestedCount.
						if (!PlayScript.Dynamic.hasOwnProperty(m_requested, friend.GetRumKey())) m_requestedCount ++;
						m_requested[friend.GetRumKey()] = true;
						stats.push(friend.GetRumKey());
						// Stats are sent in batches; a batch goes out once it holds 101 keys, and
						// the remainder is sent below.
						if (stats.length > 100) {
							RxPlayerStatsManager.instance.RequestStats(stats, false);
							stats = new Vector<string>();
						}
					}
				}
				// The stats listener and timer are set up at most once per instance.
				if (!m_listenerAdded) {
					if (listenToStats) {
						m_listenerAdded = true;
						m_timeOut.start();
						RxPlayerStatsManager.instance.AddListener(new System.Action<RxPlayerStats_Data>(ItemRetrieved));
					}
				}
				if (stats.length == 0) {
					m_initialized = true;
				}
				else {
					RxPlayerStatsManager.instance.RequestStats(stats, false);
				}
			}
			else {
				searchList = friendsList.concat();
			}
			return searchList;
		}

		public virtual void OnTimeOut(TimerEvent e) {
			m_initialized = true;
			m_initializeCallback.DynamicInvoke();
		}

		/// <summary>
		/// Stats for keys not in m_requested are ignored. Each accepted stat restarts the timer,
		/// appends a guild member to the base list directly, and removes the key. The m_initialized
		/// check ensures the callback runs only once.
		/// </summary>
		public virtual void ItemRetrieved(RxPlayerStats_Data stats) {
			if (m_requested[stats.playerId]) {
				m_timeOut.reset();
				m_timeOut.start();
				if (stats != null && stats.guildId != null && stats.guildId != string.Empty) {
					m_searchStack[0].push(RxSocial.instance.GetFriendWithRumKey(stats.playerId));
				}
				PlayScript.Support.Delete(m_requested, stats.playerId);
				if (!m_initialized && --m_requestedCount <= 0) {
					m_initialized = true;
					m_initializeCallback.DynamicInvoke();
				}
			}
		}

		/// <summary>
		/// With reapplySearch, the old buffer's empty entry 0 is dropped and each saved string is
		/// rerun in order on the new base list, rebuilding the stack.
		/// </summary>
		public virtual void Reset(int filter = 0, bool reapplySearch = false) {
			Vector<RxFriend> searchList = GetInitialList(filter);
			m_searchStack = new _root.Array(new []{searchList});
			m_lastIndex = 0;
			if (reapplySearch && m_searchBuffer != null) {
				_root.Array repeatBuffer = m_searchBuffer;
				repeatBuffer.shift();
				m_searchBuffer = new _root.Array(new [] { string.Empty });
				foreach(string search in repeatBuffer){
					IncrementalSearch(search);
				}
			}
			else {
				m_searchBuffer = new _root.Array(new [] { string.Empty });
			}
		}
		/// <summary>
		/// The string is used as a regex pattern, not as literal text.
		/// </summary>
		public virtual Vector<RxFriend> IncrementalSearch(string @string) {
			// A shorter string pops one level. If it equals the string below, the cached result is
			// returned. For example, with stack "", "a", "ab", input "a" returns the "a" result.
			// Otherwise the stacks unwind to the base list.
			if (@string != null && m_lastIndex > 0) {
				int newLen = @string.Length;
				if (newLen < ((string)m_searchBuffer[m_lastIndex]).Length) {
					m_searchBuffer.pop();
					m_searchStack.pop();
					m_lastIndex--;
					if (@string == (string)m_searchBuffer[m_lastIndex]) {
						return m_searchStack[m_lastIndex].concat();
					} else {
						while (m_lastIndex > 0) {
							m_searchBuffer.pop();
							m_searchStack.pop();
							m_lastIndex--;
						}
					}
				}
			}
			Vector<RxFriend> searchList;
			// A null or empty string returns a copy of the current top list without pushing a
			// level.
			if (@string == null || @string.Length == 0) {
				searchList = m_searchStack[m_lastIndex];
			}
			else {
				// If the new string no longer matches the previous pattern, the stacks unwind to
				// the base list. For example, top "ab" with input "abc" keeps filtering from the
				// "ab" results, but input "xy" starts again from the base list. At level 0 the
				// pattern is empty and matches anything.
				RegExp exp = null;
				try {
					exp = new RegExp(m_searchBuffer[m_lastIndex], "i");
				}
				catch(System.Exception) {
					exp = null;
					RxLog.Error("error constructing search buffer regexp", Object_fn.Object(new [] { "string", "lastIndex", "searchBuffer" }, new object[] { @string, m_lastIndex, m_searchBuffer }));
				}
				if (exp != null) {
					if (_root.String.search(@string, exp) < 0) {
						while (m_lastIndex > 0) {
							m_searchBuffer.pop();
							m_searchStack.pop();
							m_lastIndex--;
						}
					}
				}
				searchList = new Vector<RxFriend>();
				RegExp currentExp = null;
				try {
					currentExp = new RegExp(@string, "i");
				}
				catch(System.Exception) {
					currentExp = null;
					RxLog.Error("error constructing regexp", Object_fn.Object(new [] { "string" }, new object[] { @string }));
				}
				// If the pattern is invalid, no level is pushed and an empty list is returned.
				if (currentExp != null) {
					System.Collections.IEnumerator enumerator = PlayScript.Dynamic.GetValueEnumerator(m_searchStack[m_lastIndex]);
					while (enumerator.MoveNext()) {
						RxFriend f = (RxFriend)enumerator.Current;
						if (_root.String.search(f.uiLabel, currentExp) > -1) {
							searchList.push(f);
						}
					}
					// Pushing both stacks together keeps them aligned with m_lastIndex.
					m_searchBuffer.push(@string);
					m_searchStack.push(searchList);
					m_lastIndex++;
				}
			}
			return searchList.concat();
		}
	}
}
