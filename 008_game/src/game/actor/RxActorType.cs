namespace game.actor
{
	/// <summary>
	/// Actor kinds compared against RxEntity.GetEntityType, so they are entity type values (see
	/// RxEntityType).
	/// </summary>
	public class RxActorType : _root.Object
	{
		public const int ACTOR_PROJECTILE = RxEntityType.ENTITY_TYPE_PROJECTILE;

		public RxActorType()
		{
		}
	}
}
