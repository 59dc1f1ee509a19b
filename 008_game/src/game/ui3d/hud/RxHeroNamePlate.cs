/*
 * Floats a stack of text labels above an actor and fills them from one hero's social data.
 * SetAnchorActor ties the plate's position to an actor through an RxUIAnchor, while SetFriendActor
 * picks whose name, guild and title are shown, listens for that hero's title events and picks a
 * skin symbol from the hero's relation to the local player. Loading the skin fills the label
 * fields through OnSkinPartAdded, then OnChildrenCreated runs UpdateTextDisplay, the one method
 * that writes the labels and measures the plate's height. The anchor actor and the friend actor
 * are set separately and may be different actors. Show and Hide add the plate to the 3D stage and
 * remove it.
 */
using System;
using flash.events;
using flash.geom;
using engine.social;
using game.actor;
using game.classpromotion;
using game.events;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.hud
{
	/// <summary>
	/// Name plate floating above an actor (a hero or a hero's pet) that shows a hero's name, and
	/// when asked its guild name and its title. The layout differs for the local hero, party
	/// members and guild members.
	/// </summary>
	public class RxHeroNamePlate : RxXFLElement
	{
		private RxTextLabel m_playerNameLabel;
		private RxTextLabel m_guildNameLabel;
		private RxTextLabel m_playerTitleLabel;

		/// <summary>
		/// The hero the labels describe; the actor the plate follows is held by m_anchor instead.
		/// </summary>
		private RxHero m_friendActor;
		private RxUIAnchor m_anchor;
		/// <summary>
		/// Switches set by SetShowLabels; a label is shown only if its switch is on and it also has
		/// data.
		/// </summary>
		private bool m_showName = true;
		private bool m_showGuild = true;
		private bool m_showTitle = true;

		public RxHeroNamePlate() : base()
		{
			// Neither the plate nor its labels take mouse input.
			mouseEnabled = false;
			mouseChildren = false;
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// Called for each named part while a symbol loads. Other names are ignored. A part the
			// skin lacks leaves its field null, and UpdateTextDisplay skips null labels.
			if (name == "playerNameLabel")
			{
				m_playerNameLabel = element as RxTextLabel;
			}
			else if (name == "guildNameLabel")
			{
				m_guildNameLabel = element as RxTextLabel;
			}
			else if (name == "playerTitleLabel")
			{
				m_playerTitleLabel = element as RxTextLabel;
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				UpdateTextDisplay();
			}
		}

		public virtual void Show()
		{
			RxUI3DStage.instance.AddElementToLayer(this, 0, 0);
		}

		public virtual void Hide()
		{
			RxUI3DStage.instance.RemoveElementFromLayer(this);
		}

		public virtual void SetShowLabels(bool showName, bool showGuild, bool showTitle)
		{
			m_showName = showName;
			m_showGuild = showGuild;
			m_showTitle = showTitle;
			UpdateTextDisplay();
		}

		/// <summary>
		/// The actor the plate floats above; null detaches it.
		/// </summary>
		public virtual void SetAnchorActor(RxActor actor)
		{
			// The old anchor is detached first, so at most one anchor moves the plate.
			if (m_anchor != null)
			{
				m_anchor.AnchorToActor(null);
				m_anchor = null;
			}
			if (actor != null)
			{
				m_anchor = new RxUIAnchor(this);
				// The plate sits at the top of the actor, shifted by (0, 20).
				m_anchor.SetPositionOffset(new Point(0, 20));
				m_anchor.SetPlacement("top");
				m_anchor.AnchorToActor(actor);
			}
		}

		/// <summary>
		/// The hero whose name, guild and title are shown.
		/// </summary>
		public virtual void SetFriendActor(RxHero hero)
		{
			// Unhooks the previous hero, so its title events stop refreshing this plate.
			if (m_friendActor != null)
			{
				m_friendActor.removeEventListener("RxTitlAdded", new Action<RxHeroEvent>(OnTitleChanged));
			}
			m_friendActor = hero;
			if (hero != null)
			{
				hero.addEventListener("RxTitlAdded", new Action<RxHeroEvent>(OnTitleChanged));
				// ReloadSymbol reads m_friendActor, so it runs only for a non-null hero.
				ReloadSymbol();
			}
			// This also runs for a null hero, which hides the name and the guild.
			UpdateTextDisplay();
		}

		private void OnTitleChanged(RxHeroEvent evt)
		{
			// Events for other heroes are ignored; a null event still refreshes the plate.
			if (evt != null && evt.hero != m_friendActor)
			{
				return;
			}
			UpdateTextDisplay();
		}

		private RxFriend GetFriend()
		{
			if (m_friendActor == null)
			{
				return null;
			}
			// The local hero uses the local friend record; any other hero is looked up by player
			// index. UpdateTextDisplay handles a null result.
			return m_friendActor.IsLocalHero() ? RxSocial.instance.GetLocalFriend() : RxPartyManager.instance.GetFriendForPlayerIndex((int)m_friendActor.GetPlayerIndex());
		}

		/// <summary>
		/// The layout symbol follows the hero's relation to the player, as for the local hero's
		/// own plate.
		/// </summary>
		private void ReloadSymbol()
		{
			string symbolName = "hud/nameLabel";
			// The local hero always gets the plain symbol. For other heroes, party membership is
			// checked before guild membership.
			if (!m_friendActor.IsLocalHero())
			{
				RxFriend friend = GetFriend();
				if (RxPartyManager.instance.GetPartyIndexForHero(m_friendActor) != -1)
				{
					symbolName = "hud/nameLabelParty";
				}
				else if (friend != null && RxGuildManager.instance.GetGuildMember(friend.GetRumKey()) != null)
				{
					symbolName = "hud/nameLabelGuild";
				}
			}
			// The symbol is reloaded only when it changes. Reloading brings the parts back through
			// OnSkinPartAdded, and OnChildrenCreated then refills the text.
			if (xflSymbolName != symbolName)
			{
				CreateFromXFL("globals", symbolName, false);
			}
		}

		private void UpdateTextDisplay()
		{
			// Before the skin exists there are no labels to fill; OnChildrenCreated calls this
			// method again once they exist.
			if (!m_childrenCreated)
			{
				return;
			}
			RxFriend friend = GetFriend();
			// Tracks the lowest edge among the visible labels. For example, a visible name ending
			// at 18 and a visible title ending at 34 give a height of 34.
			double bottom = 0;
			if (m_playerNameLabel != null)
			{
				m_playerNameLabel.visible = m_showName && friend != null;
				m_playerNameLabel.text = friend == null ? null : friend.GetUILabel(true);
				if (m_playerNameLabel.visible)
				{
					bottom = Math.Max(bottom, m_playerNameLabel.bottom);
				}
			}
			if (m_guildNameLabel != null)
			{
				RxGuildPlayerRecord record = friend == null ? null : RxGuildPlayerRecord.GetRecord(friend.GetRumKey(), true);
				RxGuildData guild = record == null ? null : record.GetGuild();
				// A guild name is shown in braces, as on the local hero's plate.
				m_guildNameLabel.text = guild == null ? null : "{" + guild.GetName() + "}";
				m_guildNameLabel.visible = m_showGuild && guild != null;
				if (m_guildNameLabel.visible)
				{
					bottom = Math.Max(bottom, m_guildNameLabel.bottom);
				}
			}
			if (m_playerTitleLabel != null)
			{
				string titleId = m_friendActor == null ? null : m_friendActor.GetActiveTitleIDForClass(m_friendActor.GetPlayerClass());
				// The id "label_no_title" counts as having no title.
				bool showTitle = m_showTitle && titleId != null && titleId != "label_no_title";
				m_playerTitleLabel.visible = showTitle;
				if (showTitle)
				{
					m_playerTitleLabel.SetLocaleId(RxHeroTitleManager.GetDisplayNameStringTableKeyForTitle(titleId));
					m_playerTitleLabel.SetColorFromRGB(RxHeroTitleManager.instance.GetTitleColor(titleId));
					bottom = Math.Max(bottom, m_playerTitleLabel.bottom);
				}
			}
			// The measured height comes only from the visible labels, and InvalidateBounds makes
			// the layout use it.
			m_measuredHeight = bottom;
			InvalidateBounds();
		}
	}
}
