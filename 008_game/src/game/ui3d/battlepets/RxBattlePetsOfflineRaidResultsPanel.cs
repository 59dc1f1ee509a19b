using System;
using PlayScript.DynamicRuntime;
using PlayScript;
using _root;
using game.core;
using engine.core;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.core;
using game.actor;
using game.battlepets;
using game.messages.petraiding;
using game.network;

namespace game.ui3d.battlepets
{

/// <summary>
/// Lists the stored results of raids that happened while the player was away, and clears them from
/// the server and the manager once shown.
/// </summary>
public class RxBattlePetsOfflineRaidResultsPanel : RxPanel {
	
	protected RxArrayCollection m_resultsData;
	protected RxTextLabel m_titleLabel;
	protected RxTextLabel m_descLabel;
	protected RxButton m_doneButton;
	protected RxDataGrid m_resultsList;
	protected RxScrollBarBase m_scrollBar;
	
	public RxBattlePetsOfflineRaidResultsPanel()
		: base("raid_offline_results")
	{
		// The data is captured once at construction, so results arriving later are not shown while
		// this panel instance lives.
		GenerateResultsData();
	}
	
	protected override void OnSkinPartAdded(string name, RxUI3DElement element)
	{
		if (name == "titleLabel") {
			m_titleLabel = element as RxTextLabel;
			m_titleLabel.SetLocaleId("petraid_offline_result_title");
		}
		else if (name == "descLabel") {
			m_descLabel = element as RxTextLabel;
			m_descLabel.SetLocaleId("petraid_offline_result_desc");
		}
		else if (name == "doneButton") {
			m_doneButton = element as RxButton;
			m_doneButton.SetLocaleId("petraid_offline_result_done");
			m_doneButton.SetCallback(new Action(OnDoneButtonClicked));
		}
		else if (name == "resultsList") {
			m_resultsList = element as RxDataGrid;
			// An index of -1 leaves no row highlighted, so the grid stays a read-only list.
			m_resultsList.SetSelectedIndex(-1, true);
		}
		else if (name == "scrollBar") {
			m_scrollBar = element as RxScrollBarBase;
		}
		else {
			base.OnSkinPartAdded(name, element);
		}
	}
	
	protected override void OnChildrenCreated(bool success)
	{
		base.OnChildrenCreated(success);
		if (success) {
			if (m_closeButton != null) {
                m_closeButton.SetCallback(new Action(OnCloseButtonClicked));
			}
			if (m_resultsList != null) {
				m_resultsList.SetDataProvider(m_resultsData);
				m_resultsList.SetTouchScrollingEnabled(true, true);
				if (m_scrollBar != null) {
					m_resultsList.SetScrollBarComponent(m_scrollBar, false);
				}
			}
		}
	}
	
	protected override void OnAddedToStage()
	{
		base.OnAddedToStage();
		
		// Make sure the scrolling list is reset to the initial state (this is usually a problem when the scroll bar have been dragged/touched before) 
		if (m_resultsList != null) {
			// Reset on every show, because an earlier drag of the scroll bar can leave the list
			// scrolled partway.
			m_resultsList.scrollPosition = 0;
			m_resultsList.SetSelectedIndex(-1, true);
		}
		
		// Send a message to the server so that we can clear the saved results
		// The server is told as soon as the panel is on stage, not when it closes, so the saved
		// results are dropped even if the player never presses done. Marked seen, the results
		// leave the HUD inbox button's counter.
		RxBattlePetsManager.instance.MarkOfflineRaidResultsAsSeen();
	}
	
	protected override void OnRemovedFromStage()
	{
		if (m_scrollBar != null) {
			m_scrollBar.EndScroll();
		}
		if (m_resultsList != null) {
			m_resultsList.SetSelectedIndex(-1, true);
		}
		
		// Clear the saved results
		RxBattlePetsManager.instance.ClearOfflineRaidResults();
		
		// Show any queued dialogs
		Rx3DDialogManager.instance.ShowQueuedHubDialogs();
		
		base.OnRemovedFromStage();
	}
	
	// The close button in the top right corner of the panel was clicked
	protected virtual void OnCloseButtonClicked()
	{
		RxLog.Debug("RxBattlePetsOfflineRaidResultsPanel.OnCloseButtonClicked");
		Hide(true);
	}
	
	// The done button in the bottom of the panel was clicked
	protected virtual void OnDoneButtonClicked()
	{
		RxLog.Debug("RxBattlePetsOfflineRaidResultsPanel.OnDoneButtonClicked");
		Hide(true);
	}
	
	// Generates the initial results data for the results grid
	private void GenerateResultsData()
	{
		m_resultsData = new RxArrayCollection();
		
		Vector<RxPetRaiding_MatchData> results = RxBattlePetsManager.instance.GetOfflineRaidResults();
		if (results != null) {
			// A null vector leaves the collection empty, so the grid shows no rows instead of
			// failing.
			m_resultsData.SetSource(results, true);
		}
	}
}

}
