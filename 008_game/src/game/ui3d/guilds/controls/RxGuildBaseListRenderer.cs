/*
 * List item button that takes its "over" skin part as the highlight element and starts it hidden.
 */
using PlayScript;
using _root;

using game.ui3d.controls;
using game.ui3d.core;
using engine.core;

namespace game.ui3d.guilds.controls
{
	public class RxGuildBaseListRenderer : RxButton
	{
		public RxGuildBaseListRenderer()
		{
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if(name == "over")
			{
				m_highlight = element;
				m_highlight.visible = false;
			}
		}
	}
}
