/*
 * A level-up dialog that runs the usual show animation and then replaces the message with the text
 * for gaining additional levels.
 */
using game.ui3d.hud;
using game.actor;
using game.managers;
using game.ui.core;
using PlayScript;
using PlayScript.DynamicRuntime;
using game.ui.events;
using flash.display;
using flash.events;
using flash.geom;
using flash.media;
using flash.net;
using flash.utils;
using engine.core;
using engine.tween;
using engine.tween.easing;
using game.ui3d.controls;
using game.ui3d.core;


namespace game.ui3d.hud
{		
	public class RxAdditionalSkillLevelUpDialog : RxLevelUpDialog 
	{
		public RxAdditionalSkillLevelUpDialog ()
		{
		}

		protected override void RunShowAnimation ()
		{
			base.RunShowAnimation();
			// Runs after the base call, so this text replaces any message the base step set.
			m_messageField.SetLocaleId("label_level_up_additional_levels");
		}		
	}
}
