/*
 * Plain data holder for one cooldown: the time still remaining, an input id that is 0 unless
 * given, whether it clears on death, and a cancelled flag that starts false.
 */
using engine;
using engine.core;
using engine.math;
using engine.asset;
using game;
using game.scene;
using game.asset;
using PlayScript;

using PlayScript.DynamicRuntime;
using System;
using Type = System.Type;
using _root;
namespace _AS3_RxActorState_288
{
	public class CooldownRecord : _root.Object
	{
		public CooldownRecord(double timeRemaining, bool clearOnDeath, uint inputId = 0u)
			:base()
		{
			m_timeRemaining = timeRemaining;
			m_clearOnDeath = clearOnDeath;
			m_inputId = inputId;
		}
		
		public double m_timeRemaining = 0d;
		
		public uint m_inputId = 0;
		
		public bool m_wasCancelled = false;
		
		public bool m_clearOnDeath = true;
	}
	
}
