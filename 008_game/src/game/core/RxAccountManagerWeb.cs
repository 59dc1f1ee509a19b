/*
 * Web account manager that forwards FB permission requests to RxExternalInterface. The permission
 * list arrives asynchronously and replaces m_fbPermissions, so HasFBPublishPermissions returns
 * false until that callback has run.
 */
using PlayScript;
using _root;

using PlayScript.DynamicRuntime;
using System;
using flash.display;
using flash.events;
using flash.geom;
using flash.net;
using flash.text;
using flash.utils;
using game.messages.store;
using game.messages.telemetry;
using game.store;
using game.asset;
using game.ui.core;
using game.ui3d.classpromotion;
using game.messages.simulation;
using game.messages.inventory;
using game.messages.abilities;
using game.ui;
using game.core;
using flash.system;
using flash.errors;
using flash.accessibility;
using flash.printing;
using game.network;
using game.actor;

namespace game.core
{
    public class RxAccountManagerWeb : RxAccountManager
	{
		public RxAccountManagerWeb() : base()
		{
		}
		
		public override void RequestFBPublishPermissions(Delegate callback)
		{
			RxExternalInterface.requestFbPublishPermission(callback);
		}
		
		public override void RequestFBPermissions()
		{
			RxExternalInterface.GetFBPermissions(((Action<_root.Array,string>)((_root.Array permissions, string error) =>
			{
				// The whole array is replaced, not merged, so the field holds only the latest
				// permission list.
				this.m_fbPermissions = permissions;
			})));
		}
		
	}
}
