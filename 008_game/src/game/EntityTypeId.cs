namespace game
{
	/// <summary>
	/// Entity type ids for RxEntity.FindByType (see RxEntityType): players are the hero entities;
	/// actors are the simulation's actors of the default faction, which every spawned actor has
	/// unless its team puts it with the friendly or neutral ones.
	/// </summary>
	public class EntityTypeId : _root.Object
	{
		public const int PLAYER = RxEntityType.ENTITY_TYPE_HERO;
		public const int ACTOR = RxEntityType.ENTITY_TYPE_ENEMY;

		public EntityTypeId()
		{
		}
	}
}
