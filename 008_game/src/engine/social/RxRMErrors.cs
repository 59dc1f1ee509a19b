using _root;

namespace engine.social
{
	/// <summary>
	/// Why a guild purchase failed: the response codes of RxGuild_PurchaseXpResponse, with the
	/// values of game.messages.guild.RxGuild_ClientPurchaseResponse (0 is success).
	/// </summary>
	public class RxRMErrors : _root.Object
	{
		/// <summary>
		/// The price the client sent does not match the server's.
		/// </summary>
		public const uint ERR_INVALID_ARGUMENT = (uint)game.messages.guild.RxGuild_ClientPurchaseResponse.PRICE_MISMATCH;
		public const uint ERR_INSUFFICIENT_CURRENCY = (uint)game.messages.guild.RxGuild_ClientPurchaseResponse.INSUFFICIENT_FUNDS;
		public const uint INTERNAL_ERR_NETWORK_ERROR = (uint)game.messages.guild.RxGuild_ClientPurchaseResponse.GENERAL_FAILURE;

		public RxRMErrors() : base()
		{
		}
	}
}
