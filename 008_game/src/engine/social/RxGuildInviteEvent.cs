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
	/// Sent on RxGuildManager when an invite is created or destroyed. It carries the invite itself,
	/// so a listener can read it even after Remove has taken it out of the table.
	/// </summary>
	public class RxGuildInviteEvent : Event
	{
		public const string CREATE = "GuildInviteCreated";

		public const string DESTROY = "GuildInviteDestroyed";

		private RxGuildInvite m_invite;

		/// <summary>
		/// invite and type must both be present; a null for either throws ArgumentError before the
		/// base event is useful. bubbles and cancelable default to false, because the event goes
		/// straight to RxGuildManager and nothing cancels it.
		/// </summary>
		public RxGuildInviteEvent(RxGuildInvite invite, string type, bool bubbles = false, bool cancelable = false) : base (type, bubbles, cancelable)
		{
			if (null == invite || null == type)
			{
				throw new _root.ArgumentError("invite and type requred");
			}
			m_invite = invite;
		}

		/// <summary>
		/// Returns the invite given at construction. It is never null, because the constructor
		/// rejects null.
		/// </summary>
		public virtual RxGuildInvite GetInvite()
		{
			return m_invite;
		}
	}
}
