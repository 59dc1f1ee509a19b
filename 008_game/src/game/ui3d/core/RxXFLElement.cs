/*
 * Builds a UI element's child tree from a JSON export of an XFL file, picking a phone, tablet or
 * web folder for the file from two static name tables. CreateFromXFL records the file, symbol and
 * frame, can clear the old children, and starts an asynchronous JSON load. OnSymbolFileLoaded may
 * first wait for extra assets a subclass adds, then CreateChildren finds the layers and
 * InitWithLayers walks them through GenerateChildren before OnJSONLoadComplete finishes. Named
 * children are recorded in a skin part map that getChildByName checks first, and per-instance init
 * callbacks kept in a static dictionary run once the children exist. Render and PostRender hold
 * drawing until state flag 4 is validated on the stage's last layout pass.
 */
using game.ui.core;
using game.ui.events;
using game.ui3d.util;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using System.Collections;
using System.Collections.Generic;

namespace game.ui3d.core
{
    /// <summary>
    /// Subclasses describe their parts in RegisterSkinParts and react through the empty virtual
    /// hooks at the end of the class.
    /// </summary>
    public class RxXFLElement : RxUI3DElement
    {
        /// <summary>
        /// Fallback file that Render loads on first use when no file has been set;
        /// ClearDefaultXFLValues turns this off.
        /// </summary>
        protected string m_defaultXFLFileName;
        protected string m_defaultXFLSymbolName;
        /// <summary>
        /// Set only by OnJSONLoadComplete, to true on success, and reset to false whenever a new
        /// file starts loading.
        /// </summary>
        protected bool m_childrenCreated;
        /// <summary>
        /// Maps a part name to its RxSkinPartInfo. The field initializer runs before the
        /// constructor body, so the map already exists when RegisterSkinParts fills it.
        /// </summary>
        private object m_skinPartMap = _root.Object_fn.Object();

        /// <summary>
        /// The frame argument selects which timeline frame of each layer is turned into children.
        /// </summary>
        public RxXFLElement(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = (uint)0)
        {
            // This is a virtual call from the base constructor, so a subclass override runs before
            // that subclass's own constructor body has assigned its fields.
            this.RegisterSkinParts();

            // Only a truthy file name starts a load; otherwise the element stays empty until
            // CreateFromXFL is called or Render finds a default name.
            if (PSConverter.ToBoolean(xflFileName))
            {
                this.CreateFromXFL(xflFileName, symbolName, preloadBitmaps, frame);
            }
        }

        /// <summary>
        /// Only adds names to the static tables and never removes any. It must run before the
        /// affected URLs are built, because GetUrlForXFLFileName reads the tables at call time.
        /// </summary>
        public static void InitializeMobileXFLNames()
        {
            if (engine.core.RxLaunchParameters.Exists("phoneHasXFLList"))
            {
                _root.Array xflList = engine.core.RxLaunchParameters.GetArray("phoneHasXFLList");
                if (xflList != null)
                {
                    for (int i = 0; i < (int)xflList.length; i++)
                    {
                        // Entries are converted to strings so they match the file-name keys used
                        // in the lookups.
                        string xflName = PSConverter.ToString((object)xflList[i]);
                        ((dynamic)s_xflHasPhoneVersion)[xflName] = true;
                    }
                }
            }
            if (engine.core.RxLaunchParameters.Exists("tabletHasXFLList"))
            {
                _root.Array xflList = engine.core.RxLaunchParameters.GetArray("tabletHasXFLList");
                if (xflList != null)
                {
                    for (int i = 0; i < (int)xflList.length; i++)
                    {
                        string xflName = PSConverter.ToString((object)xflList[i]);
                        ((dynamic)s_xflHasTabletVersion)[xflName] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Example: "hud" is only in the tablet table, so it resolves to ui/json/tablet/hud_3d.json
        /// on every target. "options" is in both tables, so it resolves to the phone folder on a
        /// phone and to the tablet folder elsewhere. A name in neither table gives
        /// ui/json/web/&lt;name&gt;_3d.json.
        /// </summary>
        public static string GetUrlForXFLFileName(string xflFileName)
        {
            string jsonPath = "ui/json/web/";
            if (engine.core.RxTarget.IsPhone() && PSConverter.ToBoolean((object)((dynamic)s_xflHasPhoneVersion)[xflFileName]))
            {
                jsonPath = "ui/json/phone/";
            }
            else if (PSConverter.ToBoolean((object)((dynamic)s_xflHasTabletVersion)[xflFileName]))
            {
                jsonPath = "ui/json/tablet/";
            }
            return jsonPath + xflFileName + "_3d.json";
        }

        /// <summary>
        /// No table lookup is done here. For example, ("chat", "phone") gives
        /// ui/json/phone/chat_3d.json.
        /// </summary>
        public static string GetUrlForXFLAndTarget(string xfl, string target)
        {
            string jsonPath = "ui/json/";
            return jsonPath + target + "/" + xfl + "_3d.json";
        }

        public static string GetSymbolTypeFromSymbolName(string symbolName)
        {
            // The capture is greedy between the first "(" and the last ")", so "Button (button)"
            // gives "button" and "a (b) (c)" gives "b) (c". Without a global flag, index 1 is the
            // first capture group.
            _root.Array pieces = _root.String.match(symbolName, new _root.RegExp("\\((.+)\\)", string.Empty)); //: Array
            if (pieces != null && pieces.length > 1)
            {
                return PSConverter.ImplicitToString((object)pieces[1]);
            }
            // Names with no parenthesised part count as plain symbols.
            return "symbol";
        }

        /// <summary>
        /// Returns true only when a new load was started. Children appear later, asynchronously,
        /// after OnSymbolFileLoaded.
        /// </summary>
        public virtual bool CreateFromXFL(string fileName, string symbolName = null, bool preloadBitmaps = false, uint loadFrame = (uint)0, bool removeChildren = true)
        {
            if (fileName == null)
            {
                return false;
            }
            // Only the file and symbol are compared, so asking again with a different loadFrame
            // does not reload. If the children already exist, the completion steps run again
            // (invalidation, hook, init callbacks, event).
            if (xflFileName == fileName && xflSymbolName == symbolName)
            {
                if (m_childrenCreated)
                {
                    this.OnJSONLoadComplete(true);
                }
                return false;
            }
            string url = RxXFLElement.GetUrlForXFLFileName(fileName); // String
            this.xflUrl = url;
            this.xflFileName = fileName;
            this.xflSymbolName = symbolName;
            this.xflLoadedFrame = loadFrame;
            // Clearing these makes Render skip drawing until the new load completes.
            this.m_childrenCreated = false;
            this.SetInitialized(false);
            // With removeChildren false, the existing children and skin part links are kept.
            if (removeChildren && this.numChildren > (uint)0)
            {
                // Only the element links are dropped; part definitions and their callbacks stay
                // for the next load. The map is private and this class stores only RxSkinPartInfo
                // in it, so the cast holds.
                IEnumerator keys = PlayScript.Dynamic.GetKeyEnumerator(this.m_skinPartMap);
                while (keys.MoveNext())
                {
                    string name = PSConverter.ToString(keys.Current); // String
                    var info = ((dynamic)this.m_skinPartMap)[name] as RxSkinPartInfo; // RxSkinPartInfo
                    info.element = null;
                }
                // The hook runs while the old children are still attached.
                this.CleanUpSkinParts();
                while (this.numChildren > (uint)0)
                {
                    this.removeChildAt((int)0);
                }
            }
            // The callback captures this request's asset. OnSymbolFileLoaded compares its URL with
            // the current xflUrl, so a load made stale by a later CreateFromXFL is ignored.
            engine.asset.RxAssetJSON asset = engine.asset.RxAssetJSON.Load(url, 1);
            asset.OnReady(() =>
            {
                this.OnSymbolFileLoaded(asset, preloadBitmaps);
            });
            return true;
        }

        /// <summary>
        /// Overwrites any entry with this name, which also drops an element already recorded for
        /// it. Parts declared here pass false as the third RxSkinPartInfo argument, while
        /// undeclared parts found later pass true.
        /// </summary>
        public virtual void DefineSkinPart(string name, bool required = true, Delegate initFunc = null)
        {
            if (this.m_skinPartMap == null)
            {
                this.m_skinPartMap = _root.Object_fn.Object();
            }
            ((dynamic)this.m_skinPartMap)[name] = new RxSkinPartInfo(required, initFunc, false);
        }

        /// <summary>
        /// T cannot be inferred from an untyped lambda, so callers of this overload must name T.
        /// </summary>
        public void DefineSkinPart<T>(string name, bool required, Action<T> initFunc)
        {
            this.DefineSkinPart(name, required, (Delegate)initFunc);
        }

        /// <summary>
        /// Lets callers pass a lambda without naming a type argument.
        /// </summary>
        public void DefineSkinPart(string name, bool required, Action<RxUI3DElement> initFunc)
        {
            this.DefineSkinPart(name, required, (Delegate)initFunc);
        }

        /// <summary>
        /// Removes whatever getChildByName returns, so a previously recorded part is removed even
        /// if it is nested. The new element is only recorded, not added as a child, and the part's
        /// init callback is not run; only the OnSkinPartAdded hook is called.
        /// </summary>
        public virtual void ReplaceSkinPart(string name, RxUI3DElement element)
        {
            if (name != null && element != null)
            {
                RxUI3DElement current = this.getChildByName(name); //: RxUI3DElement
                if (current != null)
                {
                    current.removeFromParent();
                }
                if (PSConverter.ToBoolean(this.m_skinPartMap))
                {
                    RxSkinPartInfo info = ((dynamic)this.m_skinPartMap)[name] as RxSkinPartInfo; //: RxSkinPartInfo
                    if (info == null)
                    {
                        info = new RxSkinPartInfo(false, null, true);
                        ((dynamic)this.m_skinPartMap)[name] = info;
                    }
                    info.element = element;
                }
                this.OnSkinPartAdded(name, element);
            }
        }

        /// <summary>
        /// After this, Render no longer starts a lazy load when no file is set.
        /// </summary>
        public virtual void ClearDefaultXFLValues()
        {
            this.m_defaultXFLFileName = null;
            this.m_defaultXFLSymbolName = null;
        }

        private void OnSymbolFileLoaded(engine.asset.RxAssetJSON asset, bool preloadBitmaps)
        {
            // Drops results for a URL that is no longer current, for example after CreateFromXFL
            // switched to another file.
            if (this.xflUrl == asset.GetURL())
            {
                object json = asset.GetObject(); // Object
                if (json != null)
                {
                    engine.asset.RxAssetGroup assetGroup = new engine.asset.RxAssetGroup(); // RxAssetGroup
                    // Key that s_preloadedSymbols marks once the extra assets are ready. With a
                    // null symbol, C# concatenation makes it just the file name.
                    string preloadId = this.xflFileName + this.xflSymbolName;
                    this.AddAdditionalAssetsToPreloader(assetGroup);
                    // Construction waits for the group only when the subclass hook actually added
                    // assets; otherwise children are built at once.
                    if (assetGroup.GetList().length > 0)
                    {
                        // We need to load the additional assets for this symbol before
                        // we finish constructing the symbol.
                        assetGroup.OnReady(() =>
                        {
                            ((dynamic)RxXFLElement.s_preloadedSymbols)[preloadId] = true;
                            this.CreateChildren(json);
                        });
                    }
                    else
                    {
                        this.CreateChildren(json);
                    }
                }
                else
                {
                    // A missing JSON object counts as a failed load, which clears the file names
                    // so the same file can be requested again.
                    engine.core.RxLog.Error("Failed to load JSON", _root.Object_fn.Object(
                        new string[] { "url", "symbolName" },
                        new object[] { asset.GetURL(), this.xflSymbolName }));
                    this.OnJSONLoadComplete(false);
                }
            }
        }

        /// <summary>
        /// The library is passed on so nested symbol instances can be resolved against it.
        /// </summary>
        private void CreateChildren(object json)
        {
            _root.Array layers = this.GetLayersFromJSON(json); //: Array
            if (layers == null)
            {
                engine.core.RxLog.Error("CreateChildren layers is null", json);
                this.OnJSONLoadComplete(false);
                return;
            }
            if (this.xflSymbolName == null)
            {
                // Symbols adopt the size of the XFL. We don't have that info.
                this.ParseInitialSize(json);
            }

            this.InitWithLayers(layers, (object)((dynamic)json).library);
        }

        /// <summary>
        /// The first condition matches the one GetUrlForXFLFileName uses to choose the phone or
        /// tablet folder. Such a file that is also listed in the fullscreenXFLNames launch
        /// parameter is sized to the default app size.
        /// </summary>
        private void ParseInitialSize(object json)
        {
            if ((engine.core.RxTarget.IsPhone() && PSConverter.ToBoolean((object)((dynamic)s_xflHasPhoneVersion)[this.xflFileName]))
                || PSConverter.ToBoolean((object)((dynamic)s_xflHasTabletVersion)[this.xflFileName]))
            {
                _root.Array fullscreenXFLs = engine.core.RxLaunchParameters.GetArray("fullscreenXFLNames");
                if (fullscreenXFLs != null && fullscreenXFLs.indexOf(this.xflFileName) != -1)
                {
                    this.m_measuredWidth = (double)game.ui.core.RxUI.GetDefaultAppWidth();
                    this.m_measuredHeight = (double)game.ui.core.RxUI.GetDefaultAppHeight();
                    return;
                }
            }
            // A NaN explicit width means none was set, so the JSON width only fills a dimension
            // the caller has not fixed; the same holds for height below.
            if (PlayScript.Dynamic.hasOwnProperty(json, "width") && (global::System.Double.IsNaN(this.m_width)))
            {
                this.m_measuredWidth = (double)((dynamic)json).width;
            }
            if (PlayScript.Dynamic.hasOwnProperty(json, "height") && (global::System.Double.IsNaN(this.m_height)))
            {
                this.m_measuredHeight = (double)((dynamic)json).height;
            }
        }

        /// <summary>
        /// For a named symbol, the layers come from library.symbols. Otherwise the file's top-level
        /// layers are used. A missing symbol logs two errors: one for the symbol and one for the
        /// layers.
        /// </summary>
        private _root.Array GetLayersFromJSON(object json)
        {
            _root.Array layers = default(_root.Array); //: Array
            if (PSConverter.ToBoolean(this.xflSymbolName))
            {
                object symbolInfo = ((dynamic)json).library.symbols[this.xflSymbolName]; //: Object
                if (symbolInfo != null)
                {
                    layers = ((dynamic)symbolInfo).layers as _root.Array;
                }
                else
                {
                    engine.core.RxLog.Error("RxXFLElement: Couldn't find symbol", _root.Object_fn.Object(
                        new string[] { "symbol", "file" },
                        new object[] { this.xflSymbolName, this.xflFileName }));
                }
            }
            else
            {
                layers = ((dynamic)json).layers as _root.Array;
            }
            if (layers == null)
            {
                engine.core.RxLog.Error("RxXFLElement: Couldn't find layers", _root.Object_fn.Object(
                    new string[] { "url", "symbol" },
                    new object[] { this.xflUrl, this.xflSymbolName }));
            }
            return layers;
        }

        /// <summary>
        /// Also called by GenerateChild on nested RxXFLElement instances. Each then acts as its own
        /// root for skin parts and fires its own completion, using its own xflLoadedFrame.
        /// </summary>
        public virtual void InitWithLayers(_root.Array layers, object symbolLibrary)
        {
            RxXFLElement.GenerateChildren(layers, symbolLibrary, this, this, (int)this.xflLoadedFrame);
            this.OnJSONLoadComplete(true);
        }

        /// <summary>
        /// Layers are read in array order, and a mask layer applies to the content layer just
        /// before it. Children go into consecutive indexes across all layers. The children vector
        /// is grown as frames are read and set to the final count at the end.
        /// </summary>
        protected static void GenerateChildren(_root.Array layers, object symbolLibrary, RxXFLElement rootElement, RxUI3DElement parent, int targetFrameIndex = (int)0)
        {
            int totalChildren = (int)0; //: int
            int currChildIdx = (int)0; //: int
            var numLayers = (int)layers.length; //: int
            global::flash.geom.Rectangle clipRect = null; //: Rectangle
            for (int i = (int)0; i < numLayers; i++)
            {
                object layer = layers[i]; //: Object
                // Layers whose visible flag equals false, and the mask layers themselves, produce
                // no children.
                if (PSBinaryOperation.EqualityObjBool((object)((dynamic)layer).visible, false) || PSConverter.ImplicitToString((object)((dynamic)layer).layerType) == "mask")
                {
                    continue;
                }
                // The clip rect is recomputed for every drawn layer, so a mask never carries over
                // to later layers.
                object nextLayer = i + 1 >= numLayers ? null : (object)layers[i + 1]; //: Object
                if (PSConverter.ToBoolean(nextLayer))
                {
                    if (PSConverter.ImplicitToString((object)((dynamic)nextLayer).layerType) == "mask")
                    {
                        clipRect = RxXFLElement.ParseClipRectFromLayer(nextLayer);
                    }
                    else
                    {
                        clipRect = null;
                    }
                }
                else
                {
                    clipRect = null;
                }
                object frameInfo = RxXFLUtils.GetFrameFromLayer(layer, targetFrameIndex); //: Object
                // A layer with no frame at the target index is logged and skipped, and its
                // children are not counted.
                if (!PSConverter.ToBoolean(frameInfo))
                {
                    engine.core.RxLog.Error("RxUIComponent: Invalid frame index specified to AddElementsFromJSON", _root.Object_fn.Object(
                        new string[] { "frameIndex", "url" },
                        new object[] { targetFrameIndex, rootElement.xflUrl }));
                }
                else
                {
                    _root.Array frameChildren = ((dynamic)frameInfo).children as _root.Array; //: Array
                    var numFrameChildren = (int)frameChildren.length; //: int
                    // Example: layers with 3 and 2 children, where one of the 2 fails to create,
                    // move totalChildren through 3, 5 and 4. The vector is sized 3, then 5, then
                    // 4, and the children fill indexes 0 to 3.
                    totalChildren += numFrameChildren;
                    parent.SetChildrenVectorSize((uint)totalChildren);
                    for (int j = (int)0; j < numFrameChildren; j++)
                    {
                        object childInfo = frameChildren[j]; //: Object
                        if (PSConverter.ToBoolean(childInfo))
                        {
                            RxUI3DElement child = RxXFLElement.GenerateChild(rootElement, childInfo, symbolLibrary); //: RxUI3DElement
                            if (child != null)
                            {
                                parent._SetChildToIndexInternal(child, currChildIdx);
                                ++currChildIdx;
                                if (clipRect != null)
                                {
                                    // The mask rect is in parent space, so it is shifted by the
                                    // child's position. A mask at (100, 50, 200, 80) and a child
                                    // at (120, 60) give (-20, -10, 200, 80).
                                    child.SetClipRect(clipRect.x - child.x, clipRect.y - child.y, clipRect.width, clipRect.height, true);
                                }
                                // Named children register on rootElement rather than on parent.
                                // Names found under nested non-XFL containers therefore become
                                // skin parts of the enclosing XFL root.
                                if (child.name != null)
                                {
                                    rootElement._OnSkinPartAdded(child.name, child);
                                    // The event is built only when someone listens, and it carries
                                    // the new child.
                                    if (rootElement.hasEventListener("RxSkinPartAdded"))
                                    {
                                        rootElement.dispatchEvent(new game.ui.events.RxUIEvent("RxSkinPartAdded", false, false, child));
                                    }
                                }
                            }
                            else
                            {
                                --totalChildren;
                            }
                        }
                    }
                }
            }
            parent.SetChildrenVectorSize((uint)totalChildren);
        }

        /// <summary>
        /// Always reads frame 0 of the mask layer, whatever frame the content uses. Only a first
        /// child of type "shape" yields a rect from tx, ty, width and height; anything else returns
        /// null, which means no clipping.
        /// </summary>
        protected static global::flash.geom.Rectangle ParseClipRectFromLayer(object layer)
        {
            global::flash.geom.Rectangle clipRect = null; //: Rectangle
            object frameInfo = RxXFLUtils.GetFrameFromLayer(layer, 0); //: Object
            if (PSConverter.ToBoolean(frameInfo))
            {
                if (((dynamic)frameInfo).children.length > 0)
                {
                    object maskFrame = ((dynamic)frameInfo).children[0]; //: Object
                    if (PSConverter.ToBoolean(maskFrame))
                    {
                        if (PSConverter.ImplicitToString((object)((dynamic)maskFrame).type) == "shape")
                        {
                            clipRect = new global::flash.geom.Rectangle(); // Rectangle
                            clipRect.setTo((double)((dynamic)maskFrame).tx, (double)((dynamic)maskFrame).ty, (double)((dynamic)maskFrame).width, (double)((dynamic)maskFrame).height);
                        }
                    }
                }
            }
            return clipRect;
        }

        protected static RxUI3DElement GenerateChild(RxXFLElement rootComponent, object childInfo, object symbolLibrary)
        {
            // Null from the factory leaves the child out, and GenerateChildren lowers its count.
            RxUI3DElement child = RxXFLElementFactory.CreateElement(childInfo, symbolLibrary); //: RxUI3DElement
            if (child != null)
            {
                RxUI3DElement.ParseFrameProperties(child, childInfo, false);
                // Only symbol instances get a subtree, and they inherit the root's file and URL so
                // they refer to the same JSON.
                if (PSConverter.ImplicitToString((object)((dynamic)childInfo).type) == "symbol")
                {
                    child.xflFileName = rootComponent.xflFileName;
                    child.xflUrl = rootComponent.xflUrl;
                    child.xflSymbolName = PSConverter.ImplicitToString((object)((dynamic)childInfo).symbolName);
                    object symbolInfo = RxXFLUtils.GetSymbolInfoFromLibrary(PSConverter.ToString((object)((dynamic)childInfo).symbolName), symbolLibrary); //: Object
                    if (PSConverter.ToBoolean(symbolInfo))
                    {
                        // Nested XFL elements build themselves. Other containers are filled here
                        // from frame 0 of the symbol, with the outer root still collecting named
                        // children.
                        if (child is RxXFLElement)
                        {
                            ((RxXFLElement)child).InitWithLayers(((dynamic)symbolInfo).layers as _root.Array, symbolLibrary);
                        }
                        else if (child is RxShape)
                        {
                            // we don't want to construct shape trees that were authored
                            // as symbols. we just want to construct the shape itself
                        }
                        else
                        {
                            RxXFLElement.GenerateChildren(((dynamic)symbolInfo).layers as _root.Array, symbolLibrary, rootComponent, child);
                        }
                    }
                }
            }
            return child;
        }

        /// <summary>
        /// Names without a DefineSkinPart entry get one created here. The subclass hook runs only
        /// when ExecuteCallback returns false.
        /// </summary>
        protected virtual void _OnSkinPartAdded(string name, RxUI3DElement element)
        {
            if (name != null && PSConverter.ToBoolean(this.m_skinPartMap))
            {
                RxSkinPartInfo info = ((dynamic)this.m_skinPartMap)[name] as RxSkinPartInfo; //: RxSkinPartInfo
                if (info == null)
                {
                    info = new RxSkinPartInfo(false, null, true);
                    ((dynamic)this.m_skinPartMap)[name] = info;
                }
                info.element = element;
                try
                {
                    if (!info.ExecuteCallback())
                    {
                        this.OnSkinPartAdded(name, element);
                    }
                }
                catch (Exception e)
                {
                    // The exception is logged with context and rethrown. It propagates out of
                    // GenerateChildren and InitWithLayers before OnJSONLoadComplete is reached,
                    // leaving the build partly done.
                    global::_root.Error ex = PlayScript.Support.ConvertException(e);
                    engine.core.RxLog.Error("exception in skin part init callback", _root.Object_fn.Object(
                        new string[] { "name", "xflFileName", "xflSymbolName", "element", "thisElement" },
                        new object[] { name, this.xflFileName, this.xflSymbolName, element, this }));
                    throw ex;
                }
            }
        }

        /// <summary>
        /// On success, flag 4 is invalidated so Render draws and PostRender can mark the element
        /// initialized. Queued init callbacks then run once, and RxChildrenCreated is dispatched if
        /// anyone listens. OnChildrenCreated runs in both outcomes.
        /// </summary>
        private void OnJSONLoadComplete(bool success)
        {
            this.m_childrenCreated = success;
            this.InvalidateDisplayState();
            this.OnChildrenCreated(success);
            if (success)
            {
                this.InvalidateState(4);
                this.ExecuteInteralInitCallbacks();
                if (this.hasEventListener("RxChildrenCreated"))
                {
                    this.dispatchEvent(new RxUIEvent("RxChildrenCreated"));
                }
            }
            else
            {
                // Clearing the names lets CreateFromXFL request the same file again. If defaults
                // are set, the next Render requests them again.
                this.xflFileName = null;
                this.xflSymbolName = null;
                this.xflUrl = null;
                this.SetInitialized(false);
            }
        }

        private global::_root.Vector<engine.core.RxCallback> GetInternalInitCallbacks()
        {
            // The dictionary uses strong keys, so an entry keeps its element alive until the
            // callbacks run and the entry is deleted.
            var cbs = (global::_root.Vector<engine.core.RxCallback>)s_initCallbacks[this]; //: Vector.<RxCallback>
            if (cbs == null)
            {
                cbs = new global::_root.Vector<engine.core.RxCallback>(0, false);
                s_initCallbacks[this] = cbs;
            }
            return cbs;
        }

        /// <summary>
        /// Callbacks wait for the next successful completion, even if the children already exist.
        /// </summary>
        protected virtual void AddInternalInitCallback(Delegate callback, _root.Array @params = null)
        {
            global::_root.Vector<engine.core.RxCallback> cbs = this.GetInternalInitCallbacks(); //: Vector.<RxCallback>
            cbs.push(new engine.core.RxCallback(callback, @params));
        }

        public virtual bool IsChildrenCreated()
        {
            return this.m_childrenCreated;
        }

        /// <summary>
        /// Callbacks run in the order they were added, and the entry is then removed so each runs
        /// only once.
        /// </summary>
        private void ExecuteInteralInitCallbacks()
        {
            var cbs = (global::_root.Vector<engine.core.RxCallback>)s_initCallbacks[this]; //: Vector.<RxCallback>
            if (cbs != null)
            {
                for (int i = 0; i < (int)cbs.length; i++)
                {
                    engine.core.RxCallback cbData = cbs[i];
                    if (PSConverter.ToBoolean(cbData.m_data))
                    {
                        // apply() takes an array of parameters as the second argument
                        // which is different than call().
                        global::_root.Function.apply(cbData.m_function, null, cbData.m_data as _root.Array);
                    }
                    else
                    {
                        cbData.m_function.DynamicInvoke();
                    }
                }
                s_initCallbacks[this] = null;
                PlayScript.Support.Delete(s_initCallbacks, this);
            }
        }

        /// <summary>
        /// A declared part whose element is not yet found returns null here instead of falling back
        /// to the base search, and recorded parts are returned however deeply they are nested.
        /// </summary>
        public override RxUI3DElement getChildByName(string name)
        {
            if (PSConverter.ToBoolean(this.m_skinPartMap))
            {
                RxSkinPartInfo info = ((dynamic)this.m_skinPartMap)[name] as RxSkinPartInfo; //: RxSkinPartInfo
                if (info != null)
                {
                    return info.element;
                }
            }
            return base.getChildByName(name);
        }

        public override void Render(game.ui3d.graphics.utils.RxUIRenderState renderState, bool layoutOnly)
        {
            // The first render with no file only starts loading the defaults and draws nothing
            // that frame.
            if (this.xflFileName == null && this.m_defaultXFLFileName != null)
            {
                this.CreateFromXFL(this.m_defaultXFLFileName, this.m_defaultXFLSymbolName);
            }
            else if ((this.IsStateInvalidated(4)) || this.IsInitialized())
            {
                base.Render(renderState, layoutOnly);
            }
        }

        protected override void PostRender(bool layoutOnly)
        {
            // The element counts as initialized only after the stage's last layout pass following
            // a successful load.
            if (this.IsStateInvalidated(4) && RxUI3DStage.instance.IsLastLayoutPass())
            {
                this.SetInitialized(true);
                this.ValidateState(4);
            }
        }

        /// <summary>
        /// Called from the constructor; the place to call DefineSkinPart.
        /// </summary>
        protected virtual void RegisterSkinParts()
        {
        }

        /// <summary>
        /// Called after each load attempt, with false when the JSON or its layers could not be
        /// used.
        /// </summary>
        protected virtual void OnChildrenCreated(bool success)
        {
        }

        protected virtual void OnSkinPartAdded(string name, RxUI3DElement element)
        {
        }

        /// <summary>
        /// Adding anything to the group delays CreateChildren until the whole group is ready.
        /// </summary>
        protected virtual void AddAdditionalAssetsToPreloader(engine.asset.RxAssetGroup assetGroup)
        {
        }

        /// <summary>
        /// Called on reload after the skin part links are cleared and before the old children are
        /// removed.
        /// </summary>
        protected virtual void CleanUpSkinParts()
        {
        }

        /// <summary>
        /// Builds a set-like object with each name mapped to true, so repeated names collapse into
        /// one key.
        /// </summary>
        private static object CreateNameTable(params string[] names)
        {
            object table = _root.Object_fn.Object();
            foreach (string name in names)
            {
                ((dynamic)table)[name] = true;
            }
            return table;
        }

        protected readonly static global::flash.utils.Dictionary s_initCallbacks = new global::flash.utils.Dictionary(false); //: Dictionary
        /// <summary>
        /// Marked with file-plus-symbol keys once a symbol's extra assets have finished loading.
        /// </summary>
        protected static object s_preloadedSymbols = _root.Object_fn.Object();
        /// <summary>
        /// Files with a phone layout, read by GetUrlForXFLFileName and ParseInitialSize;
        /// InitializeMobileXFLNames can add more.
        /// </summary>
        private static object s_xflHasPhoneVersion = CreateNameTable(
            "3d_enchanting",
            "3d_forge",
            "3d_hud",
            "3d_map",
            "achievements",
            "add_friend_dialog",
            "arena_chest_open",
            "arena_complete_panel",
            "arena_match_ready",
            "arenas",
            "bounty_board",
            "building_buttons",
            "bundle_offer",
            "cash_bundle",
            "chat",
            "chest_open",
            "class_selector",
            "class_promotion",
            "client_errors",
            "combined_leaderboards",
            "combined_shop",
            "conversation_dialog",
            "daily_login_bonus",
            "daily_rewards",
            "debug_panel",
            "dungeons",
            "faq_dialog",
            "friends",
            "globals",
            "guildpanel",
            "home",
            "hero_inspector",
            "inbox",
            "inventory_panel",
            "invite_friend_email",
            "invite_friend_reminder",
            "item_promo_dialog",
            "leaderboard_rewards",
            "load_screen",
            "lockbox_dialog_02",
            "match_results",
            "missioninfopanel",
            "new_feature_dialog",
            "offline_quests",
            "options",
            "party_vote_dialog",
            "paywall",
            "purchase_dialogs",
            "pvp_complete_panel",
            "pvp_main",
            "pvp_match_ready",
            "pvp_rewards_panel",
            "rate_game_dialog",
            "refer_a_friend",
            "reportbugpanel",
            "revive_dialog",
            "scorepanel",
            "skillspanel",
            "special_event_dialog",
            "tooltips",
            "tournament",
            "unique_offer_dialog",
            "unlock_chest_dialog",
            "vendor_unlock",
            "wings_panel"); //: Object
        /// <summary>
        /// Files with a tablet layout, used whenever the phone table does not apply; launch
        /// parameters can add more.
        /// </summary>
        private static object s_xflHasTabletVersion = CreateNameTable(
            "3d_enchanting",
            "3d_forge",
            "3d_hud",
            "3d_map",
            "achievements",
            "bounty_board",
            "chat",
            "combined_shop",
            "class_promotion",
            "devlogin",
            "friends",
            "home",
            "hud",
            "inventory_panel",
            "maintenance",
            "network",
            "options",
            "party_vote_dialog",
            "paywall",
            "rate_game_dialog",
            "skillspanel"); //: Object
    }
}
