namespace game.messages.mission
{
	/// <summary>
	/// Mission operations as RxMission_OperationRequest codes them. Playing a mission is accepting
	/// it.
	/// </summary>
	public class RxMission_MissionOperation : _root.Object
	{
		public const uint PLAY_MISSION = RxMission_OperationRequest.OP_ACCEPT;

		public RxMission_MissionOperation()
		{
		}
	}
}
