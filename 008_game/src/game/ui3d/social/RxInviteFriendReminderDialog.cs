/*
 * Shows a centered dialog reminding the player to invite friends. Skin parts receive locale text
 * and button callbacks. The invite button hides the dialog without animation and opens the
 * refer-a-friend game panel, while close hides it with animation. A "friendreminder" UI show-offer
 * telemetry event is sent once the dialog is on stage and initialized.
 */
using System;
using PlayScript;

using PlayScript.DynamicRuntime;
using flash.display;
using flash.errors;
using flash.events;
using flash.filters;
using flash.geom;
using flash.media;
using flash.net;
using flash.text;
using flash.ui;
using game.core;
using game.events;
using game.managers;
using game.messages.playerStats;
using game.ui.controls;
using game.ui.events;
using game.ui3d.core;
using flash.utils;
using game.ui3d.controls;
using game.ui3d.events;
using game.ui3d.layouts;

using game.ui.core;
using engine.core;
using engine.social;
using game.telemetry;
using game.ui.data;

namespace game.ui3d.social
{
	public class RxInviteFriendReminderDialog : RxPanel
	{
		private RxButton m_inviteButton;

		private RxTextLabel m_titleField;

		private RxTextLabel m_descriptionField;

		public RxInviteFriendReminderDialog() : base("invite_friend_reminder", null, true)
		{
			// The dialog is set centered and mouse-enabled in the constructor, before any skin
			// part arrives.
			m_centerAligned = true;
			mouseEnabled = true;
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "closeButton")
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback(new Action(OnCloseButtonClicked), null);
			}
			else if (name == "inviteButton")
			{
				m_inviteButton = element as RxButton;
				m_inviteButton.SetCallback(new Action(OnInviteButtonClicked), null);
				m_inviteButton.SetLocaleId("dialog_invitefriends_selectfriends");
			}
			else if (name == "titleField")
			{
				m_titleField = element as RxTextLabel;
				m_titleField.SetLocaleId("dialog_invitefriends_title", null, false);
			}
			else if (name == "descriptionField")
			{
				m_descriptionField = element as RxTextLabel;
				m_descriptionField.SetLocaleId("dialog_invitefriends_description", null, false);
			}
		}

		private void OnInviteButtonClicked()
		{
			// This is the same refer-a-friend destination the friends panel's invite button opens.
			Hide(false);
			Rx3DDialogManager.instance.ShowGamePanel("refer_a_friend");
		}

		private void OnCloseButtonClicked()
		{
			Hide(true);
		}

		protected override void OnAddedToStageAndInitialized()
		{
			base.OnAddedToStageAndInitialized();
			RxTelemetry.SendUIShowOfferTelemetryEvent(RxUITelemetry.CreateUITelemetryDataObject2("friendreminder"));
		}
	}
}
