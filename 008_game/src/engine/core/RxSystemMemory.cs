using PlayScript;
using _root;
using Number = _root.Number;
namespace engine.core
{
	/// <summary>Manages memory details for systems.</summary><playerversion>Flash 9</playerversion><langversion>3.0</langversion>
	public class RxSystemMemory : _root.Object
	{
		public RxSystemMemory() : base()
		{
		}
		
		/// <summary>Forces collections of out-of-scope objects.</summary>
		public static void Collect()
		{
			flash.system.System.gc();
		}
		
		
		/// <summary>Enables or disables major garbage collections by the runtime.</summary><param name="flag">Whether or not to enable this feature.</param>
		public static void EnableMajorCollection(bool flag)
		{
			flash.system.System.gc_enable_major(flag);
		}
		
		/// <summary>Retrieves the total amount of RAM allocated by the runtime.</summary><returns>A String containing the formatted output.</returns>
		public static string GetTotal()
		{
			return RxSystemMemory.ToSizeString(flash.system.System.totalMemoryNumber);
		}
		
		/// <summary>Retrieves the total amount of "inuse" RAM allocated by the runtime,
		/// calculated as the total amount minus the free space.</summary><returns>A String containing the formatted output.</returns>
		public static string GetUsed()
		{
			// Used memory is total minus the runtime's free pool.
			return RxSystemMemory.ToSizeString(flash.system.System.totalMemoryNumber - flash.system.System.freeMemory);
		}
		
		/// <summary>Converts the specified memory size into a short human-readable string.</summary><param name="size">A value indicating the number of bytes to convert.</param><param name="decimalPlaces">An optional amount of precision to apply to the output, in decimal places.</param><returns>A String containing the formatted output.</returns>
		public static string ToSizeString(double size, int decimalPlaces = (int)(2))
		{
			string suffix;
			
			var testSize = Math.abs(size);
			// Thresholds use the absolute value so negative sizes get the same suffix as positive
			// ones.
			if (testSize < 1024)
			{
				suffix = "B";
			}
			else if (testSize < 1024 * 1024) // >= 1KB and < 1MB
			{
				suffix = "KB";
				// Example: 1536 bytes falls in this band and formats as "1.50KB" with two decimal
				// places.
				size *= 1 / 1024.0;
			}
			else if (testSize < 1024 * 1024 * 1024)
			{
				suffix = "MB";
				size *= 1 / (1024.0 * 1024);
			}
			else
			{
				suffix = "GB";
				size *= 1 / (1024.0 * 1024 * 1024);
			}
			
			// The sign is kept, so -2048 becomes "-2.00KB".
			return Number.toFixed(size, (uint) decimalPlaces) + suffix;
		}
	}
}
