/*
 * Static helpers for dynamic objects, rectangles, dictionaries and byte arrays. DeleteObject and
 * CloneObject walk an object's keys through the PlayScript dynamic runtime. The rectangle methods
 * widen, clip or compare Rectangle bounds in place, using IsEqual for tolerance. The other helpers
 * copy keys or values into new containers, or append numbers to a ByteArray. The float regular
 * expressions are built from the source of s_regExpFloat, so they must stay declared after it:
 * static initializers run in textual order, and a reordered field would read a null s_regExpFloat.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using _root;
using away3d.library.assets;
using flash.display;
using flash.geom;
using flash.system;
using flash.utils;
using engine.graphics.shader;
using engine.types;
using PlayScript;
using PlayScript.DynamicRuntime;
namespace engine.core
{
	using Dictionary = flash.utils.Dictionary;
	using Object = _root.Object;
	using Array = _root.Array;
	
	#region using

	#endregion //using

	public class RxUtilities : Object
	{
		
		//--------------------------------------
		//  Static Methods
		//--------------------------------------

		public RxUtilities()
		{
		}

        /// <summary>
        /// Each pass sets every enumerated key to null and then deletes it. Passes repeat until one
        /// finds no keys at all, so any key still present after a pass is handled by the next one.
        /// </summary>
        public static void DeleteObject(object obj)
        {
            bool cont = false;
            while (!cont)
            {
                int length = 0;
                IEnumerator keys = PlayScript.Dynamic.GetKeyEnumerator(obj);
                while (keys.MoveNext())
                {
                    var key = PSConverter.ToString(keys.Current);
                    ((dynamic)obj)[key] = null;
                    Support.Delete(obj, key);
                    length++;
                }
                
                if (length == 0)
                    cont = true;
            }
        }

		/// <summary>
		/// Returns numbers, strings, booleans and null unchanged and copies arrays element by
		/// element, recursing into each item. Only objects whose qualified class name is exactly
		/// "Object" are copied key by key. Any other object yields a new, empty Object instead of a
		/// copy of its fields.
		/// </summary>
		public static object CloneObject(object @object)
		{
			if (PSConverter.IsNumber(@object) || @object is string || PSConverter.IsBoolean(@object) || @object == null)
			{
				return @object;
			}

			if (@object is Array)
			{
				var arrayObject = @object as Array;
				var arrayClone = new Array();
				int arrayLength = (int)arrayObject.length;
				for (int i = 0; i < arrayLength; i++)
				{
					arrayClone[i] = CloneObject((object)arrayObject[i]);
				}
				return arrayClone;
			}

			var clone = new Object();
			if (flash.utils.getQualifiedClassName_fn.getQualifiedClassName(@object) == "Object")
			{
				IEnumerator keys = PlayScript.Dynamic.GetKeyEnumerator(@object);
				while (keys.MoveNext())
				{
					var key = PSConverter.ToString(keys.Current);
					((dynamic)clone)[key] = CloneObject((object)((dynamic)@object)[key]);
				}
			}
		    return clone;
		}

		public static void DeleteVector(object obj)
		{
			// If the conversion yields null, the call does nothing; otherwise each slot is nulled
			// before the length drops to 0.
			Vector<object> vector = Vector_fn.Vector<object>(obj);
			if (vector != null)
			{
				for (int i = 0; i < (int)vector.length; i++)
				{
					vector[i] = null;
				}
				vector.length = 0;
			}
		}

		/// <summary>
		/// Grows dstRect in place so it also covers compareRect, with each edge checked on its own.
		/// For example, dst left 10 right 50 and compare left 0 right 40 gives left 0 right 50.
		/// </summary>
		public static void UnionRectWithRect(Rectangle dstRect, Rectangle compareRect)
		{
			if (compareRect.left < dstRect.left)
			{
				dstRect.left = compareRect.left;
			}
			if (compareRect.right > dstRect.right)
			{
				dstRect.right = compareRect.right;
			}
			if (compareRect.top < dstRect.top)
			{
				dstRect.top = compareRect.top;
			}
			if (compareRect.bottom > dstRect.bottom)
			{
				dstRect.bottom = compareRect.bottom;
			}
		}

		/// <summary>
		/// Shrinks dstRect in place to its overlap with clipRect; dst 0..100 clipped by 20..80
		/// gives 20..80. When the two do not overlap, left can end up past right: dst 0..10 clipped
		/// by 20..30 gives left 20, right 10.
		/// </summary>
		public static void ClipRectToRect(Rectangle dstRect, Rectangle clipRect)
		{
			if (clipRect.left > dstRect.left)
			{
				dstRect.left = clipRect.left;
			}
			if (clipRect.top > dstRect.top)
			{
				dstRect.top = clipRect.top;
			}
			if (clipRect.right < dstRect.right)
			{
				dstRect.right = clipRect.right;
			}
			if (clipRect.bottom < dstRect.bottom)
			{
				dstRect.bottom = clipRect.bottom;
			}
		}

		/// <summary>
		/// The default epsilon of 0 is passed on explicitly, so this compares exactly unless the
		/// caller supplies a tolerance; IsEqual's own default of 0.0001 does not apply.
		/// </summary>
		public static bool IsRectEqualToValues(Rectangle a, double left, double right, double top, double bottom,
			double epsilon = 0.0)
		{
			return IsEqual(a.left, left, epsilon) && IsEqual(a.right, right, epsilon) && IsEqual(a.top, top, epsilon) &&
			       IsEqual(a.bottom, bottom, epsilon);
		}

		/// <summary>
		/// Returns true for the same reference, including when both are null, and false when
		/// exactly one of them is null. Otherwise all four edges are compared.
		/// </summary>
		public static bool IsRectEqual(Rectangle a, Rectangle b, double epsilon = 0.0)
		{
			if ((object)a == (object)b)
			{
				return true;
			}
			if (((object)a == null && (object)b != null) || ((object)a != null && (object)b == null))
			{
				return false;
			}
			return IsEqual(a.left, b.left, epsilon) && IsEqual(a.right, b.right, epsilon) && IsEqual(a.top, b.top, epsilon) &&
			       IsEqual(a.bottom, b.bottom, epsilon);
		}

		/// <summary>
		/// True when b lies within [a - epsilon, a + epsilon], ends included. With the default, a
		/// 1.0 and b 1.00005 match, but b 1.001 does not.
		/// </summary>
		public static bool IsEqual(double a, double b, double epsilon = 0.0001)
		{
			return (a - epsilon <= b) && (a + epsilon >= b);
		}

		public static Vector<string> GetKeys(object obj)
		{
			int numKeys = 0;
			// obj must implement IDynamicObjectSemantics or this cast throws. The count sizes a
			// fixed-length vector, which GetKeyNames then fills.
			numKeys = RxDynamicObjectSemanticsHelper.GetKeyCount((PlayScript.DynObject.IDynamicObjectSemantics) obj);
			var names = new Vector<string>((uint) numKeys, true);
			RxDynamicObjectSemanticsHelper.GetKeyNames((PlayScript.DynObject.IDynamicObjectSemantics) obj, names);
			return names;
		}

		public static Vector<object> GetDictionaryKeys(Dictionary obj)
		{
			int numKeys = 0;
			object key1 = null;
			// The first pass only counts keys so that the result can be a fixed-length vector. The
			// second pass fills it in the same order.
			foreach (var key_loopVar in obj.Keys)
			{
				key1 = PSConverter.UntypedToObject(key_loopVar);
				numKeys++;
			}
			var names = new Vector<object>((uint) numKeys, true);
			numKeys = 0;
			foreach (var key_loopVar in obj.Keys)
			{
				key1 = PSConverter.UntypedToObject(key_loopVar);
				names[numKeys++] = key1;
			}
			return names;
		}

		public static void CopyFloatArrayToByteArray(Vector<double> values, ByteArray ba)
		{
			for (int i = 0; i < (int)values.length; i++)
			{
				var val = values[i];
				// Each value is written as a 4-byte float at the ByteArray's current position,
				// advancing it.
				ba.writeFloat(val);
			}
		}

		public static void CopyShortArrayToByteArray(Vector<int> values, ByteArray ba)
		{
			for (int i = 0; i < (int)values.length; i++)
			{
				var val = values[i];
				// Each value is written as a 16-bit short at the current position, so only its low
				// 16 bits are kept.
				ba.writeShort(val);
			}
		}

		/// <summary>
		/// Builds a new Dictionary: map1 is copied, then map2 is merged in, adding the values of
		/// shared keys as numbers. For example, {a:2} and {a:3, b:1} give {a:5, b:1}. Keys are
		/// converted to strings on both passes.
		/// </summary>
		public static Dictionary SumDictionaries(Dictionary map1, Dictionary map2)
		{
			Dictionary returnMap = new Dictionary();
			string key;
			foreach (var key_loopVar in map1.Keys)
			{
				key = PSConverter.ToString(key_loopVar);
				returnMap[key] = map1[key];
			}
			foreach (var key_loopVar in map2.Keys)
			{
				key = PSConverter.ToString(key_loopVar);
				if (Support.DynamicIn(returnMap, key))
				{
					double val = PSConverter.ToNumber((dynamic) returnMap[key] + map2[key]);
					returnMap[key] = val;
				}
				else
				{
					returnMap[key] = map2[key];
				}
			}
			return returnMap;
		}

		//--------------------------------------
		//  Private Properties
		//--------------------------------------

		public static RegExp s_regExpFloat = new RegExp(@"[\+\-]?\d*\.?\d*[eE]?[\+\-]?\d*", string.Empty);

		/// <summary>
		/// Captures two floats separated by optional whitespace and an optional comma. Every part
		/// of the base pattern is optional, so a group can capture an empty string.
		/// </summary>
		public static RegExp s_regExpFloat2 = new RegExp(@"\s*(" + s_regExpFloat.source + @")\s*,?\s*(" + s_regExpFloat.source + ")",
			null);

		/// <summary>
		/// Same as the two-value pattern, extended to three captured groups.
		/// </summary>
		public static RegExp s_regExpFloat3 =
			new RegExp(
				@"\s*(" + s_regExpFloat.source + @")\s*,?\s*(" + s_regExpFloat.source + @")\s*,?\s*(" + s_regExpFloat.source + ")",null);

		/// <summary>
		/// Same pattern again, extended to four captured groups.
		/// </summary>
		public static RegExp s_regExpFloat4 =
			new RegExp(
				@"\s*(" + s_regExpFloat.source + @")\s*,?\s*(" + s_regExpFloat.source + @")\s*,?\s*(" + s_regExpFloat.source + @")\s*,?\s*(" + s_regExpFloat.source + ")",null);

		private static Rectangle s_tmpRect = new Rectangle(0.0, 0.0, 0.0, 0.0);

	} // public class RxUtilities 

} // package engine.core
