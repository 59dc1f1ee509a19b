/*
 * Plain record describing one group of an event list: a display name, the header's data, the rows
 * as an RxArrayCollection and an open flag. It has no behaviour; whatever builds or reads it gives
 * the fields their meaning.
 */
using _root;
using engine.asset;
using engine.core;
using engine.localization;
using engine.ui;
using flash.display;
using flash.errors;
using flash.events;
using flash.external;
using flash.filters;
using flash.geom;
using flash.media;
using flash.net;
using flash.printing;
using flash.system;
using flash.text;
using flash.ui;
using flash.utils;
using game.actor;
using game.asset;
using game.localization;
using game.messages;
using game.messages.mission;
using game.network;
using game.scene;
using game.ui.core;
using game.ui.events;
using game.ui.utils;
using game.ui3d.controls;
using game.ui3d.layouts;
using game.mission;
using PlayScript;
using System;
using game.ui.data;


namespace game.ui3d.quest
{	
	public class RxEventListGroupData : _root.Object
	{
		public string groupName;
		
		public object headerData;
		
		public RxArrayCollection viewData;
		
		/// <summary>
		/// Defaults to false, as any C# bool field does.
		/// </summary>
		public bool open;
		
		public RxEventListGroupData() : base()
		{
			return;
		}
	}
}
