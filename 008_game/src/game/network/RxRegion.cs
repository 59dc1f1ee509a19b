using flash.net;
using flash.utils;
using engine.network;
using engine.core;
using engine.math;
using engine.asset;
using game.core;
using game.scene;
using game.messages.platform;
using game.messages.simulation;

namespace game.network
{
	public class RxRegion
	{
		/// <summary>
		/// Sets the player's preferred region. If set to null, this indicates
		/// the player has no preferred region.
		/// </summary>
		/// <param name="value">the region's unique identifier</param>
		public static void SetPreferredRegion(string value)
		{
			RxLog.Info("Setting preferred region to: " + value);

			RxPlatform_SetPreferredRegionRequest request = new RxPlatform_SetPreferredRegionRequest();
			request.regionId = value;
			RxTransactionServer.instance.SendMessage(request);
		}
	}
}
