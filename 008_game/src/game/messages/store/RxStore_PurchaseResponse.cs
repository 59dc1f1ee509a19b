/*
 * Gives purchase result codes short local names; each constant takes its value from
 * RxStore_PurchaseResponseResult, so the two stay equal.
 */
namespace game.messages.store
{
	/// <summary>
	/// Purchase results as RxStore_PurchaseResponseMessage.response carries them
	/// (RxStore_PurchaseResponseResult).
	/// </summary>
	public class RxStore_PurchaseResponse : _root.Object
	{
		public const uint RESPONSE_SUCCESS = RxStore_PurchaseResponseResult.RESPONSE_SUCCESS;
		/// <summary>
		/// Same value as RESPONSE_SUCCESS, so either name matches a successful purchase.
		/// </summary>
		public const uint kSuccess = RxStore_PurchaseResponseResult.RESPONSE_SUCCESS;
		/// <summary>
		/// The failure names below keep the result type's own values.
		/// </summary>
		public const uint kInvalidFunds = RxStore_PurchaseResponseResult.RESPONSE_FAILURE_INSUFFICIENT_FUNDS;
		public const uint kInvalidOffer = RxStore_PurchaseResponseResult.RESPONSE_FAILURE_INVALID_OFFER;
		public const uint kOfferExpired = RxStore_PurchaseResponseResult.RESPONSE_FAILURE_OFFER_EXPIRED;
		public const uint kInsufficientCapacity = RxStore_PurchaseResponseResult.RESPONSE_FAILURE_INSUFFICIENT_CAPACITY;

		public RxStore_PurchaseResponse()
		{
		}
	}
}
