/*
 * Shows a countdown to the current raid's completion in a dialog that takes no mouse input. While
 * it is on stage it sits in the update queue and, on each visible frame, reads the completion time
 * from the battle pets manager and formats the remaining seconds, or shows "--" once the time has
 * passed.
 */
using PlayScript;
using PlayScript.Expando;
using PlayScript.DynamicRuntime;
namespace game.ui3d.battlepets
{
	using game.asset;
	using game.battlepets;
	using game.ui3d.core;
	using game.ui3d.events;
	using game.ui3d;
	using game.ui3d.controls;
	using engine.core;
	using engine.localization;
using flash.display;
using flash.errors;
using flash.events;
using flash.filters;
using flash.geom;
using flash.media;
using flash.net;
using flash.net.drm;
using flash.system;
using flash.text;
using flash.ui;
using flash.utils;

	
	public class RxBattlePetsRaidTimer : RxDialog
	{
		private RxTextLabel		m_timerLabel;
		private RxUI3DElement	m_background;
		
		public RxBattlePetsRaidTimer(string xflFileName = null, string xflSymbolName = null)
			: base(xflFileName, xflSymbolName)
		{
			// Neither the dialog nor its children take mouse input.
			mouseEnabled = false;
			mouseChildren = false;
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "timerLabel")
			{
				m_timerLabel = element as RxTextLabel;
				// "--" is shown until the first update fills the time.
				m_timerLabel.text = "--";
			}
			else if (name == "background")
			{
				m_background = element;
			}
		}
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			AddToUpdateQueue();
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RemoveFromUpdateQueue();
		}
		
		public virtual void UpdateTimer()
		{
			if (m_timerLabel != null)
			{
				double now = RxDate.Now(false);
				// The completion time is compared with RxDate.Now, so both are in milliseconds.
				double raidCompleteAt = RxBattlePetsManager.instance.GetCurrentRaidCompleteAt();
				double timeLeft = (double)(raidCompleteAt - now);
				if (timeLeft > 0)
				{
					double seconds = timeLeft / 1000.0;
					m_timerLabel.text = RxLocalizedDate.SecondsToLocalizedTimeString(PSConverter.ToUInt(seconds));
				}
				else
				{
					m_timerLabel.text = "--";
				}
			}
		}
		
		public override void Update(double deltaTime)
		{
			// Hidden timers skip the work but stay in the update queue.
			if (visible)
			{
				UpdateTimer();
			}
		}
	}
}
