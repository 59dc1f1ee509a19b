using System;
using flash.events;
using engine.social;
using game.localization;
using game.messages.guild;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.guilds.controls
{
	/// <summary>
	/// Row of a guild member list for an RxGuild_Member: portrait and name of the member, score
	/// and experience, and the place label a subclass fills. Selecting the row opens a menu of
	/// actions; subclasses decide the items in UpdateMenu and act on a choice in
	/// OnMenuItemSelected.
	/// </summary>
	public class RxGuildMemberListRendererBase : RxGuildBaseListRenderer
	{
		protected RxMenu m_menu;
		protected RxTextLabel m_placeLabel;
		protected RxTextLabel m_nameLabel;
		protected RxTextLabel m_scoreLabel;
		protected RxTextLabel m_xpLabel;
		protected RxBitmap m_portrait;
		protected RxUI3DElement m_onlineIcon;

		public RxGuildMemberListRendererBase() : base()
		{
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			switch (name)
			{
				case "placeLabel":
					m_placeLabel = element as RxTextLabel;
					break;
				case "nameLabel":
					m_nameLabel = element as RxTextLabel;
					break;
				case "scoreLabel":
					m_scoreLabel = element as RxTextLabel;
					break;
				case "xpLabel":
					m_xpLabel = element as RxTextLabel;
					break;
				case "portrait":
					m_portrait = element as RxBitmap;
					break;
				case "onlineIcon":
					m_onlineIcon = element;
					break;
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				UpdateFromData(false);
			}
		}

		public override void SetData(object data)
		{
			base.SetData(data);
			UpdateFromData(false);
		}

		/// <summary>
		/// A selected row shows its menu; any other hides it.
		/// </summary>
		public override void SetSelected(bool value, bool initialSelect = false)
		{
			base.SetSelected(value, initialSelect);
			if (value && !initialSelect)
			{
				UpdateFromData(true);
				if (m_menu != null && m_menu.GetNumMenuItems() > 0)
				{
					m_menu.AnchorToUIElement(this, "right", null, false);
					m_menu.Show(false);
				}
			}
			else
			{
				HideMenu();
			}
		}

		/// <summary>
		/// Called by the member panel before it clears its selection.
		/// </summary>
		public virtual void OnHide()
		{
			HideMenu();
		}

		public virtual void HideMenu(Event e = null)
		{
			if (m_menu != null && m_menu.parent != null)
			{
				m_menu.Hide(false);
			}
		}

		/// <summary>
		/// Redraws the row; with createMenu the menu is built, if needed, and given its items.
		/// </summary>
		protected virtual void UpdateFromData(bool createMenu = false)
		{
			RxGuild_Member member = GetData() as RxGuild_Member;
			if (member == null)
			{
				return;
			}
			if (m_childrenCreated)
			{
				RxFriend friend = RxSocial.instance.GetFriendWithRumKey(member.player, true);
				if (m_nameLabel != null)
				{
					m_nameLabel.text = friend == null ? null : friend.GetUILabel(true);
				}
				if (m_portrait != null && friend != null)
				{
					m_portrait.SetUrlToFriendPortrait(friend);
				}
				if (m_onlineIcon != null)
				{
					m_onlineIcon.visible = friend != null && friend.IsOnline();
				}
				if (m_scoreLabel != null)
				{
					m_scoreLabel.text = RxLocalizationManager.FormatNumber(member.score);
				}
				if (m_xpLabel != null)
				{
					m_xpLabel.text = RxLocalizationManager.FormatNumber(member.xp);
				}
			}
			if (createMenu)
			{
				if (m_menu == null)
				{
					m_menu = new RxMenu("guildpanel", "(menu)menu", true);
					m_menu.SetMenuSelectCallback(new Action<object>(OnMenuItemSelected));
				}
				UpdateMenu(member, true);
			}
			else if (m_menu != null)
			{
				UpdateMenu(member, false);
			}
		}

		protected virtual void UpdateMenu(RxGuild_Member member, bool isCreateMenu)
		{
		}

		protected virtual void OnMenuItemSelected(object data)
		{
			HideMenu();
		}
	}
}
