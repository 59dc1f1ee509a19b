/*
 * Guild emblem button whose emblemOver skin part serves as a hover image: it starts hidden, widens
 * the button to fit it, and appears on roll-over only while the button is not selected.
 */
using PlayScript;
using System;
using _root;

namespace game.ui3d.guilds.controls
{
	public class RxGuildIconButton : game.ui3d.controls.RxButton
	{
		protected  game.ui3d.controls.RxBitmap m_mouseOverImage;

		public RxGuildIconButton() : base(null, null, false, 0u)
		{
		}

		override protected void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (name == "emblemOver")
			{
				m_mouseOverImage = element as game.ui3d.controls.RxBitmap;
				m_mouseOverImage.visible = false;
			}
			else
			{
				// The emblemSelected part is hidden at creation; this class never shows it again.
				if (name == "emblemSelected")
				{
					element.visible = false;
				}
			}
		}

		override protected void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			// Grows the size to at least the hover image's, e.g. a 40x40 button with a 48x44 image
			// becomes 48x44.
			if (success && m_mouseOverImage != null)
			{
				m_width = _root.Math.max(m_width, m_mouseOverImage.width);
				m_height = _root.Math.max(m_height, m_mouseOverImage.height);
			}
		}

		override public void OnMouseRollOver(game.ui3d.core.RxUI3DElement lastObject)
		{
			base.OnMouseRollOver(lastObject);
			if (m_mouseOverImage != null)
			{
				// A selected button keeps its hover image hidden.
				this.m_mouseOverImage.visible = !this._selected;
			}
		}

		override public void OnMouseRollOut(game.ui3d.core.RxUI3DElement newTarget)
		{
			base.OnMouseRollOut(newTarget);
			if (m_mouseOverImage != null)
			{
				this.m_mouseOverImage.visible = false;
			}
		}
	}
}
