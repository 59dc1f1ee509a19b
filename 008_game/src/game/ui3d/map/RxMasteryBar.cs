/*
 * Shows mastery progress for one map group as five chained sections. SetMapGroupIdentifier reads
 * each section's threshold from the level scoring CSV, so each section covers the span from the
 * previous threshold to its own. Setting a mastery value passes the same total to every section,
 * and each clamps it to its own span. The number of full sections is the mastery level; a callback
 * fires when that level rises while events are being dispatched. Values set before the children
 * exist are stored and applied in OnChildrenCreated.
 */
using System;
using PlayScript;
using PlayScript.Expando;
using game.ui3d.core;
using game.ui3d.controls;
using flash.events;
using engine.resource;
using _root;
using flash.geom;
using game.asset;

namespace game.ui3d.map
{
	public class RxMasteryBar : RxXFLElement
	{
		// ======================================================					
		// members
		// ======================================================
		private Vector<RxMasteryBarSection> m_sections = new Vector<RxMasteryBarSection>(5);
		
		private string m_groupIdentifier;
		private double m_currentMastery;
		private int m_oldMasteryLevel;
		
		/// <summary>
		/// Called with the new count of maxed sections as its only argument.
		/// </summary>
		private Delegate m_masteryLevelChangedCallback;
		
		// ======================================================					
		// public methods
		// ======================================================
		public RxMasteryBar(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{			
			// intentionally blank
		}
		
		
		public virtual double masteryValue
		{
			get { return m_currentMastery; }
			set { SetMasteryValue(value, true); }
		}


		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "section1")
			{
				m_sections[0] = element as RxMasteryBarSection;
			}
			else if (name == "section2")
			{
				m_sections[1] = element as RxMasteryBarSection;
			}
			else if (name == "section3")
			{
				m_sections[2] = element as RxMasteryBarSection;
			}
			else if (name == "section4")
			{
				m_sections[3] = element as RxMasteryBarSection;
			}
			else if (name == "section5")
			{
				m_sections[4] = element as RxMasteryBarSection;
			}
		}
		

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);

			if (success)
			{
				// Replays the group and value stored earlier. The cast truncates any fraction of
				// the mastery value.
				SetMapGroupIdentifier(m_groupIdentifier, (int) m_currentMastery);
			}
		}
		
		
		public virtual void SetMapGroupIdentifier(string groupIdentifier, int initialMastery)
		{
			m_groupIdentifier = groupIdentifier;
			m_currentMastery = initialMastery;
			// The old level is reset here, but UpdateMasteryBar(false) at the end stores the
			// current count, so only later rises fire the callback.
			m_oldMasteryLevel = 0;
			if (m_childrenCreated && m_groupIdentifier != null)
			{
				uint range;
				int minRange = 0;
				RxMasteryBarSection section;
				
				// Thresholds accumulate: if masteryScore1 is 100 and masteryScore2 is 250, section
				// 1 covers 0 to 100 and section 2 covers 100 to 250. A missing score reads as 0.
				for (int i = 0; i < 5; ++i)
				{
					section = m_sections[i];
					
					if (section != null)
					{
						// set up the ranges of the sections
						range = RxGlobalAssets.s_levelScoringCSV.GetMappedUInt("masteryScore" + (i + 1), m_groupIdentifier, 0);
						
						section.SetRange(minRange, (int) range);
						section.SetRewardLabel("x " + RxGlobalAssets.s_levelScoringCSV.GetMappedString("masteryPlatinumReward" + (i + 1), m_groupIdentifier));
						minRange = (int) range;
					}
				}
				
				// set the current progress of the sections
				UpdateMasteryBar(false);
			}
		}


		public virtual void SetMasteryLevelChangedCallback(Delegate callback)
		{
			m_masteryLevelChangedCallback = callback;
		}


		public virtual void SetMasteryValue(double value, bool dispatchLevelEvents)
		{
			m_currentMastery = value;
			if (m_childrenCreated)
			{
				UpdateMasteryBar(dispatchLevelEvents);
			}
		}		
		
		
		protected virtual void UpdateMasteryBar(bool dispatchLevelEvents = true)
		{
			int maxedSections = 0;
			
			foreach (RxMasteryBarSection section in m_sections)
			{
				// Each section gets the full total and takes out its own part.
				section.SetTotalMastery(m_currentMastery, dispatchLevelEvents);
				if (section.IsMaxed())
				{
					++maxedSections;
				}
			}
			
			// The callback fires only when the count has increased since the last update; for
			// example, going from 2 to 3 maxed sections fires it with 3, while a decrease or no
			// change does not.
			if(dispatchLevelEvents && m_oldMasteryLevel < maxedSections && m_masteryLevelChangedCallback != null)
			{
				m_masteryLevelChangedCallback.DynamicInvoke(maxedSections);
			}
			
			m_oldMasteryLevel = maxedSections;
		}
	}
}
