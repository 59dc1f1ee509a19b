/*
 * Static string helpers for asset paths. They treat both "/" and "\" as separators and take
 * whichever occurs last. They merge relative paths, split and strip names, and normalize non-http
 * URLs. They also build the compressed GPU texture URL for an image. Two static settings choose
 * that URL's subfolder: the texture format and ETC2 support. Two fixed tables pick alternative
 * subfolders for specific files.
 */
using engine.core;
using flash.display;
using flash.events;
using flash.filters;
using flash.geom;
using flash.media;
using flash.system;
using flash.text;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using _root;

namespace engine.loader
{
	public class RxFilePath : _root.Object
	{
		/// <summary>
		/// A leading separator marks a root-relative resource: the separator is dropped and the
		/// base is ignored. Otherwise the base's directory, up to and including its last separator,
		/// is prefixed, e.g. "ui/menu/main.xml" with "icon.png" gives "ui/menu/icon.png".
		/// </summary>
		public static string MergePath(string basePath, string resourcePath)
		{
			if (_root.String.indexOf(resourcePath, "/", 0.0) == 0)
			{
				return _root.String.slice(resourcePath, 1);
			}
			if (_root.String.indexOf(resourcePath, "\\", 0.0) == 0)
			{
				return _root.String.slice(resourcePath, 1);
			}
			if (basePath == null)
			{
				return resourcePath;
			}
			
			int lastSlash = _root.String.lastIndexOf(basePath, "/", +2.147483647E+9);
			int lastBackslash = _root.String.lastIndexOf(basePath, "\\", +2.147483647E+9);
			int lastSeparator = lastSlash <= lastBackslash ? lastBackslash : lastSlash;
			
			string path = string.Empty;
			// A separator at index 0 is not counted, so base "/a.xml" with "b.png" gives just
			// "b.png".
			if (lastSeparator > 0)
			{
				path = _root.String.substring(basePath, 0.0, (double)(lastSeparator + 1));
			}
			
			path += resourcePath;
			return path;
		}
		
		/// <summary>
		/// E.g. "a/b/c.png" gives "c.png", or "c" when includeExtension is false; a path with no
		/// separator is returned whole.
		/// </summary>
		public static string GetBaseName(string path, bool includeExtension = true)
		{
			int lastSlash = _root.String.lastIndexOf(path, "/", +2.147483647E+9);
			int lastBackslash = _root.String.lastIndexOf(path, "\\", +2.147483647E+9);
			int lastSeparator = lastSlash <= lastBackslash ? lastBackslash : lastSlash;
			
			var name = path;
			if (lastSeparator > 0)
			{
				name = _root.String.substring(path, (double)(lastSeparator + 1), +2.147483647E+9);
			}
			
			if (!includeExtension && name != null)
			{
				name = StripExtension(name);
			}
			
			return name;
		}
		
		public static string StripExtension(string path)
		{
			if (path != null)
			{
				int lastDot = _root.String.lastIndexOf(path, ".", +2.147483647E+9);
				// Cuts from the last dot onward, e.g. "c.png" becomes "c"; a path with no dot is
				// unchanged.
				if (lastDot != -1)
				{
					path = _root.String.substring(path, 0.0, (double)lastDot);
				}
			}
			
			return path;
		}
		
		/// <summary>
		/// Returns [directory with trailing separator, filename], e.g. "ui/a.png" gives ["ui/",
		/// "a.png"]; with no separator the directory is empty.
		/// </summary>
		public static Vector<string> SplitPath(string path)
		{
			int lastSlash = _root.String.lastIndexOf(path, "/", +2.147483647E+9);
			int lastBackslash = _root.String.lastIndexOf(path, "\\", +2.147483647E+9);
			int lastSeparator = lastSlash <= lastBackslash ? lastBackslash : lastSlash;
			string directory, filename;
			if (lastSeparator > 0)
			{
				directory = _root.String.substring(path, 0.0, (double)(lastSeparator + 1));
				filename = _root.String.substring(path, (double)(lastSeparator + 1), +2.147483647E+9);
			}
			else
			{
				directory = string.Empty;
				filename = path;
			}
			
			return _root.Vector_fn.Vector<string>(_root.Array_fn.Array(new string[] { directory, filename }));
		}
		
		public static string NormalizeURL(string url)
		{
			if (url == null)
			{
				return null;
			}
			
			// URLs that start with lowercase "http" are returned untouched; this check runs before
			// lowercasing.
			if (_root.String.indexOf(url, "http", 0.0) == 0)
			{
				return url;
			}
			
			url = _root.String.toLowerCase(url);
			url = _root.String.replace(url, new RegExp("\\\\", "g"), "/");
			
			var array = new _root.Array();
			var tokens = _root.String.split(url, "/");
			// Empty segments are dropped, so leading and doubled slashes vanish, and ".." removes
			// the previous segment, e.g. "Data\UI\..\Img.PNG" gives "data/img.png".
			foreach(string token in tokens)
			{
				if (token == "..")
				{
					array.pop();
				}
				else if (token != string.Empty)
				{
					array.push(token);
				}
			}
			
			return array.join("/");
		}

		public static void SetGpuTextureFormat(string ext)
		{
			// The default subfolder until this is called is "xyz/".
			s_textureSubdir = ext + "7z/";
		}

		public static void SetGPUSupportsETC2()
		{
			s_supportsETC2 = true;
		}

		static string UseAlternateTexture(string url)
		{
			// Keys must match the url exactly. The ETC2 table is checked only after
			// SetGPUSupportsETC2 and takes priority over the ETC1 table.
			if(s_supportsETC2 && PlayScript.Dynamic.hasOwnProperty(s_etc2Textures, url))
				return "etc27z/";
			
			if(PlayScript.Dynamic.hasOwnProperty(s_etc1Textures, url))
				return "etc7z/";

			return null;
		}

		/// <summary>
		/// E.g. "ui/atlases/globals.png" becomes "ui/atlases/globals.7z" placed in the chosen
		/// subfolder: "ui/atlases/etc27z/globals.7z" with ETC2 support, otherwise
		/// "ui/atlases/xyz/globals.7z" under the default format.
		/// </summary>
		public static string GetGpuTextureUrl(string url, string subPath = null)
		{
			Vector<string> urlParts = SplitPath(url);
			
			if(subPath == null) subPath = urlParts[0];
			string textureExt = "7z";
			int i = _root.String.lastIndexOf(urlParts[1], ".", +2.147483647E+9);
			if (i != -1)
			{
				urlParts[1] = _root.String.substring(urlParts[1], 0.0, (double)(i + 1)) + textureExt;
			}
			else
			{
				urlParts[1] = urlParts[1] + "." + textureExt;
			}

			string destination = s_textureSubdir;

			var alternate = UseAlternateTexture(url);
			if(alternate != null)
				destination = alternate;

			// A supplied subPath replaces the url's own directory and should end with a separator.
			return subPath + destination + urlParts[1];
		}

		public static bool IsGpuTextureUrl(string url)
		{
			// The negative start counts from the end, so this tests the last two characters.
			return url != null && _root.String.substr(url, -2.0, +2.147483647E+9) == "7z";
		}

		static string s_textureSubdir = "xyz/";
		static bool s_supportsETC2 = false;

		[AsUntyped]
		static object s_etc1Textures = _root.Object_fn.Object(
			new string[]
			{
				"engine/dot_shadow.atf",
				"cubemaps/cubemap.atf",
				"engine/noise.atf",
				"ui/fonts/sdf_fonts.png",
				"ui/fonts/sdf_fonts_ru.png",
				"loading_splash_opaque.png",
				"loading.png"
			},
			new object[] { true, true, true, true, true, true, true });

		[AsUntyped]
		static object s_etc2Textures = _root.Object_fn.Object(
			new string[]
			{
				"ui/atlases/f_inventory_splash.atf",
				"ui/atlases/globals.png",
				"ui/atlases/globals2.png",
				"ui/atlases/globals3.png",
				"ui/atlases/globals4.png"
			},
			new object[] { true, true, true, true, true });
	}
}
