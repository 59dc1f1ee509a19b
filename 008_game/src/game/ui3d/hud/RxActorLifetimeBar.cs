/*
 * Shows an actor's remaining lifetime against its maximum as a progress bar, and both read 0
 * without an actor.
 */
#pragma warning disable 109
namespace game.ui3d.hud { 
	public class RxActorLifetimeBar : RxActorProgressBar {
		public RxActorLifetimeBar () : this(new RxActorLifetimeBar[1]) {
		}
		
		/// <summary>
		/// The array lets the base-constructor lambdas reach this instance before it exists; they
		/// return 0 until self[0] is set.
		/// </summary>
		private RxActorLifetimeBar (RxActorLifetimeBar[] self) : base(() => self[0] != null ? self[0].GetCurrentValue() : 0d, () => self[0] != null ? self[0].GetMaxValue() : 0d, "globals", "healthbars/miniBarTimer") {
			self[0] = this;
		}
		
		public virtual double GetCurrentValue () {
			if (m_actor != null) {
				return m_actor.GetRemainingLifetime();
			}
			return 0;
		}
		
		public virtual double GetMaxValue () {
			if (m_actor != null) {
				return m_actor.GetMaxLifetime ();
			}
			return 0;
		}
	}
}
