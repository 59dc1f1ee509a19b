/*
 * Shows the end-of-arena rewards panel for one mission. Skin parts arrive one at a time through
 * OnSkinPartAdded, which caches each part, sets its text and fills the list of completed bonus
 * objectives. Once all children exist, OnChildrenCreated picks the lockboxes from special event
 * tags, by class where needed. It then builds a comma-separated reward string from server-supplied
 * gold amounts and the arena rank, parses it into item records for the reward grid and sets the
 * placement text. The done button's telemetry id is rebuilt when rewards are shown and on each
 * share toggle, and closing hides the panel.
 */
using engine.core;
using engine.social;

using game.ui3d.core;
using game.ui3d.controls;
using game.ui3d.events;
using game.ui3d.arena;
using game.ui.data;
using game.core;
using game.mission;
using game.actor;
using game.network;
using game.ui;
using game.inventory;
using game.asset;
using game.scene;
using game.localization;
using game.messages.specialevents;
using game.specialevents;
using game.arena;

using System;

using _root;
using PlayScript;
using flash.display;
using flash.text;
using flash.events;
using flash.utils;
using Array = _root.Array;
using Math = System.Math;
using PlayScript.DynamicRuntime;

using engine.tween;
using engine.tween.easing;

namespace game.ui3d.arena {
  public class RxArenaRewardsPanel:RxPanel {
    /**
     * Skin Parts
     */
    protected RxTextLabel m_questCompleteLabel;
    protected RxDataGrid m_bonusRewardList = null;
    protected RxDataGrid m_rewardList;
    protected RxTextLabel m_rewardTitle;
    protected RxTextLabel m_returnToTownLabel;
    
    protected RxTextLabel m_titleField;
    protected RxTextLabel m_descriptionField;
    protected RxTextLabel m_taskCountField;

    protected RxButton m_doneButton;
    protected RxToggleButton m_shareButton;
    protected RxUI3DElement m_flare;
    
    /// <summary>
    /// Mission the panel reports on; it keys the bonus objective lookup, reward parsing, the
    /// telemetry id and the slot returned by GetMissionIndex.
    /// </summary>
    protected string m_missionId;
    
    public RxArenaRewardsPanel( string missionId ):base( "arena_complete_panel" ) {
      m_missionId = missionId;
      
      // overriden class properties
      transformCenter = "center";
    }

    /// <summary>
    /// Called once per named skin part; each branch caches the element and prepares it, and names
    /// not listed here are ignored.
    /// </summary>
    protected override void OnSkinPartAdded( string name, RxUI3DElement element ) {
      if ( name == "questCompleteLabel" ) {
        m_questCompleteLabel = element as RxTextLabel;
        m_questCompleteLabel.SetLocaleId( "arena_reward_panel_title" );
      }
      else if ( name == "shareButton" ) {
        m_shareButton = ( element as RxToggleButton );
        // Sharing starts switched on, so a visible button reports a shared result unless the
        // player untoggles it.
        m_shareButton.toggled = true;
        m_shareButton.SetHideIconWhenUnselected( true );
        m_shareButton.SetLocaleId( "label_share_with_friends" );
        m_shareButton.SetCallback( OnShareButtonClicked );

        RxFriend localFriend = RxSocial.instance.GetLocalFriend();
        // The button shows only when running on mobile or when the local friend has an "fb"
        // network profile, and in either case only if publish permissions are held; every other
        // path hides it.
        if (RxTarget.IsMobile() ||
            (localFriend != null && localFriend.HasNetworkProfile("fb")))
        {
          if (RxAccountManager.instance.HasFBPublishPermissions())
            m_shareButton.visible = true;
          else
            m_shareButton.visible = false;
        }
        else
          m_shareButton.visible = false;
      }
      else if ( name == "flare" ) {
        m_flare = element;
        m_flare.visible = false;
      }
      else if ( name == "bonusRewardList" ) {
        m_bonusRewardList = element as RxDataGrid;

        // Keeps the bonus objectives in the order the mission lists them and drops any not in the
        // completed list, so objectives A, B, C with completed C, A display as A then C.
        Array allBonusObjectives = RxMissionManager.instance.GetBonusObjectivesArrayForMission(m_missionId);
        Vector<string> completedBonusObjectives = RxMissionManager.instance.GetCompletedQuests(m_missionId);

        Array showObjectives = Array_fn.Array();
        foreach (string questName in allBonusObjectives)
        {
          if (completedBonusObjectives.indexOf(questName) != -1)
            showObjectives.push(questName);
        }
        
        m_bonusRewardList.SetDataProvider( new RxArrayCollection( showObjectives ) );
      }
      else if ( name == "doneButton" ) {
        m_doneButton = element as RxButton;
				m_doneButton.SetLocaleId( "dungeon_reward_collect_button" );
				m_doneButton.SetCallback( OnCloseButtonClicked );
      }
      else if( name == "rewardTitle") {
        m_rewardTitle = element as RxTextLabel;
        m_rewardTitle.SetLocaleId( "label_rewards", null, false );
      }
      else if( name == "rewardList") {
        m_rewardList = element as RxDataGrid;
        m_rewardList.SetClippingEnabled( false );
        // Every grid child added later is routed to ConfigureEquipmentSlot; the listener is
        // registered with a weak reference (last argument true).
        m_rewardList.addEventListener( "childAdded", new Action<Event>( ConfigureEquipmentSlot ), false, 0, true );
      }
      else if( name == "returnToTownLabel") {
        m_returnToTownLabel = element as RxTextLabel;
        m_returnToTownLabel.visible = false;
      }
      else if( name == "titleField" ) {
        m_titleField = element as RxTextLabel;
        m_titleField.SetLocaleId( "arena_reward_panel_result_title", null, false );
      }
      else if( name == "descriptionField" ) {
        m_descriptionField = element as RxTextLabel;
        m_descriptionField.SetLocaleId( "arena_reward_panel_result_description", null, false );
      }
      else if( name == "taskCountField" ) {
        m_taskCountField = element as RxTextLabel;
        // Placeholder placement text; OnChildrenCreated overwrites it once the arena rank is
        // known.
        m_taskCountField.SetLocaleId( "arena_reward_panel_placement_first", null, false );
      }
      
    }
    
    /// <summary>
    /// Runs after all skin parts are added; on failure only the base handling runs and no rewards
    /// are shown.
    /// </summary>
    protected override void OnChildrenCreated( bool success ) {
      base.OnChildrenCreated( success );

      RxHeroLocal local = RxJoin.GetLocalHero();
      uint cls = local.GetPlayerClass();
      
      if (success)
      {
        string rewardFormat = null;
        
        // Lockbox choice has three levels: a general event tag wins, otherwise a tag for the
        // hero's class (knight, archer or wizard), otherwise the default item name; the same
        // lookup repeats below for the consolation lockbox, reusing lockboxEvent.
        RxSpecialEvent_EventScheduleData lockboxEvent = RxSpecialEventsManager.instance.GetEventDataForTag("arenaWinnerLockboxGeneral");
        string winnerLockBox = "lockbox_arena_winner";
        if (lockboxEvent != null)
        {
          winnerLockBox = RxSpecialEventsManager.instance.GetEventTagValueString(lockboxEvent.eventId);
        }
        else
        {
          if (cls == RxHeroDataBase.CLS_KNIGHT)
          {
            lockboxEvent = RxSpecialEventsManager.instance.GetEventDataForTag("arenaWinnerLockboxKnight");
          }
          else if (cls == RxHeroDataBase.CLS_ARCHER)
          {
            lockboxEvent = RxSpecialEventsManager.instance.GetEventDataForTag("arenaWinnerLockboxArcher");
          }
          else if (cls == RxHeroDataBase.CLS_WIZARD)
          {
            lockboxEvent = RxSpecialEventsManager.instance.GetEventDataForTag("arenaWinnerLockboxWizard");
          }

          if (lockboxEvent != null)
          {
            winnerLockBox = RxSpecialEventsManager.instance.GetEventTagValueString(lockboxEvent.eventId);
          }
        }
        
        lockboxEvent = RxSpecialEventsManager.instance.GetEventDataForTag("arenaConsolationLockboxGeneral");
        string tieLockBox = "lockbox_arena_consolation";
        if (lockboxEvent != null)
        {
          tieLockBox = RxSpecialEventsManager.instance.GetEventTagValueString(lockboxEvent.eventId);
        }
        else
        {
          if (cls == RxHeroDataBase.CLS_KNIGHT)
          {
            lockboxEvent = RxSpecialEventsManager.instance.GetEventDataForTag("arenaConsolationLockboxKnight");
          }
          else if (cls == RxHeroDataBase.CLS_ARCHER)
          {
            lockboxEvent = RxSpecialEventsManager.instance.GetEventDataForTag("arenaConsolationLockboxArcher");
          }
          else if (cls == RxHeroDataBase.CLS_WIZARD)
          {
            lockboxEvent = RxSpecialEventsManager.instance.GetEventDataForTag("arenaConsolationLockboxWizard");
          }

          if (lockboxEvent != null)
          {
            tieLockBox = RxSpecialEventsManager.instance.GetEventTagValueString(lockboxEvent.eventId);
          }
        }


        int winnerGold = RxServerVars.instance.GetServerVars().arenaWinnerGoldAmount;
        int consolationGold = RxServerVars.instance.GetServerVars().arenaConsolationGoldAmount;

        // Rank 1 earns winner gold, 200 guild score and the winner lockbox; with winnerGold 500
        // and no event tags the string is "500 gold,200 special_guildscore,lockbox_arena_winner".
        // Rank 2 and every other rank share the consolation rewards and differ only in placement
        // text.
        if (RxArenaManager.instance.GetArenaRank() == 1)
        {
          // First place - just get one lockbox
          rewardFormat = "" + winnerGold + " gold," + "200 special_guildscore" + "," + winnerLockBox;
          
          m_taskCountField.SetLocaleId( "arena_reward_panel_placement_first", null, false );
        }
        else if (RxArenaManager.instance.GetArenaRank() == 2)
        {
          // Second place - just get one lockbox
          rewardFormat = "" + consolationGold + " gold," + "100 special_guildscore" + "," + tieLockBox;
          
          m_taskCountField.SetLocaleId( "arena_reward_panel_placement_second", null, false );
        }
        else
        {
          // Otherwise it's a tie
          rewardFormat = "" + consolationGold+ " gold," + "100 special_guildscore" + "," + tieLockBox ;
          
          m_taskCountField.SetLocaleId( "arena_reward_panel_placement_tie", null, false );
        }
        
        Vector<RxItemRecord> rewards = null;
        
        if (rewardFormat != null && rewardFormat.Length > 0)
          rewards = RxInventoryUtils.ParseRewardString(rewardFormat, m_missionId);
          
        if ( m_rewardList != null && rewards != null ) {
          m_rewardList.SetDataProvider( new RxArrayCollection( rewards ) );
        }
        
        // Called only after rewards are in place, so the done button carries the mission id and
        // share state from the start.
        UpdateTelemetryIdForDoneButton();
      }
    }

    /// <summary>
    /// Applies a fixed flag set to each equipment slot the reward grid creates; children of other
    /// types are left as they are.
    /// </summary>
    private void ConfigureEquipmentSlot( Event e ) {
      RxDataGridEvent gridEvent = e as RxDataGridEvent;
      RxEquipmentSlot slot = gridEvent.child as RxEquipmentSlot;
      if( slot != null ) {
        slot.ConfigureFlags( 17189u );
      }
    }

    /// <summary>
    /// Centres the reward grid horizontally under the title: a title at x 100 with width 300 and a
    /// grid 200 wide puts the grid at 150. Any fraction is truncated by the int cast.
    /// </summary>
    protected override void LayoutChildren() {
      if ( m_rewardList != null ) {
        m_rewardList.x = m_rewardTitle.x + (int)((m_rewardTitle.width - m_rewardList.width) * 0.5);
      }
    }

    private void OnCloseButtonClicked() {
      Hide( true );
    }
    
    private void OnShareButtonClicked() {
      UpdateTelemetryIdForDoneButton();
    }
    
    /// <summary>
    /// Builds "missioninfodialog.doneButton-" plus the mission id and appends ".shared" only when
    /// the share button exists, is visible and is toggled; mission "a1" shared gives
    /// "missioninfodialog.doneButton-a1.shared". It needs m_doneButton to have been set by its skin
    /// part.
    /// </summary>
    private void UpdateTelemetryIdForDoneButton() {
      string telemetryId = "missioninfodialog.doneButton-" + m_missionId;
      
      if ( m_shareButton != null && m_shareButton.visible && m_shareButton.toggled ) {
        telemetryId += ".shared";
      }
      
      m_doneButton.SetTelemetryId( telemetryId );
    }

    public virtual int GetMissionIndex() {
      return RxMissionManager.instance.GetSlotForMission( m_missionId );
    }
    
    public virtual bool IsShareButtonToggled() {
      // Uses the same three conditions as the telemetry suffix, so a hidden button never counts as
      // shared even though it starts toggled.
      return m_shareButton != null && m_shareButton.visible && m_shareButton.toggled;
    }

    /// <summary>
    /// Does nothing until children exist. The flare is reset to hidden at zero scale, then tweened
    /// over 0.6 seconds with a sine ease to full alpha and scale, and OnShowAnimationComplete is
    /// passed as the tween's completion callback.
    /// </summary>
    protected override void RunShowAnimation() {
      if (!m_childrenCreated)
        return;
        
      if( m_flare != null ) {
        m_flare.visible = false;
        m_flare.scaleX = 0;
        m_flare.scaleY = 0;
        Tween.to( m_flare, 0.6, Object_fn.Object( new string[] { "autoAlpha", "scaleX", "scaleY", "ease", "onComplete" },
                                                  new object[] { 1, 1, 1, new Func<double, double, double, double, double>( Sine.easeInOut ), new Action( OnShowAnimationComplete ) } ) );
      }
    }
  }
}
