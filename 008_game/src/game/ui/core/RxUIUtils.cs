/*
 * Static UI helpers share no state, apart from a reused mouse Point and the saved post-effect
 * values. They map rectangles between display objects, build asset URLs by screen density, split
 * atlas and base paths from those URLs, and dump or count display trees. SetLowHealthPostFX is
 * meant to be called each frame with the health ratio. It pulses a red vignette over time and, at
 * zero health, saves then overrides the bloom and colour settings until health returns.
 */
using _root;
using flash.display;
using flash.geom;

using engine.core;
using engine.math;
using game.ui.core;

using flash.utils;
using game.ui3d.core;
using game.graphics.away3d;
using game.graphics;

namespace game.ui.core
{
	public class RxUIUtils : Object
	{
		static Point s_stageMousePoint;
		static PlayScript.DynamicRuntime.PSGetIndex s_getIndex = new PlayScript.DynamicRuntime.PSGetIndex();
		
		public RxUIUtils()
		{}
		
		/// <summary>
		/// Changes and returns the rect passed in. Only the two corners are mapped, so with
		/// rotation the result spans those two points rather than the true bounds.
		/// </summary>
		public static Rectangle TranslateRectToCoordinateSpace(Rectangle rect, DisplayObject srcCoordinateSpace, DisplayObject targetCoordinateSpace)
		{
			// Translate the rectangle from the src coordinate space to the target coordinate space
			Point srcTopLeft = rect.topLeft;
			Point srcBottomRight = rect.bottomRight;
		
			Point srcToTargetTopLeft = targetCoordinateSpace.globalToLocal(srcCoordinateSpace.localToGlobal(srcTopLeft));
			Point srcToTargetBottomRight = targetCoordinateSpace.globalToLocal(srcCoordinateSpace.localToGlobal(srcBottomRight));
			
			rect.topLeft = srcToTargetTopLeft;
			rect.width = srcToTargetBottomRight.x - srcToTargetTopLeft.x;
			rect.height = srcToTargetBottomRight.y - srcToTargetTopLeft.y;

			return rect;
		}
		
		[Inline]
		public static bool IsClipRectValid(Rectangle rect)
		{
			return rect != null && rect.width > 0 && rect.height > 0;
		}
		
		/// <summary>
		/// For example, "cursors/a.png" gives "ui/images/lo_res/cursors/a.png"; null or empty input
		/// gives null.
		/// </summary>
		public static string GetUrlPath(string url, bool supportsHiRes = false, bool is3d = false)
		{
			if (url == null || url.Length == 0)
			{
				return null;
			}
			if (is3d)
			{
				return "ui/pngs/" + GetUrlDPIPrefix(supportsHiRes) + url;
			}
			
			return "ui/images/" + GetUrlDPIPrefix(supportsHiRes) + url;
		}

		[Inline]
		public static string GetUrlDPIPrefix(bool supportsHiRes)
		{
			if (supportsHiRes && RxScreenDPI.IsHiRes())
			{
				return "hi_res/";
			}
			return "lo_res/";
		}
	
		public static string ExtractAtlasIdentifier(string url)
		{
			// The greedy ".+" runs up to the last dot, so "ui/images/hi_res/icons/b.png" yields
			// "hi_res/icons/b".
			Array matches = String.match(url, new RegExp("((lo_res|hi_res)\\/.+)\\.", ""));
			if (matches != null)
			{
				return matches[1] as string;
			}
			return null;
		}
	
		public static string ExtractBasePath(string url)
		{
			int index = String.indexOf(url, "hi_res/", 0);
			if (index == -1)
			{
				index = String.indexOf(url, "lo_res/", 0);
			}
			// 7 is the length of "hi_res/" and "lo_res/". If neither is found, index stays -1 and
			// the substring starts at 6.
			return String.substr(url, index + 7, int.MaxValue);
		}

		/// <summary>
		/// Walks depth-first and indents two spaces per level. Only properties the object owns are
		/// printed.
		/// </summary>
		public static void TraceDisplayTree(DisplayObject root, Array props = null, string prefix = "")
		{
			string traceString = prefix + root.name;
			if (props != null)
			{
				traceString += ":";
				foreach (string prop in props)
				{
					if (root.hasOwnProperty(prop))
					{
						traceString += " " + prop + ": " + s_getIndex.GetIndexImplicitToString(root, prop);
					}
				}
			}
			trace_fn.trace(traceString);
		
			DisplayObjectContainer container = root as DisplayObjectContainer;
			if (container != null)
			{
				int count = container.numChildren;
				for (int i = 0; i < count; i++)
				{
					DisplayObject child = container.getChildAt(i);
					TraceDisplayTree(child, props, prefix + "  ");
				}
			}
		}

		/// <summary>
		/// Counts all descendants but not root itself, so a container with two leaf children
		/// returns 2.
		/// </summary>
		public static int CountTotalDisplayObjects(DisplayObject root)
		{
			int total = 0;

			DisplayObjectContainer container = root as DisplayObjectContainer;
			if (container != null)
			{
				total = container.numChildren;
				for (int i = 0; i < container.numChildren; i++)
				{
					total += CountTotalDisplayObjects(container.getChildAt(i));
				}
			}
			return total;
		}

		/// <summary>
		/// Returns the same shared Point each time, so the next call overwrites a value the caller
		/// kept.
		/// </summary>
		public static Point GetStageMousePosition()
		{
			if (s_stageMousePoint == null)
			{
				s_stageMousePoint = new Point(0, 0);
			}
			s_stageMousePoint.x = RxUI3DStage.instance.mouseX;
			s_stageMousePoint.y = RxUI3DStage.instance.mouseY;

			return s_stageMousePoint;
		}

		public static void SetLowHealthPostFX(double healthRatio)
		{
			RxRenderer		renderer		= RxRenderer.GetInstance();
			RxUberPostFX	uberPostFX		= renderer.GetUberPostFX();
			RxRadialPostFX	porProcessor	= uberPostFX.GetRadialPostFX();

			// The sine of pi*t repeats every 2 seconds of getTimer time.
			double			t				= 0.001 * getTimer_fn.getTimer();
			double			s				= Math.sin(t * s_sinFreq);
			
			// Vignette alpha grows as health drops. Health 0.84 gives sqrt(0.16)*2.5 = 1.0, and
			// health 0 gives 2.5, which scales color0's alpha 0.7 to 1.75.
			double			alpha0			= Math.sqrt(1 - healthRatio);
			double			power			= s_vignettePower;
			double			powerDelta		= s_vignettePowerDelta;

			alpha0				*= 2.5;

			// 0.0	no health
			// 1.0	full health

			power					= 3.2;
			powerDelta				= 0.5;

			porProcessor.SetVignetteColor0RGBA		(s_vignetteColor0.x, s_vignetteColor0.y, s_vignetteColor0.z, s_vignetteColor0.w * alpha0);
			porProcessor.SetVignetteColor1RGBA		(s_vignetteColor1.x, s_vignetteColor1.y, s_vignetteColor1.z, s_vignetteColor1.w * alpha0);
			porProcessor.SetVignetteRadius			(s_vignetteRadius + s * s_vignetteRadiusDelta);
			porProcessor.SetVignettePower			(power  + s * powerDelta);
			porProcessor.SetNoiseFreq				(s_vignetteNoiseFreq + s * s_vignetteNoiseFreqDelta);
			porProcessor.SetNoiseAmp				(s_vignetteNoiseAmp  + s * s_vignetteNoiseAmpDelta);
			porProcessor.SetNoisePhase				(t * s_vignetteNoisePhaseDelta);
			
			if (healthRatio == 0.0)
			{
				// The flag makes the save happen once, so the dead-state values are never stored
				// as the ones to restore.
				if (!s_restorePostfx)
				{
					s_restorePostfx = true;
					s_restoreBloomThreshold	= uberPostFX.GetBloomThreshold();
					s_restoreBaseWeight		= uberPostFX.GetBaseWeight();
					s_restoreBloomScale		= uberPostFX.GetBloomScale();
					s_restoreSaturation		= uberPostFX.GetSaturation();
					s_restoreBrightness		= uberPostFX.GetBrightness();
				
					uberPostFX.SetBloomThreshold(0.0);
					uberPostFX.SetBaseWeight(0.0);
					uberPostFX.SetBloomScale(4);
					uberPostFX.SetSaturation(-0.5);
					uberPostFX.SetBrightness(-1.0);
				}
			}
			else if (s_restorePostfx)
			{
				s_restorePostfx = false;

				uberPostFX.SetBloomThreshold(s_restoreBloomThreshold);
				uberPostFX.SetBaseWeight(s_restoreBaseWeight);
				uberPostFX.SetBloomScale(s_restoreBloomScale);
				uberPostFX.SetSaturation(s_restoreSaturation);
				uberPostFX.SetBrightness(s_restoreBrightness);
			}
		}

		/// <summary>
		/// Vignette tuning: the base values plus per-pulse deltas scaled by the sine s.
		/// </summary>
		static double		s_sinFreq				= Math.PI;
		static RxVector4	s_vignetteColor0		= new RxVector4(0.7,	0.0,	0.0,	0.7);
		static RxVector4	s_vignetteColor1		= new RxVector4(0.7,	0.0,	0.0,	0.5);
		static double		s_vignetteRadius		= 1.3;
		static double		s_vignetteRadiusDelta	= 0.0;
		static double		s_vignettePower			= 4.0;
		static double		s_vignettePowerDelta	= 0.0;
		static double		s_vignetteNoiseFreq		= 0.5;
		static double		s_vignetteNoiseFreqDelta= 0.0;
		static double		s_vignetteNoiseAmp		= 0.3;
		static double		s_vignetteNoiseAmpDelta	= 0.1;
		static double		s_vignetteNoisePhaseDelta= 0.01;

		static bool			s_restorePostfx			= false;
		/// <summary>
		/// Stay NaN until the first zero-health frame stores the live settings.
		/// </summary>
		static double		s_restoreBloomThreshold = double.NaN;
		static double		s_restoreBaseWeight		= double.NaN;
		static double		s_restoreBloomScale		= double.NaN;
		static double		s_restoreSaturation		= double.NaN;
		static double		s_restoreBrightness		= double.NaN;
	}
}
