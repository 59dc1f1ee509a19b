/*
 * Draws one friend row from whatever RxFriend was last passed to SetData, recording named skin
 * parts as they arrive and redrawing once the children exist or the data changes. Unlike the
 * tooltip, a null friend still redraws, which blanks the row: portrait hidden, no name, empty
 * level and both status icons hidden.
 */
using engine.social;
using game.core;
using game.messages.playerStats;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.social
{
	/// <summary>
	/// One row of the friends list for an RxFriend: portrait, name, level from the player stats
	/// when they have arrived, and whether the friend is online. Setting the same friend again
	/// redraws the row, which the panel does when stats arrive.
	/// </summary>
	public class RxFriendListCell : RxButton
	{
		protected RxBitmap m_portrait;
		protected RxTextLabel m_nameLabel;
		protected RxTextLabel m_levelLabel;
		protected RxUI3DElement m_onlineIcon;
		protected RxUI3DElement m_offlineIcon;

		private RxFriend m_friend;

		public RxFriendListCell() : base(null, null, false, 0u)
		{
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// The base sees every part first, so parts it handles itself are still set up; only
			// the names below are also recorded here.
			base.OnSkinPartAdded(name, element);
			if (name == "portrait")
			{
				m_portrait = element as RxBitmap;
			}
			else if (name == "nameLabel")
			{
				m_nameLabel = element as RxTextLabel;
			}
			else if (name == "levelLabel")
			{
				m_levelLabel = element as RxTextLabel;
			}
			else if (name == "onlineIcon")
			{
				m_onlineIcon = element;
			}
			else if (name == "offlineIcon")
			{
				m_offlineIcon = element;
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

		public override void SetData(object data)
		{
			base.SetData(data);
			// Any data that is not an RxFriend clears the row rather than keeping the previous
			// friend.
			m_friend = data as RxFriend;
			UpdateDisplay();
		}

		public virtual RxFriend GetFriend()
		{
			return m_friend;
		}

		protected virtual void UpdateDisplay()
		{
			if (!m_childrenCreated)
			{
				return;
			}
			RxPlayerStats_Data stats = m_friend == null ? null : RxPlayerStatsManager.instance.Get(m_friend.GetRumKey());
			bool online = m_friend != null && m_friend.IsOnline();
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
				m_nameLabel.text = m_friend == null ? null : m_friend.GetUILabel(true);
			}
			if (m_levelLabel != null)
			{
				m_levelLabel.text = stats == null ? string.Empty : RxUtils.UintToString(stats.playerLevel);
			}
			if (m_onlineIcon != null)
			{
				m_onlineIcon.visible = online;
			}
			if (m_offlineIcon != null)
			{
				// Shown only for a known friend who is offline, so an empty row shows neither
				// icon.
				m_offlineIcon.visible = m_friend != null && !online;
			}
			InvalidateDisplayState();
		}
	}
}
