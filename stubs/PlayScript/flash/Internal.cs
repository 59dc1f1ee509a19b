// Stands in for the PlayScript runtime (flash API): small helpers shared by the flash classes.
using System;
using System.Globalization;
using System.IO;

namespace flash
{
	internal static class FlashRuntime
	{
		/// <summary>A number as ActionScript prints it: integers without a fraction, NaN, Infinity.</summary>
		public static string Num(double value)
		{
			if (double.IsNaN(value)) return "NaN";
			if (double.IsPositiveInfinity(value)) return "Infinity";
			if (double.IsNegativeInfinity(value)) return "-Infinity";
			if (value == Math.Floor(value) && Math.Abs(value) < 1e21) return ((decimal)value).ToString(CultureInfo.InvariantCulture);
			return value.ToString("R", CultureInfo.InvariantCulture);
		}

		private static string s_storageDirectory;

		/// <summary>
		/// Where the application keeps its own files (shared objects, preferences, the storage
		/// directory of flash.filesystem.File): $PLAYSCRIPT_STORAGE, or a folder named after the
		/// program under the user's local application data.
		/// </summary>
		public static string StorageDirectory
		{
			get
			{
				if (s_storageDirectory == null)
				{
					string dir = Environment.GetEnvironmentVariable("PLAYSCRIPT_STORAGE");
					if (string.IsNullOrEmpty(dir))
					{
						string baseDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
						if (string.IsNullOrEmpty(baseDir)) baseDir = Path.GetTempPath();
						string app = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? "app";
						dir = Path.Combine(baseDir, "PlayScript", app);
					}
					Directory.CreateDirectory(dir);
					s_storageDirectory = dir;
				}
				return s_storageDirectory;
			}
			set { s_storageDirectory = value; }
		}
	}
}
