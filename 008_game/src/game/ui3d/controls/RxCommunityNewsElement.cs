/*
 * Renders one news entry as a button with a title, a two-line description and its shadow copy, a
 * "new" label and an icon. A click opens a locale-specific link in a new window. ParseUrls reads a
 * plain url tag as the default-locale link and url_<locale> tags for each locale in the locales
 * CSV, storing them through SetUrlForLocale. On click, GetUrlForLocale picks the current locale's
 * link, falls back to the default locale, and puts the player's ID in place of the
 * __player_gukey__ token. Text setters called before the skin is built are queued and replayed
 * once it is.
 */
using System;

namespace game.ui3d.controls
{
	public class RxCommunityNewsElement : RxButton
	{
		/// <summary>
		/// Shared dynamic index accessors, created lazily on first use.
		/// </summary>
		private static PlayScript.DynamicRuntime.PSGetIndex s_localeUrlGetter;

		private static PlayScript.DynamicRuntime.PSGetIndex s_defaultUrlGetter;

		private static PlayScript.DynamicRuntime.PSSetIndex s_urlSetter;

		private RxTextLabel m_descriptionLabel;

		private RxTextLabel m_descriptionShadowLabel;

		private RxTextLabel m_titleLabel;

		private RxTextLabel m_newLabel;

		/// <summary>
		/// Map from locale to URL, created by the first SetUrlForLocale call. While it is null,
		/// clicks do nothing.
		/// </summary>
		private object m_urls;

		public RxCommunityNewsElement() : base(null, null, false, 0u)
		{
			// Bounds are invalidated here and again when the icon finishes loading, so they are
			// recomputed once the image is in.
			this.InvalidateBounds(false);
		}

		protected override void RegisterSkinParts()
		{
			base.RegisterSkinParts();
			// Main and shadow descriptions are set up the same way, with a two-line limit.
			// SetDescription writes the same text to both.
			this.DefineSkinPart("labelDescription", true, new Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				this.m_descriptionLabel = element;
				this.m_descriptionLabel.text = string.Empty;
				this.m_descriptionLabel.SetMaxLines(2, true);
			}));
			this.DefineSkinPart("labelDescriptionShadow", true, new Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				this.m_descriptionShadowLabel = element;
				this.m_descriptionShadowLabel.text = string.Empty;
				this.m_descriptionShadowLabel.SetMaxLines(2, true);
			}));
			this.DefineSkinPart("labeltitle", true, new Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				this.m_titleLabel = element;
				this.m_titleLabel.text = string.Empty;
			}));
			this.DefineSkinPart("labelNew", true, new Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				this.m_newLabel = element;
				this.m_newLabel.text = string.Empty;
			}));
			this.DefineSkinPart("icon", true, new Action<RxBitmap>(delegate(RxBitmap element)
			{
				this.m_icon = element;
				// The listener is added with a weak reference (last argument true), and
				// CleanUpSkinParts removes it.
				this.m_icon.addEventListener("complete", new Action<flash.events.Event>(this.OnIconLoaded), false, 0, true);
			}));
		}

		protected override void CleanUpSkinParts()
		{
			this.m_icon.removeEventListener("complete", new Action<flash.events.Event>(this.OnIconLoaded), false);
			this.m_icon = null;
		}

		private void OnIconLoaded(flash.events.Event @event)
		{
			this.InvalidateBounds(false);
		}

		public override void OnMouseRollOver(game.ui3d.core.RxUI3DElement lastObject)
		{
			base.OnMouseRollOver(lastObject);
		}

		public override void OnMouseRollOut(game.ui3d.core.RxUI3DElement newTarget)
		{
			base.OnMouseRollOut(newTarget);
		}

		protected override void ExecuteClickCallback()
		{
			// Clicks go to ProcessClick instead of the base click callback.
			this.ProcessClick();
		}

		public virtual void ProcessClick()
		{
			if (this.m_urls != null)
			{
				string urlForLocale = this.GetUrlForLocale(game.localization.RxLocalizationManager.GetLocale());
				// A null or empty URL is falsy, so nothing opens when neither locale has a link.
				if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(urlForLocale))
				{
					game.ui.core.RxUI.NavigateToUrl(new flash.net.URLRequest(urlForLocale), "_blank", true, true);
				}
			}
		}

		private string GetUrlForLocale(string locale)
		{
			string url = null;
			if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(this.m_urls))
			{
				// The exact locale wins over the default locale. If neither key exists, url stays
				// null and no substitution runs.
				if (PlayScript.Dynamic.hasOwnProperty(this.m_urls, locale))
				{
					if (RxCommunityNewsElement.s_localeUrlGetter == null)
					{
						RxCommunityNewsElement.s_localeUrlGetter = new PlayScript.DynamicRuntime.PSGetIndex();
					}
					url = RxCommunityNewsElement.s_localeUrlGetter.GetIndexImplicitToString(this.m_urls, locale);
				}
				else if (PlayScript.Dynamic.hasOwnProperty(this.m_urls, game.localization.RxLocalizationManager.GetDefaultLocale()))
				{
					if (RxCommunityNewsElement.s_defaultUrlGetter == null)
					{
						RxCommunityNewsElement.s_defaultUrlGetter = new PlayScript.DynamicRuntime.PSGetIndex();
					}
					url = RxCommunityNewsElement.s_defaultUrlGetter.GetIndexImplicitToString(this.m_urls, game.localization.RxLocalizationManager.GetDefaultLocale());
				}
				if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(url))
				{
					// Puts the player's ID from RxUserCredentials in place of the token.
					url = _root.String.replace(url, "__player_gukey__", engine.network.RxUserCredentials.GetID());
				}
			}
			return url;
		}

		public virtual void ParseUrls(engine.core.RxXMLNode node)
		{
			// The untagged url is stored under the default locale first. A url_<default> tag found
			// later in the loop overwrites it.
			engine.core.RxXMLNode firstChildWithTag = node.GetFirstChildWithTag("url");
			if (firstChildWithTag != null)
			{
				string url = firstChildWithTag.GetText();
				this.SetUrlForLocale(game.localization.RxLocalizationManager.GetDefaultLocale(), url);
			}
			engine.asset.RxAssetCSV localesCSV = game.asset.RxGlobalAssets.s_localesCSV;
			// Starts at row 1, so row 0 of the locales CSV is never read as a locale.
			for (int i = 1; i < localesCSV.rows; i++)
			{
				string colString = localesCSV.GetColString("locale", i);
				string tag = "url_" + colString;
				firstChildWithTag = node.GetFirstChildWithTag(tag);
				if (firstChildWithTag != null)
				{
					string url = firstChildWithTag.GetText();
					this.SetUrlForLocale(colString, url);
				}
			}
		}

		public virtual void SetUrlForLocale(string locale, string url)
		{
			// Creates the map on first use. An existing entry for the same locale is overwritten.
			if (!PlayScript.DynamicRuntime.PSConverter.ToBoolean(this.m_urls))
			{
				this.m_urls = _root.Object_fn.Object();
			}
			if (RxCommunityNewsElement.s_urlSetter == null)
			{
				RxCommunityNewsElement.s_urlSetter = new PlayScript.DynamicRuntime.PSSetIndex();
			}
			RxCommunityNewsElement.s_urlSetter.SetIndexToString(this.m_urls, locale, url);
		}

		public virtual void SetTitle(string title)
		{
			_root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<string>(this.SetTitle), new object[]
			{
				title
			});
			if (this.m_childrenCreated)
			{
				// An empty title is skipped and the previous text stays. The title is used as a
				// locale ID, not shown as literal text.
				if (this.m_titleLabel != null && title != string.Empty)
				{
					this.m_titleLabel.SetLocaleId(title, null, false);
				}
			}
			else
			{
				this.AddInternalInitCallback(new Action<string>(this.SetTitle), args);
			}
		}

		public override void SetDescription(string description)
		{
			_root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<string>(this.SetDescription), new object[]
			{
				description
			});
			if (this.m_childrenCreated)
			{
				// A null description is ignored.
				if (description != null)
				{
					if (this.m_descriptionLabel != null)
					{
						this.m_descriptionLabel.SetLocaleId(description, null, false);
					}
					if (this.m_descriptionShadowLabel != null)
					{
						this.m_descriptionShadowLabel.SetLocaleId(description, null, false);
					}
				}
			}
			else
			{
				this.AddInternalInitCallback(new Action<string>(this.SetDescription), args);
			}
		}

		public virtual void SetNewLabel(string newLabel)
		{
			// This setter is not queued, so a call made before the label part exists has no
			// effect.
			if (this.m_newLabel != null)
			{
				this.m_newLabel.SetLocaleId(newLabel, null, false);
			}
		}
	}
}
