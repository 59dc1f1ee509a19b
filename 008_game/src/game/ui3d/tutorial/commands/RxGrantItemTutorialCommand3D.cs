/*
 * Asks the server to grant the item named by the grantid attribute and ends the tutorial step once
 * a response for that grant arrives. Execute registers a response listener and sends the request,
 * and by default it blocks mouse input on all 3D elements. End lifts that block and removes the
 * listener.
 */
using System;
using PlayScript;
using _root;
using engine.core;
using flash.events;
using game.core;
using game.ui;
using game.ui.events;
using game.ui.tutorial;
using game.messages.progression;
using game.network;
using game.ui3d.core;

namespace game.ui3d.tutorial.commands
{
	public class RxGrantItemTutorialCommand3D : RxUICommand3D
	{
		/** @private */
		private string m_grantId;
		private bool m_disableMouse = true;
		
		public RxGrantItemTutorialCommand3D(RxXMLNode xmlData, RxUITutorialRunner scriptRunner) : base(xmlData, scriptRunner)
		{
		}

		protected override bool LoadAttribute(string name, string value, RxXMLNode xmlData)
		{
			if (base.LoadAttribute(name, value, xmlData))
			{
				return true;
			}
			
			bool isInvalidValue = false;
			if (name == "grantid") 
			{
				m_grantId = value;
			}
			else if (name == "disablemouse") 
			{
				// Any value other than "true" turns the mouse block off, and leaving the attribute
				// out keeps it on.
				m_disableMouse = value == "true";
			}
			
			if (isInvalidValue)
			{
				PrintAttributeValueError(name, value, xmlData);
				return false;
			}
			
			return true;
		}
		
		public override void Execute() 
		{
			if (m_grantId != null)
			{
				if (m_disableMouse)
				{
					// An empty target list lets no element receive mouse events while the request
					// is pending.
					RxUI3DStage.instance.RestrictMouseEventsToTargets(Array_fn.Array());
				}

				RxTransactionServer.instance.AddListener(RxProgression_TutorialGrantResponse.messageId, new System.Action<RxProgression_TutorialGrantResponse>(OnGrantResponse));
				RxProgression_TutorialGrantRequest request = new RxProgression_TutorialGrantRequest();
				request.grantId = m_grantId;
				RxTransactionServer.instance.SendMessage(request);
			}
			else
			{
				RxLog.Error("RxGrantItemTutorialCommand: Valid grant id isn't set");
				End(false);
				return;
			}
		}
		
		private void OnGrantResponse(RxProgression_TutorialGrantResponse response) 
		{
			// Responses for other grant ids are ignored, and the step keeps waiting.
			if (response != null && response.grantId == m_grantId)
			{
				switch (response.result)
				{
					// Results 0 to 3 end the step without logging, result 4 and any unlisted value
					// are logged as errors, and every matching response ends the step as
					// completed.
					case 0:
						// Successful grants are handled by the dialog.
						break;
					case 4:
						RxLog.Error("tutorial grant failed", Object_fn.Object(new string[] { "grantId", "scriptName", "tutorialId", "result" }, new object[] { m_grantId, m_scriptRunner.GetScriptName(), m_scriptRunner.GetTutorialId(), response.result }));
						break;
					case 1:
					case 2:
					case 3:
						break;
					default:
						RxLog.Error("tutorial grant failed with unsupported result", Object_fn.Object(new string[] { "grantId", "scriptName", "tutorialId", "result" }, new object[] { m_grantId, m_scriptRunner.GetScriptName(), m_scriptRunner.GetTutorialId(), response.result }));
						break;
				}
				End(true);
			}
		}
		
		public override void End(bool markCompleted)
		{
			if (m_disableMouse)
			{
				RxUI3DStage.instance.RestrictMouseEventsToTargets(null);
			}
			
			// Remove listeners.
			RxTransactionServer.instance.RemoveListener(RxProgression_TutorialGrantResponse.messageId, new System.Action<RxProgression_TutorialGrantResponse>(OnGrantResponse));
			
			base.End(markCompleted);
		}
	}
}
