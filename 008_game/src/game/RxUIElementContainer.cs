/*
 * A container hands its visible children to a pluggable layout as cells and can scroll and clip
 * them. Cells are indexed in the order of visible children only, so the indexes shift when a child
 * is shown or hidden. Adding, removing, resizing or showing and hiding a child invalidates the
 * layout. Render recounts the visible children and runs the layout only when it is invalidated and
 * layout is enabled. Scrolling uses a scroll helper created on first use by EnableScrolling or
 * SetScrollBarComponent, and the scroll methods do nothing before that.
 */
using System;
using flash.events;
using flash.geom;
using game.ui;
using game.ui.core;
using game.ui3d.core;
using game.ui3d.graphics.utils;
using game.ui3d.layouts;
using game.ui3d;
using engine.core;
using game.ui;
using PlayScript;
using PlayScript.DynamicRuntime;


namespace game
{
namespace ui3d
{
namespace controls
{
public class RxUIElementContainer : RxUI3DElement, RxILayoutProvider
{
public RxUIElementContainer ()
{
}

private RxScrollHelper scrollHelper
{
get
{
// The helper is created on first access with this container as event dispatcher. A vertical layout
// allows only vertical scrolling, and any other layout allows only horizontal.
if (this.m_scrollHelper == null) {
this.m_scrollHelper = new RxScrollHelper();
this.m_scrollHelper.SetEventDispatcher(this);
this.m_scrollHelper.SetScrollUpdateCallback(new Action(OnScrollPositionChanged));
if (this.m_layout != null) {
this.m_scrollHelper.canScrollHorizontal = !this.m_layout.IsVerticalLayout();
this.m_scrollHelper.canScrollVertical = this.m_layout.IsVerticalLayout();
}

}

return this.m_scrollHelper;
}
}

private void OnScrollPositionChanged (
)
{
}


public virtual void SetLayout (RxLayoutBase value)
{
// The old layout is detached first, so a layout has only one owner at a time.
if (this.m_layout != null) {
this.m_layout.SetOwner(null);
}

this.m_layout = value;
if (this.m_layout != null) {
this.m_layout.SetOwner(this);
// This count includes hidden children. Render replaces it with the visible count only after a
// child visibility event.
this.m_layout.SetNumItems((int)this.numChildren);
this.m_layout.SetAnimator(null);
this.m_layout.InvalidateLayout();
if (this.m_scrollHelper != null) {
this.m_scrollHelper.canScrollHorizontal = !this.m_layout.IsVerticalLayout();
this.m_scrollHelper.canScrollVertical = this.m_layout.IsVerticalLayout();
}

}

}


public virtual RxLayoutBase GetLayout ()
{
return this.m_layout;
}


public virtual double scrollPosition
{
get
{
// Reads as 0 when there is no layout.
return PSConverter.ToNumber(this.m_layout == null ? 0 : this.m_layout.scrollPosition);
}

set
{
// Assigning this property jumps at once, with zero duration.
this.ScrollTo(value, 0);
}
}

public virtual void SetClippingEnabled (bool value)
{
this.m_clippingEnabled = value;
// Clipping takes effect at the next Render, because that is where the clip rect is applied.
this.InvalidateLayout(false);
}


public virtual void InvalidateLayout (bool dataChanged)
{
if (this.m_layout != null) {
this.m_layout.InvalidateLayout();
}

}


public virtual RxUI3DElement CreateCellForIndex (int index, bool addToStage)
{
return this.GetCellForIndex(index);
}


public virtual bool IsCellIndexSeparator (int index)
{
return false;
}


/// <summary>
/// Counts visible children only. With children A (visible), B (hidden) and C (visible), index 1
/// returns C.
/// </summary>
public virtual RxUI3DElement GetCellForIndex (int index)
{
RxUI3DElement child;
int visibleIndex = -1;
for (int i = 0; i < this.numChildren; i++) {
{
child = this.getChildAt(i);
if (child != null && child.visible) {
visibleIndex++;
}

if (visibleIndex == index) {
return child;
}

}
}

return null;
}


/// <summary>
/// Uses the same counting, so C gives 1. A hidden child or one not in this container gives -1.
/// </summary>
public virtual int GetIndexForCell (RxUI3DElement element)
{
RxUI3DElement child;
int visibleIndex = 0;
for (int i = 0; i < this.numChildren; i++) {
{
child = this.getChildAt(i);
if (child == null || !child.visible) {
continue;
}

if (child == element) {
return visibleIndex;
}

visibleIndex++;
}
}

return -1;
}


public virtual void SetLayoutEnabled (bool value)
{
this.m_layoutEnabled = value;
// Disabling also stops the scroll helper, and Render skips layout while disabled.
if (this.m_scrollHelper != null) {
this.m_scrollHelper.SetEnabled(value);
}

}


public virtual bool CellExistsForIndex (int index)
{
return this.GetCellForIndex(index) != null;
}


public virtual RxUI3DElement GetCellContainer ()
{
return this;
}


public virtual void DisposeCell (RxUI3DElement element)
{
}


public override void Render (RxUIRenderState renderState, bool layoutOnly)
{
base.Render(renderState, layoutOnly);
// Children are rendered here only when the layout pass runs.
if (this.m_layoutEnabled && this.m_layout != null && this.m_layout.IsInvalidated()) {
{
// Recounting after visibility events keeps the layout's item count in step with the visible-cell
// indexes.
if (this.m_childVisibilityChanged == true) {
int visibleCount = 0;
for (int i = 0; i < this.numChildren; i++) {
{
RxUI3DElement child = this.getChildAt(i);
if (child.visible) {
visibleCount++;
}

}
}

m_layout.SetNumItems(visibleCount);
this.m_childVisibilityChanged = false;
}

if (this.m_layout != null) {
{
this.m_layout.Update(layoutOnly);
if (this.m_clippingEnabled && this.m_scrollContent != null && this.m_scrollHelper != null) {
{
// The view rect uses layout units, but the clip rect is scaled. With visibleWidth 200 and
// rootScaleFactor 2, the clip width is 400.
this.m_scrollHelper.SetViewRect(0, 0, this.m_layout.visibleWidth, this.m_layout.visibleHeight, true);
this.SetClipRect(0, 0, this.m_layout.visibleWidth * RxUI.rootScaleFactor, this.m_layout.visibleHeight * RxUI.rootScaleFactor, true);
}
}

this.RenderChildren(renderState, true);
this.InvalidateBounds(false);
}
}

}
}

}


protected override void OnChildAdded (RxUI3DElement child, int index)
{
base.OnChildAdded(child, index);
child.addEventListener("resize", (Action<Event>)this.OnChildResized, false, 0, true);
child.addEventListener("RxVisibilityChanged", (Action<Event>)this.OnChildVisbilityChanged, false, 0, true);
if (this.m_layout != null) {
// The layout is given the insertion index before it is invalidated.
this.m_layout.OnDataItemAdded(index);
this.m_layout.InvalidateLayout();
}

}


protected override void OnChildRemoved (RxUI3DElement child, int index)
{
base.OnChildRemoved(child, index);
if (child != null) {
child.removeEventListener("resize", (Action<Event>)this.OnChildResized, false);
}

if (this.m_layout != null) {
this.m_layout.OnDataItemRemoved(index, child);
this.m_layout.InvalidateLayout();
}

}


protected virtual void OnChildVisbilityChanged (Event e)
{
if (this.m_layout != null) {
// This flag makes the next Render recount the visible children.
this.m_childVisibilityChanged = true;
this.m_layout.InvalidateLayout();
}

}


protected virtual void OnChildResized (Event e)
{
if (this.m_layout != null) {
this.m_layout.InvalidateLayout();
}

}


public virtual void EnableScrolling (double viewWidth, double viewHeight)
{
// Only a single child can scroll. Any other count logs a warning and returns before a helper is
// created.
if (this.numChildren != 1) {
{
RxLog.Warning("RxUIElementContainer: Not implemented - Cannot scroll a container with more than one element");
return ;
}
}

if (this.m_scrollContent == null) {
{
// The content is set once, so later calls only update the view size.
this.SetScrollContent(this.getChildAt(0));
}
}

if (this.m_layout != null) {
{
// The view size is also stored on the layout, so Render clips to the same size.
this.m_layout.visibleWidth = viewWidth;
this.m_layout.visibleHeight = viewHeight;
}
}

this.scrollHelper.SetViewRect(0, 0, viewWidth, viewHeight, true);
}


private void SetScrollContent (RxUI3DElement content)
{
this.m_scrollContent = content;
if (this.m_layout != null) {
{
this.scrollHelper.canScrollHorizontal = !this.m_layout.IsVerticalLayout();
this.scrollHelper.canScrollVertical = this.m_layout.IsVerticalLayout();
}
}
 else {
{
// With no layout, scrolling defaults to vertical only.
this.scrollHelper.canScrollHorizontal = false;
this.scrollHelper.canScrollVertical = true;
}

}

this.scrollHelper.SetContent(this.m_scrollContent);
this.scrollHelper.SetTouchScrollingEnabled(true, true);
// Clipping is turned on so the content is cut at the view edges.
this.SetClippingEnabled(true);
}


public virtual void SetScrollBarComponent (RxScrollBarBase component, bool pageScrolling = false)
{
// The scroll bar's orientation follows the layout.
this.scrollHelper.SetScrollBar(component, this.m_layout.IsVerticalLayout());
this.SetClippingEnabled(true);
}


public virtual void ScrollTo (double value, double duration = (double)0.3)
{
if (this.m_scrollHelper != null) {
this.m_scrollHelper.ScrollTo(value, duration);
}

}


public virtual void ScrollToPage (int pageIndex, double duration = (double)0.3)
{
if (this.m_scrollHelper != null) {
// The layout converts the page index into a scroll position.
this.m_scrollHelper.ScrollTo(this.m_layout.GetScrollPositionForPage(pageIndex), duration);
}

}


public virtual void ScrollElementIntoView (RxUI3DElement element, double duration = (double)0.3)
{
if (this.m_scrollHelper != null) {
// Uses the visible-cell index, so a hidden or foreign element gives -1 and does not scroll.
int elementIndex = this.GetIndexForCell(element);
if (elementIndex != -1) {
this.m_scrollHelper.ScrollTo(this.m_layout.GetScrollPositionForIndex(elementIndex), duration);
}

}

}


public virtual void ScrollToNextPage (double duration)
{
// Counts from the layout's current page.
this.ScrollToPage(this.m_layout.currentPage + 1, duration);
}


public virtual void ScrollToPreviousPage (double duration)
{
this.ScrollToPage(this.m_layout.currentPage - 1, duration);
}


public override void OnMouseWheel (double delta)
{
if (this.m_scrollHelper != null) {
// Wheel input is ignored until a scroll helper exists.
this.m_scrollHelper.OnMouseWheel(delta);
}

}


public virtual bool CanScroll ()
{
return this.m_scrollHelper != null && this.m_scrollHelper.CanScroll();
}

#region Properties
private RxLayoutBase m_layout;
private RxScrollHelper m_scrollHelper;
private bool m_layoutEnabled = true;
private bool m_childVisibilityChanged = false;
private bool m_clippingEnabled = false;
private RxUI3DElement m_scrollContent;
#endregion Properties
}
}
}
}
