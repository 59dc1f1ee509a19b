/*
 * Base class of the game's core messages. Each subclass reports its kind by overriding type with
 * one of the constants below, and code receiving a message switches on that value.
 */
using engine.core;
using _root;

namespace game.core
{
	public class RxMessage : Object
	{
		/// <summary>
		/// The base class reports 13, which equals both eInvalid and eNumTypes, so a plain
		/// RxMessage never matches a real kind.
		/// </summary>
		public virtual uint type
		{
			get
			{
				return 13u;
			}
		}
		public const uint eDied = 0u;
		public const uint eAttack = 1u;
		public const uint eLostTarget = 2u;
		public const uint ePickupRequested = 3u;
		public const uint ePickupResponse = 4u;
		public const uint eQuestUpdated = 5u;
		public const uint eMissionUpdated = 6u;
		public const uint eCraftingUpdated = 7u;
		public const uint eInventoryUpdated = 8u;
		public const uint eAbilitiesUpdated = 9u;
		public const uint eHitReaction = 10u;
		public const uint eBountiesUpdated = 11u;
		public const uint eLocalSettingChanged = 12u;
		/// <summary>
		/// Equals the number of real kinds (0 to 12), so it can size per-type tables.
		/// </summary>
		public const uint eNumTypes = 13u;
		public const uint eInvalid = 13u;
	}
}
