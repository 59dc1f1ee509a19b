/*
 * Holds settings for one animation; the defaults are a time scale of 1 (normal speed) and a blend
 * value of 0.1.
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
    public class RxAnimData : _root.Object
	{
		public string m_name;
		
		public RxSequence m_sequence;
		
		public double m_timeScale = 1;
		
		public double m_blend = 0.1;
		
		public bool m_scaleByMoveSpeed;
		
		public RxAnimData() : base()
		{
		}
		
	}
}
