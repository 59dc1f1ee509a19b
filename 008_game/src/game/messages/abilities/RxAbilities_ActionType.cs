namespace game.messages.abilities
{
	/// <summary>
	/// Kinds of action bar entries, the type codes RxAbilities_ActionBarEntry carries.
	/// </summary>
	public class RxAbilities_ActionType : _root.Object
	{
		public const uint TYPE_EMPTY = RxAbilities_ActionBarEntry.TYPE_INVALID;
		public const uint TYPE_SKILL_OR_ABILITY = RxAbilities_ActionBarEntry.TYPE_ABILITY;
		public const uint TYPE_CONSUMABLE_ITEM = RxAbilities_ActionBarEntry.TYPE_ITEM;

		public RxAbilities_ActionType()
		{
		}
	}
}
