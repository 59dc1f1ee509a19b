/*
 * Immutable record of one guild contribution choice. The constructor stores its id, type, daily
 * count and cooldown as given, with no checks, and each getter returns the stored value unchanged.
 */
using System;
using _root;

namespace engine.social
{
	public class RxGuildContributionOption : _root.Object
	{
		private string m_id;
		
		private string m_type;
		private int m_numPerDay;
		
		private int m_cooldownDelay;
		
		public RxGuildContributionOption(string id, string type, int numPerDay, int cooldownDelay)
		{
			m_id = id;
			m_type = type;
			m_numPerDay = numPerDay;
			m_cooldownDelay = cooldownDelay;
		}
		
		public virtual string GetId()
		{
			return m_id;
		}
		
		public virtual string GetType()
		{
			return m_type;
		}
		
		public virtual int GetNumPerDay()
		{
			return m_numPerDay;
		}
		
		public virtual int GetCooldownDelay()
		{
			return m_cooldownDelay;
		}
	}

}
