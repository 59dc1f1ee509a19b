/*
 * Shows a warning before entering a map when the party is smaller than the map's recommended size.
 * SetMapName compares the member count with the recommendation and picks one of two message and
 * label sets: a solo player is offered matchmaking or playing alone, and a larger short party is
 * offered cancel or play anyway. OnButtonClicked then carries out the choice. Accept may start
 * matchmaking, decline requests the map change, and close hides; each handled button passes its
 * result to the base listeners afterwards.
 */
using engine.core;
using engine.social;
using game.asset;
using game.ui3d.controls;
using game.managers;
using game.network;

namespace game.ui3d.dialogs
{
	public class RxPartySizeWarningDialog : RxAlert
	{
		#region private variables
		private string m_mapName;
		#endregion // private variables
		
		#region public functions
		/// <summary>
		/// mapName is optional. When it is null or empty, SetMapName is not called, so m_mapName
		/// stays null and no title, message or labels are set until a caller invokes SetMapName.
		/// </summary>
		public RxPartySizeWarningDialog( string mapName = null, bool animateShowAndHide = true ) : base( -1, null, null )
		{
			if( !string.IsNullOrEmpty( mapName ) )
			{
				SetMapName( mapName );
			}
		}
		#endregion // public functions
		
		#region internal functions
		protected override void OnChildrenCreated( bool success )
		{
			base.OnChildrenCreated( success );
			if( success )
			{
				ConfigureButtonVisiblity( true, true, false, true, 1 );
			}
		}
		#endregion // internal functions
		
		#region network functions
		public virtual void SetMapName( string mapName )
		{
			m_mapName = mapName;
			
			int mapDifficulty = RxProgressionManager.GetDifficultyForMap( mapName );
			int numPartyMembers = RxPartyManager.instance.GetNumPartyMembers();
			int recommendedPartySize = RxProgressionManager.GetRecommendedPartySizeForMap( mapName );
			
			// A party at or above the recommendation returns here without setting any text, for
			// example 3 members against a recommendation of 3. m_mapName is still stored for a
			// later decline.
			if( numPartyMembers >= recommendedPartySize )
			{
				return;
			}
			
			string messageId;
			int[] messageValues;
			
			// Both branches put the recommended size into the message. A solo player sees find
			// party and play alone; a short group, for example 2 of 4, sees cancel and play map.
			if( numPartyMembers == 1 )
			{
				messageId = "dialog_message_party_size_warning_find_party";
				messageValues = new int[] { recommendedPartySize };
				SetAcceptButtonLabel( "button_label_find_party" );
				SetDeclineButtonLabel( "button_label_play_alone" );
			}
			else
			{
				messageId = "dialog_message_party_size_warning";
				messageValues = new int[] { recommendedPartySize };
				SetAcceptButtonLabel( "LABEL_CANCEL" );
				SetDeclineButtonLabel( "button_label_play_map" );
			}
			
			SetTitleId( "dialog_title_find_party_warning" );
			SetMessageId( messageId, messageValues );
			SetAutoHandleEnterKey( true );
		}
		#endregion // network functions
		
		#region button handlers
		protected override void OnButtonClicked( uint result )
		{
			switch( result )
			{
				case 0: // ok
					
					// if we're alone, then start a search
					if( RxPartyManager.instance.GetNumPartyMembers() == 1 )
					{
						RxPartyManager.instance.BeginMatchmaking();
					}
					
					// hide this dialog
					Hide( false );
					
					// tell our listeners
					base.OnButtonClicked( result );
					return;
				
				case 1: // decline
					
					// request the map change
					int responseResult = RxSimulation.RequestMapChange( m_mapName, -1, 60000 );
					// Only a result of 1 keeps the dialog open with entering-map feedback; any
					// other result hides it.
					if( responseResult != 1 )
					{
						// hide this dialog
						Hide( false );
					}
					else
					{
						// update the message to give visual feedback that we're attempting to enter the map
						string mapStringId = RxGlobalAssets.s_levelsCSV.GetMappedString( "groupIdentifier", m_mapName );
						// Falls back to the raw map name when the levels table has no
						// groupIdentifier mapping for it.
						mapStringId = ( mapStringId != null ) ? mapStringId : m_mapName;
						string mapName = game.ui.core.RxUI.GetMapDisplayNameStringId( mapStringId );
						SetMessageId( "dialog_message_entering_map", new string[] { mapName } );
						
						// disable the close button
						SetCloseButtonVisible( false );
						
						// disable interaction if this element is on the display list
						if( stage != null )
						{
							ToggleBusyIndicator( true );
						}
					}
					
					// tell our listeners
					base.OnButtonClicked( result );
					return;
				
				case 3: // close
					
					// hide this dialog
					Hide( false );
					
					// tell our listeners
					base.OnButtonClicked( result );
					return;
				
				// Button index 2 and any other result are only logged and are not passed on to
				// listeners.
				default:
					
					RxLog.Error( "illegal button click result", new {
						result = result
					} );
					return;
			}
		}
		#endregion // button handlers
	}
}
