/*
 * A grid column header whose arrows show selection and sort direction. The overlay part also sets
 * the button's minimum size.
 */
namespace game.ui3d.controls
{
	using _root;
	using flash.events;
	using flash.text;
	using game.ui3d.core;

	public class RxGridHeaderButton : RxButton
	{
		/// <summary>
		/// The parameters are not used; the base button is built with default arguments.
		/// </summary>
		public RxGridHeaderButton(string label = null, 
									string mode = null, 
									TextFormat textFormat = null, 
									string labelPlacement = null)
				: base(null, null, false, 0U)
		{
			this.SetAutoLayoutLabel(true, false);
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (name == "over")
			{
				this.m_overlay = element as RxBitmap;
				this.m_overlay.visible = false;
			}
			else if (name == "selectedArrowUp")
			{
				this.m_selectedArrowUp = element;
				this.m_selectedArrowUp.visible = false;
			}
			else if (name == "selectedArrowDown")
			{
				this.m_selectedArrowDown = element;
				this.m_selectedArrowDown.visible = false;
			}
		}

		/// <summary>
		/// Grows the button so it is at least as large as the hover overlay.
		/// </summary>
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success && this.m_overlay != null)
			{
				this.m_width = Math.max(this.m_width, this.m_overlay.width);
				this.m_height = Math.max(this.m_height, this.m_overlay.height);
			}
		}

		/// <summary>
		/// Repeated selection alternates the arrows. If the down arrow is hidden, it is shown and
		/// the up arrow is hidden. If it is visible, the up arrow is shown and the down arrow is
		/// hidden, provided an up arrow exists. Deselecting hides both arrows.
		/// </summary>
		public virtual void OnHeaderSelected(bool selected)
		{
			if (selected)
			{
				bool isSelected = this.m_isSelected = 
						this.m_selectedArrowDown != null && this.m_selectedArrowDown.visible;
				if (this.m_selectedArrowDown != null)
				{
					if (this.m_selectedArrowUp != null || isSelected != selected)
					{
						this.m_selectedArrowDown.visible = !isSelected;
					}
				}
				if (this.m_selectedArrowUp != null)
				{
					this.m_selectedArrowUp.visible = isSelected;
				}
			}
			else
			{
				if (this.m_selectedArrowUp != null)
				{
					this.m_selectedArrowUp.visible = false;
				}
				if (this.m_selectedArrowDown != null)
				{
					this.m_selectedArrowDown.visible = false;
				}
			}
			this.m_isSelected = selected;
		}

		private RxBitmap m_overlay;
		private RxUI3DElement m_selectedArrowUp;
		private RxUI3DElement m_selectedArrowDown;
		private bool m_isSelected;
	}
}
