/*
 * Flash event for battle-pet and raid updates that carries a success flag besides its type. The
 * type strings are public constants, the flag defaults to true and is read through GetSuccess, and
 * clone copies all four values.
 */
using flash.events;

namespace game.battlepets
{
	public class RxBattlePetsEvent : flash.events.Event
	{
		public new const string PET_STATE_RECEIVED     = "stateReceived";
		public const string FUSION_REQUEST              = "fusionRequest";
		public const string FUSION_RESPONSE             = "fusionResponse";
		public const string UPGRADE_SKILL_RESPONSE      = "upgradeSkillResponse";
		public const string EVOLUTION_RESPONSE          = "evolutionResponse";
		public const string SUMMON_RESPONSE				= "summonResponse";
		public const string DEFICIT_PURCHASE_OFFER_RECEIVED   = "deficitPurchaseOfferReceived";
		public const string DEFICIT_PURCHASE_RESPONSE         = "deficitPurchaseResponse";
		public const string TIME_DEFICIT_PURCHASE_RESPONSE    = "timeDeficitPurchaseResponse";
        public const string RAID_STATE_RECEIVED               = "raidStateReceived";
        /// <summary>
        /// Its string carries a raid prefix its name lacks, so listeners must compare against the
        /// constant rather than a typed literal.
        /// </summary>
        public const string MATCH_DATA_RECEIVED               = "raidMatchDataReceived";
		public const string RAID_ENERGY_UPDATE                = "raidEnergyUpdate";
		public const string OFFLINE_RAID_RESULTS_RECEIVED     = "offlineRaidResultsReceived";
		public const string OFFLINE_RAID_RESULTS_SEEN         = "offlineRaidResultsSeen";

        protected bool      m_success;

		public RxBattlePetsEvent(string type, bool success = true, bool bubbles = false, bool cancelable = false) : base(type, bubbles, cancelable)
		{
			m_success = success;
		}

		public virtual bool GetSuccess()
		{
			return m_success;
		}

		/// <summary>
		/// Copies type, success flag, bubbles and cancelable, so a copy reports the same result as
		/// the original.
		/// </summary>
		override public Event clone()
		{
			return new RxBattlePetsEvent(type, m_success , bubbles, cancelable);
		}
		
	}

}
