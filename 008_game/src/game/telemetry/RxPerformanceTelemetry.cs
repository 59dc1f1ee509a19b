/*
 * Collects frame, memory and backbuffer statistics per mode and sends map play performance
 * messages to the transaction server. SetMode closes the current mode before switching: leaving
 * boot or playing mode sends a message, leaving loading mode records the map load time, and then
 * the sampled statistics are reset. Update counts each call as a sample frame while a mode is
 * active, and in playing mode it also sends a progress message every ten seconds. Only playing
 * mode actually builds a message, so boot mode sends nothing.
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
	public class RxPerformanceTelemetry:_root.Object
	{
		public const uint MODE_DISABLED = 0;
		public const uint MODE_BOOT = 1;
		public const uint MODE_LOADING_MAP = 2;
		public const uint MODE_PLAYING_MAP = 3;
        
		/// <summary>
		/// Starts disabled, so Update does nothing until SetMode switches to another mode.
		/// </summary>
		private static uint m_mode = MODE_DISABLED;
		private static int m_modeStartTime;
		/// <summary>
		/// Not cleared by Reset: it is set when loading ends and then reported in the playing-mode
		/// messages that follow.
		/// </summary>
		private static int m_mapLoadTime;
		private static string m_firstLoad;
		
		// Non-specific telemetry modes can send a ping event if they've been running for too long,
		// so the telemetry can pass on incremental updates if the player never ends the mode.
		private const int TELEMETRY_MESSAGE_PING_TIME_MS = 10000;
		private static int m_sendTelemetryMessageTime;
		
		private static uint m_numSampleFrames;
		private static double m_minFrameTime = double.NaN;
		private static double m_maxFrameTime = double.NaN;
		/// <summary>
		/// Index 0 starts at double.MaxValue so the first sample becomes the minimum, and index 1
		/// is a running mean.
		/// </summary>
		private static _root.Vector<double> m_memoryStats = new _root.Vector<double>(3, false); //{ minimum, mean, maximum }
		private static _root.Vector<double> m_backbufferSizeStats = new _root.Vector<double>(3, false); //{ minimum, mean, maximum }
		/// <summary>
		/// Accumulated frame time per graphics quality level, indexed by quality plus one so that
		/// quality -1 lands at index 0. Update grows the vector when a higher level appears.
		/// </summary>
		private static _root.Vector<double> m_timeInGraphicModes = new _root.Vector<double>(5, false);
		
		static RxPerformanceTelemetry()
		{
			Reset();
		}//End constructor
		
		/// <summary>
		/// The mode, m_mapLoadTime and m_firstLoad are kept. Only sampled values are cleared, and
		/// the quality vector is zeroed but keeps its length.
		/// </summary>
		private static void Reset()
		{
			m_numSampleFrames = 0;
			m_minFrameTime = double.MaxValue;
			m_maxFrameTime = 0;
			m_memoryStats[0] = m_backbufferSizeStats[0] = double.MaxValue;
			m_memoryStats[1] = m_backbufferSizeStats[1] = 0;
			m_memoryStats[2] = m_backbufferSizeStats[2] = 0;
			
			for (int i = 0; i < m_timeInGraphicModes.length; ++i)
			{
				m_timeInGraphicModes[i] = 0;
			}//End for
		}//End function
		
		public static void SetMode(uint mode)
		{
			// Re-entering the current mode is ignored, so neither the statistics nor the timers
			// restart.
			if (m_mode == mode)
			{
				return;
			}//End if
			
			int currentTime = flash.utils.getTimer_fn.getTimer();
			switch (m_mode)
			{
			case MODE_BOOT:
			case MODE_PLAYING_MAP:
				SendTelemetryMessage();
				break;
			case MODE_LOADING_MAP:
				m_mapLoadTime = currentTime - m_modeStartTime;
				break;
			}//End switch
			
			// Runs after the outgoing message is sent, so that message reports the finished mode's
			// samples.
			Reset();
			m_modeStartTime = currentTime;
			// Only playing mode schedules pings; every other mode gets int.MaxValue, so Update's
			// time check never fires.
			m_sendTelemetryMessageTime = (mode == MODE_PLAYING_MAP) ? m_modeStartTime + TELEMETRY_MESSAGE_PING_TIME_MS : int.MaxValue;
			m_mode = mode;
		}//End function
		
		public static void SetFirstLoad()
		{
			string mapID = RxMaster.GetMapName();
			dynamic data = engine.core.RxSharedObject.AcquireData("ElraToMapLoad", false);
			// With no stored data the map cannot be checked, and the first-load flag is reported
			// as n/a.
			if (PSConverter.ToBoolean(data))
			{
				// A map already listed reports false. Otherwise it reports true and is added, so a
				// later load of the same map reports false.
				if (PlayScript.Dynamic.hasOwnProperty(data, mapID)) 
				{
					m_firstLoad = "false";
				}
				else
				{
					m_firstLoad = "true";
					((dynamic)(data))[mapID] = 1;
				}//End if
				
				int retVal = engine.core.RxSharedObject.ReleaseData("ElraToMapLoad", null, 0, true);
				if (retVal == 2)
				{
					m_firstLoad = "n/a";
				}//End if
			}
			else
			{
				m_firstLoad = "n/a";
			}//End if
		}//End function
		
		public static void Update()
		{
			if (m_mode == MODE_DISABLED)
			{
				return;
			}//End if
			
			++m_numSampleFrames;
			var currentFrameTime = engine.core.RxFrameUpdate.GetFrameTime();
			if (m_minFrameTime > currentFrameTime)
			{
				m_minFrameTime = currentFrameTime;
			}//End if
			if (m_maxFrameTime < currentFrameTime)
			{
				m_maxFrameTime = currentFrameTime;
			}//End if
			
			var currentMemory = flash.system.System.totalMemoryNumber;
			if (m_memoryStats[0] > currentMemory)
			{
				m_memoryStats[0] = currentMemory;
			}//End if
			if (m_memoryStats[2] < currentMemory)
			{
				m_memoryStats[2] = currentMemory;
			}//End if
			// Incremental mean: with a mean of 100 after one frame and a sample of 130 on frame
			// two, the result is 100 + (130 - 100) / 2 = 115.
			m_memoryStats[1] += (currentMemory - m_memoryStats[1]) / m_numSampleFrames;
			
			if (m_mode == MODE_PLAYING_MAP)
			{
				game.graphics.away3d.RxRenderer renderer = game.graphics.away3d.RxRenderer.GetInstance();
				away3d.Stage3DProxy stage3DProxy = (renderer == null) ? null : (renderer.GetStage3DProxy() as away3d.Stage3DProxy);
				// A missing renderer or proxy counts as size 0, which pulls the minimum and the
				// mean down.
				int currentBackbufferSize = (stage3DProxy == null) ? 0 : (stage3DProxy.backBufferHeight * stage3DProxy.backBufferWidth);
				if (m_backbufferSizeStats[0] > currentBackbufferSize)
				{
					m_backbufferSizeStats[0] = currentBackbufferSize;
				}//End if
				if (m_backbufferSizeStats[2] < currentBackbufferSize)
				{
					m_backbufferSizeStats[2] = currentBackbufferSize;
				}//End if
				m_backbufferSizeStats[1] += (currentBackbufferSize - m_backbufferSizeStats[1]) / m_numSampleFrames;
				
				if (renderer != null)
				{
					int graphicQuality = renderer.GetGraphicsQuality();
					// Quality -1 maps to index 0 and quality 3 to index 4 of the initial five
					// slots; quality 5 needs index 6, so the loop pushes until the length is 7.
					int graphicQualityIndex = graphicQuality + 1;
					// increase the vector size if our mode is larger than we've allocated right now
					while (graphicQualityIndex >= m_timeInGraphicModes.length) {
						m_timeInGraphicModes.push(0);
					}

					// Quality below -1 gives a negative index, so the frame is logged as an error
					// and its time is not counted.
					if (graphicQualityIndex >= 0 && graphicQualityIndex < m_timeInGraphicModes.length)
					{
						m_timeInGraphicModes[graphicQualityIndex] += currentFrameTime;
					}//End if
					else
					{
						engine.core.RxLog.Error("Graphic quality level " + graphicQuality + " is out of bounds!");
					}//End if
				}//End if
			}//End if
			
			
			var currentTime = flash.utils.getTimer_fn.getTimer();
			// For example, a mode started at 5,000 ms pings first at 15,000; if that frame lands
			// at 15,020, the next ping is due at 25,020.
			if (currentTime >= m_sendTelemetryMessageTime)
			{
				SendTelemetryMessage();
				// give it another TELEMETRY_MESSAGE_PING_TIME_MS for the next message.
				m_sendTelemetryMessageTime = currentTime + TELEMETRY_MESSAGE_PING_TIME_MS;
			}//End if
		}//End function
		
		private static void SendTelemetryMessage()
		{
			engine.network.RxNetMessageBase msg = null;
			switch (m_mode)
			{
			case MODE_BOOT:
				break;
			case MODE_PLAYING_MAP:
				var mapPerformanceMsg = new game.messages.telemetry.RxTelemetry_MapPlayPerformance();
				// Milliseconds since the mode started, converted to seconds.
				mapPerformanceMsg.totalPlayTime = (flash.utils.getTimer_fn.getTimer() - m_modeStartTime) * 0.001;
				mapPerformanceMsg.backbufferSize = m_backbufferSizeStats;
				mapPerformanceMsg.framesPerSec.length = 3;
				// The slowest frame gives the lowest rate and the fastest frame the highest, while
				// index 1 averages over the whole mode.
				mapPerformanceMsg.framesPerSec[0] = 1.0 / m_maxFrameTime;
				mapPerformanceMsg.framesPerSec[1] = m_numSampleFrames / mapPerformanceMsg.totalPlayTime;
				mapPerformanceMsg.framesPerSec[2] = 1.0 / m_minFrameTime;
				mapPerformanceMsg.memoryUsage = m_memoryStats;
				mapPerformanceMsg.loadTime = m_mapLoadTime * 0.001;
				mapPerformanceMsg.firstLoad = m_firstLoad;
				
				// The ratio of time the client spent in the most used graphic mode
				double totalTimeInModes = 0;
				// Times of {0, 30, 10} pick index 1 with a ratio of 30 / 40 = 0.75. Ties keep the
				// lower index, and the reported quality is the index, which is the quality level
				// plus one.
				double timeInMostUsedMode = double.MinValue;
				mapPerformanceMsg.primaryGraphicsQuality = 0;
				for (int i = 0; i < m_timeInGraphicModes.length; ++i)
				{
					totalTimeInModes += m_timeInGraphicModes[i];
					if (m_timeInGraphicModes[i] > timeInMostUsedMode)
					{
						timeInMostUsedMode = m_timeInGraphicModes[i];
						mapPerformanceMsg.primaryGraphicsQuality = i;
					}//End if
				}//End for
				// When every slot is zero, index 0 is chosen and the ratio is reported as 0.
				mapPerformanceMsg.ratioOfTimeInPrimaryGraphicsQuality = (totalTimeInModes <= 0) ? 0 : (timeInMostUsedMode / totalTimeInModes);
				
				msg = mapPerformanceMsg;
				break;
			}//End switch

			if (msg != null)
			{
				game.network.RxTransactionServer.instance.SendMessage(msg);
			}//End if
		}//End function
		
		public static double GetMapFrameRate()
		{
			var mapTime = (flash.utils.getTimer_fn.getTimer() - m_modeStartTime) * 0.001;
			// Frames sampled since the last reset, divided by seconds since the mode started: 600
			// frames over 10 s gives 60.
			return m_numSampleFrames / mapTime;
		}//End function
	}//End class

}
