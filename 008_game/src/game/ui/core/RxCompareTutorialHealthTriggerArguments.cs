/*
 * Decides whether a tutorial trigger fires by checking each trigger argument in turn and failing
 * on the first one that does not hold. "requirefood" and "requiredrink" need the local hero to
 * have abilities with at least one consumable of that type. Any other argument is a numeric
 * threshold that the event value must not exceed. An empty argument list returns true.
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
	public class RxCompareTutorialHealthTriggerArguments : _root.Object, RxTutorialTriggerCompareFunction
	{
		public RxCompareTutorialHealthTriggerArguments()
		{
		}

		public virtual bool Compare(object eventArgumentIn, _root.Array triggerArguments)
		{
			for (int i = 0; i < triggerArguments.length; ++ i)
			{
				string argument = PSConverter.ToString((object)triggerArguments[i]);
				if (argument == "requirefood")
				{
					if (RxHeroLocal.GetAbilities() == null || (RxHeroLocal.GetAbilities().GetFirstIndexOfConsumableType("food", 1) == -1))
						return false;
	
				}
				else if (argument == "requiredrink")
				{
					if (RxHeroLocal.GetAbilities() == null || (RxHeroLocal.GetAbilities().GetFirstIndexOfConsumableType("drink", 1) == -1))
						return false;
	
				}
				else
				{
					// With argument "50", an event value of 30 passes and 60 fails. A non-numeric
					// argument gives NaN and fails, but a NaN event value passes because NaN >
					// threshold is false.
					double threshold = PSConverter.ToNumber(argument);
					double triggerValue = PSConverter.ToNumber(eventArgumentIn);
					if (double.IsNaN(threshold) || triggerValue > threshold)
						return false;
				}
	
			}
			return true;
		}
		/// <summary>
		/// Shared instance, so callers don't need to create one each time.
		/// </summary>
		public static RxCompareTutorialHealthTriggerArguments instance = new RxCompareTutorialHealthTriggerArguments();
	}
}
