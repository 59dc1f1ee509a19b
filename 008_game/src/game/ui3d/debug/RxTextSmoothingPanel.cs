/*
 * A debug panel for tuning RxTextLabel's smoothing factor per font type and point size. Six toggle
 * buttons behave as a radio group that sets m_selectedFontType, while a size field, a smoothing
 * field and a horizontal scroller edit the factor for that font type and size. The scroller
 * position is divided by 1000 to give the smoothing value, and the text path multiplies by 1000
 * going back. Each write to the global factor is followed by RefreshAllTextChildren so on-screen
 * text redraws. Refresh only reads the stored factor back into the field and scroller.
 */
using System;
using engine.core;
using flash.events;
using game.ui3d.controls;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using game.ui3d.core;
using game.ui;
using game.ui.events;
using Number = _root.Number;

namespace game.ui3d.debug
{
	public class RxTextSmoothingPanel : RxPanel
	{
		private RxButton m_header;
		private RxToggleButton m_headerFontBtn;
		private RxToggleButton m_textFontBtn;
		private RxToggleButton m_textBoldFontBtn;
		private RxToggleButton m_headerInternationalFontBtn;
		private RxToggleButton m_textInternationalFontBtn;
		private RxToggleButton m_textInternationalBoldFontBtn;


		private RxTextInput m_fontSizeText;
		private RxTextInput m_smoothingText;
		private RxScrollBarBase m_scrollBar;

		/// <summary>
		/// Lookup key for the factor table, changed by the font buttons and reset to "header" once
		/// children are created.
		/// </summary>
		private string m_selectedFontType = "header";
		public RxTextSmoothingPanel( string xflFileName = "debug_panel", string symbolName = "textSmoothingPanel" ) : base(xflFileName, symbolName, false, 0){}
		
		override protected void OnSkinPartAdded( string name, RxUI3DElement element )
		{
			if (name == "closeButton")
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback(OnCloseButtonClicked, null);
			}
			else if (name == "fontButton1")
			{
				m_headerFontBtn = element as RxToggleButton;
				m_headerFontBtn.SetHideIconWhenUnselected(true);
				m_headerFontBtn.SetLabel("Header");
				// The one-element array carries the font type string handed to
				// OnFontButtonClicked; the other font buttons follow the same pattern with their
				// own key.
				m_headerFontBtn.SetCallback(OnFontButtonClicked, Array_fn.Array(new string[]{"header"}));
				m_headerFontBtn.SetToggled(true);
			}
			else if (name == "fontButton2")
			{
				m_headerInternationalFontBtn = element as RxToggleButton;
				m_headerInternationalFontBtn.SetHideIconWhenUnselected(true);
				m_headerInternationalFontBtn.SetLabel("IntlHeader");
				m_headerInternationalFontBtn.SetCallback(OnFontButtonClicked, Array_fn.Array(new string[]{"headerInternational"}));
				m_headerInternationalFontBtn.SetToggled(false);
			}
			else if (name == "fontButton3")
			{
				m_textFontBtn = element as RxToggleButton;
				m_textFontBtn.SetHideIconWhenUnselected(true);
				m_textFontBtn.SetLabel("Text");
				m_textFontBtn.SetCallback(OnFontButtonClicked, Array_fn.Array(new string[]{"text"}));
				m_textFontBtn.SetToggled(false);
			}
			else if (name == "fontButton4")
			{
				m_textInternationalFontBtn = element as RxToggleButton;
				m_textInternationalFontBtn.SetHideIconWhenUnselected(true);
				m_textInternationalFontBtn.SetLabel("IntlText");
				m_textInternationalFontBtn.SetCallback(OnFontButtonClicked, Array_fn.Array(new string[]{"textInternational"}));
				m_textInternationalFontBtn.SetToggled(false);
			}
			else if (name == "fontButton5")
			{
				m_textBoldFontBtn = element as RxToggleButton;
				m_textBoldFontBtn.SetHideIconWhenUnselected(true);
				m_textBoldFontBtn.SetLabel("TextBold");
				m_textBoldFontBtn.SetCallback(OnFontButtonClicked, Array_fn.Array(new string[]{"textBold"}));
				m_textBoldFontBtn.SetToggled(false);
			}
			else if (name == "fontButton6")
			{
				m_textInternationalBoldFontBtn = element as RxToggleButton;
				m_textInternationalBoldFontBtn.SetHideIconWhenUnselected(true);
				m_textInternationalBoldFontBtn.SetLabel("IntlTextBold");
				m_textInternationalBoldFontBtn.SetCallback(OnFontButtonClicked, Array_fn.Array(new string[]{"textInternationalBold"}));
				m_textInternationalBoldFontBtn.SetToggled(false);
			}
			else if (name == "sizeField")
			{
				m_fontSizeText = element as RxTextInput;
				// The default point size that Refresh uses for the first lookup.
				m_fontSizeText.text = "36";
				m_fontSizeText.SetFocusOutCallback(FontSizeChanged);
			}
			else if (name == "smoothingField")
			{
				m_smoothingText = element as RxTextInput;
				m_smoothingText.SetFocusOutCallback(SmoothingTextChanged);
			}
			else if (name == "smoothingScroller")
			{
				m_scrollBar = element as RxScrollBarBase;
				m_scrollBar.SetIsVertical(false);
				// The horizontal scroller uses a content size of 500 positions, while the handlers
				// below scale by 1000.
				m_scrollBar.SetContentSize(1, 500);
				m_scrollBar.addEventListener(Event.CHANGE, OnSmoothingScrollBarChanged, false, 0, true);
			}
			else if (name == "printBtn")
			{
				var printBtn = element as RxButton;
				printBtn.SetLabel("Print Smoothing CSV");
				printBtn.SetCallback(PrintBtnClick, null);
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}

		/// <summary>
		/// Once children exist, the header font is selected and its stored factor is loaded into
		/// the field and scroller.
		/// </summary>
		override protected void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			m_selectedFontType = "header";
			Refresh();
		}

		override protected void PositionDialog()
		{
			// A NaN m_draggedX means the panel has not been dragged, so it docks at the right
			// stage edge, 50 units down. The height is always stretched to the stage bottom.
			if (isNaN_fn.isNaN(m_draggedX))
			{
				x = RxUI3DStage.instance.width - width;
				y = 50;
			}
			
			height = RxUI3DStage.instance.height - y;
		}

		private void OnCloseButtonClicked()
		{
			Hide();
		}
		
		/// <summary>
		/// Keeps exactly one button toggled for a known font type. An unrecognized key is still
		/// stored and used by Refresh, but it leaves the toggles as they were.
		/// </summary>
		private void OnFontButtonClicked(string fontType)
		{
			m_selectedFontType = fontType;

			if(m_selectedFontType == "header")
			{
				m_headerFontBtn.toggled = true;
				m_headerInternationalFontBtn.toggled = false;
				m_textFontBtn.toggled = false;
				m_textInternationalFontBtn.toggled = false;
				m_textBoldFontBtn.toggled = false;
				m_textInternationalBoldFontBtn.toggled = false;
			}
			else if(m_selectedFontType == "headerInternational")
			{
				m_headerFontBtn.toggled = false;
				m_headerInternationalFontBtn.toggled = true;
				m_textFontBtn.toggled = false;
				m_textInternationalFontBtn.toggled = false;
				m_textBoldFontBtn.toggled = false;
				m_textInternationalBoldFontBtn.toggled = false;
			}
			else if(m_selectedFontType == "text")
			{
				m_headerFontBtn.toggled = false;
				m_headerInternationalFontBtn.toggled = false;
				m_textFontBtn.toggled = true;
				m_textInternationalFontBtn.toggled = false;
				m_textBoldFontBtn.toggled = false;
				m_textInternationalBoldFontBtn.toggled = false;
			}
			else if(m_selectedFontType == "textInternational")
			{
				m_headerFontBtn.toggled = false;
				m_headerInternationalFontBtn.toggled = false;
				m_textFontBtn.toggled = false;
				m_textInternationalFontBtn.toggled = true;
				m_textBoldFontBtn.toggled = false;
				m_textInternationalBoldFontBtn.toggled = false;
			}
			else if(m_selectedFontType == "textBold")
			{
				m_headerFontBtn.toggled = false;
				m_headerInternationalFontBtn.toggled = false;
				m_textFontBtn.toggled = false;
				m_textInternationalFontBtn.toggled = false;
				m_textBoldFontBtn.toggled = true;
				m_textInternationalBoldFontBtn.toggled = false;
			}
			else if(m_selectedFontType == "textInternationalBold")
			{
				m_headerFontBtn.toggled = false;
				m_headerInternationalFontBtn.toggled = false;
				m_textFontBtn.toggled = false;
				m_textInternationalFontBtn.toggled = false;
				m_textBoldFontBtn.toggled = false;
				m_textInternationalBoldFontBtn.toggled = true;
			}

			Refresh();
		}
		private void OnSmoothingScrollBarChanged( RxUIEvent @event )
		{
			if (m_scrollBar != null)
			{
				double scrollPos = m_scrollBar.GetScrollPosition();

				// Position 250 gives a smoothing value of 0.25, stored for the selected font and
				// size and echoed into the text field.
				double smoothingValue = scrollPos / 1000;
				int pointSize = PSConverter.ToInt(parseInt_fn.parseInt(m_fontSizeText.text, 0));

				RxTextLabel.SetGlobalSmoothingFactor(m_selectedFontType, (uint)pointSize, smoothingValue);
				m_smoothingText.text = Number.toString(smoothingValue);
				// Writing the factor alone does not redraw existing labels.
				RxUI3DStage.instance.RefreshAllTextChildren();	// This has to be called for the changes to take effect
			}
		}

		private void FontSizeChanged()
		{
			Refresh();
		}

		private void SmoothingTextChanged()
		{
			// The typed value is stored first, then the scroller is moved to match: 0.12 becomes
			// position 120.
			double val = parseFloat_fn.parseFloat(m_smoothingText.text);
			int pointSize = PSConverter.ToInt(parseInt_fn.parseInt(m_fontSizeText.text, 0));

			RxTextLabel.SetGlobalSmoothingFactor(m_selectedFontType, (uint)pointSize, val);

			// Set the scroller to the right value
			if (m_scrollBar != null)
			{
				m_scrollBar.SetScrollPosition(val * 1000);
			}

			RxUI3DStage.instance.RefreshAllTextChildren();	// This has to be called for the changes to take effect
		}

		private void Refresh()
		{
			// Reads from the table without writing, so changing size or font only shows the stored
			// factor and triggers no redraw.
			int pointSize = PSConverter.ToInt(parseInt_fn.parseInt(m_fontSizeText.text, 0));

			double smoothingValue = RxTextLabel.GetSmoothingFactorForPointSize(m_selectedFontType, pointSize);

			m_smoothingText.text = Number.toString(smoothingValue);

			// Set the scroller to the right value
			if (m_scrollBar != null)
			{
				m_scrollBar.SetScrollPosition(smoothingValue * 1000);
			}
		}

		private void PrintBtnClick()
		{
			// Prints RxTextLabel's whole factor table, covering every font type, not just the
			// selected one.
			RxTextLabel.PrintSmoothingFactors();
		}
	}
}
