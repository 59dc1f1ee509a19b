using PlayScript.Dynamic;
using _root;
using _as3;

#if !UNIFIED
	using game.actor.group;
	using engine.wf;
	using _as3;
	using engine.tween;
	using game.data.storage.battlepetsanalytics;
	using engine.math;
	using game.ui.events;
	using game.data.model;
	using game.data.storage.pixiecontent;
	using game.ui3d.graphics.utils;
	using game.ui3d.controls;
	using game.actor.ui.facebook;
	using game.data.storage.application;
	using game.ui.welcomescreen._RxNetworkError_69;
	using engine.analytic;
	using game.ui3d.util;
	using game.data.storage;
	using engine.assetloader;
	using game.ui.welcomescreen;
	using game.ui3d.dialogs;
	using dragonbox.storage;
	using game.actor;
	using game.controllers;
	using flash.utils;
	using game.net;
	using game.utility;
	using engine.social;
	using game.system;
	using game.ui3d.core;
	using game.ui3d.lightingsystem;
#endif

#line 1 "game/ui3d/welcomescreen/RxWelcomeScreen.cs"
namespace _AS3_RxWelcomeScreen_1139
{
	/** @private **/
	public class RegionData : RxUI3DElement
	{
		public string regionId;
		public string localeId;
		
		public RegionData(string regionId, string localeId)
		{
			this.regionId = regionId;
			this.localeId = localeId;
		}
	}
}
