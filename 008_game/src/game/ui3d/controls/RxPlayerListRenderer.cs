/*
 * Renders one row of a guild or player leaderboard list as a clickable button. It shows the row's
 * name, icon, rank, score and up to four reward item slots. When a record arrives through SetData,
 * UpdateFromData reads it and branches on its isGuild flag: guild rows read guild data and wait
 * for a guild info event if the name is not loaded yet, while player rows look up a friend and
 * refresh again once it loads. Rank and score are written only on forced updates. The rank picks
 * rewards from the leaderboard rewards table, using the row set by SetLeaderboardRewardId, and the
 * rank lookup uses the id set by SetLeaderboardId, so both should be set before data arrives.
 */
using System;
using System.Xml;
using PlayScript;
using PlayScript.Core;
using PlayScript.DynamicRuntime;
using game.ui3d.core;
using game.asset;
using game.ui3d.controls;
using game.ui3d.events;
using game.network;
using Object = System.Object;
using XML = System.Xml.XmlDocument;
using XMLList = System.Xml.XmlNodeList;
using Class = System.Type;
using game;
using game.asset;
using game.ui3d.dialogs;
using game.actor;
using engine;
using engine.resource;
using engine.social;
using game.ui3d;
using game;
using game.messages.quest;
using game.messages.guild;



namespace game.ui3d.controls
{
	public class RxPlayerListRenderer : RxButton
	{
        /// <summary>
        /// Skin parts are filled by the callbacks in RegisterSkinParts, and any of them may stay
        /// null, so every use below is null-checked except inside SetReward.
        /// </summary>
        private RxTextLabel m_placeLabel;
        private RxTextLabel m_nameLabel;
        private RxTextLabel m_playerInfoLabel;
        private RxTextLabel m_scoreLabel;
        private RxUI3DElement m_bg1;
        private RxEquipmentSlot m_reward1;
        private RxEquipmentSlot m_reward2;
        private RxEquipmentSlot m_reward3;
        private RxEquipmentSlot m_reward4;
        /// <summary>
        /// An empty or null id means this leaderboard has no reward row, and ShowRewardsForRank
        /// then leaves all reward slots hidden.
        /// </summary>
        private string m_rewardId = string.Empty;
        /// <summary>
        /// Passed to the guild leaderboard manager to look up this row's rank, so it must be set
        /// before a forced update computes the rank.
        /// </summary>
        private string m_leaderboardId;
        /// <summary>
        /// Overwritten from the record's isGuild field on every update that has data, so a value
        /// given to SetIsGuild only lasts until the next UpdateFromData with a record.
        /// </summary>
        private bool m_isGuild;

		/// <summary>
		/// Setting mouseChildren lets pointer input reach child elements such as the reward slots,
		/// not just the button itself.
		/// </summary>
		public RxPlayerListRenderer() : base(null, null, false, 0)
		{
            mouseChildren = true;
		}
		
		protected override void RegisterSkinParts()
		{
			base.RegisterSkinParts();
            // Each callback stores the resolved element in its field when the skin creates it.
            DefineSkinPart("placeLabel", true, (RxTextLabel element) => {
                m_placeLabel = element;
            });
            // Both the guild icon and the player icon write the same m_icon field, so only one of
            // them is kept, whichever callback runs last.
            DefineSkinPart("guildIcon", true, (RxBitmap element)=>{
                m_icon = element;
            });
            DefineSkinPart("playerIcon", true, (RxBitmap element) => {
                m_icon = element;
            });
            // All four reward slots get the same layout and flag setup and start hidden.
            // ShowRewardsForRank makes them visible only when a reward string fills them.
            DefineSkinPart("reward1", true, (RxEquipmentSlot element) => {
                m_reward1 = element;
                m_reward1.SetAutoLayout(true);
                m_reward1.ConfigureFlags(51749);
                m_reward1.visible = false;
            });
            DefineSkinPart("reward2", true, (RxEquipmentSlot element) => {
                m_reward2 = element;
                m_reward2.SetAutoLayout(true);
                m_reward2.ConfigureFlags(51749);
                m_reward2.visible = false;
            });
            DefineSkinPart("reward3", true, (RxEquipmentSlot element) => {
                m_reward3 = element;
                m_reward3.SetAutoLayout(true);
                m_reward3.ConfigureFlags(51749);
                m_reward3.visible = false;
            });
            DefineSkinPart("reward4", true, (RxEquipmentSlot element) => {
                m_reward4 = element;
                m_reward4.SetAutoLayout(true);
                m_reward4.ConfigureFlags(51749);
                m_reward4.visible = false;
            });
            DefineSkinPart("playerNameLabel", true, (RxTextLabel element) => {
                m_nameLabel = element;
            });
            DefineSkinPart("playerInfoLabel", true, (RxTextLabel element) => {
                m_playerInfoLabel = element;
            });
            DefineSkinPart("scoreLabel", true, (RxTextLabel element) => {
                m_scoreLabel = element;
            });
            DefineSkinPart("bg1", true, (RxUI3DElement element) => {
                m_bg1 = element;
            });
            // The hover highlight starts hidden.
            DefineSkinPart("over", true, (RxUI3DElement element) => {
                m_highlight = element;
                m_highlight.visible = false;
            });
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			// The click callback is registered only after the skin children were created
			// successfully, so a failed skin load leaves the row unclickable.
			if(success)
			{
                SetCallback(OnClicked, null);
			}
		}
		
        /// <summary>
        /// Only guild rows react to a click, by opening the guild inspector for the record's guild.
        /// Player rows do nothing.
        /// </summary>
        private void OnClicked(){
            if (m_isGuild)
            {
                RxGuild_LeaderboardRecord data = GetData() as RxGuild_LeaderboardRecord;
                if (data != null)
                {
                    RxGuildData guild = RxGuildData.Request(data.guild);
                    if (guild != null)
                    {
                        Rx3DDialogManager.instance.ShowGuildInspector(guild, false);
                    }
                }
            }
        }

        /// <summary>
        /// Alternates the row background by index: even cells show bg1 and odd cells hide it. For
        /// example, cells 0 and 2 are shaded and cell 1 is not.
        /// </summary>
        public override void SetCellIndex(int value)
        {
            base.SetCellIndex(value);
            bool hasBackground = (value % 2 == 0);
            if (m_bg1 != null)
            {
                m_bg1.visible = hasBackground;
            }
        }

		/// <summary>
		/// If the current data is not a guild leaderboard record, data is null and is passed to the
		/// manager as is.
		/// </summary>
		private int GetMyRank()
		{
            RxGuild_LeaderboardRecord data = GetData() as RxGuild_LeaderboardRecord;
            return RxGuildLeaderboardManager.instance.GetLeaderboardRankForRecord(m_leaderboardId, data);
		}

        public virtual void SetLeaderboardRewardId(string rewardId)
        {
            m_rewardId = rewardId;
        }

        /// <summary>
        /// Walks the rank thresholds rank1 to rank9 of the reward row in order and takes the reward
        /// of the first threshold the rank does not exceed. For example, with rank1=1, rank2=3 and
        /// rank3=10, rank 2 gives reward2 and rank 7 gives reward3. Ranks of zero or below, ranks
        /// past every threshold and matches with an empty reward all fall back to
        /// participationReward, which may itself be empty or null.
        /// </summary>
        private string GetRewardStringForRank(int myRank, string rewardRow)
        {
            string reward = null;
            if (myRank <= 0)
            {
                // not ranked!
            }
            else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank1", rewardRow))
            {
                reward = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("reward1", rewardRow);
            }
            else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank2", rewardRow))
            {
                reward = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("reward2", rewardRow);
            }
            else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank3", rewardRow))
            {
                reward = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("reward3", rewardRow);
            }
            else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank4", rewardRow))
            {
                reward = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("reward4", rewardRow);
            }
            else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank5", rewardRow))
            {
                reward = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("reward5", rewardRow);
            }
            else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank6", rewardRow))
            {
                reward = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("reward6", rewardRow);
            }
            else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank7", rewardRow))
            {
                reward = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("reward7", rewardRow);
            } else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank8", rewardRow))
            {
                reward = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("reward8", rewardRow);
            } else if ( myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank9", rewardRow))
            {
                reward = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("reward9", rewardRow);
            } 

            // This fallback also covers the unranked case, so an unranked row can still show a
            // participation reward.
            if(string.IsNullOrEmpty(reward)) {
                reward = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("participationReward", rewardRow);
            }
            return reward;
        }

        /// <summary>
        /// Uses the same threshold walk as GetRewardStringForRank, but builds a column name from
        /// the local hero's class and the reward tier. For example, class 1 at tier 2 reads the
        /// column "archerReward2". It returns null when there is no local hero or the rank matches
        /// no tier, and it has no participation fallback.
        /// </summary>
        private string GetRewardStringForRankWithLocalClass(int myRank, string rewardRow)
        {
            RxHero localHero = RxJoin.GetLocalHero();
            if (localHero == null)
            {
                return null;
            }
            // Class values other than 0, 1 or 2 leave baseClass empty, so the column name becomes
            // just "Reward1" and so on.
            string baseClass = "";
            uint playerClass = localHero.GetPlayerClass();
            if (playerClass == 0)
            {
                baseClass = "knight";
            }
            else if (playerClass == 1)
            {
                baseClass = "archer";
            }
            else if (playerClass == 2)
            {
                baseClass = "wizard";
            }

            string rankAndReward = null;
            if (myRank <= 0)
            {
                // not ranked!
            }
            else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank1", rewardRow))
            {
                rankAndReward = "Reward1";
            }
            else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank2", rewardRow))
            {
                rankAndReward = "Reward2";
            }
            else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank3", rewardRow))
            {
                rankAndReward = "Reward3";
            }
            else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank4", rewardRow))
            {
                rankAndReward = "Reward4";
            }
            else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank5", rewardRow))
            {
                rankAndReward = "Reward5";
            }
            else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank6", rewardRow))
            {
                rankAndReward = "Reward6";
            }
            else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank7", rewardRow))
            {
                rankAndReward = "Reward7";
            }
            else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank8", rewardRow))
            {
                rankAndReward = "Reward8";
            }
            else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank9", rewardRow))
            {
                rankAndReward = "Reward9";
            }

            return string.IsNullOrEmpty(rankAndReward) 
                    ? null 
                    : RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString(baseClass+rankAndReward, rewardRow);
        }

        /// <summary>
        /// Hides all four slots first, so a recycled row never keeps rewards from the record it
        /// showed before.
        /// </summary>
        private void ShowRewardsForRank(int myRank)
        {

            if (m_reward1 != null) {
                m_reward1.visible = false;
            }
            if (m_reward2 != null) {
                m_reward2.visible = false;
            }
            if (m_reward3 != null) {
                m_reward3.visible = false;
            }
            if (m_reward4 != null) {
                m_reward4.visible = false;
            }

            if (m_rewardId != null && m_rewardId != string.Empty)
            {
                int rewardRowNumber = RxGlobalAssets.s_leaderboardRewardsCSV.GetRowNumberFromFirstColumnMapping(m_rewardId);
                // The row number only confirms that the reward id exists in the table. The lookups
                // below pass the id itself as the row key.
                if (rewardRowNumber > 0)
                {
                    string rewardString = GetRewardStringForRank(myRank, m_rewardId);
                    // A null general reward also stops the class reward from showing, even if one
                    // exists for this class and tier.
                    if (rewardString == null)
                    {
                        return;
                    }
                    string classRewardString = GetRewardStringForRankWithLocalClass(myRank, m_rewardId);
                    if (classRewardString != null && classRewardString != string.Empty)
                    {
                        // The class reward is put first, so it takes slot 1 and the general
                        // rewards move along. For example, "1 sword" plus "4 potion,1 bag" gives
                        // three slots.
                        rewardString = classRewardString + "," + rewardString;
                    }

                    // '4, health potion small, bag the fields'
                    var rewards = _root.String.split(rewardString, ",");

                    // Only the first four comma-separated entries are shown, and any further
                    // entries are ignored.
                    if (rewards.length > 0)
                    {
                        string reward = PSConverter.ToString(rewards[0]);
                        SetReward(reward, m_reward1);
                    }
                    if (rewards.length > 1)
                    {
                        string reward = PSConverter.ToString(rewards[1]);
                        SetReward(reward, m_reward2);
                    }
                    if (rewards.length > 2)
                    {
                        string reward = PSConverter.ToString(rewards[2]);
                        SetReward(reward, m_reward3);
                    }
                    if (rewards.length > 3)
                    {
                        string reward = PSConverter.ToString(rewards[3]);
                        SetReward(reward, m_reward4);
                    }
                }
            }               
            else
            {
                // no reward row assigned for this leaderboard, so we have no rewards to display.
            }

        }

        /// <summary>
        /// Parses a reward entry of the form "quantity name". For example, "4 potion" gives
        /// quantity 4 and item "potion", while "potion" alone gives quantity 1. When there are more
        /// than two space-separated words, only the first two are used.
        /// </summary>
        private void SetReward( string itemName, RxEquipmentSlot slot )
        {
            // The slot is made visible before the record is built, and the slot must not be null
            // here because it is used without a check.
            slot.visible = true;

            var nameParts = _root.String.split(itemName, " ");
            string name = itemName;
            int quantity = 1;
            if(nameParts.length > 1)
            {
                name = PSConverter.ImplicitToString( nameParts[1] );
                quantity = PSConverter.ToInt( nameParts[0] );
            }

            // Previews are turned off on the slot, and the tooltip is told to use the preview item
            // instead and to open to the right.
            RxItemRecord record = RxItemRecord.CreateFromObject( name );
            record.SetQuantity( (uint) quantity );
            slot.SetHasPreviewInfo( false );
            slot.SetData( record );

            slot.SetTooltipPlacement( "right" );
            slot.SetTryToUsePreviewItemForTooltip( true );
        }

        /// <summary>
        /// Handles the guild manager event that UpdateFromData subscribes to when a guild name is
        /// not loaded yet. It fills in the name and icon once the name is known.
        /// </summary>
        private void OnGuildInfoResponse( RxGuildEvent event_dot )
        {
            if (m_isGuild)
            {
                RxGuild_LeaderboardRecord data = GetData() as RxGuild_LeaderboardRecord;
                if (data != null)
                {
                    RxGuildData guild = RxGuildData.Request(data.guild);
                    if (guild != null)
                    {
                        // An event that still leaves the name empty returns before the listener is
                        // removed, so the row keeps waiting for a later response.
                        if (guild.GetName() == string.Empty)
                        {
                            return;
                        }

                        if (m_nameLabel != null)
                        {
                            m_nameLabel.text = guild.GetName();
                        }

                        string icon = guild.GetIcon();
                        if ((m_icon != null) && (icon != null) && (icon != string.Empty))
                        {
                            m_icon.SetUrl(icon);
                        }
                    }
                }
            }
            // Reached for non-guild rows and once a name is known, and unsubscribes this handler
            // so that later guild events do not rewrite the row.
            RxGuildManager.instance.removeEventListener("onGuildInfoResponse", new Action<RxGuildEvent>(OnGuildInfoResponse));
        }

        /// <summary>
        /// Called through SetData and OnFriendLoaded, always with isForce true. isForce controls
        /// whether rank, rewards and score are written, while name, icon and info text are written
        /// on every call that has data.
        /// </summary>
        private void UpdateFromData(bool isForce = false){
            if (m_childrenCreated)
            {
                RxGuild_LeaderboardRecord data = GetData() as RxGuild_LeaderboardRecord;
                if (data != null)
                {
                    // Data decides the row type here, replacing any earlier SetIsGuild value.
                    m_isGuild = data.isGuild > 0;
                    // The rank stays -1 unless a forced update fetches it.
                    int rank = -1;
                    if (m_isGuild)
                    {
                        if (m_nameLabel != null)
                        {
                            RxGuildData guild = RxGuildData.Request(data.guild);
                            if (guild != null)
                            {
                                if (guild.GetName() != string.Empty)
                                {
                                    m_nameLabel.text = guild.GetName();
                                }
                                else
                                {
                                    // When the guild name is not loaded yet, the row subscribes to
                                    // the guild info event and OnGuildInfoResponse fills in the
                                    // name later. The icon below is still set from whatever the
                                    // guild data holds now.
                                    RxGuildManager.instance.addEventListener("onGuildInfoResponse", new Action<RxGuildEvent>(OnGuildInfoResponse));
                                }

                                string icon = guild.GetIcon();
                                if ((m_icon != null) && (icon != null) && (icon != string.Empty))
                                {
                                    m_icon.SetUrl(icon);
                                }
                            }

                        }
                        if (m_playerInfoLabel != null)
                        {
                            // Guild rows show no secondary info text.
                            m_playerInfoLabel.text = string.Empty;
                        }
                        if (m_placeLabel != null)
                        {
                            // Rank, rewards and score are only set on a forced update, which comes
                            // from SetData or from a friend that has finished loading.
                            if (isForce)
                            {
                                rank = GetMyRank();
                                // The rank goes into the locale string as its single argument. The
                                // rewards are chosen from the same rank, so the label and the
                                // slots always match.
                                m_placeLabel.SetLocaleId("guild_label_rank_value", _root.Array_fn.Array(new int[] { rank }), false);
                                ShowRewardsForRank(rank);
                            }
                        }
                        if (m_scoreLabel != null)
                        {
                            if (isForce)
                            {
                                m_scoreLabel.SetLocaleId("guild_label_score_value", _root.Array_fn.Array(new int[] { data.score }), false);
                            }
                        }
                    }
                    else
                    {

                        // For player rows, the record's guild field is used as the friend key.
                        // OnFriendLoaded is passed as a callback that calls back with a forced
                        // update once the friend has loaded.
                        RxFriend friend = RxSocial.instance.GetFriendWithRumKey(data.guild, true, OnFriendLoaded);

                        if (m_icon != null)
                        {
                            // The portrait is set before the null check, so it is also called with
                            // a null friend.
                            m_icon.SetUrlToFriendPortrait(friend);
                        }

                        // Name, rank, score and rewards are filled only once the friend is
                        // available. Until then they keep their earlier values.
                        if (friend != null)
                        {
                            if (m_nameLabel != null)
                            {
                                m_nameLabel.text = friend.GetUILabel(true);
                            }
                            if (m_playerInfoLabel != null)
                            {
                                m_playerInfoLabel.text = string.Empty;
                            }
                            if (m_placeLabel != null)
                            {
                                if (isForce)
                                {
                                    rank = GetMyRank();
                                    m_placeLabel.SetLocaleId("guild_label_rank_value", _root.Array_fn.Array(new int[] { rank }), false);
                                    ShowRewardsForRank(rank);
                                }
                            }
                            if (m_scoreLabel != null)
                            {
                                if (isForce)
                                {
                                    m_scoreLabel.SetLocaleId("guild_label_score_value", _root.Array_fn.Array(new int[] { data.score }), false);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // If the skin children are not created yet, the update is queued with the same
                // isForce flag and runs once initialization completes.
                AddInternalInitCallback(new Action<bool>(UpdateFromData), _root.Array_fn.Array(new bool[] { isForce }));
            }
        }

        /// <summary>
        /// A loaded friend forces a full refresh, so rank, score and rewards appear for player rows
        /// whose friend data came later.
        /// </summary>
        private void OnFriendLoaded(RxFriend friend)
        {
            UpdateFromData(true);
        }

        /// <summary>
        /// New data always triggers a forced update, so rank, rewards and score are recomputed for
        /// every record assigned to this renderer.
        /// </summary>
        public override void SetData(Object value)
        {
            base.SetData(value);
            UpdateFromData(true);

        }

        public virtual void SetLeaderboardId(string leaderboardId)
        {
            m_leaderboardId = leaderboardId;
        }

        /// <summary>
        /// This only lasts until the next update that has a record, because UpdateFromData sets
        /// m_isGuild again from the data.
        /// </summary>
        public virtual void SetIsGuild(bool isGuild)
        {
            m_isGuild = isGuild;
        }

    }
}
