/*
 * Draws one chat message as a button whose label holds the formatted message and whose ts_label
 * shows the message's age. SetData decides whether the row reacts to the mouse. System messages
 * and the local friend stay inert. Other known friends get a friend-info tooltip, but only when
 * the enableChatContextualMenu launch flag is on. While on stage, the row sits in RxUI's update
 * queue so that Update refreshes the timestamp every tick. The row shows as selected while its
 * tooltip is open.
 */
#pragma warning disable 108,162,219,414
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using engine.social;
using engine.network;
using game.ui3d.controls;
using game.ui.core;
using engine.core;
using _root;
using Array = _root.Array;
namespace game.ui3d.social {	
	public class RxChatMessageRenderer : RxButton {
		
		private RxChatMessage m_message;
		
		private RxTextLabel m_timestampLabel;
		
		private bool m_enableMenu = true;
		
		public RxChatMessageRenderer() : base() {
			// Stays inert until SetData finds a friend who should get a tooltip.
			mouseEnabled = false;
			m_autoHideTooltipOnRemoval = false;
			this.SetAutoLayoutLabel(false, false);
		}
		
		protected override void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element) {
			base.OnSkinPartAdded( name, element );
			if ( name == "ts_label" ) {
				m_timestampLabel = element as RxTextLabel;
			}
		}
		
		protected override void OnChildrenCreated(bool success) {
			base.OnChildrenCreated( success );
			if ( success && m_labelField != null ) {
				m_labelField.SetMaxLines(10, false);
			}
		}
		
		public override void SetData(dynamic data) {
			m_message = data as RxChatMessage;
			if ( m_message != null ) {
				if ( m_message.IsSystemMessage() ) {
					mouseEnabled = false;
				}
				else {
					RxFriend friend = RxSocial.instance.GetFriendWithRumKey(m_message.from, true, null, null, null);
					if ( friend != null && RxLaunchParameters.GetBoolean("enableChatContextualMenu") ) {
						if ( friend.IsLocalFriend() ) {
							mouseEnabled = false;
						}
						else {
							this.SetTooltip(friend, "right", null, typeof(RxFriendInfoTooltip), "chat", "friendTooltip", -1, 0, 1);
							mouseEnabled = true;
						}
					}
				}
				if ( m_labelField != null ) {
					m_labelField.htmlText = RxChatManager.FormatMessage(m_message);
					this.InvalidateBounds(false);
				}
				this.UpdateTimestamp();
			}
			// Runs for every SetData, closing any tooltip left over from earlier data.
			this.HideTooltip();
		}
		
		public override bool UpdateBounds() {
			if ( m_labelField != null ) {
				width = m_labelField.width;
				// The row takes the label's size plus 3 px of height, and the background is
				// stretched to match.
				height = m_labelField.height + 3;
			}
			if ( m_background != null ) {
				m_background.width = width;
				m_background.height = height;
			}
			return base.UpdateBounds();
		}
		
		public override void ShowTooltip() {
			if ( m_message != null ) {
				RxFriend friend = RxSocial.instance.GetFriendWithRumKey(m_message.from, false, null, null, null);
				// No tooltip opens for the user's own messages, meaning ones whose sender rum key
				// equals the user's ID.
				if ( friend != null && friend.GetRumKey() != RxUserCredentials.GetID() ) {
					base.ShowTooltip();
					if ( m_tooltip != null ) {
						m_tooltip.SetAutoHideOnAnchorTargetRemoval(false);
						m_tooltip.SetAutoUpdateOnAnchorTargetResize(false);
						// The final true registers the listener as a weak reference.
						m_tooltip.addEventListener("removedFromStage", new Action<flash.events.Event>(this.OnTooltipRemovedFromStage), false, 0, true);
					}
					this.SetSelected(IsTooltipVisible(), false);
				}
			}
		}
		
		/// <summary>
		/// The row is deselected and the listener is detached once the tooltip leaves the stage.
		/// </summary>
		protected virtual void OnTooltipRemovedFromStage(flash.events.Event @event) {
			this.SetSelected(false, false);
			if ( m_tooltip != null ) {
				m_tooltip.removeEventListener("removedFromStage", new Action<flash.events.Event>(this.OnTooltipRemovedFromStage), false);
			}
		}
		
		/// <summary>
		/// Example: a message 5,400,000 ms old gives 5400 s, 90 min, 1 h and 0 days, so it shows
		/// hrs_ago with 1. Under a minute, or a timestamp in the future, keeps "now". At 100 days
		/// or more the many-days string is shown with no count.
		/// </summary>
		private void UpdateTimestamp() {
			if ( m_timestampLabel != null && m_message != null ) {
				string tsStringID = "chat_timestamp_now";
				Array localeParams = null;
				double currentTime = RxDate.Now(false);
				double timeDelta = currentTime - m_message.timestamp;
				int seconds = PSConverter.ToInt(timeDelta / 1000);
				int minutes = PSConverter.ToInt(seconds / (double)60);
				int hours = PSConverter.ToInt(minutes / (double)60);
				int days = PSConverter.ToInt(hours / (double)24);
				if ( hours == 0 ) {
					if ( minutes > 0 ) {
						tsStringID = "chat_timestamp_min_ago";
						localeParams = Array_fn.Array(new int[]{minutes});
					}
				}
				else {
					if ( days == 0 ) {
						tsStringID = "chat_timestamp_hrs_ago";
						localeParams = Array_fn.Array(new int[]{hours});
					}
					else {
						if ( days < 100 ) {
							tsStringID = "chat_timestamp_days_ago";
							localeParams = Array_fn.Array(new int[]{days});
						}
						else {
							tsStringID = "chat_timestamp_many_days_ago";
						}
					}
				}
				m_timestampLabel.SetLocaleId(tsStringID, localeParams, false);
			}
		}
		
		protected override void OnAddedToStage() {
			base.OnAddedToStage();
			RxUI.AddElementToUpdateQueue(this);
		}
		
		protected override void OnRemovedFromStage() {
			base.OnRemovedFromStage();
			RxUI.RemoveElementFromUpdateQueue(this);
		}
		
		/// <summary>
		/// Called each tick while the row is queued, so relative ages keep advancing.
		/// </summary>
		public override void Update(double dt) {
			this.UpdateTimestamp();
		}
	}
}
