namespace game.ui.core
{
	/// <summary>
	/// Anything RxUI updates every frame while it is in the update queue.
	/// </summary>
	public interface RxIUpdatableElement
	{
		void Update(double deltaTime);
	}
}
