/*
 * A list item button that treats its data as an avatar key. It loads the matching icon URL from
 * the avatar manager and shows its background only while selected.
 */
using PlayScript;
using PlayScript.DynamicRuntime;
using game.ui3d.graphics.utils;
using engine.tween;
using engine.tween.easing;
using game.ui.events;
using game.ui3d.core;
using game.ui3d.controls;
using game.managers;

namespace game.ui3d.hud
{
	public class RxAvatarRenderer : RxButton
	{
		public RxAvatarRenderer () : base(null, null, false, 0)
		{
		}
		
		public override void SetData (object data)
		{
			_data = data;
			// Data that is not a string reaches the manager as null.
			var url = RxAvatarManager.instance.GetUrlForAvatar(_data as string);
			this.SetIconUrl(url, false);
		}
		
		protected override void UpdateDisplayState ()
		{
			base.UpdateDisplayState();
			m_background.visible = _selected;
		}
	}
}
