/*
 * Shows one player class as a selectable button in the class grid. Skin parts are captured by name
 * as the skin builds them, and `SetData` takes a class id and fills the background, icon, title,
 * description and promotion-level text from it. `OnChildrenCreated` calls `SetData` again so that
 * data given before the skin parts existed is still shown. Rolling the mouse over or out tweens
 * the highlight and the click-to-select label. `SetSelected` plays the selection animation and
 * turns off mouse input on the chosen item, and every tween on these parts is killed on
 * reselection and on removal from the stage.
 */
using System;
using flash.geom;
using PlayScript.DynamicRuntime;
using engine.tween;
using engine.tween.easing;
using game.actor;
using game.core;
using game.ui.utils;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.panels
{

	public class RxClassSelectItem : RxButton
	{
		public RxClassSelectItem () : base(null, null, false, 0)
		{
			this.SetAutoLayoutLabel(false, false);
		}

		protected override void OnSkinPartAdded (string name, RxUI3DElement element)
		{
			// We can perform additional initialization here.
			base.OnSkinPartAdded(name, element);
			if (name == "clickToSelectField")
			{
				this.m_clickToSelectField = element as RxTextLabel;
				// The resting y is recorded here because the rollover tween moves the label to
				// this value plus 10 and the rollout tween returns it here; with a resting y of
				// 40, rollover moves it to 50.
				this.m_initialSelectLabelY = PSConverter.ToInt(this.m_clickToSelectField.y);
				// The label starts hidden and fully transparent, and only the rollover tween fades
				// it in.
				this.m_clickToSelectField.visible = false;
				this.m_clickToSelectField.alpha = 0;
				this.m_clickToSelectField.SetLocaleId("label_tavern_click_to_select");
			}
			else if (name == "selectedField")
			{
				this.m_selectedLabel = element as RxTextLabel;
				this.m_selectedLabel.SetLocaleId("label_selected");
			}
			else if (name == "selectedFieldContainer")
			{
				this.m_selectedFieldContainer = element;
				this.m_selectedFieldContainer.visible = false;
			}
			else if (name == "promoteClassButton")
			{
				this.m_promoteClassButton = element as RxButton;
				this.m_promoteClassButton.name = "promoteClassButton";
				// A click switches the hero to this item's class and then opens the promotion
				// panel.
				this.m_promoteClassButton.SetCallback(() => this.OnPromoteClassButtonClicked());
				this.m_promoteClassButton.SetLocaleId("label_promote_class");
				this.m_promoteClassButton.visible = false; // initially off...
			}
			else if (name == "curPromoLevel")
			{
				this.m_curPromoLevelLabel = element as RxTextLabel; 
				this.m_curPromoLevelLabel.visible = false; // initially off
			}
		}

		private void OnPromoteClassButtonClicked()
		{
			// `_data` holds the class id that `SetData` stored.
			uint id = PSConverter.AsUInt(this._data);
			var hero = RxHeroLocal.FindPlayer();
			if (hero != null)
			{
				hero.SwitchToClass(id);
			}
			// The promotion panel is opened even when no local hero is found.
			Rx3DDialogManager.instance.ShowGamePanel("classPromo");
		}

		protected override void OnChildrenCreated (bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				if (this.m_descriptionField != null)
				{
					this.m_descriptionField.SetMaxLines(3, true);
				}
				// Earlier `SetData` calls skip every skin part that was still null, so running it
				// again here fills the parts now that they exist.
				this.SetData(this._data);
			}
		}

		public override void SetData (object value)
		{
			// The value is stored first so that `OnChildrenCreated` can apply it again.
			this._data = value;
			var playerClass = PSConverter.AsUInt(this._data);

			if (this.m_background != null)
			{
				this.m_background.SetUrl(RxPlayerClassUtils.GetBackgroundImageForClass(playerClass));
			}

			if (this.m_icon != null)
			{
				this.SetIconUrl(RxPlayerClassUtils.GetIconForClass(playerClass));
			}

			if (this.m_labelField != null)
			{
				this.m_labelField.SetLocaleId(RxPlayerClassUtils.GetStringIdForPlayerClassTitle(playerClass));
			}

			if (this.m_descriptionField != null)
			{
				var hero = RxHeroLocal.FindPlayer();
				// Once the tavern tutorial mission is done, the description shows the hero's level
				// in this class instead of the class description text.
				if (hero != null && RxClassSelectionPanel.IsSelectClassMissionComplete())
				{
					// The level goes in as a single-item array of arguments for the locale string.
					this.m_descriptionField.SetLocaleId("label_class_level", _root.Array_fn.Array(new[] { hero.GetLevelForClass(playerClass) }));
				}
				else
				{
					// display normal info for this class
					this.m_descriptionField.SetLocaleId(RxPlayerClassUtils.GetStringIdForPlayerClassDescription(playerClass));
				}
			}

			// Text saying the promotion level...
			if (RxServerVars.instance != null && RxServerVars.instance.GetServerVars() != null &&
				RxServerVars.instance.GetServerVars().classPromotionEnabled != 0u &&
				this.m_curPromoLevelLabel != null)
			{
				// This block runs only when server vars exist and class promotion is on, and
				// otherwise the label keeps the visibility it already had, which starts as hidden.
				var hero = RxHeroLocal.FindPlayer();
				if (hero != null)
				{
					this.m_curPromoLevelLabel.text = "Promotion Level: " + hero.GetPromotionLevelForClass(playerClass); 
					// The text is set even when the label is hidden, and the label shows only
					// after the promotion unlock mission is complete.
					this.m_curPromoLevelLabel.visible = RxClassSelectionPanel.IsClassPromotionMissionComplete();
				}
				else
				{
					m_curPromoLevelLabel.visible = false;
				}
			}
		}

		public override void OnMouseRollOver (RxUI3DElement lastObject)
		{
			base.OnMouseRollOver(lastObject);

			///////////////////////////
			// ANIMATION

			if (this.m_highlight != null)
			{
				// animate highlight
				Tween.killTweensOf(this.m_highlight, true);
				// The highlight jumps straight to 0.2 alpha, and the rollout tween fades it back
				// to 0 over one second.
				this.m_highlight.alpha = 0.2;
			}

			if (this.m_clickToSelectField != null)
			{
				// animate arrows to cycle list and select ...
				Tween.killTweensOf(this.m_clickToSelectField, true);
				// The label fades in and slides 10 pixels down from its resting y over 0.3
				// seconds.
				Tween.to(this.m_clickToSelectField, 0.3, new
					{
						autoAlpha = 1, 
						y = m_initialSelectLabelY + 10, 
						ease = new Func<double, double, double, double, double>(Cubic.easeOut)
					});
			}
		}

		public override void OnMouseRollOut (RxUI3DElement newTarget)
		{
			base.OnMouseRollOut(newTarget);

			///////////////////////////
			// ANIMATION

			if (this.m_highlight != null)
			{
				// animate hilight
				Tween.killTweensOf(this.m_highlight, true);
				// Earlier tweens are killed first so that the rollover and rollout tweens never
				// fight over the same properties.
				Tween.to(this.m_highlight, 1, new
					{
						alpha = 0, 
						ease = new Func<double, double, double, double, double>(Cubic.easeOut)
					});
			}

			if (this.m_clickToSelectField != null)
			{
				// animate arrows to cycle list and select ...
				Tween.killTweensOf(this.m_clickToSelectField, true);
				Tween.to(this.m_clickToSelectField, 0.3, new
					{
						autoAlpha = 0, 
						y = m_initialSelectLabelY, 
						ease = new Func<double, double, double, double, double>(Cubic.easeOut)
					});
			}
		}

		public override void SetSelected(bool value, bool initialSelect = false)
		{
			// Taken before the base call, which updates _selected, so it reflects the real
			// transition.
			bool changed = this._selected != value;
			base.SetSelected(value, initialSelect);

			// kill any tweens first
			this.KillTweens();

			///////////////////////////
			// ANIMATION

			var time = PSConverter.ToNumber(changed && !(initialSelect) ? 0.3 : 0);

			if (value)
			{
				// hide field immediately
				Tween.to(this.m_clickToSelectField, 0, new{autoAlpha = 0});

				if (this.m_selectedFieldContainer != null)
				{
					// highlight container area ...
					Tween.to(this.m_selectedFieldContainer, 0, new
						{
							autoAlpha = 1, 
							scaleX = 4, // SELECTED_LABEL_WIDTH
							scaleY = 3 // SELECTED_LABEL_HEIGHT
						});

					Tween.to(this.m_selectedFieldContainer, time, new
						{
							scaleX = 1,
							scaleY = 1,
							ease = new Func<double, double, double, double, double>(Expo.easeOut)
						});
				}

				// Animate BG
				Tween.from(this.m_background, 0.5, new
					{
						colorMatrixFilter = new {brightness = 2, contrast = 2},
						immediateRender = false,
						ease = new Func<double, double, double, double, double>(Sine.easeOut)
					});

				// looping effect on background
				Tween.to(this.m_background, 0.75, new
					{
						delay = 1,
						repeat = -1,
						yoyo = true,
						colorMatrixFilter = new {brightness = 1.5, contrast = 1.5},
						ease = new Func<double, double, double, double, double>(Linear.easeNone)
					});

			}
			else if (this.m_selectedFieldContainer != null)
			{
				Tween.to(this.m_selectedFieldContainer, time, new
					{
						autoAlpha = 0
					});
			}

			// The selected item ignores the mouse, so it can't be clicked again or show rollover
			// effects until it is deselected.
			this.mouseEnabled = !value;
			this.mouseChildren = !value;
		}

		protected override void UpdateDisplayState()
		{
			if (this.IsMouseDown())
			{
				// Pressing uses the shared brighten transform, and hovering uses this class's own
				// one.
				this.SetColorTransform(RxUIColorUtils.BRIGHTEN_TRANSFORM);
			}
			else if (this.IsMouseOver())
			{
				this.SetColorTransform(RxClassSelectItem.BRIGHTEN_TRANSFORM);
			}
			else
			{
				this.SetColorTransform(null);
			}

			if (this.m_selectedLabel != null)
			{
				// The "selected" label follows the selected state each time the display state
				// updates.
				this.m_selectedLabel.visible = _selected;
			}
		}

		protected override void OnRemovedFromStage ()
		{
			base.OnRemovedFromStage();
			// Killing tweens here stops the endless background pulse once the item leaves the
			// stage.
			KillTweens();
		}

		private void KillTweens()
		{
			if (this.m_highlight != null)
			{
				Tween.killTweensOf(this.m_highlight, true);
			}

			if (this.m_background != null)
			{
				Tween.killTweensOf(this.m_background, true);
			}

			if (this.m_clickToSelectField != null)
			{
				Tween.killTweensOf(this.m_clickToSelectField, true);
			}
		}
		/// <summary>
		/// Scales red, green and blue by 1.1, leaves alpha unchanged and adds no offsets.
		/// </summary>
		public static readonly ColorTransform BRIGHTEN_TRANSFORM = new ColorTransform(1.1, 1.1, 1.1, 1, 0,0,0,0);
		// ANIMATION PROPERTIES

		private int m_initialSelectLabelY;

		// SKIN PARTS
		protected RxTextLabel m_clickToSelectField;
		/// <summary>
		/// Its visibility follows `_selected` in `UpdateDisplayState`.
		/// </summary>
		protected RxTextLabel m_selectedLabel;
		// this container is a fake to make it looked highlighted when
		// this class is selected.  when it is highlighted, we scale it up
		// (to work with the background) then tween it back down.
		protected RxUI3DElement m_selectedFieldContainer;

		protected RxButton m_promoteClassButton;

		// shows text with promotion level
		protected RxTextLabel m_curPromoLevelLabel;
	}
}
