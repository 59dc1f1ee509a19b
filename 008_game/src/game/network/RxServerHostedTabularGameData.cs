using System.Collections.Generic;
using engine.asset;
using flash.utils;
using engine.core;
using engine.network;
using engine.loader;
using game.messages.gamedata;
using _root;


namespace game.network
{
	public class RequestCallback
	{
		public System.Delegate callback;
		public Array @params;

		public RequestCallback(System.Delegate func = null, Array @params = null)
		{
			callback = func;
			this.@params = @params;
		}
	}

	public class RxServerHostedTabularGameData
	{
		private static RxTransactionServer s_server;
		private static System.Collections.Generic.Dictionary<string, Vector<RequestCallback>> s_requests = new System.Collections.Generic.Dictionary<string, Vector<RequestCallback>>();
		
		/// <summary>
		/// Sets the server used to request table data from.
		/// Adds the download listener.
		/// </summary>
		/// <param name="server">the transaction server to request data from</param>
		public static void SetServer(RxTransactionServer server)
		{
			s_server = server;
			s_server.AddListener(RxGameData_UpdateMessage.messageId, (RxGameData_UpdateMessage gameData) => { OnGameDataUpdate(gameData); });
		}
		
		private static void OnGameDataUpdate(RxGameData_UpdateMessage gameData)
		{
			string id = gameData.nameSpace + "|" + gameData.name;
			RxAssetCSV table = RxAssetCSV.Lookup(gameData.nameSpace) as RxAssetCSV;
			if (table != null)
			{
				if (gameData.data != null && gameData.data.Length > 0)
				{
					table.AddRowFromJSON(gameData.name, gameData.data);
				}
				
				if (s_requests.ContainsKey(id))
				{
					foreach (RequestCallback callback in s_requests[id])
					{
						Function.apply(callback.callback, null, callback.@params);
					}
					
					s_requests.Remove(id);
				}
			}
			else
			{
				RxLog.Error("received game data message for non-existant asset", Object_fn.Object(new string[] { "gameDataNameSpace" }, new object[] { gameData.nameSpace }));
			}
		}
		
		/// <summary>
		/// Requests specific data from a csv data table, calls the provided callback
		/// function when the data request has been resolved on the server and added
		/// to the associated csv asset.
		/// </summary>
		/// <param name="nameSpace">the namespace for the CSV data table</param>
		/// <param name="name">the name of data requested from the table</param>
		/// <param name="callback">optional callback when the request is resolved</param>
		/// <param name="callbackParams">callback params (as defined by flash's Function.apply</param>
		/// <returns>true if the table exists and the request was accepted</returns>
		public static bool Request(string nameSpace, string name, System.Delegate callback, Array callbackParams = null)
		{
			string id = nameSpace + "|" + name;
			RxAssetCSV asset = RxAssetCSV.Lookup(nameSpace) as RxAssetCSV;
			bool success = false;
			Array extendedCallbackParams = new Array(nameSpace, name);
			if (callbackParams != null)
				extendedCallbackParams = extendedCallbackParams.concat(callbackParams);
			
			if (nameSpace == null || name == null || name.Length == 0)
			{
				RxLog.Error("Invalid gamedata request", Object_fn.Object(new string[] { "name", "nameSpace" }, new object[] { name, nameSpace }));
			}
			else if (asset != null)
			{
				if (asset.RowExists(name))
				{
					if (callback != null)
					{
						Function.apply(callback, null, extendedCallbackParams);
					}
				}
				else
				{
					// Add to the requests array only once per data
					if (!s_requests.ContainsKey(id))
					{
						s_requests[id] = new Vector<RequestCallback>();
						
						// request data from server
						RxGameData_RequestMessage message = new RxGameData_RequestMessage();
						message.nameSpace = nameSpace;
						message.name = name;
						s_server.SendMessage(message);
					}
					
					if (callback != null)
					{
						s_requests[id].push(new RequestCallback(callback, extendedCallbackParams));
					}
				}
				success = true;
			}
			else
			{
				RxLog.Error("received game data request for non-existant asset", Object_fn.Object(new string[] { "nameSpace", "name" }, new object[] { nameSpace, name }));
			}
			return success;
		}
		
		/// <summary>
		/// Creates a gamedata table. Returns an existing one if the table
		/// already exists.
		/// </summary>
		/// <param name="nameSpace">the namespace of the gamedata table to create</param>
		/// <returns>the gamedata table</returns>
		public static RxAssetCSV CreateTable(string nameSpace)
		{
			RxAssetCSV table = RxAssetCSV.Lookup(nameSpace);
			if (table == null)
			{
				table = RxAssetCSV.Create(nameSpace);
			}
			return table;
		}
		
		public static void PrimeTable(string nameSpace)
		{
			RxGameData_RequestMessage request = new RxGameData_RequestMessage();
			request.nameSpace = nameSpace;
			request.name = "";
			s_server.SendMessage(request);
		}
	}
}
