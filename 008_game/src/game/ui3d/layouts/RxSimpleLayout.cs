/*
 * Uses RxLayoutBase behaviour unchanged and adds nothing of its own.
 */
using PlayScript;
using PlayScript.Expando;
using _root;

namespace game.ui3d.layouts
{
	public partial class RxSimpleLayout : RxLayoutBase
	{
		public RxSimpleLayout() : base()
		{
		}
	}
}
