namespace game.ui.core
{
	/// <summary>
	/// Decides whether a tutorial trigger's arguments from the tutorial table match the argument
	/// of the event that fired it.
	/// </summary>
	public interface RxTutorialTriggerCompareFunction
	{
		bool Compare(object eventArgumentIn, _root.Array triggerArguments);
	}
}
