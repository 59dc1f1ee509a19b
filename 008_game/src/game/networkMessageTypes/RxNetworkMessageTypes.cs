using game.messages.simulation;

namespace game.networkMessageTypes
{
	/// <summary>
	/// Transaction server message ids, for RxTransactionServer listeners.
	/// </summary>
	public class RxNetworkMessageTypes : _root.Object
	{
		public const uint kSimulation_BuyNextPromotionResponse = (uint)RxSimulation_BuyNextPromotionResponse.messageId;

		public RxNetworkMessageTypes()
		{
		}
	}
}
