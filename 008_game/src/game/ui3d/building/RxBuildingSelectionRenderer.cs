/*
 * Draws one cell of a building-selection list from a building instance id, showing the worker
 * portrait, description, level, upgrade indicator and lock state. SetData stores the id and calls
 * UpdateDisplay, which asks the building manager whether that building exists. An existing
 * building gets its level, colour and enabled state. A missing one is drawn in black and white,
 * disabled, with a lock icon, and gets an unlock tooltip when it has exactly one other-building
 * requirement. While a building upgrades, a looping tween timeline moves and fades the upgrade
 * indicator.
 */
using _root;
using engine.core;
using engine.math;
using engine.tween;
using game.building;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.graphics.utils;
using PlayScript.DynamicRuntime;
using System;

namespace game.ui3d.building
{
	public class RxBuildingSelectionRenderer : RxButton
	{
		protected RxTextLabel m_descriptionLabel;

		protected RxTextLabel m_levelLabel;

		protected RxBitmap m_portrait;

		protected RxBitmap m_lockedIcon;

		protected RxBitmap m_frame;

		protected RxBitmap m_disabledLayer;

		protected RxBitmap m_upgradingIndicator;

		private string m_buildingInstanceId;
		/// <summary>
		/// In hit-test-only mode the cell gets no mouse filters.
		/// </summary>
		protected bool m_hitTestOnlyMode;

		/// <summary>
		/// Captured when the skin part arrives, before any tween moves the indicator, so each loop
		/// restarts from the designed position.
		/// </summary>
		private RxVector4 m_initialUpgradingIndicatorPosition;

		/// <summary>
		/// Only the timeline stored here may restart the loop when it completes.
		/// </summary>
		private Timeline m_upgradingTimeline;

		public RxBuildingSelectionRenderer(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (name == "descriptionLabel")
			{
				this.m_descriptionLabel = element as RxTextLabel;
			}
			else if (name == "levelLabel")
			{
				this.m_levelLabel = element as RxTextLabel;
			}
			else if (name == "portrait")
			{
				this.m_portrait = element as RxBitmap;
			}
			else if (name == "lockedIcon")
			{
				this.m_lockedIcon = element as RxBitmap;
			}
			else if (name == "frame")
			{
				this.m_frame = element as RxBitmap;
			}
			else if (name == "upgradingIndicator")
			{
				this.m_upgradingIndicator = element as RxBitmap;
				// Hidden at first so that UpdateDisplay sees a change from hidden to visible and
				// starts the animation.
				this.m_upgradingIndicator.visible = false;
				this.m_initialUpgradingIndicatorPosition = new RxVector4(this.m_upgradingIndicator.x, this.m_upgradingIndicator.y, 0.0, 0.0);
			}
			else if (name == "disabledLayer")
			{
				this.m_disabledLayer = element as RxBitmap;
			}
		}

		public override void SetData(object value)
		{
			this._data = value;
			// A value that is not a string becomes a null id.
			this.m_buildingInstanceId = value as string;
			this.UpdateDisplay();
		}

		private void AnimateUpgradingIndicator()
		{
			Timeline timeline = null;
			// The onComplete closure compares the finished timeline with the current one. An older
			// timeline that completes after a newer one has started therefore does not start a
			// second loop.
			timeline = new Timeline(Object_fn.Object(new string[] { "onComplete" }, new object[] { new Action(() => { if (timeline == this.m_upgradingTimeline) { this.ResetAnimateUpgradingIndicator(); } }) }));
			this.m_upgradingTimeline = timeline;
			// One pass lasts 1.3 seconds: 0.5 s moving y and fading to alpha 0, then 0.8 s holding
			// alpha at 0, after which the reset starts the next pass.
			timeline.append(Tween.to(this.m_upgradingIndicator, 0.5, Object_fn.Object(new string[] { "y", "alpha" }, new object[] { "-49", 0 })));
			timeline.append(Tween.to(this.m_upgradingIndicator, 0.8, Object_fn.Object(new string[] { "alpha" }, new object[] { 0 })));
			timeline.play();
		}

		private void ResetAnimateUpgradingIndicator()
		{
			// Restores full alpha and the captured position, then starts a new timeline, which is
			// what makes the animation repeat.
			this.m_upgradingIndicator.alpha = 1.0;
			this.m_upgradingIndicator.x = this.m_initialUpgradingIndicatorPosition.x;
			this.m_upgradingIndicator.y = this.m_initialUpgradingIndicatorPosition.y;
			this.AnimateUpgradingIndicator();
		}

		public virtual void UpdateDisplay()
		{
			if (this.m_childrenCreated)
			{
				// A null or empty id skips every content update, but the display state is still
				// invalidated below.
				if (PSConverter.ToBoolean(this.m_buildingInstanceId))
				{
					this.RemoveAllColorMatrices();
					RxBuilding rxBuilding = RxBuildingManager.instance.GetBuildingWithId(this.m_buildingInstanceId);
					string buildingType = RxBuildingManager.GetBuildingTypeForInstanceId(this.m_buildingInstanceId);
					// A building that is not built yet uses level 1, so the locale id and portrait
					// lookups still get a level.
					double level = PSConverter.ToNumber((rxBuilding != null) ? (object)rxBuilding.GetLevel() : (object)1);
					if ((object)this.m_descriptionLabel != null)
					{
						this.m_descriptionLabel.SetLocaleId(RxBuilding.GetBuildingWorkerLocaleIdForTypeAndLevel(buildingType, level), null, false);
					}
					if ((object)this.m_levelLabel != null)
					{
						// The level label is hidden for a missing building, although its text is
						// still set to the fallback level.
						this.m_levelLabel.visible = ((object)rxBuilding != null);
						this.m_levelLabel.SetTextToFormattedInt(PSConverter.ToInt(level), false, -1, null);
					}
					if ((object)this.m_portrait != null)
					{
						// Colour matrices are cleared first so that a reused cell which showed a
						// missing building loses its black and white filter.
						this.m_portrait.RemoveAllColorMatrices();
						this.m_portrait.SetUrl(RxBuilding.GetBuildingWorkerPortraitURLForTypeAndLevel(buildingType, level, true), false);
						if (rxBuilding == null)
						{
							this.m_portrait.AddColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
						}
					}
					if ((object)this.m_frame != null)
					{
						this.m_frame.RemoveAllColorMatrices();
						if (rxBuilding == null)
						{
							this.m_frame.AddColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
						}
					}
					if ((object)this.m_background != null)
					{
						this.m_background.RemoveAllColorMatrices();
						if (rxBuilding == null)
						{
							this.m_background.AddColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
						}
					}
					if ((object)this.m_disabledLayer != null)
					{
						this.m_disabledLayer.visible = (rxBuilding == null);
					}
					this.SetEnabled(rxBuilding != null, false);
					// Mouse-down filters need an existing building, while mouse-over filters
					// depend only on the hit-test mode.
					this.SetApplyMouseDownFilters(rxBuilding != null && !this.m_hitTestOnlyMode);
					this.SetApplyMouseOverFilters(!this.m_hitTestOnlyMode);
					if ((object)this.m_lockedIcon != null)
					{
						this.m_lockedIcon.visible = (rxBuilding == null);
					}
					if (rxBuilding == null)
					{
						Vector<RxBuildingRequirement> otherBuildingRequirementsToUnlock = RxBuildingManager.instance.GetOtherBuildingRequirementsToUnlock(this.m_buildingInstanceId);
						// The unlock tooltip is only set when there is exactly one other-building
						// requirement. With none or several, no tooltip is set here. The title is
						// looked up by instance id, so a required building not built yet has one.
						if (otherBuildingRequirementsToUnlock != null && otherBuildingRequirementsToUnlock.length == 1)
						{
							RxBuildingRequirement rxBuildingRequirement = otherBuildingRequirementsToUnlock[0];
							object tooltipData = Object_fn.Object(new string[] { "titleId", "titleParams" }, new object[]
							{
								"building_tooltip_unlocksAtBuildingAtLevel",
								Array_fn.Array((object)new object[] { RxBuildingManager.GetBuildingTitleLocaleIdForInstanceId(rxBuildingRequirement.GetInstanceId()), rxBuildingRequirement.GetLevel() })
							});
							this.SetTooltip(tooltipData, "right", null, null, null, null, -1, 0.0, (uint)(RxTarget.IsMobile() ? 1 : 0));
						}
					}
					if ((object)this.m_upgradingIndicator != null)
					{
						// The animation only starts when the indicator goes from hidden to
						// visible. Only the newest timeline restarts itself, so loops do not stack
						// when the display refreshes again.
						bool wasHidden = false;
						if (!this.m_upgradingIndicator.visible)
						{
							wasHidden = true;
						}
						this.m_upgradingIndicator.visible = (rxBuilding != null && rxBuilding.IsBuildingUpgrading());
						if (wasHidden && this.m_upgradingIndicator.visible)
						{
							// Any tweens still running on the indicator are killed first so the
							// new timeline starts from a clean state.
							Tween.killChildTweensOf(this.m_upgradingIndicator, false);
							this.AnimateUpgradingIndicator();
						}
					}
				}
				this.InvalidateDisplayState();
			}
		}
	}
}
