/*
 * Runs a bug-report form with summary and description inputs, a type dropdown, clear and submit
 * buttons, and two buttons that open help pages. OnSkinPartAdded sets each part's label, input
 * limits and listeners. Every text change recomputes which buttons are enabled. Submitting
 * requires a selected type when the dropdown exists. It sends the summary, description and mapped
 * type to the bug-submission client, hides the panel and queues a confirmation notification. The
 * form is cleared when the children are created and again each time the panel returns to the
 * stage.
 */
using System;
using System.Linq;
using System.Text;
using _root;
using engine.core;
using engine.network;
using game.network;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui.data;
using game.ui.core;
using game.ui3d.events;
using flash.events;
using flash.net;
using game.ui3d.hud;
using engine.tween;

namespace game.ui3d.dialogs
{
    public class RxBugPanel : RxPanel
	{
        /// <summary>
        /// Fallback addresses, used only when the matching launch parameter is missing or empty.
        /// </summary>
        private const string SUPPORT_URL = "https://support.example/home/";
        private const string GUIDELINES_URL = "https://support.example/entries/22940952-FAQ-Bug-Report-Guidelines";

        RxTextLabel m_titleField;
        RxTextLabel m_summaryLabel;
        RxTextInput m_summaryInput;
        RxTextLabel m_descriptionLabel;
        RxTextInput m_descriptionInput;
        RxButton m_submitButton;
        RxButton m_clearButton;
        RxTextLabel m_infoLabel1;
        RxTextLabel m_infoLabel2;
        RxDropdownMenu m_typeDropdown;
        RxTextLabel m_typeLabel;
        RxTextLabel m_typeErrorLabel;
        RxButton m_supportButton;
        RxButton m_guidelinesButton;
		
		public RxBugPanel() : base("reportbugpanel")
		{
			transformCenter = "center";
		}
		
		/// <summary>
		/// A launch parameter overrides the constant; a null or empty parameter falls back to
		/// SUPPORT_URL.
		/// </summary>
		private static string GetSupportURL()
		{
            string url = RxLaunchParameters.GetString("supportURL");
            if (url == null || url.Length == 0)
            {
                url = SUPPORT_URL;
            }
            return url;
		}
		
		/// <summary>
		/// Works like GetSupportURL, reading the "guildlinesURL" launch parameter and falling back
		/// to GUIDELINES_URL.
		/// </summary>
		private static string GetGuidlinesURL()
		{
            string url = RxLaunchParameters.GetString("guildlinesURL");
            if (url == null || url.Length == 0)
            {
                url = GUIDELINES_URL;
            }
            return url;
        }
		
		/// <summary>
		/// The base class gets each part first; this override then matches the part names it knows
		/// and ignores the rest.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
        {
            base.OnSkinPartAdded(name, element);

            if (name == "titleField")
            {
                m_titleField = element as RxTextLabel;
                m_titleField.SetLocaleId("option_report_bug");
            }
            else if (name == "summaryLabel")
            {
                m_summaryLabel = element as RxTextLabel;
                m_summaryLabel.SetLocaleId("bug_submit_label_summary");
            }
            else if (name == "descriptionLabel")
            {
                m_descriptionLabel = element as RxTextLabel;
                m_descriptionLabel.SetLocaleId("bug_submit_label_description");
            }
            else if (name == "clearButton")
            {
                m_clearButton = element as RxButton;
                m_clearButton.SetLocaleId("label_clear");
                m_clearButton.SetCallback(ClearText);
                m_clearButton.SetApplyDisabledFilters(true);
            }
            else if (name == "submitButton")
            {
                m_submitButton = element as RxButton;
                m_submitButton.SetLocaleId("label_submit");
                m_submitButton.SetCallback(OnSubmitButtonClicked);
                m_submitButton.SetApplyDisabledFilters(true);
            }
            else if (name == "infoLabel1")
            {
                m_infoLabel1 = element as RxTextLabel;
                m_infoLabel1.useHTMLText = true;
                m_infoLabel1.SetLocaleId("dialog_bug_report_guidelines");
            }
            else if (name == "infoLabel2")
            {
                m_infoLabel2 = element as RxTextLabel;
                m_infoLabel2.useHTMLText = true;
                m_infoLabel2.SetLocaleId("dialog_bug_report_info_3d");
            }
            else if (name == "summaryInput")
            {
                m_summaryInput = element as RxTextInput;
                // The summary is limited to 72 characters. On mobile, input is also restricted to
                // the small character set given.
                m_summaryInput.maxChars = 72;

                if (RxTarget.IsMobile())
                {
                    m_summaryInput.restrict = " 0-9a-zA-Z.()-";
                }

                m_summaryInput.SetPromptLocaleId("dialog_bug_report_title_prompt");
                m_summaryInput.SetPromptFontColor(0.4, 0.4, 0.4, 1.0);
                // Both inputs report changes to OnTextChanged through weak listeners, which keeps
                // the submit and clear buttons in step with the text.
                m_summaryInput.addEventListener(Event.CHANGE, OnTextChanged, false, 0, true);
            }
            else if (name == "descriptionInput")
            {
                m_descriptionInput = element as RxTextInput;
                // The description allows up to 3000 characters, with the same mobile restriction
                // as the summary.
                m_descriptionInput.maxChars = 3000;

                if (RxTarget.IsMobile())
                {
                    m_descriptionInput.restrict = " 0-9a-zA-Z.()-";
                }

                m_descriptionInput.SetPromptLocaleId("dialog_bug_report_summary_prompt");
                m_descriptionInput.SetPromptFontColor(0.4, 0.4, 0.4, 1.0);
                m_descriptionInput.addEventListener(Event.CHANGE, OnTextChanged, false, 0, true);
            }
			else if (name == "closeButton")
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback(OnCloseButtonClicked);
			}
            else if (name == "typeDropdown")
            {
                // The options are locale ids. The selected one is later mapped to a type name by
                // GetCrashTypeForString.
                _root.Array typeOptions = Array_fn.Array((object)new string[] {
                    "bug_type_label_game",
                    "bug_type_label_crash",
                    "bug_type_label_loading",
                    "bug_type_label_graphics",
                    "bug_type_label_other"
                });
                m_typeDropdown = element as RxDropdownMenu;
                // The button starts with empty text and shows the chosen option once a selection
                // is made.
                m_typeDropdown.SetButtonText("");
                m_typeDropdown.SetUpdateButtonOnSelection(true);
                m_typeDropdown.SetSizeToContent(true);
                m_typeDropdown.SetDataProvider(new RxArrayCollection(typeOptions));
                m_typeDropdown.addEventListener("RxSelectionChanged", OnTypeSelected, false, 0, true);
            }
            else if (name == "typeLabel")
            {
                m_typeLabel = element as RxTextLabel;
                m_typeLabel.SetLocaleId("bug_submit_label_type");
            }
            else if (name == "typeErrorLabel")
            {
                m_typeErrorLabel = element as RxTextLabel;
                m_typeErrorLabel.transformCenter = "middleLeft";
                // Hidden until a submit is tried without a type; OnTypeSelected hides it again.
                m_typeErrorLabel.visible = false;
            }
            else if (name == "guidelinesButton")
            {
                m_guidelinesButton = element as RxButton;
                m_guidelinesButton.SetLocaleId("button_label_bug_report_guidelines");
                m_guidelinesButton.SetCallback(OnGuidelinesButtonClicked);
            }
            else if (name == "supportButton")
            {
                m_supportButton = element as RxButton;
                m_supportButton.SetLocaleId("button_label_bug_report_rumble_support");
                m_supportButton.SetCallback(OnSupportButtonClicked);
            }
        }
		
		private void ResetView()
		{
			ClearText();
			OnTextChanged(null);
		}
		
		/// <summary>
		/// Empties both inputs and then recomputes the button states, which leaves both buttons
		/// disabled.
		/// </summary>
		protected virtual void ClearText()
		{
			if (m_summaryInput != null)
				m_summaryInput.text = "";
			if (m_descriptionInput != null)
				m_descriptionInput.text = "";

			OnTextChanged(null);
		}

		/// <summary>
		/// Submit needs both fields non-empty, while clear needs either one. For example, summary
		/// "x" with an empty description disables submit and enables clear. The event argument is
		/// not used, so callers pass null.
		/// </summary>
		protected virtual void OnTextChanged(Event event_sic)
        {
            if (m_submitButton != null)
			{
				m_submitButton.enabled = m_descriptionInput != null && m_descriptionInput.text != "" && m_summaryInput != null && m_summaryInput.text != "";
			}	
			
			if (m_clearButton != null)
			{
    			m_clearButton.enabled = (m_descriptionInput != null && m_descriptionInput.text != "") || (m_summaryInput != null && m_summaryInput.text != "");
			}
		}

        protected virtual void OnCloseButtonClicked()
        {
            Hide(false);
        }
        protected virtual void OnTypeSelected(Event event_sic)
        {
            if (m_typeErrorLabel != null)
            {
                m_typeErrorLabel.visible = false;
            }
        }

        private void OnSupportButtonClicked()
        {
            URLRequest request = new URLRequest(GetSupportURL());
            RxUI.NavigateToUrl(request, "_blank");
        }

        private void OnGuidelinesButtonClicked()
        {
			URLRequest request = new URLRequest(GetGuidlinesURL());
            RxUI.NavigateToUrl(request, "_blank");
        }

        /// <summary>
        /// With no dropdown the type stays null and is sent as "Unknown". With a dropdown but no
        /// selection (index -1), the error label pops and nothing is sent.
        /// </summary>
        protected virtual void OnSubmitButtonClicked()
        {
            string selectedType = null;

            if (m_typeDropdown != null)
            {
                if (m_typeDropdown.GetSelectedIndex() == -1)
                {
                    ShowTypeSelectError();
                    return;
                }

                selectedType = m_typeDropdown.GetSelectedData() as string;
            }

            RxJiraClient.SubmitBug(m_summaryInput.text, m_descriptionInput.text, GetCrashTypeForString(selectedType));
			
			// The panel hides before the confirmation is queued; the notification carries only the
			// "bug_submit_notification" id.
			Hide(false);
			
			RxNotification notification = new RxNotification(null, null, false);
			notification.SetNotificationData("bug_submit_notification");
			Rx3DDialogManager.instance.QueueNotification(notification);
		}

        private void ShowTypeSelectError()
        {
            if (m_typeErrorLabel != null)
            {
                m_typeErrorLabel.visible = true;
                // The scale is reset to 1 before the from-tween, so a repeated error pops from 1.5
                // back to exactly 1 even if an earlier pop was still running.
                m_typeErrorLabel.scaleX = m_typeErrorLabel.scaleY = 1.0;
                Tween.from(m_typeErrorLabel, 0.3, Object_fn.Object(new string[] { "scaleX", "scaleY" }, new object[] { 1.5, 1.5 }));
            }
        }
        /// <summary>
        /// Maps a dropdown locale id to the type name sent with the report. Null or any unlisted id
        /// gives "Unknown".
        /// </summary>
        private string GetCrashTypeForString(string textId)
        {
            if (textId == "bug_type_label_crash")
            {
                return "Crash";
            }
            else if (textId == "bug_type_label_loading")
            {
                return "Loading";
            }
            else if (textId == "bug_type_label_graphics")
            {
                return "Graphics"; //"bug_type_label_graphics"
            }
            else if (textId == "bug_type_label_game")
            {
                return "GameIssue";
            }
            else if (textId == "bug_type_label_other")
            {
                return "Other"; //"bug_type_label_other"
            }

            return "Unknown";
        }
		
		/// <summary>
		/// Clears the form once all skin parts exist, so the buttons start disabled.
		/// </summary>
		protected override void OnChildrenCreated(bool success)
		{
            base.OnChildrenCreated(success);
			ResetView();
		}
		
		protected override void OnAddedToStage()
		{
            base.OnAddedToStage();
			// On the first show OnChildrenCreated has already reset the form; this check makes
			// every later reopening start with empty fields.
			if(m_childrenCreated)
			{
				ResetView();
			}
		}
	}
}
