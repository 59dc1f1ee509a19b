using System;
using ConsoleApplication1;
using PlayScript;
using PlayScript.Expando;
using ProtoBuf;
using haxe.zip;
using com.sessionm.api;
using com.sessionm.@event;
using com.sessionm.ui;
using game.account;
using game.analytics;
using game.asset;
using game.behaviors;
using game.behaviors.enemy;
using game.character;
using game.controllers;
using game.core;
using game.data;
using game.data.ccu;
using game.data.ccu.inventory;
using game.data.ccu.customization;
using game.data.ccu.badges;
using game.debug;
using game.entity;
using game.effects;
using game.effects.decal;
using game.error;
using game.gamespace;
using game.input;
using game.items;
using game.items.artifacts;
using game.items.equipment;
using game.items.weapons;
using game.items.potions;
using game.items.usables;
using game.world;
using game.managers;
using game.messages.account;
using game.messages.gamespace;
using game.messages.items;
using game.messages.xbla;
using game.messages.iap;
using game.messages.version5;
using game.messages.version6;
using game.messages.version7;
using game.messages.version8;
using game.messages.scenario;
using game.messages.payload;
using game.messages.telemetry;
using game.messages.soprano;
using game.messages.ui;
using game.messages.social.v4;
using game.messages;
using game.mission;
using game.payloads;
using game.perception.awareness;
using game.perception.perceiver;
using game.perception.zone;
using game.perception.rangezone;
using game.physics;
using game.scenario;
using game.social.v4;
using game.telemetry;
using game.tracking;
using game.ui.controls;
using game.ui.core;
using game.ui.events;
using game.ui.hud;
using game.ui.log;
using game.ui.screens;
using game.ui.overlays;
using game.ui.transitions;
using game.ui.utils;
using game.ui.widgets;
using game.ui.alerts;
using game.ui.tooltips;
using game.ui3d.core;
using game.ui3d.controls;
using game.ui3d.dialogs;
using game.ui3d.dialogs.alerts;
using game.ui3d.dialogs.event_rewards;
using game.ui3d.dialogs.inventory;
using game.ui3d.dialogs.notifications;
using game.ui3d.dialogs.blacksmith;
using game.ui3d.dialogs.challenges;
using game.ui3d.dialogs.challenges.panel_somethin_new;
using game.ui3d.dialogs.purchases;
using game.ui3d.dialogs.ftux;
using game.ui3d.dialogs.ccu;
using game.ui3d.dialogs.map;
using game.ui3d.dialogs.mission_info;
using game.ui3d.dialogs.resurrectionpanel;
using game.ui3d.dialogs.store;
using game.ui3d.dialogs.store.sales;
using game.ui3d.dialogs.store.important_components;
using game.ui3d.dialogs.sale;
using game.ui3d.dialogs.progress;
using game.ui3d.dialogs.discounts;
using game.ui3d.dialogs.store.reward_boxes;
using game.ui3d.dialogs.store.info;
using game.ui3d.dialogs.store.activity_tracker;
using game.ui3d.dialogs.store.panel_ccu;
using game.ui3d.dialogs.store.loadout_slot;
using game.ui3d.dialogs.store.permanentbonus;
using game.ui3d.dialogs.store.compare;
using game.ui3d.dialogs.store.purchaseconfirm;
using game.ui.allocation_pool;
using game.utils;
using game.playa;
using game.managers.interaction;
using game.perception;
using _root;
using flash.display;
using flash.events;
using flash.geom;
using flash.media;
using engine.core;
using engine.input;
using engine.net;
using game.behaviors.player;
using ScriptCompiler;
using PlayScript.PITest;
using engine.resource;
using engine.utils;
using engine.entity;
using kr.core.effect;
using game.behaviors.usables;
using game.cooking;
using game.cooking.ingredient;
using game.mission.stats;
using game.integration;
using game.items.versions;
using game.perception.signals;
using game.ui3d.dialogs.crafting;
using flash.utils;
using engine.tween;
using game.ui3d.transitions;
using game.ui3d.dialogs.login;
using game.gamespace.zone;
using Parse;
using game.ui.display;
using game.integration.items;
using engine.action;
using game.ui3d.dialogs.login.signup;
using game.ui3d.dialogs.login.login;
using game.ui3d.dialogs.loading;
using game.ui3d.panels;
using flash.text;
using engine.resource.bundle;
using com.equilibriumgames.api;
using Windows.ApplicationModel;
using engine.mobile.input;
using engine.helpers;
using com.amazon.inapp.purchasing;
using com.amazon.device.iap.cpt;
using game.asset.localization;
using com.facebook.samples.ui.login;
using Game;
using com.facebook.samples.ui;
using engine.math;
using game.telemetry.AppsFlyer;
using game.ui.loading;
using Kabam.Platform;
using game.ui3d.animations;
using engine.sound;
using engine.ui;
using game.combat;
using engine.render;
using game.core.state;

namespace game.ui3d.map
{
	/// <summary>
	/// Timed banner naming the current map and its difficulty; it ignores input and hides itself
	/// after a fixed duration.
	/// </summary>
	public class RxMapNameBannerDisplay : RxDialog
	{		
	// ======================================================					
	// members
	// ======================================================
		private string m_mapId;
		private RxBitmap m_difficultyIcon;
		private RxBitmap m_leftBar;
		private RxBitmap m_rightBar;
		private RxBitmap m_background;
		private RxTextLabel m_mapNameLabel;
		private RxTextLabel m_difficultyLabel;
		private RxUI3DElement m_sheen;


	// ======================================================
	// public methods
	// ======================================================
		public RxMapNameBannerDisplay() : base(null)
		{		
			// The banner sits over gameplay, so neither it nor its children may swallow touches.
			mouseEnabled = false;
			mouseChildren = false;
			
			// Hides on its own three seconds after being shown.
			SetAutoHideDuration(3);
		}


		/// <summary>
		/// Caches skin parts by name as the XFL symbol is built; a part the symbol lacks stays
		/// null, and the update code checks for null.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "difficultyIcon")
			{
				m_difficultyIcon = element as RxBitmap;
			}
			else if (name == "leftBar")
			{
				m_leftBar = element as RxBitmap;
				// The left bar reuses the right bar's art, mirrored.
				m_leftBar.SetFlipHorizontal(true);
			}
			else if (name == "rightBar")
			{
				m_rightBar = element as RxBitmap;
			}
			else if (name == "background")
			{
				m_background = element as RxBitmap;
			}
			else if (name == "mapNameLabel")
			{
				m_mapNameLabel = element as RxTextLabel;
			}
			else if (name == "difficultyLabel")
			{
				m_difficultyLabel = element as RxTextLabel;
			}
			else if (name == "sheen")
			{
				m_sheen = element;
			}
		}


		/// <summary>
		/// Picks the banner symbol for the map's difficulty: 2 uses the champion symbol, 1 the
		/// heroic one, and any other value the normal one.
		/// </summary>
		public virtual void SetMapName(string mapId)
		{
			m_mapId = mapId;
			
			int difficulty = RxProgressionManager.GetDifficultyForMap(m_mapId);
			
			string mapName;
			switch (difficulty)
			{
				case 2:
					mapName = "hud/levelBannerChampion";
					break;
				
				case 1:
					mapName = "hud/levelBannerHeroic";
					break;
				
				default:
					mapName = "hud/levelBannerNormal";
					break;
			}

			// Rebuilding from XFL is needed only when the symbol changes; the labels are then
			// filled in OnChildrenCreated. Otherwise the existing parts are updated in place.
			if (mapName != xflSymbolName)
			{
				this.CreateFromXFL("globals", mapName, false, 0, true);
			}
			else
			{
				UpdateDisplayForAssignedMap();
			}			
		}


		protected override void RunShowAnimation()
		{			
			// Fades in from alpha 0 over 0.4 seconds and reports completion so the show sequence
			// can go on.
			engine.tween.Tween.from(this, 0.4, _root.Object_fn.Object(new string[] { "alpha", "onComplete" }, new object[] { 0, new Action(OnShowAnimationComplete) }));
		}		


		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			
			if (success)
			{
				// Labels can only be set once the skin parts exist, so a map assigned before
				// creation is applied here.
				UpdateDisplayForAssignedMap();
			}
		}
		

		/// <summary>
		/// An id that is null, empty or "none" leaves the labels as they are.
		/// </summary>
		private void UpdateDisplayForAssignedMap()
		{
			if (m_mapId == null || m_mapId == string.Empty || m_mapId == "none")
			{
				return;
			}
			
			int difficulty = RxProgressionManager.GetDifficultyForMap(m_mapId);
			
			if (m_mapNameLabel != null)
			{
				// Difficulty 5 hides the map name and still shows the difficulty label.
				if (difficulty == 5)
				{
					m_mapNameLabel.visible = false;
				}
				else
				{
					m_mapNameLabel.visible = true;
					m_mapNameLabel.SetLocaleId(RxUI.GetMapDisplayNameStringId(m_mapId), null);
				}
			}
			
			if (m_difficultyLabel != null)
			{
				// The hub map never shows a difficulty label. The CSV flag defaults to 1 (shown)
				// when the column or row is missing. It is looked up by the current map name, not
				// by m_mapId.
				if (m_mapId == "b01mhub" || RxGlobalAssets.s_levelsCSV.GetMappedInt("showDifficultyBanner", RxMaster.GetMapName(), 1) == 0)
				{
					m_difficultyLabel.visible = false;				
				}
				else
				{
					m_difficultyLabel.visible = true;
					m_difficultyLabel.SetLocaleId(RxStringUtils.GetStringIdForDifficultyLabel(difficulty, true));	
				}
			}
		}
		
		
		/// <summary>
		/// Centred horizontally, 20% down from the top of the stage.
		/// </summary>
		protected override void PositionDialog()
		{
			x = RxUI.stageWidth * 0.5;
			y = RxUI.stageHeight * 0.2;
		}
	}
}
