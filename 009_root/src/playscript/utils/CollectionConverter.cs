/*
 * Converts key/value data between Android Bundle and Java map or list objects, PlayScript
 * Dictionary and Array, ExpandoObject, and a .NET string dictionary. Java maps and lists are
 * walked recursively, so nested maps become Dictionary and nested lists become Array at any depth.
 * The two methods that fill a Bundle copy only int, float, double and string values and skip every
 * other entry without notice. Each method builds and returns a new container.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayScript;

using Android.OS;

using Java.Util;

using PlayScript.Expando;

using flash.utils;

namespace playscript.utils
{
    public static class CollectionConverter
    {
        public static System.Collections.Generic.Dictionary<string, string> ConvertFLDictionaryToCSStringDictionary(Dictionary src)
        {
            // Stays null when src is null, so a null input yields null rather than an empty
            // dictionary.
            System.Collections.Generic.Dictionary<string, string> output = null;
            if (src != null)
            {
                IEnumerator enumerator = src.GetEnumerator();
                output = new System.Collections.Generic.Dictionary<string, string>();
                while (enumerator.MoveNext())
                {
                    KeyValuePair<object, object> pair = (KeyValuePair<object,object>)enumerator.Current;
                    // Keys go through ToString and are stored by indexer, so distinct keys with
                    // the same text collapse and the later one wins, e.g. the keys 1 and "1" both
                    // become "1".
                    output[pair.Key.ToString()] = pair.Value.ToString();
                }
            }
            
            return output;
        }
        
        public static Dictionary ConvertBundleToFLDictionary(Bundle src)
        {
            Dictionary output = new Dictionary(false);

            // Values that are Java maps or lists are converted recursively. Any other value is
            // stored as it is.
            foreach (string key in src.KeySet())
            {
                object val = src.Get(key);
                if (val is AbstractMap)
                    val = ConvertJavaMapToFLDictionary((AbstractMap)val);
                else if (val is AbstractList)
                    val = ConvertJavaListToFLArray((AbstractList)val);

                output.Add(key, val);
            }

            return output;
        }
        
        public static Bundle ConvertFLDictionaryToBundle(Dictionary src)
        {
            Bundle bundle = new Bundle();
            
            foreach (string key in src.Keys)
            {
                var val = src[key];
                // Only these four types are copied. A long, a bool or a nested Dictionary, for
                // example, is dropped from the Bundle.
                if (val is int)
                    bundle.PutInt(key, (int)val);
                else if (val is float)
                    bundle.PutFloat(key, (float)val);
                else if (val is double)
                    bundle.PutDouble(key, (double)val);
                else if (val is string)
                    bundle.PutString(key, (string)val);
            }
            
            return bundle;
        }

        public static _root.Array ConvertJavaListToFLArray(AbstractList list)
        {
            _root.Array output = new _root.Array();

            // The list size is read on every pass.
            for (var i=0; i<list.Size(); i++)
            {
                object val = list.Get(i);

                // A nested value is converted the same way as in the Bundle conversion, so a list
                // of maps becomes an Array of Dictionary objects.
                if (val is AbstractMap)
                    val = ConvertJavaMapToFLDictionary((AbstractMap)val);
                else if (val is AbstractList)
                    val = ConvertJavaListToFLArray((AbstractList)val);
                
                output.push(val);
            }
            
            return output;
        }
        
        public static Dictionary ConvertJavaMapToFLDictionary(AbstractMap map)
        {
            Dictionary output = new Dictionary(false);
            
            // Every key must be a string, because the foreach casts each key to string.
            foreach (string key in map.KeySet())
            {
                object val = map.Get(key);
                if (val is AbstractMap)
                    val = ConvertJavaMapToFLDictionary((AbstractMap)val);
                else if (val is AbstractList)
                    val = ConvertJavaListToFLArray((AbstractList)val);
                
                output[key] = val;
            }
            
            return output;
        }
        
        public static Dictionary ConvertExpandoToFLDictionary(ExpandoObject exObj)
        {
            Dictionary output = new Dictionary(false);
            
            foreach (string key in exObj.Keys)
            {
                object value = null;
                // Only keys that TryGetValue finds are copied. Values are not converted, so a
                // nested ExpandoObject stays as it is.
                var found = exObj.TryGetValue(key, out value);
                if (found)
                    output[key] = value;
            }
            
            return output;
        }
        
        public static Bundle ConvertExpandoToBundle(ExpandoObject src)
        {
            Bundle bundle = new Bundle();
            
            foreach (string key in src.Keys)
            {
                // Applies the same four-type filter as ConvertFLDictionaryToBundle.
                var val = src[key];
                if (val is int)
                    bundle.PutInt(key, (int)val);
                else if (val is float)
                    bundle.PutFloat(key, (float)val);
                else if (val is double)
                    bundle.PutDouble(key, (double)val);
                else if (val is string)
                    bundle.PutString(key, (string)val);
            }
            
            return bundle;
        }
    }
}
