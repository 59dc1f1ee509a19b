namespace game
{
	/// <summary>
	/// Entity types as RxEntity.GetEntityType reports them (see RxEntityType).
	/// </summary>
	public class EntityType : _root.Object
	{
		public const int ITEM = RxEntityType.ENTITY_TYPE_ITEM;

		public EntityType()
		{
		}
	}
}
