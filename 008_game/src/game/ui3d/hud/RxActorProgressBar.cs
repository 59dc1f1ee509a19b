/*
 * Shows a progress bar attached to an actor and refreshes it from two supplied functions each time
 * UpdateDisplay runs. The text setters pass locale ids straight to the bar.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using game.ui3d.core;
using game.ui3d.controls;
using game.actor;
using Array = _root.Array;

namespace game.ui3d.hud
{
	public class RxActorProgressBar : RxActorUI3DElement
	{
		private RxProgressBar m_progressBar;
		private Delegate m_currentValueFunc;
		private Delegate m_maxValueFunc;
		
		/// <summary>
		/// The bar is built from the given layout; the two functions give its current and maximum
		/// values.
		/// </summary>
		public RxActorProgressBar (Delegate currentValueFunc, Delegate maxValueFunc, string xflFileName, string symbolName) : base(new RxProgressBar(xflFileName, symbolName))
		{
			// The base class keeps the bar it was handed; the cast keeps a typed reference for the
			// calls below.
			m_progressBar = (RxProgressBar)m_ui3dElement;
			m_currentValueFunc = currentValueFunc;
			m_maxValueFunc = maxValueFunc;
		}
		public override void UpdateDisplay ()
		{
			// Both functions are called with no arguments and their results are turned into
			// numbers. For example, 0 or a negative value hides the bar, while 0.5 shows it.
			double val = PSConverter.ToNumber(m_currentValueFunc.DynamicInvoke());
			if (val > 0) {
				m_progressBar.visible = true;
			} else {
				m_progressBar.visible = false;
			}
			m_progressBar.maxValue = PSConverter.ToNumber(m_maxValueFunc.DynamicInvoke());
			// The bar still animates to the new value over 0.3 seconds when it is hidden, so it
			// starts from that value the next time it shows.
			m_progressBar.AnimateToValue(val, 0.3);
		}

		public virtual void SetValueLabelFormat (string localeId)
		{
			if ((m_progressBar as RxProgressBar) != null) m_progressBar.SetValueLabelFormat(localeId);

		}
		public virtual void SetTitleTextLocaleId (string localeId, Array @params = null)
		{
			if ((m_progressBar as RxProgressBar) != null) m_progressBar.SetTitleTextLocaleId(localeId, @params);

		}
		public virtual void SetInfoTextLocaleId (string localeId, Array @params = null)
		{
			if ((m_progressBar as RxProgressBar) != null) m_progressBar.SetInfoTextLocaleId(localeId, @params);

		}
	}
}
