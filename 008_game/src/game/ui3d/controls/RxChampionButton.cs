/*
 * Shows a champion as a clickable button that switches between an active look and a locked look,
 * with an optional countdown until it unlocks. Skin parts are caught by name in OnSkinPartAdded,
 * and most of them start hidden. SetIsActive later shows or hides them as a group and toggles
 * whether the button is enabled. When the locked detail is shown, the unlock time is stored in
 * m_baseTime, and UpdateTimeLabel turns the gap between it and RxDate.Now into a localized
 * duration. The label only changes when UpdateTimeLabel runs, so it needs repeated calls to count
 * down. SetIsIconActive separately dims or restores the icon through a zero-length tween of filter
 * values.
 */
using System;

namespace game.ui3d.controls
{
	public class RxChampionButton : RxButton
	{
		/// <summary>
		/// Holds the last tween started by SetIsIconActive.
		/// </summary>
		private engine.tween.Tween m_inactiveAnimation;

		/// <summary>
		/// Unlock time in the same units as RxDate.Now, which UpdateTimeLabel treats as
		/// milliseconds. It stays NaN until SetIsActive is called with inactive detail.
		/// </summary>
		private double m_baseTime = double.NaN;

		/// <summary>
		/// Whether the icon currently has its normal look. SetIsIconActive compares against this
		/// and only starts a tween when the requested state differs.
		/// </summary>
		private bool m_iconIsVisible = true;

		protected RxBitmap m_jewel;

		protected RxBitmap m_lockedIcon;

		protected game.ui3d.core.RxUI3DElement m_timeInset;

		protected game.ui3d.core.RxUI3DElement m_timeTilPlay;

		protected RxTextLabel m_timeLabel;

		protected game.ui3d.core.RxUI3DElement m_nodeSelected;

		/// <summary>
		/// Passes no skin file or symbol to the base. Children do not take mouse events, so the
		/// button itself is the hit target, and the mouse-over filter is off.
		/// </summary>
		public RxChampionButton() : base(null, null, false, 0u)
		{
			this.m_rollOverCursor = "interactive";
			this.m_cursorPriority = 1;
			this.m_applyMouseOverFilter = false;
			this.mouseChildren = false;
		}

		/// <summary>
		/// Parts named here are kept by this class and, apart from the jewel, start hidden until
		/// SetIsActive or SetChampionSelected shows them. Any other name goes to the base handler.
		/// </summary>
		protected override void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element)
		{
			if (name == "lockedIcon")
			{
				this.m_lockedIcon = (element as RxBitmap);
				this.m_lockedIcon.visible = false;
			}
			else if (name == "timeInset")
			{
				this.m_timeInset = element;
				this.m_timeInset.visible = false;
			}
			else if (name == "timeTilPlay")
			{
				this.m_timeTilPlay = element;
				this.m_timeTilPlay.visible = false;
			}
			else if (name == "timeLabel")
			{
				this.m_timeLabel = (element as RxTextLabel);
				this.m_timeLabel.visible = false;
			}
			else if (name == "nodeSelected")
			{
				this.m_nodeSelected = element;
				this.m_nodeSelected.visible = false;
			}
			else if (name == "jewel")
			{
				this.m_jewel = (element as RxBitmap);
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			// Reapplies the stored data once the skin parts exist, so data set before creation
			// reaches them.
			this.SetData(this._data);
		}

		protected override void CleanUpSkinParts()
		{
		}

		public virtual void SetChampionSelected(bool isSelected)
		{
			// Requires the nodeSelected skin part to have been found.
			this.m_nodeSelected.visible = isSelected;
		}

		public virtual void SetIsActive(bool isActive, bool showInactiveDetail, double baseTime)
		{
			// Active shows the icon, hides the lock and timer parts and enables the button.
			// Inactive hides the icon, shows the lock and disables the button. Only with
			// showInactiveDetail are the timer parts shown and baseTime stored. An inactive call
			// without detail leaves m_baseTime and the earlier timer visibility as they were.
			if (isActive)
			{
				if (this.m_icon != null)
				{
					this.m_icon.visible = true;
				}
				if (this.m_lockedIcon != null)
				{
					this.m_lockedIcon.visible = false;
				}
				if (this.m_timeInset != null)
				{
					this.m_timeInset.visible = false;
				}
				if (this.m_timeTilPlay != null)
				{
					this.m_timeTilPlay.visible = false;
				}
				if (this.m_timeLabel != null)
				{
					this.m_timeLabel.visible = false;
				}
				this.enabled = true;
			}
			else
			{
				if (this.m_icon != null)
				{
					this.m_icon.visible = false;
				}
				if (this.m_lockedIcon != null)
				{
					this.m_lockedIcon.visible = true;
				}
				if (showInactiveDetail)
				{
					if (this.m_timeInset != null)
					{
						this.m_timeInset.visible = true;
					}
					if (this.m_timeTilPlay != null)
					{
						this.m_timeTilPlay.visible = true;
					}
					if (this.m_timeLabel != null)
					{
						this.m_timeLabel.visible = true;
					}
					// The label must already be visible here, because UpdateTimeLabel skips a
					// hidden label.
					this.m_baseTime = baseTime;
					this.UpdateTimeLabel();
				}
				this.enabled = false;
			}
		}

		public virtual void SetJewelUrl(string url)
		{
			// A null or empty URL or a missing jewel part is ignored, and the jewel keeps its
			// previous image.
			if (url != "" && url != null && this.m_jewel != null)
			{
				this.m_jewel.SetUrl(url, false);
			}
		}

		public virtual void UpdateTimeLabel()
		{
			if (this.m_timeLabel != null && this.m_timeLabel.visible)
			{
				// Divides the millisecond gap by 1000 to get seconds; e.g. a base time 90500 ahead
				// of now gives 90.5.
				double secondsLeft = (this.m_baseTime - engine.core.RxDate.Now(true)) / 1000.0;
				// An unlock time already passed is clamped to zero, so the label never shows a
				// negative duration.
				if (secondsLeft < 0.0)
				{
					secondsLeft = 0.0;
				}
				// The seconds are converted to an int before formatting, so fractions are not
				// shown.
				string str = engine.localization.RxLocalizedDate.ConvertSecondsToString(PlayScript.DynamicRuntime.PSConverter.ToInt(secondsLeft), 100, false);
				// The formatted duration is the only parameter passed to the locale string.
				this.m_timeLabel.SetLocaleId("label_emma_unlock_time_remaining", _root.Array_fn.Array((object)new string[]
				{
					str
				}), false);
			}
		}

		public virtual void SetIsIconActive(bool isIconActive)
		{
			RxBitmap bxo = this.m_icon;
			if (bxo != null)
			{
				// Going inactive dims and desaturates the icon, adds a tint and an inner shadow.
				// Going active returns brightness, contrast and saturation to 1 and zeroes the
				// tint amount, shadow strength and blur. Repeating the current state does nothing.
				if (!isIconActive && this.m_iconIsVisible)
				{
					// A duration of 0 applies the values at once.
					this.m_inactiveAnimation = engine.tween.Tween.to(bxo, 0.0, _root.Object_fn.Object(new string[]
					{
						"colorMatrixFilter",
						"colorTransform",
						"dropShadowFilter"
					}, new object[]
					{
						_root.Object_fn.Object(new string[]
						{
							"brightness",
							"contrast",
							"saturation"
						}, new object[]
						{
							0.2,
							0.6,
							0
						}),
						_root.Object_fn.Object(new string[]
						{
							"tint",
							"tintAmount"
						}, new object[]
						{
							6697728,
							0.1
						}),
						_root.Object_fn.Object(new string[]
						{
							"inner",
							"color",
							"strength",
							"blurX",
							"blurY",
							"angle"
						}, new object[]
						{
							true,
							0,
							1,
							50,
							50,
							90
						})
					}));
				}
				else if (isIconActive && !this.m_iconIsVisible)
				{
					this.m_inactiveAnimation = engine.tween.Tween.to(bxo, 0.0, _root.Object_fn.Object(new string[]
					{
						"colorMatrixFilter",
						"colorTransform",
						"dropShadowFilter"
					}, new object[]
					{
						_root.Object_fn.Object(new string[]
						{
							"brightness",
							"contrast",
							"saturation"
						}, new object[]
						{
							1,
							1,
							1
						}),
						_root.Object_fn.Object(new string[]
						{
							"tint",
							"tintAmount"
						}, new object[]
						{
							6697728,
							0
						}),
						_root.Object_fn.Object(new string[]
						{
							"inner",
							"color",
							"strength",
							"blurX",
							"blurY",
							"angle"
						}, new object[]
						{
							true,
							0,
							0,
							0,
							0,
							90
						})
					}));
				}
				this.m_iconIsVisible = isIconActive;
			}
		}
	}
}
