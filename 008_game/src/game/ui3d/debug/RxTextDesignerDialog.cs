/*
 * A debug dialog for designing 3D text layers and their smoothing factors. Skin parts arrive
 * through OnSkinPartAdded, and each control is wired to a focus-out or click handler. That handler
 * parses the control's text and pushes the value into the Rx3DTextTestPanel's selected text field.
 * Going the other way, selecting a row in the layers grid reads every value back from the panel
 * into the inputs. The smoothing field and scroller are kept in step through a linear 0–0.6 to
 * 0–1000 mapping, and each smoothing change is also written into RxTextLabel's global table for
 * the current font type and size. Reset seeds the defaults each time the dialog is added to the
 * stage.
 */
using System;
using engine.asset;
using engine.core;
using flash.display;
using flash.events;
using flash.geom;
using game.asset;
using game.core;
using game.ui;
using game.ui.data;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using PlayScript;
using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using _root;
using Number = _root.Number;

namespace game.ui3d.debug
{
	public class RxTextDesignerDialog : RxPanel
	{
		private const double SMOOTHING_MIN = 0.0;
		/// <summary>
		/// Smoothing values from 0 up to SMOOTHING_MAX map linearly onto scroller positions 0 to
		/// SMOOTHING_STEPPER_MAX, so position 500 gives 0.3.
		/// </summary>
		private const double SMOOTHING_MAX = 0.6;
		private const int SMOOTHING_STEPPER_MAX = 1000;
		private Rx3DTextTestPanel m_textTestPanel;
		private RxButton m_addTextFieldButton;
		private RxButton m_removeTextFieldButton;
		private RxDataGrid m_layersGrid;
		private RxDropdownMenu m_fontDropdown;
		private RxTextInput m_fontSizeField;
		private RxTextInput m_fontColorField;
		private RxTextInput m_xPosField;
		private RxTextInput m_yPosField;
		private RxTextInput m_glowStrengthField;
		private RxTextInput m_glowColorField;
		private RxToggleButton m_glowIsOutlineToggleButton;
		private RxTextInput m_shadowBlurField;
		private RxTextInput m_shadowColorField;
		private RxTextInput m_shadowAlphaField;
		private RxTextInput m_shadowAngleField;
		private RxTextInput m_shadowDistField;
		private RxButton m_printFiltersButton;
		private RxTextInput m_backgroundColorField;
		private RxToggleButton m_backgroundToggleButton;
		private RxTextInput m_sampleTextField;
		private RxTextInput m_smoothingField;
		private RxScrollBarBase m_smoothingScroller;
		private RxButton m_printSmoothingCSVButton;
		/// <summary>
		/// One label per text layer, used as the grid's data provider; its length drives the
		/// indices used when adding and removing layers.
		/// </summary>
		private RxArrayCollection m_textFieldDataSource = new RxArrayCollection(null);

		public RxTextDesignerDialog():base("textdesigner",null,false,0)
		{
		}
		
		/// <summary>
		/// Dispatches on skin part name, and any name not listed falls through to the base panel.
		/// Most inputs apply their value only on focus-out, so typing alone changes nothing in the
		/// preview.
		/// </summary>
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "closeButton")
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback(OnCloseButtonClicked, null);
			}
			else if (name == "addTextFieldButton")
			{
				m_addTextFieldButton = element as RxButton;
				m_addTextFieldButton.GetTextLabel().SetText("+");
				m_addTextFieldButton.SetCallback(OnAddTextFieldBtnClick, null);
			}
			else if (name == "removeTextFieldButton")
			{
				m_removeTextFieldButton = element as RxButton;
				m_removeTextFieldButton.GetTextLabel().SetText("-");
				m_removeTextFieldButton.SetCallback(OnRemoveTextFieldBtnClick, null);
			}
			else if (name == "textView")
			{
				m_textTestPanel = element as Rx3DTextTestPanel;
				m_textTestPanel.SetAutoPosition(false);
			}
			else if (name == "layersGrid")
			{
				m_layersGrid = element as RxDataGrid;
				m_layersGrid.SetSelectionMode((int)RxSelectionHelper.SINGLE);
				m_layersGrid.addEventListener("RxSelectionChanged", OnDataGridSelectionChanged, false, 0, true);
			}
			else if (name == "fontSizeField")
			{
				m_fontSizeField = element as RxTextInput;
				m_fontSizeField.SetFocusOutCallback(UpdateFontSize);
				// Lets Enter commit the font size; the other inputs commit only when focus leaves
				// them.
				m_fontSizeField.endFocusOnEnter = true;
			}
			else if (name == "fontColorField")
			{
				m_fontColorField = element as RxTextInput;
				m_fontColorField.SetFocusOutCallback(UpdateTextColor);
			}
			else if (name == "xPosField")
			{
				m_xPosField = element as RxTextInput;
				m_xPosField.SetFocusOutCallback(UpdateOffset);
			}
			else if (name == "yPosField")
			{
				m_yPosField = element as RxTextInput;
				m_yPosField.SetFocusOutCallback(UpdateOffset);
			}
			else if (name == "glowStrengthField")
			{
				m_glowStrengthField = element as RxTextInput;
				m_glowStrengthField.SetFocusOutCallback(UpdateGlow);
			}
			else if (name == "glowColorField")
			{
				m_glowColorField = element as RxTextInput;
				m_glowColorField.SetFocusOutCallback(UpdateGlow);
			}
			else if (name == "glowToggleButton")
			{
				m_glowIsOutlineToggleButton = element as RxToggleButton;
				m_glowIsOutlineToggleButton.GetTextLabel().SetText("Outline");
				m_glowIsOutlineToggleButton.SetHideIconWhenUnselected(true);
				m_glowIsOutlineToggleButton.SetCallback(OnGlowIsOutlineClick, null);
			}
			else if (name == "shadowBlurField")
			{
				m_shadowBlurField = element as RxTextInput;
				m_shadowBlurField.SetFocusOutCallback(UpdateShadow);
			}
			else if (name == "shadowColorField")
			{
				m_shadowColorField = element as RxTextInput;
				m_shadowColorField.SetFocusOutCallback(UpdateShadow);
			}
			else if (name == "shadowAlphaField")
			{
				m_shadowAlphaField = element as RxTextInput;
				m_shadowAlphaField.SetFocusOutCallback(UpdateShadow);
			}
			else if (name == "shadowAngleField")
			{
				m_shadowAngleField = element as RxTextInput;
				m_shadowAngleField.SetFocusOutCallback(UpdateShadow);
			}
			else if (name == "shadowDistField")
			{
				m_shadowDistField = element as RxTextInput;
				m_shadowDistField.SetFocusOutCallback(UpdateShadow);
			}
			else if (name == "fontDropdown")
			{
				m_fontDropdown = element as RxDropdownMenu;
				m_fontDropdown.addEventListener("RxSelectionChanged", OnFontSelected, false, 0, true);
			}
			else if (name == "printFiltersButton")
			{
				m_printFiltersButton = element as RxButton;
				m_printFiltersButton.GetTextLabel().SetText("Print Filters");
				m_printFiltersButton.SetCallback(OnPrintFiltersBtnClick, null);
			}
			else if (name == "sampleTextField")
			{
				m_sampleTextField = element as RxTextInput;
				m_sampleTextField.SetFocusOutCallback(UpdateSampleText);
			}
			else if (name == "backgroundToggleButton")
			{
				m_backgroundToggleButton = element as RxToggleButton;
				m_backgroundToggleButton.SetHideIconWhenUnselected(true);
				m_backgroundToggleButton.SetCallback(UpdateBackground, null);
				m_backgroundToggleButton.toggled = true;
			}
			else if (name == "backgroundColorField")
			{
				m_backgroundColorField = element as RxTextInput;
				m_backgroundColorField.SetFocusOutCallback(UpdateBackground);
			}
			else if (name == "smoothingField")
			{
				m_smoothingField = element as RxTextInput;
				m_smoothingField.SetFocusOutCallback(OnSmoothingFieldFocusOut);
			}
			else if (name == "smoothingScroller")
			{
				m_smoothingScroller = element as RxScrollBarBase;
				// Gives the scroller the 1000-step range that OnSmoothingScrollerUpdate and
				// OnSmoothingFieldFocusOut convert against.
				m_smoothingScroller.SetContentSize(1, SMOOTHING_STEPPER_MAX);
				m_smoothingScroller.addEventListener(Event.CHANGE, OnSmoothingScrollerUpdate, false, 0, true);
			}
			else if (name == "printSmoothingCSVButton")
			{
				m_printSmoothingCSVButton = element as RxButton;
				m_printSmoothingCSVButton.GetTextLabel().SetText("Print Smoothing CSV");
				m_printSmoothingCSVButton.SetCallback(OnPrintSmoothingCSVButtonClicked, null);
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}

		/// <summary>
		/// The selected item's data is the font type string; it is used as the font name, the
		/// button label and, through UpdateSmoothingFieldForSelectedFont, the smoothing lookup key.
		/// </summary>
		protected virtual void OnFontSelected(Event e)
		{
			RxUISelectionEvent event_sel = e as RxUISelectionEvent;
			var fontName = event_sel.targetElement.GetData() as string;
			m_textTestPanel.SetFont(fontName);
			m_fontDropdown.SetButtonText(fontName);
			
			UpdateSmoothingFieldForSelectedFont();
		}

		override protected void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);

			// Runs only when child creation succeeded and the dropdown skin part exists.
			if (success && m_fontDropdown != null)
			{
				var fontTypes = new Vector<string>();

				RxAssetCSV fontSmoothingCSV = RxGlobalAssets.s_fontSmoothingCSV;
				
				// Skip first row
				for (int i = 1; i < fontSmoothingCSV.rows; i++)
				{
					string fontType = fontSmoothingCSV.GetColString("fontType", i);

					if (fontTypes.indexOf(fontType) == -1)
					{
						fontTypes.push(fontType);
					}
				}
				
				m_fontDropdown.SetDataProvider(new RxArrayCollection(fontTypes));
			}
		}

		/// <summary>
		/// If children are not created yet, Reset queues itself as an init callback and returns.
		/// Otherwise it writes default field texts and replaces any existing layer labels with a
		/// single "Layer 1".
		/// </summary>
		protected virtual void Reset()
		{
			if (m_childrenCreated)
			{
				if (m_fontSizeField != null)
					m_fontSizeField.text = "24";

				if (m_fontColorField != null)
					m_fontColorField.text = "FFFFFF";

				if (m_fontDropdown != null)
					m_fontDropdown.SelectItem("header", true);

				if (m_backgroundColorField != null)
					m_backgroundColorField.text = "333333";

				if (m_layersGrid != null)
				{
					var initData = new Vector<string>();

					initData.push("Layer 1");
					m_textFieldDataSource.SetSource(initData, true);

					m_layersGrid.SetDataProvider(m_textFieldDataSource);
					m_layersGrid.SetSelectedIndex(0, true);
				}
			}
			else
			{
				AddInternalInitCallback(Reset);
			}
		}

		private void UpdateFontSize()
		{
			// After changing the size, the smoothing field is reloaded, because factors are looked
			// up per font type and size.
			int fontSize = PSConverter.ToInt(m_fontSizeField.text);
			m_textTestPanel.SetFontSize(fontSize);

			UpdateSmoothingFieldForSelectedFont();
		}

		private void UpdateTextColor()
		{
			// Colors are typed as bare hex digits, so "FFFFFF" parses to 0xFFFFFF.
			uint color = PSConverter.ToUInt(parseInt_fn.parseInt(m_fontColorField.text, 16));
			m_textTestPanel.SetSelectedTextFieldFontColor(color);
		}

		private void UpdateOffset()
		{
			double xOffset = parseFloat_fn.parseFloat(m_xPosField.text);
			double yOffset = parseFloat_fn.parseFloat(m_yPosField.text);

			m_textTestPanel.SetSelectedTextFieldOffset(xOffset, yOffset);
		}

		private void OnGlowIsOutlineClick()
		{
			UpdateGlow();
		}

		private void UpdateGlow()
		{
			double glowStrength = parseFloat_fn.parseFloat(m_glowStrengthField.text);
			uint glowColor = PSConverter.ToUInt(parseInt_fn.parseInt(m_glowColorField.text, 16));

			// The outline flag is read from the toggle and applied before strength and color, so
			// clicking the toggle re-sends all three glow values.
			bool isOutline = m_glowIsOutlineToggleButton.toggled;

			m_textTestPanel.SetSelectedTextFieldGlowIsOutline(isOutline);
			m_textTestPanel.SetSelectedTextFieldGlowStrength(glowStrength);
			m_textTestPanel.SetSelectedTextFieldGlowColor(glowColor);
		}

		private void UpdateShadow()
		{
			double blur = parseFloat_fn.parseFloat(m_shadowBlurField.text);
			uint color = PSConverter.ToUInt(parseInt_fn.parseInt(m_shadowColorField.text, 16));
			double alpha = parseFloat_fn.parseFloat(m_shadowAlphaField.text);

			// The angle is clamped to 0–360 degrees and converted to an offset of (cos·dist,
			// sin·dist). For example, 45° with distance 2 gives about (1.414, 1.414), and 90° with
			// distance 4 gives about (0, 4).
			double angle = _root.Math.min(360.0, _root.Math.max(0, parseFloat_fn.parseFloat(m_shadowAngleField.text)));
			double angleInRadians = _root.Math.PI * angle / 180.0;
			double sin = _root.Math.sin(angleInRadians);
			double cos = _root.Math.cos(angleInRadians);

			double shadowDist = parseFloat_fn.parseFloat(m_shadowDistField.text);
			var offset = new Point(cos * shadowDist, sin * shadowDist);

			m_textTestPanel.SetSelectedTextFieldShadowBlur(blur);
			m_textTestPanel.SetSelectedTextFieldShadowColor(color);
			m_textTestPanel.SetSelectedTextFieldShadowAlpha(alpha);
			m_textTestPanel.SetSelectedTextFieldShadowOffset(offset);
		}

		/// <summary>
		/// Selects the matching text field in the panel, then refills every input from it. The
		/// stored shadow offset is converted back into the angle and distance fields.
		/// </summary>
		private void OnDataGridSelectionChanged(RxUISelectionEvent e)
		{
			m_textTestPanel.SetSelectedIndex(e.newIndex);

			m_fontColorField.text = m_textTestPanel.GetSelectedTextFieldColorAsString();

			m_xPosField.text = Number.toString(m_textTestPanel.GetSelectedTextXOffset());
			m_yPosField.text = Number.toString(m_textTestPanel.GetSelectedTextYOffset());

			m_glowColorField.text = m_textTestPanel.GetSelectedTextFieldGlowColorAsString();
			m_glowStrengthField.text = Number.toString(m_textTestPanel.GetSelectedTextFieldGlowStrength());
			m_glowIsOutlineToggleButton.toggled = m_textTestPanel.GetSelectedTextFieldGlowIsOutline();

			m_shadowColorField.text = m_textTestPanel.GetSelectedTextFieldShadowColorAsString();
			m_shadowBlurField.text = Number.toString(m_textTestPanel.GetSelectedTextFieldShadowBlur());

			var shadowOffset = m_textTestPanel.GetSelectedTextFieldShadowOffset();
			
			double angle = 0.0;
			double dst = 0.0;

			// Offsets on an axis are handled first to avoid dividing by zero in atan(y/x). A zero
			// offset lands in the x == 0 branch as angle 270 and distance 0.
			if (shadowOffset.x == 0)
			{
				dst = _root.Math.abs(shadowOffset.y);
				angle = (shadowOffset.y > 0) ? 90.0 : 270.0;
			}
			else if (shadowOffset.y == 0)
			{
				dst = _root.Math.abs(shadowOffset.x);
				angle = (shadowOffset.x >= 0) ? 0.0 : 180.0;
			}
			else
			{
				// atan yields only -90°..90°. For x < 0, the angle stays in that half-plane and
				// dst comes out negative. For example, (-1, -1) gives angle 45 and distance about
				// -1.414, which UpdateShadow turns back into the same offset. By contrast, (1, -1)
				// gives -45, shifted to 315, with distance about 1.414.
				double atan = _root.Math.atan(shadowOffset.y / shadowOffset.x);
				angle = 180.0 * atan / _root.Math.PI;
				if (angle < 0)
					angle += 360.0;
				dst = (shadowOffset.y / _root.Math.sin(atan));
			}

			m_shadowAngleField.text = Number.toString(angle);
			m_shadowDistField.text = Number.toString(dst);
			
			m_shadowAlphaField.text = Number.toString(m_textTestPanel.GetSelectedTextFieldShadowAlpha());
			
			UpdateSmoothingFieldForSelectedFont();
		}

		private void UpdateSmoothingFieldForSelectedFont()
		{
			// Radix 0 lets parseInt pick its default, decimal for plain digits.
			int fontSize = PSConverter.ToInt(parseInt_fn.parseInt(m_fontSizeField.text, 0));
			var fontType = m_fontDropdown.GetSelectedData() as string;

			// The looked-up factor is written into the field, and the focus-out handler is called
			// directly so the scroller, the global table and the preview follow it.
			if (m_smoothingField != null)
			{
				m_smoothingField.text = PSConverter.ToString(RxTextLabel.GetSmoothingFactorForPointSize(fontType, fontSize));
				OnSmoothingFieldFocusOut();
			}
		}

		private void UpdateSampleText()
		{
			// An emptied sample field is refilled with a default before being sent to the panel.
			if (m_sampleTextField.text == string.Empty)
				m_sampleTextField.text = "Sample Text";

			m_textTestPanel.SetSampleText(m_sampleTextField.text);
		}

		/// <summary>
		/// Both visibility and color are re-applied whether the toggle is clicked or the color
		/// field loses focus.
		/// </summary>
		private void UpdateBackground()
		{
			m_textTestPanel.SetBackgroundVisible(m_backgroundToggleButton.toggled);

			uint color = PSConverter.ToUInt(parseInt_fn.parseInt(m_backgroundColorField.text, 16));
			m_textTestPanel.SetBackgroundColor(color);
		}

		virtual protected void OnSmoothingScrollerUpdate(Event e)
		{
			double scrollPos = m_smoothingScroller.GetScrollPosition();
			// Scroller position to smoothing value: position 250 gives 250/1000 × 0.6 = 0.15,
			// shown as "0.150".
			double normPos = scrollPos / (double)SMOOTHING_STEPPER_MAX;

			double smoothingVal = (SMOOTHING_MAX * normPos);

			if (m_smoothingField != null)
			{
				m_smoothingField.text = Number.toFixed(smoothingVal, 3);
			}

			UpdateSmoothing();
		}

		private void OnSmoothingFieldFocusOut()
		{
			double smoothingVal = PSConverter.ToNumber(m_smoothingField.text);

			// Inverse of the scroller mapping: 0.3 becomes 0.3/0.6 × 1000 = 500.
			double scrollerVal = (smoothingVal / (double)SMOOTHING_MAX) * (double)SMOOTHING_STEPPER_MAX;

			if (m_smoothingScroller != null)
			{
				m_smoothingScroller.SetScrollPosition(scrollerVal);
			}

			UpdateSmoothing();
		}

		/// <summary>
		/// Reads font size, font type and smoothing back from the controls, so all three must hold
		/// their current values before this runs. The value goes both into RxTextLabel's table for
		/// that font type and size and into the preview.
		/// </summary>
		private void UpdateSmoothing()
		{
			int fontSize = PSConverter.ToInt(parseInt_fn.parseInt(m_fontSizeField.text, 0));
			var fontType = m_fontDropdown.GetSelectedData() as string;
			double smoothingValue = PSConverter.ToNumber(m_smoothingField.text);

			RxTextLabel.SetGlobalSmoothingFactor(fontType, (uint)fontSize, smoothingValue);
			m_textTestPanel.SetSmoothingValue(smoothingValue);
		}

		private void OnPrintFiltersBtnClick()
		{
			m_textTestPanel.PrintDataAsFlashFilters();
		}

		override protected void OnAddedToStage()
		{
			base.OnAddedToStage();
			// Reset runs on every add to the stage, so reopening the dialog restores the defaults.
			Reset();
		}

		private void OnAddTextFieldBtnClick()
		{
			// Computed before the cap check: with one layer, this is 2, so "Layer 2" is added and
			// row 1 is selected.
			int numLayers = m_textFieldDataSource.GetLength() + 1;

			// The panel holds at most two text fields; further clicks do nothing.
			if(m_textTestPanel.GetNumTextFields() >= 2)
			{
				return;
			}

			m_textTestPanel.AddTextFieldAtIndex(-1);
			m_textFieldDataSource.AddItem("Layer " + numLayers);
			m_layersGrid.SetSelectedIndex(numLayers - 1, true);
		}

		private void OnRemoveTextFieldBtnClick()
		{
			// The panel loses the selected field, but the grid drops its last label, so the labels
			// stay numbered 1..n. With two layers and row 0 selected, field 0 is removed and
			// "Layer 2" disappears.
			int numLayers = m_textFieldDataSource.GetLength() - 1;

			int selectedIndex = m_layersGrid.GetSelectedIndex();
			m_textTestPanel.RemoveTextFieldAtIndex(selectedIndex);
			m_textFieldDataSource.RemoveItemAt(numLayers);

			selectedIndex = m_layersGrid.GetSelectedIndex();

			// Clamps the selection to the last remaining row when the removed row was at the end.
			if(selectedIndex >= m_layersGrid.GetNumItems())
				selectedIndex = m_layersGrid.GetNumItems() - 1;

			m_layersGrid.SetSelectedIndex(selectedIndex, true);
		}

		private void OnPrintSmoothingCSVButtonClicked()
		{
			// Clear output on mobile because it's limited to 100 lines
			if (RxTarget.IsMobile())
			{
				RxGameCommandConsole.instance.ClearOutput();
			}

			RxTextLabel.PrintSmoothingFactors();
		}

		/// <summary>
		/// Skips repositioning while the dialog has been moved for the on-screen keyboard.
		/// </summary>
		override protected void PositionDialog()
		{
			if (!movedForKeyboard)
			{
				base.PositionDialog();
				SetDefaultPosition();
			}
		}

		private void OnCloseButtonClicked()
		{
			Hide();
		}
	}
}
