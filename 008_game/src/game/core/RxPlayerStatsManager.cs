/*
 * Caches player stats keyed by a 32-character id, fetching missing records from the transaction
 * server and notifying listeners when replies change the cache. Get and RequestStats store an
 * empty placeholder entry before sending a request, so repeated lookups made before the reply
 * arrive don't send again. Replies with code 60905 reach OnPlayerStats, which stores each changed
 * record, calls the per-record listeners, and then tells every update listener whether anything
 * changed. The constructor sets the static instance and registers the server listener, so it must
 * run before instance is read.
 */
using System;
using PlayScript;
using PlayScript.Expando;
using game.core;
using game.messages.guild;
using game.messages.playerStats;
using game.network;
using engine.core;

namespace game.core {
	public class RxPlayerStatsManager : global::_root.Object {

		public RxPlayerStatsManager ()
		{
			s_instance = this;

			AddTransactionServerListeners();
		}

		/// <summary>
		/// Holds the most recently constructed manager; constructing a second one replaces it and
		/// registers another server listener.
		/// </summary>
		static RxPlayerStatsManager s_instance;
		public static RxPlayerStatsManager instance {
			get { return s_instance; }
		}

		/// <summary>
		/// Dynamic map from id to PlayerStatsEntry; an entry whose data is null has been requested
		/// but not yet answered.
		/// </summary>
		private object m_dictionary = global::_root.Object_fn.Object();
		/// <summary>
		/// Each delegate here receives one RxPlayerStats_Data per changed record, while update
		/// listeners receive a single bool per reply.
		/// </summary>
		private global::_root.Vector<System.Delegate> m_listeners = new global::_root.Vector<System.Delegate>(0, false);
		private global::_root.Vector<System.Delegate> m_updateListeners = new global::_root.Vector<System.Delegate>(0, false);

		public virtual global::game.messages.playerStats.RxPlayerStats_Data Get (string id) {
			if (id == null) {
				return null;
			}

			// Ids of any other length return null without creating an entry or sending a request.
			if (global::_root.String.get_length(id) != 32) {
				return null;
			}


			// These four fixed ids only log an error; the lookup then continues as for any other
			// id.
			if (
				(id == "5f6841c748f54dc1a78dc2ffb1de59db")
				||(id == "8f82554daa99443eb4833fd705d7a1ef")
				||(id == "cf6a542b575e4a03aa8018741940a85d")
				||(id == "70e4acf55a6743c4879dc8bc0604d7fd")) {
				global::engine.core.RxLog.Error("player stats manager passed a notable guild", global::_root.Object_fn.Object(new string[]{"id"}, new object[]{id}));
			}
		
			global::_AS3_RxPlayerStatsManager_372.PlayerStatsEntry entry = (PlayScript.DynamicRuntime.Operators.GetIndex(m_dictionary, id) as global::_AS3_RxPlayerStatsManager_372.PlayerStatsEntry);
			// Only the first lookup sends a request; the placeholder makes later calls return null
			// until a reply fills its data.
			if (entry == null) {
				entry = AddEntryForId(id);

				global::game.messages.playerStats.RxPlayerStats_RequestMessage requestMessage = new global::game.messages.playerStats.RxPlayerStats_RequestMessage();
				requestMessage.ids.push(id);
				global::game.network.RxTransactionServer.instance.SendMessage(requestMessage);
			}
			{
				global::game.messages.playerStats.RxPlayerStats_Data data = entry.data;
				if (data != null) {
					return (global::game.messages.playerStats.RxPlayerStats_Data)(data);
				}
				return null;
			}
		}

		public virtual bool HasStatsForID (string id) {
			global::_AS3_RxPlayerStatsManager_372.PlayerStatsEntry entry = (PlayScript.DynamicRuntime.Operators.GetIndex(m_dictionary, id) as global::_AS3_RxPlayerStatsManager_372.PlayerStatsEntry);
			return ((bool)((entry != null) && (entry.data != null)));
		}

		/// <summary>
		/// isUpdateIfLoaded also re-requests ids that already have entries, subject to the
		/// throttle; isForce sends them regardless and restarts the throttle timer.
		/// </summary>
		public virtual void RequestStats (global::_root.Vector<string> requestedIds, bool isUpdateIfLoaded = false, bool isForce = false) {
			global::_root.Vector<string> idsToSend = (global::_root.Vector<string>) new global::_root.Vector<string>(0, false);
		
			// A null list iterates the empty idsToSend, so nothing is sent and update listeners
			// are told false.
			foreach (string id in requestedIds ?? idsToSend) {
				global::_AS3_RxPlayerStatsManager_372.PlayerStatsEntry entry = (PlayScript.DynamicRuntime.Operators.GetIndex(m_dictionary, id) as global::_AS3_RxPlayerStatsManager_372.PlayerStatsEntry);

				if (entry == null) {
					AddEntryForId(id);
					idsToSend.push(id);
				} else if (isUpdateIfLoaded) {
					// updateThrottle is static and shared by every entry; TryRequest is evaluated
					// first, so it runs even when isForce is true.
					if (global::_AS3_RxPlayerStatsManager_372.PlayerStatsEntry.updateThrottle.TryRequest() || isForce) {
						idsToSend.push(id);
						if (isForce) {
							global::_AS3_RxPlayerStatsManager_372.PlayerStatsEntry.updateThrottle.RestartTimer();
						}
					}
				}
			}

			if (idsToSend.length > 0) {
				global::game.messages.playerStats.RxPlayerStats_RequestMessage requestMessage = new global::game.messages.playerStats.RxPlayerStats_RequestMessage();
					requestMessage.ids = idsToSend;
				global::game.network.RxTransactionServer.instance.SendMessage(requestMessage);
			} else {
				// With nothing to send, update listeners are still called at once, with false.
				TriggerPlayerStatsUpdate(null);
			}
		}

		public virtual void AddUpdateListener (System.Delegate listener) {
			// Adding a listener that is already present does nothing, so each one is called once
			// per notification.
			if (m_updateListeners.indexOf(listener) == -1) {
				m_updateListeners.push(listener);
			}
		}

		public virtual void RemoveUpdateListener (System.Delegate listener) {
			int index = m_updateListeners.indexOf(listener);
			if (index != -1) {
				m_updateListeners.splice(index, (uint)(1));
			}
		}

		public virtual void AddListener (System.Delegate listener) {
			if (m_listeners.indexOf(listener) == -1) {
				m_listeners.push(listener);
			}
		}

		public virtual void RemoveListener (System.Delegate listener) {
			int index = m_listeners.indexOf(listener);
			if (index != -1) {
				m_listeners.splice(index, (uint)(1));
			}
		}

		public virtual void AddTransactionServerListeners () {
			global::game.network.RxTransactionServer.instance.AddListener(60905u, (Action<global::game.messages.playerStats.RxPlayerStats_ResponseMessage>)OnPlayerStats);
		}

		private bool IsStatsEqual (global::game.messages.playerStats.RxPlayerStats_Data left, global::game.messages.playerStats.RxPlayerStats_Data right) {
			if (left == right) {
				return true;
			}
		
			if ((left == null) || (right == null)) {
				return false;
			}
			
			// Only avatarId, guildId, playerId and playerLevel are compared; a record differing in
			// other fields counts as equal, keeps the old object and fires no per-record listener.
			return (((bool)((((bool)((((bool)((left.avatarId == right.avatarId)) && (left.guildId == right.guildId)))) && (left.playerId == right.playerId)))) && (left.playerLevel == right.playerLevel)));
		}

		private void OnPlayerStats (global::game.messages.playerStats.RxPlayerStats_ResponseMessage msg) {
			TriggerPlayerStatsUpdate(msg.data);
		}

		private void TriggerPlayerStatsUpdate (global::_root.Vector<global::game.messages.playerStats.RxPlayerStats_Data> data) {
			bool hasNewData = false;

			if (data != null) {
				foreach (global::game.messages.playerStats.RxPlayerStats_Data stats in data) {
					string playerId = stats.playerId;
				
					// A record whose playerId was never requested still gets a new entry here.
					global::_AS3_RxPlayerStatsManager_372.PlayerStatsEntry statsEntry = (global::_AS3_RxPlayerStatsManager_372.PlayerStatsEntry)(PlayScript.DynamicRuntime.Operators.GetIndex(m_dictionary, playerId));
					if (statsEntry == null) {
						statsEntry = new global::_AS3_RxPlayerStatsManager_372.PlayerStatsEntry();
						PlayScript.DynamicRuntime.Operators.SetIndex(m_dictionary, playerId, statsEntry);
					}
				
					bool isNewData = !IsStatsEqual(statsEntry.data, stats);
					if (isNewData) {
						hasNewData = true;
						statsEntry.data = stats;
					
						foreach (System.Delegate listener in m_listeners) {
							listener.DynamicInvoke(stats);
						}
					}
				}
			}
		
			// Runs on every call, including a null batch, with true if at least one record
			// replaced stored data.
			foreach (System.Delegate updateListener in m_updateListeners) {
				updateListener.DynamicInvoke(hasNewData);
			}
		}

		private global::_AS3_RxPlayerStatsManager_372.PlayerStatsEntry AddEntryForId (string id) {
			global::_AS3_RxPlayerStatsManager_372.PlayerStatsEntry newEntry = new global::_AS3_RxPlayerStatsManager_372.PlayerStatsEntry();
			PlayScript.DynamicRuntime.Operators.SetIndex(m_dictionary, id, newEntry);
			return newEntry;
		}
	}
}
