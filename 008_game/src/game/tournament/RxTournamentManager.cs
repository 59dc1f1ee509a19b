/*
 * Holds client-side tournament state that arrives in two kinds of server message and exposes it
 * through getters. HandleEnergyRegenUpdate stores when energy last regenerated and the regen
 * interval. GetTimeUntilNextEnergy turns those two values into the minutes left until the next
 * regen, shortened by a guild skill effect. HandleTurnInUpdate replaces all five per-rarity
 * turn-in counters at once. Each constructed instance registers itself as the static singleton.
 */
using game.actor;
using game.core;
using game.managers;
using game.messages.mission;
using engine.core;

namespace game.tournament {
    /*M
     * Description: This class manages the turnins for the tournament.
     M*/

    public class RxTournamentManager : flash.events.EventDispatcher
    {
        // There can be only one...
        private static RxTournamentManager s_instance;
        /// <summary>
        /// Returns the most recently constructed manager, or null if none has been constructed yet.
        /// </summary>
        public static RxTournamentManager instance { get { return s_instance; } }

        /// <summary>
        /// The constructor sets this to -1, which marks that no regen update has arrived yet.
        /// GetTimeUntilNextEnergy tests for exactly -1.
        /// </summary>
        private double m_lastEnergyUpdate = double.NaN;
        /// <summary>
        /// The interval is in minutes, since it is multiplied by 60 * 1000 to get milliseconds. It
        /// stays NaN until the first regen message.
        /// </summary>
        private double m_energyUpdateInterval = double.NaN;

        private int m_numberOfArtifactTurnIns;
        private int m_numberOfLegendaryTurnIns;
        private int m_numberOfEpicTurnIns;
        private int m_numberOfSuperiorTurnIns;
        private int m_numberOfRelicTurnIns;

        public RxTournamentManager()
        {
            // Constructing a second manager silently replaces the singleton.
            s_instance = this;
            m_lastEnergyUpdate = -1;

            m_numberOfArtifactTurnIns = 0;
            m_numberOfLegendaryTurnIns = 0;
            m_numberOfEpicTurnIns = 0;
            m_numberOfSuperiorTurnIns = 0;
            m_numberOfRelicTurnIns = 0;
        }
        
        public virtual double GetLastEnergyUpdate()
        {
            return m_lastEnergyUpdate;
        }

        public virtual int GetNumberOfArtifactTurnIns()
        {
            return m_numberOfArtifactTurnIns;
        }

        public virtual int GetNumberOfLegendaryTurnIns()
        {
            return m_numberOfLegendaryTurnIns;
        }
 
        public virtual int GetNumberOfEpicTurnIns()
        {
            return m_numberOfEpicTurnIns;
        }

        public virtual int GetNumberOfSuperiorTurnIns()
        {
            return m_numberOfSuperiorTurnIns;
        }

        public virtual int GetNumberOfRelicTurnIns()
        {
            return m_numberOfRelicTurnIns;
        }

        public virtual double GetTimeUntilNextEnergy()
        {
            double timeUntilNextEnergy = -1;

            // Before any regen update arrives, the result stays -1.
            if (m_lastEnergyUpdate != -1)
            {
                timeUntilNextEnergy = RxDate.Now(false) - m_lastEnergyUpdate;

                // Example: an interval of 10 gives 600000 ms. A guild effect of 0.1 cuts that to
                // 540000. With 240000 ms elapsed, 300000 ms remain, which returns 5 minutes.
                double timeUntilNextEnergyUpdate = m_energyUpdateInterval * 60 * 1000;
                // The effect for stat type 413 is used as a fraction of the interval to remove.
                timeUntilNextEnergyUpdate -= timeUntilNextEnergyUpdate * game.managers.RxGuildSkillManager.instance.GetGuildSkillEffectForStatType(413);

                timeUntilNextEnergy = timeUntilNextEnergyUpdate - timeUntilNextEnergy;

                // -1 is returned both when the regen is overdue and when no data has arrived, so
                // callers cannot tell these two cases apart.
                if (timeUntilNextEnergy < 0) timeUntilNextEnergy = -1;
                else timeUntilNextEnergy = ((timeUntilNextEnergy / 60) / 1000); // In minutes
            }

            return timeUntilNextEnergy;
        }

        public virtual void HandleEnergyRegenUpdate(RxTournament_EnergyRegenUpdate msg)
        {
            // Both values are copied as received, with no validation. The last regen time must use
            // the same millisecond clock as RxDate.Now.
            m_lastEnergyUpdate = msg.lastRegenTime;
            m_energyUpdateInterval = msg.regenInterval;
        }

        public virtual void HandleTurnInUpdate(RxTournament_TurnInUpdate msg)
        {
            // The counts are overwritten rather than accumulated, so each message carries full
            // totals.
            m_numberOfArtifactTurnIns = msg.numberOfArtifactTurnIns;
            m_numberOfLegendaryTurnIns = msg.numberOfLegendaryTurnIns;
            m_numberOfEpicTurnIns = msg.numberOfEpicTurnIns;
            m_numberOfSuperiorTurnIns = msg.numberOfSuperiorTurnIns;
            m_numberOfRelicTurnIns = msg.numberOfRelicTurnIns;
        }
    }
}
