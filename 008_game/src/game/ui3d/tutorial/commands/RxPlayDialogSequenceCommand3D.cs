/*
 * Plays the dialog conversation named by the sequenceid attribute through Rx3DDialogManager, and
 * completes when that dialog leaves the stage. End detaches the listener, hides a dialog still on
 * stage, then hands off to the base End.
 */
using System;
using flash.display;
using flash.events;

using PlayScript;
using _root;

using game.ui.tutorial;
using game.ui3d.core;
using game.ui3d.hud;

using engine.core;

namespace game.ui3d.tutorial.commands
{
	public class RxPlayDialogSequenceCommand3D : RxUICommand3D
	{
		protected string m_sequenceId;
		protected RxConversationDialog m_dialog;

		public RxPlayDialogSequenceCommand3D (RxXMLNode xmlData, RxUITutorialRunner scriptRunner)
			: base (xmlData, scriptRunner)
		{
			// Read directly in the constructor, as well as through LoadAttribute.
			m_sequenceId = ((dynamic)xmlData.GetAttributes ())["sequenceid"];
		}

		protected override bool LoadAttribute (string name, string value, RxXMLNode xmlData)
		{
			if (base.LoadAttribute (name, value, xmlData))
				return true;

			if (name == "sequenceid")
			{
				m_sequenceId = value;
			}
			else
			{
				PrintAttributeError (name, xmlData);
				return false;
			}

			return true;
		}

		public override void Execute ()
		{
			m_dialog = Rx3DDialogManager.instance.PlayConversation (m_sequenceId, null);
			// With no dialog returned, no listener is attached and nothing in this class ends the
			// command.
			if(m_dialog != null)
			{
				m_dialog.addEventListener (Event.REMOVED_FROM_STAGE, new Action<Event> (OnDialogSequenceComplete), false, 0, true);
			}
		}

		private void OnDialogSequenceComplete (Event e)
		{
			End (true);
		}

		public override void End (bool markCompleted)
		{
			// Stop listening to dialog
			if(m_dialog != null)
			{
				// Removed before Hide so that any stage removal caused by hiding doesn't call back
				// into End.
				m_dialog.removeEventListener(Event.REMOVED_FROM_STAGE, new Action<Event> (OnDialogSequenceComplete), false);

				// Hide dialog in case it isn't completed
				if(m_dialog.stage != null)
				{
					m_dialog.Hide(true);
				}

				m_dialog = null;
			}

			// Mark the command as complete
			base.End(markCompleted);
		}
	}
}
