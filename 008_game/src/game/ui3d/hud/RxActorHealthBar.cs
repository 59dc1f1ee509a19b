using game.actor;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.hud
{
	/// <summary>
	/// Small health bar floating above an actor. With a show threshold it appears only while the
	/// actor's health fraction is below it, and its label, when it has one, warns of the low
	/// health.
	/// </summary>
	public class RxActorHealthBar : RxActorUI3DElement
	{
		private RxProgressBar m_progressBar;
		private double m_showThreshold = double.NaN;

		public RxActorHealthBar(RxActorState actor) : base(new RxProgressBar("globals", "healthbars/miniBar"), null, "top")
		{
			m_progressBar = m_ui3dElement as RxProgressBar;
			SetActor(actor);
		}

		/// <summary>
		/// The bar's label; null shows none.
		/// </summary>
		public virtual void SetLocaleId(string localeId, _root.Array localeParams = null)
		{
			m_progressBar.SetLocaleId(localeId, localeParams);
		}

		/// <summary>
		/// Fraction of the maximum health under which the bar shows, such as 0.3; NaN shows it
		/// always.
		/// </summary>
		public virtual void SetShowThreshold(double threshold)
		{
			m_showThreshold = threshold;
			UpdateDisplay();
		}

		public override void UpdateDisplay()
		{
			if (m_actor == null || m_progressBar == null)
			{
				return;
			}
			double health = m_actor.GetHealth();
			double maxHealth = m_actor.GetMaxHealth();
			m_progressBar.maxValue = maxHealth;
			m_progressBar.AnimateToValue(health, 0.3);
			bool belowThreshold = double.IsNaN(m_showThreshold) || (maxHealth > 0 && health / maxHealth < m_showThreshold);
			m_progressBar.visible = health > 0 && belowThreshold;
		}
	}
}
