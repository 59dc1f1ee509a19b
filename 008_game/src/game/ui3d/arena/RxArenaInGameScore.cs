using engine.social;
using game.actor;
using game.localization;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.arena
{
	/// <summary>
	/// HUD pod shown during an arena match: the local hero's score against the opponent's. Scores
	/// are the heroes' arena totals, read every frame while the pod is on the stage.
	/// </summary>
	public class RxArenaInGameScore : RxXFLElement
	{
		protected RxTextLabel m_playerNameLabel;
		protected RxTextLabel m_playerScoreLabel;
		protected RxTextLabel m_opponentNameLabel;
		protected RxTextLabel m_opponentScoreLabel;

		private int m_playerScore = -1;
		private int m_opponentScore = -1;
		private RxHero m_opponent;

		public RxArenaInGameScore(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			mouseEnabled = false;
			mouseChildren = false;
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "playerNameLabel")
			{
				m_playerNameLabel = element as RxTextLabel;
			}
			else if (name == "playerScoreLabel")
			{
				m_playerScoreLabel = element as RxTextLabel;
			}
			else if (name == "opponentNameLabel")
			{
				m_opponentNameLabel = element as RxTextLabel;
			}
			else if (name == "opponentScoreLabel")
			{
				m_opponentScoreLabel = element as RxTextLabel;
			}
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			m_playerScore = -1;
			m_opponentScore = -1;
			m_opponent = null;
			RxUI.AddElementToUpdateQueue(this);
		}

		protected override void OnRemovedFromStage()
		{
			RxUI.RemoveElementFromUpdateQueue(this);
			base.OnRemovedFromStage();
		}

		public override void Update(double deltaTime)
		{
			if (!m_childrenCreated || !visible)
			{
				return;
			}
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player == null)
			{
				return;
			}
			if (m_opponent == null)
			{
				FindOpponent(player);
			}
			int playerScore = player.GetTotalScore();
			if (playerScore != m_playerScore)
			{
				m_playerScore = playerScore;
				if (m_playerNameLabel != null)
				{
					m_playerNameLabel.text = RxLocalizationManager.GetStringByName("label_you");
				}
				if (m_playerScoreLabel != null)
				{
					m_playerScoreLabel.text = RxLocalizationManager.FormatNumber(playerScore);
				}
			}
			int opponentScore = m_opponent == null ? 0 : m_opponent.GetTotalScore();
			if (opponentScore != m_opponentScore)
			{
				m_opponentScore = opponentScore;
				if (m_opponentScoreLabel != null)
				{
					m_opponentScoreLabel.text = RxLocalizationManager.FormatNumber(opponentScore);
				}
			}
		}

		/// <summary>
		/// The opponent is the first other hero in the match.
		/// </summary>
		private void FindOpponent(RxHeroLocal player)
		{
			int maxPlayers = RxPartyManager.instance.GetMaxPartyMembers();
			for (int index = 0; index < maxPlayers; index++)
			{
				RxHero hero = RxHero.FindPlayerByIndex(index);
				if (hero != null && hero != player)
				{
					m_opponent = hero;
					m_opponentScore = -1;
					if (m_opponentNameLabel != null)
					{
						RxFriend friend = RxPartyManager.instance.GetFriendForPlayerIndex((int)hero.GetPlayerIndex());
						m_opponentNameLabel.text = friend == null ? null : friend.GetUILabel(true);
					}
					return;
				}
			}
		}
	}
}
