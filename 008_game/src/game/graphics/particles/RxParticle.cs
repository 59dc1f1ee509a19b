/*
 * Holds the starting state of one particle: position, velocity, angle, angular velocity and size,
 * plus three sets of time, scale and color marked by the suffixes 0, 1 and 2. The constructor
 * fills in neutral values, Copy overwrites one particle's data with another's, and Delete drops
 * the color objects. Copy writes into the color objects this particle already holds, so it must
 * not run on a particle that has been through Delete.
 */
using System;

using engine.math;

namespace game.graphics.particles
{
    using int8 = System.SByte;
    using uint8 = System.Byte;
    using int16 = System.Int16;
    using uint16 = System.UInt16;
    using int32 = System.Int32;
    using uint32 = System.UInt32;
    using int64 = System.Int64;
    using uint64 = System.UInt64;
    using @byte = System.Byte;
    using @sbyte = System.SByte;
    using @short = System.Int16;
    using @ushort = System.UInt16;
    using @int = System.Int32;
    using @uint = System.UInt32;
    using @long = System.Int64;
    using @ulong = System.UInt64;
    using @char = System.Char;
    using _root;

    #region AS3 Package Scope
    #endregion

    #region AS3 Interface Scope
    #endregion

    #region AS3 Class Scope
    public class RxParticle : _root.Object
    {
        #region AS3 Variable Scope
        public RxVector4 m_color0;
        public RxVector4 m_color1;
        public RxVector4 m_color2;
        /// <summary>
        /// Field initializers run before the constructor body, and the body replaces every one of
        /// these NaN values, so a newly built particle never shows NaN here.
        /// </summary>
        public double m_initPosX = double.NaN;
        public double m_initPosY = double.NaN;
        public double m_initPosZ = double.NaN;
        public double m_initVelX = double.NaN;
        public double m_initVelY = double.NaN;
        public double m_initVelZ = double.NaN;
        public double m_initAngle = double.NaN;
        public double m_initAngularVel = double.NaN;
        public double m_width = double.NaN;
        public double m_height = double.NaN;
        public double m_time0 = double.NaN;
        public double m_time1 = double.NaN;
        public double m_time2 = double.NaN;
        public double m_scale0 = double.NaN;
        public double m_scale1 = double.NaN;
        public double m_scale2 = double.NaN;
        #endregion

        #region AS3 Constructor
        public RxParticle()
        {
            m_initPosX = 0.0;
            m_initPosY = 0.0;
            m_initPosZ = 0.0;
            m_initVelX = 0.0;
            m_initVelY = 0.0;
            m_initVelZ = 0.0;
            m_initAngle = 0.0;
            m_initAngularVel = 0.0;
            m_width = 0.0;
            m_height = 0.0;
            m_time0 = 0.0;
            m_time1 = 0.0;
            m_time2 = 0.0;
            // Scales default to 1 rather than 0, unlike every other number set above.
            m_scale0 = 1;
            m_scale1 = 1;
            m_scale2 = 1;

            m_color0 = new RxVector4(1, 1, 1, 1);
            m_color1 = new RxVector4(1, 1, 1, 1);
            m_color2 = new RxVector4(1, 1, 1, 1);
        }
        #endregion

        #region Protected and Internal Methods
        /// <summary>
        /// Only the three color references are cleared; the numeric fields keep their values. After
        /// this, calling Copy on this particle throws a NullReferenceException at the m_color0.Copy
        /// call.
        /// </summary>
        public virtual void Delete()
        {
            m_color0 = null;
            m_color1 = null;
            m_color2 = null;
        }

        public virtual void Copy(RxParticle particle)
        {
            m_initPosX = particle.m_initPosX;
            m_initPosY = particle.m_initPosY;
            m_initPosZ = particle.m_initPosZ;
            m_initVelX = particle.m_initVelX;
            m_initVelY = particle.m_initVelY;
            m_initVelZ = particle.m_initVelZ;
            m_initAngle = particle.m_initAngle;
            m_initAngularVel = particle.m_initAngularVel;
            m_width = particle.m_width;
            m_height = particle.m_height;
            m_time0 = particle.m_time0;
            m_time1 = particle.m_time1;
            m_time2 = particle.m_time2;
            m_scale0 = particle.m_scale0;
            m_scale1 = particle.m_scale1;
            m_scale2 = particle.m_scale2;

            // Colors are passed to Copy on this particle's own RxVector4 objects rather than
            // assigned, so this particle keeps its own color references. If m_color0 is null the
            // call throws here, after all the scalars have already been written.
            m_color0.Copy(particle.m_color0);
            m_color1.Copy(particle.m_color1);
            m_color2.Copy(particle.m_color2);
        }
        #endregion

        #region Private Methods
        #endregion

        #region Event Handlers
        #endregion
    }
    #endregion

    #region AS3 Namespace Scope
    #endregion
}
