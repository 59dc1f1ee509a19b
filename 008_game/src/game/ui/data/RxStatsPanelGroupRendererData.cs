/*
 * Holds a hero, a group name and a stat name for a stats-panel group renderer, with plain setters
 * and getters that store and return each value unchanged.
 */
using PlayScript;
using _root;
using flash.events;

namespace game.ui.data
{
	using RxHero = game.actor.RxHero;

	public class RxStatsPanelGroupRendererData : Object
	{
		/*
		/////////////////////////////////////////////////////////////////
		// Class members
		/////////////////////////////////////////////////////////////////
		*/

		private RxHero m_hero = null;
		private string m_group = null;
		/// <summary>
		/// Unlike hero and group, the stat name has no constructor argument, so it stays null until
		/// SetStatName is called.
		/// </summary>
		private string m_statName = null;
		
		
		/*
		/////////////////////////////////////////////////////////////////
		// Constructor
		/////////////////////////////////////////////////////////////////
		*/
		public RxStatsPanelGroupRendererData (RxHero hero = null, string group = null) 	: base()
		{
		    // Both arguments default to null, so an instance built with no arguments has all three
		    // fields null until they are set.
		    m_hero = hero;
    		m_group = group;
		}
		
		
		/*
		/////////////////////////////////////////////////////////////////
		// Public methods
		/////////////////////////////////////////////////////////////////
		*/
		
		public virtual void SetHero (RxHero hero)
		{
			m_hero = hero;
		}
		
		
		public virtual RxHero GetHero ()
		{
			return m_hero;
		}
		
		
		public virtual void SetGroup (string group)
		{
			m_group = group;
		}
		
		
		public virtual string GetGroup ()
		{
			return m_group;
		}


		public virtual void SetStatName (string statName)
		{
			m_statName = statName;
		}
		
		
		public virtual string GetStatName ()
		{
			return m_statName;
		}
	}
}
