using System;
using PlayScript.Dynamic;
using _root;
using _as3;

#if !UNIFIED
	using engine.analytic;
	using game.ui.buffs;
	using game.data.storage.scenario;
	using game.data.storage.battlepetsanalytics;
	using engine.math;
	using game.ui3d.dialogs;
	using game.ui3d.controls;
	using game.data.storage.resourcemap;
	using game.actor.battlepets;
	using game.data.storage.pixiecontent;
	using game.ui.dialogs._RxFullScreenTip_16;
	using game.data.storage.application;
	using game.ui.scripts;
	using engine.social;
	using game.ui3d.guilds;
	using engine.textureatlas;
	using game.data.storage;
	using game.ui;
	using game.ui.scripts._RxApplyDialog_101;
	using game.ui3d.graphics.utils;
	using game.ui.abTest;
	using game.ui.events;
	using engine.resource;
	using game.controllers;
	using game.actor.ui;
	using flash.utils;
	using game.system;
	using engine.tween;
	using game.ui3d.activityHud;
	using game.ui3d.core;
	using game.ui3d.effects;
#endif

#line 1 "game/ui/dialogs/_RxABTestManager.cs"
namespace _AS3_RxABTestManager_855
{
	/** @private **/
	public class TestGroupRecord : _root.Object
	{
		public string m_testGroupName;
		
		/** positive float **/
		public double m_testGroupWeight = Double.NaN;
	}
}
