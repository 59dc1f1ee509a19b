namespace game.core
{
	/// <summary>
	/// Keys for RxEntity message listeners and the matching RxMessage.type values. The first
	/// group names the RxMessage kinds that are broadcast (0 to 12). The actor notifications after
	/// them have no RxMessage of their own yet; they are numbered from RxMessage.eNumTypes on, so
	/// RxEntity.AddMessageListener ignores them and they never collide with a broadcast kind.
	/// The last group are transaction server message ids for RxTransactionServer.AddListener.
	/// </summary>
	public class RxMessageTypes : _root.Object
	{
		public const uint MSG_ACTOR_DIED = RxMessage.eDied;
		public const uint MSG_ACTOR_ATTACK = RxMessage.eAttack;
		public const uint MSG_ACTOR_HIT_REACTION = RxMessage.eHitReaction;
		public const uint MSG_QUEST_UPDATED = RxMessage.eQuestUpdated;
		/// <summary>
		/// The quest listener is added as MSG_QUEST_UPDATED and removed under this name, so both
		/// are the same key.
		/// </summary>
		public const uint QUEST_HASCHANGED = RxMessage.eQuestUpdated;

		public const uint MSG_ACTOR_MODEL_UPDATED = RxMessage.eNumTypes + 0;
		public const uint MSG_ACTOR_SOCIAL_STATE_UPDATED = RxMessage.eNumTypes + 1;
		public const uint MSG_ACTOR_PARTY_LEFT = RxMessage.eNumTypes + 2;
		public const uint MSG_ACTOR_PARTY_INVITE_DECLINED = RxMessage.eNumTypes + 3;
		public const uint MSG_ACTOR_DUEL_DECLINED = RxMessage.eNumTypes + 4;
		public const uint MSG_ACTOR_HEALTH_BAR_PARAMS_CHANGED = RxMessage.eNumTypes + 5;
		public const uint FIRSTPERSON_ENTERED = RxMessage.eNumTypes + 6;
		public const uint FIRSTPERSON_HELD = RxMessage.eNumTypes + 7;
		public const uint FIRSTPERSON_RELEASED = RxMessage.eNumTypes + 8;
		public const uint FIRSTPERSON_EXITED = RxMessage.eNumTypes + 9;
		public const uint USE_SELECTTARGET = RxMessage.eNumTypes + 10;
		public const uint SPELL_UPGRADE = RxMessage.eNumTypes + 11;

		public const uint INVENTORY_OPEN_CHEST_RESPONSE = (uint)game.messages.inventory.RxInventory_OpenChestResponse.messageId;
		public const uint RxSimulation_BuyNextPromotionResponse = (uint)game.messages.simulation.RxSimulation_BuyNextPromotionResponse.messageId;
		public const uint RxSimulation_PurchasePromotionResponse = (uint)game.messages.simulation.RxSimulation_PurchasePromotionResponse.messageId;

		public RxMessageTypes()
		{
		}
	}
}
