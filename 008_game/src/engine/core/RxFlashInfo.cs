/*
 * Static helpers over the player's Capabilities strings. They split the version text on spaces and
 * commas into numeric parts, compare a major and minor version, and match the device model by
 * substring against a delimited filter.
 */
using System;
using flash.system;
using _root;
using String = System.String;
using Object = _root.Object;
using Array = _root.Array;

namespace engine.core
{
	public class RxFlashInfo : Object
	{
		public RxFlashInfo()
			: base()
		{
		}

		public static String GetVersion()
		{
			Array array = Capabilities.version.split(new RegExp(@" |,"));
			if (array.length >= 5)
			{
				// Element 0 is whatever precedes the first separator, so elements 1 to 4 hold the
				// four version numbers. With fewer than five parts the result is "n/a".
				return array[1] + "." + array[2] + "." + array[3] + "." + array[4];	
			}
			return "n/a";
		}
		
		public static String GetVersionShort()
		{
			Array array = Capabilities.version.split(new RegExp(@" |,"));
			if (array.length >= 5)
			{
				return array[1] + "." + array[2] + "." + array[3];	
			}
			return "n/a";
		}
		
		public static bool IsAtOrAbove(int major, int minor = 0)
		{
			Array array = Capabilities.version.split(new RegExp(@" |,"));
			int flashMajor = PlayScript.DynamicRuntime.PSConverter.ToInt((System.Object)array[1]);
			int flashMinor = PlayScript.DynamicRuntime.PSConverter.ToInt((System.Object)array[2]);
			
			// A newer major version passes outright, and an equal major compares minors. For
			// example, IsAtOrAbove(11, 2) is true for 11.4 and false for 10.9.
			if (flashMajor > major)
			{
				return true;
			}
			if (flashMajor == major && flashMinor >= minor)
			{
				return true;
			}
			return false;
		}
		
		public static String GetHardwareString()
		{
			return Capabilities.model;
		}
		
		public static bool IsHardwareStringInFilter(String filter, String delim)
		{
			// A null or empty filter never matches.
			if (filter==null || filter.Length==0)
				return false;

			String strDevice = GetHardwareString();
			if (!String.IsNullOrEmpty(strDevice))
			{
				Array filterArray = filter.split(delim);
				if (filterArray != null)
				{
					foreach (String str in filterArray)
					{
						// Any filter entry found anywhere in the model string counts as a match.
						// An empty entry, as from two adjacent delimiters, also matches because
						// indexOf of an empty string returns 0.
						if (strDevice.indexOf(str) > -1)
							return true;
					}
				}
			}
			return false;
		}
	}
}
