using System;
using System.Linq;
using PlayScript;
using PlayScript.Expando;
using PlayScript.BuiltIn;
using PlayScript.RegExp;
using PlayScript.DynamicRuntime;
using _root;
using Object = _root.Object;
using Math = _root.Math;

namespace engine
{
	namespace math
	{
		/// <summary>
		/// Produces gradient noise from a shuffled 256-entry permutation table; every lookup is
		/// masked to 0..255, so coordinates wrap over the given period.
		/// </summary>
		public unsafe class RxPerlinNoise : Object
		{
			private Vector<uint> m_permutationTable;
			private Vector<double> m_grad;
			/// <summary>
			/// Each instance shuffles with Math.random(), so two instances give different noise for
			/// the same inputs.
			/// </summary>
			public RxPerlinNoise()
			{
				/* We use the Fisher-Yates shuffle to create the permutation
				 * table. */
				Vector<System.UInt32> t = new Vector<System.UInt32>();
				// The source table starts as the identity 0..255 and shrinks by one each pass, so
				// every value is drawn exactly once.
				t.length = 256;
				int i;
				uint p;
				uint k;

				for (i = 0; i < 256; i++)
				{
					t[i] = (System.UInt32)i;
				}

				m_permutationTable = new Vector<uint>(256, true);

				for (i = 0; i < 256; i++)
				{
					// Math.random() is below 1, so p always lies in [0, length-1]; with 5 entries
					// left, 0.99 gives p = 4.
					p = (System.UInt32)(t.length * Math.random());
					k = t[p];
					m_permutationTable[i] = k;
					// The last entry moves into the drawn slot before the length drops, so nothing
					// left undrawn is lost.
					t[p] = t[t.length - 1];
					t.length = (System.UInt32)(t.length - 1);
				}

				/* Just for convenience for noise generation we allocate the
				 * maximum number of gradients. */
				m_grad = new Vector<double>(RxPerlinNoise.kMaxGradients, true);
			}

			/// <summary>
			/// Generate one dimentional noise with blending
			/// </summary>
			public virtual double Noise1D(double x, uint width)
			{
				// Flooring keeps the fraction passed to the curve in [0,1), also for negative x.
				int int0 = (int)Math.floor(x);
				double t = PerlinSCurve(x - int0);
				// Width is expected to be a power of two; width 64 gives mask 63, and any width
				// above 256 is clamped to the 256-entry table.
				uint mask = ((width - 1) & kPermutationMask);
				uint bits;
				int x0;
				uint i;
				uint j;
				double k;

				for (i = 0; i < 2; i++)
				{
					x0 = int0 + ((int)i & 1);
					bits = m_permutationTable[x0 & (int)mask];
					// Shifting left by one picks the first component of a 2-component gradient, so
					// 1D uses only 0, 1 or -1 as slope.
					j = ((bits & kGradientMask2D) << 1);
					k = s_gradients2D[j + 0];
					// Each corner contributes slope times offset, so the noise is zero at every
					// integer lattice point.
					m_grad[i] = (k * (x - x0));
				}

				return Lerp(m_grad[0], m_grad[1], t);
			}

			/// <summary>
			/// Generate two dimentional noise with blending
			/// </summary>
			public virtual double Noise2D(double x, double y, uint width, uint height)
			{
				int int0 = (int)Math.floor(x);
				int int1 = (int)Math.floor(y);
				double s = PerlinSCurve(x - int0);
				double t = PerlinSCurve(y - int1);
				uint mask0 = ((width - 1) & kPermutationMask);
				uint mask1 = ((height - 1) & kPermutationMask);
				uint i;
				int x0, y0;
				uint bits;
				uint j;
				double g0, g1;

				// Bit 0 of i picks the x corner and bit 1 the y corner, giving the order that the
				// nested Lerp below expects.
				for (i = 0; i < 4; i++)
				{
					x0 = int0 + ((int)i & 1);
					y0 = int1 + (((int)i >> 1) & 1);
					/* if using simple array instead of cyclic one, remove the masking and rely on
					 * the width and height to be odd (erasing the +1 and -1 terms resp.) */
					bits = m_permutationTable[y0 & (int)mask1];
					/* sum up the hash table index in the x axis */
					bits = m_permutationTable[(int)((bits + x0) & mask0)];
					j = ((bits & kGradientMask2D) << 1);
					g0 = s_gradients2D[j + 0];
					g1 = s_gradients2D[j + 1];
					m_grad[i] = (g0 * (x - x0) + g1 * (y - y0));
				}

				return Lerp(Lerp(m_grad[0], m_grad[1], s),
							Lerp(m_grad[2], m_grad[3], s), t);
			}

			/// <summary>
			/// Generate three dimentional noise with blending
			/// </summary>
			public virtual double Noise3D(double x, double y, double z, uint width, uint height, uint depth)
			{
				int int0 = (int)Math.floor(x);
				int int1 = (int)Math.floor(y);
				int int2 = (int)Math.floor(z);
				double s = PerlinSCurve(x - int0);
				double t = PerlinSCurve(y - int1);
				double r = PerlinSCurve(z - int2);
				uint mask0 = ((width - 1) & kPermutationMask);
				uint mask1 = ((height - 1) & kPermutationMask);
				uint mask2 = ((depth - 1) & kPermutationMask);
				int i;
				int x0, y0, z0;
				uint j;
				uint bits;
				double g0, g1, g2;

				// Bits 0, 1 and 2 of i select the x, y and z corner, so m_grad[0..7] match the
				// Lerp nesting below: x first, then y, then z.
				for (i = 0; i < 8; i++)
				{
					x0 = int0 + (i & 1);
					y0 = int1 + ((i >> 1) & 1);
					z0 = int2 + ((i >> 2) & 1);
					/* if using simple array instead of cyclic one, remove the masking and rely on
					 * the width, height and depth to be odd (erasing the +1 and -1 terms resp.) */
					bits = m_permutationTable[z0 & (int)mask2];
					/* sum up the table index in the y axis */
					bits = m_permutationTable[(int)((bits + y0) & mask1)];
					/* sum up the table index in the x axis */
					bits = m_permutationTable[(int)((bits + x0) & mask0)];
					// Stride 3 because each 3D gradient has three components; mask 15 picks one of
					// 16 entries, 48 values in all.
					j = ((bits & kGradientMask3D) * 3);
					g0 = s_gradients3D[j + 0];
					g1 = s_gradients3D[j + 1];
					g2 = s_gradients3D[j + 2];
					m_grad[i] = (g0 * (x - x0) + g1 * (y - y0) + g2 * (z - z0));
				}

				return Lerp(Lerp(Lerp(m_grad[0], m_grad[1], s),
								Lerp(m_grad[2], m_grad[3], s), t),
							Lerp(Lerp(m_grad[4], m_grad[5], s),
								Lerp(m_grad[6], m_grad[7], s), t), r);
			}

			/// <summary>
			/// Generate N octaves of one dimentional noise and their fractal sum. The configured startOctave can
			/// be negative to accomodate "super resolution" noise. The maximum sum is normalized to [-1, +1].
			/// </summary>
			public virtual double FractalSumNoise1D(double x, uint width = 256, int startOctave = -4, int numOctaves = 4)
			{
				double scale;

				if (startOctave >= 0)
				{
					// A start octave of 2 scales coordinates by 4 and widens the period to 4x,
					// keeping the wrap at the same world size.
					scale = (double)(1 << startOctave);
					width <<= startOctave;
				}
				else
				{
					scale = 1.0 / (double)(1 << -startOctave);
					// Negative start octaves shrink the period; width 64 at octave -2 becomes 16,
					// and a result under 1 makes the mask wrap to 255.
					width = (uint)((int)width >> -startOctave);
				}

				x *= scale;

				int m;
				double sum = 0.0;
				double _out = 1.0;

				// Each octave doubles frequency and period and halves weight: weights 1, 0.5,
				// 0.25... sum to under 2, so the total is not divided down.
				for (m = 0; m < numOctaves; m++)
				{
					double noise = Noise1D(x, width);

					sum += (_out * noise);
					x *= 2.0;
					width <<= 1;
					_out *= 0.5;
				}

				return sum;
			}

			/// <summary>
			/// Generate N octaves of two dimentional noise and their fractal sum. The configured startOctave can
			/// be negative to accomodate "super resolution" noise. The maximum sum is normalized to [-1, +1].
			/// </summary>
			public virtual double FractalSumNoise2D(double x, double y, uint width, uint height, int startOctave, int numOctaves)
			{
				double scale;

				if (startOctave >= 0)
				{
					scale = (double)(1 << startOctave);
					width <<= startOctave;
					height <<= startOctave;
				}
				else
				{
					scale = 1.0 / (double)(1 << -startOctave);
					width = (uint)((int)width >> -startOctave);
					height = (uint)((int)height >> -startOctave);
				}

				x *= scale;
				y *= scale;

				int m;
				double sum = 0.0;
				double _out = 1.0;

				for (m = 0; m < numOctaves; m++)
				{
					var noise = Noise2D(x, y, width, height);

					sum += (_out * noise);
					x *= 2.0;
					y *= 2.0;
					width <<= 1;
					height <<= 1;
					_out *= 0.5;
				}

				return sum;
			}

			/// <summary>
			/// Generate N octaves of three dimentional noise and their fractal sum. The configured startOctave can
			/// be negative to accomodate "super resolution" noise. The maximum sum is normalized to [-1, +1].
			/// </summary>
			public virtual double FractalSumNoise3D(double x, double y, double z,
												uint width, uint height, uint depth, int startOctave, int numOctaves)
			{
				double scale;

				if (startOctave >= 0)
				{
					scale = (double)(1 << startOctave);
					width <<= startOctave;
					height <<= startOctave;
					depth <<= startOctave;
				}
				else
				{
					scale = 1.0 / (double)(1 << -startOctave);
					width = (uint)((int)width >> -startOctave);
					height = (uint)((int)height >> -startOctave);
					depth = (uint)((int)depth >> -startOctave);
				}

				x *= scale;
				y *= scale;
				z *= scale;

				int n;
				double sum = 0.0;
				double _out = 1.0;

				for (n = 0; n < numOctaves; n++)
				{
					var noise = Noise3D(x, y, z, width, height, depth);

					sum += (_out * noise);
					x *= 2.0;
					y *= 2.0;
					z *= 2.0;
					width <<= 1;
					height <<= 1;
					depth <<= 1;
					_out *= 0.5;
				}

				return sum;
			}

			/// <summary>
			/// Blending is done with this function, default being s-curve.
			/// </summary>
			private double PerlinSCurve(double t)
			{
				double t2 = t*t;
				double t3 = t2*t;
				// 6t^5 - 15t^4 + 10t^3: 0 at t=0, 1 at t=1, with zero first and second derivatives
				// at both ends, so cells join smoothly.
				return t3*(6.0*t2 - 15.0*t + 10.0);
			}

			private double Lerp(double p0, double p1, double t)
			{
				return (1.0f-t)*p0 + t*p1;
			}

			/// <summary>
			/// vector type for convenience: 
			/// </summary>
			private static readonly Vector<double> s_gradients2D = Vector_fn.Vector<double>(new double[] {
			   0,  1,
			   0,  -1,
			   1,  0,
			   -1,  0,
			});

			/// <summary>
			/// vector type for convenience:
			/// Gradient set is from Ken Perlin's proposed improved noise with
			/// 12 gradient vectors taken to the edges
			/// of a tetraeder, padded to 16 entries.
			/// </summary>
			private static readonly Vector<double> s_gradients3D = Vector_fn.Vector<double>(new double[] {
				0, 1, 1,
				0, -1, 1,
				0, 1, -1,
				0, -1, -1,
				1, 0, 1,
				-1, 0, 1,
				1, 0, -1,
				-1, 0, -1,
				1, 1, 0,
				-1, 1, 0,
				1, -1, 0,
				-1, -1, 0,
				1, 1, 0,
				-1, 1, 0,
				0, -1, 1,
				0, -1, -1
			});


			/// <summary>
			/// Gradient lookup for the permutated table index. Can be one of [0..15].
			/// </summary>
			private const uint kGradientMask3D = 15;

			/// <summary>
			/// Gradient lookup for the permutated table index. Can be one of [0..3].
			/// </summary>
			private const uint kGradientMask2D = 3;

			/// <summary>
			/// Permutation table index for fast lookup. Must be power of two, and small enough to guarantee a nice shuffle.
			/// </summary>
			private const uint kPermutationMask = 255;

			/// <summary>
			/// Maximum number of gradients regardless of the noise dimension. Needed to allocate temporary gradient results.
			/// </summary>
			private const int kMaxGradients = 8;
				
		}
	}
}
