/*
 * Tracks which A/B test groups the player belongs to, using a player record that the transaction
 * server sends. Building the manager makes it the static instance and subscribes to that message.
 * Each record rebuilds the test-name-to-bucket map and adds every test's group name to the group
 * list. Showing groups waits until both the buckets and the global test-groups CSV exist, so the
 * check runs when the record arrives and again when global data loads, and whichever comes last
 * triggers it.
 */
using System;
using System.Collections;
using PlayScript;

using PlayScript.Expando;
using Error = System.ApplicationException;
using ArgumentError = System.ArgumentException;
using Namespace = System.String;
using XML = System.Xml.XmlElement;
using XMLList = System.Collections.Generic.IEnumerable<System.Xml.XmlElement>;
using PlayScript.DynamicRuntime;


namespace game.telemetry
{
	public class TestGroupRecord:_root.Object
	{
		
		public string m_testGroupName;
		public double m_testGroupWeight = double.NaN;
	}


	public class RxABTestManager:_root.Object
	{
		public const int NUM_BUCKETS = 600;

		/// <summary>
		/// Group names in the order they were first added, with no duplicates. The list is never
		/// cleared on a new record, so groups from an earlier record remain.
		/// </summary>
		private _root.Array m_testGroups;

		private game.messages.testgroups.RxTestGroups_PlayerRecord m_playerRecord;
		/// <summary>
		/// Null until the first player record arrives, which is what ConsiderShowTestGroups tests
		/// for.
		/// </summary>
		private dynamic m_testBuckets;
		
		public static RxABTestManager instance
		{
			
			get
			{
				return RxABTestManager.s_instance;
			}
		}
		
		private static RxABTestManager s_instance;
		
		public RxABTestManager()
		{
			// The most recently constructed manager replaces any earlier one as instance.
			RxABTestManager.s_instance = this;
			this.m_testGroups = _root.Array_fn.Array();

			this.AddTransactionServerListeners();
		}//End constructor

		public virtual void AddTransactionServerListeners()
		{
			game.network.RxTransactionServer.instance.AddListener(game.messages.testgroups.RxTestGroups_PlayerRecordMessage.messageId, new System.Action<game.messages.testgroups.RxTestGroups_PlayerRecordMessage>(this.OnPlayerRecord));
		}

		private void OnPlayerRecord(game.messages.testgroups.RxTestGroups_PlayerRecordMessage msg)
		{
			engine.core.RxLog.Info("receive buckets and test groups from the server");
			this.m_playerRecord = msg.playerRecord;
			// A fresh map is made for each record, so buckets from a previous record do not carry
			// over, and a test name repeated within one record keeps the later bucket.
			this.m_testBuckets = _root.Object_fn.Object();
			for (int i = 0; i < this.m_playerRecord.tests.length; i++)
			{
				game.messages.testgroups.RxTestGroups_TestRecord testRecord = this.m_playerRecord.tests[i];
				this.AddToTestGroup(testRecord.testGroupName);
				
				((dynamic)(this.m_testBuckets))[testRecord.testName] = testRecord.bucket;
			}//End for

			this.ConsiderShowTestGroups();
		}

		public virtual void OnGlobalDataLoaded()
		{
			this.ConsiderShowTestGroups();
		}//End function

		public virtual void ConsiderShowTestGroups()
		{
			// We don't want to evaluate and show test groups until we have both the buckets from
			// the server, and the CSV data.
			
			engine.asset.RxAssetCSV csv = game.asset.RxGlobalAssets.s_testGroupsCSV;
			if (this.m_testBuckets != null && csv != null)
			{
				this.ShowTestGroups();
			}//End if
		}

		public virtual void ShowTestGroups()
		{
		}//End function

		public virtual _root.Array GetTestGroups()
		{
			return this.m_testGroups;
		}//End function

		private void AddToTestGroup(string value)
		{
			if (this.m_testGroups.indexOf((object)value, 0) == -1)
			{
				this.m_testGroups.push((object)value);
				engine.core.RxLog.Debug("RxABTestManager: Added to test group " + value);
			}//End if
		}//End function

		private void RemoveFromTestGroup(string value)
		{
			int index = this.m_testGroups.indexOf((object)value, 0);
			if (index != -1)
			{
				this.m_testGroups.splice(index, 1);
				engine.core.RxLog.Debug("RxABTestManager: Removed from test group " + value);
			}//End if
		}//End function

		public virtual bool IsInTestGroup(string value)
		{
			return this.m_testGroups.indexOf((object)value, 0) != -1;
		}//End function

	}//End class

}
