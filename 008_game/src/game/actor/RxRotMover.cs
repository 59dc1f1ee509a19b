/*
 * Tracks a heading in degrees that turns toward a target heading at a fixed speed per unit of
 * time, with a lock that makes new targets and direct sets be ignored. SetRotation stores the
 * target and the signed turn needed to reach it. Update then moves the current heading by speed
 * times deltaTime each tick, snapping onto the target once it is within one step, and counts down
 * any timed lock. GetDirection turns the current heading into a vector on the X-Z plane.
 */
#pragma warning disable 109

#region Using Directives

using System;
using System.Runtime.CompilerServices;
using flash.display; 
using flash.events; 
using flash.geom; 
using flash.media; 
using flash.net; 
using flash.text; 
using flash.utils;


using PlayScript.Expando;
using Dynamic = PlayScript.Expando.IDynamicObject;



#endregion

namespace game.actor
{
	public class RxRotMover : _root.Object
	{
		private engine.math.RxVector4 m_direction;

		private bool m_lockRotation;

		private double m_currRotation = double.NaN;

		private double m_destRotation = double.NaN;

		private double m_rotDelta = double.NaN;

		private double m_rotSpeed = double.NaN;

		/// <summary>
		/// A negative value means no timed lock is running; LockRotationTime sets it and Update
		/// counts it down.
		/// </summary>
		private double m_lockRotationTime = -1.0;


		public RxRotMover(double currRotation, double rotSpeed) : base()
		{
			m_currRotation = currRotation;
			m_destRotation = currRotation;
			m_rotSpeed = rotSpeed;
			m_lockRotation = false;
			m_direction = new engine.math.RxVector4(0, 0, 0, 0);
		}


		public virtual void SetRotationSpeed(double rotSpeed)
		{
			m_rotSpeed = rotSpeed;
		}


		public virtual double GetRotationSpeed()
		{
			return m_rotSpeed;
		}


		/// <summary>
		/// While a timed lock is counting down (value zero or above), unlocking with false is
		/// ignored, so only Update can end that lock.
		/// </summary>
		public virtual void LockRotation(bool @lock)
		{
			if (@lock)
			{
				m_lockRotation = @lock;
				m_lockRotationTime = -1;
			}
			else if (m_lockRotationTime < 0)
			{
				m_lockRotation = @lock;
			}
		}


		public virtual void LockRotationTime(double time)
		{
			m_lockRotation = true;
			m_lockRotationTime = time;
		}


		public virtual void SetRotation(double destRotation)
		{
			if (m_lockRotation)
			{
				return;
			}
			m_destRotation = destRotation;
			// The difference is wrapped once into the range -180 to 180 so the turn takes the
			// short way, e.g. current 350 and target 10 give -340, which becomes +20.
			m_rotDelta = m_destRotation - m_currRotation;
			if (m_rotDelta > 180)
			{
				m_rotDelta -= 360;
			}
			if (m_rotDelta < -180)
			{
				m_rotDelta += 360;
			}
		}


		public virtual void SetCurrentRotation(double rotation)
		{
			if (m_lockRotation)
			{
				return;
			}
			m_currRotation = rotation;
			m_destRotation = rotation;
		}


		public virtual double GetRotation()
		{
			return m_currRotation;
		}


		public virtual double GetTargetRotation()
		{
			return m_destRotation;
		}


		public virtual engine.math.RxVector4 GetDirection()
		{
			// A heading of 90 gives angle 0 and direction (-1, 0, 0); a heading of 180 gives (0,
			// 0, 1). The same vector instance is refilled and returned on each call.
			double angleInRadians = (m_currRotation - 90) % 360 * global::System.Math.PI / 180f;
			m_direction.Set(-global::System.Math.Cos(angleInRadians), 0, global::System.Math.Sin(angleInRadians), 0);
			return m_direction;
		}


		public virtual void Update(double deltaTime)
		{
			// Update rotation amount according to rot delta
			double rotationAmountThisTick = m_rotSpeed * deltaTime;
			// Example: speed 90 and deltaTime 0.5 give 45 degrees this tick; a remaining delta of
			// 20 is smaller, so the heading snaps to the target. The C# % keeps the sign, so
			// headings stay within -360 to 360.
			if (m_destRotation != m_currRotation)
			{
				if (m_rotDelta > 0)
				{
					if (m_rotDelta > rotationAmountThisTick)
					{
						m_currRotation += rotationAmountThisTick;
						m_currRotation %= 360;
						m_rotDelta -= rotationAmountThisTick;
					}
					else
					{
						m_currRotation = m_destRotation;
						m_rotDelta = 0;
					}
				}
				else if (m_rotDelta < -rotationAmountThisTick)
				{
					m_currRotation -= rotationAmountThisTick;
					m_currRotation %= 360;
					m_rotDelta += rotationAmountThisTick;
				}
				else
				{
					m_currRotation = m_destRotation;
					m_rotDelta = 0;
				}
			}
			// Counts down the timed lock every tick and releases the lock once the time drops
			// below zero.
			m_lockRotationTime -= deltaTime;
			if (m_lockRotationTime < 0)
			{
				m_lockRotation = false;
			}
		}
	}
}
