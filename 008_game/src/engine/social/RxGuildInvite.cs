using System;
using System.Collections;
using flash.errors;
using flash.events;
using flash.display;
using flash.text;
using flash.geom;
using flash.filters;
using flash.media;
using flash.net;
using flash.ui;
using PlayScript;
using DallaRo.game.xml.json;
using DallaRo.flash.media;
using engine.anim;
using engine.core;
using engine.digit;
using engine.helpers;
using engine.curve;
using engine.mc.adapters;
using engine.particle;
using engine.network;
using engine.ability;
using page.guildpage;
using engine.achievement;
using page.friend;
using page.chest;
using page.component;
using page.debug;
using page.equip;
using page.gadget;
using page.header;
using page.inventory;
using page.loot;
using page.map;
using page.tavern;
using page.worldmap;
using page.worldmap.newmap;
using memory;
using page.worldmap.elements;
using page.newgarrison;
using page.newreward;
using page.reward;
using page.garrison;
using page.chatpage;
using page.newspage;
using page.profile;
using page.battle;
using engine.tween;
using page.titlepage;
using engine.battle;
using engine.entity;
using engine.stats;
using engine.stats.manager;
using engine.resource;
using engine.user;
using engine.achievement.data;
using game.achievement;
using game.data;
using game.data.blueprint;
using game.data.fixup;
using game.data.resource;
using game.data.resource.entitydata;
using game.data.spellexecutor;
using page.worldmap.themedata;
using game.data.storage;
using game.data.storage.autotrigger;
using game.data.tactics;
using engine.capabilities;
using game.mechanic;
using game.mechanic.battlelog;
using game.novelty;
using game.scoring;
using game.util;
using page.map.rendering;
using page.map.postprocessing;
using page.map.basic;
using page.profile.captain;
using page.map.decor;
using page.map.entity;
using page.map.forgehelp;
using page.map.icons;
using page.map.iconsmodel;
using page.map.magicuihelp;
using page.map.model;
using page.map.regionmap;
using page.map.shared;
using page.voice;
using page.profile.data;
using page.map.voice;
using page.map.view;
using page.map.navdata;
using game.costcaches;
using engine.interfaces;
using engine.loading;
using page.worldmap.routepaths;
using DallaRo.flash.google;
using utils;
using game.util.assert;
using flash.system;
using flash.utils;
using game.models;
using game.network.messages.server;
using engine.legacy.data;
using game.data.card;
using game.guild;
using game.messages.guild;
using page.equip.hand.model;
using engine.battle.cards.entitydata;
using page.guildpage.model;
using game.data.misc;
using game.network;
using utils.datastorage.descriptors;
using page.guildpage.eventsystem;
using page.tavern.modelviewcontroller;
using page.chatpage.negotiationsystem;
using page.chatpage.chatinterpreter;
using page.map.behavior;
using page.time;
using page.map.shared.mapctrl;
using page.map.shared.mapbackground;
using page.map.shared.regionmapbackground;
using page.map.shared.minimap;
using page.worldmap.elements.flag;
using engine.math;
using game.util.rng;
using objectpool;
using page.map.entity.heroaniminfo;
using page.map.entity.heroaniminfo.armybuilder;
using page.map.regionmap.statemachine;
using page.map.basic.menus;
using page.map.entity.controller;
using page.map.neo;
using page.map.neo.footer;
using engine.metrics;
using page.mainMenu;
using page.map.regionmap.statemachine.decor;
using page.map.regionmap.statemachine.entitycontainer;
using page.map.shared.mapbackground.parallaxbuffer;
using page.map.regionmap.mapadaptor;
using engine.metrics.hud;
using page.map.neo.header;
using engine.metrics.marketing;
using page.map.languagemanager;
using page.map.shared.cutaway;
using page.map.shared.mapbackground.scrollingoption;
using game.nodes;
using game.nodes.recognition;
using engine.core.c25589g;
using page.gadget.giftHighlighting;
using page.guildpage.division.hall;
using page.mainMenu.model;
using page.map.neo.hudbaseelement;
using page.map.neo.statusbar;
using page.map.neo.worldmap;
using page.map.neo.fixedcastle;
using page.map.neo.fixedvilliage;
using page.equip.cardslots;
using page.map.shared.cutaway.cutscenedata;
using page.battle.flow.actions;
using page.battle.flow;
using page.battle.flow.animation;
using page.battle.flow.effects;
using page.battle.flow.preload;
using page.battle.ready;
using page.equip.hand;
using page.battle.injured;
using page.battle.ready.formations;
using page.map.neo.resourcecash;
using page.map.shared.mapbackground.landscapebuffer;
using page.map.shared.minimap.data;
using page.worldmap.modelviewcontroller;
using page.map.neo.fixedvillage;
using page.battle.flow.abilities;
using page.battle.flow.readiness;
using page.puzzle;
using page.puzzle.vfx;
using page.time.ui;
using page.worldmap.mapscroller;
using game.data.mechanics.tutorial;
using game.data.resource.entities;
using game.nodes.entity.servercontract;
using game.nodes.entity;
using game.nodes.entity.equipment;
using game.nodes.entity.hero;
using game.costcaches.toolkit;
using game.nodes.entity.level;
using game.nodes.entity.opandportrait;
using page.map.neo.fixedvillage.verticalportal;
using page.map.neo.fixedvillage.receiveinvite;
using engine.input;
using page.map.neo.backgroundmap;
using page.map.neo.background;
using page.map.neo.footerbar;
using page.map.neo.globalchat;
using page.map.neo.header.heroDetailsFlyout.gui;
using page.map.neo.header.heroDetailsFlyout.signals;
using page.map.regionmap.motion;
using game.data.mechanics.tutorial.observers;
using page.map.regionmap.motion.model;
using page.map.regionmap.statemachine.regions;
using page.map.regionmap.statemachine.selectionbrackets;
using page.map.regionmap.statemachine.shop;
using engine.metrics.hud.heartwrenching;

namespace engine.social
{
	/// <summary>
	/// One client-side record per guild invite, keyed by the server invite id. Building one links
	/// it to its guild through SetInvite and subscribes to friend and guild updates; Remove undoes
	/// both, so every instance that leaves the shared table must go through Remove.
	/// </summary>
	public class RxGuildInvite : EventDispatcher
	{
		public const string CHANGE = "GuildInviteChangeEvent";

		/// <summary>
		/// Shared table of every live invite, keyed by invite id. Counting and lookup walk this
		/// table, so each query costs one pass over all invites.
		/// </summary>
		private static object m_allSeenInvites = _root.Object_fn.Object();

		/// <summary>
		/// Players this client has just sent an invite to and whose invite has not yet come back
		/// from the server. An entry makes IsPlayerInvited true before the server confirms.
		/// </summary>
		private static object m_pendingInvitesByPlayer = _root.Object_fn.Object();

		private static readonly PlayScript.DynamicRuntime.PSGetIndex s_getIndex = new PlayScript.DynamicRuntime.PSGetIndex();

		private static readonly PlayScript.DynamicRuntime.PSSetIndex s_setIndex = new PlayScript.DynamicRuntime.PSSetIndex();

		private game.messages.guild.RxGuild_Invite m_invite;

		private RxGuildData m_guild;

		private RxFriend m_friend;

		/// <summary>
		/// Stays NaN until the constructor copies the server creation time, so a half-built
		/// instance reads as NaN, and as 0 once converted to int.
		/// </summary>
		private double m_created = Double.NaN;

		public RxGuildInvite(game.messages.guild.RxGuild_Invite data)
		{
			if (null == data)
			{
				throw new _root.ArgumentError("data required");
			}
			m_invite = data;
			// The friend and guild must both resolve. Otherwise construction throws after m_invite
			// is set but before any listener is added, and Factory does not catch it.
			m_friend = RxSocial.instance.GetFriendWithRumKey(data.player);
			m_guild = RxGuildData.Request(data.guild);
			if (null == m_friend)
			{
				throw new _root.ArgumentError("guild invite null friend");
			}
			if (m_guild == null)
			{
				throw new _root.ArgumentError("guild invite null guild");
			}
			// Registering with the guild comes before the listeners, so the guild already knows
			// this invite when the first update event fires.
			m_guild.SetInvite(this, true);
			m_created = (double)data.dateCreated;
			m_friend.addEventListener("RxFriend_update", new Action<Event>(OnUpdate));
			m_guild.addEventListener("guild_update", new Action<Event>(OnUpdate));
		}

		public static RxGuildInvite GetInvite(string gukey)
		{
			return gukey != null && PlayScript.Dynamic.hasOwnProperty(m_allSeenInvites, gukey) ? s_getIndex.GetIndexToUntyped(m_allSeenInvites, gukey) as RxGuildInvite : null;
		}

		public static bool IsInvitePendingForPlayer(string player)
		{
			return PlayScript.Dynamic.hasOwnProperty(m_pendingInvitesByPlayer, player) && PlayScript.DynamicRuntime.PSConverter.ToBoolean(s_getIndex.GetIndexToUntyped(m_pendingInvitesByPlayer, player));
		}

		/// <summary>
		/// Skipped when a stored invite already exists for the player, or when the player is the
		/// current user. A self-entry would make IsPlayerInvited true for oneself.
		/// </summary>
		public static void RegisterInviteExpected(string player)
		{
			if (GetInviteForPlayer(player) == null && RxUserCredentials.GetID() != player)
			{
				s_setIndex.SetIndexToBoolean(m_pendingInvitesByPlayer, player, true);
			}
		}

		public static int GetNInvites()
		{
			int result = 0;
			IEnumerator values = PlayScript.Dynamic.GetValueEnumerator(m_allSeenInvites);
			while (values.MoveNext())
			{
				++result;
			}
			return result;
		}

		/// <summary>
		/// Counts only invites for my own guild that concern other players, not the current user.
		/// </summary>
		public static int GetNGuildInvites()
		{
			int result = 0;
			IEnumerator values = PlayScript.Dynamic.GetValueEnumerator(m_allSeenInvites);
			while (values.MoveNext())
			{
				RxGuildInvite i = PlayScript.DynamicRuntime.PSConverter.UntypedToObject(values.Current) as RxGuildInvite;
				if (i != null && i.IsMyGuild() && !i.IsMe())
				{
					++result;
				}
			}
			return result;
		}

		/// <summary>
		/// A negative type returns every invite. Otherwise only invites whose GetInviteType matches
		/// are returned, and that is always 1 or 2.
		/// </summary>
		public static _root.Vector<RxGuildInvite> GetInvitesAsVector(int type)
		{
			_root.Vector<RxGuildInvite> result = new _root.Vector<RxGuildInvite>();
			IEnumerator values = PlayScript.Dynamic.GetValueEnumerator(m_allSeenInvites);
			while (values.MoveNext())
			{
				// A hard cast, unlike the other loops, so a non-invite value in the table throws
				// here instead of being skipped.
				RxGuildInvite invite = (RxGuildInvite)PlayScript.DynamicRuntime.PSConverter.UntypedToObject(values.Current);
				if (type < 0 || type == invite.GetInviteType())
				{
					result.push(invite);
				}
			}
			return result;
		}

		public static bool HasInvites()
		{
			IEnumerator values = PlayScript.Dynamic.GetValueEnumerator(m_allSeenInvites);
			while (values.MoveNext())
			{
				return true;
			}
			return false;
		}

		public static void UnregisterInviteExpected(string player)
		{
			if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(PlayScript.Dynamic.hasOwnProperty(m_pendingInvitesByPlayer, player)))
			{
				PlayScript.Support.Delete(m_pendingInvitesByPlayer, player);
			}
		}

		public static bool IsPlayerInvited(string player)
		{
			RxGuildInvite invite = GetInviteForPlayer(player);
			return IsInvitePendingForPlayer(player) || (invite != null && invite.m_invite.type == 1);
		}

		public static RxGuildInvite GetInviteForPlayer(string player)
		{
			IEnumerator values = PlayScript.Dynamic.GetValueEnumerator(m_allSeenInvites);
			while (values.MoveNext())
			{
				RxGuildInvite i = PlayScript.DynamicRuntime.PSConverter.UntypedToObject(values.Current) as RxGuildInvite;
				if (i != null && i.GetPlayer().GetRumKey() == player)
				{
					return i;
				}
			}
			return null;
		}

		/// <summary>
		/// Removes every stored invite not in toRetain. The keys are copied first, so Remove can
		/// delete entries from the table during the loop.
		/// </summary>
		public static void RetainOnly(_root.Vector<RxGuildInvite> toRetain)
		{
			foreach (string v in RxUtilities.GetKeys(m_allSeenInvites))
			{
				RxGuildInvite id = s_getIndex.GetIndexToReference<RxGuildInvite>(m_allSeenInvites, v);
				if (id != null && toRetain.indexOf(id) < 0)
				{
					id.Remove();
				}
			}
		}

		/// <summary>
		/// Creates or updates the invite for this id. Invites that concern neither the current user
		/// nor my guild are dropped and return null. data is read before its null check, so a null
		/// argument fails on the first line.
		/// </summary>
		public static RxGuildInvite Factory(game.messages.guild.RxGuild_Invite data)
		{
			RxGuildInvite result = GetInvite(data.id);
			bool isNewOrUpdate = false;
			if (result == null && null != data)
			{
				result = new RxGuildInvite(data);
				// A new invite for my guild first removes any earlier invite for the same player,
				// leaving at most one invite from my guild per player.
				RemoveInviteForPlayerHack(result);
				s_setIndex.SetIndexToReference<RxGuildInvite>(m_allSeenInvites, data.id, result);
				isNewOrUpdate = true;
			}
			if (result != null)
			{
				// For an existing invite this compares the stored type with itself, because
				// m_invite still points to the same message object. An update is then reported
				// whenever the id was already known.
				isNewOrUpdate = isNewOrUpdate || (result.m_invite != null && result.m_invite.type == data.type);
				result.m_created = (double)data.dateCreated;
				result.m_invite = data;
				if (IsIrrelevantInvite(result))
				{
					result.Remove();
					result = null;
					isNewOrUpdate = false;
				}
				else
				{
					result.OnUpdate();
				}
			}
			// The invite id is passed where RegisterInviteExpected stores player keys, so only a
			// pending entry stored under this id is cleared.
			UnregisterInviteExpected(data.id);
			// result is null here when the invite was irrelevant, and isNewOrUpdate was set false,
			// so the short-circuit keeps result from being dereferenced.
			if (isNewOrUpdate && result.GetGuild().IsInitialized() && RxGuildManager.instance.hasEventListener("GuildInviteCreated"))
			{
				result.NotifyUIOfInviteCreate();
			}
			return result;
		}

		public virtual void NotifyUIOfInviteCreate()
		{
			if (RxGuildManager.instance.hasEventListener("GuildInviteCreated"))
			{
				RxGuildManager.instance.dispatchEvent(new RxGuildInviteEvent(this, RxGuildInviteEvent.CREATE));
			}
		}

		private static void RemoveInviteForPlayerHack(RxGuildInvite newInvite)
		{
			if (null != newInvite && newInvite.IsMyGuild())
			{
				RemoveInviteForPlayerFromMyGuild(newInvite.m_friend.GetRumKey());
			}
		}

		/**
		* @param playerGukey The GUKEY of the Person that I'm inviting
		*/
		public static bool RemoveInviteForPlayerFromMyGuild(string playerGukey)
		{
			RxGuildInvite fromFriendToGuild = GetInviteForPlayer(playerGukey);
			if (fromFriendToGuild != null && fromFriendToGuild.IsMyGuild())
			{
				fromFriendToGuild.Remove();
				return true;
			}
			return false;
		}

		private static bool IsIrrelevantInvite(RxGuildInvite invite)
		{
			return null == invite || (!invite.IsMe() && !invite.IsMyGuild());
		}

		public virtual int GetInviteType()
		{
			return IsGuildToPlayer() ? 1 : 2;
		}

		/// <summary>
		/// Orders by invite type first, then by creation time, then by ordinal id. The same id
		/// compares as 0; otherwise ties never return 0, so the order is total.
		/// </summary>
		public virtual int Compare(RxGuildInvite other)
		{
			if (other != null)
			{
				int result = GetInviteType() - other.GetInviteType();
				if (result != 0)
				{
					return result;
				}
				if (GetRumKey() == other.GetRumKey())
				{
					return 0;
				}
				// The time difference is truncated to int. For example, two creation times 0.4
				// apart give 0 and fall through to the id comparison.
				result = PlayScript.DynamicRuntime.PSConverter.ToInt(m_created - other.m_created);
				if (result != 0)
				{
					return result;
				}
				return string.CompareOrdinal(GetRumKey(), other.GetRumKey()) < 0 ? -1 : 1;
			}
			return -1;
		}

		public virtual bool IsMe()
		{
			return RxUserCredentials.GetID() == m_friend.GetRumKey();
		}

		public virtual bool IsMyGuild()
		{
			RxGuildData myGuild = RxGuildManager.instance.GetMyGuild();
			return myGuild != null && myGuild.GetRumKey() == m_guild.GetRumKey();
		}

		public virtual string GetUILabel(bool fullName)
		{
			// Shows the player's name when the other side is a player: a guild inviting someone
			// else, or a player asking to join my guild. Otherwise it shows the guild name.
			return (IsGuildToPlayer() && !IsMe()) || (!IsGuildToPlayer() && IsMyGuild()) ? m_friend.GetUILabel(fullName) : m_guild.GetName();
		}

		/*
        * The invite response argument takes a uint, not a bool.
        */
		public virtual void InviteResponse(bool isAccept)
		{
			// Accept maps to 0 and decline to 1, the server's response codes.
			RxGuildInviteManager.instance.InviteResponse(this, isAccept ? 0u : 1u);
		}

		public virtual RxGuildData GetGuild()
		{
			return m_guild;
		}

		public virtual RxFriend GetPlayer()
		{
			return m_friend;
		}

		public virtual int GetDateCreated()
		{
			return PlayScript.DynamicRuntime.PSConverter.ToInt(m_created);
		}

		public virtual string GetDateCreatedString()
		{
			_root.Date date = new _root.Date(m_created);
			return ((_root.Object)date).toString();
		}

		public virtual bool IsGuildToPlayer()
		{
			return m_invite.type == 1;
		}

		public virtual bool WasInviteSentToFriendable()
		{
			if (m_invite.type == 1)
			{
				return RxGuildManager.instance.GetMyGuild() != null && RxGuildManager.instance.GetMyGuild().GetRumKey() == m_guild.GetRumKey();
			}
			return RxUserCredentials.GetID() == m_friend.GetRumKey();
		}

		public virtual string GetRumKey()
		{
			return m_invite.id;
		}

		public virtual string GetPictureUrl(string type = "square")
		{
			return m_guild.GetPictureUrl(type, "square");
		}

		public virtual void Remove()
		{
			m_guild.SetInvite(null, true);
			PlayScript.Support.Delete(m_allSeenInvites, m_invite.id);
			m_friend.removeEventListener("RxFriend_update", new Action<Event>(OnUpdate));
			m_guild.removeEventListener("guild_update", new Action<Event>(OnUpdate));
			if (RxGuildManager.instance.hasEventListener("GuildInviteDestroyed"))
			{
				RxGuildManager.instance.dispatchEvent(new RxGuildInviteEvent(this, RxGuildInviteEvent.DESTROY));
			}
		}

		private void OnUpdate(Event e = null)
		{
			if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(hasEventListener(CHANGE)))
			{
				dispatchEvent(new Event(CHANGE));
			}
		}

		public override string toString()
		{
			// Only type 0 prints "-->". Types 1 and 2 both print "<--".
			return "{id: " + GetRumKey() + " player: " + m_friend.GetUILabel(true) + " " + (m_invite.type == 0 ? "-->" : "<--") + " guild: " + m_guild.GetName() + "}";
		}
	}
}
