/*
 * Shows an image on the 3D UI stage, loaded from a URL, an entry in a shared UI texture atlas, or
 * a standalone GPU texture. Any URL setter ends in SetAbsoluteUrl, which stores the URL and calls
 * LoadUrl once the element is on stage. LoadUrl waits for the atlas JSON, then ExecuteLoad picks
 * the image source and loads an RxAssetImage. OnImageLoaded installs the texture and sizes the
 * element, and Render marks it initialized once the texture is ready, which sets default UVs or
 * lays out scale-9 slices. In scale-9 mode the element never draws itself; it owns up to nine
 * child RxBitmaps, each drawing one slice laid out through static scratch arrays shared by all
 * instances.
 */
using PlayScript;
using System;

namespace game.ui3d.controls
{
    using game.graphics.away3d;
    using game.ui.core;
    using _root;
    using PlayScript.DynamicRuntime;
    using engine.asset;
    using engine.core;
    using engine.graphics;
    using engine.graphics.resources;
    using engine.loader;
    using engine.math;
    using engine.network;
    using engine.social;
    using flash.accessibility;
    using flash.desktop;
    using flash.display;
    using flash.display3D;
    using flash.display3D.textures;
    using flash.errors;
    using flash.events;
    using flash.external;
    using flash.filters;
    using flash.geom;
    using flash.globalization;
    using flash.media;
    using flash.net;
    using flash.printing;
    using flash.profiler;
    using flash.sampler;
    using flash.security;
    using flash.system;
    using flash.text;
    using flash.text.engine;
    using flash.text.ime;
    using flash.ui;
    using flash.utils;
    using flash.xml;
    using game.core;
    using game.managers;
    using game.ui3d.core;
    using game.ui3d.graphics.utils;
    using System.Runtime.CompilerServices;
    using PlayScript.Expando;
    
    public class RxBitmap : RxShape
    {


        /// <summary>
        /// An atlas entry whose atlasUrl starts with this prefix is not loaded from the atlas page;
        /// ExecuteLoad then loads the short url as its own GPU texture instead.
        /// </summary>
        public const string SINGLES_DIR_BASE_NAME = "singles";
        /// <summary>
        /// Folder holding the atlas JSON files and atlas pages, and the fallback folder for
        /// non-item images that are not found in an atlas.
        /// </summary>
        public const string UI_ATLAS_DIR = "ui/atlases/";
        /// <summary>
        /// Scale-9 layouts: type 0 cuts a 3x3 grid of nine slices, type 1 three side-by-side slices
        /// that stretch horizontally, type 2 three stacked slices that stretch vertically.
        /// </summary>
        public const uint SCALE9_TYPE_SCALE9 = 0;
        public const uint SCALE9_TYPE_HSCALE3 = 1;
        public const uint SCALE9_TYPE_VSCALE3 = 2;
        /// <summary>
        /// Size entries in the atlas JSON are keyed by this prefix plus a page base name, kept
        /// apart from the per-image entries.
        /// </summary>
        private const string JSON_SIZE_PREFIX = "__size|";
        /// <summary>
        /// Counters bumped by the portrait, LoadUrl, ExecuteLoad and OnImageLoaded paths; their
        /// values prefix the warning log lines so calls can be matched up.
        /// </summary>
        private static int foo = 0;
        private static int bar = 0;
        private static int baz = 0;
        private static int quux = 0;
        /// <summary>
        /// Assets given an extra reference by KeepTemporaryAssetReference, used as keys;
        /// ClearTemporaryAssetReferences releases them all and starts a fresh dictionary.
        /// </summary>
        private static Dictionary s_tempReferences = new Dictionary(true);
        private static bool s_storeTempReferences;
        private static RxUVCoords s_tmpUV = new RxUVCoords();
        /// <summary>
        /// Four grid lines per axis in the element's unit space: entries 0 and 3 stay at the edges
        /// 0 and 1, and entries 1 and 2 are rewritten on each scale-9 layout.
        /// </summary>
        private static Array s_gridX = Array_fn.Array(new int[] {     0,     0,     0,     1});
        private static Array s_gridY = Array_fn.Array(new int[] {     0,     0,     0,     1});
        /// <summary>
        /// Texture coordinates of the same four grid lines, rewritten per layout from the atlas
        /// entry; shared across all instances, so a layout must use them before another starts.
        /// </summary>
        private static Array s_uValues = Array_fn.Array(new int[] {     0,     0,     0,     1});
        private static Array s_vValues = Array_fn.Array(new int[] {     0,     0,     0,     1});
        private static RxUVCoords s_tmpUVCoords = new RxUVCoords();

        /// <summary>
        /// URL actually being loaded; ExecuteLoad can replace it with the resolved GPU texture URL,
        /// and OnImageLoaded compares the loaded asset against it.
        /// </summary>
        private string m_url;
        /// <summary>
        /// Base file name used as the key into the atlas JSON, or the whole url for item images.
        /// </summary>
        private string m_shortUrl;
        /// <summary>
        /// Atlas page URL when the image comes from an atlas; OnImageLoaded accepts an asset
        /// matching either this or m_url.
        /// </summary>
        private string m_atlasUrl;
        private bool m_useHiRes;
        private RxAssetImage m_asset;
        /// <summary>
        /// Atlas entry for the current image: normalized x, y, width, height within its page, plus
        /// the page's atlasUrl; null when the image is not in an atlas.
        /// </summary>
        private dynamic m_atlasInfo;
        /// <summary>
        /// Set once SetUVCoords is called; from then on atlas and default UVs no longer overwrite
        /// the caller's coordinates.
        /// </summary>
        private bool m_explicitUV;
        /// <summary>
        /// Unflipped UVs as origin plus extent; m_transformedUV holds the flipped copy sent to the
        /// GPU when a flip is on.
        /// </summary>
        private RxUVCoords m_uv;
        private RxUVCoords m_transformedUV;
        /// <summary>
        /// Non-null means scale-9 mode: the inset rectangle in the sub-image's pixels, with
        /// children drawing the slices.
        /// </summary>
        private Rectangle m_scaleRect;
        private uint m_scale9Type;
        private bool m_usingAtlasUVs;
        /// <summary>
        /// Set when size or flip changes so UpdateBounds redoes the scale-9 layout.
        /// </summary>
        private bool m_scaleChanged;
        private bool m_autoSizeToContent;
        private bool m_flipVertical;
        private bool m_flipHorizontal;
        private uint m_color = 16777215;
        private bool m_hideCenterScale9Piece;
        private double m_scaleXMultiplier = 1;
        private double m_scaleYMultiplier = 1;
        /// <summary>
        /// True when the atlas page name contains "_opaque"; such bitmaps can go into the stage's
        /// opaque render group.
        /// </summary>
        private bool m_isOpaque;
        private bool m_inOpaqueRenderGroup;
        /// <summary>
        /// Mouse input is off for the element and its children, and no roll-over sound is set.
        /// </summary>
        public RxBitmap()
        {
            mouseChildren = false;
            mouseEnabled = false;
            m_gpuVars.type = 1;
            m_rollOverSound = null;
        }

        public virtual string url
        {
            // In scale-9 mode the current inset rectangle, type and hi-res flag are reused, so
            // assigning a url keeps the slicing.
            set
            {
                if (m_scaleRect != null)
                {
                    this.SetScale9Url(value, this.m_scaleRect.left, this.m_scaleRect.top, this.m_scaleRect.width, this.m_scaleRect.height, this.m_scale9Type, this.m_useHiRes);
                }
                else
                {
                    this.SetUrl(value, false);
                }
                return;
            }
        }

        private RxGPUTexture2D texture
        {
            get
            {
                return m_gpuVars.texture;
            }
            set
            {
                m_gpuVars.texture = value;
                return;
            }
        }

        public override string name
        {
            // In scale-9 mode each child is renamed to the new name plus "_s9_" and its index.
            set
            {
                base.name = value;
                if (m_scaleRect != null)
                {
                    for (int i0 = 0; i0 < base.numChildren; ++i0)
                    {
                        RxUI3DElement child = this.getChildAt(i0);
                        child.name = (value + "_s9_" + i0);
                    }
                }
                return;
            }
        }

        public virtual double bitmapWidth
        {
            // For an atlas image the entry's normalized width times the page width gives pixels,
            // e.g. 0.25 of a 1024-wide page is 256; 0 before any asset exists.
            get
            {
                if (m_asset != null)
                {
                    if (PSConverter.ToBoolean(m_atlasInfo))
                    {
                        return  //ASTypes.number
                            (/*obj*/m_atlasInfo.width * m_asset.GetWidth());
                    }
                    else
                    {
                        return m_asset.GetWidth();
                    }
                }
                return 0;
            }
        }

        public virtual double bitmapHeight
        {
            get
            {
                if (m_asset != null)
                {
                    if (PSConverter.ToBoolean(m_atlasInfo))
                    {
                        return  //ASTypes.number
                            (/*obj*/m_atlasInfo.height * m_asset.GetHeight());
                    }
                    else
                    {
                        return m_asset.GetHeight();
                    }
                }
                return 0;
            }
        }

        public override double width
        {
            set
            {
                // The 0.0001 tolerance keeps float noise from forcing a scale-9 relayout.
                if (!RxUtilities.IsEqual(m_width, value, 0.0001))
                {
                    m_scaleChanged = true;
                }
                base.width = value;
                return;
            }
        }

        public override double height
        {
            set
            {
                if (!RxUtilities.IsEqual(m_height, value, 0.0001))
                {
                    m_scaleChanged = true;
                }
                base.height = value;
                return;
            }
        }

        /// <summary>
        /// * Returns the base name for the image url.  This strips everything but the file name, and removes the extension 
        /// *  
        /// * @param url   The base url to truncate. 
        /// * @return      The base name of the image url. 
        /// *
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string GetImageUrlBaseName(string url)
        {
            // Cuts after the last slash or backslash and before the last dot; for
            // "ui/icons/coin.png" start is 8 and end is 13, giving "coin". With no separator start
            // is -1, so the cut begins at 0.
            int start = PSConverter.ToInt(   _root.Math.max(String.lastIndexOf(url, "/", int.MaxValue), String.lastIndexOf(url, "\\", int.MaxValue)));
            int end = String.lastIndexOf(url, ".", int.MaxValue);
            {
                // if there is no extension, just go to the end of the string
                if ((end < 0))
                {
                    end = String.get_length(url);
                }
            }
            return String.substring(url, start + 1, end);
        }

        /// <summary>
        /// Load priority for atlas pages and standalone UI textures; http images use 5 instead.
        /// </summary>
        private static int GetUILoadPriority()
        {
            return 2;
        }

        /// <summary>
        /// Returns the cached JSON asset for the chosen resolution or starts loading it; the asset
        /// can be returned before it is ready, so LoadUrl waits on OnReady.
        /// </summary>
        public static RxAssetJSON GetAtlasAsset(bool useHiRes)
        {
            string jsonUrl = useHiRes ? UI_ATLAS_DIR + "ui_atlas_hires.json" : UI_ATLAS_DIR + "ui_atlas.json";
            RxAssetJSON assetJson = RxAssetJSON.Lookup(jsonUrl);
            {
                if (assetJson == null)
                {
                    assetJson = RxAssetJSON.Load(jsonUrl, 1, false);
                }
            }
            return assetJson;
        }

        /// <summary>
        /// * Retrieves the atlas info (uv coords) for the specified file.
        /// *  
        /// * @param fileBaseName   The base name of the file to look up.
        /// * @return      The uv coords of the sub-image.
        /// *
        /// </summary>
        /// <param name="fileBaseName"></param>
        /// <param name="useHiRes"></param>
        /// <returns></returns>
        public static dynamic GetTextureAtlasInfo(string fileBaseName, bool useHiRes)
        {
            // Returns null for a null or empty name or a name missing from the atlas, and logs an
            // error when the atlas asset or its parsed object is missing.
            if (PSConverter.ToBoolean(fileBaseName))
            {
                RxAssetJSON atlasAsset = GetAtlasAsset(useHiRes);
                if (atlasAsset != null)
                {
                    dynamic atlasJSON = atlasAsset.GetObject();
                    if (PSConverter.ToBoolean(atlasJSON))
                    {
                        if (PlayScript.Dynamic.hasOwnProperty((object)atlasJSON, (object)fileBaseName))
                        {
                            return atlasJSON[fileBaseName];
                        }
                    }
                    else
                    {
                        RxLog.Error("Failed to generate json object for ui atlases");
                    }
                }
                else
                {
                    RxLog.Error("Failed to load ui atlas asset");
                }
            }
            return null;
        }

        public static dynamic GetTextureAtlasSizeInfo(string fileBaseName, bool useHiRes)
        {
            if (PSConverter.ToBoolean(fileBaseName))
            {
                RxAssetJSON atlasAsset = GetAtlasAsset(useHiRes);
                if (atlasAsset != null)
                {
                    dynamic atlasJSON = atlasAsset.GetObject();
                    if (PSConverter.ToBoolean(atlasJSON))
                    {
                        // The size entry for a page "atlas3" is looked up under "__size|atlas3".
                        fileBaseName = JSON_SIZE_PREFIX + fileBaseName;
                        if (PlayScript.Dynamic.hasOwnProperty((object)atlasJSON, (object)fileBaseName))
                        {
                            return atlasJSON[fileBaseName];
                        }
                    }
                    else
                    {
                        RxLog.Error("Failed to generate json object for ui atlases");
                    }
                }
                else
                {
                    RxLog.Error("Failed to load ui atlas asset");
                }
            }
            return null;
        }

        protected virtual dynamic GetAtlasSizeInfo()
        {
            // Strips the extension from the entry's page name, so "atlas3.png" looks up the
            // "__size|atlas3" entry giving the page's pixel size; null when the image is not from
            // an atlas.
            if (PSConverter.ToBoolean(m_atlasInfo))
            {
                string urlBase = RxFilePath.StripExtension(/*obj*/m_atlasInfo.atlasUrl);
                if (urlBase != null)
                {
                    return GetTextureAtlasSizeInfo(urlBase, m_useHiRes);
                }
            }
            return null;
        }

        public virtual void SetUrl(string url, bool supportsHiRes = false)
        {
            // Item urls pass through unchanged and never use hi-res; any other url keeps its base
            // name as the atlas key and is resolved to a path by RxUIUtils.GetUrlPath.
            if (PSConverter.ToBoolean(url) && String.indexOf(url, "items/", 0) == 0)
            {
                m_useHiRes = false;
                m_shortUrl = url;
                this.SetAbsoluteUrl(url);
            }
            else
            {

                if (PSConverter.ToBoolean(url) && String.get_length(url) > 0)
                {
                    m_shortUrl = GetImageUrlBaseName(url);
                    m_useHiRes = supportsHiRes && RxScreenDPI.IsHiRes();
                }
                else
                {
                    // A null or empty url clears the key, so the later SetAbsoluteUrl path can
                    // unload the image.
                    m_shortUrl = null;
                    m_useHiRes = false;
                }
                this.SetAbsoluteUrl(RxUIUtils.GetUrlPath(url, supportsHiRes));
            }
            return;
        }

        public virtual void SetUrlToReferralPortrait(string rumKey, bool hasFBProfile, string avatarId)
        {
            // A null rumKey leaves the current image untouched.
            string url = null;
            if (rumKey != null)
            {

                if (hasFBProfile && RxServerVars.instance.GetServerVars().fbPortraitsEnabled == 1)
                {
                    // Builds a 100x100 picture URL from the social graph base, the rumKey and the
                    // user's token, marked with "&ui=3d"; otherwise the avatar URL goes through
                    // the normal SetUrl path.
                    url = RxSocial.instance.GetGraphURL() + rumKey + "/picture?type=normal&width=100&height=100&access_token=" + RxUserCredentials.GetToken() + "&ui=3d";
                    this.SetAbsoluteUrl(url);
                }
                else
                {

                    url = RxAvatarManager.instance.GetUrlForAvatar(avatarId);
                    this.SetUrl(url, false);
                }
            }
            return;
        }

        public virtual void SetUrlToFriendPortrait(RxFriend friend)
        {
            foo++;

            // isDebug only turns on extra warning logs for two fixed rum keys; it does not change
            // which image is chosen.
            bool isDebug = friend != null && (friend.GetRumKey() == "0123456789abcdef0123456789abcdef" || friend.GetRumKey() == "fedcba9876543210fedcba9876543210");
            if (friend != null)
            {
                // The picture URL is used only when portraits are enabled and the token is not
                // "local"; otherwise the friend's avatar url is shown.
                string url = RxServerVars.instance.GetServerVars().fbPortraitsEnabled != 1 ? null : friend.GetPictureUrl("normal");
                if (url == null || RxUserCredentials.GetToken() == "local")
                {
                    if (isDebug)
                    {
                        RxLog.Warning("" + foo + " RxBitmap.SetUrlToFriendPortrait not using picture url " + HideAccessToken(url));
                    }
                    this.SetUrl(friend.GetAvatarUrl(), false);
                }
                else
                {

                        if (isDebug)
                        {
                            RxLog.Warning("" + foo + " RxBitmap.SetUrlToFriendPortrait " + HideAccessToken(url) + "&ui=3d");
                        }

                    this.SetAbsoluteUrl(url + "&ui=3d");
                }
            }
            else
            {
                // A null friend clears the image.
                this.SetAbsoluteUrl(null);
            }
            return;
        }

        private void SetAbsoluteUrl(string url)
        {
            // Setting the same URL again does nothing, so repeated calls do not restart a load.
            if (url != m_url)
            {
                if (url != null && String.get_length(url) > 0)
                {
                    m_url = url;
                    this.LoadUrl();
                }
                else
                {
                    this.m_url = null;
                    this.texture = null;
                    this.UnloadAsset();
                }
                // Any URL change drops the initialized state, so Render waits for the new texture
                // before drawing.
                this.SetInitialized(false);
            }
            return;
        }

        public virtual string GetUrl()
        {
            return m_url;
        }

        public virtual void SetScale9Url(string url, double scaleRectLeft, double scaleRectTop, double scaleRectWidth, double scaleRectHeight, uint scale9Type, bool supportsHiRes = false)
        {
            // The rectangle is created here once; later calls only overwrite its values.
            if (m_scaleRect == null)
            {
                m_scaleRect = new Rectangle(0, 0, 0, 0);
            }
            string prevUrl = null;
            // The previous URL is captured only if already initialized, to spot a call that
            // changes only the rectangle or type.
            if (this.IsInitialized())
            {
                prevUrl = m_url;
            }
            m_scale9Type = scale9Type;
            // Type 1 or 2 needs three children, type 0 nine; e.g. for type 1 only children 0 to 2
            // are created.
            int maxChildren = (m_scale9Type != SCALE9_TYPE_SCALE9) ? 3 : 9;
            RxBitmap child = null;
            for (int i = 0; (i < 9); ++i)
            {
                // Children are created lazily and existing ones are reused, each hidden until
                // layout and loaded with the same url at the parent's sort layer.
                if ((i >= base.numChildren) && (i < maxChildren))
                {
                    child = new RxBitmap();
                    child.includeInBounds = false;
                    child.name = name + "_" + i;
                    this.addChild(child);
                }
                else if (i < base.numChildren)
                {
                    child = this.getChildAt(i) as RxBitmap;
                }
                if (child != null)
                {
                    child.visible = false;
                    child.SetZSortLayer(this.m_zSortLayer);
                    child.SetUrl(url, supportsHiRes);
                }
            }
            m_scaleRect.setTo(scaleRectLeft, scaleRectTop, scaleRectWidth, scaleRectHeight);
            this.SetUrl(url, supportsHiRes);
            // When the url did not change, no new load or initialization follows, so the slices
            // are shown here directly as long as any asset is loaded.
            if (this.IsInitialized() && (m_url == prevUrl) && (m_scaleRect != null))
            {
                if ((m_asset == null) || m_asset.IsLoaded())
                {
                    this.SetScale9ChildrenVisible(true);
                }
            }
            return;
        }

        public virtual Rectangle GetScaleRect()
        {
            return m_scaleRect;
        }

        public virtual void SetUVCoords(double u0, double v0, double uWidth, double uHeight)
        {
            // Marks the UVs as explicit, so a later atlas load keeps them; scale-9 children get
            // their slice UVs this way.
            m_explicitUV = true;
            this.SetUVCoordsInternal(u0, v0, uWidth, uHeight);
            return;
        }

        public virtual void SetFlipHorizontal(bool value)
        {
            // A flip change marks the scale-9 layout stale and rebuilds the flipped UVs from the
            // stored unflipped ones.
            if (m_flipHorizontal != value)
            {
                m_scaleChanged = true;
            }
            m_flipHorizontal = value;
            if (m_uv != null)
            {
                this.SetUVCoordsInternal(m_uv.u0, m_uv.v0, m_uv.u1, m_uv.v1);
            }
        }

        public virtual void SetFlipVertical(bool value)
        {
            if (m_flipVertical != value)
            {
                m_scaleChanged = true;
            }
            m_flipVertical = value;
            if (m_uv != null)
            {
                this.SetUVCoordsInternal(m_uv.u0, m_uv.v0, m_uv.u1, m_uv.v1);
            }
        }

        public virtual void SetHideCenterScale9Piece(bool value)
        {
            // Only the center slice is affected; its index depends on the scale-9 type.
            m_hideCenterScale9Piece = value;
            this.UpdateScale9ChildVisiblity();
            return;
        }

        public virtual void SetAutoSizeToContent(bool value)
        {
            m_autoSizeToContent = value;
            return;
        }

        /// <summary>
        /// The last two arguments are extents, not end coordinates. For a horizontal flip with u0
        /// 0.25 and width 0.5, the GPU gets u0 0.75 and extent -0.5, sampling right to left. m_uv
        /// stays unflipped so flips can be toggled back.
        /// </summary>
        private void SetUVCoordsInternal(double u0, double v0, double uWidth, double vHeight)
        {
            if (m_uv == null)
            {
                m_uv = new RxUVCoords();
            }
            m_uv.u0 = u0;
            m_uv.v0 = v0;
            m_uv.u1 = uWidth;
            m_uv.v1 = vHeight;
            if (m_flipHorizontal || m_flipVertical)
            {
                if (m_transformedUV == null)
                {
                    m_transformedUV = new RxUVCoords();
                }
                m_transformedUV.Copy(m_uv);
                if (m_flipHorizontal)
                {
                    m_transformedUV.u0 = u0 + uWidth;
                    m_transformedUV.u1 = -uWidth;
                }
                if (m_flipVertical)
                {
                    m_transformedUV.v0 = v0 + vHeight;
                    m_transformedUV.v1 = -vHeight;
                }
                m_gpuVars.uvCoords = m_transformedUV;
            }
            else
            {
                m_transformedUV = null;
                m_gpuVars.uvCoords = m_uv;
            }
        }

        public virtual void ClearScale9Grid()
        {
            // Leaves scale-9 mode and removes every child.
            m_scaleRect = null;
            removeAllChildren();
            return;
        }

        public virtual bool IsAssetLoaded()
        {
            return m_asset != null && m_asset.IsLoaded();
        }

        private void LoadUrl()
        {
            bar++;
            // Off stage nothing loads; OnAddedToStage calls this again if a url is set.
            if (stage == null)
            {
                return;
            }

            bool isDebug = String.indexOf(m_url, "0123456789abcdef0123456789abcdef", 0) != -1 || !(-1 == String.indexOf(m_url, "fedcba9876543210fedcba9876543210", 0));
            {
                if (isDebug)
                {
                    RxLog.Warning("" + bar + " LoadUrl " + HideAccessToken(m_url));
                }
            }
            // Every url, atlas-backed or not, waits for the atlas JSON, since ExecuteLoad may need
            // to look the image up in it.
            m_usingAtlasUVs = false;
            RxAssetJSON assetJson = GetAtlasAsset(m_useHiRes);
            assetJson.OnReady(new Action(this.ExecuteLoad));
        }

        private void ExecuteLoad()
        {
            baz++;
            // Atlas info is cleared before each load so stale UVs or opacity from a previous image
            // cannot carry over.
            m_atlasInfo = null;
            string url = m_url;
            if (PSConverter.ToBoolean(url))
            {
                bool isDebug = String.indexOf(m_url, "0123456789abcdef0123456789abcdef", 0) != -1 || !(-1 == String.indexOf(m_url, "fedcba9876543210fedcba9876543210", 0));
                {
                    if (isDebug)
                    {
                        RxLog.Warning("" + baz + " ExecuteLoad " + HideAccessToken(m_url));
                    }
                }
                this.texture = null;
                uint imageFlags = 0;
                bool isHttp = String.indexOf(url, "http", 0) == 0;
                bool isItem = String.indexOf(url, "items/", 0) == 0;
                bool isLocal = false;
                // With isLocal false, every non-http url, and any GPU texture or item url, is
                // loaded as a GPU texture; other http images load as BGRA and are padded to a
                // power-of-two size.
                if (RxFilePath.IsGpuTextureUrl(url) || isItem || (!isHttp && !isLocal))
                {
                    imageFlags = RxAssetImage.TYPE_GPU_TEXTURE;
                }
                else
                {
                    imageFlags = RxAssetImage.FORMAT_GPU_BGRA | RxAssetImage.TYPE_MAKE_POWER_OF_TWO;
                }
                RxAssetImage newAsset = null;
                if (isHttp)
                {
                    newAsset = RxAssetImage.Load(url, 5, imageFlags);
                }
                else
                {
                    // Non-http images are first looked up in the atlas by the short url; atlas UVs
                    // replace the current ones unless SetUVCoords was used.
                    m_atlasInfo = GetTextureAtlasInfo(m_shortUrl, m_useHiRes);
                    if (PSConverter.ToBoolean(m_atlasInfo))
                    {
                        m_usingAtlasUVs = true;
                        if (!m_explicitUV)
                        {
                            this.SetUVCoordsInternal(m_atlasInfo.x, m_atlasInfo.y, m_atlasInfo.width, m_atlasInfo.height);
                        }
                        m_isOpaque = String.indexOf((string)m_atlasInfo.atlasUrl, "_opaque", 0) != -1;
                        // Entries whose page is under the singles folder skip the atlas page, so
                        // newAsset stays null and the standalone texture path below runs.
                        if (String.indexOf((string)m_atlasInfo.atlasUrl, SINGLES_DIR_BASE_NAME, 0) != 0)
                        {
                            if (isLocal)
                            {
                                m_atlasUrl = UI_ATLAS_DIR + m_atlasInfo.atlasUrl;
                            }
                            else
                            {
                                m_atlasUrl = RxFilePath.GetGpuTextureUrl(UI_ATLAS_DIR + m_atlasInfo.atlasUrl);
                            }
                            newAsset = RxAssetImage.Load(m_atlasUrl, GetUILoadPriority(), imageFlags);
                        }
                    }
                    if (newAsset == null)
                    {
                        // m_url is rewritten to the resolved texture URL so OnImageLoaded can
                        // match the asset; item urls get no atlas folder, and item images are
                        // never treated as opaque.
                        m_url = RxFilePath.GetGpuTextureUrl(m_shortUrl, !isItem ? "ui/atlases/" : null);
                        newAsset = RxAssetImage.Load(m_url, GetUILoadPriority(), imageFlags);
                        if (isItem)
                        {
                            m_isOpaque = false;
                        }
                    }
                }
                // The previous asset is unloaded only when a different asset replaces it; if Load
                // returns the asset already held, it is kept.
                if (m_asset != null && (newAsset != m_asset))
                {
                    this.UnloadAsset();
                }
                this.m_asset = newAsset;
                m_asset.OnReady(new Action(this.OnImageLoaded));
            }
            else
            {
                UnloadAsset();
            }


            return;
        }

        public override bool ValidateGPUVars(RxUIRenderState renderState)
        {
            // When an opaque bitmap's alpha reaches exactly 1 or drops below it, bounds are forced
            // to update so it can move into or out of the opaque group; 1 to 0.8 triggers this,
            // 0.5 to 0.8 does not.
            double prevAlpha = m_gpuVars.alpha;
            bool needsBoundsUpdate = base.ValidateGPUVars(renderState);
            if (((m_isOpaque && !needsBoundsUpdate) && (m_gpuVars.alpha != prevAlpha)) && ((prevAlpha < 1.0 && m_gpuVars.alpha == 1.0) || (prevAlpha == 1.0 && m_gpuVars.alpha < 1.0)))
            {
                needsBoundsUpdate = true;
            }
            return needsBoundsUpdate;
        }

        private void UnloadAsset()
        {
            if (m_asset != null)
            {
                // The ready callback is removed before unloading so a load still in flight cannot
                // call OnImageLoaded on a bitmap that no longer holds it.
                m_asset.RemoveReadyCallback(new Action(this.OnImageLoaded));
                m_asset.Unload();
                m_asset = null;
            }
            this.SetInitialized(false);
            m_gpuVars.canRender = false;
            return;
        }

        public static void ClearTemporaryAssetReferences()
        {
            // Unloads each image once, matching the one extra reference taken per asset, then
            // starts a fresh dictionary.
            foreach (var key in s_tempReferences.Keys)
            {
                RxAssetImage image = key as RxAssetImage;
                if (image != null)
                {
                    image.Unload();
                }
            }
            s_tempReferences = new Dictionary(true);
            return;
        }

        private void KeepTemporaryAssetReference()
        {
            // Only active under the named launch parameter; each asset gets at most one extra
            // reference while listed.
            if (RxLaunchParameters.GetBoolean("saveReferencesOfItemImagesForUI"))
            {
                if (s_tempReferences[m_asset] == null)
                {
                    s_tempReferences[m_asset] = true;
                    m_asset.AddReference();
                }
            }
            return;
        }

        private void OnImageLoaded()
        {
            quux++;

            bool isDebug = m_url != null && (String.indexOf(m_url, "0123456789abcdef0123456789abcdef", 0) != -1 || !(-1 == String.indexOf(m_url, "fedcba9876543210fedcba9876543210", 0)));
            {
                if (isDebug)
                {
                    RxLog.Warning("" + quux + " OnImageLoaded " + HideAccessToken(m_url));
                }
            }
            if (m_asset != null)
            {
                // A callback for an asset matching neither the current url nor the atlas page url
                // is stale and ignored.
                if ((m_url == m_asset.GetURL()) || PSConverter.ToBoolean(this.m_atlasUrl) && (m_atlasUrl == m_asset.GetURL()))
                {
                    if (this.IsImageUrlAnItem() || this.IsImageUrlASingle())
                    {
                        this.KeepTemporaryAssetReference();
                    }
                    this.texture = m_asset.GetGPUTexture();

                    // The element takes the image's pixel size when auto-sizing is on or no
                    // explicit width or height was set, which is NaN.
                    if (m_autoSizeToContent || isNaN_fn.isNaN(explicitWidth))
                    {
                        this.width = bitmapWidth;
                    }

                    if (m_autoSizeToContent || isNaN_fn.isNaN(explicitHeight))
                    {
                        this.height = bitmapHeight;
                    }

                    if (isDebug)
                    {
                                                    RxLog.Warning("" + quux + " OnImageLoaded " + HideAccessToken(m_url)
                                + "  texture " + (texture != null)
                                + "  bwidth " + bitmapWidth
                                + "  bheight " + bitmapHeight
                                + "  width " + width
                                + "  height " + height);
                    }

                    // The "complete" event is dispatched only when a listener exists.
                    if (this.hasEventListener("complete"))
                    {
                        this.dispatchEvent(new Event("complete", false, false));
                    }
                }
            }
            return;
        }

        private static string HideAccessToken(string url)
        {
            // Replaces only the value after "access_token=" with "***": "a?access_token=XYZ&ui=3d"
            // becomes "a?access_token=***&ui=3d", and with no later "&" everything to the end is
            // masked.
            if (url == null)
            {
                return null;
            }
            int start = url.IndexOf("access_token=", StringComparison.Ordinal);
            if (start < 0)
            {
                return url;
            }
            start += "access_token=".Length;
            int end = url.IndexOf('&', start);
            return url.Substring(0, start) + "***" + (end < 0 ? "" : url.Substring(end));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining), InlineAttribute]
        private bool IsImageUrlAnItem()
        {
            return (m_url != null) && (String.indexOf(m_url, "items/", 0) == 0);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining), InlineAttribute]
        private bool IsImageUrlASingle()
        {
            // True for any non-item url with atlas info that does not contain "http" anywhere,
            // whether its page is an atlas page or a single.
            return PSConverter.ToBoolean((object)m_atlasInfo) && !this.IsImageUrlAnItem() && PSConverter.ToBoolean(m_url) && (String.indexOf(m_url, "http", 0) == -1);
        }

        public override void SetZSortLayer(int value)
        {
            base.SetZSortLayer(value);
            // Slices must share the parent's sort layer to draw in the same order as the parent.
            if ((m_scaleRect != null) && (m_children != null))
            {
                for (int i0 = 0; (i0 < m_children.length); ++i0)
                {
                    RxUI3DElement child = m_children[i0];
                    if (child != null)
                    {
                        child.SetZSortLayer(value);
                    }
                }
            }
            return;
        }

        protected override void SetInitialized(bool value)
        {
            base.SetInitialized(value);
            // A scale-9 parent never draws itself even when initialized; only its children do.
            m_gpuVars.canRender = (value && m_scaleRect == null);
            return;
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Slice layout needs atlas info, so scale-9 images loaded outside an atlas are never
            // sliced.
            if (m_scaleRect != null && PSConverter.ToBoolean(m_atlasInfo))
            {
                this.LayoutScale9Children();
                this.InvalidateBounds(false);
            }
            if (!this.m_explicitUV && !m_usingAtlasUVs && texture != null)
            {
                // Non-atlas textures can be padded to a power of two, so UVs cover only the image:
                // a 300x200 image in a 512x256 texture gives extents 0.5859375 and 0.78125, capped
                // at 1.
                this.SetUVCoordsInternal(0, 0, _root.Math.min((double)m_asset.GetWidth() / (double)texture.GetWidth(), 1), _root.Math.min((double)m_asset.GetHeight() / (double)texture.GetHeight(), 1));
            }
            return;
        }

        private void LayoutScale9Children()
        {
            // Needs a ready texture and atlas info; otherwise the slices keep their previous
            // layout.
            if (!IsTextureLoaded() || !PSConverter.ToBoolean(m_atlasInfo))
            {
                return;
            }
            Rectangle scaleRect;
            var atlasSizeInfo = GetAtlasSizeInfo();
            // The page's pixel size comes from the atlas size entry, or from the texture itself
            // when no entry exists; the entry's normalized size then gives the sub-image's pixels,
            // e.g. 0.125 of 1024 is 128.
            double textureNativeWidth =  atlasSizeInfo != null ? atlasSizeInfo.width : texture.GetWidth();
            double textureNativeHeight = atlasSizeInfo != null ? atlasSizeInfo.height : texture.GetHeight();
            double textureWidth = m_atlasInfo.width * textureNativeWidth;
            double textureHeight = m_atlasInfo.height * textureNativeHeight;
            // Flipping rewrites the rectangle, so a copy is used to keep m_scaleRect as the caller
            // set it.
            if (m_flipHorizontal || m_flipVertical)
            {
                scaleRect = new Rectangle(0, 0, 0, 0);
                scaleRect.copyFrom(m_scaleRect);
            }
            else
            {
                scaleRect = m_scaleRect;
            }

                // UVs of the sub-image's edges and of both insets: with x 0.5, width 0.125, 128
                // pixels wide and insets at 16 and 112, the values are 0.5, 0.515625, 0.609375 and
                // 0.625.
                s_uValues[0] = m_atlasInfo.x;
                s_uValues[1] = m_atlasInfo.x + m_atlasInfo.width * (scaleRect.left / textureWidth);
                s_uValues[2] = m_atlasInfo.x + m_atlasInfo.width * (scaleRect.right / textureWidth);
                s_uValues[3] = m_atlasInfo.x + m_atlasInfo.width;
                s_vValues[0] = m_atlasInfo.y;
                s_vValues[1] = m_atlasInfo.y + m_atlasInfo.height * (scaleRect.top / textureHeight);
                s_vValues[2] = m_atlasInfo.y + m_atlasInfo.height * (scaleRect.bottom / textureHeight);
                s_vValues[3] = m_atlasInfo.y + m_atlasInfo.height;

            // A horizontal flip mirrors the insets within the sub-image and reverses the u order,
            // so the left slice samples the right edge backwards.
            if (this.m_flipHorizontal)
            {
                scaleRect.x = textureWidth - m_scaleRect.right;
                scaleRect.right = textureWidth - m_scaleRect.left;
                var t = PSConverter.ToNumber(s_uValues[0]);
                s_uValues[0] = s_uValues[3];
                s_uValues[3] = t;
                t = PSConverter.ToNumber(s_uValues[1]);
                s_uValues[1] = s_uValues[2];
                s_uValues[2] = t;
            }
            if (this.m_flipVertical)
            {
                scaleRect.y = textureHeight - m_scaleRect.bottom;
                scaleRect.bottom = textureHeight - m_scaleRect.top;
                var t = PSConverter.ToNumber(s_vValues[0]);
                s_vValues[0] = s_vValues[3];
                s_vValues[3] = t;
                t = PSConverter.ToNumber(s_vValues[1]);
                s_vValues[1] = s_vValues[2];
                s_vValues[2] = t;
            }

                // Insets become fractions of the element's scale: with _scaleX 200, a 100-pixel
                // texture and insets at 20 and 80, the lines land at 0.1 and 0.9, keeping 20-pixel
                // edges and a 160-pixel center.
                s_gridX[1] = scaleRect.left / _scaleX;
                s_gridX[2] = (_scaleX - (textureWidth - scaleRect.right)) / _scaleX;
                s_gridY[1] = scaleRect.top / _scaleY;
                s_gridY[2] = (_scaleY - (textureHeight - scaleRect.bottom)) / _scaleY;

            double startX = 0;
            double startY = 0;
            double endX = 0;
            double endY = 0;
            Array xIds;
            Array yIds;
            // The 3-slice types use only the outer lines on the fixed axis, giving one column of
            // three or one row of three; children are filled row by row, so the center is child 4
            // in 3x3 and child 1 in 3-slice.
            if (m_scale9Type == SCALE9_TYPE_VSCALE3)
            {
                xIds = Array_fn.Array(new int[] {     0,     3});
                yIds = Array_fn.Array(new int[] {     0,     1,     2,     3});
            }
            else if (m_scale9Type == SCALE9_TYPE_HSCALE3)
            {
                xIds = Array_fn.Array(new int[] {     0,     1,     2,     3});
                yIds = Array_fn.Array(new int[] {     0,     3});
            }
            else
            {
                xIds = Array_fn.Array(new int[] {     0,     1,     2,     3});
                yIds = Array_fn.Array(new int[] {     0,     1,     2,     3});
            }

                var childIndex = 0;
                for (int yIndex = 0; yIndex < yIds.length - 1; yIndex++)
                {
                    int id0 = PSConverter.ToInt(yIds[yIndex]);
                    int id1 = PSConverter.ToInt(yIds[yIndex + 1]);
                    startY = PSConverter.ToNumber(s_gridY[id0]);
                    endY = PSConverter.ToNumber(s_gridY[id1]);



                    s_tmpUVCoords.v0 = PSConverter.ToNumber(s_vValues[id0]);
                    s_tmpUVCoords.v1 = PSConverter.ToNumber(s_vValues[id1]);
                    for (int xIndex = 0; (xIndex < xIds.length - 1); ++xIndex)
                    {
                        int id0Again = PSConverter.ToInt(xIds[xIndex]);
                        int id1Again = PSConverter.ToInt(xIds[xIndex + 1]);
                        startX = PSConverter.ToNumber(s_gridX[id0Again]);
                        endX = PSConverter.ToNumber(s_gridX[id1Again]);

                            s_tmpUVCoords.u0 = PSConverter.ToNumber(s_uValues[id0Again]);
                            s_tmpUVCoords.u1 = PSConverter.ToNumber(s_uValues[id1Again]);
                        object newchild = getChildAt(childIndex);
                        RxBitmap child = newchild as RxBitmap;
                        if (child != null)
                        {
                            child.visible = true;
                            child.x = startX;
                            child.y = startY;
                            // When the element is smaller than both insets together a slice extent
                            // turns negative, so sizes are clamped at 0.
                            child.width = RxMath.MaxNumber(0, endX - startX);
                            child.height = RxMath.MaxNumber(0, endY - startY);
                            // Passed as origin plus extent; after a flip the extents are negative,
                            // and SetUVCoords marks the child's UVs as explicit so its own atlas
                            // load keeps them.
                            child.SetUVCoords(s_tmpUVCoords.u0, s_tmpUVCoords.v0, s_tmpUVCoords.u1 - s_tmpUVCoords.u0, s_tmpUVCoords.v1 - s_tmpUVCoords.v0);
                        }
                        ++childIndex;
                    }
                }
            // Re-applies center hiding, since the layout above made every slice visible.
            this.UpdateScale9ChildVisiblity();
            return;
        }

        private void SetScale9ChildrenVisible(bool value)
        {
            for (int i0 = 0; i0 < base.numChildren; ++i0)
            {
                RxUI3DElement child = (RxUI3DElement)this.getChildAt(i0);
                if (child != null)
                {
                    child.visible = value;
                }
            }
            return;
        }

        private bool IsTextureLoaded()
        {
            return (texture != null && texture.IsReady());
        }

        private void UpdateScale9ChildVisiblity()
        {
            // The center is child 4 for 3x3 and child 1 for 3-slice; outside scale-9 mode a child
            // found there is shown.
            RxUI3DElement centerChild = this.getChildAt(m_scale9Type != SCALE9_TYPE_SCALE9 ? 1 : 4);
            if (centerChild != null)
            {
                centerChild.visible = (m_scaleRect == null || !m_hideCenterScale9Piece);
            }
            return;
        }

        public override void Render(RxUIRenderState renderState, bool layoutOnly)
        {
            // The element becomes initialized on the first render after its texture is ready,
            // which triggers OnInitialized.
            if (!IsInitialized() && IsTextureLoaded() && m_asset != null)
            {
                SetInitialized(true);
            }
            if (IsInitialized())
            {
                // Only the scale-9 parent draws here, through its children; a plain bitmap draws
                // through its queued GPU vars instead.
                RxGPUTexture2D texture = (this.texture == null) ? RxRenderer.GetInstance().GetWhiteTexture() : this.texture;
                if (texture != null && m_scaleRect != null)
                {
                    RenderChildren(renderState, layoutOnly);
                }
            }
            return;
        }

        public override bool UpdateBounds()
        {
            // A size or flip change redoes the slice layout once, then clears the flag.
            if (m_scaleChanged)
            {
                if (m_scaleRect != null && PSConverter.ToBoolean(m_atlasInfo))
                {
                    LayoutScale9Children();
                    this.InvalidateBounds(false);
                }
                m_scaleChanged = false;
            }
            // Bounds come from the unit square transformed by the full matrix, which folds in
            // width and height.
            var newBounds = concatenatedMatrix.TransformRectAtOrigin(1, 1);
            return this.CommitNewBounds(newBounds);
        }

        protected override void UnqueueForRender()
        {
            // Removes the bitmap from the opaque group if it was queued there or would qualify for
            // it; otherwise falls back to the normal queue.
            if (m_inOpaqueRenderGroup || (RxUI3DStage.instance.IsOpaqueRenderingEnabled() && m_isOpaque))
            {
                RxUI3DStage.instance.UnqueueOpaqueBitmapForRender(m_gpuVars);
            }
            else
            {
                base.UnqueueForRender();
            }
        }

        protected override void QueueForRender()
        {
            // Scale-9 parents never queue themselves; an opaque bitmap at full alpha joins the
            // opaque group, and any other leaves that group before the normal queue.
            if (m_scaleRect == null)
            {
                if (RxUI3DStage.instance.IsOpaqueRenderingEnabled() && m_isOpaque && m_gpuVars.alpha == 1.0)
                {
                    RxUI3DStage.instance.QueueOpaqueBitmapForRender(m_gpuVars);
                    this.m_inOpaqueRenderGroup = true;
                }
                else
                {
                    if (m_inOpaqueRenderGroup)
                    {
                        this.UnqueueForRender();
                        this.m_inOpaqueRenderGroup = false;
                    }
                    base.QueueForRender();
                }
            }
            return;
        }

        protected override void OnRemovedFromStage()
        {
            // Off-stage bitmaps give up their asset; OnAddedToStage reloads from the kept url.
            base.OnRemovedFromStage();
            this.UnloadAsset();
            return;
        }

        protected override void OnAddedToStage()
        {
            base.OnAddedToStage();
            if (PSConverter.ToBoolean(m_url))
            {
                this.LoadUrl();
            }
            return;
        }
    }
}
