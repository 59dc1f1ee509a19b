/*
 * A clickable tile shows one jewel item in an equipment slot, with a level label, a selection
 * highlight and a checkmark. OnSkinPartAdded caches skin parts as they arrive and applies the
 * jewel name and level stored so far, so setters called earlier only store values. A click runs
 * the stored callback. The clickToShowInventoryTooltips launch flag decides whether the tooltip
 * opens on click or on hover.
 */
using System;
using flash.display;
using flash.text;
using flash.events;
using game.network;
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
using Array = _root.Array;
using Function = _root.Function;


namespace game
{
namespace ui3d
{
namespace controls
{
public class RxTournamentJewelHolder : RxXFLElement
{
public RxTournamentJewelHolder (string label = null, string mode = null, TextFormat textFormat = null, string labelPlacement = null) : base (null, null)
{
mouseChildren = false;
mouseEnabled = true;
// The last argument asks for a weak reference, so this listener alone does not keep the element
// alive.
addEventListener("click", (Action<RxMouseEvent>)this.OnClick, false, 0, true);
}

protected override void OnSkinPartAdded (string name, RxUI3DElement element)
{
if (name == "jewel") {
this.m_jewel = element as RxEquipmentSlot;
// The slot is configured before UpdateJewelItem fills it with the item record.
this.m_jewel.ConfigureFlags((uint)16933);
// Applies a name set through SetJewel before this part existed. UpdateJewelItem does nothing while
// m_jewel is null.
this.UpdateJewelItem(this.m_jewelName);
}
 else if (name == "quantityLabel") {
this.m_quantityLabel = element as RxTextLabel;
// Shows the level stored by any earlier SetJewelLevel call.
this.m_quantityLabel.SetLocaleId("label_tournament_jewel_level", new Array(){(object)m_jewelLevel}, false);
}
 else if (name == "nodeSelected") {
this.m_nodeSelected = element;
// Stays hidden until SetJewelSelected(true).
this.m_nodeSelected.visible = false;
}
 else if (name == "checkmark") {
this.m_checkmark = element;
// Stays hidden until SetJewelComplete(true).
this.m_checkmark.visible = false;
}

}


protected override void OnChildrenCreated (bool success)
{
base.OnChildrenCreated(success);
if (success) {
this.InitializeUIElements();
}

}


protected override void CleanUpSkinParts ()
{
}


public virtual void InitializeUIElements ()
{
if (this.IsInitialized()) {
}

}


public override void OnMouseRollOver (RxUI3DElement lastObject)
{
// Hover shows the tooltip only when the flag is false. When it is true, OnClick shows it instead.
if (this.m_jewel != null && RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips") == false) {
this.m_jewel.ShowTooltip();
}

base.OnMouseRollOver(lastObject);
}


public override void OnMouseRollOut (RxUI3DElement lastObject)
{
if (this.m_jewel != null && RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips") == false) {
this.m_jewel.HideTooltip();
}

base.OnMouseRollOut(lastObject);
}


protected virtual void OnClick (RxMouseEvent @event)
{
// The callback runs before the tooltip opens and the display state is refreshed.
this.ExecuteClickCallback();
if (this.m_jewel != null && RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips") == true) {
this.m_jewel.ShowTooltip();
}

this.InvalidateDisplayState();
}


protected virtual void ExecuteClickCallback ()
{
if (this.m_callback != null) {
{
if (this.m_callbackParam != null) {
{
// An Array parameter is spread out as separate arguments. Any other non-null value is passed as
// the single argument.
if (this.m_callbackParam is Array) {
Function.apply(this.m_callback, null, m_callbackParam as Array);
}
 else {
// Both invoke sites are static, created on first use and shared by every holder.
if (s_callbackWithParamSite == null) {
s_callbackWithParamSite = new PSInvoke(1);
}

s_callbackWithParamSite.InvokeAction1<object>(this.m_callback, this.m_callbackParam);
}

}
}
 else {
if (s_callbackSite == null) {
s_callbackSite = new PSInvoke(0);
}

// A null parameter means the callback is invoked with no arguments.
s_callbackSite.InvokeAction0(this.m_callback);
}

}
}

}


public virtual void SetCallback (Delegate callback, object callbackParam = null)
{
this.m_callback = callback;
this.m_callbackParam = callbackParam;
}


public virtual void SetJewelSelected (bool isSelected)
{
this.m_nodeSelected.visible = isSelected;
}


public virtual void SetJewelComplete (bool isComplete)
{
this.m_checkmark.visible = isComplete;
// A completed jewel shows the checkmark in place of its level label.
this.m_quantityLabel.visible = !isComplete;
}


public virtual void SetJewel (string jewelName)
{
this.m_jewelName = jewelName;
this.UpdateJewelItem(this.m_jewelName);
}


public virtual void SetJewelLevel (int number)
{
this.m_jewelLevel = number;
if (this.m_quantityLabel != null) {
{
// Zero gets its own message with no number. A level of 4 shows the level text with 4 filled in.
if (number == 0) {
m_quantityLabel.SetLocaleId("label_tournament_jewel_zero_owned", null, false);
}
 else {
m_quantityLabel.SetLocaleId("label_tournament_jewel_level", new Array(){(object)m_jewelLevel}, false);

}
}
}


}


public virtual void UpdateJewelItem (string jewelName)
{
// A null or empty name leaves the slot's current item in place.
if (this.m_jewel != null && jewelName != null && jewelName != (string)string.Empty) {
{
RxItemRecord itemRecord = game.network.RxItemRecord.CreateFromObject(jewelName);
this.m_jewel.SetHasPreviewInfo(false);
this.m_jewel.SetTooltip(null, "right");
this.m_jewel.SetData(itemRecord);
this.m_jewel.SetTryToUsePreviewItemForTooltip(true);
}
}

}

#region Properties
protected RxEquipmentSlot m_jewel;
protected RxTextLabel m_quantityLabel;
protected RxUI3DElement m_nodeSelected;
protected RxUI3DElement m_checkmark;
protected string m_jewelName = null;
protected int m_jewelLevel = 0;
protected string m_mode = "normal";
protected bool m_preventMousePropagation = false;
protected bool m_isEnabled = true;
protected string m_clickSound = "uiButtonClick";
protected string m_altClickSound = "uiButtonClick";
protected Delegate m_callback;
protected object m_callbackParam;
protected bool m_isMouseOver;
protected bool m_isMouseDown;
protected bool m_toggled;
private static PSInvoke s_callbackWithParamSite;
private static PSInvoke s_callbackSite;
#endregion Properties
}
}
}
}
