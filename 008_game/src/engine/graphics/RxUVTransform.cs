/*
 * Holds a texture-coordinate transform as seven numbers and turns it into a 4x4 matrix: a U/V
 * pre-translation, a rotation, a U/V scale and a U/V post-translation. Values come in through the
 * setters, through string parsers that read comma-separated pairs, through Copy, or through Lerp,
 * which blends two transforms into a third. FillMatrix4x4 then writes the components into a
 * caller-owned matrix in a fixed order. The constructor calls Identity, so every instance starts
 * as the identity transform.
 */
using _root;
using engine.core;
using engine.math;
using PlayScript.DynamicRuntime;
using System.Runtime.CompilerServices;

namespace engine.graphics
{
    public class RxUVTransform : Object
    {
        public RxUVTransform()
        : base()
        {
            // This runs after the NaN field initializers, so a new instance never exposes NaN
            // components.
            Identity();
        }

        /// <summary>
        /// Blends every component linearly and does not clamp t, so a t outside 0..1 extrapolates.
        /// For example, scaleU values of 1 and 3 at t = 0.25 give 1 + (3 - 1) * 0.25 = 1.5. Each
        /// line reads both sources for its component before writing that component, so dst may be
        /// the same object as src0 or src1. The rotation is blended as a plain number and the angle
        /// is not wrapped.
        /// </summary>
        public static void Lerp(RxUVTransform dst, RxUVTransform src0, RxUVTransform src1, double t)
        {
            dst.m_preTransU = src0.m_preTransU + (src1.m_preTransU - src0.m_preTransU) * t;
            dst.m_preTransV = src0.m_preTransV + (src1.m_preTransV - src0.m_preTransV) * t;
            dst.m_rotateUV = src0.m_rotateUV + (src1.m_rotateUV - src0.m_rotateUV) * t;
            dst.m_scaleU = src0.m_scaleU + (src1.m_scaleU - src0.m_scaleU) * t;
            dst.m_scaleV = src0.m_scaleV + (src1.m_scaleV - src0.m_scaleV) * t;
            dst.m_postTransU = src0.m_postTransU + (src1.m_postTransU - src0.m_postTransU) * t;
            dst.m_postTransV = src0.m_postTransV + (src1.m_postTransV - src0.m_postTransV) * t;
        }

        [InlineAttribute]
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual void Identity()
        {
            m_preTransU = 0.0;
            m_preTransV = 0.0;
            m_rotateUV = 0.0;
            m_scaleU = 1.0;
            m_scaleV = 1.0;
            m_postTransU = 0.0;
            m_postTransV = 0.0;
        }

        /// <summary>
        /// A null source resets this transform to identity rather than keeping the old values.
        /// </summary>
        public virtual void Copy(RxUVTransform uvTransform)
        {
            if (uvTransform != null)
            {
                m_preTransU = uvTransform.m_preTransU;
                m_preTransV = uvTransform.m_preTransV;
                m_rotateUV = uvTransform.m_rotateUV;
                m_scaleU = uvTransform.m_scaleU;
                m_scaleV = uvTransform.m_scaleV;
                m_postTransU = uvTransform.m_postTransU;
                m_postTransV = uvTransform.m_postTransV;
            }
            else
            {
                Identity();
            }
        }

        /// <summary>
        /// Expects "u,v". The split limit of 2 caps the result at two pieces, so any values after
        /// the second are dropped. A string with no comma yields one piece and leaves both
        /// components unchanged, and empty input also changes nothing.
        /// </summary>
        public virtual void CopyPreTranslateFromString(string str)
        {
            if (PSConverter.ToBoolean(str) && String.get_length(str) > 0)
            {
                Array vals = String.split(str, (object)",", 2);
                if (vals.length == 2)
                {
                    m_preTransU = PSConverter.ToNumber((object)vals[0]);
                    m_preTransV = PSConverter.ToNumber((object)vals[1]);
                }
            }
        }

        /// <summary>
        /// Reads the whole string as one number for the rotation; empty input leaves the rotation
        /// unchanged.
        /// </summary>
        [InlineAttribute]
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual void CopyRotateFromString(string str)
        {
            if (PSConverter.ToBoolean(str) && String.get_length(str) > 0)
            {
			    m_rotateUV = PSConverter.ToNumber(str);
            }
        }

        /// <summary>
        /// Parses "u,v" the same way as CopyPreTranslateFromString, but into the scale; input that
        /// does not split into two pieces keeps the current scale.
        /// </summary>
        public virtual void CopyScaleFromString(string str)
        {
            if (PSConverter.ToBoolean(str) && String.get_length(str) > 0)
            {
                Array vals = String.split(str, (object)",", 2);
                if (vals.length == 2)
                {
                    m_scaleU = PSConverter.ToNumber((object)vals[0]);
                    m_scaleV = PSConverter.ToNumber((object)vals[1]);
                }
            }
        }

        public virtual void CopyPostTranslateFromString(string str)
        {
            if (PSConverter.ToBoolean(str) && String.get_length(str) > 0)
            {
                Array vals = String.split(str, (object)",", 2);
                if (vals.length == 2)
                {
                    m_postTransU = PSConverter.ToNumber((object)vals[0]);
                    m_postTransV = PSConverter.ToNumber((object)vals[1]);
                }
            }
        }

        [InlineAttribute]
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual void SetPreTranslate(double du, double dv)
        {
            m_preTransU = du;
            m_preTransV = dv;
        }

        [InlineAttribute]
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual void SetRotate(double radians)
        {
            m_rotateUV = radians;
        }

        [InlineAttribute]
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual void SetScale(double uScale, double vScale)
        {
            m_scaleU = uScale;
            m_scaleV = vScale;
        }

        [InlineAttribute]
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual void SetPostTranslate(double du, double dv)
        {
            m_postTransU = du;
            m_postTransV = dv;
        }

        [InlineAttribute]
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual double GetPreTransU()
        {
            return m_preTransU;
        }

        [InlineAttribute]
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual double GetPreTransV()
        {
            return m_preTransV;
        }

        [InlineAttribute]
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual double GetRotateUV()
        {
            return m_rotateUV;
        }

        [InlineAttribute]
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual double GetScaleU()
        {
            return m_scaleU;
        }

        [InlineAttribute]
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual double GetScaleV()
        {
            return m_scaleV;
        }

        [InlineAttribute]
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual double GetPostTransU()
        {
            return m_postTransU;
        }

        [InlineAttribute]
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual double GetPostTransV()
        {
            return m_postTransV;
        }

        /// <summary>
        /// Builds the matrix in a fixed sequence: Translate with the pre-translation, then
        /// PostMulRotateZ, PostMulScale with a Z scale of 1, and PostMulTranslate with the
        /// post-translation. Matrix products do not commute, so reordering these calls changes the
        /// result. Z stays zero in both translations, so only U and V move.
        /// </summary>
        public virtual void FillMatrix4x4(RxMatrix4x4 mat)
        {
            mat.Translate(m_preTransU, m_preTransV, 0.0);
            mat.PostMulRotateZ(m_rotateUV);
            mat.PostMulScale(m_scaleU, m_scaleV, 1.0);
            mat.PostMulTranslate(m_postTransU, m_postTransV, 0.0);
        }

        private double m_preTransU = double.NaN;
        private double m_preTransV = double.NaN;
        private double m_rotateUV = double.NaN;
        private double m_scaleU = double.NaN;
        private double m_scaleV = double.NaN;
        private double m_postTransU = double.NaN;
        private double m_postTransV = double.NaN;
    } // class RxUVTransform
} // namespace engine.graphics
