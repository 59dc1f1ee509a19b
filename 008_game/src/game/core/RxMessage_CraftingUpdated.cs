/*
 * Message carrying no data, identified only by type 7, eCraftingUpdated.
 */
using engine.core;

namespace game.core
{
	public class RxMessage_CraftingUpdated : game.core.RxMessage
	{
		public override uint type
		{
			get
			{
				return 7u;
			}
		}
	}
}
