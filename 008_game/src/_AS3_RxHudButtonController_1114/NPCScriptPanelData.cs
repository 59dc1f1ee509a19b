using System;
using PlayScript.Dynamic;
using flash.utils;
using PlayScript;
using _root;
using _as3;

#if !UNIFIED
	using game.data.model;
	using game.ui.dialogs._CommunityNews_72;
	using game.data.storage.pixiecontent;
	using game.ui3d.controls;
	using game.ui.wallet._RxWalletDialog_78;
	using engine.network;
	using game.data.storage;
	using game.actor.dialog;
	using game.controllers;
	using game.data.storage.factions;
	using game.data.storage.leaderboard;
	using game.data.storage.application;
	using game.ui3d.effects.constants;
	using _as3;
	using game.main;
	using game.net;
	using game.ui.scripts;
	using engine.social;
	using game.ui;
	using game.ui.scripts._RxApplyDialog_101;
	using engine.resource;
	using game.system;
	using game.ui3d.activityHud;
	using game.ui.activityalerts;
	using dragonbox;
	using game.ui.navigation;
	using game.ui.dialogs;
	using game.ui3d.core;
	using game.ui.dialogs._game_Privacy_107;
#endif

#line 1 "game/ui3d/hud/RxHudButtonController.cs"
namespace _AS3_RxHudButtonController_1114
{
	/** @private **/
	public class NPCScriptPanelData : _root.Object
	{
		public string scriptName;
		public string successSequence;
		
		public NPCScriptPanelData(string scriptName = null, string successSequence = null)
		{
			this.scriptName = scriptName;
			this.successSequence = successSequence;
		}
	}
}
