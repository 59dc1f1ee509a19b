/*
 * Shows the player's referrals and the referral reward missions in a panel with two tabs. When the
 * panel is added to the stage it shows a busy indicator, requests the referral list from the
 * platform and listens for referral updates. The list callback fills the count labels, the
 * referrals view and the milestone grid. Skin parts arrive one at a time through OnSkinPartAdded,
 * and work that comes in before the children exist (busy toggles, list callbacks) is queued with
 * AddInternalInitCallback and replayed later. The referAFriendv2Enabled flag decides which
 * controls are visible and which container the busy state hides.
 */
namespace game.ui3d.social
{
using game.ui3d.controls;
using game.ui3d.core;
using flash.events;
using flash.net;
using engine.network;
using engine.sound;
using engine.social;
using game.mission;
using game.core;
using game.messages.mission;
using engine.core;
using game.ui.data;
using _root;
using game.ui.events;
using game.ui3d.layouts;
using PlayScript.DynamicRuntime;

public class RxReferAFriendPanel : RxPanel
{
    private RxBusyIndicator 				    m_busyIndicator;
    private RxUI3DElement 					    m_contentContainer;
    private RxTextLabel 					    m_pendingReferralsLabel;
    private RxTextLabel 					    m_acceptedReferralsLabel;
    private RxTextLabel 					    m_completedReferralsLabel;
    private RxDataGrid 						    m_milestoneGrid;
    private RxButton 						    m_prevButton;
    private RxButton 						    m_nextButton;
    private RxTextInput 					    m_referralLinkInput;
    private RxTextInput 					    m_emailAddressInput;
    private RxButton 						    m_inviteFriendsButton;
    private RxButton 						    m_sendButton;
    protected RxDataGrid                        m_tabBar;
	
    public const int                            TAB_INDEX_REFERRALS = 0;
    public const int                            TAB_INDEX_REWARDS = 1;
	
    private int                                 m_tabIndex;
    protected RxReferralsView                   m_referralsView;
	
    private RxTextLabel 					    m_referralCodeLabel;
    private RxButton 							m_copyCodeButton;
    /// <summary>
    /// Set by ToggleBusyIndicator even before the skin exists; OnEnvironmentClick reads it so an
    /// outside click cannot close the panel while a request is pending.
    /// </summary>
    private bool 								m_busy;
	
    /// <summary>
    /// Read when skin parts are added and on every busy toggle. It picks the referrals view over
    /// the content container, and the code label and copy button over the invite button.
    /// </summary>
    private bool 								referAFriendv2Enabled;
    /// <summary>
    /// Rebuilt from the rumPlayer field of each referral on every list callback when v2 is enabled,
    /// then passed to the stats request when the panel leaves the stage.
    /// </summary>
    private Vector<string> 					    friendGukeys;

    public RxReferAFriendPanel(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false) : base(xflFileName, symbolName, preloadBitmaps)
    {
    }

    /// <summary>
    /// Layer 1 gets a 1024 renderer. Every other layer, including 2 (which falls through to
    /// default), gets 128.
    /// </summary>
    override protected int GetTextRendererSizeForLayer(int layerIndex)
    {
        switch (layerIndex)
        {
            case 1:
                return 1024;
            case 2:
            default:
                return 128;
        }
    }
    
    /// <summary>
    /// Each named part is stored or set up when it arrives. Visibility that depends on
    /// referAFriendv2Enabled is fixed at this point, so the flag's value when the skin is built
    /// decides which controls start visible.
    /// </summary>
    override protected void OnSkinPartAdded(string name, RxUI3DElement element)
    {
        base.OnSkinPartAdded(name, element);

        if (name == "titleLabel")
        {
            (element as RxTextLabel).SetLocaleId("label_refer_a_friend");
        }
        else if (name == "closeButton")
        {
            (element as RxButton).SetCallback(Hide);
        }
        else if (name == "faqButton")
        {
            (element as RxButton).SetLocaleId("guild_inspect_tab_info");
            (element as RxButton).SetCallback(OnFAQButtonClicked);
        }
        else if (name == "busyIndicator")
        {
            m_busyIndicator = element as RxBusyIndicator;
            m_busyIndicator.SetLabelId("refer_a_friend_retrieving_referrals");
        }
        else if (name == "tabBar")
        {
            m_tabBar = element as RxDataGrid;
                
            // The tab order must match TAB_INDEX_REFERRALS (0) and TAB_INDEX_REWARDS (1), because
            // CommitTabChange maps the selected index straight to those constants.
            m_tabBar.SetDataProvider(new RxArrayCollection(new Array(
                new {  localeId = "label_referrals" },
                new {  localeId = "label_rewards" }
                )));
			
            m_tabBar.SetSelectionMode(RxUIConstants.SelectionMode.SINGLE);
            // Registered as a weak listener (last argument true), so the tab bar does not hold the
            // panel alive through this handler.
            m_tabBar.addEventListener(RxUIConstants.SELECTION_CHANGED, OnTabSelected, false, 0, true);
        }
        else if (name == "referralsContainer")
        {
            m_referralsView = element as RxReferralsView;
            // Stays hidden until the referrals tab is committed or, in v2, the busy indicator is
            // turned off.
            m_referralsView.visible = false;
        }
        else if (name == "referralCodeLabel")
        {
            m_referralCodeLabel = element as RxTextLabel;
            m_referralCodeLabel.visible = referAFriendv2Enabled;
            // The code shown is the user's ID, the same value that OnCopyCodeButtonClicked gives
            // to the copy dialog.
            m_referralCodeLabel.SetLocaleId("label_referralCode", new Array(RxUserCredentials.GetID()));
        }
        else if (name == "copyCodeButton")
        {
            m_copyCodeButton = element as RxButton;
            m_copyCodeButton.visible = referAFriendv2Enabled;
            m_copyCodeButton.SetLocaleId("label_copy");
            m_copyCodeButton.SetCallback(OnCopyCodeButtonClicked);
        }
        else if (name == "contentContainer")
        {
            m_contentContainer = element;
            // Stays hidden until the rewards tab is committed or, when v2 is off, the busy
            // indicator is turned off.
            m_contentContainer.visible = false;
        }
        else if (name == "step1Label")
        {
            (element as RxTextLabel).SetLocaleId("refer_a_friend_step_1");
        }
        else if (name == "step2Label")
        {
            (element as RxTextLabel).SetLocaleId("refer_a_friend_step_2");
        }
        else if (name == "step3Label")
        {
            (element as RxTextLabel).SetLocaleId("refer_a_friend_step_3");
        }
        else if (name == "pendingReferralsLabel")
        {
            m_pendingReferralsLabel = element as RxTextLabel;
        }
        else if (name == "acceptedReferralsLabel")
        {
            m_acceptedReferralsLabel = element as RxTextLabel;
            // Hidden here, and no other method in this class gives it text.
            m_acceptedReferralsLabel.visible = false;
        }
        else if (name == "completedReferralsLabel")
        {
            m_completedReferralsLabel = element as RxTextLabel;
        }
        else if (name == "milestoneGrid")
        {
            m_milestoneGrid = element as RxDataGrid;
            m_milestoneGrid.SetClippingEnabled(true);
            
            if(RxTarget.IsPhone())
            {
                // Only phone targets get a scroll bar component on the milestone grid.
                m_milestoneGrid.SetScrollBarComponent();
            }
            
            // Each finished scroll re-evaluates whether the previous and next page buttons should
            // show.
            m_milestoneGrid.addEventListener(RxUIConstants.SCROLL_END, OnScrollEnd, false, 0, true);
        }
        else if (name == "prevPageButton")
        {
            m_prevButton = element as RxButton;
            m_prevButton.SetCallback(OnPrevPageClicked);
        }
        else if (name == "nextPageButton")
        {
            m_nextButton = element as RxButton;
            m_nextButton.SetCallback(OnNextPageClicked);
        }
        else if (name == "inviteFriendsButton")
        {
            m_inviteFriendsButton = element as RxButton;
            m_inviteFriendsButton.visible = !referAFriendv2Enabled;
            m_inviteFriendsButton.SetLocaleId("guild_invite_button");
            m_inviteFriendsButton.SetCallback(OnInviteFriendsButtonClicked);
        }
        else if (name == "referralLinkLabel")
        {
            (element as RxTextLabel).SetLocaleId("label_referral_link");
        }
        else if (name == "referralLinkInput")
        {
            m_referralLinkInput = element as RxTextInput;
        }
        else if (name == "orLabel")
        {
            (element as RxTextLabel).SetLocaleId("label_or");
        }
        else if (name == "emailAddressLabel")
        {
            (element as RxTextLabel).SetLocaleId("label_email_address");
        }
        else if (name == "emailAddressInput")
        {
            m_emailAddressInput = element as RxTextInput;
            m_emailAddressInput.SetLocaleId("label_email_address_input");
        }
        else if (name == "copyButton")
        {
            (element as RxButton).SetLocaleId("label_copy");
            (element as RxButton).SetCallback(OnCopyButtonClicked);
        }
        else if (name == "sendButton")
        {
            m_sendButton = element as RxButton;
            m_sendButton.SetLocaleId("label_send");
            m_sendButton.SetCallback(OnSendButtonClicked);
        }
    }
        
    /// <summary>
    /// After a successful build the referrals tab is selected, so the panel always opens on index
    /// 0.
    /// </summary>
    override protected void OnChildrenCreated(bool success)
    {
        base.OnChildrenCreated(success);

        if (success)
        {
            if (m_tabBar != null)
            {
                m_tabBar.SetSelectedIndex(RxReferAFriendPanel.TAB_INDEX_REFERRALS, true);    
            }
        }
    }

    /// <summary>
    /// Handles the platform's referral list. It hides the busy indicator, updates the pending and
    /// completed counts, builds the v2 referral list, records who referred the player and refreshes
    /// the reward missions. It runs again on every REFERRALS_UPDATED event.
    /// </summary>
    private void OnReferralListCallback(object ret, URLVariables variables, int status)
    {

        if (!m_childrenCreated)
        {
            // The same three arguments are replayed once the children exist, so a fast reply is
            // not lost.
            AddInternalInitCallback(OnReferralListCallback, new Array(ret, variables, status));
            return;
        }

        // The indicator is turned off before any validation, so an empty or failed reply still
        // clears the spinner.
        ToggleBusyIndicator(false);
		
        // A null or false reply stops here and leaves the labels and missions unchanged.
        if (PSConverter.ToBoolean(ret) == false)
        {
            RxLog.Error("RxReferAFriendPanel - unable to get referral list; platform returned null object");
            return;
        }

        dynamic result = ret;
		
        // A reply with success false logs the platform error text and then carries on with
        // whatever referrals field it holds.
        if (PSConverter.ToBoolean((object)result.success) == false)
        {
            RxLog.Error("RxReferAFriendPanel - unable to get referral list", new {error = result.errorText});
        }

        Array referrals = result.referrals;
		
        if (m_pendingReferralsLabel != null && referrals != null)
        {
            // Pending is the total listed minus those counted as referred; for example, 5 listed
            // with 2 referred shows 3 pending.
            m_pendingReferralsLabel.SetLocaleId("refer_a_friend_pending_referrals", new Array((double)referrals.length - RxSocial.instance.GetNumFriendsReferred()));

            if (referAFriendv2Enabled)
            {
                // A new vector is made on each callback, so earlier keys are replaced rather than
                // added to.
                friendGukeys = new Vector<string>();
                foreach (object value in referrals.AsEnumerable<object>())
                {
                    dynamic rumRecord = value;
                    friendGukeys.push(System.Convert.ToString((object)rumRecord.rumPlayer));
                }
                SetupReferralsList(referrals);
            }
        }

        // The referrer is stored only when the field is non-null, non-empty and the referrals view
        // exists. The view is then told with a null event.
        if (!PSUnaryOperation.UntypedEqualsNull((object)result.referredBy))
        {
            if (System.Convert.ToString((object)result.referredBy) != string.Empty)
            {
                if (m_referralsView != null)
                {
                    RxSocial.instance.SetReferredByGukey(System.Convert.ToString((object)result.referredBy));
                    m_referralsView.OnReferredByChange(null);
                }
            }
        }

        if (m_completedReferralsLabel != null)
        {
            // The completed count comes from RxSocial, not from the length of the reply.
            m_completedReferralsLabel.SetLocaleId("refer_a_friend_completed_referrals", new Array(RxSocial.instance.GetNumFriendsReferred()));
        }

        UpdateReferralMissions();
    }
    
    /// <summary>
    /// Loads the refer-friend mission ids into the milestone grid and waits for its layout to
    /// validate before scrolling. It does nothing when there are no missions or no grid.
    /// </summary>
    public virtual void UpdateReferralMissions()
    {
        Vector<string> missions = RxMissionManager.instance.GetReferFriendMissions(true);

        if (missions != null && m_milestoneGrid != null)
        {
            m_milestoneGrid.SetDataProvider(new RxArrayCollection(missions));
            // The handler removes this listener, so each new data provider causes exactly one
            // scroll to the current mission.
            m_milestoneGrid.addEventListener("layoutValidated", OnMilestoneGridInitialized, false, 0, true);
        }
    }
    
    /// <summary>
    /// Scrolls the grid over 0.25 to the first mission that is still active. It then calls
    /// OnScrollEnd directly so the page buttons match the new position.
    /// </summary>
    protected virtual void OnMilestoneGridInitialized(Event @event)
    {
        m_milestoneGrid.removeEventListener("layoutValidated", OnMilestoneGridInitialized);
        RxArrayCollection dataProvider = m_milestoneGrid.GetDataProvider() as RxArrayCollection;
        Vector<string> missions = dataProvider.GetSource() as Vector<string>;

        if (missions != null)
        {
            int index = GetCurrentMissionIndex(missions);
            m_milestoneGrid.ScrollIndexIntoView(index, true, 0.25);
            OnScrollEnd(null);
        }
    }

    /// <summary>
    /// Returns the index of the first mission that has an active slot. When none is active, the
    /// loop runs to the end and returns the length; for example, 4 missions with none active
    /// returns 4.
    /// </summary>
    private int GetCurrentMissionIndex(Vector<string> missions)
    {
        int i = 0;
		
        for (i = 0; i < missions.length; ++i)
        {
            string missionId = missions[i];
			
            RxMission_SlotStateUpdateMessage mission = RxMissionManager.instance.GetActiveMission(missionId);

            if (mission != null)
            {
                break;
            }
        }

        return i;
    }

    /// <summary>
    /// Shows the previous button unless the scroll position is 0. Shows the next button unless the
    /// layout is on its last page; with 3 pages, page 2 hides it. The event may be null.
    /// </summary>
    private void OnScrollEnd(Event @event)
    {
        RxLayoutBase layout = m_milestoneGrid.GetLayout();
		
        if (m_prevButton != null)
        {
            m_prevButton.visible = layout.scrollPosition != 0;
        }
        
        if (m_nextButton != null)
        {
            m_nextButton.visible = layout.currentPage != layout.totalPages - 1;
        }
    }

    /// <summary>
    /// Shows or hides the spinner and the current content container. Before the skin exists it only
    /// records m_busy and queues itself with the same value.
    /// </summary>
    public virtual void ToggleBusyIndicator(bool value)
    {
        Array args = new Array(value);
		
        m_busy = value;

        if (m_childrenCreated)
        {
            if (m_busyIndicator != null)
            {
                m_busyIndicator.visible = value;

                if (value)
                {
                    m_busyIndicator.Start();
                }
                else
                {
                    m_busyIndicator.Stop();
                }
            }
			
            // Only one container is tied to the busy state: the content container when v2 is off,
            // the referrals view when it is on.
            if(m_contentContainer != null && !referAFriendv2Enabled)
            {
                m_contentContainer.visible = !value;
            }

            if (m_referralsView != null && referAFriendv2Enabled)
            {
                m_referralsView.visible = !value;
            }
        }
        else
        {
            AddInternalInitCallback(ToggleBusyIndicator, args);
        }
    }

    protected virtual void SetupReferralsList(Array referrals)
    {
        if (m_referralsView != null)
        {
            m_referralsView.SetupReferralsList(referrals);
        }
    }

    override protected void OnAddedToStage()
    {
        base.OnAddedToStage();
        // The spinner is shown before the request so the reply's ToggleBusyIndicator(false) always
        // has something to hide.
        ToggleBusyIndicator(true);
        RxPlatform.GetReferralList(OnReferralListCallback);
        // This listener is not weak, so the matching removal in OnRemovedFromStage is what
        // detaches the panel from RxSocial.
        RxSocial.instance.addEventListener(RxSocialEvent.REFERRALS_UPDATED, OnReferralsUpdated);
    }
    
    
    override protected void OnRemovedFromStage()
    {
        // Requests stats for the referred players gathered by the last list callback.
        RxPlayerStatsManager.instance.RequestStats(friendGukeys);
        RxSocial.instance.removeEventListener(RxSocialEvent.REFERRALS_UPDATED, OnReferralsUpdated);
        base.OnRemovedFromStage();
        ToggleBusyIndicator(false);
    }

    /// <summary>
    /// Re-requests the full list, so an update goes through the same callback path as the first
    /// load.
    /// </summary>
    public virtual void OnReferralsUpdated(RxSocialEvent @event)
    {
        RxPlatform.GetReferralList(OnReferralListCallback);
    }

    /// <summary>
    /// Outside clicks are ignored while a request is pending. Otherwise they close the panel.
    /// </summary>
    override protected void OnEnvironmentClick()
    {
        if (m_busy)
            return;

        Hide(false);
    }

    public virtual void OnPrevPageClicked()
    {
        if (m_milestoneGrid != null)
        {
            m_milestoneGrid.ScrollToPreviousPage(0.5);
        }
    }

    public virtual void OnNextPageClicked()
    {
        if (m_milestoneGrid != null)
        {
            m_milestoneGrid.ScrollToNextPage(0.5);
        }
    }

    public virtual void OnInviteFriendsButtonClicked()
    {
        Hide(false);
        // The panel is hidden first, then the invite panel opens with the "referafriend" argument.
        Rx3DDialogManager.instance.ShowInviteFriendsPanel("referafriend");
    }

    private void OnFAQButtonClicked()
    {
        Rx3DDialogManager.instance.ToggleReferAFriendFAQ();
        // Toggles the FAQ and records "refer_a_friend" as the last panel seen, with an empty
        // second value.
        Rx3DDialogManager.instance.SetLastPanelSeen("refer_a_friend", string.Empty);
    }

    public virtual void OnCopyButtonClicked()
    {

    }

    public virtual void OnSendButtonClicked()
    {

    }
    
    /// <summary>
    /// Opens a modal dialog that shows the user's ID as the referral code.
    /// </summary>
    public virtual void OnCopyCodeButtonClicked()
    {
        RxReferCodeCopyDialog dialog = new RxReferCodeCopyDialog(RxUserCredentials.GetID(), null, null, false, 0);
        dialog.ShowModal(true, false);
    }
    
    public virtual void SelectTab(int tabIndex)
    {
        if (m_tabBar != null)
        {
            m_tabBar.SetSelectedIndex(tabIndex, true);
        }
    }
    
    /// <summary>
    /// Reads the tab bar directly, so it must only be called after the tab bar skin part has been
    /// added.
    /// </summary>
    public virtual int GetSelectedTab()
    {
        return m_tabBar.GetSelectedIndex();
    }
        
    private void OnTabSelected(RxUISelectionEvent @event)
    {
        CommitTabChange(@event.newIndex);
    }
    
    /// <summary>
    /// Swaps the content container and the referrals view for the chosen tab. It is ignored before
    /// children are created. An index other than 0 or 1 changes no visibility but is still stored
    /// in m_tabIndex.
    /// </summary>
    private void CommitTabChange(int newIndex)
    {
        if (!m_childrenCreated)
        {
            return;
        }

        if (newIndex == RxReferAFriendPanel.TAB_INDEX_REFERRALS)
        {
            // Both containers must have been added as skin parts, because they are used without
            // null checks here.
            m_contentContainer.visible = false;
            m_referralsView.visible = true;
        }
        else if (newIndex == RxReferAFriendPanel.TAB_INDEX_REWARDS)
        {
            m_contentContainer.visible = true;
            m_referralsView.visible = false;
        }

        m_tabIndex = newIndex;
    }
}

}
