/*
 * Base for tooltips tied to one building actor. It keeps the actor given at construction, and
 * GetBuilding reads that actor's current building on each call.
 */
using game.actor;
using game.building;
using game.ui3d.controls;
using PlayScript;
namespace game.ui3d.building
{
	public class RxBuildingActorTooltip : RxTooltipBase
	{
		protected RxBuildingActor m_buildingActor;

		public RxBuildingActorTooltip(RxBuildingActor buildingActor, string xflFileName = null, string symbolName = null, bool preloadBitmaps = false) : base(xflFileName, symbolName, preloadBitmaps)
		{
			m_buildingActor = buildingActor;
		}

		protected virtual RxBuilding GetBuilding()
		{
			return m_buildingActor.GetBuilding();
		}
	}
}
