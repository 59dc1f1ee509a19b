// Stand-in for MiniJson.Json (the small JSON reader the app uses for push notification data). The text is read
// with System.Text.Json and turned into the PlayScript runtime's values, as the callers cast them: an object
// becomes a PlayScript.Expando.ExpandoObject, an array a _root.Array, a string a string, true/false a bool, null
// null, and a number an int when it is a whole number that fits one, else a double (as ActionScript's int/Number).
using System;
using System.Text.Json;

namespace MiniJson
{
	public static class Json
	{
		/// <summary>
		/// Reads a JSON text. With strict false (what the app passes) trailing commas and comments are let through;
		/// with strict true only plain RFC 8259 JSON is. Text that is not JSON throws a JsonException.
		/// </summary>
		public static object Parse(string json, bool strict)
		{
			var options = new JsonDocumentOptions
			{
				AllowTrailingCommas = !strict,
				CommentHandling = strict ? JsonCommentHandling.Disallow : JsonCommentHandling.Skip,
			};
			using (var doc = JsonDocument.Parse(json, options))
			{
				return Convert(doc.RootElement);
			}
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var obj = new PlayScript.Expando.ExpandoObject();
					foreach (var p in e.EnumerateObject())
						obj[p.Name] = Convert(p.Value);
					return obj;
				case JsonValueKind.Array:
					var array = new _root.Array();
					foreach (var item in e.EnumerateArray())
						array.push(Convert(item));
					return array;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					int i;
					if (e.TryGetInt32(out i))
						return i;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
