/*
 * Draws one event leaderboard row from a colon-separated string, filling the rank, name and score
 * labels. It also keeps the row's skin parts, found by name, for later use.
 */
namespace game.ui3d.controls
{
	using _root;

	using engine.tween;

	using game.asset;
	using game.messages.guild;
	using game.network;
	using game.ui3d.core;
	using game.ui3d.graphics.utils;
	using game.ui3d.inventory;
	using game.ui3d.skills;

	using System;
	using Array = _root.Array;
	using Number = _root.Number;

	public class RxEventChampionRenderer : RxButton
	{
		public RxEventChampionRenderer() : base()
		{
		}
		
		/// <summary>
		/// The base class sees every part first. The score icon takes the stored visibility flag,
		/// which defaults to false, and the hover part starts hidden.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (name == "placeLabel")
			{
				m_placeLabel = element as RxTextLabel;
			}
			else if (name == "guildIcon")
			{
				m_icon = element as RxBitmap;
			}
			else if (name == "playerNameLabel")
			{
				m_nameLabel = element as RxTextLabel;
			}
			else if (name == "playerInfoLabel")
			{
				m_playerInfoLabel = element as RxTextLabel;
			}
			else if (name == "leaderboardScoreIcon")
			{
				m_leaderboardScoreIcon = element as RxBitmap;
				this.m_leaderboardScoreIcon.visible = m_leaderboardScoreIconVisibility;
			}
			else if (name == "scoreLabel")
			{
				m_scoreLabel = element as RxTextLabel;
			}
			else if (name == "bg1")
			{
				m_bg1 = element;
			}
			else if (name == "over")
			{
				this.m_highlight = element;
				this.m_highlight.visible = false;
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
		}
		
		/// <summary>
		/// Asks the guild leaderboard manager for the rank of this row's record on the leaderboard
		/// set by SetLeaderboardId.
		/// </summary>
		private int GetMyRank()
		{
			RxGuild_LeaderboardRecord guildData = GetData() as RxGuild_LeaderboardRecord;
			return 
					engine.social.RxGuildLeaderboardManager.instance.GetLeaderboardRankForRecord(
							this.m_leaderboardId, guildData);
		}
		
		public virtual void SetLeaderboardRewardId(string rewardId)
		{
			m_rewardId = rewardId;
		}
		
		public override void SetData(object value)
		{
			base.SetData(value);

			// Null data leaves the labels as they were. Otherwise the data is split as
			// rank:name:score. For example, "3:Name:1200" shows rank 3 through
			// guild_label_rank_value, the name as given, and 1200 as a formatted integer.
			if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(value))
			{
				Array splitArray = _root.String.split(value as string, ":");
				m_placeLabel.SetLocaleId("guild_label_rank_value", new Array(new object[]{splitArray[0]}), false);
				this.m_nameLabel.text = (splitArray[1] as string);
				int score = PlayScript.DynamicRuntime.PSConverter.ToInt(splitArray[2]);
				this.m_scoreLabel.SetLabelToFormattedInt(score, false, -1);
			}
		}

		public virtual void SetLeaderboardId(string leaderboardId)
		{
			this.m_leaderboardId = leaderboardId;
		}
		
		private RxTextLabel m_placeLabel;

		private RxTextLabel m_nameLabel;

		private RxTextLabel m_scoreLabel;

		private RxTextLabel m_playerInfoLabel;

		private RxBitmap m_leaderboardScoreIcon;

		private RxBitmap m_icon;

		private RxUI3DElement m_bg1;

		/// <summary>
		/// The leaderboard that GetMyRank queries; it stays null until SetLeaderboardId is called.
		/// </summary>
		private string m_leaderboardId;

		private bool m_leaderboardScoreIconVisibility;
		
		private const int MIN_HEIGHT = 50;
		
		private string m_rewardId = string.Empty;
	}
}
