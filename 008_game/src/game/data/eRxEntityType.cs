namespace game.data
{
	/// <summary>
	/// Entity kinds by what the player does with them, numbered as the entity types they are
	/// (see RxEntityType): a pickup is an item entity, a gateway a portal.
	/// </summary>
	public enum eRxEntityType
	{
		PICKUP = RxEntityType.ENTITY_TYPE_ITEM,
		GATEWAY = RxEntityType.ENTITY_TYPE_PORTAL
	}
}
