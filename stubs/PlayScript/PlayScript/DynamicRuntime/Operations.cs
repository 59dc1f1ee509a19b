// Stands in for the PlayScript runtime: PSBinaryOperation and PSUnaryOperation, ActionScript's operators on
// untyped values (+ joins strings or adds numbers, == converts, === does not, comparisons of strings by
// code units and of everything else as numbers), in the per-operand-type forms the compiler emits.
using System;

namespace PlayScript.DynamicRuntime
{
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
		public static double Div(object a, object b) { return PSConverter.ToNumber(a) / PSConverter.ToNumber(b); }
		public static double Mod(object a, object b) { return PSConverter.ToNumber(a) % PSConverter.ToNumber(b); }
		public static int And(object a, object b) { return PSConverter.ToInt(a) & PSConverter.ToInt(b); }
		public static int Or(object a, object b) { return PSConverter.ToInt(a) | PSConverter.ToInt(b); }
		public static int Xor(object a, object b) { return PSConverter.ToInt(a) ^ PSConverter.ToInt(b); }
		public static int Shl(object a, object b) { return PSConverter.ToInt(a) << (PSConverter.ToInt(b) & 31); }
		public static int Shr(object a, object b) { return PSConverter.ToInt(a) >> (PSConverter.ToInt(b) & 31); }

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
			if (a == null) da = double.NaN;
			if (b == null) db = double.NaN;
			if (double.IsNaN(da) || double.IsNaN(db)) return null;
			return da.CompareTo(db);
		}

		public static bool Lt(object a, object b) { var c = Compare(a, b); return c.HasValue && c.Value < 0; }
		public static bool Gt(object a, object b) { var c = Compare(a, b); return c.HasValue && c.Value > 0; }
		public static bool Le(object a, object b) { var c = Compare(a, b); return c.HasValue && c.Value <= 0; }
		public static bool Ge(object a, object b) { var c = Compare(a, b); return c.HasValue && c.Value >= 0; }

		public static bool Equality(object a, object b) { return Eq(a, b); }
		public static bool Inequality(object a, object b) { return !Eq(a, b); }
		public static bool StrictEquality(object a, object b) { return StrictEquals(a, b); }

		public static dynamic AdditionObjObj(object a, object b) { return Add(a, b); }
		public static dynamic AdditionObjInt(object a, int b) { return Add(a, b); }
		public static dynamic AdditionObjUInt(object a, uint b) { return Add(a, b); }
		public static dynamic AdditionObjDouble(object a, double b) { return Add(a, b); }
		public static dynamic AdditionObjBool(object a, bool b) { return Add(a, b); }
		public static dynamic AdditionObjString(object a, string b) { return Add(a, b); }
		public static dynamic AdditionIntObj(int a, object b) { return Add(a, b); }
		public static dynamic AdditionUIntObj(uint a, object b) { return Add(a, b); }
		public static dynamic AdditionDoubleObj(double a, object b) { return Add(a, b); }
		public static dynamic AdditionBoolObj(bool a, object b) { return Add(a, b); }
		public static dynamic AdditionStringObj(string a, object b) { return Add(a, b); }
		public static double SubtractionObjObj(object a, object b) { return Sub(a, b); }
		public static double SubtractionObjInt(object a, int b) { return Sub(a, b); }
		public static double SubtractionObjUInt(object a, uint b) { return Sub(a, b); }
		public static double SubtractionObjDouble(object a, double b) { return Sub(a, b); }
		public static double SubtractionObjBool(object a, bool b) { return Sub(a, b); }
		public static double SubtractionObjString(object a, string b) { return Sub(a, b); }
		public static double SubtractionIntObj(int a, object b) { return Sub(a, b); }
		public static double SubtractionUIntObj(uint a, object b) { return Sub(a, b); }
		public static double SubtractionDoubleObj(double a, object b) { return Sub(a, b); }
		public static double SubtractionBoolObj(bool a, object b) { return Sub(a, b); }
		public static double SubtractionStringObj(string a, object b) { return Sub(a, b); }
		public static double MultiplyObjObj(object a, object b) { return Mul(a, b); }
		public static double MultiplyObjInt(object a, int b) { return Mul(a, b); }
		public static double MultiplyObjUInt(object a, uint b) { return Mul(a, b); }
		public static double MultiplyObjDouble(object a, double b) { return Mul(a, b); }
		public static double MultiplyObjBool(object a, bool b) { return Mul(a, b); }
		public static double MultiplyObjString(object a, string b) { return Mul(a, b); }
		public static double MultiplyIntObj(int a, object b) { return Mul(a, b); }
		public static double MultiplyUIntObj(uint a, object b) { return Mul(a, b); }
		public static double MultiplyDoubleObj(double a, object b) { return Mul(a, b); }
		public static double MultiplyBoolObj(bool a, object b) { return Mul(a, b); }
		public static double MultiplyStringObj(string a, object b) { return Mul(a, b); }
		public static double DivisionObjObj(object a, object b) { return Div(a, b); }
		public static double DivisionObjInt(object a, int b) { return Div(a, b); }
		public static double DivisionObjUInt(object a, uint b) { return Div(a, b); }
		public static double DivisionObjDouble(object a, double b) { return Div(a, b); }
		public static double DivisionObjBool(object a, bool b) { return Div(a, b); }
		public static double DivisionObjString(object a, string b) { return Div(a, b); }
		public static double DivisionIntObj(int a, object b) { return Div(a, b); }
		public static double DivisionUIntObj(uint a, object b) { return Div(a, b); }
		public static double DivisionDoubleObj(double a, object b) { return Div(a, b); }
		public static double DivisionBoolObj(bool a, object b) { return Div(a, b); }
		public static double DivisionStringObj(string a, object b) { return Div(a, b); }
		public static double ModulusObjObj(object a, object b) { return Mod(a, b); }
		public static double ModulusObjInt(object a, int b) { return Mod(a, b); }
		public static double ModulusObjUInt(object a, uint b) { return Mod(a, b); }
		public static double ModulusObjDouble(object a, double b) { return Mod(a, b); }
		public static double ModulusObjBool(object a, bool b) { return Mod(a, b); }
		public static double ModulusObjString(object a, string b) { return Mod(a, b); }
		public static double ModulusIntObj(int a, object b) { return Mod(a, b); }
		public static double ModulusUIntObj(uint a, object b) { return Mod(a, b); }
		public static double ModulusDoubleObj(double a, object b) { return Mod(a, b); }
		public static double ModulusBoolObj(bool a, object b) { return Mod(a, b); }
		public static double ModulusStringObj(string a, object b) { return Mod(a, b); }
		public static bool EqualityObjObj(object a, object b) { return Eq(a, b); }
		public static bool EqualityObjInt(object a, int b) { return Eq(a, b); }
		public static bool EqualityObjUInt(object a, uint b) { return Eq(a, b); }
		public static bool EqualityObjDouble(object a, double b) { return Eq(a, b); }
		public static bool EqualityObjBool(object a, bool b) { return Eq(a, b); }
		public static bool EqualityObjString(object a, string b) { return Eq(a, b); }
		public static bool EqualityIntObj(int a, object b) { return Eq(a, b); }
		public static bool EqualityUIntObj(uint a, object b) { return Eq(a, b); }
		public static bool EqualityDoubleObj(double a, object b) { return Eq(a, b); }
		public static bool EqualityBoolObj(bool a, object b) { return Eq(a, b); }
		public static bool EqualityStringObj(string a, object b) { return Eq(a, b); }
		public static bool InequalityObjObj(object a, object b) { return !Eq(a, b); }
		public static bool InequalityObjInt(object a, int b) { return !Eq(a, b); }
		public static bool InequalityObjUInt(object a, uint b) { return !Eq(a, b); }
		public static bool InequalityObjDouble(object a, double b) { return !Eq(a, b); }
		public static bool InequalityObjBool(object a, bool b) { return !Eq(a, b); }
		public static bool InequalityObjString(object a, string b) { return !Eq(a, b); }
		public static bool InequalityIntObj(int a, object b) { return !Eq(a, b); }
		public static bool InequalityUIntObj(uint a, object b) { return !Eq(a, b); }
		public static bool InequalityDoubleObj(double a, object b) { return !Eq(a, b); }
		public static bool InequalityBoolObj(bool a, object b) { return !Eq(a, b); }
		public static bool InequalityStringObj(string a, object b) { return !Eq(a, b); }
		public static bool AsStrictEqualityObjObj(object a, object b) { return StrictEquals(a, b); }
		public static bool AsStrictEqualityObjInt(object a, int b) { return StrictEquals(a, b); }
		public static bool AsStrictEqualityObjUInt(object a, uint b) { return StrictEquals(a, b); }
		public static bool AsStrictEqualityObjDouble(object a, double b) { return StrictEquals(a, b); }
		public static bool AsStrictEqualityObjBool(object a, bool b) { return StrictEquals(a, b); }
		public static bool AsStrictEqualityObjString(object a, string b) { return StrictEquals(a, b); }
		public static bool AsStrictEqualityIntObj(int a, object b) { return StrictEquals(a, b); }
		public static bool AsStrictEqualityUIntObj(uint a, object b) { return StrictEquals(a, b); }
		public static bool AsStrictEqualityDoubleObj(double a, object b) { return StrictEquals(a, b); }
		public static bool AsStrictEqualityBoolObj(bool a, object b) { return StrictEquals(a, b); }
		public static bool AsStrictEqualityStringObj(string a, object b) { return StrictEquals(a, b); }
		public static bool AsStrictInequalityObjObj(object a, object b) { return !StrictEquals(a, b); }
		public static bool AsStrictInequalityObjInt(object a, int b) { return !StrictEquals(a, b); }
		public static bool AsStrictInequalityObjUInt(object a, uint b) { return !StrictEquals(a, b); }
		public static bool AsStrictInequalityObjDouble(object a, double b) { return !StrictEquals(a, b); }
		public static bool AsStrictInequalityObjBool(object a, bool b) { return !StrictEquals(a, b); }
		public static bool AsStrictInequalityObjString(object a, string b) { return !StrictEquals(a, b); }
		public static bool AsStrictInequalityIntObj(int a, object b) { return !StrictEquals(a, b); }
		public static bool AsStrictInequalityUIntObj(uint a, object b) { return !StrictEquals(a, b); }
		public static bool AsStrictInequalityDoubleObj(double a, object b) { return !StrictEquals(a, b); }
		public static bool AsStrictInequalityBoolObj(bool a, object b) { return !StrictEquals(a, b); }
		public static bool AsStrictInequalityStringObj(string a, object b) { return !StrictEquals(a, b); }
		public static bool LessThanObjObj(object a, object b) { return Lt(a, b); }
		public static bool LessThanObjInt(object a, int b) { return Lt(a, b); }
		public static bool LessThanObjUInt(object a, uint b) { return Lt(a, b); }
		public static bool LessThanObjDouble(object a, double b) { return Lt(a, b); }
		public static bool LessThanObjBool(object a, bool b) { return Lt(a, b); }
		public static bool LessThanObjString(object a, string b) { return Lt(a, b); }
		public static bool LessThanIntObj(int a, object b) { return Lt(a, b); }
		public static bool LessThanUIntObj(uint a, object b) { return Lt(a, b); }
		public static bool LessThanDoubleObj(double a, object b) { return Lt(a, b); }
		public static bool LessThanBoolObj(bool a, object b) { return Lt(a, b); }
		public static bool LessThanStringObj(string a, object b) { return Lt(a, b); }
		public static bool GreaterThanObjObj(object a, object b) { return Gt(a, b); }
		public static bool GreaterThanObjInt(object a, int b) { return Gt(a, b); }
		public static bool GreaterThanObjUInt(object a, uint b) { return Gt(a, b); }
		public static bool GreaterThanObjDouble(object a, double b) { return Gt(a, b); }
		public static bool GreaterThanObjBool(object a, bool b) { return Gt(a, b); }
		public static bool GreaterThanObjString(object a, string b) { return Gt(a, b); }
		public static bool GreaterThanIntObj(int a, object b) { return Gt(a, b); }
		public static bool GreaterThanUIntObj(uint a, object b) { return Gt(a, b); }
		public static bool GreaterThanDoubleObj(double a, object b) { return Gt(a, b); }
		public static bool GreaterThanBoolObj(bool a, object b) { return Gt(a, b); }
		public static bool GreaterThanStringObj(string a, object b) { return Gt(a, b); }
		public static bool LessThanOrEqualObjObj(object a, object b) { return Le(a, b); }
		public static bool LessThanOrEqualObjInt(object a, int b) { return Le(a, b); }
		public static bool LessThanOrEqualObjUInt(object a, uint b) { return Le(a, b); }
		public static bool LessThanOrEqualObjDouble(object a, double b) { return Le(a, b); }
		public static bool LessThanOrEqualObjBool(object a, bool b) { return Le(a, b); }
		public static bool LessThanOrEqualObjString(object a, string b) { return Le(a, b); }
		public static bool LessThanOrEqualIntObj(int a, object b) { return Le(a, b); }
		public static bool LessThanOrEqualUIntObj(uint a, object b) { return Le(a, b); }
		public static bool LessThanOrEqualDoubleObj(double a, object b) { return Le(a, b); }
		public static bool LessThanOrEqualBoolObj(bool a, object b) { return Le(a, b); }
		public static bool LessThanOrEqualStringObj(string a, object b) { return Le(a, b); }
		public static bool GreaterThanOrEqualObjObj(object a, object b) { return Ge(a, b); }
		public static bool GreaterThanOrEqualObjInt(object a, int b) { return Ge(a, b); }
		public static bool GreaterThanOrEqualObjUInt(object a, uint b) { return Ge(a, b); }
		public static bool GreaterThanOrEqualObjDouble(object a, double b) { return Ge(a, b); }
		public static bool GreaterThanOrEqualObjBool(object a, bool b) { return Ge(a, b); }
		public static bool GreaterThanOrEqualObjString(object a, string b) { return Ge(a, b); }
		public static bool GreaterThanOrEqualIntObj(int a, object b) { return Ge(a, b); }
		public static bool GreaterThanOrEqualUIntObj(uint a, object b) { return Ge(a, b); }
		public static bool GreaterThanOrEqualDoubleObj(double a, object b) { return Ge(a, b); }
		public static bool GreaterThanOrEqualBoolObj(bool a, object b) { return Ge(a, b); }
		public static bool GreaterThanOrEqualStringObj(string a, object b) { return Ge(a, b); }
		public static int BitwiseAndObjObj(object a, object b) { return And(a, b); }
		public static int BitwiseAndObjInt(object a, int b) { return And(a, b); }
		public static int BitwiseAndObjUInt(object a, uint b) { return And(a, b); }
		public static int BitwiseAndObjDouble(object a, double b) { return And(a, b); }
		public static int BitwiseAndObjBool(object a, bool b) { return And(a, b); }
		public static int BitwiseAndObjString(object a, string b) { return And(a, b); }
		public static int BitwiseAndIntObj(int a, object b) { return And(a, b); }
		public static int BitwiseAndUIntObj(uint a, object b) { return And(a, b); }
		public static int BitwiseAndDoubleObj(double a, object b) { return And(a, b); }
		public static int BitwiseAndBoolObj(bool a, object b) { return And(a, b); }
		public static int BitwiseAndStringObj(string a, object b) { return And(a, b); }
		public static int BitwiseOrObjObj(object a, object b) { return Or(a, b); }
		public static int BitwiseOrObjInt(object a, int b) { return Or(a, b); }
		public static int BitwiseOrObjUInt(object a, uint b) { return Or(a, b); }
		public static int BitwiseOrObjDouble(object a, double b) { return Or(a, b); }
		public static int BitwiseOrObjBool(object a, bool b) { return Or(a, b); }
		public static int BitwiseOrObjString(object a, string b) { return Or(a, b); }
		public static int BitwiseOrIntObj(int a, object b) { return Or(a, b); }
		public static int BitwiseOrUIntObj(uint a, object b) { return Or(a, b); }
		public static int BitwiseOrDoubleObj(double a, object b) { return Or(a, b); }
		public static int BitwiseOrBoolObj(bool a, object b) { return Or(a, b); }
		public static int BitwiseOrStringObj(string a, object b) { return Or(a, b); }
		public static int ExclusiveOrObjObj(object a, object b) { return Xor(a, b); }
		public static int ExclusiveOrObjInt(object a, int b) { return Xor(a, b); }
		public static int ExclusiveOrObjUInt(object a, uint b) { return Xor(a, b); }
		public static int ExclusiveOrObjDouble(object a, double b) { return Xor(a, b); }
		public static int ExclusiveOrObjBool(object a, bool b) { return Xor(a, b); }
		public static int ExclusiveOrObjString(object a, string b) { return Xor(a, b); }
		public static int ExclusiveOrIntObj(int a, object b) { return Xor(a, b); }
		public static int ExclusiveOrUIntObj(uint a, object b) { return Xor(a, b); }
		public static int ExclusiveOrDoubleObj(double a, object b) { return Xor(a, b); }
		public static int ExclusiveOrBoolObj(bool a, object b) { return Xor(a, b); }
		public static int ExclusiveOrStringObj(string a, object b) { return Xor(a, b); }
		public static int LeftShiftObjObj(object a, object b) { return Shl(a, b); }
		public static int LeftShiftObjInt(object a, int b) { return Shl(a, b); }
		public static int LeftShiftObjUInt(object a, uint b) { return Shl(a, b); }
		public static int LeftShiftObjDouble(object a, double b) { return Shl(a, b); }
		public static int LeftShiftObjBool(object a, bool b) { return Shl(a, b); }
		public static int LeftShiftObjString(object a, string b) { return Shl(a, b); }
		public static int LeftShiftIntObj(int a, object b) { return Shl(a, b); }
		public static int LeftShiftUIntObj(uint a, object b) { return Shl(a, b); }
		public static int LeftShiftDoubleObj(double a, object b) { return Shl(a, b); }
		public static int LeftShiftBoolObj(bool a, object b) { return Shl(a, b); }
		public static int LeftShiftStringObj(string a, object b) { return Shl(a, b); }
		public static int RightShiftObjObj(object a, object b) { return Shr(a, b); }
		public static int RightShiftObjInt(object a, int b) { return Shr(a, b); }
		public static int RightShiftObjUInt(object a, uint b) { return Shr(a, b); }
		public static int RightShiftObjDouble(object a, double b) { return Shr(a, b); }
		public static int RightShiftObjBool(object a, bool b) { return Shr(a, b); }
		public static int RightShiftObjString(object a, string b) { return Shr(a, b); }
		public static int RightShiftIntObj(int a, object b) { return Shr(a, b); }
		public static int RightShiftUIntObj(uint a, object b) { return Shr(a, b); }
		public static int RightShiftDoubleObj(double a, object b) { return Shr(a, b); }
		public static int RightShiftBoolObj(bool a, object b) { return Shr(a, b); }
		public static int RightShiftStringObj(string a, object b) { return Shr(a, b); }
	}

	public static class PSUnaryOperation
	{
		/// <summary>x == null on an untyped x (undefined equals null).</summary>
		public static bool UntypedEqualsNull(object value) { return value == null; }
		public static bool UntypedNotEqualsNull(object value) { return value != null; }
		public static bool EqualsUndefined(object value) { return value == null; }
		public static bool NotEqualsUndefined(object value) { return value != null; }
		public static bool LogicalNotObj(object value) { return !PSConverter.ToBoolean(value); }
		public static double UnaryNegationObj(object value) { return -PSConverter.ToNumber(value); }
		public static double UnaryPlusObj(object value) { return PSConverter.ToNumber(value); }
		public static int OnesComplementObj(object value) { return ~PSConverter.ToInt(value); }
		public static double IncrementObj(object value) { return PSConverter.ToNumber(value) + 1; }
		public static double DecrementObj(object value) { return PSConverter.ToNumber(value) - 1; }
		public static string TypeOf(object value) { return Support.TypeOf(value); }
	}
}
