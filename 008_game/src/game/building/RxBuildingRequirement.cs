/*
 * Holds a building instance id and level that a requirement calls for; the match check succeeds
 * only when both the given id and the given level exactly equal the stored ones.
 */
using System;

namespace game.building
{
	public class RxBuildingRequirement : _root.Object
	{
		public RxBuildingRequirement(string instanceId, int level)
		{
			this.m_instanceId = instanceId;
			this.m_level = level;
		
		}
		
		virtual public string GetInstanceId()
		{
			return this.m_instanceId;
		}
		
		virtual public int GetLevel()
		{
			return this.m_level;
		}
		
		virtual public bool BuildingPropertiesMatchRequirement(string instanceId, int level)
		{
			return this.m_instanceId == instanceId && this.m_level == level;
		}
		
		private string m_instanceId;
		private int m_level;
	}
	
}
