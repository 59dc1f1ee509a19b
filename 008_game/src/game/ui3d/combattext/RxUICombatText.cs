using engine.math;

namespace game.ui3d.combattext
{
	/// <summary>
	/// A floating combat text element made by RxUICombatTextManager: it takes its value and type,
	/// optionally follows a world position, and then plays its animation.
	/// </summary>
	public interface RxUICombatText
	{
		void SetData(object data, uint type, RxVector4 linkedWorldPos);

		void Animate(bool removeAfterAnimation = true);
	}
}
