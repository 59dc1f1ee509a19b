/*
 * Holds telemetry panel and location ids and builds RxTelemetry_UIInfo objects from the parameters
 * given. Each factory creates a new object, copies its arguments into matching fields and returns
 * it.
 */
using _root;

using game.ui.core;
using game.messages.telemetry;

namespace game.ui.core
{
	public class RxUITelemetry : Object
	{
		/// <summary>
		/// Panel and location ids of the PvP panel, named like the arena panel's ("arena",
		/// "hub_arenamaster").
		/// </summary>
		public const string PANEL_NAME_PVP = "pvp";
		public const string LOCATION_NAME_HUB_PVP = "hub_pvpmaster";

		public RxUITelemetry()
		{}

		/// <summary>
		/// Optional parameters that are left out are stored as null.
		/// </summary>
		public static RxTelemetry_UIInfo CreateUITelemetryDataObject(
			string contextId,
			string panelId,
			string elementId,
			string vendorId,
			string offerId = null,
			string aisleName = null)
		{
			RxTelemetry_UIInfo data = new RxTelemetry_UIInfo();
			data.contextId = contextId;
			data.panelId = panelId;
			data.elementId = elementId;
			data.vendorId = vendorId;
			data.offerId = offerId;
			data.aisleName = aisleName;
			return data;
		}

		/// <summary>
		/// Unlike the first factory, this one sets missionId and leaves contextId, elementId and
		/// aisleName unset.
		/// </summary>
		public static RxTelemetry_UIInfo CreateUITelemetryDataObject2(
			string panelId,
			string vendorId = null,
			string offerId = null,
			string missionId = null)
		{
			RxTelemetry_UIInfo data = new RxTelemetry_UIInfo();
			data.panelId = panelId;
			data.vendorId = vendorId;
			data.offerId = offerId;
			data.missionId = missionId;
			return data;
		}
	}
}
