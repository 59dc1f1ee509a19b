/*
 * Renders one row of a guild invite list for a single friend, showing portrait, name, online state
 * and a checkmark. Skin parts are captured by name through a static table of setters as the skin
 * attaches them, and each part may stay null. SetData swaps the bound friend and keeps the row
 * subscribed to that friend's update events, so UpdateFromData re-runs whenever the friend
 * changes, the data is replaced or the selection toggles. Rows without a friend are hidden and
 * disabled.
 */
using System;
using PlayScript;
using PlayScript.Expando;
using flash.system;
using flash.utils;
using flash.events;
using game.ui3d.core;
using game.ui3d.controls;
using _root;
using engine.core;
using flash.display;
using engine.resource;
using game.data;
using engine.social;
using String = System.String;

namespace game.ui3d.guilds.controls
{	
	public class RxGuildFriendListRenderer : RxGuildBaseListRenderer
	{
		/// <summary>
		/// Shared by all instances; maps a skin part name to an action that stores the element into
		/// the matching field of the given renderer.
		/// </summary>
		static private readonly dynamic s_elements = Object_fn.Object();
		
		public const int STATE_OFFLINE      = 0;
		public const int STATE_ONLINE       = 1;
		
		const int							MIN_HEIGHT = 50;
		
		RxBitmap							m_checkmark;
		RxBitmap							m_playerIcon;
		RxTextLabel							m_nameLabel;
		RxTextLabel							m_idleLabel;
		RxUI3DElement						m_over;
		RxUI3DElement						m_bg1;
		
		/* constructor */
		public RxGuildFriendListRenderer(): base()
		{
		}
		
		static RxGuildFriendListRenderer() 
		{
			s_elements["checkMark"] = new System.Action<RxGuildFriendListRenderer, RxUI3DElement>((RxGuildFriendListRenderer panel, RxUI3DElement elem) => { panel.m_checkmark = elem as RxBitmap 	;});
			s_elements["playerIcon"] = new System.Action<RxGuildFriendListRenderer, RxUI3DElement>((RxGuildFriendListRenderer panel, RxUI3DElement elem) => { panel.m_playerIcon = elem as RxBitmap ;});
			s_elements["nameLabel"] = new System.Action<RxGuildFriendListRenderer, RxUI3DElement>((RxGuildFriendListRenderer panel, RxUI3DElement elem) => { panel.m_nameLabel = elem as RxTextLabel 	;});
			s_elements["idleLabel"] = new System.Action<RxGuildFriendListRenderer, RxUI3DElement>((RxGuildFriendListRenderer panel, RxUI3DElement elem) => { panel.m_idleLabel = elem as RxTextLabel 	;});
			s_elements["bg1"] = new System.Action<RxGuildFriendListRenderer, RxUI3DElement>((RxGuildFriendListRenderer panel, RxUI3DElement elem) => { panel.m_bg1 = elem ;});
			s_elements["over"] = new System.Action<RxGuildFriendListRenderer, RxUI3DElement>((RxGuildFriendListRenderer panel, RxUI3DElement elem) => { panel.m_highlight = elem ;});
			s_elements["highlight"] = new System.Action<RxGuildFriendListRenderer, RxUI3DElement>((RxGuildFriendListRenderer panel, RxUI3DElement elem) => { panel.m_over = elem ;});
		}
		
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			// Names absent from the table are ignored here, after the base class has already seen
			// them.
			if(s_elements.hasOwnProperty(name))
			{
				s_elements[name](this, element);
			}
		}
		
		public override void SetCellIndex(int value)
		{
			base.SetCellIndex(value);
			if (m_bg1 != null)
			{
				// Applied after the base update so the index change cannot leave this background
				// showing.
				m_bg1.visible = false;
			}
		}
		
		public static int GetState(RxFriend friend)
		{
			// A null friend counts as offline, as does any friend whose IsOnline() is false.
			if (friend != null) 
			{
				if (friend.IsOnline()) 
				{
					return STATE_ONLINE;
				}
			}
			return STATE_OFFLINE;
		}
		
		string GetStateLocaleId(int state)
		{
			// Any state other than the two known constants falls back to the offline text id.
			string id = "guild_invite_state_offline";
			switch (state) 
			{
			case STATE_OFFLINE:
				id = "guild_invite_state_offline";
				break;
			case STATE_ONLINE:
				id = "guild_invite_state_online";
				break;
			}
			
			return id;
		}
		
		public override void SetSelected(bool isSelected, bool initialSelect = false)
		{
			base.SetSelected(isSelected, initialSelect);
			// Refreshes the row first because the checkmark visibility depends on IsSelected().
			UpdateFromData();
			if (m_over != null) 
			{
				m_over.visible = isSelected;
			}
		}
		
		void UpdateFromData(Event __e = null)
		{
			RxFriend friend = GetData() as RxFriend;
			if (friend != null)
			{
				visible = true;
				int state = GetState(friend);
				
				bool isInvited = RxGuildInvite.IsPlayerInvited(friend.GetRumKey());
				// Enabled only if the friend is neither invited nor already a guild member; for
				// example, invited gives !(true) = false, while not invited and not a member gives
				// !(false) = true.
				bool isEnabled = !((isInvited) ? isInvited : RxGuildManager.instance.GetGuildMember(friend.GetRumKey()) != null);
				SetEnabled(isEnabled, false);
				
				if(m_checkmark != null)
				{
					// The checkmark also marks rows that cannot be picked because they are already
					// invited or in the guild.
					m_checkmark.visible = IsSelected() || !isEnabled;
				}
				if(m_playerIcon != null)
				{
					m_playerIcon.SetUrlToFriendPortrait(friend);
				}
				if(m_nameLabel != null)
				{
					m_nameLabel.text 		= friend.GetUILabel(true);
				}
				if(m_idleLabel != null)
				{
					m_idleLabel.SetLocaleId(GetStateLocaleId(state), null, false);
				}
			}
			else 
			{
				SetEnabled(false, false);
				if(m_checkmark != null)
				{
					m_checkmark.visible = false;
				}
				if(m_playerIcon != null)
				{
					m_playerIcon.url = null;
				}
				if(m_nameLabel != null)
				{
					m_nameLabel.text 		= String.Empty;
				}
				if(m_idleLabel != null)
				{
					m_idleLabel.text 		= String.Empty;
				}
				visible = false;
			}
		}
		
		public override void SetData(object value)
		{
			// Read before base.SetData so this still holds the previous friend, whose listener
			// must be removed.
			RxFriend friend = GetData() as RxFriend;
			base.SetData(value);
			if (friend != null) 
			{	
				friend.removeEventListener("RxFriend_update", UpdateFromData);
			}
			friend = value as RxFriend;
			if (friend != null) 
			{
				visible = true;
				// Fills the row at once instead of waiting for the first RxFriend_update event.
				UpdateFromData();
				friend.addEventListener("RxFriend_update", UpdateFromData);
			}
			else
			{
				visible = false;
			}
		}
	}
}
