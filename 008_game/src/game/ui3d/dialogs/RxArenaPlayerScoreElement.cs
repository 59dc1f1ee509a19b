/*
 * Shows one player's arena result from values pushed in through the setters, each of which stores
 * its value and calls UpdateDisplay. Skin parts are picked up by name as the skin loads.
 * UpdateDisplay does nothing until the children exist, so values set earlier wait in the fields
 * and are applied once OnChildrenCreated reports success. Every part is optional, and a part
 * missing from the skin is skipped.
 */
using _root;
using engine.social;
using game.localization;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.dialogs
{
	/// <summary>
	/// One player's column of the arena result panel: placement, portrait and name, the match
	/// score, the crowns it earned, and the gold won, on a gold banner for the winner.
	/// </summary>
	public class RxArenaPlayerScoreElement : RxXFLElement
	{
		protected RxTextLabel m_placeLabel;
		protected RxBitmap m_portrait;
		protected RxTextLabel m_nameLabel;
		protected RxTextLabel m_scoreLabel;
		protected RxTextLabel m_crownsLabel;
		protected RxTextLabel m_goldLabel;
		protected RxUI3DElement m_goldBanner;

		private string m_placeLabelStringId;
		private RxFriend m_friend;
		private string m_playerName;
		/// <summary>
		/// -1 marks a number not yet set. UpdateDisplay shows any negative score, crowns or gold as
		/// empty text, so these labels stay blank until a setter gives 0 or more.
		/// </summary>
		private int m_score = -1;
		private int m_crownsEarned = -1;
		private int m_goldEarned = -1;
		private bool m_goldBannerVisible;

		public RxArenaPlayerScoreElement(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			// Clicks go to this element as a whole, not to the labels, portrait and banner inside
			// it.
			mouseChildren = false;
		}

		/// <summary>
		/// Names not in this list are ignored, and a part of the wrong type leaves its field null
		/// through the as cast.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			switch (name)
			{
				case "placeLabel":
					m_placeLabel = element as RxTextLabel;
					break;
				case "portrait":
					m_portrait = element as RxBitmap;
					break;
				case "nameField":
					m_nameLabel = element as RxTextLabel;
					break;
				case "scoreValue":
					m_scoreLabel = element as RxTextLabel;
					break;
				case "crownsValue":
					m_crownsLabel = element as RxTextLabel;
					break;
				case "goldValue":
					m_goldLabel = element as RxTextLabel;
					break;
				case "goldBanner":
					m_goldBanner = element;
					break;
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

		public virtual void SetPlaceLabelStringId(string localeId)
		{
			m_placeLabelStringId = localeId;
			UpdateDisplay();
		}

		public virtual void SetFriendInfo(RxFriend friend)
		{
			m_friend = friend;
			UpdateDisplay();
		}

		public virtual void SetPlayerName(string playerName)
		{
			m_playerName = playerName;
			UpdateDisplay();
		}

		public virtual void SetScore(int score)
		{
			m_score = score;
			UpdateDisplay();
		}

		public virtual void SetCrownsEarned(int crowns)
		{
			m_crownsEarned = crowns;
			UpdateDisplay();
		}

		public virtual void SetGoldEarned(int gold)
		{
			m_goldEarned = gold;
			UpdateDisplay();
		}

		public virtual void SetGoldBannerVisibility(bool value)
		{
			m_goldBannerVisible = value;
			UpdateDisplay();
		}

		private void UpdateDisplay()
		{
			if (!m_childrenCreated)
			{
				return;
			}
			if (m_placeLabel != null)
			{
				m_placeLabel.SetLocaleId(m_placeLabelStringId);
			}
			if (m_portrait != null)
			{
				// With no friend, the portrait is hidden and keeps whatever URL it had; with one,
				// it is shown and pointed at that friend's portrait.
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
				// For example, SetScore(1250) shows RxLocalizationManager.FormatNumber(1250),
				// while SetScore(-1) makes the label empty again.
				m_scoreLabel.text = m_score < 0 ? string.Empty : RxLocalizationManager.FormatNumber(m_score);
			}
			if (m_crownsLabel != null)
			{
				m_crownsLabel.text = m_crownsEarned < 0 ? string.Empty : RxLocalizationManager.FormatNumber(m_crownsEarned);
			}
			if (m_goldLabel != null)
			{
				m_goldLabel.text = m_goldEarned < 0 ? string.Empty : RxLocalizationManager.FormatNumber(m_goldEarned);
			}
			if (m_goldBanner != null)
			{
				m_goldBanner.visible = m_goldBannerVisible;
			}
		}
	}
}
