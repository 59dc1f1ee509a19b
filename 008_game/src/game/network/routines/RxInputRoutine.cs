/*
 * Copies five button codes of the player input message into int constants, each cast from the
 * message's own value so the numbers stay the same.
 */
using game.messages.simulation;

namespace game.network.routines
{
	/// <summary>
	/// Player input routines, the button codes RxSimulation_PlayerInputMessage carries.
	/// </summary>
	public class RxInputRoutine : _root.Object
	{
		public const int RUN = (int)RxSimulation_PlayerInputMessage.BUTTON_RUN;
		public const int ATTACK_TARGET = (int)RxSimulation_PlayerInputMessage.BUTTON_ATTACK;
		public const int INPUT_BUFF = (int)RxSimulation_PlayerInputMessage.BUTTON_BUFF;
		public const int NOTIFY_TARGET = (int)RxSimulation_PlayerInputMessage.BUTTON_NOTIFY_TARGET;
		/// <summary>
		/// Turning the buff off has its own toggle-off code, separate from INPUT_BUFF.
		/// </summary>
		public const int INPUT_BUFF_OFF = (int)RxSimulation_PlayerInputMessage.BUTTON_TOGGLE_BUFF_OFF;

		public RxInputRoutine()
		{
		}
	}
}
