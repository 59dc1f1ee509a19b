/*
 * Holds offer-name strings as compile-time constants; ITEM_OFFER_NAME_BATTLEPET_CONVERT_XP has the
 * same value as ITEMNAME_BATTLEPET_CONVERT_XP in the item-name class.
 */
using engine.network;
namespace game.messages.inventory
{
	public class RxInventory_ItemOfferNameConstants : RxNetMessageBase
	{
		public const string ITEM_OFFER_NAME_PAID_REVIVE = "paid_revive";
		
		public const string ITEM_OFFER_NAME_BATTLEPET_SKILL_UPGRADE_PREFIX = "battlepet_skill_upgrade_";
		
		public const string ITEM_OFFER_NAME_PAID_CONTINUE = "paid_continue";
		
		public const string ITEM_OFFER_NAME_BATTLEPET_CONVERT_XP = "battlepet_convert_xp";

	}
}
