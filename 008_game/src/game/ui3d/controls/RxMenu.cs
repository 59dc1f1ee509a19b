/*
 * Pop-up menu on a tooltip base: a data grid of items sits inside a background bitmap, and the
 * background's size follows the grid plus padding. Item calls made before the skin's children
 * exist are queued with AddInternalInitCallback and replayed later, so callers can fill the menu
 * right after construction. A click on an enabled button cell passes that cell's data to the
 * selection callback. Any cell click, or a stage mouse-down outside the menu, hides it. The grid's
 * setup event is forwarded to an optional callback that takes no arguments.
 */
using engine.core;
using engine.localization;
using engine.math;
using flash.events;
using game.actor;
using game.asset;
using game.ui;
using game.ui.data;
using game.ui3d.core;
using game.ui3d.events;
using game.ui3d.graphics;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
namespace game.ui3d.controls
{
    public class RxMenu : RxTooltipBase
    {
        public RxMenu(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false) : base(xflFileName, symbolName, preloadBitmaps)
        {
            // The menu itself takes no mouse hits while its children still do, so clicks land on
            // the grid cells.
            this.mouseEnabled = false;
            this.mouseChildren = true;
            this.SetBackKeyEnabled(true);
        }

        protected override void RegisterSkinParts()
        {
            base.RegisterSkinParts();
            this.DefineSkinPart("background", true, new Action<RxBitmap>((element) => {
                this.m_background = element;
            }));
            this.DefineSkinPart("scrollBar", true, new Action<RxScrollBarBase>((element)=>this.m_scrollBar = element));
            // The grid grows with its content, and LayoutChildren relies on that to size the
            // background. By the flash addEventListener signature, both listeners are registered
            // with weak references.
            this.DefineSkinPart("dataGrid", true, new Action<RxDataGrid>((element)=>
            {
                Action<RxDataGridEvent> __fn;
                this.m_dataGrid = element;
                this.m_dataGrid.GetLayout().SetSizeToContent(true);
                m_dataGrid.addEventListener("childClicked", (System.Delegate)
                (__fn = new Action<RxDataGridEvent>(this.OnMenuItemSelected)), false, 0, true);
                m_dataGrid.addEventListener("setup", (System.Delegate)new Action<RxDataGridEvent>(this.OnDataGridInitialized), false, 0, true);
            }));

        }

        protected override void OnChildrenCreated(bool success)
        {
            base.OnChildrenCreated(success);
            // Padding is read from the skin here. The grid's offset inside the background becomes
            // the left and top padding, and right and bottom mirror them. Example: background at x
            // 0 and grid at x 8 give 8 on both sides.
            if (success && this.m_background != null && this.m_dataGrid != null)
            {
                this.m_paddingLeft = this.m_dataGrid.x - this.m_background.x;
                this.m_paddingRight = this.m_paddingLeft;
                this.m_paddingTop = this.m_dataGrid.y - this.m_background.y;
                this.m_paddingBottom = this.m_paddingTop;
            }
        }

        public virtual void SetPadding(double left, double right, double top, double bottom)
        {
            this.m_paddingLeft = left;
            this.m_paddingRight = right;
            this.m_paddingTop = top;
            this.m_paddingBottom = bottom;
            // Marks bounds invalid so the new padding is applied on the next layout pass.
            this.InvalidateBounds(false);
        }

        public virtual void SetMenuSelectCallback(System.Delegate callback)
        {
            this.m_selectionCallback = callback;
        }

        public virtual void SetMenuItems(_root.Array menuItems)
        {
            // The argument array is built on every call but is only used when the call has to be
            // queued.
            _root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<_root.Array>(this.SetMenuItems), menuItems);
            if (m_childrenCreated)
            {
                this.m_dataGrid.UpdateDataProviderWithSource(menuItems);
            }
            else
            {
                // The grid does not exist yet, so the same call is replayed with these items once
                // the children are created.
                AddInternalInitCallback(new Action<_root.Array>(this.SetMenuItems), args);
            }
        }

        public virtual void AddMenuItem(object menuItem)
        {
            RxArrayCollection @object;
            _root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<object>(this.AddMenuItem), menuItem);
            if (this.m_childrenCreated)
            {
                if (this.m_dataGrid != null)
                {
                    @object = (this.m_dataGrid.GetDataProvider() as RxArrayCollection);
                    if (@object != null)
                    {
                        @object.AddItem(menuItem);
                    }
                    else
                    {
                        // When the grid's provider is not an array collection, it is replaced by a
                        // new collection that holds only this item.
                        this.m_dataGrid.SetDataProvider(new RxArrayCollection(_root.Array_fn.Array(new object[] { menuItem })), null, null);
                    }
                }
            }
            else
            {
                AddInternalInitCallback(new Action<object>(this.AddMenuItem), args);
            }
        }

        public virtual void RemoveMenuItem(object menuItem)
        {
            RxArrayCollection @object;
            _root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<object>(this.RemoveMenuItem), menuItem);
            if (this.m_childrenCreated)
            {
                if (this.m_dataGrid != null)
                {
                    @object = (this.m_dataGrid.GetDataProvider() as RxArrayCollection);
                    // Removal is skipped when the provider is not an array collection.
                    if (@object != null)
                    {
                        @object.RemoveItem(menuItem);
                    }
                }
            }
            else
            {
                AddInternalInitCallback(new Action<object>(this.RemoveMenuItem), args);
            }
        }

        protected virtual void OnMenuItemSelected(RxDataGridEvent @event)
        {
            RxButton child;
            child = (@event.child as RxButton);
            // Disabled cells and non-button cells pass no data, but the menu still hides below on
            // every childClicked event.
            if (child != null && child.IsEnabled())
            {
                object data = child.GetData();
                if (this.m_selectionCallback != null)
                {
                    // The call site is created once and shared by all menus through the static
                    // holder. The 1 matches the single data argument passed to the callback.
                    if (RxMenu.SelectionCallbackSites.Site0 == null)
                    {
                        RxMenu.SelectionCallbackSites.Site0 = new PSInvoke(1);
                    }
                    RxMenu.SelectionCallbackSites.Site0.InvokeAction1(this.m_selectionCallback, data);
                }
            }
            this.Hide(false);
        }

        protected override void LayoutChildren()
        {
            if (this.m_background != null && this.m_dataGrid != null)
            {
                // Example: a grid of 200 by 120 with padding 8 on each side gives a background of
                // 216 by 136.
                this.m_background.width = this.m_paddingLeft + this.m_dataGrid.width + this.m_paddingRight;
                this.m_background.height = this.m_paddingTop + this.m_dataGrid.height + this.m_paddingBottom;
            }
        }

        public override void Show(bool animate = false, int targetLayer = 11, bool closeOnEnvClick = true, int childIndex = -1)
        {
            base.Show(animate, targetLayer, closeOnEnvClick, childIndex);
        }

        public virtual RxUI3DElement GetMenuItemAtIndex(int index)
        {

            if (this.m_dataGrid != null)
            {
                return this.m_dataGrid.GetCellForIndex(index);
            }
            return null;
        }

        public virtual int GetNumMenuItems()
        {
            // Returns 0 until the data grid skin part has been assigned.
            return (int)((this.m_dataGrid == null) ? 0 : this.m_dataGrid.GetNumItems());
        }

        public virtual void SetMenuInitializedCallback(System.Delegate cb)
        {
            this.m_setupCallback = cb;
        }

        private void OnDataGridInitialized(RxDataGridEvent @event)
        {
            if (this.m_setupCallback != null)
            {
                if (RxMenu.SetupCallbackSites.Site0 == null)
                {
                    // Arity 0 site, since the setup callback is invoked with no arguments.
                    RxMenu.SetupCallbackSites.Site0 = new PSInvoke(0);
                }
                RxMenu.SetupCallbackSites.Site0.InvokeAction0(this.m_setupCallback);
            }
        }

        public virtual int IndexOfItemWithData(object data)
        {
            return m_dataGrid.GetCellIndexForData(data);
        }

        protected override void OnAddedToStage()
        {
            base.OnAddedToStage();
            // Listens on the whole stage so that presses outside the menu can close it.
            this.stage.addEventListener("mouseDown", new Action<Event>(this.OnStageMouseDown), false, 0, true);
        }

        protected override void OnRemovedFromStage()
        {
            base.OnRemovedFromStage();
            this.stage.removeEventListener("mouseDown", new Action<Event>(this.OnStageMouseDown), false);
        }

        private void OnStageMouseDown(Event e)
        {
            RxMouseEvent object2;
            object2 = (e as RxMouseEvent);
            // Only RxMouseEvent presses are considered. One whose related object is not contained
            // in this menu hides it.
            if (object2 != null && !this.contains(object2.relatedObject as RxUI3DElement))
            {
                this.Hide(false);
            }
        }

        protected RxBitmap m_background;

        protected RxScrollBarBase m_scrollBar;

        protected RxUI3DElement m_header;

        protected RxUI3DElement m_footer;

        protected RxDataGrid m_dataGrid;

        /// <summary>
        /// Receives the data object of the selected cell.
        /// </summary>
        protected System.Delegate m_selectionCallback;

        protected System.Delegate m_setupCallback;

        protected double m_paddingLeft;

        protected double m_paddingRight;

        protected double m_paddingTop;

        protected double m_paddingBottom;

        /// <summary>
        /// Lazily filled static call-site holders, one per callback shape, shared by every menu
        /// instance.
        /// </summary>
        private static class SelectionCallbackSites
        {
            public static PSInvoke Site0;
        }
        private static class SetupCallbackSites
        {
            public static PSInvoke Site0;
        }
    }
}
