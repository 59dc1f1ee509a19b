/*
 * Declares a vault building that adds nothing to RxBuilding's behaviour.
 */
namespace game.building
{
	public class RxVaultBuilding : RxBuilding
	{
		public RxVaultBuilding()
		{
		
		}
	}
	
}
