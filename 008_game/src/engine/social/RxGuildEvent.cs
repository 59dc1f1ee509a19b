/*
 * Event that hands listeners an RxGuildData through GetData. Its type defaults to ON_GUILD_UPDATE,
 * and the other constants name further guild notifications such as invite requests, info
 * responses, contributions and raid state or rewards.
 */
using flash.events;
namespace engine.social
{
	public class RxGuildEvent : flash.events.Event
	{
		public RxGuildEvent(RxGuildData data, string type = "onGuildUpdate", bool bubbles = false, bool cancelable = false) : base(type, bubbles, cancelable)
		{
			m_data = data;
		}
		
		public virtual RxGuildData GetData()
		{
			return m_data;
		}
		
		private RxGuildData m_data;
		
		public const string ON_GUILD_UPDATE = "onGuildUpdate";
		
		public const string ON_GUILD_REQUEST_INVITE = "onGuildRequestInvite";
		
		public const string ON_GUILD_INFO_RESPONSE = "onGuildInfoResponse";
		
		public const string ON_GUILD_CONTRIBUTE = "onGuildContribute";
		public const string ON_GUILD_RAID_STATE = "onGuildRaidState";
		public const string ON_GUILD_RAID_REWARDS = "onGuildRaidRewards"; 
		
	}

}
