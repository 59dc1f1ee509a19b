/*
 * Drives the home screen shown while the game boots: it builds its skin from the "home" layout,
 * fills text and images from welcome.xml and launch parameters, and reveals the menu once the user
 * is loaded. The constructor reads the community-news flag, starts the XML load and then creates
 * the skin, where each skin-part delegate stores and configures one control. ParseXML needs both
 * the XML and the skin, so it is called from the XML-ready callback and from OnChildrenCreated,
 * and whichever finishes last does the work. OnUserLoaded then fades out the logo and loading bar
 * and either fades in the menu, shows a reconnect notice, or goes straight to the intro or game.
 */
using System;
using System.Linq;
using System.Text;
using _root;
using Array = _root.Array;
using Math = _root.Math;
using flash.geom;
using flash.events;
using flash.net;
using engine.core;
using engine.asset;
using game.ui3d.core;
using game.ui3d.controls;
using game.ui.core;
using game.ui.data;
using game.managers;
using game.localization;
using game.messages.progression;
using game.network;
using game.telemetry;
using game.core;
using _AS3_RxWelcomeScreen_1420;
using String = System.String;
using Object = System.Object;

namespace game.ui3d.hud
{
	/// <summary>
	/// A panel that places itself and its children: auto positioning is turned off, PositionDialog
	/// is empty, and LayoutChildren works everything out from the stage size.
	/// </summary>
	public class RxWelcomeScreen : RxPanel
	{
		/// <summary>
		/// NEWS_TYPE_NEW and NEWS_TYPE_COMMUNITY are the tag names ParseXML looks up directly under
		/// the root of welcome.xml.
		/// </summary>
		public const string NEWS_TYPE_COMMUNITY = "community";
		public const string NEWS_TYPE_FEATURED = "featured";
		public const string NEWS_TYPE_NEW = "new";
		/// <summary>
		/// Launch parameter keys that hold per-locale objects with optional url, width and height
		/// fields for the two logos.
		/// </summary>
		private const string LOGO_PARAM = "welcome_screen_logo";
		private const string MAIN_LOGO_PARAM = "welcome_screen_main_logo";
		private RxProgressBar m_loadingBar;
		private RxBitmap m_logo;
		private RxBitmap m_mainLogo;
		private RxButton m_playButton;
		private RxTextLabel m_versionLabel;
		private RxButton m_notesButton;
		private RxTextLabel m_contentTitleLabel;
		private RxTextLabel m_newContentDetailList;
		/// <summary>
		/// Defaults to true. Only a launch parameter that exists and is false turns community news
		/// off. It must be set before the skin is created, because the community skin parts read
		/// it.
		/// </summary>
		private bool m_communityNewsEnabled = true;
		private RxUI3DElement m_mainContent;
		private RxTextLabel m_reconnectLabel;
		private RxCommunityNewsElement m_community1;
		private RxCommunityNewsElement m_community2;
		private RxCommunityNewsElement m_community3;
		private RxDropdownMenu m_regionDropdown;
		private RxUI3DElement m_featuredPod;
		private RxUIElementContainer m_signInPod;
		private RxButton m_appBadge;
		private RxButton m_appBadge2;
		private RxButton m_privacyNoticeButton;
		private RxBitmap m_splashImage;
		/// <summary>
		/// Root of welcome.xml. It stays null until the asset-ready callback fires, and it stays
		/// null if the load fails.
		/// </summary>
		private RxXMLNode m_infoXML;
		/// <summary>
		/// Built from the first item under the new tag and used for the patch-notes URL, so the
		/// notes button does nothing while this is null.
		/// </summary>
		private RxNewsDataItem m_newFeatureNewsItem;
		private RxSettingsControlBar m_settingsBar;

		public RxWelcomeScreen() : base()
		{
			SetAnimationsEnabled(false);

			// Exists is checked first so that a missing parameter keeps the default instead of
			// being read as false.
			if ((RxLaunchParameters.Exists("kr_welcome_screen_community_news_enabled")) && (RxLaunchParameters.GetBoolean("kr_welcome_screen_community_news_enabled") == false))
			{
				RxLog.Info("RxWelcomeScreen community news disabled");
				
				this.m_communityNewsEnabled = false;
			}

			m_autoPosition = false;

			// The XML load starts before CreateFromXFL so the fetch runs during skin creation.
			// ParseXML's guard makes whichever of the two finishes later do the parsing.
			LoadXMLData();
			CreateFromXFL("home");
			InvalidateBounds();
			SetBackKeyEnabled(false);
		}

        /// <summary>
        /// Each DefineSkinPart pairs a named element of the home layout with a delegate that stores
        /// and configures it. The second argument is true for the parts shared by all platforms and
        /// false for the badges, iPad promo, settings bar and privacy button.
        /// </summary>
        protected override void RegisterSkinParts()
        {
			//variables required on all platforms.. so lets get them up front
            DefineSkinPart("loadingBar", true, delegate (RxProgressBar element)
            {
                m_loadingBar = element;
                m_loadingBar.SetInfoTextLocaleId();
                // Progress runs from 0 to 1. OnChildrenCreated jumps it to 0.5 and
                // ShowContentIfPossible finishes it at 1.
                m_loadingBar.maxValue = 1.0;
                m_loadingBar.value = 0.0;
            });

            DefineSkinPart("logo", true, delegate(RxBitmap element)
            {
				m_logo = element;
				SetupLogo(m_logo);
            });

			DefineSkinPart("mainLogo", true, delegate(RxBitmap element)
			{
				m_mainLogo = element;
				// OnLogoLoaded removes this listener after the first completion.
				// OnRemovedFromStage removes it too, in case the image never finished.
				m_mainLogo.addEventListener(Event.COMPLETE, OnLogoLoaded);
				SetupMainLogo(m_mainLogo);
			});

			DefineSkinPart("splashImage", true, delegate(RxBitmap element)
			{
				m_splashImage = element;
				// The splash stays hidden with no URL until ParseXML supplies the image path.
				// OnSplashScreenLoaded then fades it in.
				m_splashImage.visible = false;
				m_splashImage.SetUrl(null);
				m_splashImage.addEventListener(Event.COMPLETE, OnSplashScreenLoaded);
			});

            DefineSkinPart("playButton", true, delegate(RxButton element)
            {
                m_playButton = element;
                m_playButton.SetLocaleId("button_label_play");
                m_playButton.SetCallback(OnPlayButtonClicked);
            });

            DefineSkinPart("versionLabel", true, delegate(RxTextLabel element)
            {
                m_versionLabel = element;
            });

            DefineSkinPart("betaLabel", true, delegate(RxTextLabel element)
            {
                element.SetLocaleId("label_beta", null, false);
            });

            DefineSkinPart("newContentHeader", true, delegate(RxTextLabel element)
            {
                element.SetLocaleId("label_welcome_new_content", null, false);
            });

            DefineSkinPart("notesButton", true, delegate(RxButton element)
            {
                m_notesButton = element;
				m_notesButton.SetLocaleId("label_welcome_patch_notes");
				m_notesButton.SetCallback(OnNotesButtonClicked);
            });


            DefineSkinPart("newContentLabel", true, delegate(RxTextLabel element)
            {
                m_contentTitleLabel = element;
            });


            DefineSkinPart("newContentDetailList", true, delegate(RxTextLabel element)
            {
                m_newContentDetailList = element;
                m_newContentDetailList.useHTMLText = true;
                // Holds the HTML detail text that ParseXML fills, capped at seven lines.
                m_newContentDetailList.SetMaxLines(7);
            });

            DefineSkinPart("mainContent", true, delegate(RxUI3DElement element)
            {
                m_mainContent = element;
                // Starts hidden. ShowContentIfPossible reveals it with an autoAlpha tween.
                m_mainContent.visible = false;
            });


            DefineSkinPart("reconnectLabel", true, delegate(RxTextLabel element)
            {
                m_reconnectLabel = element;
                m_reconnectLabel.visible = false;
                m_reconnectLabel.SetLocaleId("loading_reconnecting_label", null, false);
            });

            // When community news is off, the element is hidden and its field stays null.
            // ParseXML, LayoutChildren and ShowContentIfPossible then skip it through their null
            // checks.
            DefineSkinPart("community01", true, delegate(RxCommunityNewsElement element)
            {
                //sinc we fan an item w/out data, just hide it if its not needed
                if (this.m_communityNewsEnabled)
                {
                    m_community1 = element;
                    m_community1.visible = false;
                }
                else
                {
                    RxLog.Info("RxWelcomeScreen hide community01");
                    //hide the element.. 
                    element.visible = false;

                }
            });

            DefineSkinPart("community02", true, delegate(RxCommunityNewsElement element)
            {
                //sinc we fan an item w/out data, just hide it if its not needed
                if (this.m_communityNewsEnabled)
                {
                    m_community2 = element;
                    m_community2.visible = false;
                }
                else
                {
                    RxLog.Info("RxWelcomeScreen hide community02");
                    //hide the element.. 
                    element.visible = false;

                }
            });

            DefineSkinPart("community03", true, delegate(RxCommunityNewsElement element)
            {
                //sinc we fan an item w/out data, just hide it if its not needed
                if (this.m_communityNewsEnabled)
                {
                    m_community3 = element;
                    m_community3.visible = false;
                }
                else
                {
                    RxLog.Info("RxWelcomeScreen hide community03");
                    //hide the element.. 
                    element.visible = false;

                }
            });

            DefineSkinPart("regionDropdown", true, delegate(RxDropdownMenu element)
            {
                m_regionDropdown = element;
                // Configured at once, since the dropdown takes its regions from the localization
                // manager and not from the XML.
                ConfigureRegionDropdown();
            });

            DefineSkinPart("featuredPod", true, delegate(RxUI3DElement element)
            {
                m_featuredPod = element;
                m_featuredPod.visible = false;
            });

            DefineSkinPart("signInButton", true, delegate(RxButton element)
            {
                element.SetCallback(OnFBSignInButtonClicked);
                element.SetLocaleId("label_connect");
                // Each login button's visibility comes from its own feature setting, so any mix of
                // them can appear.
                element.visible = RxFeatureSettings.ShowFBLoginButton();
            });

            DefineSkinPart("rgLoginButton", true, delegate(RxButton element)
            {
                element.SetCallback(OnRGSignInButtonClicked);
                element.SetLocaleId("label_connect_rg");
                element.visible = RxFeatureSettings.ShowRGLoginButton();
            });

			DefineSkinPart("login101XPButton", true, delegate(RxButton element)
			{
				element.SetCallback(On101XPSignInButtonClicked);
				element.SetLocaleId("label_connect_101xp");
				element.visible = RxFeatureSettings.Show101XPLoginButton();
			});

			DefineSkinPart("signInInfoField", true, delegate(RxTextLabel element)
            {
                element.useHTMLText = true;
                element.SetLocaleId("label_sign_in_description", null, false);
            });

            DefineSkinPart("signInPod", true, delegate(RxUIElementContainer element)
            {
                m_signInPod = element;
                m_signInPod.GetLayout().SetVerticalGap(18);
				m_signInPod.GetLayout().align = "center";
				m_signInPod.visible = false;
            });

            DefineSkinPart("orLabel", true, delegate(RxTextLabel element)
            {
                element.SetLocaleId("label_or_uppercase", null, false);
                //We do this to hide the "or" label because otherwise we'd need a lot of 
                //skin parts loaded in any combination for positioning of this "or" label when
                //the skin is on intent to keep it simple
                element.visible = (RxFeatureSettings.ShowFBLoginButton() && (RxFeatureSettings.ShowRGLoginButton() || RxFeatureSettings.Show101XPLoginButton()));
            });

            DefineSkinPart("ipadContainer", false, delegate(RxUI3DElement element)
            {
                // Shown only on non-mobile targets whose launch parameters turn on the
                // iPadCrossPromoVisible flag.
                element.visible = RxTarget.IsMobile() == false && RxLaunchParameters.GetBoolean("iPadCrossPromoVisible");
            });

            DefineSkinPart("ipadLabel", false, delegate(RxTextLabel element)
            {
                element.SetLocaleId("welcome_screen_ipad_label");
            });

			DefineSkinPart("ipadBannerLabel", false, delegate(RxTextLabel element)
			{
				element.SetLocaleId("label_new");
				element.rotation = -45.7;
			});

			// appBadge and appBadge1 are alternatives chosen by appBadge2Enabled. The matching one
			// takes m_appBadge and the other is hidden, while appBadge2 shows only when the flag
			// is on.
			DefineSkinPart("appBadge", false, (RxButton element) => {
				if (RxLaunchParameters.GetBoolean("appBadge2Enabled") == false)
				{
					m_appBadge = element;
					m_appBadge.SetBackgroundImageUrl(RxLocalizationManager.GetAppBadgeImageUrl());
					m_appBadge.SetCallback(OnAppBadgeClicked);
					RxLocalizationManager.AddLocaleChangeCallback(this, OnLocaleChanged);
				} else {
					element.visible = false;
				}
			});

			DefineSkinPart("appBadge1", false, (RxButton element) => {
				if (RxLaunchParameters.GetBoolean("appBadge2Enabled"))
				{
					m_appBadge = element;
					m_appBadge.SetBackgroundImageUrl(RxLocalizationManager.GetAppBadgeImageUrl());
					m_appBadge.SetCallback(OnAppBadgeClicked);
					RxLocalizationManager.AddLocaleChangeCallback(this, OnLocaleChanged);
				} else {
					element.visible = false;
				}
			});

			DefineSkinPart("appBadge2", false, delegate(RxButton element) {
				m_appBadge2 = element;
				m_appBadge2.SetBackgroundImageUrl(RxLocalizationManager.GetAppBadge2ImageUrl());
				m_appBadge2.SetCallback(OnAppBadge2Clicked);
				m_appBadge2.visible = RxLaunchParameters.GetBoolean("appBadge2Enabled");
				RxLocalizationManager.AddLocaleChangeCallback(this, OnLocaleChanged);
			});

			DefineSkinPart("settingsBar", false, delegate(RxSettingsControlBar element)
			{
				m_settingsBar = element;
				m_settingsBar.visible = false;
			});

			DefineSkinPart("privacyNoticeButton", false, delegate(RxButton element)
			{
				m_privacyNoticeButton = element;
                m_privacyNoticeButton.SetLocaleId("label_privacy_notice_button");
                m_privacyNoticeButton.SetCallback(OnPrivacyNoticeClicked);
				// The privacy button follows the same feature setting as the 101XP login button.
				m_privacyNoticeButton.visible = RxFeatureSettings.Show101XPLoginButton();
			});
        }

		/// <summary>
		/// Reloads the badge images for the new locale. Badge fields left null by hidden badge
		/// parts are ignored.
		/// </summary>
		private void OnLocaleChanged(Event @event){
			if (m_appBadge != null)
			{
				m_appBadge.SetBackgroundImageUrl(RxLocalizationManager.GetAppBadgeImageUrl());
			}
			if (m_appBadge2 != null)
			{
				m_appBadge2.SetBackgroundImageUrl(RxLocalizationManager.GetAppBadge2ImageUrl());
			}
		}

		private void OnAppBadgeClicked()
		{
			RxAppStoreUtils.OpenAppStore("apple_ios");
		}

		private void OnAppBadge2Clicked()
		{
			RxAppStoreUtils.OpenAppStore("google_android");
		}

		private void OnPrivacyNoticeClicked()
		{
			URLRequest request = new URLRequest("https://www.publisher.example/privacy-policy");
			RxUI.NavigateToUrl(request, null, false);
		}

		/// <summary>
		/// success is false when skin parts are missing. In that case there is no pulse, no parsing
		/// and no progress update.
		/// </summary>
		protected override void OnChildrenCreated(Boolean success)
        {
            if (success) //this means, we have all the skin parts and can enable this screen
            {
				// Pulses the play button forever (repeat -1 with yoyo) after a one-second delay.
				// OnRemovedFromStage kills this tween.
				engine.tween.Tween.to(m_playButton, 1, new {
					delay = 1,
					repeat = -1,
					yoyo = true,
					colorMatrixFilter = new { brightness = 1.5, contrast = 1.5},
					ease = new Func<double, double, double, double, double>(engine.tween.easing.Sine.easeInOut)
				});

				// Covers the case where welcome.xml arrived before the skin: the earlier ParseXML
				// call from LoadXMLData returned early because the children did not exist yet.
				if (m_infoXML != null)
				{
					ParseXML();
				}

				// Jumps the bar to half, then eases it toward 0.95 over ten seconds, leaving the
				// last step for ShowContentIfPossible.
				m_loadingBar.value = 0.5;
				m_loadingBar.AnimateToValue(0.95, 10);
            }
        }

		/// <summary>
		/// Looks up the entry for the current locale in the launch-parameter object and copies
		/// whichever of url, width and height it has. A missing parameter, object or locale entry
		/// leaves the skin's defaults.
		/// </summary>
		private void SetupLogo(RxBitmap element)
		{
			if (RxLaunchParameters.Exists(LOGO_PARAM))
			{
				string logo = RxLaunchParameters.GetString(LOGO_PARAM);
				RxLog.Info("welcome screen logo " + logo);
				dynamic logoObj = RxLaunchParameters.GetObject(LOGO_PARAM);
				if (logoObj != null)
				{
					dynamic langLogo = logoObj[RxLocalizationManager.GetLocale()];
					if (langLogo != null)
					{
						if (langLogo.hasOwnProperty("url"))
						{
							element.url = langLogo.url;
						}
						if (langLogo.hasOwnProperty("width"))
						{
							element.width = langLogo.width;
						}

						if (langLogo.hasOwnProperty("height"))
						{
							element.height = langLogo.height;
						}
					}
				}
			}
		}

		/// <summary>
		/// Same per-locale lookup as SetupLogo, but it reads the main-logo parameter.
		/// </summary>
		private void SetupMainLogo(RxBitmap element)
		{
			if (RxLaunchParameters.Exists(MAIN_LOGO_PARAM))
			{
				string logo = RxLaunchParameters.GetString(MAIN_LOGO_PARAM);
				RxLog.Info("welcome screen main logo " + logo);
				dynamic logoObj = RxLaunchParameters.GetObject(MAIN_LOGO_PARAM);
				if (logoObj != null)
				{
					dynamic langLogo = logoObj[RxLocalizationManager.GetLocale()];
					if (langLogo != null)
					{
						if (langLogo.hasOwnProperty("url"))
						{
							element.url = langLogo.url;
						}
						if (langLogo.hasOwnProperty("width"))
						{
							element.width = langLogo.width;
						}

						if (langLogo.hasOwnProperty("height")) {
							element.height = langLogo.height;
						}
					}
				}
			}
		}

		/// <summary>
		/// Layout runs first so LayoutChildren can scale the loaded image before it fades from 0 to
		/// 1 over one second.
		/// </summary>
		private void OnSplashScreenLoaded(Event @event)
		{
			InvalidateBounds();
			LayoutChildren();

			m_splashImage.alpha = 0;
			m_splashImage.visible = true;
			engine.tween.Tween.to(m_splashImage, 1, new { alpha = 1});
		}

		/// <summary>
		/// The ready callback stores the root node. A null root is logged as an error, and bounds
		/// are invalidated in either case.
		/// </summary>
		private void LoadXMLData()
		{
			RxAssetXML asset = RxAssetXML.Load("welcome.xml");
			asset.OnReady(delegate() {
				m_infoXML = asset.GetXMLNode();
				if (m_infoXML != null)
				{
					ParseXML();
				}
				else
				{
					RxLog.Error("RxWelcomeScreen: Failed to load welcome.xml file!");
				}

				InvalidateBounds();
			});
		}

		/// <summary>
		/// Needs both the XML and the skin parts. Otherwise it returns silently and relies on its
		/// other caller to run it later.
		/// </summary>
		private void ParseXML()
		{
			if (m_infoXML != null && m_childrenCreated) {

				RxXMLNode mainNode = m_infoXML.GetFirstChildWithTag("main");
				if (mainNode != null)
				{
					RxXMLNode mainImageNode = mainNode.GetFirstChildWithTag("image");
					if (mainImageNode != null && m_splashImage != null)
					{
						// Once this image finishes loading, the COMPLETE listener added in
						// RegisterSkinParts fades it in.
						m_splashImage.SetUrl(mainImageNode.GetText());
					}
				}

				RxXMLNode newNode = m_infoXML.GetFirstChildWithTag(NEWS_TYPE_NEW);
				RxXMLNode itemNode = null;

				if (newNode != null) {
					itemNode = newNode.GetFirstChildWithTag("item");
					if (itemNode != null) {
						// Only the first item under the new tag is used; any further items are
						// ignored.
						m_newFeatureNewsItem = new RxNewsDataItem(itemNode);

						RxXMLNode titleNode = itemNode.GetFirstChildWithTag("title");
						if (titleNode != null)
						{
							String locId = titleNode.GetText();
							m_contentTitleLabel.SetLocaleId(locId, null, false);
						}


						RxXMLNode versionNode = itemNode.GetFirstChildWithTag("version");
						if (versionNode != null)
						{
							String versionNr = versionNode.GetText();
							// The version text is passed as a parameter to the
							// label_version_number string instead of being shown raw.
							m_versionLabel.SetLocaleId("label_version_number", new string[]{ versionNr}, false);
						}

						RxXMLNode buttonNode = itemNode.GetFirstChildWithTag("button");
						if (buttonNode != null)
						{
							String btnLabel = buttonNode.GetText();
							m_notesButton.SetLocaleId(btnLabel);
						}
					}
				}

				// Details come from that same first item. With no item the array stays empty.
				Array vars = new Array();
				if (itemNode != null)
				{
					Vector<RxXMLNode> details = itemNode.GetChildrenWithTag("detail");
					foreach (RxXMLNode detailNode in details)
					{
						String detailString = detailNode.GetText();
						vars.push(detailString);
					}
				}

				// The string id depends on the detail count. Counts of 2, 3 and 4 have their own
				// ids; any other count, including 0, 1 or more than 4, uses
				// label_welcome_details_5. For example, three detail nodes give
				// label_welcome_details_3 with those three strings as its parameters.
				if (vars.length == 2) {
					m_newContentDetailList.SetLocaleId("label_welcome_details_2", vars, false);
				} else if (vars.length == 3) {
					m_newContentDetailList.SetLocaleId("label_welcome_details_3", vars, false);
				} else if (vars.length == 4) {
					m_newContentDetailList.SetLocaleId("label_welcome_details_4", vars, false);
				} else {
					m_newContentDetailList.SetLocaleId("label_welcome_details_5", vars, false);
				}

				if (this.m_communityNewsEnabled) {
					RxXMLNode communityNode = m_infoXML.GetFirstChildWithTag(NEWS_TYPE_COMMUNITY);
					if (communityNode != null) {
						Vector<RxXMLNode> communityNodes = communityNode.GetChildrenWithTag("item");

						// Items go in order to the three slots. A slot is filled only if its
						// element exists and there are enough items, so with two items the third
						// element stays unfilled and hidden.
						if ((m_community1 != null) && (communityNodes.length >0))
						{
							itemNode = communityNodes[0];
							_parseCommunityItem(m_community1, itemNode);
						}

						if ((m_community2 != null) && (communityNodes.length >1))
						{
							itemNode = communityNodes[1];
							_parseCommunityItem(m_community2, itemNode);
						}

						if ((m_community3 != null) && (communityNodes.length > 2))
						{
							itemNode = communityNodes[2];
							_parseCommunityItem(m_community3, itemNode);
						}

					}
				}
			}
		}

		/// <summary>
		/// Hides the boot logo when the main logo finishes loading, then detaches itself so later
		/// COMPLETE events do nothing.
		/// </summary>
		protected virtual void OnLogoLoaded(Event @event) {
			RxMain.instance.HideBootLogo();
			if (@event.target is RxUI3DElement) {
				((RxUI3DElement) (@event.target)).removeEventListener(Event.COMPLETE, OnLogoLoaded);
			}
		}

		/// <summary>
		/// Copies each optional child (title, description, image, newLabel) into the element only
		/// when it is present, and hands the whole node to ParseUrls for its links.
		/// </summary>
		private void _parseCommunityItem(RxCommunityNewsElement community, RxXMLNode node)
		{
			RxXMLNode communityTitleNode = node.GetFirstChildWithTag("title");
			if (communityTitleNode != null)
			{
				String communityTitle = communityTitleNode.GetText();
				community.SetTitle(communityTitle);
			}

			RxXMLNode communityDescriptionNode = node.GetFirstChildWithTag("description");
			if (communityDescriptionNode != null)
			{
				String communityText = communityDescriptionNode.GetText();
				community.SetDescription(communityText);
			}

			community.ParseUrls(node);


			RxXMLNode communityImageNode = node.GetFirstChildWithTag("image");
			if (communityImageNode != null)
			{
				String communityIconUrl = communityImageNode.GetText();
				community.SetIconUrl(communityIconUrl);
			}

			RxXMLNode newNode = node.GetFirstChildWithTag("newLabel");
			if (newNode != null) {
				string newLabel = newNode.GetText();
                community.SetNewLabel(newLabel);
			}
		}


		protected override void LayoutChildren()
		{
			int w = (int) RxUI3DStage.instance.width;
			int h = (int) RxUI3DStage.instance.height;

			Rectangle viewRect = GetViewRect();

			if (m_splashImage != null && m_splashImage.IsAssetLoaded())
			{
				// Cover scaling: the larger ratio makes the image fill both dimensions, and the
				// overflow is split evenly on both sides. For a 1600x900 stage and an 800x300
				// image, scaleW is 2 and scaleH is 3, so the image becomes 2400x900 at x -400, y
				// 0.
				double scaleW = w / m_splashImage.bitmapWidth;
				double scaleH = h / m_splashImage.bitmapHeight;
				double scale = Math.max(scaleW, scaleH);

				m_splashImage.width = m_splashImage.bitmapWidth * scale;
				m_splashImage.height = m_splashImage.bitmapHeight * scale;
				m_splashImage.x = (w - m_splashImage.width) * 0.5;
				m_splashImage.y = (h - m_splashImage.height) * 0.5;
			}


			if (m_logo != null)
			{
				// The logo is centred only until the user is loaded. After that it keeps its last
				// position while ShowContentIfPossible fades it out.
				if (game.ui.core.RxUI.IsUserLoaded() == false)
				{
					m_logo.x = (int)((w - m_logo.width) * 0.5);
					m_logo.y = (int)((h - m_logo.height) * 0.5);
				}

                if(m_loadingBar != null)
                {
                    // Centres the bar as if it were 402 pixels wide and hangs it under the logo.
                    // On a 1280-wide stage, x is 439.
                    m_loadingBar.x = (w - 402) * 0.5;
                    m_loadingBar.y = m_logo.bottom;
                }

                if (m_reconnectLabel != null)
                {
                    m_reconnectLabel.x = (int)((w - m_reconnectLabel.width) * 0.5);
                    // The reconnect label sits under the loading bar when there is one, and
                    // otherwise directly under the logo.
                    m_reconnectLabel.y = m_loadingBar == null ? m_logo.bottom : m_loadingBar.y + m_loadingBar.height;
                }
			}

			// Parts that depend on the skin are positioned only once all children exist.
			if (m_childrenCreated)
			{
                //If we're on phone, we don't want to move these comps as the way phone skin is structured, everything is already
                if (RxTarget.IsPhone() == false)
                {
                    if (m_mainContent != null)
                    {
                        // Aligns the main content's right edge with the view rect's right edge. On
                        // a 1280-wide stage that edge is 1130; see GetViewRect.
                        m_mainContent.x = (viewRect.right - m_mainContent.width);
                        m_mainContent.y = 0;
                    }
                }

                if (m_settingsBar != null)
                {
                    // Phones pin the settings bar 10 pixels from the bottom-left corner; other
                    // targets pin it 5 pixels from the top-right corner.
                    if (RxTarget.IsPhone())
                    {
                        m_settingsBar.x = 10;
                        m_settingsBar.y = h - m_settingsBar.height - 10;
                    }
                    else
                    {
                        m_settingsBar.x = w - m_settingsBar.width - 5;
                        m_settingsBar.y = 5;
                    }
                }

				// Web only: the community cards sit 20 pixels above the bottom and are centred as
				// one row in the space left of the main content.
				if (RxTarget.IsWeb())
				{
					// width adds up the card widths, plus a 10-pixel gap after each of the first
					// two cards that are present.
					double width = 0;

					if (m_community1 != null)
					{
						m_community1.y = (int) (h - m_community1.height - 20);
						width += m_community1.width + 10;
					}

					if (m_community2 != null)
					{
						m_community2.y = (int) (h - m_community2.height - 20);
						width += m_community2.width + 10;
					}

					if (m_community3 != null)
					{
						m_community3.y = (int) (h - m_community3.height - 20);
						width += m_community3.width;
					}

					// Without main content, the whole stage width is used. For example, three
					// 300-wide cards on a 1280 stage add up to 920, so they start at x 180, then
					// 490 and 800.
					int widthRef = (int) (m_mainContent == null ? w : m_mainContent.x);
					double x = (widthRef - width) * 0.5;

					if (m_community1 != null)
					{
						m_community1.x = x;
						x += m_community1.width + 10;
					}

					if (m_community2 != null)
					{
						m_community2.x = x;
						x += m_community2.width + 10;
					}

					if (m_community3 != null)
					{
						m_community3.x = x;
					}
				}
			}
		}

		private int GetLogoLeft()
		{
			return 0;
		}

		private int GetLogoTop()
		{
			return 10;
		}

		protected override void OnStageResized(Event @event)
		{
			InvalidateBounds();

			if (m_logo != null && engine.tween.Tween.isTweening(m_logo))
			{
				StartLogoAnimation();
			}
		}

		/// <summary>
		/// Called once the user's data is loaded; subclasses can override it.
		/// </summary>
		public virtual void OnUserLoaded()
		{
			ShowContentIfPossible();
		}

		private void ShowContentIfPossible()
		{
			// All of the work below waits until RxUI reports the user as loaded. Without main
			// content, the non-reconnect path does nothing.
			if (RxUI.IsUserLoaded())
			{
				// A reconnect keeps the player on the loading view. It sends a SetMapName message
				// with the reconnect name and fades in the reconnect label instead of the menu.
				if (RxMaster.GetMapReason() != "reconnect")
				{
					if (m_mainContent != null)
					{
						// Content and community cards start transparent so the later tweens can
						// fade them in.
						m_mainContent.alpha = 0;
						if (m_community1 != null)
						{
							m_community1.alpha = 0;
						}
						if (m_community2 != null)
						{
							m_community2.alpha = 0;
						}
						if (m_community3 != null)
						{
							m_community3.alpha = 0;
						}

						// Stops the ten-second crawl toward 0.95, then finishes the bar at 1 over
						// 0.3 seconds, which matches the 0.3-second delay on the fades below.
						engine.tween.Tween.killTweensOf(m_loadingBar, false);
						m_loadingBar.AnimateToValue(1, 0.3);
						
						engine.tween.Tween.to(m_logo, 0.5, new {
							delay = 0.3,
							autoAlpha = 0
						});
						
						// When this fade completes, OnHideLoadingBarAnimationComplete sends
						// telemetry and hides the bar for good.
						engine.tween.Tween.to(m_loadingBar, 0.5, new {
							delay = 0.3,
							autoAlpha = 0,
							onComplete = new Action(OnHideLoadingBarAnimationComplete)
						});
						
						if( m_settingsBar != null)
						{
							engine.tween.Tween.to(m_settingsBar, 1, new {
								delay = 0.3,
								autoAlpha = 1
							});
						}


						// The menu is shown on mobile, or on other targets only after map b01m001
						// is completed. Otherwise the screen is skipped and the intro or game
						// loads at once.
						if (RxTarget.IsMobile() || RxProgressionManager.instance.IsMapCompleted("b01m001"))
						{
							engine.tween.Tween.to(m_mainContent, 1, new {
								delay = 0.3,
								autoAlpha = 1
							});

							if (RxTarget.IsMobile() == false)
							{
								if (m_community1 != null)
								{
									engine.tween.Tween.to(m_community1, 1, new {
										delay = 0.3,
										autoAlpha = 1
									});
								}

								if (m_community2 != null)
								{
									engine.tween.Tween.to(m_community2, 1, new {
										delay = 0.3,
										autoAlpha = 1
									});
								}

								if (m_community3 != null)
								{
									engine.tween.Tween.to(m_community3, 1, new {
										delay = 0.3,
										autoAlpha = 1
									});
								}
							}

							// The region dropdown fades in only when ConfigureRegionDropdown found
							// at least one region with a localized name.
							if ((m_regionDropdown != null) && (m_regionDropdown.GetItemGrid().GetNumItems() >0))
							{
								m_regionDropdown.alpha = 0;
								engine.tween.Tween.to(m_regionDropdown, 1, new {
									delay = 0.3,
									autoAlpha = 1
								});
							}

							StartLogoAnimation();

							// Mobile players who are not logged in get the sign-in pod instead of
							// the featured pod. In every other case the featured pod is shown and
							// the sign-in pod stays hidden.
							bool fullScreenLogin = (RxTarget.IsMobile() && RxAccountManager.instance.IsLoggedIn() == false);

							if (m_signInPod != null)
							{
								if (fullScreenLogin)
								{
									m_signInPod.alpha = 0;
									engine.tween.Tween.to(m_signInPod, 1, new {
										delay = 0.3,
										autoAlpha = 1
									});
								}
							}

							if (m_featuredPod != null && fullScreenLogin == false)
							{
								m_featuredPod.alpha = 0;
								engine.tween.Tween.to(m_featuredPod, 1, new {
									delay = 0.3,
									autoAlpha = 1
								});
							}
						}
						else
						{
							// When LoadIntro returns false, the game is loaded directly.
							// OnPlayButtonClicked follows the same rule.
							if (RxUI.LoadIntro() == false)
							{
								RxUI.LoadGame(true);
							}
						}
					}
				}
				else
				{
					RxProgression_SetMapName setMapMsg = new RxProgression_SetMapName();
					setMapMsg.mapName = "reconnect";
					RxTransactionServer.instance.SendMessage(setMapMsg);
					if (m_reconnectLabel != null)
					{
						m_reconnectLabel.alpha = 0;
						m_reconnectLabel.visible = true;
						engine.tween.Tween.to(m_reconnectLabel, 0.5, new {
							alpha = 1
						});
					}
				}
			}
		}

		private void StartLogoAnimation()
		{
		}

		/// <summary>
		/// Runs after the loading bar finishes fading and marks the welcome screen as ready in the
		/// funnel telemetry.
		/// </summary>
		void OnHideLoadingBarAnimationComplete()
		{
			RxFunnelTelemetry.SendEvent("game_load_40_welcome_screen_ready");
			//sometimes disconnect error happens and gets stuckd on loader, lets clear this one once we're in Welcome screen
			RxClientError.OnLoading(false);
			m_loadingBar.visible = false;

		}


		private void OnPlayButtonClicked()
		{
			// Blocks further clicks on every control of this screen while the game loads.
			mouseChildren = false;
			mouseEnabled = false;

			RxFunnelTelemetry.SendEvent("game_load_45_play_button_pressed");

			if (RxUI.LoadIntro() == false)
			{
				RxUI.LoadGame(true);
			}
		}

		/// <summary>
		/// Opens the patch-notes URL for the current locale in a new window. Nothing happens when
		/// the XML had no new item or that item has no URL for this locale.
		/// </summary>
		private void OnNotesButtonClicked()
		{

			String url = null;

			if(m_newFeatureNewsItem != null){
				url = m_newFeatureNewsItem.GetUrlForCurrentLocale();
			}

			if(url != null){
				URLRequest request = new URLRequest(url);
				RxUI.NavigateToUrl(request ,"_blank");
			}
		}

		/// <summary>
		/// Builds the dropdown items from the available server regions, keeping only regions that
		/// have a label_region_ string, and sets the button text to the current region.
		/// </summary>
		private void ConfigureRegionDropdown()
		{
			int selectedId = -1;
			Array regionServers = RxLocalizationManager.GetAvailableServerRegions();
			String currentRegion = RxLocalizationManager.GetCurrentServerRegion() ;

			RxArrayCollection itemsData = new RxArrayCollection();

			// Hidden here; ShowContentIfPossible fades it in only if it ends up with items.
			m_regionDropdown.visible = false;
			m_regionDropdown.SetAutoLayoutHeader(false);
			m_regionDropdown.SetDropdownPosition("bottom");
			m_regionDropdown.addEventListener("RxSelectionChanged", OnRegionSelected);

			Object logObj = null;

			//We also need to store the current region in the button label, but if Master is not complete we can't show the dropdown, so storing it there
			if (currentRegion == null)
			{
				// A null current region is logged along with the available regions, and the button
				// falls back to the default region label.
				if (regionServers != null)
				{
					logObj = new
					{
						availableRegions = regionServers.join(",")
					};
				}

				RxLog.Error("Player's current_region value is null", logObj);

				//this means the player is on one of the master regions, so lets show it as default
				m_regionDropdown.SetButtonLocaleId("label_selected_region", new string[] { "label_region_default" });
			}
			else
			{
				// For example, a current region of eu becomes the parameter label_region_eu.
				m_regionDropdown.SetButtonLocaleId("label_selected_region", new string[] { string.Concat("label_region_", currentRegion) });
			}

			if (regionServers != null && regionServers.length > 0)
			{
				dynamic elementObj;
				string idString;
				string regionString;

				for (int i = 0; i < regionServers.length; i++)
				{
					// Null or non-string entries are logged with the raw available_regions launch
					// parameter and then skipped.
					regionString = regionServers[i] as string;

					if (regionString == null)
					{
						logObj = new
						{
							currentRegion = currentRegion,
							index = i,
							availableRegions = RxLaunchParameters.GetString("available_regions")
						};

						RxLog.Error("Received a null available region", logObj);

						continue;
					}

					idString = "label_region_" + regionString;

					// Regions without a localized name are left out of the list.
					if (RxLocalizationManager.StringIdExists(idString) == false)
					{
						continue;
					}

					// selectedId records the index within regionServers of the first entry that
					// equals the current region. It stays -1 when none matches.
					if (selectedId == -1 && regionString == currentRegion)
					{
						selectedId = i;
					}

					elementObj = new RegionData(regionString, idString);

					itemsData.AddItem(elementObj);
				}
			}

			// With no usable region the grid gets no data provider, and ShowContentIfPossible
			// leaves the dropdown hidden.
			if (itemsData.GetLength() > 0)
			{
				m_regionDropdown.GetItemGrid().SetDataProvider(itemsData);
				m_regionDropdown.GetItemGrid().GetSelectionHelper().SetSelectedIndex(selectedId, false);
			}
		}

		protected override void PositionDialog()
		{
			// Just to prevent dialog centering
		}

		/// <summary>
		/// Computes the content area for a 1000-pixel layout. For a 1280 stage, the margin is
		/// max(10, 140) = 140, the width is min(1280, 1000) - 10 = 990 and the height is 551 - 10 =
		/// 541, so the rect spans x 140 to 1130. For an 800 stage the margin bottoms out at 10 and
		/// the right edge is 800.
		/// </summary>
		private Rectangle GetViewRect()
		{
			int width = (int) RxUI3DStage.instance.width;
			int height = (int) RxUI3DStage.instance.height;

			int marginTop = 45; //actual top in flash is 35, but the skin has a 10px padding
			int contentWidthOffset = 1000;
			int contentHeightOffset = 596 - marginTop;

			int contentMargin = (int) Math.max(10, (int) ((width - contentWidthOffset) * 0.5));
			int contentLeft = (int) (Math.min(width, contentWidthOffset) - 10);

			int contentBottom = contentHeightOffset - 10;
			return new Rectangle(contentMargin, marginTop, contentLeft, contentBottom);
		}

		/// <summary>
		/// Saves the chosen region as preferred and shows a modal alert with only an accept button
		/// and no close button. Accepting shows a busy indicator and refreshes the browser for that
		/// region, which is how the change takes effect.
		/// </summary>
		protected virtual void OnRegionSelected(Event RxUISelectionEvent)
		{

			if (m_regionDropdown != null)
			{
				RxToggleButton selectionButton = m_regionDropdown.GetItemGrid().GetSelectionHelper().GetSelectedElement() as RxToggleButton;

				RegionData regionData = selectionButton == null ? null : selectionButton.GetData() as RegionData;

				if (regionData != null)
				{
					RxRegion.SetPreferredRegion(regionData.regionId);

					//create an alert to tell user to refresh
					RxAlert alert = new RxAlert();
					alert.ConfigureButtonVisiblity(true, false, false, false);
					alert.SetTitleId("label_refresh_required");
					alert.SetMessageId("label_region_dialog_refresh_message");					
					alert.SetAcceptButtonLabel("label_refresh");
					alert.SetCloseButtonVisible(false);
					alert.SetButtonClickCallback(delegate(RxAlert alert2, int buttonIndex) {
						alert2.ToggleBusyIndicator(true);
						RxExternalInterface.RefreshBrowser(regionData.regionId);
					});

					alert.ShowModal(false, true);
				}
			}
		}

		/// <summary>
		/// Each sign-in button passes its provider id to the account manager, and all of them share
		/// OnLoginDialogClosed.
		/// </summary>
		private void OnFBSignInButtonClicked()
		{
			game.core.RxAccountManager.instance.Login(OnLoginDialogClosed, "facebook");
		}

		private void OnRGSignInButtonClicked()
		{
			game.core.RxAccountManager.instance.Login(OnLoginDialogClosed, "rumble");
		}

		private void On101XPSignInButtonClicked()
		{
			game.core.RxAccountManager.instance.Login(OnLoginDialogClosed, "101xp");
		}

        /// <summary>
        /// Hides the sign-in pod only on success; a failed or cancelled login leaves it as it was.
        /// </summary>
        private void OnLoginDialogClosed(bool success, bool canceled) 
        {
            if (success && m_signInPod != null)
            {
				m_signInPod.visible = false;
            }
        }

        /// <summary>
        /// Detaches the COMPLETE and selection handlers added during skin setup and stops the
        /// endless play-button pulse.
        /// </summary>
        protected override void OnRemovedFromStage()
        {
            base.OnRemovedFromStage();

			if (m_playButton != null) {
				engine.tween.Tween.killTweensOf(m_playButton, false);
			}

			if (m_mainLogo != null)
			{
				m_mainLogo.removeEventListener(Event.COMPLETE, OnLogoLoaded);
			}

			if( m_splashImage != null)
			{
				m_splashImage.removeEventListener(Event.COMPLETE, OnSplashScreenLoaded);
			}

			if (m_regionDropdown != null)
			{
				m_regionDropdown.removeEventListener("RxSelectionChanged", OnRegionSelected);
			}
        }
	}
}
