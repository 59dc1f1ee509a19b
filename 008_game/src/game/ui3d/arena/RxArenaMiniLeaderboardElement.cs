using _root;
using engine.social;
using game.localization;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.arena
{
	/// <summary>
	/// One of the top places of the arena leaderboard on the arena screen: rank, player portrait,
	/// name and score.
	/// </summary>
	public class RxArenaMiniLeaderboardElement : RxXFLElement
	{
		protected RxTextLabel m_rankLabel;
		protected RxBitmap m_portrait;
		protected RxTextLabel m_nameLabel;
		protected RxTextLabel m_scoreLabel;

		private int m_rank;
		private RxFriend m_friend;
		private string m_playerName;
		private int m_score = -1;

		public RxArenaMiniLeaderboardElement(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "rankLabel")
			{
				m_rankLabel = element as RxTextLabel;
			}
			else if (name == "portrait")
			{
				m_portrait = element as RxBitmap;
			}
			else if (name == "nameLabel")
			{
				m_nameLabel = element as RxTextLabel;
			}
			else if (name == "scoreLabel")
			{
				m_scoreLabel = element as RxTextLabel;
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				UpdateDisplay();
			}
		}

		public virtual void SetRank(int rank)
		{
			m_rank = rank;
			UpdateDisplay();
		}

		public virtual void SetPlayerName(string playerName)
		{
			m_playerName = playerName;
			UpdateDisplay();
		}

		public virtual void SetPlayerScore(int score)
		{
			m_score = score;
			UpdateDisplay();
		}

		public virtual void SetPlayerImage(RxFriend friend)
		{
			m_friend = friend;
			UpdateDisplay();
		}

		private void UpdateDisplay()
		{
			if (!m_childrenCreated)
			{
				return;
			}
			if (m_rankLabel != null)
			{
				m_rankLabel.text = m_rank > 0 ? RxLocalizationManager.FormatNumber(m_rank) : string.Empty;
			}
			if (m_portrait != null)
			{
				m_portrait.visible = m_friend != null;
				if (m_friend != null)
				{
					m_portrait.SetUrlToFriendPortrait(m_friend);
				}
			}
			if (m_nameLabel != null)
			{
				m_nameLabel.text = m_playerName;
			}
			if (m_scoreLabel != null)
			{
				m_scoreLabel.text = m_score < 0 ? string.Empty : RxLocalizationManager.FormatNumber(m_score);
			}
		}
	}
}
