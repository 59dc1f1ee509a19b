/*
 * Finds the first ColorMatrixFilter in the target's filters list, or adds a new one that holds the
 * start matrix. It builds the end matrix by chaining brightness, contrast, saturation and hue
 * matrices onto the identity. Each SetRatio call blends all 20 entries linearly and writes the
 * filters list back. Concat, ToMatrix and ToArray chain the matrices and convert between
 * double[20] and runtime Arrays. OnInitTween must succeed before SetRatio runs, because SetRatio
 * reads m_filter, m_start and m_end.
 */
using System;
using _root;
using flash.filters;
using PlayScript.DynamicRuntime;
using Array = _root.Array;

namespace engine.tween.plugins
{
	/// <summary>
	/// colorMatrixFilter: tweens a ColorMatrixFilter in the target's filters list from its
	/// current matrix (identity when the target has none yet) to the matrix described by the
	/// value: brightness (1 normal, 2 much brighter), contrast (1 normal), saturation (1 normal, 0
	/// grey) and hue (degrees), applied in that order to the identity. With remove set, the
	/// filter is taken off when the tween ends. Matrices are 4 rows of 5 (the fifth column is the
	/// offset, in 0..255 units).
	/// </summary>
	public class ColorMatrixFilterPlugin : TweenPlugin
	{
		/// <summary>
		/// Luminance weights for red, green and blue; they add up to exactly 1.
		/// </summary>
		private const double LUM_R = 0.212671;
		private const double LUM_G = 0.715160;
		private const double LUM_B = 0.072169;

		/// <summary>
		/// Shared by every instance, so it is always cloned before any entry is changed.
		/// </summary>
		private static readonly double[] s_identity =
		{
			1, 0, 0, 0, 0,
			0, 1, 0, 0, 0,
			0, 0, 1, 0, 0,
			0, 0, 0, 1, 0
		};

		private ColorMatrixFilter m_filter;
		/// <summary>
		/// Fixed at 20 entries and filled by copying, never replaced.
		/// </summary>
		private readonly double[] m_start = new double[20];
		private double[] m_end;
		private bool m_remove;

		public ColorMatrixFilterPlugin() : base()
		{
		}

		public override bool OnInitTween(object target, object value, Tween tween)
		{
			m_target = target;
			// False means the tween gets nothing to drive, for example when the target has no
			// filters property.
			if (value == null || !PlayScript.Dynamic.hasOwnProperty(target, "filters"))
			{
				return false;
			}
			Array filters = PlayScript.Dynamic.GetMember(target, "filters") as Array;
			if (filters != null)
			{
				// Only the first colour-matrix filter is used; any later ones are left alone.
				for (int i = 0; i < (int)filters.length; i++)
				{
					ColorMatrixFilter existing = filters[i] as ColorMatrixFilter;
					if (existing != null)
					{
						m_filter = existing;
						break;
					}
				}
			}
			// ToMatrix pads a short matrix with identity entries, so m_start always has 20 valid
			// values.
			double[] current = m_filter != null ? ToMatrix(m_filter.matrix) : (double[])s_identity.Clone();
			System.Array.Copy(current, m_start, 20);

			// Each Concat puts the new matrix in front, so brightness is applied first and hue
			// last; brightness 1.5 alone gives an offset of 50 in each colour row.
			double[] end = (double[])s_identity.Clone();
			object brightness = TweenCore.GetVar(value, "brightness");
			if (brightness != null)
			{
				end = Concat(BrightnessMatrix(PSConverter.ToNumber(brightness)), end);
			}
			object contrast = TweenCore.GetVar(value, "contrast");
			if (contrast != null)
			{
				end = Concat(ContrastMatrix(PSConverter.ToNumber(contrast)), end);
			}
			object saturation = TweenCore.GetVar(value, "saturation");
			if (saturation != null)
			{
				end = Concat(SaturationMatrix(PSConverter.ToNumber(saturation)), end);
			}
			object hue = TweenCore.GetVar(value, "hue");
			if (hue != null)
			{
				end = Concat(HueMatrix(PSConverter.ToNumber(hue)), end);
			}
			m_end = end;
			m_remove = PSConverter.ToBoolean(TweenCore.GetVar(value, "remove"));

			// A new filter starts at m_start, the identity, so nothing changes visibly at ratio 0.
			if (m_filter == null)
			{
				m_filter = new ColorMatrixFilter(ToArray(m_start));
				if (filters == null)
				{
					filters = Array_fn.Array();
				}
				filters.push(m_filter);
				PlayScript.Dynamic.SetMember(target, "filters", filters);
			}
			// Listed under the entry name so a later colorMatrixFilter tween of the same target
			// can take this over.
			m_overwriteProps.Add("colorMatrixFilter");
			return true;
		}

		public override void SetRatio(double ratio)
		{
			double[] matrix = new double[20];
			for (int i = 0; i < 20; i++)
			{
				// Ratios outside 0..1, as from Back or Elastic easing, extrapolate past either
				// matrix.
				matrix[i] = m_start[i] + (m_end[i] - m_start[i]) * ratio;
			}
			m_filter.matrix = ToArray(matrix);

			// The list is written back so the target notices the change.
			Array filters = PlayScript.Dynamic.GetMember(m_target, "filters") as Array;
			if (filters == null)
			{
				return;
			}
			int index = filters.indexOf(m_filter, 0);
			// The filter is taken out only once the ratio reaches 1 with remove set; otherwise it
			// is put back if something else removed it.
			if (m_remove && ratio >= 1)
			{
				if (index != -1)
				{
					filters.splice(index, 1);
				}
			}
			else if (index == -1)
			{
				filters.push(m_filter);
			}
			PlayScript.Dynamic.SetMember(m_target, "filters", filters);
		}

		/// <summary>
		/// Returns the colour matrix m with its hue rotated by n degrees (luminance kept).
		/// </summary>
		public static Array setHue(Array m, double n)
		{
			// NaN returns the same m, not a copy.
			if (double.IsNaN(n))
			{
				return m;
			}
			return ToArray(Concat(HueMatrix(n), ToMatrix(m)));
		}

		private static double[] BrightnessMatrix(double n)
		{
			// n 2 adds 100 to each colour channel, n 1 adds 0, and n 0 subtracts 100.
			double offset = n * 100 - 100;
			return new double[]
			{
				1, 0, 0, 0, offset,
				0, 1, 0, 0, offset,
				0, 0, 1, 0, offset,
				0, 0, 0, 1, 0
			};
		}

		private static double[] ContrastMatrix(double n)
		{
			// Mid-grey stays fixed: with n 2, 128 becomes 2·128 − 128 = 128.
			double offset = 128 * (1 - n);
			return new double[]
			{
				n, 0, 0, 0, offset,
				0, n, 0, 0, offset,
				0, 0, n, 0, offset,
				0, 0, 0, 1, 0
			};
		}

		private static double[] SaturationMatrix(double n)
		{
			// n 0 gives every colour row the same luminance weights, which makes the output grey;
			// n 1 gives the identity.
			double inverse = 1 - n;
			double r = inverse * LUM_R;
			double g = inverse * LUM_G;
			double b = inverse * LUM_B;
			return new double[]
			{
				r + n, g, b, 0, 0,
				r, g + n, b, 0, 0,
				r, g, b + n, 0, 0,
				0, 0, 0, 1, 0
			};
		}

		private static double[] HueMatrix(double degrees)
		{
			// At 0 degrees c is 1 and s is 0, so each row reduces to the identity.
			double angle = degrees * System.Math.PI / 180;
			double c = System.Math.Cos(angle);
			double s = System.Math.Sin(angle);
			return new double[]
			{
				LUM_R + c * (1 - LUM_R) + s * (-LUM_R), LUM_G + c * (-LUM_G) + s * (-LUM_G), LUM_B + c * (-LUM_B) + s * (1 - LUM_B), 0, 0,
				LUM_R + c * (-LUM_R) + s * 0.143, LUM_G + c * (1 - LUM_G) + s * 0.140, LUM_B + c * (-LUM_B) + s * (-0.283), 0, 0,
				LUM_R + c * (-LUM_R) + s * (-(1 - LUM_R)), LUM_G + c * (-LUM_G) + s * LUM_G, LUM_B + c * (1 - LUM_B) + s * LUM_B, 0, 0,
				0, 0, 0, 1, 0
			};
		}

		/// <summary>
		/// The matrix that applies b first, then a.
		/// </summary>
		private static double[] Concat(double[] a, double[] b)
		{
			double[] result = new double[20];
			for (int row = 0; row < 4; row++)
			{
				for (int col = 0; col < 5; col++)
				{
					// The rows are treated as 5 by 5 with an implicit last row of 0 0 0 0 1, so
					// a's offset is added once to its product with b's offsets.
					double sum = col == 4 ? a[row * 5 + 4] : 0;
					for (int k = 0; k < 4; k++)
					{
						sum += a[row * 5 + k] * b[k * 5 + col];
					}
					result[row * 5 + col] = sum;
				}
			}
			return result;
		}

		private static double[] ToMatrix(Array m)
		{
			double[] matrix = (double[])s_identity.Clone();
			if (m != null)
			{
				// Entries past 20 are ignored.
				int count = System.Math.Min(20, (int)m.length);
				for (int i = 0; i < count; i++)
				{
					matrix[i] = PSConverter.ToNumber(m[i]);
				}
			}
			return matrix;
		}

		private static Array ToArray(double[] matrix)
		{
			Array array = Array_fn.Array();
			for (int i = 0; i < matrix.Length; i++)
			{
				array.push(matrix[i]);
			}
			return array;
		}
	}
}
