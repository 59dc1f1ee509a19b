/*
 * Automation hooks with no behavior: every query returns false, and initialization and toggling do
 * nothing, so callers always see automation as off.
 */
using PlayScript;
using PlayScript.DynamicRuntime;
using flash.display;



using _root;
using engine.core;
using game.actor;
using game.core;

namespace game.scene {
	public class RxAutomated : RxEntity {
		/// <summary>
		/// Static slot for a shared instance; nothing in this class assigns it.
		/// </summary>
		static public RxAutomated instance;

		public RxAutomated():base(0, 0, null, 0x808080) {


		}

		static public void Initialize (Stage stage) {}

		static public bool IsAutomated () {
			return false;
		}

		static public bool IsGameplayAutomated () {
			return false;
		}

		static public void ToggleGameplayAutomated () {

		}

		static public bool IsRenderAutomated () {
			return false;
		}
	}
}
