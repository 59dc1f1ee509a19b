/*
 * Shows one span of a mastery bar: a progress bar covering the span from a minimum total to a
 * maximum, with reward and completion icons. SetRange sets the span, and SetTotalMastery converts
 * an overall total into progress within it. Once the span is full, the check mark replaces the gem
 * icon and the reward label.
 */
using System;
using PlayScript;
using PlayScript.Expando;
using game.ui3d.core;
using game.ui3d.controls;
using flash.events;
using engine.core;
using _root;
using flash.geom;
using game.ui.core;
using game.ui.controls;
using engine.tween;

namespace game.ui3d.map
{
	public class RxMasteryBarSection : RxXFLElement
	{
		// ======================================================					
		// members
		// ======================================================
		protected int m_minTotalMastery;
		/// <summary>
		/// Holds the span width (max minus min), not the upper bound itself.
		/// </summary>
		protected int m_maxMastery;

		protected RxProgressBar m_progressBar;
		
		protected RxBitmap m_checkMark;
		protected RxBitmap m_slotBg;
		protected RxBitmap m_gemIcon;
		
		protected RxTextLabel m_rewardLabel;
		
		// ======================================================					
		// public methods
		// ======================================================
		public RxMasteryBarSection(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{			
			// intentionally blank
		}


		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "progressBar")
			{
				m_progressBar = element as RxProgressBar;
				m_progressBar.value = 0;
			}
			else if (name == "checkMark")
			{
				m_checkMark = element as RxBitmap;
			}
			else if (name == "slotBg")
			{
				m_slotBg = element as RxBitmap;
			}
			else if (name == "gemIcon")
			{
				m_gemIcon = element as RxBitmap;
			}
			else if (name == "rewardLabel")
			{
				m_rewardLabel = element as RxTextLabel;
			}
		}
		
		
		public virtual void SetRange(int min, int max)
		{
			m_minTotalMastery = min;
			// For example, SetRange(100, 250) stores a minimum of 100 and a width of 150, and the
			// progress bar is reset to 0 out of 150.
			m_maxMastery = max - min;
			
			if (m_progressBar != null)
			{
				m_progressBar.value = 0;
				m_progressBar.maxValue = m_maxMastery;
			}
		}
		
		
		public virtual void SetRewardLabel(string value)
		{
			if (m_childrenCreated)
			{
				if (m_rewardLabel != null)
				{
					m_rewardLabel.text = value;
				}
			}
			else
			{
				// Before the children exist, the text is queued and applied after initialization.
				AddInternalInitCallback(new Action<string>(SetRewardLabel), _root.Array_fn.Array(new string[] { value }));
			}
		}
		
		
		public virtual bool IsMaxed()
		{
			// Accurate only because SetTotalMastery clamps the value to the width exactly. It
			// needs the progress bar part, which SetTotalMastery itself does not require.
			return m_progressBar.value == m_maxMastery;
		}
		
		
		public virtual void SetTotalMastery(double value,bool showCompleteAnimations)
		{
			if (m_progressBar != null)
			{
				// The total is shifted into the span and clamped. With a span of 100 to 250, a
				// total of 180 gives 80 out of 150, a total of 50 gives 0, and a total of 300
				// gives 150, which is maxed.
				value -= m_minTotalMastery;
				
				if (value < 0)
				{
					value = 0;
				}
				else if (value > m_maxMastery)
				{
					value = m_maxMastery;
				}

				// A span of width 0 counts as maxed even at a value of 0.
				bool isMaxed = (value == m_maxMastery);

				if (m_gemIcon != null)
				{
					m_gemIcon.visible = !isMaxed;
				}

				if (m_checkMark != null)
				{
					m_checkMark.visible = isMaxed;
				}

				if (m_rewardLabel != null)
				{
					m_rewardLabel.visible = !isMaxed;
				}
				
				m_progressBar.value = value;
			}
		}
	}
}
