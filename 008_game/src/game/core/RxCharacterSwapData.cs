/*
 * Describes a temporary or permanent character swap. IsPastDue counts the remaining time down in
 * place: 0.5 with steps of 0.2 returns false, false, then true at -0.1.
 */
using PlayScript;
using _root;

using PlayScript.DynamicRuntime;
using System;
using engine.math;
using game.core;
using game.actor;

namespace game.core
{
    public class RxCharacterSwapData : _root.Object
	{
		public string m_character;
		
		public bool m_hideAttachments;
		
		public double m_duration;
		
		public bool m_forever;
		
		public bool m_useSpawnerScale;
		
		public RxCharacterSwapData() : base()
		{
		}
		
		public virtual bool IsPastDue(double dt)
		{
			// Permanent swaps never expire and leave m_duration untouched.
			if (m_forever)
			{
				return false;
			}
			this.m_duration -= dt;
			return this.m_duration <= 0;
		}
		
	}
}
