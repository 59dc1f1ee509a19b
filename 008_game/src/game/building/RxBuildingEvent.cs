/*
 * Defines a display-list event that carries the building it concerns, and names string types for
 * building state changes such as updates, resets, finished upgrades, finished speed-ups and
 * selection.
 */
using _root;
using flash.events;

namespace game.building
{
	public class RxBuildingEvent : Event
	{
		public const string BUILDING_STATE_UPDATED = "buildingStateUpdated";
		public const string BUILDING_STATE_RESET = "buildingStateReset";
		public const string BUILDING_FINISHED_UPGRADING = "buildingFinishedUpgrading";
		public const string BUILDING_FINISHED_SPEEDUP = "buildingFinishedSpeedup";
		public const string BUILDING_SELECTED = "buildingSelected";
		public const string BUILDING_SHOW_NEWLY_UPGRADED_EFFECTS = "buildingShowNewlyUpgradedEffects";
		
		#region Members
		
		private RxBuilding m_building;
		
		#endregion Members
		
		
		
		#region Functions
		
		/// <summary>
		/// Stores the building as the payload. Type, bubbling and cancelability go straight to the
		/// base event.
		/// </summary>
		public RxBuildingEvent(RxBuilding building, string type, bool bubbles = false, bool cancelable = false) : base(type, bubbles, cancelable)
		{
			m_building = building;
		}
		
		/// <summary>
		/// Builds a new event with the same building, type, bubbles and cancelable values, so a
		/// re-dispatched copy still carries its building.
		/// </summary>
		public override flash.events.Event clone()
		{
			return new RxBuildingEvent(m_building, type, bubbles, cancelable);
		}
		
		public virtual RxBuilding GetBuilding()
		{
			return m_building;
		}
		
		#endregion Functions
	}
}
