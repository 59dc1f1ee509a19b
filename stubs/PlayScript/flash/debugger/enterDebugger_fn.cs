// Stands in for the PlayScript runtime (flash API): flash.debugger.enterDebugger(), which stops in the
// debugger when one is attached and does nothing otherwise.
namespace flash.debugger
{
	public static class enterDebugger_fn
	{
		public static void enterDebugger()
		{
			if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
		}
	}
}
