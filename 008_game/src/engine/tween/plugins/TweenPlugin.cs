using System;
using System.Collections.Generic;
using System.Globalization;
using _root;
using engine.math;
using flash.geom;
using PlayScript.DynamicRuntime;

namespace engine.tween.plugins
{
	/// <summary>
	/// Handles a vars entry of a tween that is not a plain number property. OnInitTween reads the
	/// start state when the tween starts (false when there is nothing to do); SetRatio draws the
	/// state at a ratio between 0 (start) and 1 (end). The plugin names the target properties it
	/// drives, so a later tween of the same target can take them over.
	/// </summary>
	public abstract class TweenPlugin : _root.Object
	{
		internal readonly List<string> m_overwriteProps = new List<string>();
		protected object m_target;

		protected TweenPlugin() : base()
		{
		}

		internal List<string> OverwriteProps
		{
			get { return m_overwriteProps; }
		}

		public abstract bool OnInitTween(object target, object value, Tween tween);

		public abstract void SetRatio(double ratio);

		/// <summary>
		/// Stops driving the named properties; true when the plugin has nothing left to drive.
		/// </summary>
		internal virtual bool KillProps(List<string> names)
		{
			m_overwriteProps.RemoveAll(delegate(string name) { return names.Contains(name); });
			return m_overwriteProps.Count == 0;
		}

		protected bool Drives(string name)
		{
			return m_overwriteProps.Contains(name);
		}

		/// <summary>
		/// The plugin for a vars entry name, or null for a plain property.
		/// </summary>
		internal static TweenPlugin Create(string name)
		{
			switch (name)
			{
				case "autoAlpha":
					return new AutoAlphaPlugin();
				case "visible":
					return new VisiblePlugin();
				case "scale":
					return new ScalePlugin();
				case "colorMatrixFilter":
					return new ColorMatrixFilterPlugin();
				case "colorTransform":
					return new ColorTransformPlugin();
				case "transformMatrix":
					return new TransformMatrixPlugin();
				case "transformOrigin":
					return new TransformOriginPlugin();
				case "glowFilter":
				case "dropShadowFilter":
				case "blurFilter":
				case "bevelFilter":
					return new UnrenderedFilterPlugin();
				default:
					return null;
			}
		}

		/// <summary>
		/// A number, or a string holding one (a relative value).
		/// </summary>
		internal static bool TryGetNumber(object value, out double number)
		{
			number = 0;
			if (value == null || value is bool)
			{
				return false;
			}
			string text = value as string;
			if (text != null)
			{
				return double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
			}
			if (value is double || value is float || value is int || value is uint || value is long || value is ulong ||
				value is short || value is ushort || value is byte || value is sbyte || value is decimal)
			{
				number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				return true;
			}
			return false;
		}

		/// <summary>
		/// The end value of an entry: a number as it is, a numeric string as an offset from start.
		/// Anything else keeps start.
		/// </summary>
		protected static double EndValue(double start, object value)
		{
			double number;
			if (!TryGetNumber(value, out number))
			{
				return start;
			}
			return value is string ? start + number : number;
		}

		protected static double GetNumber(object target, string name)
		{
			return PSConverter.ToNumber(PlayScript.Dynamic.GetMember(target, name));
		}

		protected static void SetNumber(object target, string name, double value)
		{
			PlayScript.Dynamic.SetMember(target, name, value);
		}
	}

	/// <summary>
	/// autoAlpha: tweens alpha and hides the target (visible false) whenever alpha is 0.
	/// </summary>
	internal class AutoAlphaPlugin : TweenPlugin
	{
		private double m_start;
		private double m_change;

		public override bool OnInitTween(object target, object value, Tween tween)
		{
			m_target = target;
			m_start = GetNumber(target, "alpha");
			m_change = EndValue(m_start, value) - m_start;
			m_overwriteProps.Add("alpha");
			m_overwriteProps.Add("visible");
			return true;
		}

		public override void SetRatio(double ratio)
		{
			double alpha = m_start + m_change * ratio;
			if (Drives("alpha"))
			{
				SetNumber(m_target, "alpha", alpha);
			}
			if (Drives("visible"))
			{
				PlayScript.Dynamic.SetMember(m_target, "visible", alpha != 0);
			}
		}
	}

	/// <summary>
	/// visible: the target keeps its visibility while the tween runs and takes the new one when
	/// the tween ends.
	/// </summary>
	internal class VisiblePlugin : TweenPlugin
	{
		private bool m_initial;
		private bool m_visible;

		public override bool OnInitTween(object target, object value, Tween tween)
		{
			m_target = target;
			m_initial = PSConverter.ToBoolean(PlayScript.Dynamic.GetMember(target, "visible"));
			m_visible = PSConverter.ToBoolean(value);
			m_overwriteProps.Add("visible");
			return true;
		}

		public override void SetRatio(double ratio)
		{
			PlayScript.Dynamic.SetMember(m_target, "visible", ratio >= 1 ? m_visible : m_initial);
		}
	}

	/// <summary>
	/// scale: tweens scaleX and scaleY to the same value.
	/// </summary>
	internal class ScalePlugin : TweenPlugin
	{
		private double m_startX;
		private double m_changeX;
		private double m_startY;
		private double m_changeY;

		public override bool OnInitTween(object target, object value, Tween tween)
		{
			m_target = target;
			m_startX = GetNumber(target, "scaleX");
			m_changeX = EndValue(m_startX, value) - m_startX;
			m_startY = GetNumber(target, "scaleY");
			m_changeY = EndValue(m_startY, value) - m_startY;
			m_overwriteProps.Add("scaleX");
			m_overwriteProps.Add("scaleY");
			return true;
		}

		public override void SetRatio(double ratio)
		{
			if (Drives("scaleX"))
			{
				SetNumber(m_target, "scaleX", m_startX + m_changeX * ratio);
			}
			if (Drives("scaleY"))
			{
				SetNumber(m_target, "scaleY", m_startY + m_changeY * ratio);
			}
		}
	}

	/// <summary>
	/// colorTransform: tweens target.transform.colorTransform. The value may give tint (a
	/// 0xRRGGBB colour) with tintAmount (0 to 1, default 1), brightness (0 black, 1 normal, 2
	/// white), or any of the eight multipliers and offsets of a ColorTransform.
	/// </summary>
	internal class ColorTransformPlugin : TweenPlugin
	{
		private static readonly string[] s_names =
		{
			"redMultiplier", "greenMultiplier", "blueMultiplier", "alphaMultiplier",
			"redOffset", "greenOffset", "blueOffset", "alphaOffset"
		};

		private Transform m_transform;
		private readonly double[] m_start = new double[8];
		private readonly double[] m_end = new double[8];

		public override bool OnInitTween(object target, object value, Tween tween)
		{
			m_target = target;
			m_transform = PlayScript.Dynamic.GetMember(target, "transform") as Transform;
			if (m_transform == null || value == null)
			{
				return false;
			}
			ColorTransform current = m_transform.colorTransform;
			if (current == null)
			{
				current = new ColorTransform(1, 1, 1, 1, 0, 0, 0, 0);
			}
			m_start[0] = current.redMultiplier;
			m_start[1] = current.greenMultiplier;
			m_start[2] = current.blueMultiplier;
			m_start[3] = current.alphaMultiplier;
			m_start[4] = current.redOffset;
			m_start[5] = current.greenOffset;
			m_start[6] = current.blueOffset;
			m_start[7] = current.alphaOffset;
			System.Array.Copy(m_start, m_end, 8);

			object tint = TweenCore.GetVar(value, "tint");
			if (tint != null)
			{
				uint color = PSConverter.ToUInt(tint);
				double amount = TweenCore.HasVar(value, "tintAmount") ? PSConverter.ToNumber(TweenCore.GetVar(value, "tintAmount")) : 1;
				m_end[0] = m_end[1] = m_end[2] = 1 - amount;
				m_end[4] = ((color >> 16) & 0xFF) * amount;
				m_end[5] = ((color >> 8) & 0xFF) * amount;
				m_end[6] = (color & 0xFF) * amount;
			}
			object brightness = TweenCore.GetVar(value, "brightness");
			if (brightness != null)
			{
				double level = PSConverter.ToNumber(brightness);
				double offset = level > 1 ? (level - 1) * 255 : 0;
				double multiplier = level > 1 ? 2 - level : level;
				m_end[0] = m_end[1] = m_end[2] = multiplier;
				m_end[4] = m_end[5] = m_end[6] = offset;
			}
			for (int i = 0; i < 8; i++)
			{
				object direct = TweenCore.GetVar(value, s_names[i]);
				if (direct != null)
				{
					m_end[i] = EndValue(m_start[i], direct);
				}
			}
			m_overwriteProps.Add("colorTransform");
			return true;
		}

		public override void SetRatio(double ratio)
		{
			double[] v = new double[8];
			for (int i = 0; i < 8; i++)
			{
				v[i] = m_start[i] + (m_end[i] - m_start[i]) * ratio;
			}
			m_transform.colorTransform = new ColorTransform(v[0], v[1], v[2], v[3], v[4], v[5], v[6], v[7]);
		}
	}

	/// <summary>
	/// transformMatrix: tweens the 2D matrix of a UI element (target.matrix) to the values tx,
	/// ty, a, b, c and d of the value; missing ones keep their current value.
	/// </summary>
	internal class TransformMatrixPlugin : TweenPlugin
	{
		private static readonly string[] s_names = { "a", "b", "c", "d", "tx", "ty" };

		private readonly double[] m_start = new double[6];
		private readonly double[] m_end = new double[6];

		public override bool OnInitTween(object target, object value, Tween tween)
		{
			m_target = target;
			RxMatrix2D matrix = PlayScript.Dynamic.GetMember(target, "matrix") as RxMatrix2D;
			if (matrix == null || value == null)
			{
				return false;
			}
			m_start[0] = matrix.a;
			m_start[1] = matrix.b;
			m_start[2] = matrix.c;
			m_start[3] = matrix.d;
			m_start[4] = matrix.x;
			m_start[5] = matrix.y;
			for (int i = 0; i < 6; i++)
			{
				object entry = TweenCore.GetVar(value, s_names[i]);
				m_end[i] = entry != null ? EndValue(m_start[i], entry) : m_start[i];
			}
			m_overwriteProps.Add("transformMatrix");
			return true;
		}

		public override void SetRatio(double ratio)
		{
			RxMatrix2D matrix = new RxMatrix2D();
			matrix.SetTo(m_start[0] + (m_end[0] - m_start[0]) * ratio,
			             m_start[1] + (m_end[1] - m_start[1]) * ratio,
			             m_start[2] + (m_end[2] - m_start[2]) * ratio,
			             m_start[3] + (m_end[3] - m_start[3]) * ratio,
			             m_start[4] + (m_end[4] - m_start[4]) * ratio,
			             m_start[5] + (m_end[5] - m_start[5]) * ratio);
			PlayScript.Dynamic.SetMember(m_target, "matrix", matrix);
		}
	}

	/// <summary>
	/// transformOrigin: moves the point the target scales and rotates about, given as
	/// percentages of its size ("50%50%" or "50% 50%" is the centre). It is set when the tween
	/// starts; nothing is tweened.
	/// </summary>
	internal class TransformOriginPlugin : TweenPlugin
	{
		public override bool OnInitTween(object target, object value, Tween tween)
		{
			string text = PSConverter.ToString(value);
			if (text == null)
			{
				return false;
			}
			string[] parts = text.Split(new char[] { '%', ' ' }, StringSplitOptions.RemoveEmptyEntries);
			double px;
			double py;
			if (parts.Length < 2 || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out px) ||
				!double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out py))
			{
				return false;
			}
			double width = GetNumber(target, "width");
			double height = GetNumber(target, "height");
			SetNumber(target, "transformCenterX", width * px / 100);
			SetNumber(target, "transformCenterY", height * py / 100);
			return false;
		}

		public override void SetRatio(double ratio)
		{
		}
	}

	/// <summary>
	/// glowFilter, dropShadowFilter and the like: the 3D user interface draws only colour-matrix
	/// filters, so these entries have nothing to tween.
	/// </summary>
	internal class UnrenderedFilterPlugin : TweenPlugin
	{
		public override bool OnInitTween(object target, object value, Tween tween)
		{
			return false;
		}

		public override void SetRatio(double ratio)
		{
		}
	}
}
