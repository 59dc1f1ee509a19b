using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using flash;
using flash.system;
namespace engine.core
{
	/// <summary>A static class with string convenience methods.</summary><langversion>3.0</langversion><playerversion>Flash 9</playerversion>
	public class RxString : _root.Object
	{
		private const string s_emptyString = "";

		/// <summary>The string form of a value, as String(value) gives it.</summary>
		public static string ToString(object value)
		{
			return PSConverter.ImplicitToString(value);
		}

		/// <summary>Returns true if a string has an expected prefix or beginning.</summary>
		public static bool BeginsWith(string str, string prefix)
		{
			// A null prefix counts as matching, even when str is also null.
			if (prefix == null)
			{
				// A null value is always contained within a string by definition
				return true;
			}
			else if (str == null)
			{
				return false;
			}
		
			// The length check lets a longer prefix return false without searching.
			return (String.get_length(str) >= String.get_length(prefix)) && (String.indexOf(str, prefix, 0) == 0);
		}
		
		/// <summary>Converts a string to a number, or returns the default value if the string doesn't translate.</summary>
		public static double ConvertToNumber(string str, double defaultValue)
		{
		    double number = defaultValue;
		    // Null and empty strings are falsy, so they keep the default instead of converting to
		    // 0.
		    if (PSConverter.ToBoolean(str))
		    {
		        number = PSConverter.ToNumber(str);
		        // Non-numeric text converts to NaN and falls back to the default.
		        if (isNaN_fn.isNaN(number))
		        {
		            number = defaultValue;
		        }
		    }
		    return number;
        }
		
		/// <summary>Strips all HTML from the string; we have to do this by hand because the
		/// TextField's stylesheet support does this incorrectly.</summary>
		public static string StripHTML(string input)
		{
			// Tags become spaces rather than being removed, so adjacent words like "a<br>b" stay
			// separated; the next steps collapse and trim the extra whitespace.
			var output = String.replace(input, new RegExp(@"<.*?>", "g"), " ");
			output = String.replace(output, new RegExp(@"\s+", "g"), " ");
			output = String.replace(output, new RegExp(@"^\s+|\s+$", "g"), string.Empty);
			// Any angle brackets left after tag removal, such as a lone "<", are escaped so the
			// result renders as plain text.
			output = String.replace(output, "<", "&lt;");
			output = String.replace(output, ">", "&gt;");
			return output;
		}
		
		/// <summary>Convenience method for Flash's string.intern().</summary>
		public static string Intern(string str)
		{
			return global::System.String.Intern(str);
		}
		
		/// <summary>Takes a temporary string value, interns it with the provided local hash,
		/// and returns the revised reference.</summary>
		public static string InternLocal(object pool, string str)
		{
			// Empty strings are not stored in the pool.
			if (str == null)						return null;
			if (String.get_length(str) < 1)	return string.Empty;
			// A pooled entry is returned only if truthy; otherwise str itself becomes the pooled
			// instance for later calls.
			string i = ((dynamic)pool)[str];						if (PSConverter.ToBoolean(i))	return i;
			((dynamic)pool)[str] = str;							return str;
		}
		
		 // Need hooks like this to switchout our ASx's Regexes
		// for the final target implementation.
		/// <summary>Trims white space from the begining and end of the provided string.</summary>
		public static string Trim(string str)
		{
			return String.replace(str, new RegExp(@"^\s+|\s+$", "g"), string.Empty);
		}
	}
}
