using _root;

namespace engine.localization
{
	/// <summary>
	/// Values shared between game systems and the UI.
	/// </summary>
	public class RxGlobalDefines : _root.Object
	{
		/// <summary>
		/// Flag in the result of RxMissionManager.CanPlayMission: the player's power score is
		/// below the mission's prerequisite.
		/// </summary>
		public const uint QUEST_CAN_PLAY_ERROR_POWER_SCORE_PREREQUESITE = game.mission.RxMissionManager.PLAY_ERROR_POWER_SCORE_PRE_REQ_NOT_MET;

		public RxGlobalDefines() : base()
		{
		}
	}
}
