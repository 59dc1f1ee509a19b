/*
 * Shows a tournament reward dialog with up to two reward items in equipment slots. Reward strings
 * are stored, then parsed into an item name and quantity. Parsing happens when a slot part is
 * added (for names set earlier) and in SetRewardItems (for slots that already exist), so either
 * order fills the slots. An optional creation callback runs once children are created, and then
 * the panel joins the update queue. Close and OK both hide the panel and then show any pending
 * apprentice level-up dialog.
 */
using System;
using PlayScript;
using flash.display;
using flash.events;
using engine.core;
using engine.tween;
using engine.tween.easing;
using game.asset;
using game.ui.core;
using game.ui3d.core;
using game.ui3d.controls;
using game.localization;
using game.offlineprogression;

namespace game.ui3d.dialogs
{
	public class RxTournamentReward : RxPanel
	{
		#region private variables.
		private RxButton m_okButton;
		private RxTextLabel m_titleField;
		private RxTextLabel m_rewardsField;
		private RxTextLabel m_rewardTitleField;
		private RxTextLabel m_descriptionField;
		private RxEquipmentSlot m_rewardItemSlot1;
		private RxEquipmentSlot m_rewardItemSlot2;

		/// <summary>
		/// Invoked with no arguments from OnChildrenCreated on success; it may be null.
		/// </summary>
		private Delegate m_initializedCallback;
		#endregion // private variables
		
		#region protected variables.
		/// <summary>
		/// Each reward string is either "count name" or just "name". While it stays empty, the
		/// skin-part path leaves that slot without data.
		/// </summary>
		protected string m_reward1ItemName = string.Empty;
		protected string m_reward2ItemName = string.Empty;
		#endregion // protected variables
		
		#region public functions
		public RxTournamentReward( string xflFileName = "tournament", string symbolName = "rewardDialog", bool preloadBitmaps = true, Delegate callback = null) : base( xflFileName, symbolName, preloadBitmaps )
		{
			m_initializedCallback = callback;
			m_reward1ItemName = string.Empty;
			m_reward2ItemName = string.Empty;
		}
		#endregion // public functions

		#region internal functions
		protected override void OnSkinPartAdded( string name, RxUI3DElement element )
		{
			// The base handler sees every part first, and then this class configures the parts it
			// knows.
			base.OnSkinPartAdded( name, element );
			if( name == "titleField" )
			{
				m_titleField = element as RxTextLabel;
				m_titleField.SetLocaleId( "dialog_tournament_reward_collect_title" );
			}
			else if( name == "closeButton" )
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback( OnCloseButtonClicked );
			}
			else if( name == "okButton" )
			{
				m_okButton = element as RxButton;
				m_okButton.SetLocaleId( "LABEL_OK" );
				m_okButton.SetCallback( OnOkButtonClicked );
			}
			else if( name == "descriptionField" )
			{
				m_descriptionField = element as RxTextLabel;
				m_descriptionField.SetLocaleId( "dialog_tournament_reward_collect_quest_complete" );
			}
			else if( name == "rewardTitleField" )
			{
				m_rewardTitleField = element as RxTextLabel;
				m_rewardTitleField.SetLocaleId( "dialog_tournament_reward_collect_reward_subtitle" );
			}
			else if (name == "rewardsField")
			{
				m_rewardsField = element as RxTextLabel;
				m_rewardsField.SetLocaleId( "dialog_tournament_reward_collect_tip" );
			}
			else if ( name == "rewardItemSlot1" )
			{
				m_rewardItemSlot1 = element as RxEquipmentSlot;
				m_rewardItemSlot1.ConfigureFlags( 16933u );
				m_rewardItemSlot1.SetAutoLayout(true);
				// This applies a name that SetRewardItems set before the slot existed. For
				// example, "3 potion" splits into "3" and "potion", giving name "potion" and
				// quantity 3. A single field such as "potion" gives quantity 1. Fields after the
				// second are ignored, so "2 gold coin" yields name "gold" with quantity 2.
				if (m_reward1ItemName != string.Empty && m_rewardItemSlot1 != null)
                {
					var rewardFields = m_reward1ItemName.split ( " " );
					var itemName = string.Empty;
					var itemCount = 1;
					if (rewardFields.length > 1)
					{
						itemName = rewardFields [ 1 ];
						itemCount = rewardFields [ 0 ].AsInt();
					}
					else
					{
						itemName = rewardFields [ 0 ];
					}
					var itemRecord = game.network.RxItemRecord.CreateFromObject(itemName);
					itemRecord.SetQuantity((uint)itemCount);
					m_rewardItemSlot1.SetData(itemRecord);
				}
			}
			else if ( name == "rewardItemSlot2" )
			{
				m_rewardItemSlot2 = element as RxEquipmentSlot;
				m_rewardItemSlot2.ConfigureFlags( 16933u );
				m_rewardItemSlot2.SetAutoLayout(true);
				// Same parse as slot 1, applied to the second reward string.
				if (m_reward2ItemName != string.Empty && m_rewardItemSlot2 != null)
				{
					var rewardFields = m_reward2ItemName.split ( " " );
					var itemName = string.Empty;
					var itemCount = 1;
					if (rewardFields.length > 1)
					{
						itemName = rewardFields [ 1 ];
						itemCount = rewardFields [ 0 ].AsInt();
					}
					else
					{
						itemName = rewardFields [ 0 ];
					}
					var itemRecord = game.network.RxItemRecord.CreateFromObject(itemName);
					itemRecord.SetQuantity((uint)itemCount);
					m_rewardItemSlot2.SetData(itemRecord);
				}
			}
		}

		/// <summary>
		/// Stores both names for slots not yet created and fills any slot that already exists. It
		/// therefore works whether it is called before or after the skin parts arrive, and a later
		/// call overwrites earlier slot data.
		/// </summary>
		public virtual void SetRewardItems( string itemName1, string itemName2 )
		{
			m_reward1ItemName = itemName1;
			m_reward2ItemName = itemName2;
			if ( m_rewardItemSlot1 != null )
			{
				var rewardFields = m_reward1ItemName.split ( " " );
				var itemName = string.Empty;
				var itemCount = 1;
				if (rewardFields.length > 1)
				{
					itemName = rewardFields [ 1 ];
					itemCount = rewardFields [ 0 ].AsInt();
				}
				else
				{
					itemName = rewardFields [ 0 ];
				}
				var itemRecord = game.network.RxItemRecord.CreateFromObject(itemName);
				itemRecord.SetQuantity((uint)itemCount);
				m_rewardItemSlot1.SetData(itemRecord);
			}
			if(m_rewardItemSlot2 != null)
			{
				var rewardFields = m_reward2ItemName.split ( " " );
				var itemName = string.Empty;
				var itemCount = 1;
				if (rewardFields.length > 1)
				{
					itemName = rewardFields [ 1 ];
					itemCount = rewardFields [ 0 ].AsInt();
				}
				else
				{
					itemName = rewardFields [ 0 ];
				}
				var itemRecord = game.network.RxItemRecord.CreateFromObject(itemName);
				itemRecord.SetQuantity((uint)itemCount);
				m_rewardItemSlot2.SetData(itemRecord);
			}
		}
		
		protected override void OnChildrenCreated( bool success )
		{
			base.OnChildrenCreated( success );
			if( success )
			{
				if ( m_initializedCallback != null )
				{
					// The creator's callback runs before the panel joins the update queue.
					m_initializedCallback.DynamicInvoke ();
				}
				RxUI.AddElementToUpdateQueue( this );
			}
		}
		#endregion // internal functions
		
		#region event functions
		protected virtual void OnIconLoaded( Event @event )
		{
			
		}
		#endregion // event functions
		
		#region button handlers
		
		/// <summary>
		/// Close and OK behave the same: hide, then check for a pending apprentice level-up.
		/// </summary>
		private void OnCloseButtonClicked()
		{
			Hide( true );
			TryToDisplayApprenticeLevelUp();
		}
		
		private void OnOkButtonClicked()
		{
			Hide( true );
			TryToDisplayApprenticeLevelUp();
		}

		/// <summary>
		/// A result of -1 skips the dialog. Otherwise the level-up dialog opens and the pending
		/// level is cleared right after, so a later close or OK does not show it again.
		/// </summary>
		private void TryToDisplayApprenticeLevelUp()
		{
			int apprenticeLevel = RxOfflineProgressionManager.instance.GetNewApprenticeLevel ();

			if( apprenticeLevel != -1 )
			{
				Rx3DDialogManager.instance.ShowOfflineProgressionLevelUpDialog ( apprenticeLevel );
				RxOfflineProgressionManager.instance.ClearApprenticeLevelUp ();
			}
		}

		#endregion // button handlers

		#region animation
		
		protected override void RunShowAnimation()
		{
			// Does nothing until IsInitialized reports true. It then fades in from zero alpha and
			// grows from 70% to full scale over 0.4 s with Back easing.
			if( !IsInitialized() ) return;
			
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
	}
}
