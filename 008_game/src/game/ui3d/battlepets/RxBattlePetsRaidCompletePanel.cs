/*
 * Shows the result of one pet raid match: a win or lose title, background and medal count, a
 * reward grid or a "no rewards" label, a done button and an optional share toggle. Skin parts are
 * cached as they are added, and SetRaidResults stores the match data and invalidates the display.
 * UpdateDisplayState then fills in the layout, but only once the children exist and results are
 * set, so it does not matter whether results or children arrive first. The share toggle's state is
 * folded into the done button's telemetry id. Removing the panel from stage clears the match in
 * the battle pets manager.
 */
using System;
using PlayScript.DynamicRuntime;
using PlayScript;
using _root;
using game.core;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.core;
using game.messages.battlepets;
using game.messages.petraiding;
using game.network;
using game.battlepets;
using engine.core;
using engine.social;
using engine.tween;
using engine.tween.easing;

namespace game.ui3d.battlepets
{
public class RxBattlePetsRaidCompletePanel : RxPanel {
	
	protected RxTextLabel m_winTitleLabel;
	protected RxTextLabel m_loseTitleLabel;
	protected RxTextLabel m_titleLabel;
	protected RxUI3DElement m_winBg;
	protected RxUI3DElement m_loseBg;
	protected RxBitmap m_npcIcon;
	protected RxDataGrid m_rewardList;
	protected RxTextLabel m_rewardTitle;
	protected RxTextLabel m_nothingLabel;
	protected RxTextLabel m_winRaidMedalCountLabel;
	protected RxTextLabel m_loseRaidMedalCountLabel;
	protected RxTextLabel m_raidMedalCountLabel;
	protected RxButton m_doneButton;
	protected RxToggleButton m_shareButton;
	protected RxUI3DElement m_flare;
	protected RxTextLabel m_subheader;
	/// <summary>
	/// Stays null until SetRaidResults is called, and while it is null UpdateDisplayState leaves
	/// every element as the skin set it up.
	/// </summary>
	protected RxPetRaiding_MatchData m_raidResults;
	
	// Constructor
	public RxBattlePetsRaidCompletePanel()
		: base("raid_complete_panel")
	{
		transformCenter = "center";
	}
	
	protected override void OnSkinPartAdded(string name, RxUI3DElement element)
	{
		if (name == "titleField_win") {
			m_winTitleLabel = element as RxTextLabel;
			m_winTitleLabel.SetLocaleId("label_level_complete_victory");
		}
		else if (name == "titleField_lose") {
			m_loseTitleLabel = element as RxTextLabel;
			m_loseTitleLabel.SetLocaleId("label_level_complete_failure");
		}
		else if (name == "titleField") {
			m_titleLabel = element as RxTextLabel;
		}
		else if (name == "bg_win") {
			m_winBg = element;
		}
		else if (name == "bg_lose") {
			m_loseBg = element;
		}
		else if (name == "npcIcon") {
			m_npcIcon = element as RxBitmap;
		}
		else if (name == "rewardList") {
			m_rewardList = element as RxDataGrid;
			m_rewardList.SetClippingEnabled(true);
		}
		else if (name == "rewardTitle") {
			m_rewardTitle = element as RxTextLabel;
			m_rewardTitle.SetLocaleId("label_rewards");
		}
		else if (name == "nothingLabel") {
			m_nothingLabel = element as RxTextLabel;
			m_nothingLabel.visible = false;
			m_nothingLabel.SetLocaleId("pet_raid_rewards_none_label");
		}
		else if (name == "raidMedalCountLabel_win") {
			m_winRaidMedalCountLabel = element as RxTextLabel;
		}
		else if (name == "raidMedalCountLabel_lose") {
			m_loseRaidMedalCountLabel = element as RxTextLabel;
		}
		else if (name == "raidMedalCountLabel") {
			m_raidMedalCountLabel = element as RxTextLabel;
		}
		else if (name == "doneButton") {
			m_doneButton = element as RxButton;
			m_doneButton.SetLocaleId("dungeon_reward_collect_button");
			m_doneButton.SetCallback(new Action(OnCloseButtonClicked));
		}
		else if (name == "shareButton") {
			m_shareButton = element as RxToggleButton;
			// The toggle starts switched on. This first visibility check looks only at the local
			// friend's "fb" profile, and UpdateDisplayState re-evaluates it once results arrive.
			m_shareButton.toggled = true;
			m_shareButton.SetHideIconWhenUnselected(true);
			m_shareButton.SetLocaleId("label_share_with_friends");
			m_shareButton.SetCallback(new Action(OnShareButtonClicked));
			RxFriend theFriend = RxSocial.instance.GetLocalFriend();
			m_shareButton.visible = (theFriend != null && theFriend.HasNetworkProfile("fb"));
		}
		else if (name == "flare") {
			m_flare = element;
			m_flare.visible = false;
		}
		else if (name == "subheaderLabel") {
			m_subheader = element as RxTextLabel;
			m_subheader.SetLocaleId("pet_raid_complete_subheader");
		}
	}
	
	// Sets the results of the match to display
	public virtual void SetRaidResults(RxPetRaiding_MatchData results)
	{
		// This may run before the skin parts exist. The invalidation is then a no-op because of
		// the m_childrenCreated guard, and OnChildrenCreated invalidates again so the stored
		// results still get applied.
		m_raidResults = results;
		
		// Update the UI
		InvalidateDisplayState();
	}
	
	// All UI elements are created and attached
	protected override void OnChildrenCreated(bool success)
	{
		base.OnChildrenCreated(success);
		if (success) {
			InvalidateDisplayState();
		}
	}
	
	// Updates the UI
	protected override void UpdateDisplayState()
	{
		if (m_childrenCreated) {
			if (m_raidResults != null) {
				
				// Show or hide the share button
				if (m_shareButton != null) {
					RxFriend theFriend = RxSocial.instance.GetLocalFriend();
					// On mobile the profile check is skipped, but the button still needs publish
					// permissions to be visible.
					if (RxTarget.IsMobile() || (theFriend != null && theFriend.HasNetworkProfile("fb"))) {
						if (RxAccountManager.instance.HasFBPublishPermissions()) {
							m_shareButton.visible = true;
						}
						else {
							m_shareButton.visible = false;
						}
					}
					else {
						m_shareButton.visible = false;
					}
				}
				
				// States 4, 8 and 6 take the win layout and states 5, 10, 9 and 7 take the lose
				// layout. Any other value matches neither branch, so all visibility and text stay
				// as they were before.
				if (m_raidResults.matchState == 4u || 
					m_raidResults.matchState == 8u ||
					m_raidResults.matchState == 6u) {
					
					// A skin can provide separate win and lose title labels or one shared
					// titleField. The shared label is only given text when no win label exists.
					if (m_winTitleLabel != null) {
						m_winTitleLabel.visible = true;
					}
					else if (m_titleLabel != null) {
						m_titleLabel.SetLocaleId("label_level_complete_victory");
					}
					if (m_loseTitleLabel != null) {
						m_loseTitleLabel.visible = false;
					}
					
					// Medals
					if (m_winRaidMedalCountLabel != null) {
						// The win branch shows medalExchangeIfAttackerWins as is, while the lose
						// branch negates medalExchangeIfDefenderWins, so a value of 12 appears as
						// -12.
						m_winRaidMedalCountLabel.SetLocaleId("label_number", Array_fn.Array(new int[] { m_raidResults.medalExchangeIfAttackerWins }));
						m_winRaidMedalCountLabel.visible = true;
					}
					if (m_loseRaidMedalCountLabel != null) {
						m_loseRaidMedalCountLabel.visible = false;
					}
					if (m_raidMedalCountLabel != null) {
						m_raidMedalCountLabel.SetLocaleId("label_number", Array_fn.Array(new int[] { m_raidResults.medalExchangeIfAttackerWins }));
					}
					
					// Decorative items
					if (m_winBg != null) {
						m_winBg.visible = true;
					}
					if (m_loseBg != null) {
						m_loseBg.visible = false;
					}
					
					// Item Rewards
					if (m_rewardList != null) {
						// The grid source is rebuilt from scratch on every update, with one item
						// record per resource reward and its quantity cast to uint.
						Vector<RxItemRecord> itemRecords = new Vector<RxItemRecord>();
						foreach (RxPetRaiding_Reward reward in m_raidResults.rewardPackage.resourceRewards) {
							RxItemRecord item = RxItemRecord.CreateFromObject(reward.resourceType);
							item.SetQuantity((uint)reward.quantity);
							itemRecords.push(item);
						}
						m_rewardList.UpdateDataProviderWithSource(itemRecords);
						m_rewardList.visible = true;
					}
					if (m_nothingLabel != null) {
						m_nothingLabel.visible = false;
					}
					if (m_doneButton != null) {
						m_doneButton.SetLocaleId("dungeon_reward_collect_button");
					}
				}
				else if (m_raidResults.matchState == 5u || 
					m_raidResults.matchState == 10u || 
					m_raidResults.matchState == 9u ||
					m_raidResults.matchState == 7u) {
					
					if (m_winTitleLabel != null) {
						m_winTitleLabel.visible = false;
					}
					if (m_loseTitleLabel != null)
					{
						m_loseTitleLabel.visible = true;
					}
					else if (m_titleLabel != null) {
						m_titleLabel.SetLocaleId("label_level_complete_failure");
					}
					
					// Medals
					if (m_winRaidMedalCountLabel != null) {
						m_winRaidMedalCountLabel.visible = false;
					}
					if (m_loseRaidMedalCountLabel != null) {
						m_loseRaidMedalCountLabel.SetLocaleId("label_number", Array_fn.Array(new int[] { -m_raidResults.medalExchangeIfDefenderWins }));
						m_loseRaidMedalCountLabel.visible = true;
					}
					if (m_raidMedalCountLabel != null) {
						m_raidMedalCountLabel.SetLocaleId("label_number", Array_fn.Array(new int[] { -m_raidResults.medalExchangeIfDefenderWins }));
					}
					
					// Decorative items
					if (m_winBg != null) {
						m_winBg.visible = false;
					}
					if (m_loseBg != null) {
						m_loseBg.visible = true;
					}
					
					// Item Rewards
					if (m_rewardList != null) {
						// The lose layout hides the grid entirely, shows the nothing label and
						// changes the done text from collect to done.
						m_rewardList.visible = false;
					}
					if (m_nothingLabel != null) {
						m_nothingLabel.visible = true;
					}
					if (m_doneButton != null) {
						m_doneButton.SetLocaleId("label_done");
					}
					
				}
			}
		}
	}
	
	// Layout the children
	protected override void LayoutChildren()
	{
		base.LayoutChildren();
		
		// Center the reward list
		if (m_rewardList != null) {
			// Centers the grid horizontally within the panel. For example, a panel 800 wide and a
			// grid 500 wide give x = (800 - 500) / 2 = 150.
			var parentW = GetBounds().width;
			var gridW = m_rewardList.GetBounds().width;
			m_rewardList.x = (parentW - gridW)/2.0;
		}
	}
	
	// The close button was clicked
	private void OnCloseButtonClicked()
	{
		Hide(true);
	}
	
	protected override void OnRemovedFromStage()
	{
		base.OnRemovedFromStage();
		// This runs after the base removal. Queued hub dialogs are only shown when the player is
		// in the pet hub.
		RxBattlePetsManager.instance.ClearMatch();
		if (RxMaster.IsInPetHub()) {
			// Show any queued dialogs
			Rx3DDialogManager.instance.ShowQueuedHubDialogs();
		}
	}
	
	private void OnShareButtonClicked()
	{
		UpdateTelemetryIdForDoneButton();
	}
	
	private void UpdateTelemetryIdForDoneButton()
	{
		string doneButtonId = "raidcompletepanel.doneButton";
		// The ".shared" suffix is added only when the share button is both visible and toggled on.
		// Because this runs on each share click, the id always reflects the latest toggle state.
		if (m_shareButton != null && m_shareButton.visible && m_shareButton.toggled)
		{
			doneButtonId += ".shared";
		}
		
		m_doneButton.SetTelemetryId(doneButtonId);
	}
	
	public virtual bool IsShareButtonToggled()
	{
		// Uses the same condition as the telemetry suffix, so callers see sharing as requested
		// only when the toggle is actually visible.
		return (m_shareButton != null && m_shareButton.visible && m_shareButton.toggled);
	}
	
	protected override void RunShowAnimation()
	{
		// If the children are not created yet, neither the tween nor OnShowAnimationComplete runs.
		if (m_childrenCreated)
		{
			if (m_flare != null)
			{
				m_flare.visible = false;
				m_flare.scaleX = 0;
				m_flare.scaleY = 0;
				// The flare is reset to hidden and zero scale and then tweened over 0.6 seconds to
				// full alpha and scale with a sine ease. Its completion callback signals that the
				// show animation is finished, while a skin without a flare finishes immediately.
				Tween.to(m_flare, 0.6, Object_fn.Object(
					new string[] { "autoAlpha", "scaleX", "scaleY", "ease", "onComplete" },
					new object[] {
						1,
						1,
						1,
						new Func<double, double, double, double, double>(Sine.easeInOut),
						new Action(OnShowAnimationComplete)
					}));
			}
			else
			{
				OnShowAnimationComplete();
			}
		}
	}
}

}
