/*
 * Holds one XP bar animation: the target and maximum bar values, the pet level reached when it
 * completes, and a duration that defaults to 0.5.
 */
using System;
using PlayScript;

using engine.asset;
using engine.core;
using engine.sound;
using game.battlepets;
using game.messages.store;
using game.ui;
using game.ui.core;
using game.ui.data;
using game.ui3d;
using game.ui3d.battlepets;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.dialogs;
using game.ui3d.store;
using game.actor;
using flash.display;
using flash.events;

namespace game.ui3d.battlepets
{
	public class XpBarAnimationData: Object
	{
		public int petLevelAtComplete;
		public double targetValue;
		public double maxValue;
		public double duration = 0.5;
	}
}
