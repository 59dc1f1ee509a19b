/*
 * Fills one row of the referred-friends grid. SetData looks up the friend's player stats and
 * social record. Refresh writes the portrait, level, name, progress toward the referral trigger
 * mission and last completed map into the row's skin parts, and does nothing until the children
 * exist.
 */
using engine.core;
using engine.social;
using flash.display;
using game.asset;
using game.core;
using game.messages.playerStats;
using game.mission;
using game.ui3d.controls;
using game.ui3d.core;
using _root;

namespace game.ui3d.social{
	public class RxReferredFriendRenderer : RxXFLElement{
		/// <summary>
		/// Value of hasCompletedReferralTriggerMission that marks a referred friend as done.
		/// </summary>
		public const int REFERRAL_TRIGGER_COMPLETED = 1;

		protected RxBitmap m_portrait;
		protected RxBitmap m_portraitFrame;
		protected RxTextLabel m_levelLabel;
		protected RxTextLabel m_presenceLabel;
		protected RxTextLabel m_nameLabel;


		private RxProgressBar m_progressBar;
		private RxTextLabel m_inprogressLabel;

		private RxPlayerStats_Data m_stats;
		private bool m_hasSocialProfile = false;
		private bool showCompleted = false;

		public RxReferredFriendRenderer() : base(){
			visible = true;
			m_cursorPriority = 0;
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element){
			if(name == "portrait") {
				m_portrait = element as RxBitmap;
			} else if(name == "portraitFrame") {
				m_portraitFrame = element as RxBitmap;
			} else if(name == "levelLabel") {
				m_levelLabel = element as RxTextLabel;
			} 
			else if(name == "friendName") {
				m_nameLabel = element as RxTextLabel;
			} else if(name == "presenceLabel") {
				m_presenceLabel = element as RxTextLabel;
			} else if(name == "progressBar") {
				m_progressBar = element as RxProgressBar;
				m_progressBar.visible = false;
			} else if(name == "inprogressLabel") {
				m_inprogressLabel = element as RxTextLabel;
			} else {
				base.OnSkinPartAdded(name,element);
			}

		}

		/// <summary>
		/// Stats are looked up by rumPlayer. A friend found by screen name only sets the Facebook
		/// flag used by the portrait. Otherwise, a friend found by rum key supplies the name
		/// label's text.
		/// </summary>
		public override void SetData(dynamic value){
			_data = value;
			
			if(value) {
				m_stats = RxPlayerStatsManager.instance.Get (value.rumPlayer);

				RxFriend player = RxSocial.instance.GetFriendByScreenName(value.screenName);
				if(player != null){
					m_hasSocialProfile = player.HasNetworkProfile("fb");
				}
				else{
					player = RxSocial.instance.GetFriendWithRumKey (value.rumPlayer);

					if(player != null && m_nameLabel != null){
						m_nameLabel.text = player.GetScreenName ();
					}
				}
								
				Refresh();
				this.InvalidateDisplayState();
			}
		}

		public virtual void Refresh()
		{
			if(!m_childrenCreated)
			{
				return;
			}
			
			if(m_portrait != null)
			{
				string playerId = (m_stats == null) ? null : m_stats.playerId;
				string avatarId = (m_stats == null) ? null : m_stats.avatarId;
				m_portrait.SetUrlToReferralPortrait(playerId, m_hasSocialProfile, avatarId);
			}
			
			if(m_levelLabel != null)
			{
				m_levelLabel.text = (m_stats == null) ? "" : RxUtils.UintToString(m_stats.playerLevel);
			}

			if (m_nameLabel != null) {
				// A truthy screen name in the data overrides any name set from the friend record
				// in SetData.
				if(PlayScript.DynamicRuntime.PSConverter.ToBoolean(_data.screenName)) {
					m_nameLabel.text = _data.screenName;
				}
			}

			if(m_progressBar != null && m_stats != null){
				// The bar compares player level with the referral mission's task argument, which
				// is parsed as an integer with 0 as the fallback. For example, max 10 and level 12
				// marks the friend completed. The bar shows only when the max is above 1.
				m_progressBar.maxValue = RxUtils.StringToInt(RxMissionManager.instance.GetReferFriendTriggerMissionTaskArgument(), 0);

				m_progressBar.value = m_stats.playerLevel;

				// showCompleted is recomputed for each data, so a reused cell reflects the current
				// friend.
				showCompleted = false;
				if(m_progressBar.value >= m_progressBar.maxValue){
					showCompleted = true;
				}
				
				m_progressBar.SetLocaleId("label_number_with_max",new Array(m_progressBar.value, m_progressBar.maxValue));
				m_progressBar.visible = m_progressBar.maxValue > 1;
			}

			if(m_inprogressLabel != null && m_stats != null){
				// Counts as completed if the stats flag equals REFERRAL_TRIGGER_COMPLETED or the
				// level has reached the bar's maximum.
				if(m_stats.hasCompletedReferralTriggerMission == REFERRAL_TRIGGER_COMPLETED || showCompleted){
					m_inprogressLabel.SetLocaleId("label_completed",null,false);
				} else {
					m_inprogressLabel.SetLocaleId("label_inprogress",null,false);
				}
			}

			if(m_presenceLabel != null){
				// Shows the display name of the last completed map, taken from the levels table,
				// or clears the label when there is none.
				if(m_stats != null && m_stats.lastCompletedMapId  != null && m_stats.lastCompletedMapId.Length > 0){
					m_presenceLabel.SetLocaleId("friend_presence_last_map",new Array(RxGlobalAssets.s_levelsCSV.GetMappedString("dispName",m_stats.lastCompletedMapId)),false);
				} else {
					m_presenceLabel.SetLocaleId(null, null,false);
				}
			}
		}
	}
}
