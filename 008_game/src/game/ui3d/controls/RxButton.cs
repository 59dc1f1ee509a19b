/*
 * Implements a skinnable, clickable button on top of RxXFLElement. RegisterSkinParts binds named
 * parts of the loaded symbol (backgrounds, label fields, icon, price, counter, busy indicator,
 * hitbox) to fields, and OnChildrenCreated reapplies label text or locale that was stored before
 * those parts existed. Setters that touch skin parts check m_childrenCreated; before creation they
 * queue themselves and their arguments with AddInternalInitCallback, so they run again once the
 * skin is ready. Mouse handlers invalidate state, and UpdateDisplayState then recomputes color
 * filters and the visibility of the toggled and highlight parts from mouse state, _selected and
 * m_enabled. A click can toggle selection, then plays a sound and invokes the stored callback,
 * while UpdateBounds sizes the button around its label and centers the labels and icon.
 */
using PlayScript;
using System;
using game.ui3d.core;
using game.ui3d.graphics;
using game.ui3d.graphics.utils;
using game.ui3d.controls;
using engine.core;
using flash.geom;
using flash.net;
using game.ui3d.store;
using game.store;
using game.messages.store;
using game.network;
using engine.sound;
using flash.events;
using game.scene;
using game.ui.core;
using engine.math;
using flash.external;
using PlayScript.DynamicRuntime;

namespace game.ui3d.controls
{
	public class RxButton : RxXFLElement
	{
		/// <summary>
		/// Private so every change goes through SetEnabled, which keeps mouseChildren, the
		/// enable-change event and the display filters in step with it.
		/// </summary>
		private        bool m_enabled = true;
		protected      Delegate m_callback;
		/// <summary>
		/// Passed to the callback as its argument list by ExecuteClickCallback; when null, the
		/// callback is invoked with no arguments.
		/// </summary>
		protected      object m_callbackParam;
		protected      bool m_clickableWhenDragging;
		protected      string m_label;
		protected      string m_localeId;
		/// <summary>
		/// Kept with m_localeId so OnChildrenCreated can reapply the locale string once the label
		/// field exists.
		/// </summary>
		protected      _root.Array m_localeParams;
		protected      bool m_applyDisabledFilter;
		protected      string m_telemetryId;
		/// <summary>
		/// Mirrors the last value given to ToggleBusyIndicator, even while the indicator start or
		/// stop is still queued.
		/// </summary>
		protected      bool m_busy;
		protected      string m_clickSound = "uiButtonClick";
		/// <summary>
		/// Played instead of m_clickSound whenever the button is unselected at click time; both
		/// start with the same sound name.
		/// </summary>
		protected      string m_altClickSound = "uiButtonClick";
		protected      bool m_selectOnClick = true;
		protected      bool m_applyMouseOverFilter = true;
		protected      bool m_applyMouseDownFilter = true;
		protected      int m_paddingTop;
		protected      int m_paddingBottom;
		protected      int m_paddingLeft;
		protected      int m_paddingRight;
		protected      bool m_autoSizeWidth;
		protected      bool m_autoSizeHeight;
		protected      bool m_autoLayoutIcon;
		protected      bool m_autoLayoutLabelX = true;
		protected      bool m_autoLayoutLabelY = true;
		protected      RxColorMatrix m_backgroundColorMatrix;
		protected      bool m_hideIconWhenUnselected;
		/// <summary>
		/// Distance of the shadow label from the main label as authored in the skin; null until
		/// OnChildrenCreated finds both fields.
		/// </summary>
		protected      Point m_labelFieldShadowOffset;
		/// <summary>
		/// NaN means no minimum; SetAutoSizeMinWidth and SetAutoSizeMinHeight replace it and switch
		/// auto-sizing on or off.
		/// </summary>
		protected      double m_minAutoSizeWidth = double.NaN;
		protected      double m_minAutoSizeHeight = double.NaN;
		protected      RxTextLabel m_labelField;
		protected      RxTextLabel m_labelFieldShadow;
		protected      RxTextLabel m_descriptionField;
		protected      RxTextLabel m_priceLabel;
		protected      RxBitmap m_background;
		protected      RxBitmap m_icon;
		protected      RxBitmap m_priceIcon;
		protected      RxUI3DElement m_highlight;
		protected      RxUI3DElement m_selectedHighlight;
		protected      bool m_autoShowTooltipWhenDisabled = true;
		protected      RxTextLabel m_counterLabel;
		protected      RxUI3DElement m_counterContainer;
		protected      RxBusyIndicator m_busyIndicator;
		protected      RxUI3DElement m_labelContainer;
		protected      RxBitmap m_toggledBackground;
		protected      RxTextLabel m_toggledLabelField;
		protected      RxUI3DElement m_hitBox;
		/// <summary>
		/// One invoker shared by all buttons, created lazily on the first click that has no
		/// callback parameter.
		/// </summary>
		private static PSInvoke s_callbackInvoker;

		/// <summary>
		/// mouseChildren is false so the button, not its skin parts, receives pointer events.
		/// </summary>
		public RxButton(string xflFileName=null, string symbolName=null, bool preloadBitmaps=false, uint frame=0) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			this.mouseEnabled = true;
			this.mouseChildren = false;
			SetRollOverCursor("interactive");
		}

		/// <summary>
		/// Setting through this property passes false for updateMouseEnabled, so mouseEnabled stays
		/// as it was and clicks on a disabled button still reach OnMouseClick, whose disabled
		/// branch can show a tooltip.
		/// </summary>
		public virtual bool enabled
		{
			get
			{
				return IsEnabled();
			}
			set
			{
				SetEnabled(value, false);
			}
		}

		/// <summary>
		/// Toggled state is the base class's selection flag; writing goes through SetToggled so
		/// subclasses overriding it are honored.
		/// </summary>
		public virtual bool toggled
		{
			get
			{
				return base._selected;
			}
			set
			{
				SetToggled(value);
			}
		}

		/// <summary>
		/// Each DefineSkinPart call gives a part name and a setter that stores the matching child;
		/// "icon" and "iconDisplay", and "labelField" and "label", fill the same field, so skins
		/// may use either name.
		/// </summary>
		protected override void RegisterSkinParts()
		{
			DefineSkinPart("background", true, new Action<RxBitmap>((RxBitmap element) => {
				this.m_background = element;
			}));
			// The toggled background starts hidden; UpdateDisplayState shows it only while the
			// button is selected.
			DefineSkinPart("toggledBackground", true, new Action<RxBitmap>((RxBitmap element) => {
				this.m_toggledBackground = element;
				this.m_toggledBackground.visible = false;
			}));
			DefineSkinPart("icon", true, new Action<RxBitmap>((RxBitmap element) => {
				this.m_icon = element;
			}));
			DefineSkinPart("iconDisplay", true, new Action<RxBitmap>((RxBitmap element) => {
				this.m_icon = element;
			}));
			// Highlights start hidden, cannot take mouse events and are left out of bounds, so
			// showing them never changes the button's size or hit area.
			DefineSkinPart("highlight", true, new Action<RxUI3DElement>((RxUI3DElement element) => {
				this.m_highlight = element;
				this.m_highlight.visible = false;
				this.m_highlight.mouseEnabled = false;
				this.m_highlight.mouseChildren = false;
				this.m_highlight.includeInBounds = false;
			}));
			DefineSkinPart("selectedHighlight", true, new Action<RxUI3DElement>((RxUI3DElement element) => {
				this.m_selectedHighlight = element;
				this.m_selectedHighlight.visible = false;
				this.m_selectedHighlight.mouseEnabled = false;
				this.m_selectedHighlight.mouseChildren = false;
				this.m_selectedHighlight.includeInBounds = false;
			}));
			DefineSkinPart("labelField", true, new Action<RxTextLabel>((RxTextLabel element) => {
				this.m_labelField = element;
			}));
			DefineSkinPart("label", true, new Action<RxTextLabel>((RxTextLabel element) => {
				this.m_labelField = element;
			}));
			DefineSkinPart("labelFieldShadow", true, new Action<RxTextLabel>((RxTextLabel element) => {
				this.m_labelFieldShadow = element;
			}));
			DefineSkinPart("toggledLabelField", true, new Action<RxTextLabel>((RxTextLabel element) => {
				this.m_toggledLabelField = element;
				this.m_toggledLabelField.visible = false;
			}));
			DefineSkinPart("descriptionField", true, new Action<RxTextLabel>((RxTextLabel element) => {
				this.m_descriptionField = element;
			}));
			DefineSkinPart("counterLabel", true, new Action<RxTextLabel>((RxTextLabel element) => {
				this.m_counterLabel = element;
			}));
			DefineSkinPart("counterContainer", true, new Action<RxUI3DElement>((RxUI3DElement element) => {
				this.m_counterContainer = element;
			}));
			// Auto-hide lets the indicator stay invisible while not running.
			DefineSkinPart("busyIndicator", true, new Action<RxBusyIndicator>((RxBusyIndicator element) => {
				this.m_busyIndicator = element;
				this.m_busyIndicator.SetAutoHide(true);
			}));
			DefineSkinPart("priceIcon", true, new Action<RxBitmap>((RxBitmap element) => {
				this.m_priceIcon = element;
			}));
			DefineSkinPart("priceLabel", true, new Action<RxTextLabel>((RxTextLabel element) => {
				this.m_priceLabel = element;
			}));
			// The weakly referenced resize listener re-centers labels whenever the container's
			// contents change size, and the container's layout is centered when it is an
			// RxUIElementContainer.
			DefineSkinPart("labelContainer", true, new Action<RxUI3DElement>((RxUI3DElement element) => {
				this.m_labelContainer = element;
				this.m_labelContainer.addEventListener("resize", new Action<flash.events.Event>(this.OnLabelContainerResized), false, 0, true);
				if (this.m_labelContainer is RxUIElementContainer) 
				{
					(this.m_labelContainer as RxUIElementContainer).GetLayout().align = "center";
				}
				this.SetAutoLayoutLabel(true, true);
			}));
			// These two parts are hidden and never stored, so they stay off unless other code
			// finds them.
			DefineSkinPart("gradientImg", true, new Action<RxBitmap>((RxBitmap element) => {
				element.visible = false;
			}));
			DefineSkinPart("strikethroughImage", true, new Action<RxBitmap>((RxBitmap element) => {
				element.visible = false;
			}));
			// Alpha 0 keeps the hitbox invisible while IsPointInBounds still tests against it; it
			// is left out of bounds so it does not enlarge the button.
			DefineSkinPart("hitbox", true, new Action<RxUI3DElement>((RxUI3DElement element) => {
				this.m_hitBox = element;
				this.m_hitBox.alpha = 0;
				this.m_hitBox.includeInBounds = false;
			}));
		}

		/// <summary>
		/// Text fields get their locale id cleared before the reference is dropped, and the busy
		/// indicator is stopped, so neither keeps working for a skin that is being torn down.
		/// </summary>
		protected override void CleanUpSkinParts()
		{
			base.CleanUpSkinParts();
			this.m_background = null;
			this.m_toggledBackground = null;
			this.m_icon = null;
			this.m_highlight = null;
			this.m_selectedHighlight = null;
			if (this.m_descriptionField != null) 
			{
				this.m_descriptionField.SetLocaleId(null, null, false);
				this.m_descriptionField = null;
			}
			if (this.m_busyIndicator != null) 
			{
				this.m_busyIndicator.Stop();
				this.m_busyIndicator = null;
			}
			if (this.m_labelField != null) 
			{
				this.m_labelField.SetLocaleId(null, null, false);
				this.m_labelField = null;
			}
			if (this.m_labelFieldShadow != null) 
			{
				this.m_labelFieldShadow.SetLocaleId(null, null, false);
				this.m_labelFieldShadow = null;
			}
			if (this.m_counterLabel != null) 
			{
				this.m_counterLabel.SetLocaleId(null, null, false);
				this.m_counterLabel = null;
			}
			if (this.m_toggledLabelField != null) 
			{
				this.m_toggledLabelField.SetLocaleId(null, null, false);
				this.m_toggledLabelField = null;
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success) 
			{
				if (this.m_labelField != null) 
				{
					// A locale id wins over a plain label; both were stored by SetLocaleId or
					// SetLabel before the label field existed.
					if (PSConverter.ToBoolean(this.m_localeId)) 
					{
						SetLocaleId(this.m_localeId, this.m_localeParams);
					}
					else if (PSConverter.ToBoolean(this.m_label)) 
					{
						SetLabel(this.m_label);
					}
					if (this.m_labelFieldShadow != null) 
					{
						// Captures the authored shadow offset before any auto-layout moves the
						// labels; PositionLabels adds it back when centering the shadow.
						this.m_labelFieldShadowOffset = new Point(this.m_labelFieldShadow.x - this.m_labelField.x, this.m_labelFieldShadow.y - this.m_labelField.y);
					}
				}
				if (this.m_background != null && this.m_labelContainer != null) 
				{
					// With a background present, the background rather than the label container
					// sets the bounds.
					this.m_labelContainer.includeInBounds = false;
				}
			}
			// Runs even when creation failed; with the default hideIfZero a value of 0 hides the
			// counter label and its container.
			if (this.m_counterContainer != null) 
			{
				SetCounterValue(0);
			}
		}

		public virtual void SetIconUrl(string url = null, bool supportsHiRes=false)
		{
			if (this.m_icon != null) 
			{
				this.m_icon.SetUrl(url, supportsHiRes);
			}
		}

		public virtual RxBitmap GetPriceIcon()
		{
			return this.m_priceIcon;
		}

		/// <summary>
		/// The arguments array is built before the check so the call can be queued and replayed
		/// unchanged if the skin is not yet created.
		/// </summary>
		public virtual void SetBackgroundImageUrl(string url, bool supportsHiRes=false)
		{
			_root.Array args = Support.CreateArgumentsArray(new Action<string, bool>(this.SetBackgroundImageUrl), url, supportsHiRes);
			if (this.m_childrenCreated) 
			{
				if (this.m_background != null) 
				{
					this.m_background.SetUrl(url, supportsHiRes);
				}
			}
			else 
			{
				AddInternalInitCallback(new Action<string, bool>(this.SetBackgroundImageUrl), args);
			}
		}

		/// <summary>
		/// Clearing m_label makes the locale id the only text source that OnChildrenCreated will
		/// reapply.
		/// </summary>
		public virtual void SetLocaleId(string localeId, _root.Array localeParams=null)
		{
			this.m_localeId = localeId;
			this.m_localeParams = localeParams;
			this.m_label = null;
			if (this.m_labelField != null) 
			{
				this.m_labelField.SetLocaleId(this.m_localeId, this.m_localeParams, false);
			}
			if (this.m_labelFieldShadow != null) 
			{
				this.m_labelFieldShadow.SetLocaleId(this.m_localeId, this.m_localeParams, false);
			}
			if (this.m_toggledLabelField != null) 
			{
				this.m_toggledLabelField.SetLocaleId(this.m_localeId, this.m_localeParams, false);
			}
		}

		public virtual void SetSelectOnClick(bool value)
		{
			this.m_selectOnClick = value;
		}

		/// <summary>
		/// SetLocaleId runs first because it clears m_label; storing the label before that call
		/// would wipe it again.
		/// </summary>
		public virtual void SetLabel(string value)
		{
			SetLocaleId(null, null);
			this.m_label = value;
			if (this.m_labelField != null) 
			{
				this.m_labelField.text = value;
			}
			if (this.m_labelFieldShadow != null) 
			{
				this.m_labelFieldShadow.text = value;
			}
			if (this.m_toggledLabelField != null) 
			{
				this.m_toggledLabelField.text = value;
			}
		}

		public virtual void SetDescription(string value)
		{
			_root.Array args = Support.CreateArgumentsArray(new Action<string>(this.SetDescription), value);
			if (this.m_childrenCreated) 
			{
				if (this.m_descriptionField != null) 
				{
					this.m_descriptionField.text = value;
				}
			}
			else 
			{
				AddInternalInitCallback(new Action<string>(this.SetDescription), args);
			}
		}

		public virtual void SetDescriptionLocaleId(string value, _root.Array @params=null)
		{
			_root.Array args = Support.CreateArgumentsArray(new Action<string, _root.Array>(this.SetDescriptionLocaleId), value, @params);
			if (this.m_childrenCreated) 
			{
				if (this.m_descriptionField != null) 
				{
					this.m_descriptionField.SetLocaleId(value, @params, false);
				}
			}
			else 
			{
				AddInternalInitCallback(new Action<string, _root.Array>(this.SetDescriptionLocaleId), args);
			}
		}

		/// <summary>
		/// A negative price hides both the price label and the icon; otherwise the label shows the
		/// formatted price and the icon gets the currency image or the override URL.
		/// </summary>
		public virtual void SetPriceValue(int price, int currency = 0, bool hideIfZero=false, string currencyUrlOverride=null, bool keepIconSize=false, bool showFreeStringIfZero=true)
		{
			_root.Array args = Support.CreateArgumentsArray(new Action<int, int, bool, string, bool, bool>(this.SetPriceValue), price, currency, hideIfZero, currencyUrlOverride, keepIconSize, showFreeStringIfZero);
			if (this.m_childrenCreated) 
			{
				if (this.m_priceLabel != null) 
				{
					if (price < 0) 
					{
						this.m_priceLabel.visible = false;
					}
					else 
					{
						this.m_priceLabel.SetLabelToFormattedInt(price, showFreeStringIfZero);
						// Zero hides the label only when hideIfZero is true; with
						// showFreeStringIfZero the formatted zero is shown as the label's free
						// string.
						this.m_priceLabel.visible = price != 0 || hideIfZero == false;
					}
				}
				if (this.m_priceIcon != null) 
				{
					if (price < 0) 
					{
						this.m_priceIcon.visible = false;
					}
					else 
					{
						// Size is read before the URL changes so keepIconSize can restore it after
						// the new image is set.
						int iconWidth = PSConverter.ToInt(this.m_priceIcon.width);
						int iconHeight = PSConverter.ToInt(this.m_priceIcon.height);
						this.m_priceIcon.url = PSConverter.ToBoolean(currencyUrlOverride) == false ? RxStore.GetIconUrlForCurrency(currency, true) : currencyUrlOverride;
						// && binds tighter than ||: price 0 with showFreeStringIfZero true hides
						// the icon, so a free price shows only the label; price 0, both flags
						// false, shows the icon too.
						this.m_priceIcon.visible = price != 0 || showFreeStringIfZero == false && hideIfZero == false;
						if (keepIconSize) 
						{
							this.m_priceIcon.width = iconWidth;
							this.m_priceIcon.height = iconHeight;
						}
					}
				}
				if (this.m_labelContainer != null) 
				{
					RxUIElementContainer container = this.m_labelContainer as RxUIElementContainer;
					if (container != null) 
					{
						// Gap is 5 for a non-zero price and 10 for zero, e.g. price 250 gives 5.
						container.GetLayout().SetHorizontalGap(price != 0 ? 5 : 10);
					}
				}
			}
			else 
			{
				AddInternalInitCallback(new Action<int, int, bool, string, bool, bool>(this.SetPriceValue), args);
			}
		}

		/// <summary>
		/// Uses the first currency of the offer; an offer that is null or has no items or
		/// currencies calls SetPriceValue with -1, hiding label and icon.
		/// </summary>
		public virtual void SetPriceValueToOffer(RxStore_OfferInfo offer, bool hideIfZero = false)
		{
			_root.Array args = Support.CreateArgumentsArray(new Action<RxStore_OfferInfo, bool>(this.SetPriceValueToOffer), offer, hideIfZero);
			if (!this.m_childrenCreated) 
			{
				AddInternalInitCallback(new Action<RxStore_OfferInfo, bool>(this.SetPriceValueToOffer), args);
				return;
			}
			if (offer != null && offer.items.length > 0 && offer.currencies.length > 0) 
			{
				RxStore_CurrencyInfo currencyInfo = offer.currencies[0];
				int offerPrice = RxPurchaseManager3D.GetPriceForPlayer(offer, currencyInfo);
				string currencyUrlOverride = null;
				// When the offer lists currency items, the first item's inventory image becomes
				// the price icon and the background is turned black and white.
				if (offer.currencyItems != null && offer.currencyItems.length > 0) 
				{
					currencyUrlOverride = RxItemPackageAsset.GetInventoryImageUrl(offer.currencyItems[0].currencyItem, false, 3u, false);
					SetBackgroundColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
					SetPriceValue(offerPrice, (int)currencyInfo.currency, hideIfZero, currencyUrlOverride, false, true);
				}
				else if (currencyInfo.currency == 0 || currencyInfo.currency == 1) 
				{
					SetPriceValue(offerPrice, (int)currencyInfo.currency, hideIfZero, null, false, true);
				}
				else 
				{
					string itemName = RxStore.GetCurrencyItemNameFromCurrency((int)offer.currencies[0].currency);
					currencyUrlOverride = RxItemPackageAsset.GetInventoryImageUrl(itemName, false, 3u, false);
					SetBackgroundColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
					SetPriceValue(offerPrice, (int)currencyInfo.currency, hideIfZero, currencyUrlOverride, false, true);
				}
			}
			else 
			{
				SetPriceValue(-1, 0, true, null, false, true);
			}
		}

		/// <summary>
		/// The sell price and currency come from the item record; a non-empty sell item name then
		/// replaces the icon that SetPriceValue picked with that item's inventory image.
		/// </summary>
		public virtual void SetPriceToItemSellValue(RxItemRecord itemRecord, bool hideIfZero)
		{
			_root.Array args = Support.CreateArgumentsArray(new Action<RxItemRecord, bool>(this.SetPriceToItemSellValue), itemRecord, hideIfZero);
			if (!this.m_childrenCreated) 
			{
				AddInternalInitCallback(new Action<RxItemRecord, bool>(this.SetPriceToItemSellValue), args);
				return;
			}
			if (itemRecord != null) 
			{
				int sellCurrency = itemRecord.GetSellCurrency();
				SetPriceValue(itemRecord.GetSell(), sellCurrency, hideIfZero);
				if (this.m_priceIcon != null) 
				{
					string itemName = itemRecord.GetSellItem();
					if (itemName != null && Convert.ToInt32(itemName.Length) > 0) 
					{
						this.m_priceIcon.SetUrl(RxItemPackageAsset.GetInventoryImageUrl(itemName, false, 3u, false), false);
					}
					else 
					{
						this.m_priceIcon.SetUrl(RxStore.GetIconUrlForCurrency(sellCurrency, true), false);
					}
				}
			}
			else 
			{
				// Price 0 with hideIfZero hides the label and, because showFreeStringIfZero is
				// true, the icon; the icon URL is then cleared as well.
				SetPriceValue(0, -1, true, null, false, true);
				if (this.m_priceIcon != null) 
				{
					this.m_priceIcon.SetUrl(null, false);
				}
			}
		}

		public virtual void SetClickSound(string value)
		{
			this.m_clickSound = value;
		}

		/// <summary>
		/// The counter shows when hideIfZero is false or the value is non-zero, e.g. (0, true)
		/// hides it and (3, true) shows "3" formatted.
		/// </summary>
		public virtual void SetCounterValue(int value = 0, bool hideIfZero=true)
		{
			bool isVisible = hideIfZero == false || value != 0;
			if (this.m_counterLabel != null) 
			{
				this.m_counterLabel.SetTextToFormattedInt(value);
				this.m_counterLabel.visible = isVisible;
			}
			if (this.m_counterContainer != null) 
			{
				this.m_counterContainer.visible = isVisible;
			}
		}

		/// <summary>
		/// Sets visibility directly without changing the text, overriding what SetCounterValue
		/// decided until it is called again.
		/// </summary>
		public virtual void ToggleCounterLabel(bool value)
		{
			if (this.m_counterLabel != null) 
			{
				this.m_counterLabel.visible = value;
			}
			if (this.m_counterContainer != null) 
			{
				this.m_counterContainer.visible = value;
			}
		}

		/// <summary>
		/// m_busy is set at once; the indicator start or stop is queued when the skin is not
		/// created yet.
		/// </summary>
		public virtual void ToggleBusyIndicator(bool value)
		{
			_root.Array args = Support.CreateArgumentsArray(new Action<bool>(this.ToggleBusyIndicator), value);
			this.m_busy = value;
			if (this.m_childrenCreated) 
			{
				if (this.m_busyIndicator != null) 
				{
					if (value) 
					{
						this.m_busyIndicator.Start();
					}
					else 
					{
						this.m_busyIndicator.Stop();
					}
				}
			}
			else 
			{
				AddInternalInitCallback(new Action<bool>(this.ToggleBusyIndicator), args);
			}
		}

		public virtual bool IsToggleBusy()
		{
			return this.m_busy;
		}

		/// <summary>
		/// These filter setters only store the flag and invalidate display state;
		/// UpdateDisplayState applies the change on its next run.
		/// </summary>
		public virtual void SetApplyDisabledFilters(bool value)
		{
			this.m_applyDisabledFilter = value;
			InvalidateDisplayState();
		}

		public virtual void SetApplyMouseOverFilters(bool value)
		{
			this.m_applyMouseOverFilter = value;
			InvalidateDisplayState();
		}

		protected virtual bool GetApplyMouseOverFilters()
		{
			return this.m_applyMouseOverFilter;
		}

		public virtual void SetApplyMouseDownFilters(bool value)
		{
			this.m_applyMouseDownFilter = value;
			InvalidateDisplayState();
		}

		protected virtual bool GetApplyMouseDownFilters()
		{
			return this.m_applyMouseDownFilter;
		}

		public virtual void FlipBackgroundImage(bool flipHorizontal, bool flipVertical = false)
		{
			_root.Array args = Support.CreateArgumentsArray(new Action<bool, bool>(this.FlipBackgroundImage), flipHorizontal, flipVertical);
			if (this.m_childrenCreated) 
			{
				if (this.m_background != null) 
				{
					this.m_background.SetFlipHorizontal(flipHorizontal);
					this.m_background.SetFlipVertical(flipVertical);
				}
			}
			else 
			{
				AddInternalInitCallback(new Action<bool, bool>(this.FlipBackgroundImage), args);
			}
		}
		public virtual void FlipIconImage(bool flipHorizontal, bool flipVertical = false)
		{
			_root.Array args = Support.CreateArgumentsArray(new Action<bool, bool>(this.FlipIconImage), flipHorizontal, flipVertical);
			if (this.m_childrenCreated) 
			{
				if (this.m_icon != null) 
				{
					this.m_icon.SetFlipHorizontal(flipHorizontal);
					this.m_icon.SetFlipVertical(flipVertical);
				}
			}
			else 
			{
				AddInternalInitCallback(new Action<bool, bool>(this.FlipIconImage), args);
			}
		}

		public virtual bool IsClickableWhenDragging()
		{
			return this.m_clickableWhenDragging;
		}

		public virtual void SetClickableWhileDragging(bool value)
		{
			this.m_clickableWhenDragging = value;
		}

		public override void OnMouseRollOver(RxUI3DElement lastObject)
		{
			base.OnMouseRollOver(lastObject);
			// Each mouse transition invalidates state so UpdateDisplayState can redo the over,
			// down and highlight visuals.
			InvalidateState(1u);
		}

		public override void OnMouseRollOut(RxUI3DElement newTarget)
		{
			base.OnMouseRollOut(newTarget);
			InvalidateState(1u);
		}

		public override void OnMouseDown()
		{
			base.OnMouseDown();
			InvalidateState(1u);
			// A stage-wide mouseUp listener is added so releasing the pointer outside the button
			// still refreshes its state.
			AddMouseEventListeners();
		}

		public override void OnMouseUp()
		{
			base.OnMouseUp();
			InvalidateState(1u);
		}

		/// <summary>
		/// Runs for any mouse release on the stage after a press on this button, then removes its
		/// own listener so it fires once per press.
		/// </summary>
		protected virtual void OnStageMouseUp(flash.events.Event @event)
		{
			InvalidateState(1u);
			RemoveMouseEventListeners();
		}

		/// <summary>
		/// Disabled buttons neither toggle nor run the callback; on mobile they can still show
		/// their tooltip if m_autoShowTooltipWhenDisabled is set.
		/// </summary>
		public override void OnMouseClick()
		{
			if (m_enabled == true) 
			{
				if (m_selectOnClick) 
				{
					// Toggling happens before DoClick, so the click sound and the callback already
					// see the new selection state.
					SetToggled(!base._selected);
				}
				DoClick();
				// A tooltip with showType 1 is shown after every enabled click.
				if (this.m_tooltipInfo != null && this.m_tooltipInfo.showType == 1u) 
				{
					ShowTooltip();
				}
			}
			else if (RxTarget.IsMobile() && this.m_tooltipInfo != null && this.m_autoShowTooltipWhenDisabled) 
			{
				ShowTooltip();
			}
		}

		public virtual void DoClick()
		{
			PlayClickSound();
			ExecuteClickCallback();
		}

		/// <summary>
		/// The roll-over cursor is set only when enabled, but the roll-over sound plays either way;
		/// rolling out resets the cursor at the same priority.
		/// </summary>
		protected override void SetMouseOver(bool value)
		{
			if (value) 
			{
				if (this.m_enabled && this.m_rollOverCursor != null) 
				{
					RxUICursor.SetState(this.m_rollOverCursor, this.m_cursorPriority);
				}
				if (PSConverter.ToBoolean(this.m_rollOverSound))
				{
					RxSoundTable.Play("ui", this.m_rollOverSound);
				}
			}
			else if (this.m_rollOverCursor != null) 
			{
				RxUICursor.SetState(null, this.m_cursorPriority);
			}
		}

		private void AddMouseEventListeners()
		{
			RxUI3DStage.instance.addEventListener("mouseUp", new Action<flash.events.Event>(this.OnStageMouseUp), false, 0, true);
		}

		private void RemoveMouseEventListeners()
		{
			RxUI3DStage.instance.removeEventListener("mouseUp", new Action<flash.events.Event>(this.OnStageMouseUp), false);
		}

		protected virtual void PlayClickSound()
		{
			// Because OnMouseClick toggles first, a click that deselects the button plays the
			// alternate sound and one that selects it plays m_clickSound; an empty alternate sound
			// always falls back to m_clickSound.
			if (PSConverter.ToBoolean(this.m_altClickSound) && base._selected == false)
			{
				RxSoundTable.Play("ui", this.m_altClickSound);
			}
			else if (PSConverter.ToBoolean(this.m_clickSound)) 
			{
				RxSoundTable.Play("ui", this.m_clickSound);
			}
		}

		protected virtual void ExecuteClickCallback()
		{
			if (this.m_callback != null) 
			{
				if (this.m_callbackParam != null) 
				{
					// The parameter array becomes the callback's argument list, called with a null
					// this.
					_root.Function.apply(this.m_callback, null, (_root.Array)this.m_callbackParam);
				}
				else 
				{
					if (s_callbackInvoker == null) 
					{
						s_callbackInvoker = new PSInvoke(0);
					}
					s_callbackInvoker.InvokeAction0(this.m_callback);
				}
			}
		}

		public virtual void SetCallback(Delegate callback, _root.Array callbackParam=null)
		{
			this.m_callback = callback;
			this.m_callbackParam = callbackParam;
		}

		public virtual bool IsEnabled()
		{
			return this.m_enabled;
		}

		/// <summary>
		/// Does nothing when the value is unchanged, so the enable-change event and display
		/// invalidation only follow real changes.
		/// </summary>
		public virtual void SetEnabled(bool enabled, bool updateMouseEnabled=true)
		{
			if (this.m_enabled != enabled) 
			{
				this.m_enabled = enabled;
				// mouseChildren always follows the enabled state; mouseEnabled does so only when
				// updateMouseEnabled is true.
				this.mouseChildren = this.m_enabled;
				if (updateMouseEnabled) 
				{
					this.mouseEnabled = this.m_enabled;
				}
				RxUI.SendButtonEnableChangeEvent(this);
				InvalidateDisplayState();
			}
		}

		public virtual string GetTelemetryId()
		{
			return this.m_telemetryId;
		}

		public virtual void SetTelemetryId(string telemetryId)
		{
			this.m_telemetryId = telemetryId;
		}

		public virtual RxTextLabel GetTextLabel()
		{
			return this.m_labelField;
		}

		/// <summary>
		/// Strikethrough is drawn on the price label only; the call is queued until the skin
		/// exists.
		/// </summary>
		public virtual void ToggleStrikethrough(bool value, uint lineColor=0, double height=2)
		{
			_root.Array args = Support.CreateArgumentsArray(new Action<bool, uint, double>(this.ToggleStrikethrough), value, lineColor, height);
			if (this.m_childrenCreated) 
			{
				if (this.m_priceLabel != null) 
				{
					this.m_priceLabel.ToggleStrikethrough(value, lineColor, height);
				}
			}
			else 
			{
				AddInternalInitCallback(new Action<bool, uint, double>(this.ToggleStrikethrough), args);
			}
		}

		/// <summary>
		/// Accepts null (clears text), a string (a locale id when the localization manager knows
		/// it, plain text otherwise) or an object whose optional localeId, localeParams, label,
		/// icon, supportsHiRes and enabled properties are applied.
		/// </summary>
		public override void SetData(object data)
		{
			this._data = data;
			if (this._data == null) 
			{
				SetLocaleId(null, null);
				SetLabel(null);
			}
			else if (this._data is string) 
			{
				string str = PSConverter.ToString(this._data);
				if (game.localization.RxLocalizationManager.StringIdExists(str)) 
				{
					SetLocaleId(str, null);
				}
				else 
				{
					SetLabel(str);
				}
			}
			else 
			{
				// localeId takes precedence over label; a missing localeParams passes null.
				if (Dynamic.hasOwnProperty(this._data, "localeId")) 
				{
					SetLocaleId(PSConverter.ToString(this._data.localeId), (_root.Array)PSConverter.UntypedToObject(Dynamic.hasOwnProperty(this._data, "localeParams") ? this._data.localeParams : null));
				}
				else if (Dynamic.hasOwnProperty(this._data, "label")) 
				{
					SetLabel(PSConverter.ToString(this._data.label));
				}
				if (Dynamic.hasOwnProperty(this._data, "icon")) 
				{
					SetIconUrl(PSConverter.ToString(this._data.icon), Dynamic.hasOwnProperty(this._data, "supportsHiRes") ? PSConverter.ToBoolean(this._data.supportsHiRes) : false);
				}
				if (Dynamic.hasOwnProperty(this._data, "enabled")) 
				{
					// Unlike the enabled property, this path also updates mouseEnabled.
					SetEnabled(PSConverter.ToBoolean(this._data.enabled));
				}
			}
			InvalidateDisplayState();
		}

		protected virtual void OnLabelContainerResized(flash.events.Event @event)
		{
			PositionLabels();
		}

		/// <summary>
		/// With a label container only the container is centered; otherwise each label field is
		/// centered on its own, the shadow keeping its authored offset.
		/// </summary>
		protected virtual void PositionLabels()
		{
			if (this.m_labelContainer != null) 
			{
				AutoLayoutLabel(this.m_labelContainer);
			}
			else 
			{
				if (this.m_labelField != null) 
				{
					AutoLayoutLabel(this.m_labelField);
				}
				if (this.m_labelFieldShadow != null) 
				{
					if (this.m_labelFieldShadowOffset != null) 
					{
						AutoLayoutLabel(this.m_labelFieldShadow, this.m_labelFieldShadowOffset.x, this.m_labelFieldShadowOffset.y);
					}
					else 
					{
						AutoLayoutLabel(this.m_labelFieldShadow);
					}
				}
				if (this.m_toggledLabelField != null) 
				{
					AutoLayoutLabel(this.m_toggledLabelField);
				}
			}
		}

		/// <summary>
		/// Centers on the background along each axis whose auto-layout flag is set, e.g. background
		/// x 0, width 200 and text width 80 give x 60 plus offsetX; without a background nothing
		/// moves.
		/// </summary>
		private void AutoLayoutLabel(RxUI3DElement textElement, double offsetX=0, double offsetY=0)
		{
			if (textElement != null) 
			{
				if (this.m_autoLayoutLabelX && this.m_background != null) 
				{
					textElement.x = this.m_background.x + (this.m_background.width - textElement.width) * 0.5 + offsetX;
				}
				if (this.m_autoLayoutLabelY && this.m_background != null) 
				{
					textElement.y = this.m_background.y + (this.m_background.height - textElement.height) * 0.5 + offsetY;
				}
			}
		}

		/// <summary>
		/// A hitbox skin part replaces the default bounds test, so the clickable area can differ
		/// from the visible art.
		/// </summary>
		public override bool IsPointInBounds(double x, double y)
		{
			if (this.m_hitBox != null) 
			{
				return this.m_hitBox.IsPointInBounds(x, y);
			}
			return base.IsPointInBounds(x, y);
		}

		public override bool UpdateBounds()
		{
			// The label container is measured when present, otherwise the label field.
			RxUI3DElement labelDisplay = this.m_labelContainer == null ? this.m_labelField : this.m_labelContainer;
			if (labelDisplay != null) 
			{
				if (this.m_autoSizeHeight) 
				{
					// The minimum applies to the label size before padding: label height 20,
					// minimum 30, padding 4 and 4 give 30 + 8 = 38; with no minimum it gives 28.
					double autoHeight = (double.IsNaN(this.m_minAutoSizeHeight) ? labelDisplay.height : RxMath.MaxNumber(m_minAutoSizeHeight, labelDisplay.height));
					this.height = this.m_paddingTop + this.m_paddingBottom + autoHeight;
					// Afterwards the height is also raised to at least the minimum itself.
					if (double.IsNaN(this.m_minAutoSizeHeight) == false && this.m_minAutoSizeHeight > this.height) 
					{
						this.height = this.m_minAutoSizeHeight;
					}
				}
				if (this.m_autoSizeWidth) 
				{
					double autoWidth = (double.IsNaN(this.m_minAutoSizeWidth) ? labelDisplay.width : RxMath.MaxNumber(m_minAutoSizeWidth, labelDisplay.width));
					this.width = this.m_paddingLeft + this.m_paddingRight + autoWidth;
					if (double.IsNaN(this.m_minAutoSizeWidth) == false && this.m_minAutoSizeWidth > this.width) 
					{
						this.width = this.m_minAutoSizeWidth;
					}
				}
			}
			// Backgrounds are stretched to the button size only along the axes being auto-sized.
			if (m_background != null) 
			{
				if (m_autoSizeWidth) 
				{
					m_background.width = this.width;
				}
				if (m_autoSizeHeight) 
				{
					m_background.height = this.height;
				}
			}
			if (m_toggledBackground != null) 
			{
				if (m_autoSizeWidth) 
				{
					m_toggledBackground.width = this.width;
				}
				if (m_autoSizeHeight) 
				{
					m_toggledBackground.height = this.height;
				}
			}
			// Labels are positioned after the backgrounds are resized, since AutoLayoutLabel
			// centers on the background's current size.
			if (labelDisplay != null) 
			{
				PositionLabels();
			}
			if (this.m_icon != null && m_autoLayoutIcon) 
			{
				// Centers the icon in the button, e.g. width 100 and icon width 40 give x 30.
				this.m_icon.x = (this.width - this.m_icon.width) * 0.5;
				this.m_icon.y = (this.height - this.m_icon.height) * 0.5;
			}
			return base.UpdateBounds();
		}

		protected override void UpdateDisplayState()
		{
			// Both mouse matrices are removed first so repeated updates never stack them; mouse
			// down takes priority over mouse over.
			RemoveColorMatrix(RxColorMatrixConstants.BUTTON_DOWN_DARKEN);
			RemoveColorMatrix(RxColorMatrixConstants.BRIGHTEN_LESS_TRANSFORM);
			if (IsMouseDown() && GetApplyMouseDownFilters()) 
			{
				AddColorMatrix(RxColorMatrixConstants.BUTTON_DOWN_DARKEN);
			}
			else if (IsMouseOver() == true) 
			{
				if (GetApplyMouseOverFilters()) 
				{
					AddColorMatrix(RxColorMatrixConstants.BRIGHTEN_LESS_TRANSFORM);
				}
			}
			if (this.m_highlight != null) 
			{
				this.m_highlight.visible = IsMouseOver();
			}
			UpdateDisabledFilters();
			// The toggled background and toggled label, when the skin has them, replace the normal
			// ones while selected.
			if (this.m_toggledBackground != null) 
			{
				this.m_toggledBackground.visible = base._selected;
				if (this.m_background != null) 
				{
					this.m_background.visible = !base._selected;
				}
			}
			if (this.m_toggledLabelField != null) 
			{
				this.m_toggledLabelField.visible = base._selected;
				if (this.m_labelField != null) 
				{
					this.m_labelField.visible = !base._selected;
				}
			}
			if (this.m_selectedHighlight != null) 
			{
				this.m_selectedHighlight.visible = base._selected;
			}
			if (this.m_icon != null && m_hideIconWhenUnselected == true) 
			{
				this.m_icon.visible = base._selected;
			}
		}

		/// <summary>
		/// Removes the previously applied matrix before adding the new one, so only one background
		/// matrix is active; null just removes it. Without a background the call does nothing and
		/// the matrix is not stored.
		/// </summary>
		public virtual void SetBackgroundColorMatrix(RxColorMatrix mtx)
		{
			if (this.m_background != null) 
			{
				if (this.m_backgroundColorMatrix != null) 
				{
					this.m_background.RemoveColorMatrix(this.m_backgroundColorMatrix);
				}
				this.m_backgroundColorMatrix = mtx;
				if (this.m_backgroundColorMatrix != null) 
				{
					this.m_background.AddColorMatrix(this.m_backgroundColorMatrix);
				}
			}
		}

		public override bool CanSelect()
		{
			return IsEnabled();
		}

		/// <summary>
		/// Only acts when disabled filters are requested: a disabled button gets black-and-white
		/// plus dark matrices, and enabling removes both.
		/// </summary>
		protected virtual void UpdateDisabledFilters()
		{
			if (m_applyDisabledFilter == true) 
			{
				if (m_enabled == true) 
				{
					RemoveColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
					RemoveColorMatrix(RxColorMatrixConstants.DARK_TRANSFORM);
				}
				else 
				{
					AddColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
					AddColorMatrix(RxColorMatrixConstants.DARK_TRANSFORM);
				}
			}
		}

		public virtual void SetAutoSizeEnabled(bool autoSizeWidth, bool autoSizeHeight, bool resetSizing=true)
		{
			this.m_autoSizeWidth = autoSizeWidth;
			this.m_autoSizeHeight = autoSizeHeight;
		}

		public virtual void SetAutoSizeMinWidth(double value)
		{
			// Stores the minimum and turns auto-size on or off from whether the value is
			// non-zero.
			this.m_minAutoSizeWidth = value;
			this.m_autoSizeWidth = PSConverter.ToBoolean(value);
			InvalidateBounds();
		}

		/// <summary>
		/// Same rule as the width version: a non-zero value both sets the minimum and turns height
		/// auto-sizing on, and zero turns it off.
		/// </summary>
		public virtual void SetAutoSizeMinHeight(double value)
		{
			this.m_minAutoSizeHeight = value;
			this.m_autoSizeHeight = PSConverter.ToBoolean(value);
			InvalidateBounds();
		}

		public virtual void SetAutoLayoutIcon(bool autoLayout)
		{
			this.m_autoLayoutIcon = autoLayout;
			InvalidateBounds();
		}

		public virtual void SetAutoLayoutLabel(bool autoLayout)
		{
			SetAutoLayoutLabel(autoLayout, autoLayout);
		}

		/// <summary>
		/// Bounds are invalidated only when a flag is switched on; switching off leaves the labels
		/// where they were last placed.
		/// </summary>
		public virtual void SetAutoLayoutLabel(bool layoutX, bool layoutY)
		{
			if (this.m_autoLayoutLabelX != layoutX) 
			{
				this.m_autoLayoutLabelX = layoutX;
				if (layoutX) 
				{
					InvalidateBounds();
				}
			}
			if (this.m_autoLayoutLabelY != layoutY) 
			{
				this.m_autoLayoutLabelY = layoutY;
				if (layoutY) 
				{
					InvalidateBounds();
				}
			}
		}

		/// <summary>
		/// Values are stored as int and used by the next UpdateBounds run; this call does not
		/// invalidate bounds itself.
		/// </summary>
		public virtual void SetPadding(double pl, double pr, double pt, double pb)
		{
			this.m_paddingLeft = PSConverter.ToInt(pl);
			this.m_paddingRight = PSConverter.ToInt(pr);
			this.m_paddingTop = PSConverter.ToInt(pt);
			this.m_paddingBottom = PSConverter.ToInt(pb);
		}

		public virtual RxBitmap GetBackgroundDisplay()
		{
			return this.m_background;
		}

		public virtual void SetToggled(bool value)
		{
			SetSelected(value);
		}

		public virtual bool IsToggled()
		{
			return IsSelected();
		}

		/// <summary>
		/// When set, UpdateDisplayState shows the icon only while the button is selected.
		/// </summary>
		public virtual void SetHideIconWhenUnselected(bool value)
		{
			m_hideIconWhenUnselected = value;
			InvalidateDisplayState();
		}

		public virtual void SetAlternateClickSound(string value)
		{
			this.m_altClickSound = value;
		}
	}
}
