/*
 * Draws a skinned progress bar that fills in proportion to value divided by maxValue, with
 * optional title, numeric value text, info text, end-cap marker and spinner. Skin parts are bound
 * in RegisterSkinParts, and setters that touch them are queued through AddInternalInitCallback
 * until m_childrenCreated is true. Value changes go through SetValue, which clamps and then
 * invalidates the display state; UpdateDisplayState calls LayoutBars, which turns the ratio into a
 * clip, slide or scale of each bar. AnimateToValue tweens the shown value through _targetValue,
 * while UpdateValueField runs before each render to refresh the value text and tooltip data.
 */
using System;


namespace game.ui3d.controls {
	public class RxProgressBar : game.ui3d.core.RxXFLElement {
		/// <summary>
		/// Default locale id for the value text; UpdateValueField passes it the current value and
		/// the max as its two parameters.
		/// </summary>
		public const string
			DEFAULT_VALUE_ID = "label_number_with_max";

		/// <summary>
		/// Values for m_barMode, compared in LayoutHorizontalBar and LayoutVerticalBar; any other
		/// number leaves the bar untouched by layout.
		/// </summary>
		public const int
			BAR_MODE_CLIP = 0,
			BAR_MODE_SLIDE = 1,
			BAR_MODE_SCALE = 2;


		//--------------------------------------------------------------------------
		//
		//--------------------------------------------------------------------------
		protected game.ui3d.controls.RxBitmap m_bar;
		/// <summary>
		/// Shown only when m_constrainValueToMax is false and the ratio passes 1, filled with the
		/// part above one full bar.
		/// </summary>
		protected game.ui3d.controls.RxBitmap m_secondBar;
		/// <summary>
		/// Moved to the filled edge by each layout mode; its visibility follows the last bar passed
		/// to LayoutBar.
		/// </summary>
		protected game.ui3d.core.RxUI3DElement m_barEndCap;
		protected game.ui3d.controls.RxTextLabel m_titleField;
		protected game.ui3d.controls.RxTextLabel m_valueField;
		protected game.ui3d.controls.RxTextLabel m_infoField;
		protected game.ui3d.controls.RxBitmap m_upgradingSpinner;
		
		//--------------------------------------------------------------------------
		//
		//--------------------------------------------------------------------------
		private int m_barMode;
		private double m_value;
		/// <summary>
		/// Never NaN or negative once set through maxValue, which turns such input into 1; zero is
		/// kept, and LayoutBars then draws an empty bar.
		/// </summary>
		private double m_maxValue = 1f;
		/// <summary>
		/// NaN means no animation is running; while a tween runs it holds the shown value, which
		/// GetCurrentValue and LayoutBars prefer over m_value.
		/// </summary>
		private double m_targetValue = double.NaN;
		/// <summary>
		/// The bar's skin position and size, captured once when the bar part is bound; all layout
		/// modes measure against it, so they need the bar part to exist.
		/// </summary>
		private flash.geom.Rectangle m_initialBarBounds = null;
		private bool m_constrainValueToMax = true;
		private bool m_horizontal = true;
		private bool m_hideEndCapOnZero = true;
		/// <summary>
		/// Reused array of [current value, max], handed by reference both to the value field and to
		/// tooltip data.
		/// </summary>
		private _root.Array m_valueParams;
		private string m_valueLocaleId = DEFAULT_VALUE_ID;
		private string m_label;
		private string m_localeId;
		private _root.Array m_localeParams;
		private bool m_autoUpdateLabel;
		private bool m_enableFlashAnimation;
		private bool m_autoUpdateTooltipData = true;

		/// <summary>
		/// Cached dynamic getters and setter for the fields SetData reads and for the titleParams
		/// member UpdateValueField writes into tooltip data.
		/// </summary>
		private static readonly PlayScript.DynamicRuntime.PSGetMember s_maxValueGetter = new PlayScript.DynamicRuntime.PSGetMember("maxValue");
		private static readonly PlayScript.DynamicRuntime.PSGetMember s_valueGetter = new PlayScript.DynamicRuntime.PSGetMember("value");
		private static readonly PlayScript.DynamicRuntime.PSGetMember s_localeIdGetter = new PlayScript.DynamicRuntime.PSGetMember("localeId");
		private static readonly PlayScript.DynamicRuntime.PSGetMember s_localeParamsGetter = new PlayScript.DynamicRuntime.PSGetMember("localeParams");
		private static readonly PlayScript.DynamicRuntime.PSGetMember s_labelGetter = new PlayScript.DynamicRuntime.PSGetMember("label");
		private static readonly PlayScript.DynamicRuntime.PSSetMember s_titleParamsSetter = new PlayScript.DynamicRuntime.PSSetMember("titleParams");


		//--------------------------------------------------------------------------
		//
		//  Constructor
		//
		//--------------------------------------------------------------------------
		// xflSymbolName is the xfl symbol name if this element does not actually represent the entire symbol it was created from
		// This defines where the named skin part instances are actually located
		public RxProgressBar(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			// Input stays off until SetTooltip or SetTooltipInfo turns mouseEnabled on.
			mouseEnabled = false;
			mouseChildren = false;
		}


		//--------------------------------------------------------------------------
		//
		//  Properties
		//
		//--------------------------------------------------------------------------
		public virtual double value { get { return m_value; } set { SetValue(value); } }
		/// <summary>
		/// Every write invalidates the display state, so each tween step of AnimateToValue triggers
		/// a new bar layout.
		/// </summary>
		public virtual double _targetValue { get { return m_targetValue; } set { m_targetValue = value; InvalidateDisplayState(); } }
		/// <summary>
		/// A changed max re-runs SetValue with force, so a value above the new max is clamped
		/// again, for example value 250 becomes 200 when the max drops to 200.
		/// </summary>
		public virtual double maxValue { get { return m_maxValue; } set { if (m_maxValue != value) { if (double.IsNaN(value) || value < 0)  value = 1; m_maxValue = value; SetValue(m_value, true); InvalidateDisplayState(); } } }


		//--------------------------------------------------------------------------
		//
		//  Methods
		//
		//--------------------------------------------------------------------------
		protected override void RegisterSkinParts()
		{
			DefineSkinPart("bar", 
				true, 
				new System.Action<game.ui3d.controls.RxBitmap>((game.ui3d.controls.RxBitmap element) => {
					// Bars are excluded from automatic bounds; UpdateBounds adds the initial bar
					// size back so clipping or scaling does not shrink the element.
					m_bar = element;
					
					m_bar.includeInBounds = false;
					
					// Save the initial width of the bar so we can use it to calculate percent filled
					m_initialBarBounds = new flash.geom.Rectangle(m_bar.x, m_bar.y, m_bar.width, m_bar.height);
				}));
			
			// The second bar is used when we want to allow the progress bar to surpass the max value, showing a wraparound effect
			DefineSkinPart("secondBar", 
				true, 
				new System.Action<RxBitmap>((RxBitmap element) => {
					m_secondBar = element;
					m_secondBar.includeInBounds = false;
					m_secondBar.visible = false;
				}));
			
			// Optional end cap marker for the bar position
			DefineSkinPart("barEndCap", 
				true, 
				new System.Action<game.ui3d.core.RxUI3DElement>((game.ui3d.core.RxUI3DElement element) => {
					m_barEndCap = element;
					m_barEndCap.includeInBounds = false;
				}));
			
			// Optional label of the progress bar
			DefineSkinPart("titleField", 
				true, 
				new System.Action<RxTextLabel>((RxTextLabel element) => {
					m_titleField = element;
				}));
				
			// Old name (titleField)
			DefineSkinPart("labelField", 
				true, 
				new System.Action<RxTextLabel>((RxTextLabel element) => {
					// Binds to the same field as titleField, so whichever part is bound last is
					// the one UpdateLabel writes to.
					m_titleField = element;
				}));
			
			// Optional field to display the value as a numeric number (i.e. 155/300)
			DefineSkinPart("valueField",
				true, 
				new System.Action<RxTextLabel>((RxTextLabel element) => {
					m_valueField = element;
					m_valueField.includeInBounds = false;
				}));

			// Optional field to display extra informational text (i.e. "5 ready to collect")
			DefineSkinPart("infoField",
				true,
				new System.Action<RxTextLabel>((RxTextLabel element) => {
					m_infoField = element;
				}));
			
			DefineSkinPart("mask",
				true,
				new System.Action<game.ui3d.core.RxUI3DElement>((game.ui3d.core.RxUI3DElement element) => {
					// The mask part is only hidden here and never stored.
					element.visible = false;
				}));
			
			DefineSkinPart("upgradingSpinner", 
				true, 
				new System.Action<RxBitmap>((RxBitmap element) => {
					m_upgradingSpinner = element;
				}));
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			// Runs the base class first so m_childrenCreated and the bound parts are in place
			// before the value text is filled.
			base.OnChildrenCreated(success);
			
			if (success)
			{
				// If we have a spinner, animate it to rotate forever
				if (m_upgradingSpinner != null)
					AnimateSpinner(m_upgradingSpinner);
				
				UpdateValueField();
			}
		}
		
		private void AnimateSpinner(RxBitmap spinner)
		{
			// A repeat of -1 with linear easing rotates the spinner 360 degrees each second with
			// no pause between turns.
			engine.tween.Tween.to(spinner, 1, _root.Object_fn.Object(new string[] { "repeat", "rotation", "ease" }, new object[] { -1, 360, new System.Func<double, double, double, double, double>(engine.tween.easing.Linear.easeNone) }));
		}
		
		
		public virtual void SetEnableFlashAnimation(bool enable)
		{
			m_enableFlashAnimation = enable;
		}

		/// <summary>
		/// SetLabel and SetLocaleId store their text even before the title field exists, but
		/// UpdateLabel only writes when m_titleField is set.
		/// </summary>
		public virtual void SetLabel(string label)
		{
			m_label = label;
			UpdateLabel();
		}
		
		public virtual void SetLocaleId(string localeId, _root.Array localParams = null)
		{
			m_localeId = localeId;
			m_localeParams = localParams;
			UpdateLabel();
		}

		private void UpdateLabel()
		{
			if (m_titleField != null)
			{
				// A non-empty locale id wins over a plain label; clearing the id makes the stored
				// label show again on the next update.
				if (!string.IsNullOrEmpty(m_localeId))
				{
					m_titleField.SetLocaleId(m_localeId, m_localeParams);
				}
				else
				{
					m_titleField.text = m_label;
				}
			}
		}
		
		public virtual void SetMode(int mode)
		{
			// Only stored; the new mode shows at the next layout.
			m_barMode = mode;
		}
		
		public virtual void SetHorizontal(bool horizontal)
		{
			m_horizontal = horizontal;
			InvalidateDisplayState();
		}
		
		public virtual void SetHideEndCapOnZero(bool hide)
		{
			m_hideEndCapOnZero = hide;
			InvalidateDisplayState();
		}

		public virtual void SetTitleTextLocaleId(string localeId, _root.Array @params = null)
		{
			// The arguments are packed up front so that, before skin parts exist, the same call
			// can be stored and repeated later with identical values.
			var boundArguments = PlayScript.Support.CreateArgumentsArray(new System.Action<string, _root.Array>(SetTitleTextLocaleId), new object[] { localeId, @params });
			
			if (m_childrenCreated)
			{
				if (m_titleField != null)
					m_titleField.SetLocaleId(localeId, @params);
			}
			else
			{
				// Queued instead of applied because m_titleField cannot be set before the skin
				// parts are bound.
				AddInternalInitCallback(new System.Action<string, _root.Array>(SetTitleTextLocaleId), boundArguments);
			}
		}

		public virtual void SetInfoTextLocaleId(string localeId = null, _root.Array @params = null)
		{
			var boundArguments = PlayScript.Support.CreateArgumentsArray(new System.Action<string, _root.Array>(SetInfoTextLocaleId), new object[] { localeId, @params });
			
			if (m_childrenCreated)
			{
				if (m_infoField != null)
					m_infoField.SetLocaleId(localeId, @params);
			}
			else
			{
				AddInternalInitCallback(new System.Action<string, _root.Array>(SetInfoTextLocaleId), boundArguments);
			}
		}

		public virtual void SetInfoText(string text)
		{
			var boundArguments = PlayScript.Support.CreateArgumentsArray(new System.Action<string>(SetInfoText), new object[] { text });
			
			if (m_childrenCreated)
			{
				if (m_infoField != null)
					m_infoField.SetText(text);
			}
			else
			{
				AddInternalInitCallback(new System.Action<string>(SetInfoText), boundArguments);
			}
		}

		/// <summary>
		/// Changes the value text format and re-renders it at once with the current value and max.
		/// </summary>
		public virtual void SetValueLabelFormat(string localeId)
		{
			m_valueLocaleId = localeId;
			UpdateValueField();
		}
		
		public virtual void SetValueLabelVisible(bool visible)
		{
			var boundArguments = PlayScript.Support.CreateArgumentsArray(new System.Action<bool>(SetValueLabelVisible), new object[] { visible });
			
			if (m_childrenCreated)
			{
				if (m_valueField != null)
					m_valueField.visible = visible;
			}
			else
			{
				AddInternalInitCallback(new System.Action<bool>(SetValueLabelVisible), boundArguments);
			}
		}
		
		public virtual void SetIncludeValueLabelInBounds(bool includeInBounds)
		{
			var boundArguments = PlayScript.Support.CreateArgumentsArray(new System.Action<bool>(SetIncludeValueLabelInBounds), new object[] { includeInBounds });
			
			if (m_childrenCreated)
			{
				if (m_valueField != null)
					m_valueField.includeInBounds = includeInBounds;
			}
			else
			{
				AddInternalInitCallback(new System.Action<bool>(SetIncludeValueLabelInBounds), boundArguments);
			}
		}
		
		/// <summary>
		/// Only stored; it takes effect at the next SetValue or layout, and turning it off allows
		/// the wraparound second bar.
		/// </summary>
		public virtual void SetConstrainValueToMax(bool constrain)
		{
			m_constrainValueToMax = constrain;
		}

		private void SetValue(double newValue, bool forceUpdate = false)
		{
			// Skips equal values unless forced, which maxValue and SetAutoUpdateLabel use to
			// re-apply clamping and the label.
			if (m_value != newValue || forceUpdate)
			{
				// Negative or NaN input becomes 0 before clamping, so m_value is never negative.
				if (newValue < 0 || double.IsNaN(newValue))
					newValue = 0;
				
				// With the constraint on, 350 against a max of 300 stores 300; with it off, 350 is
				// kept and LayoutBars shows the overflow.
				if (m_constrainValueToMax && newValue > m_maxValue)
					m_value = m_maxValue;
				else
					m_value = newValue;
				
				if (m_autoUpdateLabel)
					SetLabel(PlayScript.DynamicRuntime.PSConverter.ToString(m_value));
				
				InvalidateDisplayState();
			}
		}

		public override void SetData(object newData)
		{
			_data = newData;
			
			// Falsy data skips all field reads but still assigns _data and invalidates the
			// display.
			if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(newData))
			{
				// maxValue is applied before value so the new value is clamped against the new max
				// and not the old one.
				if (PlayScript.Dynamic.hasOwnProperty(newData, "maxValue"))
					maxValue = s_maxValueGetter.GetMemberToNumber(newData);
				
				if (PlayScript.Dynamic.hasOwnProperty(newData, "value"))
					value = s_valueGetter.GetMemberToNumber(newData);
				
				// We support either localeId or label
				if (PlayScript.Dynamic.hasOwnProperty(newData, "localeId"))
				{
					// localeParams is read even if absent; only localeId decides this branch.
					SetLocaleId(s_localeIdGetter.GetMemberToString(newData), s_localeParamsGetter.GetMemberToReference<_root.Array>(newData));
				}
				else if (PlayScript.Dynamic.hasOwnProperty(newData, "label"))
				{
					SetLabel(s_labelGetter.GetMemberToString(newData));
				}
			}
			
			InvalidateDisplayState();
		}
		
		private double GetCurrentValue()
		{
			// Returns the tweened value during an animation, so the value text counts along with
			// the bar instead of jumping to the end.
			return (!double.IsNaN(_targetValue) ? _targetValue : m_value);
		}
		
		private void UpdateValueField()
		{
			if (m_valueParams == null)
				m_valueParams = new _root.Array();
			
			m_valueParams[0] = GetCurrentValue();
			m_valueParams[1] = maxValue;
			
			if (m_valueField != null)
				m_valueField.SetLocaleId(m_valueLocaleId, m_valueParams, true);

			
			if (m_tooltipInfo != null && m_autoUpdateTooltipData)
			{
				object data = m_tooltipInfo.data;
				// Null or string tooltip data is replaced by the current value as text; object
				// data with titleId gets the shared params array as its titleParams.
				if (data == null || data is string)
				{
					m_tooltipInfo.data = PlayScript.DynamicRuntime.PSConverter.ToString(GetCurrentValue());
				}
				else if (PlayScript.Dynamic.hasOwnProperty(data, "titleId"))
				{
					s_titleParamsSetter.SetMemberToReference<_root.Array>(data, m_valueParams);
				}
			}
		}
		
		protected virtual void LayoutBars()
		{
			// Figure out percent of bar that is filled
			double valueRatio = 0;
			
			// A zero max leaves the ratio at 0, so both bars hide instead of dividing by zero.
			if (m_maxValue != 0)
			{	
				double filledValue = (!double.IsNaN(_targetValue) ? _targetValue : m_value);
				valueRatio = filledValue / m_maxValue;
				
				if (m_constrainValueToMax && valueRatio > 1)
					valueRatio = 1;
			}
			
			// Overflow case: with the constraint off and value 450 of 300, the ratio is 1.5, so
			// the first bar is drawn full and the second at 0.5.
			if (m_constrainValueToMax || valueRatio < 1)
			{
				LayoutBar(valueRatio, m_bar);
			}
			else
			{
				LayoutBar(1, m_bar);
				LayoutBar(valueRatio - 1, m_secondBar);
			}
			
			// Hidden again whenever the value drops back to one bar or the constraint is turned
			// on.
			if (m_secondBar != null)
				m_secondBar.visible = (!m_constrainValueToMax && valueRatio > 1);
		}
		
		private void LayoutBar(double ratio, RxBitmap barImage)
		{
			if (barImage == null)
				return;
			
			// Ratios within 0.0001 of zero hide the bar and clear its clip, so a tiny value shows
			// nothing instead of a sliver.
			if (engine.core.RxUtilities.IsEqual(ratio, 0, 0.0001))
			{
				barImage.visible = false;
				barImage.ClearClipRect();
			}
			else
			{
				barImage.visible = true;
				
				if (m_horizontal)
					LayoutHorizontalBar(ratio, barImage);
				else
					LayoutVerticalBar(ratio, barImage);
			}
			
			if (m_barEndCap != null)
				m_barEndCap.visible = barImage.visible;
		}
		
		/// <summary>
		/// Scratch rectangle shared by every instance and by UpdateBounds; its contents are only
		/// valid right after they are set.
		/// </summary>
		private static flash.geom.Rectangle s_tmpRect = new flash.geom.Rectangle(0, 0, 0, 0);
		private void LayoutHorizontalBar(double ratio, RxBitmap barImage)
		{
			if (m_barMode == BAR_MODE_CLIP)
			{
				if (ratio < 1)
				{
					// Clip mode keeps the bar in place and clips its right side: a 200-wide bar at
					// ratio 0.5 shows 100 pixels and the cap sits 100 right of the bar's initial
					// x.
					s_tmpRect.setTo(0, 0, m_initialBarBounds.width * ratio, barImage.height);
					barImage.SetClipRect(0, 0, s_tmpRect.width, s_tmpRect.height, true);

					if (m_barEndCap != null)
						m_barEndCap.x = m_initialBarBounds.x + s_tmpRect.width;
				}
				else
				{
					barImage.ClearClipRect();

					if (m_barEndCap != null)
						m_barEndCap.x = barImage.right;
				}
			}
			else if (m_barMode == BAR_MODE_SLIDE)
			{
				// Slide mode cannot show overflow, so ratios above 1 are capped here.
				if (ratio > 1)
					ratio = 1;
				
				// Slide mode moves the whole image left and clips away what passes the left edge,
				// so the right end of the art always shows; a 200-wide bar at ratio 0.25 clips
				// from x 150, moves 150 left, and the cap lands 50 right of the initial x.
				double maskWidth = m_initialBarBounds.width * (1 - ratio);
				
				s_tmpRect.setTo(maskWidth, 0, m_initialBarBounds.width - maskWidth, barImage.height);
				
				barImage.SetClipRect(s_tmpRect.x, 0, s_tmpRect.width, s_tmpRect.height, true);
				barImage.x = m_initialBarBounds.x - (m_initialBarBounds.width - s_tmpRect.width);

				if (m_barEndCap != null)
					m_barEndCap.x = barImage.x + s_tmpRect.x + s_tmpRect.width;
			}
			else if (m_barMode == BAR_MODE_SCALE)
			{
				// Scale mode stretches the width directly; ratio 0.5 of a 200-wide bar gives width
				// 100, and the cap follows the right edge.
				if (ratio >= 1)
				{
					barImage.width = m_initialBarBounds.width;
				}
				else if (ratio <= 0)
				{
					barImage.width = 0;
				}
				else
				{
					barImage.width = (m_initialBarBounds.width * ratio);
				}

				if (m_barEndCap != null)
					m_barEndCap.x = barImage.right;
			}
		}
		
		private void LayoutVerticalBar(double ratio, RxBitmap barImage)
		{
			double yPos = 0;
			
			if (m_barMode == BAR_MODE_CLIP)
			{
				if (ratio < 1)
				{
					// Vertical clip fills from the bottom: with height 100 and ratio 0.25 the clip
					// starts at y 75, rounded up to a whole pixel, and shows 25.
					yPos = m_initialBarBounds.height * (1 - ratio);
					yPos = _root.Math.ceil(yPos);
					s_tmpRect.setTo(0, yPos, m_initialBarBounds.width, m_initialBarBounds.height - yPos);
					barImage.SetClipRect(0, s_tmpRect.y, s_tmpRect.width, s_tmpRect.height, true);
					if (m_barEndCap != null)
						m_barEndCap.y = s_tmpRect.y;
				}
				else
				{
					barImage.ClearClipRect();

					// A full bar has no clip, so the cap sits at the bar's top edge.
					if (m_barEndCap != null)
						m_barEndCap.y = barImage.y;
				}
			}
			else if (m_barMode == BAR_MODE_SLIDE)
			{
				if (ratio > 1)
					ratio = 1;
				
				// Vertical slide clips the top part of the image and moves it down, so its top
				// edge shows at the filled height; ratio 0.25 of height 100 keeps 25 pixels and
				// moves the bar 75 down.
				s_tmpRect.setTo(0, 0, m_initialBarBounds.width, m_initialBarBounds.height * ratio);
				barImage.SetClipRect(0, 0, s_tmpRect.width, s_tmpRect.height, true);
				barImage.y = m_initialBarBounds.y + (m_initialBarBounds.height - s_tmpRect.height);

				if (m_barEndCap != null)
					m_barEndCap.y = barImage.y;
			}
			else if (m_barMode == 2)
			{
				// Vertical scale shrinks toward the bottom edge: with initial y 10, height 100 and
				// ratio 0.5 the bar gets scaleY 0.5 and y 60.
				if (ratio >= 1)
				{
					barImage.scaleY = 1;
					barImage.y = m_initialBarBounds.y;
				}
				else if (ratio <= 0)
				{
					barImage.scaleY = 0;
					barImage.y = m_initialBarBounds.bottom;
				}
				else
				{
					barImage.scaleY = ratio;
					barImage.y = m_initialBarBounds.y + (1 - ratio) * m_initialBarBounds.height;
				}

				if (m_barEndCap != null)
					m_barEndCap.y = barImage.y;
			}
		}
		
		public virtual void AnimateToValue(double newValue, double duration = 0.3)
		{
			// Clamped the same way as SetValue so the early return and the tween end compare
			// against the value that will really be stored.
			if (newValue < 0 || double.IsNaN(newValue))
				newValue = 0;
			
			if (m_constrainValueToMax && newValue > m_maxValue)
				newValue = m_maxValue;
			else
				newValue = newValue;
			
			// Compares against m_value, the final stored value, so calling again with the same
			// target during a tween does nothing.
			if (newValue == value)
				return;
			
			// The tween starts from the stored value; if a tween is already running this restarts
			// the shown value from m_value.
			_targetValue = m_value;
			// OnAnimationComplete resets _targetValue to NaN so display falls back to m_value.
			engine.tween.Tween.to(this, duration, _root.Object_fn.Object(new string[] { "_targetValue", "onComplete" }, new object[] { newValue, new System.Action(OnAnimationComplete) }));
			
			if (m_bar != null && m_enableFlashAnimation)
			{
				// A zero-length tween sets brightness and contrast to 1.5 at once, and the next
				// one fades them back to 1 over 0.3 seconds.
				engine.tween.Tween.to(m_bar, 0.0, _root.Object_fn.Object(new string[] { "colorMatrixFilter" }, new object[] { _root.Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 1.5, 1.5 }) }));
				engine.tween.Tween.to(m_bar, 0.3, _root.Object_fn.Object(new string[] { "colorMatrixFilter", "ease" }, new object[] { _root.Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 1, 1 }), new System.Func<double, double, double, double, double>(engine.tween.easing.Sine.easeOut) }));
			}
			
			// m_value is set right away, so value reads the final number while the bar is still
			// animating.
			SetValue(newValue);
		}

		private void OnAnimationComplete()
		{
			_targetValue = double.NaN;
		}

		public override void SetTooltip(object tooltipData, 
			string tooltipPlacement = "top", 
			flash.geom.Point tooltipAnchorPoint = null, 
			System.Type tooltipClass = null, 
			string xflFileName = null, 
			string xflSymbolName = null, 
			int tooltipLayer = -1, 
			double tooltipDelay = 0.0, 
			uint showType = 0)
		{
			base.SetTooltip(tooltipData, tooltipPlacement, tooltipAnchorPoint, tooltipClass, xflFileName, xflSymbolName, tooltipLayer, tooltipDelay, showType);
			
			// Turned on here because the constructor disables input and a tooltip needs mouse
			// events.
			mouseEnabled = true;
		}
		
		public override void SetTooltipInfo(game.ui3d.core.RxTooltipElementInfo info)
		{
			base.SetTooltipInfo(info);
			
			mouseEnabled = true;
		}

		public override bool UpdateBounds()
		{
			// Update auto-bounds
			bool boundsChanged = CalculateBoundsOfChildren(s_tmpRect);
			
			// Account for the initial bounds of the bar because it can be scaled
			flash.geom.Rectangle newBounds;
			
			if (m_initialBarBounds != null)
			{
				// Uses the initial bar size through the full transform so an empty or clipped bar
				// still reserves its full length.
				newBounds = concatenatedMatrix.TransformRectAtOrigin(m_initialBarBounds.width, m_initialBarBounds.height);
				engine.core.RxUtilities.UnionRectWithRect(newBounds, s_tmpRect);
			}
			else
			{
				// Before the bar part is bound only a zero-size rectangle at the element's
				// position is committed.
				newBounds = new flash.geom.Rectangle(x, y, 0, 0);
			}
			
			return CommitNewBounds(newBounds);
		}

		protected override void PreRenderUpdate()
		{
			// Update value text, because it might be reliant on something the custom-synced data before us in the queue
			UpdateValueField();
		}
		
		protected override void UpdateDisplayState()
		{
			// Layout reads skin parts and m_initialBarBounds, so it waits until the children
			// exist.
			if (!m_childrenCreated)
				return;

			LayoutBars();
		}
		
		public virtual void SetAutoUpdateLabel(bool autoUpdate)
		{
			m_autoUpdateLabel = autoUpdate;
			// Forces SetValue so the label shows the current value at once instead of after the
			// next change.
			SetValue(m_value, true);
		}
		
		public virtual void SetBarWidth(int width)
		{
			m_bar.width = width;
			if (m_secondBar != null)
			{
				m_secondBar.width = width;
			}
		}
		
		public virtual int GetBarWidth()
		{
			// Reads the current width, which scale mode changes, while GetInitialBarWidth returns
			// the width captured when the bar part was bound.
			return PlayScript.DynamicRuntime.PSConverter.ToInt(m_bar.width);
		}
		
		public virtual int GetInitialBarWidth()
		{
			return PlayScript.DynamicRuntime.PSConverter.ToInt(m_initialBarBounds.width);
		}
	}
}
