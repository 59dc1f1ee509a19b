/*
 * Asks the player to rate the game and, if they agree, opens the Android app store entry.
 * OnSkinPartAdded gives each named skin part its locale text and, for buttons, its click callback
 * as the part is added. Confirming sends telemetry, opens the store, and swaps the content for a
 * busy indicator until the store reports back, then hides the panel. Declining hides the panel and
 * toggles the bug panel. A show-offer telemetry event is sent each time the panel is added to the
 * stage, and removal stops the indicator.
 */
using flash.display;
using flash.events;
using engine.core;
using game.core;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.store;
using game.telemetry;

namespace game.ui3d.dialogs
{
	public class RxRateGameReminderDialog : RxPanel
	{
		#region private variables
		private RxTextLabel m_titleLabel;
		private RxTextLabel m_descriptionLabel;
		private RxButton m_confirmButton;
		private RxButton m_cancelButton;
		private RxBusyIndicator m_busyIndicator;
		#endregion // private variables
		
		#region public functions
		public RxRateGameReminderDialog( string xflFileName = "rate_game_dialog", string symbolName = null, bool preloadBitmaps = false, uint frame = 0 ) : base( xflFileName, symbolName, preloadBitmaps, frame )
		{
			transformCenter = "center";
		}
		#endregion // public functions
		
		#region internal functions
		protected override void OnSkinPartAdded( string name, RxUI3DElement element )
		{
			// Part names not matched here are ignored.
			if( name == "titleLabel" )
			{
				m_titleLabel = element as RxTextLabel;
				m_titleLabel.SetLocaleId( "dialog_rate_game_title" );
			}
			else if( name == "descriptionLabel" )
			{
				m_descriptionLabel = element as RxTextLabel;
				m_descriptionLabel.SetLocaleId( "dialog_rate_game_message" );
			}
			else if( name == "confirmButton" )
			{
				m_confirmButton = element as RxButton;
				m_confirmButton.SetCallback( OnConfirmButtonClicked );
				m_confirmButton.SetLocaleId( "LABEL_YES" );
			}
			else if( name == "cancelButton" )
			{
				m_cancelButton = element as RxButton;
				m_cancelButton.SetCallback( OnCancelButtonClicked );
				m_cancelButton.SetLocaleId( "LABEL_NO" );
			}
			else if( name == "busyIndicator" )
			{
				m_busyIndicator = element as RxBusyIndicator;
				m_busyIndicator.SetLabelId( "label_launching_app_store" );
			}
		}
		#endregion // internal functions
		
		#region button handlers
		/// <summary>
		/// Telemetry goes out before the store opens. Then every content part is hidden and the
		/// indicator started, so only the indicator shows until OnAppStoreClosed hides the panel.
		/// </summary>
		private void OnConfirmButtonClicked()
		{
			RxTelemetry.SendUIPanelActionTelemetryEvent( "rateGame", "yes" );
			
			string appStoreId = null;
			
			appStoreId = "google_android";
			
			if( appStoreId != null )
			{
				RxAppStoreUtils.OpenAppStore( appStoreId, OnAppStoreClosed );
			}
			else
			{
				RxLog.Error( "no app store id" );
			}
			
			if( m_confirmButton != null )
			{
				m_confirmButton.visible = false;
			}
			
			if( m_cancelButton != null )
			{
				m_cancelButton.visible = false;
			}
			
			if( m_descriptionLabel != null )
			{
				m_descriptionLabel.visible = false;
			}
			
			if( m_titleLabel != null )
			{
				m_titleLabel.visible = false;
			}
			
			if( m_busyIndicator != null )
			{
				m_busyIndicator.Start();
			}
		}
		
		/// <summary>
		/// Hides whatever the success flag says.
		/// </summary>
		private void OnAppStoreClosed( bool success )
		{
			Hide( false );
		}
		
		private void OnCancelButtonClicked()
		{
			Hide( false );
			// The bug panel is toggled only after this panel has started hiding.
			Rx3DDialogManager.instance.ToggleBugPanel();
		}
		#endregion // button handlers
		
		#region AIR lifecycle
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			// This runs on every add to stage, so a panel shown twice reports two offers.
			RxTelemetry.SendUIShowOfferTelemetryEvent( RxUITelemetry.CreateUITelemetryDataObject2( "rateGame" ) );
		}
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			// Stops the indicator started by the confirm handler. It is null-checked because the
			// part may never have been added.
			if( m_busyIndicator != null )
			{
				m_busyIndicator.Stop();
			}
		}
		#endregion // AIR lifecycle
	}
}
