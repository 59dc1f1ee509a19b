/*
 * Displays one battle pet, identified by its row in the global battle pets CSV, as a button with
 * name, level, quality label and banner, icon, selection marker and raid cooldown. SetData stores
 * the row and tooltip and calls InvalidateDisplayState; UpdateDisplayState then reads the CSV row
 * and sets each part, or calls ResetUI to hide them when no pet is set. The string data context
 * picks attacker or defender mode, which decides how selection is looked up and whether a cooldown
 * countdown runs through the update queue. Drag and drop uses the "petIcon" type registered with
 * the drag manager.
 */
using System;

using _root;
using PlayScript;
using PlayScript.DynamicRuntime;
using engine.core;
using engine.asset;
using game.ui3d.controls;
using game.messages.battlepets;
using game.asset;
using game.scene;
using game.localization; 
using game.battlepets;
using game.inventory;
using game.ui.utils;
using game.ui3d.core; 
using game.ui3d.graphics.utils;
using engine.localization;
using Math = _root.Math;

namespace game.ui3d.battlepets
{
	public class RxBattlePetIcon : RxButton
	{
    /// <summary>
    /// Compared against the data context string; any other context is treated as defender mode when
    /// selection is checked.
    /// </summary>
    public const string MODE_SELECT_ATTACKERS = "attackerMode";
    public const string MODE_SELECT_DEFENDERS = "defenderMode";
    
    protected RxTextLabel m_nameLabel;
    protected RxTextLabel m_qualityLabel;
    protected RxBitmap m_qualityBanner;
    protected RxTextLabel m_levelLabel;
    protected RxTextLabel m_cooldownLabel;
    protected RxBitmap m_selectedIcon;
    
    /// <summary>
    /// CSV row of the pet shown; values of 0 or below mean no pet, and -1 is set when the data is
    /// cleared.
    /// </summary>
    protected int m_csvRow = -1;
    protected bool m_showSelectedIcon;
    protected bool m_applySelectionFilters;
    protected bool m_dragAndDropEnabled;
    protected bool m_hideIconWhenDragged;
    protected bool m_useLargePetIcons;
    /// <summary>
    /// Raid cooldown end time in the same units as RxDate.Now(true), which UpdateCooldown divides
    /// by 1000 to get seconds; NaN means no cooldown.
    /// </summary>
    protected double m_cooldownTimeStamp = double.NaN;

    public RxBattlePetIcon ( string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0 ):base( xflFileName, symbolName, preloadBitmaps, frame ){
    }

    /// <summary>
    /// Optional parts start hidden and are revealed by UpdateDisplayState; names not handled here
    /// go to the base button.
    /// </summary>
    protected override void OnSkinPartAdded( string name, RxUI3DElement element ) {
      if ( name == "nameLabel" ) {
        m_nameLabel = element as RxTextLabel;
      } 
      else if ( name == "qualityLabel" ) {
        m_qualityLabel = element as RxTextLabel;
        m_qualityLabel.visible = false;
      }
      else if ( name == "qualityBanner" ) {
        m_qualityBanner = element as RxBitmap;
        m_qualityBanner.visible = false;
      }
      else if ( name == "levelLabel" ) {
        m_levelLabel = element as RxTextLabel;
        m_levelLabel.visible = false;
      } 
      else if ( name == "cooldownLabel" ) {
        m_cooldownLabel = element as RxTextLabel;
        m_cooldownLabel.visible = false;
      }
      else if ( name == "selectedIcon" ) {
        m_selectedIcon = element as RxBitmap;
        m_selectedIcon.visible = false;
      }
      else
      {
        base.OnSkinPartAdded( name, element );
      }
    }
    
    protected override void OnChildrenCreated( bool success )
    {
      base.OnChildrenCreated( success );

      if( success ) {
        ResetUI();
      }
    }

    /// <summary>
    /// One switch drives both the selected marker and the greyed-out icon filters.
    /// </summary>
    public virtual void SetShowSelectedIcon( bool value )
    {
      m_showSelectedIcon = value;
      m_applySelectionFilters = value;
    }

    /// <summary>
    /// The frame is the quality banner's bounds; without a banner it is the button's own size at
    /// 0,0.
    /// </summary>
    public virtual int GetFrameX()
    {
      return m_qualityBanner!=null ? (int)m_qualityBanner.x : 0;
    }
    
    public virtual int GetFrameY()
    {
      return m_qualityBanner!=null ? (int)m_qualityBanner.y : 0;
    }

    public virtual int GetFrameWidth()
    {
      return m_qualityBanner!=null ? (int)m_qualityBanner.width : (int)width;
    }

    public virtual int GetFrameHeight()
    {
      return m_qualityBanner!=null ? (int)m_qualityBanner.height : (int)height;
    }

    public override void SetData(object value)
    {
      // Clearing the timestamp and leaving the update queue first stops a countdown from earlier
      // data from running on into the new data.
      m_cooldownTimeStamp = double.NaN;
      
      RemoveFromUpdateQueue();
      
      // Accepts a pet state or a number above zero; anything else, such as null or 0, clears the
      // icon.
      if (value is RxBattlePets_PetState || PSBinaryOperation.GreaterThanObjInt(value, 0))
      {
        if (value is RxBattlePets_PetState)
        {
          m_csvRow = (value as RxBattlePets_PetState).csvRow;
          m_cooldownTimeStamp = (value as RxBattlePets_PetState).raidCooldownDate;
          
          // there's a cooldown timer here - start the update loop to count down
          if (PSConverter.ImplicitToString(m_dataContext) == MODE_SELECT_ATTACKERS && RxDate.IsValid(m_cooldownTimeStamp) &&
              (RxDate.Now( true ) < m_cooldownTimeStamp))
          {
            // The countdown runs only in attacker mode and only while the cooldown lies in the
            // future; the immediate UpdateCooldown call shows the label at once instead of waiting
            // for the next update.
            AddToUpdateQueue();
            UpdateCooldown();
          }
        }
        else
        {
          m_csvRow = PSConverter.AsInt(value);
        }

        // A pet state whose row is 0 or below keeps that row but gets no tooltip, and
        // UpdateDisplayState then resets the visuals.
        if (m_csvRow > 0)
        {
          RxAssetCSV battlePetsCsv = RxGlobalAssets.s_battlePetsCSV;
          string nameId = battlePetsCsv.GetColString("displayName", m_csvRow);          
          int level      = battlePetsCsv.GetColInt("level", m_csvRow, 0);
          
          // The tooltip text is built from the row's display name id and level as locale
          // parameters, shown to the right.
          object petTooltip = Object_fn.Object(new string[] { "multiline", "maxWidth", "localeId", "localeParams" },
                                               new object[] { true, 100, "battlepet_icon_tooltip", Array_fn.Array(nameId, level) });
          SetTooltip(petTooltip, "right");
        }
        else
        {
          SetTooltip(null, "top");
        }
      }
      else
      {
        m_csvRow = -1;
        ResetUI();
        SetTooltip(null, "top");
      }

      // Visual parts change only in UpdateDisplayState, so every path ends by requesting it.
      InvalidateDisplayState();
    }

    /// <summary>
    /// Returns the row number, not the pet state passed in, so callers receive -1 after a clear.
    /// </summary>
    public override object GetData()
    {
      return m_csvRow;
    }
    
    protected override bool GetApplyMouseDownFilters()
    {
      // Press feedback is suppressed on empty icons.
      return m_applyMouseDownFilter && m_csvRow > 0;
    }

    /// <summary>
    /// Hides every optional part and clears the icon URL and cooldown; parts not yet added are
    /// skipped.
    /// </summary>
    private void ResetUI()
    {
      m_cooldownTimeStamp = double.NaN;
      
      if ( m_icon != null ) {
        m_icon.visible = false;
        m_icon.url = null;
      }
      if( m_selectedIcon != null ) {
        m_selectedIcon.visible = false;
      }
      if( m_nameLabel != null ) {
        m_nameLabel.visible = false;
      }
      if( m_qualityLabel != null ) {
        m_qualityLabel.visible = false;
      }
      if( m_qualityBanner != null ) {
        m_qualityBanner.visible = false;
      }
      if( m_levelLabel != null ) {
        m_levelLabel.visible = false;
      }
      if( m_cooldownLabel != null ) {
        m_cooldownLabel.visible = false;
      }
    }

    public override void Render( RxUIRenderState renderState, bool layoutOnly )
    {
      base.Render( renderState, layoutOnly );      
    }
    
    /// <summary>
    /// Selection is looked up by the row's group column, so any pet of the same group counts as
    /// selected for the current mode.
    /// </summary>
    public virtual bool GetIsSelected()
    {
      bool isSelected = false;
      
      if ( m_csvRow > 0 ) {
          RxAssetCSV battlePetsCsv = RxGlobalAssets.s_battlePetsCSV;
          string petGroup = battlePetsCsv.GetColString("group", m_csvRow); //pets in the same group cannot be used together.

        if (PSConverter.ImplicitToString(m_dataContext) == MODE_SELECT_ATTACKERS)
          isSelected = RxBattlePetsManager.instance.IsPetSetAsAttacker(petGroup);
        else
          isSelected = RxBattlePetsManager.instance.IsPetSetAsDefender(petGroup);        
      }
      
      return isSelected;
    }

  public override void Update(double deltaTime)
  {
    base.Update(deltaTime);
    UpdateCooldown();
  }
  
  /// <summary>
  /// Rounds the remaining time up to whole seconds: 1500 ms left shows as 2 seconds and 1 ms as 1.
  /// Once the cooldown passes, or when there is no cooldown label, the icon leaves the update queue
  /// and the label is hidden.
  /// </summary>
  protected virtual void UpdateCooldown()
  {
    double now = RxDate.Now( true );
    if (RxDate.IsValid(m_cooldownTimeStamp) && (now < m_cooldownTimeStamp))
    {
      int secondsRemaining = (int)Math.ceil((double)(m_cooldownTimeStamp - now) / 1000);
      
      if (m_cooldownLabel != null)
      {
        m_cooldownLabel.SetText(RxLocalizedDate.SecondsFormattedWithPreset(secondsRemaining, 10));
        m_cooldownLabel.visible = true;
        return;
      }
    }

    RemoveFromUpdateQueue();
      
    if (m_cooldownLabel != null)
      m_cooldownLabel.visible = false;
  }

    /// <summary>
    /// For a row above zero each part is refreshed from the CSV; while this icon is the one being
    /// dragged and m_hideIconWhenDragged is set, the name, level, quality parts and icon are
    /// hidden.
    /// </summary>
    protected override void UpdateDisplayState() {
      base.UpdateDisplayState();
      
			if ( m_csvRow > 0)
			{
			  bool isDragging = ( Rx3DDragManager.IsDragging() && Rx3DDragManager.GetDragTarget() == this );
			  
        RxAssetCSV battlePetsCsv = RxGlobalAssets.s_battlePetsCSV;
        string petGroup = battlePetsCsv.GetColString("group", m_csvRow); //pets in the same group cannot be used together.

				bool isSelected = GetIsSelected();


        string nameId   = battlePetsCsv.GetColString("displayName", m_csvRow);
        int    level      = battlePetsCsv.GetColInt("level", m_csvRow, 0);

				if ( m_nameLabel != null ) {
				  m_nameLabel.SetLocaleId( nameId );
				  m_nameLabel.visible = !m_hideIconWhenDragged || !isDragging;
        }
	
        if (m_levelLabel != null)
        {
          m_levelLabel.text = RxLocalizationManager.FormatNumber(level);
          // A level of 0 hides the level label even when a pet is shown.
          m_levelLabel.visible = (level > 0) && (!m_hideIconWhenDragged || !isDragging) ;
				}

        string qualityName = battlePetsCsv.GetColString("quality", m_csvRow);
        if (m_qualityLabel != null)
        {
          string qualityLocId = RxInventoryUtils.GetLocIdForQualityIdentifier(qualityName);
          // An unknown quality identifier is logged with its row and hides the quality label,
          // while the banner below still gets a colour transform for that quality.
          if (qualityLocId != null)
          {
            m_qualityLabel.SetLocaleId("battlepet_summon_quality_format", Array_fn.Array(qualityLocId));
            m_qualityLabel.StyleForItemQuality(qualityName);
            m_qualityLabel.visible = (!m_hideIconWhenDragged || !isDragging);
          }
          else
          {
            RxLog.Error("invalid quality for pet", 
                        Object_fn.Object(new string[] { "qualityName", "csvRow" },
                                         new object[] { qualityName, m_csvRow }));
                             
            m_qualityLabel.visible = false;
          }
				}

        if (m_qualityBanner != null)
        {
          m_qualityBanner.SetColorTransform(RxUIColorUtils.GetItemBannerColorTransformForQuality(qualityName));
          m_qualityBanner.visible = !m_hideIconWhenDragged || !isDragging;
        } 
        
        if ( m_icon != null ) {
          string iconName = battlePetsCsv.GetColString("icon", m_csvRow);

	  			string imgUrl = RxItemPackageAsset.GetInventoryImageUrlFromIconName(iconName, m_useLargePetIcons);
					m_icon.SetUrl( imgUrl, true );
					
					m_icon.visible = (!m_hideIconWhenDragged || !isDragging);
					
				  // Selected pets get black-and-white and dark colour matrices; unselected ones
				  // have both removed, so an icon reused for another pet loses the greying.
				  if ( m_applySelectionFilters ) {
					  if( isSelected ) {
					    m_icon.AddColorMatrix( RxColorMatrixConstants.BLACK_AND_WHITE_FILTER );
							m_icon.AddColorMatrix( RxColorMatrixConstants.DARK_TRANSFORM );
					  }
					  else {
					    m_icon.RemoveColorMatrix( RxColorMatrixConstants.BLACK_AND_WHITE_FILTER );
							m_icon.RemoveColorMatrix( RxColorMatrixConstants.DARK_TRANSFORM );
					  }
					}
        }
				
				if ( m_selectedIcon != null ) {
				  m_selectedIcon.visible = m_showSelectedIcon && isSelected;
				}
			}
			else {
			  ResetUI();
			}
		}

    public virtual void SetHideIconWhenDragged( bool value )
    {
      m_hideIconWhenDragged = value;
    }
    
    /// <summary>
    /// Registration happens when drag is enabled or forceDragEvents is set, so an icon can receive
    /// drag begin and end notices without accepting drops, since AcceptDrop still checks
    /// m_dragAndDropEnabled.
    /// </summary>
    public virtual void SetDragEnabled( bool value, bool forceDragEvents = false ) {
      m_dragAndDropEnabled = value;
      
      if ( value || forceDragEvents ) {
        Rx3DDragManager.RegisterDragTargetForType( this, "petIcon" );
      }
      else {
        Rx3DDragManager.UnregisterDragTargetForType( this, "petIcon" );
      }
    }

    public override bool AcceptDrop(string type, object dragData, RxMouseEvent @event)
    {
    	return ( type == "petIcon" && m_dragAndDropEnabled );
    }

		public override void OnDragBegin( string type, RxUI3DElement dragTarget, object dragData )
		{
			if (type == "petIcon") {
				if ( m_dragAndDropEnabled ) {
				}
				else {
					// Icons that don't accept pet drops are disabled for the length of a pet drag
					// and re-enabled in OnDragEnd.
					SetEnabled( false, true );
				}
				
				// Update flags for custom filtering
        if ( dragTarget == this ) {
		      // Only the dragged icon is redrawn here, so its parts can hide while it is dragged.
		      InvalidateDisplayState();
				}
      }
		}
		
		public override void OnDragEnd( string type ) {
      if (type == "petIcon") {
        if ( m_dragAndDropEnabled ) {
        }
        else {
					SetEnabled( true, true );
				}
				
				InvalidateDisplayState();
      }
    }
    
    protected override void OnRemovedFromStage()
    {
      base.OnRemovedFromStage();
      // Unregisters from the drag manager on leaving the stage, whatever the earlier drag settings
      // were.
      SetDragEnabled(false);
    }
	}
}
