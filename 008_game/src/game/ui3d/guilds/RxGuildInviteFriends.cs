/*
 * Shows a guild invite panel that lists the player's friends with checkboxes, sortable by name or
 * status, and sends guild invites for the ticked ones. The skin is built from an XFL layout. As
 * each named part arrives, a static table of setters stores it in a field, and once the parts
 * exist the panel wires callbacks and fills the grid. Selection lives in one map from each
 * friend's key to a bool. That map is copied back onto cells when they are created, re-sorted or
 * rebuilt. Submitting filters the ticked keys and hands them to the invite manager in one batch.
 */
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;
using game.ui3d.layouts;
using System;
using _root;
using PlayScript;
using PlayScript.DynamicRuntime;
using game.ui.data;
using engine.social;
using engine.core;
using game.ui3d.guilds.controls;
using System.Collections;
using flash.events;
using flash.display;

namespace game.ui3d.guilds
{
	public class RxGuildInviteFriends : RxPanel
	{		
		public RxGuildInviteFriends () : base ()
		{			
			// Loading the layout drives OnSkinPartAdded for each named part and then
			// OnChildrenCreated, so the fields are filled by those callbacks, not here.
			CreateFromXFL( "guildpanel", "panels/InviteFriendsPanel" );
		}
		
		/// <summary>
		/// Show this dialog and selects the "status" header.
		/// </summary>
		public override void Show( bool animate = true, int targetLayer = -1, bool checkForEnvironmentClicks = false, int childIndex = -1 )
		{
			base.Show( animate, targetLayer, checkForEnvironmentClicks, childIndex );
			// Both show paths run the same reset, so the panel looks the same however it is
			// opened.
			OnShow();
		}

		// See Show.
		public override void ShowModal( bool animate = true, bool topLayer = false, int childIndex = -1, bool dismissOnMouseShieldClick = false  )
		{
			base.ShowModal( animate, topLayer, childIndex, dismissOnMouseShieldClick );
			OnShow();
		}

		private void OnShow() 
		{			
			// The selection map is cleared before RefreshGrid ticks everyone, so each show starts
			// with every listed friend selected in the map as on screen.
			m_selected = Object_fn.Object();
			RefreshGrid();
			// Delegate equality compares target and method, so a freshly made SortByStatus
			// delegate matches the stored one. For any other sort, SetSort switches to status
			// ascending; for status descending, SetSort toggles it back to ascending.
			if (m_sort != (Delegate)new Func<RxFriend, RxFriend, int>(SortByStatus) || m_isDescending)
			{
				SelectHeader(m_statusHeader);
				SetSort(new Func<RxFriend, RxFriend, int>(SortByStatus));
			}
		}

		/// <summary>
		/// Keeps the select-all header's look and state in step with the boxes it controls.
		/// </summary>
		private void SetCheckboxHeaderSelection( bool isSelected )
		{
			m_selectHeader.OnHeaderSelected( isSelected );
			m_selectHeader.SetSelected( isSelected );
			SetAllCheckBoxes( isSelected );
		}

		private void SetupElements()
		{
			m_title.SetLocaleId ( "guild_invite_panel_title" );

			RxGuildData myGuild = RxGuildManager.instance.GetMyGuild();
			if ( myGuild != null )
			{
				// The icon id is cached so Refresh can tell when the emblem needs reloading.
				m_emblemID = myGuild.GetIcon();
				if ( m_emblem != null )
				{
					m_emblem.SetUrl ( RxGuildManager.instance.BuildGuildIconUrl( m_emblemID, "jxr" ) );
				}
			}

			if ( m_closeButton != null )
			{
				m_closeButton.SetCallback ( new Action( delegate() {
					Hide( true );
				} ) );
			}

			// select/deselect individual checkboxes
			if ( m_selectHeader != null ) {
				m_selectHeader.SetCallback( new Action( delegate() {
					// Toggles from the header's current state, so one click ticks or unticks every
					// listed friend.
					SetCheckboxHeaderSelection( !m_selectHeader.IsSelected() );
					} ) );
			}
			
			// setup headers
			SetupHeader( m_nameHeader, "guild_label_name", "guild_members_header_tooltip_name", new Action( delegate() {
				SetSort( new Func<RxFriend, RxFriend, int>( SortByName ) );
			} ) );
			SetupHeader( m_statusHeader, "guild_label_status", "guild_invite_header_tooltip_status", new Action( delegate() {
				SetSort( new Func<RxFriend, RxFriend, int>( SortByStatus ) );				
			} ) );
			
			// The collection must exist before RefreshGrid, which sets its source.
			m_friendData = new RxArrayCollection();			
			CreateScrollBar( m_friends );
			m_friends.SetSelectionMode( (int)RxSelectionHelper.MULTIPLE );
			// Clicks toggle the map entry, and each newly created cell reads its tick from the
			// map.
			m_friends.addEventListener( "childClicked", new Action<RxDataGridEvent>( OnSelection ), false, 0, true );
			m_friends.addEventListener( "childAdded", new Action<RxDataGridEvent>( OnRendererAdded ), false, 0, true );

			RefreshGrid();
			m_submitButton.SetLocaleId ( "guild_invite_submit_button" );
			m_submitButton.SetCallback( new Action( delegate() {
				
				// Walks every row of the data provider, not just visible cells. It gathers keys
				// that are ticked in the map, not already invited and not already in the guild.
				_root.Array toInvite = Array_fn.Array();
				DoForEachFriend(new Action<RxGuildFriendListRenderer, RxFriend>( delegate(RxGuildFriendListRenderer renderer, RxFriend friend) { 
					//check if this friend is selected			
					string rumId = friend.GetRumKey();
					// A friend without a key is logged and skipped.
					if (rumId == null || rumId.Length == 0)
					{
						RxLog.Error( "Found friend with no Platform Gukey", Object_fn.Object( new string[] { "gukey", "friend" }, new object[] { rumId, friend.uiLabel } ) );
					}
					else if ( friend != null && PlayScript.Dynamic.hasOwnProperty( m_selected, friend.GetRumKey() ) && m_selected[ friend.GetRumKey() ])
					{
						//check if this person has already been sent an invite
						if( !RxGuildInvite.IsPlayerInvited( friend.GetRumKey() ) && RxGuildManager.instance.GetGuildMember( friend.GetRumKey() ) == null )
						{
							toInvite.push( rumId );
						}
					}				
				} ) );
				// All collected keys go out in one call, and the list is passed even when it is
				// empty.
				RxGuildInviteManager.instance.InviteToGuildMulti( 2, toInvite );
				Hide( true );				
			} ) );				
		}

		private void OnSelection( RxDataGridEvent evt )
		{
			RxGuildFriendListRenderer renderer = evt.child as RxGuildFriendListRenderer;
			if ( renderer != null )
			{
				RxFriend friend = renderer.GetData() as RxFriend;
				if ( friend != null )
				{
					string rumKey = friend.GetRumKey();
					// A key missing from the map counts as unticked, so the first click ticks it:
					// absent gives true, true gives false, false gives true.
					m_selected[rumKey] = !PlayScript.Dynamic.hasOwnProperty(m_selected, rumKey) || !m_selected[rumKey];
					renderer.SetSelected( m_selected[rumKey], false );		
					// Submit is re-evaluated after each toggle by scanning the whole map.
					SetSubmitEnabled( IsSomethingSelected() );
				}
			}
		}

		private void OnRendererAdded( RxDataGridEvent evt )
		{
			var renderer = evt.child as RxGuildFriendListRenderer;
			if ( renderer != null )
			{
				RxFriend friend = renderer.GetData() as RxFriend;
				if ( friend != null )
				{
					bool isSelected = false;
					string rumKey = friend.GetRumKey();
					// A cell created for a row takes its tick from the map, defaulting to false
					// for keys the map does not hold.
					object value = PlayScript.Dynamic.hasOwnProperty(m_selected, rumKey) ? (object)m_selected[rumKey] : false;
					isSelected = PSConverter.ToBoolean(value);
					renderer.SetSelected( isSelected, false );
				}
			}
		}	

		/// <summary>
		/// Writes the value for every row into the map, but only rows with a visible cell are
		/// redrawn; the others pick it up in OnRendererAdded.
		/// </summary>
		private void SetAllCheckBoxes( bool isSet )
		{
			var isAnySelected = false;
			DoForEachFriend(new Action<RxGuildFriendListRenderer, RxFriend>( delegate(RxGuildFriendListRenderer renderer, RxFriend friend) {
				if ( friend != null )
				{
					m_selected[friend.GetRumKey()] = isSet;
					if ( renderer != null )
					{
						renderer.SetSelected( isSet, false );
						// isAnySelected becomes true only when at least one row has a visible
						// cell, so with no visible cells submit ends disabled even when isSet is
						// true.
						isAnySelected = isSet;
					}
				}
			} ) );

			SetSubmitEnabled( isAnySelected );
		}		

		protected override void OnChildrenCreated( bool success )
		{
			base.OnChildrenCreated( success );			
			if (success)
			{
				// The map is reset before setup so the first RefreshGrid starts from an empty
				// selection.
				m_selected = Object_fn.Object();
				SetupElements();
			}		
		}
				
		protected override void OnSkinPartAdded( string name, RxUI3DElement element )
		{	
			base.OnSkinPartAdded( name, element );
			if ( PlayScript.Dynamic.hasOwnProperty( s_elements, name ) )
			{
                // Names with no entry in s_elements are ignored; matching ones store the element
                // in its field.
                s_elements[name]( this, element );				
			}
		}

		public virtual void Refresh()
		{		
			RxGuildData myGuild = RxGuildManager.instance.GetMyGuild();
			// Reloads the emblem only when the guild's icon id differs from the cached one.
			if ( myGuild != null && m_emblemID != myGuild.GetIcon() )
			{
				m_emblemID = myGuild.GetIcon();
				m_emblem.SetUrl ( RxGuildManager.instance.BuildGuildIconUrl( m_emblemID, "jxr" ) );
			}
						
			RefreshGrid();			
		}

		private bool IsSomethingSelected()
		{
			// Only keys mapped to true count, so a map holding only false entries disables submit.
			IEnumerator keys = PlayScript.Dynamic.GetKeyEnumerator(m_selected);
			while (keys.MoveNext())
			{
				string key = PSConverter.ToString(keys.Current);
				if (m_selected[key])
				{
					return true;
				}
			}

			return false;
		}

		private void SetSubmitEnabled( bool isEnabled )
		{
			if ( m_submitButton != null )
			{
				m_submitButton.SetEnabled( isEnabled, false );
				string tooltipText = "guild_invite_no_friends_selected";
				// The explanatory tooltip appears only while the button is disabled; enabling
				// clears it with null.
				m_submitButton.SetTooltip( isEnabled ? null : Object_fn.Object( new string[] { "useHtmlText", "localeId", "width", "multiline" }, new object[] { true, tooltipText, 250, true } ) );
			}
		}

		protected virtual void RefreshGrid( Event evt = null )
		{
			// Rebuilding keeps ticks only for friends still listed. A key carries over if it was
			// true before and the friend still has a key and may be invited, so a ticked friend
			// who leaves the list has no entry in the new map.
			var previousSelected = m_selected;
			m_selected = Object_fn.Object();
			Vector<RxFriend> sortedData = new Vector<RxFriend>();
			Vector<RxFriend> data = RxSocial.instance.GetFriends();
			
			if (data.length == 0)
			{
				// With no friends the notice is shown and submit disabled; the empty list still
				// goes through the sort and into the grid below.
				m_notification.SetLocaleId("guild_invite_no_friends", null, false);
				m_notification.visible = true;
				SetSubmitEnabled(false);
			}
			else
			{				
				if ( m_notification != null )
				{
					m_notification.visible = false;
				}

				foreach (RxFriend friend in data)
				{
					var gukey = friend.GetRumKey();
					// Friends without a key, or whom the invite manager does not allow, are left
					// off the list.
					if (gukey != null && gukey.Length > 0 && RxGuildInviteManager.instance.IsAllowedToInvite(friend))
					{
						sortedData.push(friend);
						if (PlayScript.Dynamic.hasOwnProperty(previousSelected, gukey) && previousSelected[gukey])
						{
							m_selected[friend.GetRumKey()] = true;
						}
					}
				}
			}

			if ( m_sort != null )
			{
				// Uses the current column and direction so a refresh keeps the chosen order.
				sortedData.sort(m_sort);
			}
			m_friendData.SetSource( sortedData );

			m_friends.SetDataProvider( m_friendData );
			m_friends.RefreshCells();

			// Ends by ticking every listed friend, which overwrites the carried-over ticks above
			// with true for all rows.
			SetCheckboxHeaderSelection( true );
		}

		/// <summary>
		/// Absolute center.
		/// </summary>
		protected override void PositionDialog() 
		{	
			if ( m_autoPosition ) 
			{
				Stage stage = RxStage.stage;
	            // Places the dialog's origin at the centre of the stage.
	            x = PSConverter.ToInt(RxUI.stageWidth * 0.5);
	            y = PSConverter.ToInt(RxUI.stageHeight * 0.5);
			}
		}
				
		private void DoForEachFriend( Delegate callback )
		{
			var visibleRenderers = m_friends.GetVisibleRenderers();
			for ( var i = 0; i < m_friends.GetDataProvider().GetLength(); ++i )
			{
				RxFriend friend = m_friends.GetDataProvider().GetItemAt( i ) as RxFriend;
				if ( friend != null )
				{
					// Row i gets its cell only if i is among the visible renderers; otherwise the
					// callback receives null for the renderer and must handle it.
					var renderer = ( visibleRenderers.indexOf( i ) == -1 ? null : m_friends.GetCellForIndex( i ) ) as RxGuildFriendListRenderer;
					((dynamic)callback)( renderer, friend );					
				}
			}
		}

		private void SetSort( Delegate sort )
		{
			// Delegate equality matches a new delegate for the same method, so picking the active
			// column again flips direction; a different column starts ascending.
			if ( m_sort == sort )
			{				
				m_isDescending = !m_isDescending;
			}
			else
			{
				m_isDescending = false;
				m_sort = sort;
			}
			
			// Sorts the collection's source in place, then redraws the cells.
			m_friendData.GetSource().sort( m_sort );
			m_friends.RefreshCells();

			// Make sure whatever was just selected remains selected, override any reselection that happened during refresh.
			DoForEachFriend(new Action<RxGuildFriendListRenderer, RxFriend>( delegate(RxGuildFriendListRenderer renderer, RxFriend friend) { 
				if ( friend != null && renderer != null && renderer.visible )
				{
                    renderer.SetSelected(m_selected[friend.GetRumKey()], false);					
				}
			} ) );					
		}

		private int ApplyDirection( int input )
		{
			// Example: a comparison of -1 stays -1 ascending and becomes 1 descending.
			return input * ( m_isDescending ? -1 : 1 );
		}		

		private int SortByName( RxFriend left, RxFriend right )
		{
			var l = left.GetUILabel(true);
			var r = right.GetUILabel(true);
			// Ordinal comparison orders by character code, so uppercase sorts before lowercase:
			// "Zed" comes before "amy" when ascending.
			if ( string.CompareOrdinal( l, r ) < 0 )
			{
				return ApplyDirection( -1 );
			}
			else if ( l == r )
			{
				return 0;
			}
			return ApplyDirection( 1 );
		}

		private int SortByStatus( RxFriend left, RxFriend right )
		{
			var l = RxGuildFriendListRenderer.GetState( left );
			var r = RxGuildFriendListRenderer.GetState( right );		
			// Example: states 3 and 1 give 2 ascending and -2 descending; equal states fall back
			// to the name order, which applies the same direction.
			var result = ApplyDirection( l - r );
			if ( result == 0 )
			{
				result = SortByName( left, right );
			}
			return result;
		}

		/// <summary>
		/// Setups the header by asigning a label, a callback and tooltip.
		/// </summary>
		/// <param name="header">Header.</param>
		/// <param name="labelId">Label locale.</param>
		/// <param name="tooltipId">Tooltip locale.</param>
		/// <param name="callback">Callback.</param>
		private void SetupHeader(RxGridHeaderButton header, string labelId, string tooltipId, Delegate callback)
		{
			if (labelId != null)
			{
				header.SetLocaleId(labelId);
			}
			if (tooltipId != null)
			{
				header.SetTooltip( Object_fn.Object( new string[] { "useHtmlText", "localeId", "width", "multiline" }, new object[] { true, tooltipId, 250, true } ) );
			}
			// A click highlights this header first, then runs its sort callback if one was given.
			header.SetCallback( new Action( delegate() {
				SelectHeader( header );
				if (callback != null)
				{
					((dynamic)callback)();
				}				
			} ) );
		}

		private void SelectHeader( RxGridHeaderButton header )
		{
			// Only one header stays highlighted: the previous one is turned off unless it is the
			// same header.
			if ( header != m_selectedHeader && m_selectedHeader != null )
			{
				m_selectedHeader.OnHeaderSelected( false );
			}

			m_selectedHeader = header;

			if ( m_selectedHeader != null ) 
			{
				// Turn on the header we clicked.
				m_selectedHeader.OnHeaderSelected( true );
			}
		}
		
		private void CreateScrollBar( RxDataGrid dataGrid ) 
		{
			// Add our scrollbar and constrain it to grid
			var layout = dataGrid.GetLayout() as RxVerticalGridLayout;		
			var rowHeight = layout.GetRowHeight();
			
			// On phones no bar is made, and the grid receives whatever m_scrollBar holds.
			if (!RxTarget.IsPhone())
			{
				m_scrollBar = new RxScrollBarBase();
				// The bar sits against the right edge of the grid's visible area and matches its
				// visible height.
				m_scrollBar.x = dataGrid.x + layout.visibleWidth;
				m_scrollBar.y = dataGrid.y;
				m_scrollBar.height = layout.visibleHeight;
				addChild( m_scrollBar );
			}

			dataGrid.SetScrollBarComponent( m_scrollBar );
		}

		private RxTextLabel m_title;
		private RxBitmap m_emblem;
		private string m_emblemID;	

		private RxGridHeaderButton m_selectHeader;
		private RxGridHeaderButton m_nameHeader;	
		private RxGridHeaderButton m_statusHeader;	
		private RxDataGrid m_friends;		
		private RxButton m_submitButton;		
		private RxTextLabel m_notification;		
		private RxGridHeaderButton m_selectedHeader;		
		/// <summary>
		/// Holds the active comparison, which SetSort and OnShow compare by delegate equality to
		/// detect a repeat pick of the same column.
		/// </summary>
		private Delegate m_sort;
		private bool m_isDescending;
		private RxArrayCollection m_friendData;
		private RxScrollBarBase m_scrollBar;	
		/// <summary>
		/// Maps each friend key to whether it is ticked. It is a dynamic object so keys can be
		/// added at run time and tested with hasOwnProperty.
		/// </summary>
		private dynamic m_selected;

		// Store new elements here as part of setup.  s_elements.hasOwnProperty will be checked
		// against elements defined in the xfl.
		private static readonly dynamic s_elements;

		static RxGuildInviteFriends()
		{
			// Each entry maps a skin part name from the layout to a setter that stores the part in
			// the matching field. The cast uses as, so a part of another type leaves the field
			// null.
			s_elements = Object_fn.Object();
			s_elements["inviteFriends"] = new Action<RxGuildInviteFriends, RxUI3DElement>( delegate( RxGuildInviteFriends panel, RxUI3DElement elem ) {
				panel.m_title = elem as RxTextLabel;
			} );
			s_elements["guildEmblem"] = new Action<RxGuildInviteFriends, RxUI3DElement>( delegate( RxGuildInviteFriends panel, RxUI3DElement elem ) {
				panel.m_emblem = elem as RxBitmap;
			} );
			s_elements["closeButton"] = new Action<RxGuildInviteFriends, RxUI3DElement>( delegate( RxGuildInviteFriends panel, RxUI3DElement elem ) {
				panel.m_closeButton = elem as RxButton;	
			} );
			// list header needs to be setup properly in OnSkinPartAdded for headers to work
			s_elements["columnBg1"] = new Action<RxGuildInviteFriends, RxUI3DElement>( delegate( RxGuildInviteFriends panel, RxUI3DElement elem ) {
				panel.m_selectHeader = elem as RxGridHeaderButton;
			} );
			s_elements["columnBg2"] = new Action<RxGuildInviteFriends, RxUI3DElement>( delegate( RxGuildInviteFriends panel, RxUI3DElement elem ) {
				panel.m_nameHeader = elem as RxGridHeaderButton;
			} );
			s_elements["columnBg3"] = new Action<RxGuildInviteFriends, RxUI3DElement>( delegate( RxGuildInviteFriends panel, RxUI3DElement elem ) {
				panel.m_statusHeader = elem as RxGridHeaderButton;
			} );
			s_elements["grid"] = new Action<RxGuildInviteFriends, RxUI3DElement>( delegate( RxGuildInviteFriends panel, RxUI3DElement elem ) {
				panel.m_friends = elem as RxDataGrid;								
			} );
			s_elements["sendFriendInvitesButton"] = new Action<RxGuildInviteFriends, RxUI3DElement>( delegate( RxGuildInviteFriends panel, RxUI3DElement elem ) {
				panel.m_submitButton = elem as RxButton;	
			} );
			s_elements["emptyFriendsLabel"] = new Action<RxGuildInviteFriends, RxUI3DElement>( delegate( RxGuildInviteFriends panel, RxUI3DElement elem ) {
				panel.m_notification = elem as RxTextLabel;
			} );
		}

	}
}
