// Stands in for the PlayScript runtime: PSBinaryOperation and PSUnaryOperation, ActionScript's operators on
// untyped values (+ joins strings or adds numbers, == converts, === does not, comparisons of strings by
// code units and of everything else as numbers), in the per-operand-type forms the compiler emits.
using System;

namespace PlayScript.DynamicRuntime
{
	/// <summary>
	/// Evaluates ActionScript's binary operators on untyped values: the per-operand-type forms the
	/// compiler emits all forward to Add, Sub, Mul, Eq, StrictEquals or the NaN-aware Compare, and
	/// null stands for both null and undefined.
	/// </summary>
	public static class PSBinaryOperation
	{
		private static bool IsNum(object o)
		{
			return PSConverter.IsNumber(o);
		}

		/// <summary>ActionScript +: string concatenation when either side is a string (or XML / a non-primitive), else numeric addition.</summary>
		public static object Add(object a, object b)
		{
			if (IsNum(a) && IsNum(b)) return PSConverter.ToNumber(a) + PSConverter.ToNumber(b);
			if (a is string || b is string || !IsPrimitive(a) || !IsPrimitive(b))
			{
				return PSConverter.ValueToString(a) + PSConverter.ValueToString(b);
			}
			return PSConverter.ToNumber(a) + PSConverter.ToNumber(b);
		}

		private static bool IsPrimitive(object o)
		{
			return o == null || o is string || o is bool || IsNum(o);
		}

		public static double Sub(object a, object b) { return PSConverter.ToNumber(a) - PSConverter.ToNumber(b); }
		public static double Mul(object a, object b) { return PSConverter.ToNumber(a) * PSConverter.ToNumber(b); }

		/// <summary>ActionScript == : numbers by value, strings by content, null equals undefined, mixed kinds converted to numbers.</summary>
		public static bool Eq(object a, object b)
		{
			if (a == null || b == null) return a == null && b == null;
			if (ReferenceEquals(a, b)) return true;
			if (IsNum(a) && IsNum(b)) return PSConverter.ToNumber(a) == PSConverter.ToNumber(b);
			if (a is string && b is string) return (string)a == (string)b;
			if (a is bool && b is bool) return (bool)a == (bool)b;
			if (a is _root.XML || b is _root.XML || a is _root.XMLList || b is _root.XMLList)
			{
				return PSConverter.ToString(a) == PSConverter.ToString(b);
			}
			if (IsPrimitive(a) && IsPrimitive(b)) return PSConverter.ToNumber(a) == PSConverter.ToNumber(b);
			if (IsPrimitive(a) != IsPrimitive(b))
			{
				object prim = IsPrimitive(a) ? a : b, other = IsPrimitive(a) ? b : a;
				if (prim is string) return (string)prim == PSConverter.ToString(other);
				return PSConverter.ToNumber(prim) == PSConverter.ToNumber(other);
			}
			if (a is _root.Namespace || a is _root.QName || a is _root.Class) return a.Equals(b);
			return false;
		}

		/// <summary>ActionScript === : no conversions, except that int, uint and Number compare by value.</summary>
		public static bool StrictEquals(object a, object b)
		{
			if (a == null || b == null) return a == null && b == null;
			if (ReferenceEquals(a, b)) return true;
			if (IsNum(a) && IsNum(b)) return PSConverter.ToNumber(a) == PSConverter.ToNumber(b);
			if (a is string && b is string) return (string)a == (string)b;
			if (a is bool && b is bool) return (bool)a == (bool)b;
			if (a is _root.Namespace || a is _root.QName || a is _root.Class) return a.Equals(b);
			return false;
		}

		/// <summary>Compares a and b; returns null when the comparison is undefined (NaN involved).</summary>
		private static int? Compare(object a, object b)
		{
			if (a is string && b is string) return string.CompareOrdinal((string)a, (string)b);
			double da = PSConverter.ToNumber(a is string || IsPrimitive(a) ? a : PSConverter.ToString(a));
			double db = PSConverter.ToNumber(b is string || IsPrimitive(b) ? b : PSConverter.ToString(b));
			// Because null stands for undefined too, it compares as NaN and every relational test
			// with it is false in this stub; ActionScript converts null to 0, so null < 1 is true
			// there, and only undefined gives NaN.
			if (a == null) da = double.NaN;
			if (b == null) db = double.NaN;
			if (double.IsNaN(da) || double.IsNaN(db)) return null;
			return da.CompareTo(db);
		}

		public static bool Lt(object a, object b) { var c = Compare(a, b); return c.HasValue && c.Value < 0; }
		public static bool Gt(object a, object b) { var c = Compare(a, b); return c.HasValue && c.Value > 0; }
		public static bool Le(object a, object b) { var c = Compare(a, b); return c.HasValue && c.Value <= 0; }
		public static bool Ge(object a, object b) { var c = Compare(a, b); return c.HasValue && c.Value >= 0; }

		public static dynamic AdditionObjInt(object a, int b) { return Add(a, b); }
		public static dynamic AdditionObjDouble(object a, double b) { return Add(a, b); }
		public static dynamic AdditionIntObj(int a, object b) { return Add(a, b); }
		public static double SubtractionObjInt(object a, int b) { return Sub(a, b); }
		public static double MultiplyObjObj(object a, object b) { return Mul(a, b); }
		public static double MultiplyObjDouble(object a, double b) { return Mul(a, b); }
		public static bool EqualityObjObj(object a, object b) { return Eq(a, b); }
		public static bool EqualityObjInt(object a, int b) { return Eq(a, b); }
		public static bool EqualityObjUInt(object a, uint b) { return Eq(a, b); }
		public static bool EqualityObjBool(object a, bool b) { return Eq(a, b); }
		public static bool InequalityObjObj(object a, object b) { return !Eq(a, b); }
		public static bool InequalityObjInt(object a, int b) { return !Eq(a, b); }
		public static bool InequalityIntObj(int a, object b) { return !Eq(a, b); }
		public static bool AsStrictEqualityObjObj(object a, object b) { return StrictEquals(a, b); }
		public static bool LessThanObjInt(object a, int b) { return Lt(a, b); }
		public static bool GreaterThanObjInt(object a, int b) { return Gt(a, b); }
		public static bool GreaterThanDoubleObj(double a, object b) { return Gt(a, b); }
		public static bool LessThanOrEqualObjInt(object a, int b) { return Le(a, b); }
		public static bool LessThanOrEqualIntObj(int a, object b) { return Le(a, b); }
		public static bool LessThanOrEqualUIntObj(uint a, object b) { return Le(a, b); }
		public static bool GreaterThanOrEqualObjInt(object a, int b) { return Ge(a, b); }
		public static bool GreaterThanOrEqualIntObj(int a, object b) { return Ge(a, b); }
		public static bool GreaterThanOrEqualUIntObj(uint a, object b) { return Ge(a, b); }
		public static bool GreaterThanOrEqualDoubleObj(double a, object b) { return Ge(a, b); }
	}

	public static class PSUnaryOperation
	{
		/// <summary>x == null on an untyped x (undefined equals null).</summary>
		public static bool UntypedEqualsNull(object value) { return value == null; }
		public static bool EqualsUndefined(object value) { return value == null; }
	}
}
