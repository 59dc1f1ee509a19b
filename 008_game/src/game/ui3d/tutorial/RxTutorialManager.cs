using PlayScript;
using _root;
using flash.events;
using game.ui3d.core;

namespace game.ui3d.tutorial
{
	/// <summary>
	/// Singleton event dispatcher for the 3D tutorial system; use the static instance rather than
	/// constructing new managers.
	/// </summary>
	public class RxTutorialManager : EventDispatcher
	{
		public static RxTutorialManager instance
		{
			get 
			{
				return s_instance;
			}
		}

		/**  @private */
		private static RxTutorialManager s_instance = new RxTutorialManager();		
		
		/**
		 *  Constructor.
		 *
		 *  @param target The target object.
		 */
		public RxTutorialManager(IEventDispatcher target = null) : base(target)
		{
		}

		/**
		 *  API for determining if a UI element has been highlighted by the tutorial system.
		 */
		public virtual bool IsElementHighlighted(RxUI3DElement element)
		{
			// Base implementation reports nothing as highlighted; subclasses override this to
			// answer for their own highlights.
			return false;
		}
	}
}
