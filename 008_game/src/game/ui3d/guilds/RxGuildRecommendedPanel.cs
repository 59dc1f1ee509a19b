/*
 * Shows recommended guilds three per page, with previous and next buttons. The first Refresh asks
 * RxGuildManager for recommendations. The reply's ids are deduplicated, turned into RxGuildData
 * through Request and stored in m_entries. Each later Refresh copies the current page's slice into
 * m_entriesVisible. Every listed guild reports back through "guild_update": OnUpdate first counts
 * down the guilds that were not yet initialized and refreshes once all of them have arrived. After
 * that it re-checks the whole list and keeps a trimmed list or asks for a fresh one.
 */
using System;
using PlayScript;
using _root;
using Array = _root.Array;
using Math = _root.Math;

using game.actor;
using game.network;
using game.messages.guild;
using game.ui.core;
using game.ui.data;
using game.ui3d;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.guilds;
using engine.core;
using engine.localization;
using engine.social;
using flash.events;

namespace game.ui3d.guilds
{
	public class RxGuildRecommendedPanel : RxGuildBaseTabPanel
	{
		public RxGuildRecommendedPanel(Delegate backCallback) : base("panels/RecommendedPanel")
		{
			// m_backFunction is declared in the base class; the back button calls it.
			m_backFunction = backCallback;
			// The layout is built in the base constructor (from the loaded file), before the callback is kept.
			if (m_backButton != null) m_backButton.SetCallback(m_backFunction);
			// Refresh rewrites this same vector's contents in place and never reassigns
			// m_entriesVisible.
			m_content = new RxArrayCollection(m_entriesVisible);
		}

		public const int PAGE_SIZE = 3;
		
		int m_pageNumber = 0;
		RxButton m_prev;
		RxButton m_next;
		
		Vector<RxGuildData> m_entriesVisible = new Vector<RxGuildData>();
		Vector<RxGuildData> m_entries = new Vector<RxGuildData>();

		/// <summary>
		/// Only the first Refresh sends the recommendation request; every later call just
		/// repaginates.
		/// </summary>
		bool m_initialRequestSent = false;
		/// <summary>
		/// Counts entries that were still uninitialized when listed; each "guild_update" event
		/// before m_loaded is set takes one off.
		/// </summary>
		int m_toLoad = 0;
		bool m_loaded = false;
		
		protected virtual void OnRecommendationsReceived(RxGuild_RecommendationResponse message)
		{
			Array recGuilds = new Array();
			// Used as a set keyed by guild id, so an id repeated in message.results yields only
			// one request.
			dynamic duplicateFilter = new _Object();
			foreach(string recGuildId in message.results)
			{
				if(duplicateFilter[recGuildId] != true)
				{
					recGuilds.push(RxGuildData.Request(recGuildId));
					duplicateFilter[recGuildId] = true;
				}
			}
			UpdateGuildList(recGuilds);
		}
		
		/// <summary>
		/// m_pageNumber is kept, so the current page index applies to the new list; the update
		/// listeners are weak (last argument true).
		/// </summary>
		protected virtual void UpdateGuildList(Array guilds)
		{
			m_entries = new Vector<RxGuildData>();
			foreach(dynamic guild in guilds)
			{
				RxGuildData g = guild as RxGuildData;
				if(g != null)
				{
					m_entries.push(g);
					if(g.IsInitialized() == false)
					{	
						m_toLoad++;
					}
					g.addEventListener("guild_update", new Action<Event>(OnUpdate), false, 0, true);
				}
			}
			Refresh();
		}		
		
		public override void Refresh(object e = null)
		{
			if(m_initialRequestSent == false)
			{
				m_initialRequestSent = true;
				RxGuildManager.instance.RequestGuildRecommendations(new Action<RxGuild_RecommendationResponse>(OnRecommendationsReceived));
			}
			else
			{
				int offset = m_pageNumber * PAGE_SIZE;
				// A page that starts past the last entry leaves m_entriesVisible unchanged.
				if(m_entries.length > offset) 
				{
					// With 7 entries, page 1 gives offset 3 and length 3 (entries 3 to 5), and
					// page 2 gives offset 6 and length min(1, 3) = 1.
					m_entriesVisible.length = (uint)Math.min(m_entries.length - offset, PAGE_SIZE);
					for(int i = 0; i < m_entriesVisible.length; i++)
					{
						m_entriesVisible[i] = m_entries[offset+i];
					}
				}
				//page up
				if(m_prev != null)
				{
					m_prev.enabled = (m_pageNumber > 0);
				}
				//page down
				if(m_next != null)
				{
					// With 7 entries, page 1 enables next (3 + 3 < 7) and page 2 disables it (6 +
					// 3 is not below 7).
					m_next.enabled = (offset + PAGE_SIZE < m_entries.length);
				}
			}
			base.Refresh(e);
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element) 
		{
			base.OnSkinPartAdded(name, element);
			if(name == "prevGuilds")
			{
				m_prev = element as RxButton;
				SetupButton(m_prev, "guild_label_prev_guild", new Action<RxMouseEvent>(OnPrevClicked));
			}
			else if(name == "nextGuilds")
			{
				m_next = element as RxButton;
				SetupButton(m_next, "guild_label_next_guild", new Action<RxMouseEvent>(OnNextClicked));
			}
			else if(name == "backButton")
			{
				m_backButton = element as RxButton;
				m_backButton.SetCallback(m_backFunction);
				m_backButton.SetLocaleId("button_label_back");
			}
		}
		
		protected virtual void OnUpdate(Event @event)
		{
			if(m_loaded == false) 
			{
				// Pre-decrement: with 3 pending guilds, the third event reaches 0, refreshes once
				// and sends all later events to the check below.
				if(--m_toLoad <= 0)
				{
					Refresh();
					m_loaded = true;
				}
				return;
			}
			//validate guilds in case something changed (values, player count full, etc)
			Array t_guilds = new Array();
			foreach(RxGuildData guild in m_entries)
			{
				// A guild stays only if it has a free slot, at least one player and an invite
				// permission other than 2.
				if(guild.GetCurPlayers() < guild.GetMaxPlayers() && guild.GetCurPlayers() > 0 && guild.GetInvitePermissions() != 2)
				{
					t_guilds.push(guild);
				}
				else
				{
					guild.removeEventListener("guild_update", new Action<Event>(OnUpdate), false);
				}
			}
			if(t_guilds.length != m_entries.length)
			{
				// Example: 6 listed and 5 pass, so the 5 are relisted; if only 3 pass, a new
				// recommendation request replaces the list instead.
				if(t_guilds.length > PAGE_SIZE) //just remove the meh guilds for now
				{
					UpdateGuildList(t_guilds);
				}
				else //get a new list
				{
					RxGuildManager.instance.RequestGuildRecommendations(new Action<RxGuild_RecommendationResponse>(OnRecommendationsReceived));
				}
			}
		}
		
		void SetupButton(RxButton header, string labelTextKey, System.Delegate onClickEvent)
		{
			header.SetLocaleId(labelTextKey);
			header.addEventListener("mouseDown", onClickEvent, false, 0, true);
		}

		protected virtual void OnPrevClicked(RxMouseEvent me)
		{
			if (m_pageNumber > 0)
			{
				m_pageNumber--;
				Refresh();
			}
		}
		
		protected virtual void OnNextClicked(RxMouseEvent me)
		{	
			if ((m_pageNumber * PAGE_SIZE) < m_entries.length)
			{
				m_pageNumber++;
				Refresh();
			}
		}
	}
}
