/*
 * A tooltip that, once shown, fades its children out while moving them by a given offset. Both run
 * over the same duration after which the tooltip hides itself.
 */
namespace game.ui3d.controls
{
	using _root;
	using engine.math;
	using engine.tween;
	using game.ui3d.core;

	public class RxFloatingTextTooltip : RxTooltip
	{
		public RxFloatingTextTooltip(RxVector4 offsetVector, double duration, 
																string xflFileName = "tooltips", 
																string symbolName = "basicTooltip", 
																bool preloadBitmaps = false)
				: base(xflFileName, symbolName, preloadBitmaps)
		{
			this.SetAnimationsEnabled(true);
			this.m_velocity = offsetVector;
			this.SetAutoHideDuration(duration);
		}

		/// <summary>
		/// Only the text part is kept, and no part is passed to the base class.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "text")
			{
				this.m_text = element as RxTextLabel;
			}
		}

		public virtual void SetTextLocaleId(string localeId, Array @params = null, bool force = false)
		{
			if (this.m_text != null)
			{
				this.m_text.SetLocaleId(localeId, @params, force);
			}
		}

		/// <summary>
		/// Each child gets two tweens lasting the auto-hide duration: one takes alpha to 0, the
		/// other takes x and y to the offset, given as strings.
		/// </summary>
		protected override void RunShowAnimation()
		{
			this.alpha = 1.0;
			double velX = m_velocity.x;
			double velY = m_velocity.y;
			foreach (RxUI3DElement child in this.m_children)
			{
				Tween.to(child, 
						this.m_autoHideValue, 
						new Object(new string[]{"alpha"}, new object[]{0.0}));
				
				Tween.to(child, 
						this.m_autoHideValue, 
						new Object(new string[]{"x", "y"}, new object[]{Number.toString(velX), Number.toString(velY)}));
			}
		}

		private RxVector4 m_velocity;
		private RxTextLabel m_text;
	}
}
