/*
 * A Flash event carrying a PvP notification type, a player key string and a success flag; clone
 * copies all three so a re-dispatched event keeps them.
 */
using flash.events;

namespace game.pvp
{
	public class RxPvPEvent : Event
	{
		public const string MATCH_PLAYER_READY = "matchPlayerReady";
		public const string MATCH_STARTED = "matchStarted";
		public const string HERO_DEATH = "heroDeathDuringPVP";

		protected bool m_success;
		protected string m_rumPlayerGukey;
		
		public RxPvPEvent (string type, string rumPlayerGukey, bool success = true, bool bubbles = false, bool cancelable = false)
			: base (type, bubbles, cancelable)
		{
			m_success = success;
			m_rumPlayerGukey = rumPlayerGukey;
		}
		
		public virtual bool GetSuccess ()
		{
			return m_success;
		}
		public virtual string GetRumPlayerGukey ()
		{
			return m_rumPlayerGukey;
		}
		
		/// <summary>
		/// Flash calls clone when re-dispatching; without this override the extra fields would be
		/// lost.
		/// </summary>
		public override Event clone ()
		{
			return new RxPvPEvent (type, m_rumPlayerGukey, m_success, bubbles, cancelable);
		}
	}
}
