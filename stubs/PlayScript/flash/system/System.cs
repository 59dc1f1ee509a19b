// Stands in for the PlayScript runtime (flash API): flash.system Capabilities, System,
// ApplicationDomain (with the domain memory that avm2.intrinsics.memory reads and writes),
// Security, SecurityPanel and LoaderContext.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;

namespace flash.system
{
	/// <summary>
	/// What the device and runtime are. The host (PlayScript.Player) fills in the screen; the
	/// operating system string reads "Android &lt;version&gt;" as on the devices the app runs on.
	/// </summary>
	public static class Capabilities
	{
		private static string s_os;

		public static string os
		{
			get
			{
				if (s_os == null)
				{
					string fromEnvironment = Environment.GetEnvironmentVariable("PLAYSCRIPT_OS");
					s_os = string.IsNullOrEmpty(fromEnvironment) ? "Android 4.4" : fromEnvironment;
				}
				return s_os;
			}
			set { s_os = value; }
		}

		public static string model { get; set; } = "PlayScript";

		/// <summary>"AND major,minor,build,revision".</summary>
		public static string version
		{
			get { return "AND 11,7,700,0"; }
		}

		public static string playerType
		{
			get { return "Desktop"; }
		}

		public static bool isDebugger
		{
			get { return Debugger.IsAttached; }
		}

		/// <summary>The user's language as an ISO 639-1 code (zh-CN/zh-TW and pt-BR/pt-PT keep their region).</summary>
		public static string language
		{
			get
			{
				CultureInfo culture = CultureInfo.CurrentUICulture;
				string two = culture.TwoLetterISOLanguageName;
				if (two == "iv" || string.IsNullOrEmpty(two)) return "en";
				if (two == "zh") return culture.Name.IndexOf("TW", StringComparison.Ordinal) >= 0 || culture.Name.IndexOf("Hant", StringComparison.Ordinal) >= 0 ? "zh-TW" : "zh-CN";
				if (two == "pt") return culture.Name.IndexOf("BR", StringComparison.Ordinal) >= 0 ? "pt-BR" : "pt-PT";
				return two;
			}
		}

		public static string cpuArchitecture
		{
			get
			{
				switch (RuntimeInformation.ProcessArchitecture)
				{
					case Architecture.Arm:
					case Architecture.Arm64:
						return "ARM";
					default:
						return "x86";
				}
			}
		}

		public static bool supports64BitProcesses
		{
			get { return Environment.Is64BitOperatingSystem; }
		}

		public static double screenResolutionX { get; set; } = 1280;

		public static double screenResolutionY { get; set; } = 720;

		public static double screenDPI { get; set; } = 160;

		/// <summary>The capabilities as URL-encoded name=value pairs.</summary>
		public static string serverString
		{
			get
			{
				return "OS=" + Uri.EscapeDataString(os) + "&L=" + language +
					"&V=" + Uri.EscapeDataString(version) + "&PT=" + playerType + "&R=" + screenResolutionX + "x" + screenResolutionY +
					"&DP=" + screenDPI + "&ARCH=" + cpuArchitecture + "&DEB=" + (isDebugger ? "t" : "f");
			}
		}
	}

	/// <summary>The runtime's memory figures and garbage collector.</summary>
	public static class System
	{
		/// <summary>Text files are read in the system code page (instead of UTF-8) while true.</summary>
		public static bool useCodePage;

		public static uint totalMemory
		{
			get { return (uint)Math.Min(uint.MaxValue, totalMemoryNumber); }
		}

		/// <summary>Bytes the runtime has allocated (managed heap in use).</summary>
		public static double totalMemoryNumber
		{
			get { return GC.GetTotalMemory(false); }
		}

		/// <summary>Bytes the runtime has reserved but not in use.</summary>
		public static double freeMemory
		{
			get
			{
				GCMemoryInfo info = GC.GetGCMemoryInfo();
				return Math.Max(0, info.HeapSizeBytes - GC.GetTotalMemory(false));
			}
		}

		/// <summary>Bytes of the process's private memory.</summary>
		public static double privateMemory
		{
			get
			{
				using (Process p = Process.GetCurrentProcess())
				{
					return p.PrivateMemorySize64 != 0 ? p.PrivateMemorySize64 : p.WorkingSet64;
				}
			}
		}

		public static void gc()
		{
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		/// <summary>Allows (true) or holds back (false) full collections.</summary>
		public static void gc_enable_major(bool enable)
		{
			global::System.Runtime.GCSettings.LatencyMode = enable ? global::System.Runtime.GCLatencyMode.Interactive : global::System.Runtime.GCLatencyMode.SustainedLowLatency;
		}

		/// <summary>Lets go of an XML object's nodes at once.</summary>
		public static void disposeXML(_root.XML node)
		{
		}
	}

	public sealed class ApplicationDomain
	{
		private static readonly ApplicationDomain s_current = new ApplicationDomain();
		private static byte[] s_domainMemory = new byte[1024];

		public static ApplicationDomain currentDomain
		{
			get { return s_current; }
		}

		/// <summary>The size of the domain memory; setting it keeps what fits.</summary>
		public static int domainMemorySize
		{
			get { return s_domainMemory.Length; }
			set
			{
				int size = Math.Max(1024, value);
				if (size != s_domainMemory.Length) global::System.Array.Resize(ref s_domainMemory, size);
			}
		}

		internal static byte[] DomainMemory
		{
			get { return s_domainMemory; }
		}

		/// <summary>A class of the loaded code by its qualified name ("package.Class" or "package::Class").</summary>
		public object getDefinition(string name)
		{
			Type t = FindType(name);
			if (t == null) throw new _root.ReferenceError("Error #1065: Variable " + name + " is not defined.", 1065);
			return t;
		}

		private static Type FindType(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string clr = name.Replace("::", ".");
			foreach (global::System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(clr, false) ?? a.GetType("_root." + clr, false);
				if (t != null) return t;
			}
			return null;
		}
	}

	/// <summary>Everything the application loads is its own, so the sandbox grants all.</summary>
	public static class Security
	{
		public static void allowDomain(params object[] domains)
		{
		}

		public static void allowInsecureDomain(params object[] domains)
		{
		}

		/// <summary>Cross-domain policy files are not needed by an application sandbox; nothing is fetched.</summary>
		public static void loadPolicyFile(string url)
		{
		}

		public static void showSettings(string panel = SecurityPanel.DEFAULT)
		{
		}
	}

	public static class SecurityPanel
	{
		public const string DEFAULT = "default";
		public const string DISPLAY = "display";
	}

	public class LoaderContext
	{
		/// <summary>"onLoad" or "onDemand": when images are decoded.</summary>
		public string imageDecodingPolicy = "onDemand";

		public LoaderContext(bool checkPolicyFile = false, ApplicationDomain applicationDomain = null, object securityDomain = null)
		{
		}
	}
}
