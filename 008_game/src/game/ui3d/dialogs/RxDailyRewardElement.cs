/*
 * Renders one daily reward from values given through the setters, each of which stores its value
 * and redraws. UpdateDisplay waits until the skin's children exist, and OnChildrenCreated applies
 * whatever was set before then. The constructor routes the button's own click to OnClicked, which
 * forwards it to the delegate given by SetMouseClickCallback.
 */
using System;
using _root;
using game.localization;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.dialogs
{
	/// <summary>
	/// One day of the daily reward panel: the day number, the reward's icon, a frame while the day
	/// is selected and a mark once the day has passed. A click reports the day's index, counted
	/// from 0, to the click callback.
	/// </summary>
	public class RxDailyRewardElement : RxButton
	{
		protected RxTextLabel m_dayLabel;
		protected RxBitmap m_rewardIcon;
		protected RxUI3DElement m_highlightFrame;
		protected RxUI3DElement m_dayPassedMark;

		/// <summary>
		/// This is 0 until SetDayLabel is called; until then the label stays empty and a click
		/// reports -1.
		/// </summary>
		private int m_day;
		private string m_rewardIconUrl;
		private bool m_highlightFrameVisible;
		private bool m_hasDayPassed;
		private Delegate m_clickCallback;

		public RxDailyRewardElement(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			SetRollOverCursor("interactive");
			SetCallback(new Action(OnClicked));
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (name == "dayLabel")
			{
				m_dayLabel = element as RxTextLabel;
			}
			else if (name == "rewardIcon")
			{
				m_rewardIcon = element as RxBitmap;
			}
			else if (name == "highlightFrame")
			{
				m_highlightFrame = element;
			}
			else if (name == "dayPassedMark")
			{
				m_dayPassedMark = element;
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				UpdateDisplay();
			}
		}

		/// <summary>
		/// The day number, counted from 1.
		/// </summary>
		public virtual void SetDayLabel(int day)
		{
			m_day = day;
			UpdateDisplay();
		}

		public virtual void SetRewardIconUrl(string url)
		{
			m_rewardIconUrl = url;
			UpdateDisplay();
		}

		public virtual void SetHighlightFrameVisibility(bool value)
		{
			m_highlightFrameVisible = value;
			UpdateDisplay();
		}

		public virtual void SetHasDayPassed(bool value)
		{
			m_hasDayPassed = value;
			UpdateDisplay();
		}

		public virtual void SetMouseClickCallback(Delegate callback)
		{
			m_clickCallback = callback;
		}

		private void OnClicked()
		{
			if (m_clickCallback != null)
			{
				// A day labelled 3 reports index 2, passed as the callback's only argument.
				Function.apply(m_clickCallback, null, Array_fn.Array(m_day - 1));
			}
		}

		private void UpdateDisplay()
		{
			if (!m_childrenCreated)
			{
				return;
			}
			if (m_dayLabel != null)
			{
				// Day numbers of 0 or less show no text.
				m_dayLabel.text = m_day > 0 ? RxLocalizationManager.FormatNumber(m_day) : string.Empty;
			}
			// A null URL leaves the icon as it was rather than clearing it.
			if (m_rewardIcon != null && m_rewardIconUrl != null)
			{
				m_rewardIcon.SetUrl(m_rewardIconUrl);
			}
			// The frame and the mark follow their flags on every redraw, so either can be turned
			// off again.
			if (m_highlightFrame != null)
			{
				m_highlightFrame.visible = m_highlightFrameVisible;
			}
			if (m_dayPassedMark != null)
			{
				m_dayPassedMark.visible = m_hasDayPassed;
			}
		}
	}
}
