/*
 * A button with an optional "arrow" bitmap skin part whose visibility ShowArrow sets, doing
 * nothing when the skin lacks that part.
 */
namespace game.ui3d.hud
{
	using game.ui3d.controls;

	using System;

	public class RxItemsButton : RxButton
	{
		private RxBitmap m_arrow;

		public RxItemsButton()
			: base(null, null, false, 0u)
		{
		}

		protected override void RegisterSkinParts()
		{
			base.RegisterSkinParts();

			DefineSkinPart("arrow", true, new Action<RxBitmap>((RxBitmap element) =>
			{
				m_arrow = element;
			}));
		}

		public virtual void ShowArrow(bool show)
		{
			if (m_arrow != null)
				m_arrow.visible = show;
		}
	}
}
