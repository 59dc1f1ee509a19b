/*
 * Defines the two string values that name a button's mode, so code can compare against named
 * constants instead of repeating literals.
 */
using System;
using PlayScript;

using PlayScript.DynamicRuntime;
using _root;
using engine;
using engine.loader;
using engine.core;
using engine.sound;
using engine.asset;
using engine.graphics;
using engine.math;
using engine.ui;
using engine.graphics.resources;
using engine.graphics.lighting;
using engine.graphics.camera;
using game;
using game.core;
using game.actor;
using game.asset;
using game.graphics;
using game.graphics.vfx;
using game.network;
using game.scene;
using game.ui;
using game.ui3d;
using game.ui3d.controls;
using flash.utils;
using flash.system;
using flash.html;
using flash.errors;
using flash.ui;
using flash.text;
using flash.events;
using flash.geom;
using flash.net;

namespace game.ui.core
{
	public class RxButtonModeConstants : _root.Object
	{
		/// <summary>
		/// Plain lowercase strings, so comparisons against them are exact and case-sensitive.
		/// </summary>
		public const string NORMAL = "normal";
		public const string TOGGLE = "toggle";
	}
}
