/*
 * Fishery buildings collect automatically whenever the player interacts with them.
 */
namespace game.building
{
	public class RxFisheryBuilding : RxBuilding
	{
		public RxFisheryBuilding()
		{
		
		}
		
		public override bool IsAutoCollectOnInteract()
		{
			return true;
		}
	}
}
