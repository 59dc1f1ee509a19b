/*
 * Keeps one shared Stage reference in a static field that any caller can read or replace.
 */
using PlayScript;
using _root;
using flash.display;
namespace engine.core
{
	public class RxStage : _root.Object
	{
		private static Stage s_stage;

		[Inline]
		public static Stage stage
		{
			[Inline]
			get
			{
				return s_stage;
			}
			set
			{
				s_stage = value;
			}
		}
	}
}
