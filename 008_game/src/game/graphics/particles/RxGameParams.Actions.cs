/*
 * Holds the tuning values of a particle emitter and fills them from the attributes of one XML
 * node. The constructor sets every field to zero, except the phi, theta and radius bounds for
 * random position and velocity, which get full ranges. ParseFromXML then overwrites most fields
 * from attributes and converts angles from degrees to radians. The twelve bound fields change only
 * when their attribute converts to true. Delete drops the five vector references, so ParseFromXML,
 * which writes into those vectors, has to run before it.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace game.graphics.particles
{
	public class RxParticleEmitterParams : _root.Object
	{
		public double m_lifeTime = double.NaN;
		public double m_halfLife = double.NaN;
		public double m_timeOffset = double.NaN;

		public double m_emitRate = double.NaN;
		public int m_repeat;

		public engine.math.RxVector4 m_velocity;
		public engine.math.RxVector4 m_acceleration;
		public double m_dampening = double.NaN;

		public double m_angle = double.NaN;
		public double m_angularVel = double.NaN;
		public double m_angularAccel = double.NaN;

		public double m_randTime = double.NaN;
		public engine.math.RxVector4 m_randPos;
		public engine.math.RxVector4 m_randVel;
		public double m_randPosPhi0 = double.NaN;
		public double m_randPosPhi1 = double.NaN;
		public double m_randPosTheta0 = double.NaN;
		public double m_randPosTheta1 = double.NaN;
		public double m_randPosRadius0 = double.NaN;
		public double m_randPosRadius1 = double.NaN;
		public double m_randVelPhi0 = double.NaN;
		public double m_randVelPhi1 = double.NaN;
		public double m_randVelTheta0 = double.NaN;
		public double m_randVelTheta1 = double.NaN;
		public double m_randVelRadius0 = double.NaN;
		public double m_randVelRadius1 = double.NaN;
		public double m_randAngle = double.NaN;
		public double m_randAngularVel = double.NaN;
		public double m_randScale= double.NaN;
		public engine.math.RxVector4 m_randColor;
		public double m_randIntensity = double.NaN;

		public uint m_trailLength;
		public double m_trailTime = double.NaN;

		public int m_animFrameStart;
		public int m_animFrameRate;

		public RxParticleEmitterParams() : base()
		{
			m_lifeTime = 0.0;
			m_halfLife = 0.0;
			m_timeOffset = 0.0;

			m_emitRate = 0;
			m_repeat = 0;

			// The vectors are allocated here because ParseFromXML copies text into them with
			// CopyFromString instead of assigning new vectors.
			m_velocity = new engine.math.RxVector4(0,0,0,0);
			m_acceleration = new engine.math.RxVector4(0,0,0,0);
			m_dampening = 0;

			m_angle = 0f;
			m_angularVel = 0.0;
			m_angularAccel = 0.0;

			m_randTime = 0.0;
			m_randPos = new engine.math.RxVector4(0,0,0,0);
			m_randVel = new engine.math.RxVector4(0,0,0,0);
			// Default bounds span phi from -π/2 to π/2, theta from -π to π and radius from 0 to 1.
			// ParseFromXML keeps each of these unless its own attribute is given.
			m_randPosPhi0 = -0.5 * Math.PI;
			m_randPosPhi1 =  0.5 * Math.PI;
			m_randPosTheta0 = -Math.PI;
			m_randPosTheta1 =  Math.PI;
			m_randPosRadius0 = 0.0;
			m_randPosRadius1 = 1.0;
			m_randVelPhi0 = -0.5 * Math.PI;
			m_randVelPhi1 =  0.5 * Math.PI;
			m_randVelTheta0 = -Math.PI;
			m_randVelTheta1 =  Math.PI;
			m_randVelRadius0 = 0.0;
			m_randVelRadius1 = 1.0;
			m_randAngle = 0.0;
			m_randAngularVel = 0.0;
			m_randScale = 0.0;
			m_randColor = new engine.math.RxVector4(0,0,0,0);
			m_randIntensity = 0.0;

			m_trailLength = 0;
			m_trailTime = 0.0;

			m_animFrameStart = 0;
			m_animFrameRate = 0;
		}

		/// <summary>
		/// Only the reference-typed vector fields are cleared; the scalar fields keep their current
		/// values.
		/// </summary>
		public virtual void Delete()
		{
			m_velocity = null;
			m_acceleration = null;
			m_randPos = null;
			m_randVel = null;
			m_randColor = null;
		}

		public virtual void ParseFromXML(engine.core.RxXMLNode node)
		{
			// Equals π/180. For example, an angle attribute of 90 becomes 90 × 0.0174533 ≈ 1.5708
			// radians.
			const double DEGREES_TO_RADIANS = 0.017453292519943295;

			dynamic attrs = node.GetAttributes();
			string str;

			// These scalar reads have no presence check, so each field takes whatever
			// PSConverter.ToNumber returns for its attribute and loses its constructor default.
			m_lifeTime = PSConverter.ToNumber(str = attrs["lifeTime"]);
			m_halfLife = PSConverter.ToNumber(str = attrs["halfLife"]);
			m_timeOffset = PSConverter.ToNumber(str = attrs["timeOffset"]);
			m_emitRate = PSConverter.ToNumber(str = attrs["emitRate"]);
			// Integer fields are parsed as a number first and then narrowed with ToInt, or with
			// ToUInt for trailLength.
			m_repeat = PSConverter.ToInt(PSConverter.ToNumber(str = attrs["repeat"]));

			m_velocity.CopyFromString(str = attrs["vel"]);
			m_acceleration.CopyFromString(str = attrs["accel"]);

			// Stored as a reciprocal of the input, which is first clamped to at least 0.01. An
			// attribute of 0.5 gives 2.0, while 0, a negative value or anything below 0.01 gives 1
			// / 0.01 = 100.
			m_dampening = 1.0 / _root.Math.max(0.01, PSConverter.ToNumber(str = attrs["dampening"]));

			m_angle = PSConverter.ToNumber(str = attrs["angle"]) * DEGREES_TO_RADIANS;
			m_angularVel = PSConverter.ToNumber(str = attrs["angularVel"]) * DEGREES_TO_RADIANS;
			m_angularAccel = PSConverter.ToNumber(str = attrs["angularAccel"]) * DEGREES_TO_RADIANS;

			m_randTime = PSConverter.ToNumber(str = attrs["randTime"]);

			m_randPos.CopyFromString(str = attrs["randPos"]);
			m_randVel.CopyFromString(str = attrs["randVel"]);
			// Unlike the fields above, each bound is assigned only when its raw attribute converts
			// to true through PSConverter.ToBoolean; otherwise the constructor range stays.
			// Angular bounds are converted to radians and radii are not.
			if (PSConverter.ToBoolean(str = attrs["randPosPhi0"])) m_randPosPhi0 = PSConverter.ToNumber(str) * DEGREES_TO_RADIANS;
			if (PSConverter.ToBoolean(str = attrs["randPosPhi1"])) m_randPosPhi1 = PSConverter.ToNumber(str) * DEGREES_TO_RADIANS;
			if (PSConverter.ToBoolean(str = attrs["randPosTheta0"])) m_randPosTheta0 = PSConverter.ToNumber(str) * DEGREES_TO_RADIANS;
			if (PSConverter.ToBoolean(str = attrs["randPosTheta1"])) m_randPosTheta1 = PSConverter.ToNumber(str) * DEGREES_TO_RADIANS;
			if (PSConverter.ToBoolean(str = attrs["randPosRadius0"])) m_randPosRadius0 = PSConverter.ToNumber(str);
			if (PSConverter.ToBoolean(str = attrs["randPosRadius1"])) m_randPosRadius1 = PSConverter.ToNumber(str);
			if (PSConverter.ToBoolean(str = attrs["randVelPhi0"])) m_randVelPhi0 = PSConverter.ToNumber(str) * DEGREES_TO_RADIANS;
			if (PSConverter.ToBoolean(str = attrs["randVelPhi1"])) m_randVelPhi1 = PSConverter.ToNumber(str) * DEGREES_TO_RADIANS;
			if (PSConverter.ToBoolean(str = attrs["randVelTheta0"])) m_randVelTheta0 = PSConverter.ToNumber(str) * DEGREES_TO_RADIANS;
			if (PSConverter.ToBoolean(str = attrs["randVelTheta1"])) m_randVelTheta1 = PSConverter.ToNumber(str) * DEGREES_TO_RADIANS;
			if (PSConverter.ToBoolean(str = attrs["randVelRadius0"])) m_randVelRadius0 = PSConverter.ToNumber(str);
			if (PSConverter.ToBoolean(str = attrs["randVelRadius1"])) m_randVelRadius1 = PSConverter.ToNumber(str);
			m_randAngle = PSConverter.ToNumber(str = attrs["randAngle"]) * DEGREES_TO_RADIANS;
			m_randAngularVel = PSConverter.ToNumber(str = attrs["randAngularVel"]) * DEGREES_TO_RADIANS;
			// randScale and randIntensity stay plain numbers, unlike randAngle and randAngularVel,
			// which are converted to radians.
			m_randScale = PSConverter.ToNumber(str = attrs["randScale"]);
			m_randColor.CopyFromString(str = attrs["randColor"]);
			m_randIntensity = PSConverter.ToNumber(str = attrs["randIntensity"]);

			m_trailLength = PSConverter.ToUInt(PSConverter.ToNumber(str = attrs["trailLength"]));
			m_trailTime = PSConverter.ToNumber(str = attrs["trailTime"]);

			// The XML attributes are named frameStart and frameRate, not animFrameStart or
			// animFrameRate.
			m_animFrameStart = PSConverter.ToInt(PSConverter.ToNumber(str = attrs["frameStart"]));
			m_animFrameRate = PSConverter.ToInt(PSConverter.ToNumber(str = attrs["frameRate"]));
		}
	}
}
