/*
 * Sends one named telemetry event through the tutorial runner and then ends itself as completed.
 */
using engine.core;

using game.ui3d.core;
using game.ui.tutorial;

namespace game.ui3d.tutorial.commands
{
	/**
	 * A command for emitting telemetry events in the tutorial overlay
	 */
	public class RxReportTelemetryCommand3D : RxUICommand3D
	{
		private string m_eventName;
		
		public RxReportTelemetryCommand3D (RxXMLNode xmlData, RxUITutorialRunner scriptRunner)
			: base (xmlData, scriptRunner)
		{
			m_eventName = ((dynamic)xmlData.GetAttributes ())["event"];
		}

		protected override bool LoadAttribute (string name, string value, RxXMLNode xmlData)
		{
			if (base.LoadAttribute (name, value, xmlData))
				return true;

			// Any attribute the base doesn't take, other than event, clears m_eventName and is
			// reported as an error, even if event was read earlier.
			m_eventName = null;

			if (name == "event")
			{
				m_eventName = value;
			}

			if (m_eventName == null)
			{
				m_eventName = null;
				PrintAttributeError (name, xmlData);
				return false;
			}

			return true;
		}

		public override void Execute ()
		{
			// Without an event name, nothing is sent.
			if (m_eventName != null)
			{
				m_scriptRunner.SendTutorialTelemetryEvent (m_eventName);
			}

			// Always succeed
			End (true);
		}
	}
}
