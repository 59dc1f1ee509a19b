/*
 * Shows a price on one of two skin buttons, gold or platinum, chosen from the current currency
 * info. SetCurrency, SetShowCounterOverride and SetPrice store state and call UpdateDisplayState.
 * That method picks the button to show, hides the other, and passes it the price, currency id,
 * icon URL and a sale flag. Enable, locale, telemetry and strikethrough setters forward the same
 * call to both buttons, so they stay in step whichever one is shown. Setters that forward to the
 * buttons queue themselves as init callbacks when called before the skin is built.
 */
using System;

namespace game.ui3d.controls
{
	public class RxCurrencyButton : game.ui3d.core.RxXFLElement
	{
		private game.messages.store.RxStore_CurrencyInfo m_currentCurrency;

		private int m_priceValue;

		private bool m_hideIfZero;

		private bool m_showCounterOverride;

		protected RxButton m_goldButton;

		protected RxButton m_platinumButton;

		public RxCurrencyButton(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}

		/// <summary>
		/// Part names other than gold and platinum are not passed to the base.
		/// </summary>
		protected override void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element)
		{
			if (name == "gold")
			{
				this.m_goldButton = (element as RxButton);
			}
			else if (name == "platinum")
			{
				this.m_platinumButton = (element as RxButton);
			}
		}

		public virtual void SetCurrency(game.messages.store.RxStore_CurrencyInfo val)
		{
			// Stored immediately rather than queued. UpdateDisplayState does nothing until the
			// children exist, and later updates use the stored currency.
			this.m_currentCurrency = val;
			this.UpdateDisplayState();
		}

		public virtual void SetShowCounterOverride(bool val)
		{
			this.m_showCounterOverride = val;
			this.UpdateDisplayState();
		}

		public virtual void SetPrice(int val, bool hideIfZero = false)
		{
			// Before the skin is built, the call is queued with its arguments and replayed. Price
			// and hideIfZero are only stored once the buttons exist.
			_root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<int, bool>(this.SetPrice), new object[]
			{
				val,
				hideIfZero
			});
			if (this.m_childrenCreated)
			{
				this.m_priceValue = val;
				this.m_hideIfZero = hideIfZero;
				this.UpdateDisplayState();
			}
			else
			{
				this.AddInternalInitCallback(new Action<int, bool>(this.SetPrice), args);
			}
		}

		public virtual void SetEnabled(bool val, bool updateMouseEnabled = true)
		{
			_root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<bool, bool>(this.SetEnabled), new object[]
			{
				val,
				updateMouseEnabled
			});
			if (this.m_childrenCreated)
			{
				if (this.m_goldButton != null)
				{
					this.m_goldButton.SetEnabled(val, updateMouseEnabled);
				}
				if (this.m_platinumButton != null)
				{
					this.m_platinumButton.SetEnabled(val, updateMouseEnabled);
				}
			}
			else
			{
				this.AddInternalInitCallback(new Action<bool, bool>(this.SetEnabled), args);
			}
		}

		public virtual void SetLocaleId(string localeId, _root.Array localeParams = null)
		{
			_root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<string, _root.Array>(this.SetLocaleId), new object[]
			{
				localeId,
				localeParams
			});
			if (this.m_childrenCreated)
			{
				if (this.m_goldButton != null)
				{
					this.m_goldButton.SetLocaleId(localeId, localeParams);
				}
				if (this.m_platinumButton != null)
				{
					this.m_platinumButton.SetLocaleId(localeId, localeParams);
				}
			}
			else
			{
				this.AddInternalInitCallback(new Action<string, _root.Array>(this.SetLocaleId), args);
			}
		}

		public virtual void SetTelemetryId(string telemetryId)
		{
			_root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<string>(this.SetTelemetryId), new object[]
			{
				telemetryId
			});
			if (this.m_childrenCreated)
			{
				if (this.m_goldButton != null)
				{
					this.m_goldButton.SetTelemetryId(telemetryId);
				}
				if (this.m_platinumButton != null)
				{
					this.m_platinumButton.SetTelemetryId(telemetryId);
				}
			}
			else
			{
				this.AddInternalInitCallback(new Action<string>(this.SetTelemetryId), args);
			}
		}

		public virtual void ToggleStrikethrough(bool value, uint lineColor = 0u, double height = 2.0)
		{
			_root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<bool, uint, double>(this.ToggleStrikethrough), new object[]
			{
				value,
				lineColor,
				height
			});
			if (this.m_childrenCreated)
			{
				if (this.m_goldButton != null)
				{
					this.m_goldButton.ToggleStrikethrough(value, lineColor, height);
				}
				if (this.m_platinumButton != null)
				{
					this.m_platinumButton.ToggleStrikethrough(value, lineColor, height);
				}
			}
			else
			{
				this.AddInternalInitCallback(new Action<bool, uint, double>(this.ToggleStrikethrough), args);
			}
		}

		protected override void UpdateDisplayState()
		{
			base.UpdateDisplayState();
			if (this.m_childrenCreated)
			{
				RxButton shownButton;
				RxButton hiddenButton;
				uint currency = 0u;
				string url = null;
				bool changeSale = true;
				// Clears the platinum filter first, because only some branches set it again.
				this.m_platinumButton.SetBackgroundColorMatrix(null);
				// Branches in order: a non-empty currencyItem shows the platinum button with that
				// item's inventory image, greyed. Next, missing info, currency 1 or the "platinum"
				// item name shows the platinum button with no URL. Currency 0 shows gold with the
				// coin icon and sale change off. Any other currency looks up its item name and
				// shows it greyed on the platinum button.
				if (this.m_currentCurrency != null && this.m_currentCurrency.currencyItem != "")
				{
					shownButton = this.m_platinumButton;
					hiddenButton = this.m_goldButton;
					currency = this.m_currentCurrency.currency;
					url = game.scene.RxItemPackageAsset.GetInventoryImageUrl(this.m_currentCurrency.currencyItem, false, 3u, false);
					shownButton.SetBackgroundColorMatrix(game.ui3d.graphics.utils.RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
					changeSale = true;
				}
				else if (this.m_currentCurrency == null || this.m_currentCurrency.currency == 1u || this.m_currentCurrency.currencyItem == "platinum")
				{
					shownButton = this.m_platinumButton;
					hiddenButton = this.m_goldButton;
					// With no currency info, 0 is passed as the currency id.
					currency = ((this.m_currentCurrency == null) ? 0u : this.m_currentCurrency.currency);
				}
				else if (this.m_currentCurrency.currency == 0u)
				{
					url = "icons/currency_coins.jxr";
					changeSale = false;
					shownButton = this.m_goldButton;
					hiddenButton = this.m_platinumButton;
					currency = this.m_currentCurrency.currency;
				}
				else
				{
					shownButton = this.m_platinumButton;
					hiddenButton = this.m_goldButton;
					currency = this.m_currentCurrency.currency;
					string currencyItemNameFromCurrency = game.store.RxStore.GetCurrencyItemNameFromCurrency((int)this.m_currentCurrency.currency);
					url = game.scene.RxItemPackageAsset.GetInventoryImageUrl(currencyItemNameFromCurrency, false, 3u, false);
					shownButton.SetBackgroundColorMatrix(game.ui3d.graphics.utils.RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
					changeSale = true;
				}
				if (hiddenButton != null)
				{
					hiddenButton.visible = false;
				}
				if (shownButton != null)
				{
					shownButton.visible = true;
					// A zero price or the override sets the counter to 1; otherwise it is set to
					// 0.
					if (this.m_priceValue == 0 || this.m_showCounterOverride)
					{
						shownButton.SetCounterValue(1, true);
					}
					else
					{
						shownButton.SetCounterValue(0, true);
					}
					shownButton.SetPriceValue(this.m_priceValue, (int)currency, this.m_hideIfZero, url, changeSale, true);
				}
			}
		}
	}
}
