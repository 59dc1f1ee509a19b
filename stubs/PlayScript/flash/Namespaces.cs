// Stands in for the PlayScript runtime (flash API): packages of the flash API that the game's
// files import but take nothing from. Each is declared here so that the imports resolve.
namespace flash.accessibility { internal static class PackageMarker { } }
namespace flash.html { internal static class PackageMarker { } }
namespace flash.net.drm { internal static class PackageMarker { } }
namespace flash.printing { internal static class PackageMarker { } }
namespace flash.profiler { internal static class PackageMarker { } }
namespace flash.sampler { internal static class PackageMarker { } }
namespace flash.security { internal static class PackageMarker { } }
namespace flash.text.engine { internal static class PackageMarker { } }
namespace flash.text.ime { internal static class PackageMarker { } }
namespace flash.xml { internal static class PackageMarker { } }
namespace flash._classes { internal static class PackageMarker { } }
