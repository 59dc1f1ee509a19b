/*
 * A clipped viewport uses a touch-enabled scroll helper, created in the constructor, to scroll its
 * first child. SetViewSize gives the clip rect and the helper's view rect the same size. A scroll
 * bar is always attached as vertical.
 */
using flash.geom;
using game.ui3d.core;
using game.ui3d.graphics.utils;
using engine.core;
using game.ui;


namespace game
{
namespace ui3d
{
namespace controls
{
public class RxUIScroller : RxUI3DElement
{
private RxScrollHelper m_scrollHelper;
public RxUIScroller ()
{
this.m_scrollHelper = new RxScrollHelper();
this.m_scrollHelper.SetEventDispatcher(this);
this.m_scrollHelper.SetTouchScrollingEnabled(true, true);
this.mouseChildren = true;
}


public virtual void SetViewSize (double width, double height)
{
this.SetClipRect(0, 0, width, height, true);
this.m_scrollHelper.SetViewRect(0, 0, width, height, false);
}


public virtual void SetScrollBar (RxScrollBarBase scrollBar)
{
this.m_scrollHelper.SetScrollBar(scrollBar, true);
}


protected override void OnChildAdded (RxUI3DElement child, int index)
{
base.OnChildAdded(child, index);
// Only a child added at index 0 becomes the helper's content. Later children are not passed to the
// helper.
if (index == 0) {
this.m_scrollHelper.SetContent(child);
}

}


public override bool IsPointInBounds (double x, double y)
{
return base.IsPointInBounds(x, y);
}
}
}
}
}
