/*
 * Renders one row of a guild search list built from friends: a friend's portrait and name beside
 * their guild's icon, name, member count and join permissions. Skin parts are bound to fields
 * through a static table from part name to setter, which OnSkinPartAdded looks up as each part
 * arrives. SetData reads Friend and Guild members off an untyped data object, moves the friend
 * update listener from the old friend to the new one, and calls UpdateFromData, which also rebinds
 * a guild update listener. Both listeners call back into UpdateFromData, so the row redraws when
 * either object changes, and rows lacking a friend or guild are hidden and disabled.
 */
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using _root;

namespace game.ui3d.guilds.controls
{
	public class RxGuildFriendSearchListRenderer : RxGuildBaseListRenderer
	{
		/// <summary>
		/// Shared by every instance: maps a skin part name to a delegate that stores that part in a
		/// field; filled once by the static constructor and read by OnSkinPartAdded.
		/// </summary>
		static private readonly object s_elements = _root.Object_fn.Object();

		/// <summary>
		/// Cached dynamic call sites for writing, reading and invoking entries of s_elements;
		/// PSInvoke(2) matches the two-argument setter delegates.
		/// </summary>
		static private readonly PSSetIndex s_setElementSite = new PSSetIndex();

		static private readonly PSGetIndex s_getElementSite = new PSGetIndex();

		static private readonly PSInvoke s_invokeElementSite = new PSInvoke(2);

		/// <summary>
		/// Call sites that read the Friend, Search and Guild members of the untyped row data, so
		/// any object exposing those members can serve as a row item.
		/// </summary>
		static private readonly PSGetMember s_friendSite = new PSGetMember("Friend");

		static private readonly PSGetMember s_searchSite = new PSGetMember("Search");

		static private readonly PSGetMember s_guildSite = new PSGetMember("Guild");

		public const  int      STATE_OFFLINE = 0;

		public const  int      STATE_ONLINE = 1;

		private  const int     MIN_HEIGHT = 50;

		private  game.ui3d.controls.RxBitmap      m_playerIcon;

		private  game.ui3d.controls.RxTextLabel   m_nameLabel;

		private  game.ui3d.controls.RxBitmap      m_guildIcon;

		private  game.ui3d.controls.RxTextLabel   m_guildLabel;

		private  game.ui3d.controls.RxTextLabel   m_membersLabel;

		private  game.ui3d.controls.RxTextLabel   m_permissionsLabelGreen;

		private  game.ui3d.controls.RxTextLabel   m_permissionsLabelRed;

		private  game.ui3d.core.RxUI3DElement     m_over;

		private  game.ui3d.core.RxUI3DElement     m_bg1;

		/// <summary>
		/// Guild id copied from the friend's player stats; left unchanged when no stats are found.
		/// </summary>
		private  string                           m_guildGukey;

		private  engine.social.RxFriend           m_friend;

		private  engine.social.RxGuildData        m_guild;

		/// <summary>
		/// Registers one setter per skin part name; a part whose name is not registered here is
		/// ignored by OnSkinPartAdded.
		/// </summary>
		static RxGuildFriendSearchListRenderer()
		{
			SetElement("playerIcon", (RxGuildFriendSearchListRenderer panel, game.ui3d.core.RxUI3DElement elem) => { 
				panel.m_playerIcon = elem as game.ui3d.controls.RxBitmap; 
			});
			SetElement("nameLabel", (RxGuildFriendSearchListRenderer panel, game.ui3d.core.RxUI3DElement elem) => { 
				panel.m_nameLabel = elem as game.ui3d.controls.RxTextLabel; 
			});
			SetElement("guildIcon", (RxGuildFriendSearchListRenderer panel, game.ui3d.core.RxUI3DElement elem) => { 
				panel.m_guildIcon = elem as game.ui3d.controls.RxBitmap; 
			});
			SetElement("guildLabel", (RxGuildFriendSearchListRenderer panel, game.ui3d.core.RxUI3DElement elem) => { 
				panel.m_guildLabel = elem as game.ui3d.controls.RxTextLabel; 
			});
			SetElement("membersLabel", (RxGuildFriendSearchListRenderer panel, game.ui3d.core.RxUI3DElement elem) => { 
				panel.m_membersLabel = elem as game.ui3d.controls.RxTextLabel; 
			});
			SetElement("permissionsLabel01", (RxGuildFriendSearchListRenderer panel, game.ui3d.core.RxUI3DElement elem) => { 
				panel.m_permissionsLabelGreen = elem as game.ui3d.controls.RxTextLabel; 
			});
			SetElement("permissionsLabel02", (RxGuildFriendSearchListRenderer panel, game.ui3d.core.RxUI3DElement elem) => { 
				panel.m_permissionsLabelRed = elem as game.ui3d.controls.RxTextLabel; 
			});
			SetElement("bg1", (RxGuildFriendSearchListRenderer panel, game.ui3d.core.RxUI3DElement elem) => { 
				panel.m_bg1 = elem; 
			});
			SetElement("over", (RxGuildFriendSearchListRenderer panel, game.ui3d.core.RxUI3DElement elem) => { 
				panel.m_highlight = elem; 
			});
			SetElement("highlight", (RxGuildFriendSearchListRenderer panel, game.ui3d.core.RxUI3DElement elem) => { 
				panel.m_over = elem; 
			});
		}

		/// <summary>
		/// Stores setter under name in the shared table; registering the same name again replaces
		/// the earlier setter.
		/// </summary>
		static private void SetElement(string name, System.Action<RxGuildFriendSearchListRenderer, game.ui3d.core.RxUI3DElement> setter)
		{
			s_setElementSite.SetIndexToReference<System.Action<RxGuildFriendSearchListRenderer, game.ui3d.core.RxUI3DElement>>(s_elements, name, setter);
		}

		public RxGuildFriendSearchListRenderer()
		{
		}

		public virtual engine.social.RxFriend Friend
		{
			get { return m_friend; }
		}

		public virtual game.ui3d.controls.RxTextLabel NameLabel
		{
			get { return m_nameLabel; }
		}

		public virtual string GuildGukey
		{
			get { return m_guildGukey; }
		}

		public virtual engine.social.RxGuildData Guild
		{
			get { return m_guild; }
		}

		override protected void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			// The hasOwnProperty check keeps unregistered part names away from the invoke site,
			// which would otherwise have no delegate to call.
			if (PlayScript.Dynamic.hasOwnProperty(s_elements, name))
			{
				s_invokeElementSite.InvokeAction2<RxGuildFriendSearchListRenderer, game.ui3d.core.RxUI3DElement>(s_getElementSite.GetIndexToUntyped(s_elements, name), this, element);
			}
		}

		/// <summary>
		/// Both labels are hidden first and at most one is shown again, so the other colour never
		/// keeps stale text on screen. Red with private is the default; a full guild always reads
		/// closed, e.g. 30 of 30 players gives guild_permissions_closed whatever the invite
		/// setting. Otherwise invite permission 0 gives public and 1 gives request on the green
		/// label, and any other value keeps private on red.
		/// </summary>
		private void SetupPermissions(engine.social.RxGuildData guild)
		{
			string locale_id = "guild_permissions_private";
			if (this.m_permissionsLabelRed != null)
			{
				this.m_permissionsLabelRed.visible = false;
			}
			if (this.m_permissionsLabelGreen != null)
			{
				this.m_permissionsLabelGreen.visible = false;
			}
			game.ui3d.controls.RxTextLabel label = this.m_permissionsLabelRed;
			if (guild.GetCurPlayers() >= guild.GetMaxPlayers())
			{
				locale_id = "guild_permissions_closed";
			}
			else
			{
				switch (guild.GetInvitePermissions())
				{
					case 0:
					{
						locale_id = "guild_permissions_public";
						label = this.m_permissionsLabelGreen;
						break;
					}

					case 1:
					{
						locale_id = "guild_permissions_request";
						label = this.m_permissionsLabelGreen;
						break;
					}
				}
			}
			if (label != null)
			{
				label.SetLocaleId(locale_id, null, false);
				label.visible = true;
			}
		}

		/// <summary>
		/// Formats current over maximum players, e.g. 12 and 30 become "12 / 30".
		/// </summary>
		private string GetMembersText(engine.social.RxGuildData guild)
		{
			return PSConverter.ImplicitToString((object)guild.GetCurPlayers()) + " / " + PSConverter.ImplicitToString((object)guild.GetMaxPlayers());
		}

		public override void SetSelected(bool isSelected, bool initialSelect = false)
		{
			// _selected is read before and after the base call so the row only redraws and toggles
			// m_over when the selection really changed; selecting an already selected row does
			// nothing more.
			bool wasSelected = this._selected;
			base.SetSelected(isSelected, initialSelect);
			if (wasSelected != this._selected)
			{
				this.UpdateFromData(null);
				if (this.m_over != null)
				{
					this.m_over.visible = isSelected;
				}
			}
		}

		/// <summary>
		/// Also serves as the handler for friend and guild update events, which is why the event
		/// argument is ignored. Missing data, a missing friend or a missing guild each end in
		/// Disable.
		/// </summary>
		private void UpdateFromData(flash.events.Event e = null)
		{
			if (this.GetData() == null)
			{
				this.Disable();
				return;
			}
			engine.social.RxFriend friendOb = s_friendSite.GetMemberToUntyped(this.GetData()) as engine.social.RxFriend;
			string searchOb = s_searchSite.GetMemberToUntyped(this.GetData()) as string;
			if (searchOb == null)
			{
				searchOb = string.Empty;
			}
			if (friendOb != null)
			{
				engine.social.RxFriend friend = friendOb;
				this.m_friend = friend;
				this.visible = true;
				// Stats are fetched by the friend's key before the guild check so the guild id can
				// be filled in below.
				game.messages.playerStats.RxPlayerStats_Data stats = game.core.RxPlayerStatsManager.instance.Get(friend.GetRumKey());
				// The listener on the previous guild is removed before switching, so updates from
				// a guild no longer shown stop redrawing this row.
				if (this.m_guild != null)
				{
					this.m_guild.removeEventListener("guild_update", new System.Action<flash.events.Event>(UpdateFromData), false);
				}
				this.m_guild = s_guildSite.GetMemberToReference<engine.social.RxGuildData>(this.GetData());
				if (this.m_guild != null)
				{
					this.m_guild.addEventListener("guild_update", new System.Action<flash.events.Event>(UpdateFromData), false, 0, false);
					this.SetEnabled(true, false);
					if (stats != null)
					{
						this.m_guildGukey = stats.guildId;
					}
					if (this.m_playerIcon != null)
					{
						this.m_playerIcon.SetUrlToFriendPortrait(friend);
					}
					if (this.m_nameLabel != null)
					{
						this.m_nameLabel.text = friend.uiLabel;
					}
					if (this.m_guildIcon != null)
					{
						this.m_guildIcon.SetUrl(engine.social.RxGuildManager.instance.BuildGuildIconUrl(this.m_guild.GetIcon(), "jxr"), false);
					}
					if (this.m_guildLabel != null)
					{
						this.m_guildLabel.text = this.m_guild.GetName();
					}
					this.SetupPermissions(this.m_guild);
					if (this.m_membersLabel != null)
					{
						this.m_membersLabel.text = this.GetMembersText(this.m_guild);
					}
				}
				else
				{
					this.Disable();
				}
			}
			else
			{
				this.Disable();
			}
		}

		/// <summary>
		/// Puts the row in its empty state: disabled, portrait and name and permission texts
		/// cleared, and hidden.
		/// </summary>
		private void Disable()
		{
			this.SetEnabled(false, false);
			this.m_playerIcon.url = null;
			this.m_nameLabel.text = string.Empty;
			this.m_permissionsLabelRed.text = string.Empty;
			this.m_permissionsLabelGreen.text = string.Empty;
			this.visible = false;
		}

		/// <summary>
		/// The old friend must be read from GetData before base.SetData replaces it, otherwise its
		/// update listener could not be found for removal. A null value, or one with no Friend,
		/// just hides the row; otherwise the row redraws first and then subscribes to the new
		/// friend's updates.
		/// </summary>
		override public void SetData(object value)
		{
			engine.social.RxFriend data;
			if (this.GetData() != null)
			{
				data = s_friendSite.GetMemberToUntyped(this.GetData()) as engine.social.RxFriend;
			}
			else
			{
				data = null;
			}
			engine.social.RxFriend oldFriend = data;
			base.SetData(value);
			if (oldFriend != null)
			{
				oldFriend.removeEventListener("RxFriend_update", new System.Action<flash.events.Event>(UpdateFromData), false);
			}
			engine.social.RxFriend data1;
			if (value != null)
			{
				data1 = s_friendSite.GetMemberToUntyped(value) as engine.social.RxFriend;
			}
			else
			{
				data1 = null;
			}
			engine.social.RxFriend newFriend = data1;
			if (newFriend == null)
			{
				this.visible = false;
			}
			else
			{
				this.visible = true;
				this.UpdateFromData(null);
				newFriend.addEventListener("RxFriend_update", new System.Action<flash.events.Event>(UpdateFromData), false, 0, false);
			}
		}

		/// <summary>
		/// Unhooks the friend update listener when the row leaves the stage, so that friend no
		/// longer calls into it.
		/// </summary>
		override protected void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			if (this.m_friend != null)
			{
				this.m_friend.removeEventListener("RxFriend_update", new System.Action<flash.events.Event>(UpdateFromData), false);
			}
		}
	}
}
