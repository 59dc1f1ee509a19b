namespace game.messages.mission
{
	/// <summary>
	/// Mission operation message constants. Operation codes follow RxMission_OperationRequest;
	/// claiming a mission's reward is completing it.
	/// </summary>
	public class RxMissionOperationMessage : _root.Object
	{
		public class Operation : _root.Object
		{
			public const uint CLAIM_MISSION = RxMission_OperationRequest.OP_COMPLETE;

			public Operation()
			{
			}
		}

		public RxMissionOperationMessage()
		{
		}
	}
}
