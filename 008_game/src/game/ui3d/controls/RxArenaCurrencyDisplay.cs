using engine.localization;
using game.ui3d.core;

namespace game.ui3d.controls
{
	/// <summary>
	/// Energy counter of the arena, PvP and tournament screens: the energy amount of the currency
	/// display, the energy's name, and the time until the next point of energy or, when there is
	/// none to wait for, the screen's "full" text.
	/// </summary>
	public class RxArenaCurrencyDisplay : RxCurrencyDisplay
	{
		protected RxTextLabel m_energyLabel;
		protected RxTextLabel m_energyTimerLabel;

		private string m_energyLabelId;
		private string m_energyMaxStringId;
		private double m_energyUpdateTime = -1;

		public RxArenaCurrencyDisplay(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (name == "energyLabel")
			{
				m_energyLabel = element as RxTextLabel;
				UpdateEnergyDisplay();
			}
			else if (name == "energyTimerLabel")
			{
				m_energyTimerLabel = element as RxTextLabel;
				UpdateEnergyDisplay();
			}
		}

		public virtual void SetEnergyLabelId(string localeId)
		{
			m_energyLabelId = localeId;
			UpdateEnergyDisplay();
		}

		public virtual void SetEnergyMaxStringId(string localeId)
		{
			m_energyMaxStringId = localeId;
			UpdateEnergyDisplay();
		}

		/// <summary>
		/// Minutes until the next point of energy; a negative value means none is pending.
		/// </summary>
		public virtual void SetEnergyUpdateTime(double minutes)
		{
			m_energyUpdateTime = minutes;
			UpdateEnergyDisplay();
		}

		private void UpdateEnergyDisplay()
		{
			if (m_energyLabel != null)
			{
				m_energyLabel.SetLocaleId(m_energyLabelId);
			}
			if (m_energyTimerLabel != null)
			{
				// -1 is the currency display's mark for an item without a limit.
				bool full = m_itemInventoryMax != -1 && m_amount >= m_itemInventoryMax;
				if (full || m_energyUpdateTime < 0)
				{
					m_energyTimerLabel.SetLocaleId(m_energyMaxStringId);
				}
				else
				{
					if (m_energyTimerLabel.GetLocaleId() != null)
					{
						m_energyTimerLabel.SetLocaleId(null);
					}
					m_energyTimerLabel.text = RxLocalizedDate.SecondsToLocalizedTimeString(System.Math.Ceiling(m_energyUpdateTime * 60), 2, 2, true, 0, 3);
				}
			}
		}
	}
}
