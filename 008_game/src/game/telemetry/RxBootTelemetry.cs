/*
 * Sends a single boot performance message per run. The first SendEvent call records the time since
 * start, converting getTimer milliseconds to seconds (12,500 ms becomes 12.5), along with loaded
 * and cached byte counts, total memory and the renderer's GPU score. Later calls do nothing.
 */
using PlayScript;
using System;
using System.Collections;

using PlayScript.DynamicRuntime;
using System.Collections.Generic;
using PlayScript.Expando;
using Error = System.ApplicationException;
using ArgumentError = System.ArgumentException;
using Namespace = System.String;
using XML = System.Xml.XmlElement;
using XMLList = System.Collections.Generic.IEnumerable<System.Xml.XmlElement>;


namespace game.telemetry
{
	public class RxBootTelemetry:_root.Object
	{
	
		private static bool s_sent = false;
		
		
		public static void SendEvent()
		{
			if (!(bool)s_sent)
			{
				// The flag is set before anything is collected, so a repeat call sends nothing
				// even if this first attempt throws partway through.
				s_sent = true;

				game.graphics.away3d.RxRenderer renderer = game.graphics.away3d.RxRenderer.GetInstance();
				game.messages.telemetry.RxTelemetry_BootPerformance bootTelemetry = new game.messages.telemetry.RxTelemetry_BootPerformance();
				bootTelemetry.bootTime = flash.utils.getTimer_fn.getTimer()*0.001;
				
				bootTelemetry.loadedBytes = engine.loader.RxFileLoader.GetLoadedBytes();
				bootTelemetry.cacheBytes = engine.loader.RxFileLoader.GetCacheBytes();
				bootTelemetry.totalMemory = flash.system.System.totalMemory;
				bootTelemetry.gpuScore = (double)renderer.GetGPUPerfScore();
				game.network.RxTransactionServer.instance.SendMessage(bootTelemetry);
			}//End if
		}//End function
	}//End class

}
