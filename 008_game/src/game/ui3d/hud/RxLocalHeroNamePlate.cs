/*
 * Shows a floating nameplate above a hero in the 3D HUD with the player name, a guild name in
 * braces and the active title. SetHero is the entry point. It detaches the anchor of any previous
 * hero, anchors the plate above the new one, subscribes to title, guild-record and friend events,
 * and picks an XFL symbol through ReloadSymbol. Once skin children exist, UpdateTextDisplay fills
 * the labels and sets the measured height from the lowest visible label. Show and Hide add the
 * plate to, or remove it from, the 3D stage.
 */
using PlayScript;
using System;
using game.ui3d.core;
using flash.events;
using flash.geom;
using game.actor;
using game.events;
using game.ui3d.controls;
using game.asset;
using game.classpromotion;
using engine.social;
using game.managers;

namespace game.ui3d.hud
{
	public class RxLocalHeroNamePlate : RxXFLElement
	{
		/// <summary>
		/// Skin-part labels assigned in RegisterSkinParts; each is checked for null before use, so
		/// a symbol without that part still works.
		/// </summary>
		private RxTextLabel m_playerNameLabel;
		private RxTextLabel m_guildNameLabel;
		private RxTextLabel m_playerTitleLabel;

		private RxHero m_hero;
		private RxFriend m_friend;
		/// <summary>
		/// Created in SetHero for each new hero; AnchorToActor(null) detaches it before the hero is
		/// replaced.
		/// </summary>
		private RxUIAnchor m_anchor;
		/// <summary>
		/// Guild record of the local friend; its update event triggers a symbol reload followed by
		/// a text refresh.
		/// </summary>
		private RxGuildPlayerRecord m_guildRecord;

		public RxLocalHeroNamePlate() : base()
		{

		}
		
		protected override void RegisterSkinParts()
		{
			DefineSkinPart("playerNameLabel", true, (Action<RxTextLabel>)((RxTextLabel element) => 
			{
				m_playerNameLabel = element;
			}));

			DefineSkinPart("guildNameLabel", true, (Action<RxTextLabel>)((RxTextLabel element) => 
			{
				m_guildNameLabel = element;
			}));

			DefineSkinPart("playerTitleLabel", true, (Action<RxTextLabel>)((RxTextLabel element) => 
			{
				m_playerTitleLabel = element;
			}));
		}

		/// <summary>
		/// Labels are only filled after a successful creation, because the skin-part fields are
		/// still unset before that.
		/// </summary>
		protected override void OnChildrenCreated(bool success) 
		{
			base.OnChildrenCreated(success);

			if (success)
				UpdateTextDisplay();
		}

		private void UpdateTextDisplay()
		{
			// Tracks the largest bottom among the labels shown and becomes the measured height.
			// For example, name bottom 18, visible guild bottom 34 and a hidden title give 34.
			// With no hero, or a local friend not yet loaded, the height stays 0.
			int textBaseLine = 0;

			if (m_hero != null)
			{
				textBaseLine = 0;
				var playerIdx = (int)m_hero.GetPlayerIndex();
				var localFriend = RxSocial.instance.GetLocalFriend();

				if (localFriend != null && localFriend.IsLoaded())
				{
					if (m_playerNameLabel != null)
					{
						m_playerNameLabel.text = m_friend.GetUILabel(true);
						if (m_playerNameLabel.bottom > textBaseLine)
						{
							textBaseLine = (int)m_playerNameLabel.bottom;
						}
					}
					if (m_guildNameLabel != null)
					{
						RxGuildData guild = null;
						RxGuildPlayerRecord record = RxGuildPlayerRecord.GetRecord(localFriend.GetRumKey(), true);
						if (record != null)
						{
							guild = record.GetGuild();
						}

						string guildString = null;
						if (guild != null)
						{
							// A guild named X becomes "{X}". With no record or no guild the string
							// stays null, the label is hidden and it does not count toward the
							// baseline.
							guildString = "{" + guild.GetName() + "}";
						}
						m_guildNameLabel.text = guildString;
						m_guildNameLabel.visible = (guildString != null);
						if (m_guildNameLabel.visible && m_guildNameLabel.bottom > textBaseLine)
						{
							textBaseLine = (int)m_guildNameLabel.bottom;
						}
					}
					if (m_playerTitleLabel != null)
					{
						string titleID = m_hero.GetActiveTitleIDForClass(m_hero.GetPlayerClass());
						uint color = RxHeroTitleManager.instance.GetTitleColor(titleID);
						string displayKey = RxHeroTitleManager.GetDisplayNameStringTableKeyForTitle(titleID);
						// The "label_no_title" id hides the title label. Color and display key are
						// looked up before this check either way.
						if (titleID != "label_no_title")
						{
							m_playerTitleLabel.visible = true;
							m_playerTitleLabel.SetLocaleId(displayKey);
							if (m_playerTitleLabel.bottom > textBaseLine)
							{
								textBaseLine = (int)m_playerTitleLabel.bottom;
							}
							m_playerTitleLabel.SetColorFromRGB(color);
						}
						else
						{
							m_playerTitleLabel.visible = false;
						}
					}
				}
			}

			m_measuredHeight = textBaseLine;
		}

		public virtual void SetHero(RxHero hero)
		{
			// The old anchor is detached only when a hero was set, so a plate that never had a
			// hero skips this step.
			if (m_hero != null)
			{
				if (m_anchor != null)
					m_anchor.AnchorToActor(null);
				m_anchor = null;
			}

			m_hero = hero;

			if (m_friend != null)
				m_friend.removeEventListener("RxFriend_update", new Action<RxFriendEvent>(OnFriendUpdated));

			if (m_guildRecord != null)
				m_guildRecord.removeEventListener("GUILD_PLAYER_RECORD_UPDATE", new Action<Event>(OnGuildUpdated));

			if (m_hero != null)
			{
				m_anchor = new RxUIAnchor(this);
				// Places the plate at the top of the actor, offset 20 units on the y axis.
				m_anchor.SetPositionOffset(new Point(0, 20));
				m_anchor.SetPlacement("top");
				m_anchor.AnchorToActor(m_hero);

				// OnTitleChanged refreshes the text when this hero gains a title.
				m_hero.addEventListener("RxTitlAdded", new Action<RxHeroEvent>(OnTitleChanged));

				m_friend = RxSocial.instance.GetLocalFriend();
				if (m_friend != null)
				{
					m_guildRecord = RxGuildPlayerRecord.GetRecord(m_friend.GetRumKey(), true);

					if (m_guildRecord != null)
					{
						m_guildRecord.addEventListener("GUILD_PLAYER_RECORD_UPDATE", new Action<Event>(OnGuildUpdated));
					}
				}
			}
			else
			{
				m_friend = null;
			}

			// ReloadSymbol runs only when a local friend exists; with a null hero the friend is
			// cleared and the current symbol is kept.
			if (m_friend != null)
			{
				m_friend.addEventListener("RxFriend_update", new Action<RxFriendEvent>(OnFriendUpdated));
				ReloadSymbol();
			}
		}

		private void OnFriendUpdated(RxFriendEvent evt)
		{
		}

		private void OnTitleChanged(RxHeroEvent evt)
		{
			// Events for other heroes are ignored; a null event still refreshes.
			if (evt != null && evt.hero != m_hero)
				return;

			UpdateTextDisplay();
		}

		private void OnGuildUpdated(Event evt)
		{
			// A guild change can change which symbol applies, so the symbol is chosen before the
			// text is redrawn.
			ReloadSymbol();
			UpdateTextDisplay();
		}

		public virtual void Show()
		{
			// Added to layer 0 at (0, 0); the anchor handles positioning over the hero.
			RxUI3DStage.instance.AddElementToLayer(this, 0, 0);
		}

		public virtual void Hide()
		{
			RxUI3DStage.instance.RemoveElementFromLayer(this);
		}

		/// <summary>
		/// The local hero gets "hud/nameLabel", a party member gets "hud/nameLabelParty", and a
		/// guild member found through the party friend gets "hud/nameLabelGuild". Anyone else gets
		/// "hud/nameLabel", and a null hero gives a null name. The symbol is only recreated when
		/// the name differs from the current one.
		/// </summary>
		private void ReloadSymbol()
		{
			string symbolName = null;

			if (m_hero != null)
			{
				if(m_hero.IsLocalHero())
				{
					symbolName = "hud/nameLabel";
				}
				else if(RxPartyManager.instance.GetPartyIndexForHero(m_hero) != -1)
				{
					symbolName = "hud/nameLabelParty";
				}
				else
				{
					var playerFriend = RxPartyManager.instance.GetFriendForPlayerIndex(m_hero.GetPlayerIndex());
					if(playerFriend != null && RxGuildManager.instance.GetGuildMember(playerFriend.GetRumKey()) != null)
					{
						symbolName = "hud/nameLabelGuild";
					}
					else
					{
						symbolName = "hud/nameLabel";
					}
				}
			}

			if(xflSymbolName != symbolName)
			{
				CreateFromXFL("globals", symbolName, false);
			}
		}
	}
}
