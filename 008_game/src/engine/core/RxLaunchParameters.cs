/*
 * Gathers launch settings as string values in one shared dynamic object and reads them back
 * through typed getters. The object is filled from plain objects, JSON text, base64-encoded JSON
 * and XML. Every source goes through WriteKey, so a key written later replaces its earlier value.
 * Missing or unparsable values read as 0, false, null or an empty vector, depending on the getter.
 */
using System;
using flash.utils;
using _root;
using PlayScript.DynamicRuntime;
using RegExp = _root.RegExp;

namespace engine.core
{
public class RxLaunchParameters : _root.Object
{
/// <summary>
/// Key naming another layout for the skills panel (the panel keeps its default without it).
/// </summary>
public const string K_SKILL_DIALOG_XFL = "skillDialogXFL";

private static bool s_echoParameters = false;

private static object s_parameters = Object_fn.Object();

private static PSGetIndex s_getIndex = new PSGetIndex();

private static PSSetIndex s_setIndex = new PSSetIndex();

public static bool GetEchoParameters()
{
return RxLaunchParameters.s_echoParameters;
}

public static void SetEchoParameters(bool value)
{
RxLaunchParameters.s_echoParameters = value;
}

/// <summary>
/// Stores each enumerable key of the object, with its value converted to a string. A falsy object
/// adds nothing.
/// </summary>
public static void AddObject(object @object)
{
if (PSConverter.ToBoolean(@object))
{
var e = PlayScript.Dynamic.GetKeyEnumerator(@object);
while (e.MoveNext())
{
var k = PSConverter.ToString(e.Current);

RxLaunchParameters.WriteKey(k, RxLaunchParameters.s_getIndex.GetIndexToString(@object, k));
}
}
}

public static void AddJSON(string data)
{
if (PSConverter.ToBoolean(data))
{
object @object = JSON.parse(data, null);

RxLaunchParameters.AddObject(@object);
}
}

public static void AddJSON64(string data)
{
if (PSConverter.ToBoolean(data))
{
// Decodes the base64 text to bytes, then parses their string form as JSON.
ByteArray ba = RxBase64.Decode(data);

RxLaunchParameters.AddJSON(ba.toString());
}
}

public static void AddXML(RxXMLNode xml)
{
if (xml != null)
{
RxLaunchParameters.parseXML(xml);
}
}

public static void WriteKey(string key, string value)
{
if (RxLaunchParameters.s_echoParameters)
{
RxLog.Info("    WriteKey " + key + "  " + value);
}

RxLaunchParameters.s_setIndex.SetIndexToString(RxLaunchParameters.s_parameters, key, value);
}

public static bool Exists(string key)
{
return PlayScript.Dynamic.hasOwnProperty(RxLaunchParameters.s_parameters, key);
}

public static string GetString(string key)
{
return RxLaunchParameters.s_getIndex.GetIndexImplicitToString(RxLaunchParameters.s_parameters, key);
}

public static int GetInt(string key)
{
return RxLaunchParameters.s_getIndex.GetIndexToInt(RxLaunchParameters.s_parameters, key);
}

/// <summary>
/// Missing or non-numeric values read as NaN and are returned as 0.
/// </summary>
public static double GetNumber(string key)
{
double num = RxLaunchParameters.s_getIndex.GetIndexToNumber(RxLaunchParameters.s_parameters, key);

if (isNaN_fn.isNaN(num))
{
return 0;
}

return num;
}

/// <summary>
/// A missing key or the strings 0, false or off give false, and any other text gives true. The
/// comparison is case-sensitive, so False reads as true.
/// </summary>
public static bool GetBoolean(string key)
{
string val = RxLaunchParameters.s_getIndex.GetIndexImplicitToString(RxLaunchParameters.s_parameters, key);

if (PSConverter.ToBoolean(val))
{
if (val == string.Empty || val == "0" || val == "false" || val == "off")
{
return false;
}

return true;
}

return false;
}

/// <summary>
/// Returns null for a missing or empty value. Otherwise it splits on separator, then can trim
/// whitespace at both ends and lowercase each part: a, B with both options gives a and b.
/// </summary>
public static _root.Array GetArray(string key, bool trim = false, bool lowerCase = false, string separator = ",")
{
string val = RxLaunchParameters.s_getIndex.GetIndexImplicitToString(RxLaunchParameters.s_parameters, key);

if (PSConverter.ToBoolean(val))
{
_root.Array parts = _root.String.split(val, separator, int.MaxValue);

if (trim)
{
for (int i = 0; i < parts.length; i++)
{
var part = PSConverter.ImplicitToString(parts[i]);

parts[i] = (object)_root.String.replace(part, new RegExp("^\\s+|\\s+$", "g"), string.Empty);
}
}

if (lowerCase)
{
for (int i = 0; i < parts.length; i++)
{
var part = PSConverter.ImplicitToString(parts[i]);

parts[i] = (object)_root.String.toLowerCase(part);
}
}
return parts;
}

return null;
}

public static Vector<int> GetVectorOfInt(string key)
{
// Calls GetArray without trimming or lowercasing. A missing key gives an empty vector rather than
// null.
var parts = RxLaunchParameters.GetArray(key);

var v = new Vector<int>(0, false);

if (parts != null)
{
var enumerator = _root.Array.GetValueEnumerator(parts);

while (enumerator.MoveNext())
{
var s = PSConverter.ToString(enumerator.Current);

v.push(PSConverter.ToInt(s));
}
}

return v;
}

public static Vector<string> GetVectorOfString(string key)
{
var parts = RxLaunchParameters.GetArray(key);

var v = new Vector<string>(0, false);

if (parts != null)
{
var enumerator = _root.Array.GetValueEnumerator(parts);

while (enumerator.MoveNext())
{
var s = PSConverter.ToString(enumerator.Current);

v.push(s);
}
}

return v;
}

/// <summary>
/// Parses the stored string as JSON on every call. An empty or missing value gives null.
/// </summary>
public static object GetObject(string key)
{
string val = RxLaunchParameters.s_getIndex.GetIndexImplicitToString(RxLaunchParameters.s_parameters, key);

if (val != null && _root.String.get_length(val) > 0)
{
return JSON.parse(val, null);
}

return null;
}

/// <summary>
/// Builds one line per key in the form key is value.
/// </summary>
public static string ListAllParameters()
{
ByteArray bytes = new ByteArray();

var e = PlayScript.Dynamic.GetKeyEnumerator(RxLaunchParameters.s_parameters);
while (e.MoveNext())
{
var key = PSConverter.ToString(e.Current);

bytes.writeUTFBytes(key + " is " + RxLaunchParameters.s_getIndex.GetIndexImplicitToString(RxLaunchParameters.s_parameters, key) + "\n");
}

return bytes.toString();
}

/// <summary>
/// Tag names are lowercased before matching, while the target string is compared to them unchanged.
/// </summary>
private static void parseXML(RxXMLNode node)
{
string target = RxTarget.GetTarget();

var enumerator = Vector<RxXMLNode>.GetValueEnumerator(node.GetChildren());

while (enumerator.MoveNext())
{
var child = enumerator.Current;

string tag = _root.String.toLowerCase(child.GetTag());

// The four variable tags are handled alike: every attribute becomes a key whose value is stored as
// a string.
if (tag == "var" || tag == "ivar" || tag == "nvar" || tag == "svar")
{
object atts = child.GetAttributes();

var e = PlayScript.Dynamic.GetKeyEnumerator(atts);
while (e.MoveNext())
{
var key = PSConverter.ToString(e.Current);

var value = RxLaunchParameters.s_getIndex.GetIndexImplicitToString(atts, key);

RxLaunchParameters.WriteKey(key, value);
}
}
else if (tag == "web" || tag == "mobile" || tag == "desktop" || tag == "tablet" || tag == "phone")
{
// A platform section applies when it names the current target, or when it is mobile and RxTarget
// counts the target as mobile.
if (tag == target || (tag == "mobile" && RxTarget.IsMobile()))
{
RxLaunchParameters.parseXML(child);
}
}
else if (tag == "xamarin")
{
// xamarin and android sections always apply, and flash and ios sections are always skipped.
RxLaunchParameters.parseXML(child);
}
else if (tag == "flash")
{
continue;
}
else if (tag == "ios")
{
continue;
}
else if (tag == "android")
{
RxLaunchParameters.parseXML(child);
}
else
{
// enableTags is read again for each unknown tag, so a variable written earlier in the same walk
// can enable sections that follow it.
var enabledTags = RxLaunchParameters.GetArray("enableTags", true, true);

if (enabledTags != null)
{
if (enabledTags.indexOf(tag, 0) != -1)
{
RxLaunchParameters.parseXML(child);
}
}
}
}
}
}
}
