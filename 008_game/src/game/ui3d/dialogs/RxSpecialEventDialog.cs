/*
 * Shows a special event announcement with a title, description, image, live countdown and an
 * accept button that opens whatever the event points to. The setters for text, image and buttons
 * can be called before the skin parts exist: they queue themselves with their arguments and apply
 * once children are created. After creation the panel joins the update queue, and Update rewrites
 * the remaining-time text each frame from the stored end date. Accepting hides the panel and
 * routes by dialog id to matchmaking, the paywall or a named game panel.
 */
using PlayScript;
using flash.display;
using engine.core;
using engine.tween;
using engine.tween.easing;
using game.network;
using game.asset;
using game.localization;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.dialogs
{
	public class RxSpecialEventDialog : RxPanel
	{
		#region protected variables.
		protected RxButton m_acceptButton;
		protected RxTextLabel m_titleField;
		protected RxTextLabel m_descriptionField;
		protected RxTextLabel m_durationField;
		protected RxBitmap m_eventImage;
		protected string m_acceptDialogId;
		protected string m_acceptDialogContext;
		/// <summary>
		/// Stays NaN until SetEventTimes runs. NaN &gt; 0 is false, so Update writes no countdown
		/// before then.
		/// </summary>
		protected double m_endDate = double.NaN;
		#endregion // protected variables
		
		#region public functions
		public RxSpecialEventDialog( string xflFileName = "special_event_dialog", string symbolName = null ) : base( xflFileName, symbolName, preloadBitmaps : false )
		{
			m_centerAligned = true;
		}
		#endregion // public functions
		
		#region internal functions
		protected override void RegisterSkinParts()
		{
			// Each lambda runs when the named part is created and stores or configures that
			// element.
			DefineSkinPart( "acceptButton", true, (RxButton element ) =>
			{
				m_acceptButton = element;
				m_acceptButton.SetCallback( OnAcceptButtonClicked );
			} );
			
			DefineSkinPart( "faqButton", true, (RxButton element ) =>
			{
				element.SetCallback( OnFAQButtonClicked );
				element.SetLocaleId( "guild_inspect_tab_info" );
			} );
			
			DefineSkinPart( "closeButton", true, (RxButton element ) =>
			{
				// m_closeButton is inherited, and its click calls Hide directly.
				m_closeButton = element;
				m_closeButton.SetCallback( Hide );
			} );
			
			DefineSkinPart( "titleField", true, (RxTextLabel element ) =>
			{
				m_titleField = element;
			} );
			
			DefineSkinPart( "descriptionField", true, (RxTextLabel element ) =>
			{
				m_descriptionField = element;
				m_descriptionField.SetMaxLines( 3, true );
			} );
			
			DefineSkinPart( "durationField", true, (RxTextLabel element ) =>
			{
				m_durationField = element;
			} );
			
			DefineSkinPart( "announcementImage", true, (RxBitmap element ) =>
			{
				m_eventImage = element;
				// The image starts with no url, and SetEventImage supplies one later.
				m_eventImage.url = null;
			} );
		}
		
		protected override void OnChildrenCreated( bool success )
		{
			base.OnChildrenCreated( success );
			if( success )
			{
				// Joining the update queue is what makes Update run and refresh the countdown.
				RxUI.AddElementToUpdateQueue( this );
			}
		}

		public override void Update( double deltaTime )
		{
			// Each update rebuilds the whole text from the localized prefix and the end date
			// measured against the current time.
			if( m_durationField != null && m_endDate > 0 )
			{
				double now = RxDate.Now( true );
				m_durationField.text = RxLocalizationManager.GetStringByName( "dialog_special_event_time_remaining" ) + " " + engine.localization.RxLocalizedDate.GetDateString( m_endDate, now, 105, false );
			}
		}
		#endregion // internal functions
		
		#region event functions
		public virtual void SetEventText( string eventHeaderLocId, string eventDescriptionLocId )
		{
			// Before the skin parts exist, the call is queued with its arguments and replayed
			// later. After that the fields are set directly. SetEventImage and SetEventButtonData
			// follow the same pattern.
			if( m_childrenCreated )
			{
				if( m_titleField != null )
					m_titleField.text = RxLocalizationManager.GetStringByName( eventHeaderLocId );
				
				if( m_descriptionField != null )
					m_descriptionField.text = RxLocalizationManager.GetStringByName( eventDescriptionLocId );
			}
			else
			{
				AddInternalInitCallback( SetEventText, new string[] { eventHeaderLocId, eventDescriptionLocId } );
			}
		}
		
		public virtual void SetEventImage( string imageUrl )
		{
			if( m_childrenCreated )
			{
				if( m_eventImage != null )
				{
					m_eventImage.SetUrl( imageUrl );
				}
			}
			else
			{
				AddInternalInitCallback( SetEventImage, new string[] { imageUrl } );
			}
		}
		
		public virtual void SetEventButtonData( string acceptButtonId, string closeButtonId, string dialogId, string dialogContext )
		{
			if( m_childrenCreated )
			{
				if( m_acceptButton != null )
				{
					var buttonText = RxLocalizationManager.GetStringByName( acceptButtonId );
					// Both button labels are upper-cased after localization.
					m_acceptButton.SetLabel( buttonText.toUpperCase() );
				}
				
				if( m_closeButton != null )
				{
					var buttonText = RxLocalizationManager.GetStringByName( closeButtonId );
					m_closeButton.SetLabel( buttonText.toUpperCase() );
				}
				
				// These are stored only when children exist; a deferred call stores them when it
				// is replayed.
				m_acceptDialogId = dialogId;
				m_acceptDialogContext = dialogContext;
			}
			else
			{
				AddInternalInitCallback( SetEventButtonData, new string[] { acceptButtonId, closeButtonId, dialogId, dialogContext} );
			}
		}
		
		
		/// <summary>
		/// Only the end date is kept; startDate is not used by this class.
		/// </summary>
		public virtual void SetEventTimes( double startDate, double endDate )
		{
			m_endDate = endDate;
		}
		
		protected virtual void OnFAQButtonClicked()
		{
			
		}
		#endregion // event functions
		
		#region button handlers
		
		private void OnAcceptButtonClicked()
		{
			// Hides first, then routes by id. "findparty" starts matchmaking and "paywall" opens
			// the paywall. Any other id, including null when SetEventButtonData never ran, goes
			// with its context to ShowGamePanel.
			Hide( true );
			
			if( m_acceptDialogId == "findparty" )
			{
				engine.social.RxPartyManager.instance.BeginMatchmaking();
			}
			else if( m_acceptDialogId == "paywall" )
			{
				game.ui3d.store.RxPurchaseManager3D.ShowPaywall();
			}
			else
			{
				Rx3DDialogManager.instance.ShowGamePanel( m_acceptDialogId, m_acceptDialogContext );
			}
		}

		#endregion // button handlers

		#region animation
		
		protected override void RunShowAnimation()
		{
			// Skipped until children exist. The panel then grows from 70% scale and zero alpha to
			// full size over 0.4 s, and Back easing overshoots slightly before settling.
			if( !m_childrenCreated ) return;
			
			alpha = 0.0f;
			scaleX = 0.7f;
			scaleY = 0.7f;
			Tween.to( this, 0.4f, "autoAlpha", 1f, "scaleX", 1f, "scaleY", 1f, "ease", Back.easeOut, "onComplete", OnShowAnimationComplete );
		}
		
		protected override void RunHideAnimation()
		{
			// Shrinks to 60% while fading out over 0.4 s, then OnHideAnimationComplete runs.
			Tween.to( this, 0.4, "scaleX", 0.6f, "scaleY", 0.6f, "alpha", 0f, "ease", Back.easeIn, "onComplete", OnHideAnimationComplete );
		}
		
		#endregion // animation
		
		#region AIR lifecycle
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			
			// Because the url is cleared on removal, a reshown panel needs SetEventImage again to
			// show an image.
			if( m_eventImage != null )
				m_eventImage.url = null;
		}
		#endregion // AIR lifecycle
	}
}
