using System;
using _root;
using flash.system;

namespace engine.core
{
	/// <summary>
	/// Facts about the device the app runs on: its form factor, its Android build and the GPU
	/// texture formats to download.
	/// </summary>
	public class DeviceInfo : _root.Object
	{
		/// <summary>
		/// Screens with a diagonal of at least this many inches count as tablets.
		/// </summary>
		private const double TABLET_MIN_DIAGONAL_INCHES = 6.5;

		/// <summary>
		/// Android 5.0 (API level 21) shipped with problems that Android 5.1 fixed; players on it
		/// are told to update.
		/// </summary>
		private const int ANDROID_KNOWN_BUG_API_LEVEL = 21;

		public DeviceInfo() : base()
		{
		}

		/// <summary>
		/// "phone" or "tablet", by the physical size of the screen. A screen whose density is
		/// unknown counts as a phone.
		/// </summary>
		public static string Type
		{
			get
			{
				double dpi = Capabilities.screenDPI;
				if (dpi > 0)
				{
					double widthInches = Capabilities.screenResolutionX / dpi;
					double heightInches = Capabilities.screenResolutionY / dpi;
					double diagonal = System.Math.Sqrt(widthInches * widthInches + heightInches * heightInches);
					if (diagonal >= TABLET_MIN_DIAGONAL_INCHES)
					{
						return "tablet";
					}
				}
				return "phone";
			}
		}

		/// <summary>
		/// The Android API level of the running system, for example 19 for Android 4.4.
		/// </summary>
		public static int AndroidBuildVersionCode
		{
			get
			{
				return (int)Android.OS.Build.VERSION.SdkInt;
			}
		}

		public static bool AndroidKnownBug
		{
			get
			{
				return AndroidBuildVersionCode == ANDROID_KNOWN_BUG_API_LEVEL;
			}
		}

		/// <summary>
		/// The compressed texture format whose files are downloaded: ETC1, which every OpenGL ES
		/// 2.0 Android device decodes.
		/// </summary>
		public static string TextureCompressionFormat
		{
			get
			{
				return "etc";
			}
		}

		/// <summary>
		/// Comma-separated list of every compressed texture format the device decodes.
		/// </summary>
		public static string TextureCompressionFormats
		{
			get
			{
				return "etc";
			}
		}
	}
}
