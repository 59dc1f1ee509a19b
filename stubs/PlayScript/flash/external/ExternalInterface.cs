// Stands in for the PlayScript runtime (flash API): flash.external.ExternalInterface, the bridge
// to a hosting web page. An application has no page, so the interface is not available; call()
// and addCallback() are refused as in a player without a container.
using System;

namespace flash.external
{
	public static class ExternalInterface
	{
		public static bool available
		{
			get { return false; }
		}

		public static object call(string functionName, params object[] arguments)
		{
			throw new _root.Error("Error #2067: The ExternalInterface is not available in this container.", 2067);
		}

		public static void addCallback(string functionName, Delegate closure)
		{
			throw new _root.Error("Error #2067: The ExternalInterface is not available in this container.", 2067);
		}
	}
}
