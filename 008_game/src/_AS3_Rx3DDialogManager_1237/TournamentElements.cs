/*
 * Two stateless comparers, each reached through its shared static instance, decide whether a
 * tutorial trigger fires. One checks an incoming load count against a threshold taken from the
 * trigger arguments. The other passes only when every "id|level" argument names a building at or
 * above that level.
 */
using System;
using flash.display;
using flash.geom;
using flash.text;
using game.ui;
using game.ui;
using game.scene;
using game.network;
using game.ui.tutorial;
using game.ui3d.core;
using game.ui.core;
using game.ui3d.graphics.utils;
using game.ui3d.graphics;
using engine.core;
using PlayScript.Expando;
using PlayScript;
using game.ui3d.controls;
using flash.events;
using game.ui3d.layouts;
using game.building;
using PlayScript.DynamicRuntime;
using Object = _root.Object;
using Array = _root.Array;
using String = _root.String;


namespace _AS3_Rx3DDialogManager_1237
{
public class RxCompareTutorialLoadNonMapTriggerArguments : Object, RxTutorialTriggerCompareFunction
{
public RxCompareTutorialLoadNonMapTriggerArguments ()
{
}

public static RxCompareTutorialLoadNonMapTriggerArguments instance = new RxCompareTutorialLoadNonMapTriggerArguments();
public virtual bool Compare (object eventArgumentIn, Array triggerArguments)
{
// With no arguments the threshold is 0. With a threshold of 3, an event argument of 2 returns
// false and 3 returns true.
int numberOfLoads = PSConverter.ToInt(triggerArguments.length > 0 ? triggerArguments[0] : 0);
int tutorialStartLoad = PSConverter.AsInt(eventArgumentIn);
return tutorialStartLoad >= numberOfLoads;
}
}
}
namespace _AS3_Rx3DDialogManager_1237
{
public class RxCompareTutorialPetHubTriggerArguments : Object, RxTutorialTriggerCompareFunction
{
public RxCompareTutorialPetHubTriggerArguments ()
{
}

public static RxCompareTutorialPetHubTriggerArguments instance = new RxCompareTutorialPetHubTriggerArguments();
public virtual bool Compare (object eventArgumentIn, Array triggerArguments)
{
// The first argument that fails returns false at once. That covers a malformed pair, a missing
// building or a level that is too low. An empty argument list returns true.
foreach (var targetItemAndLevel in triggerArguments) {
{
string itemAndLevel = PSConverter.ToString(targetItemAndLevel);
Array pair = String.split(itemAndLevel, "|");
if (pair.length == 2) {
{
var building = RxBuildingManager.instance.GetBuildingWithId(PSConverter.ToString(pair[0]));
// For example, "abc|2" continues when building abc is at level 2 or 3.
if (building != null && PSBinaryOperation.GreaterThanOrEqualDoubleObj(building.GetLevel(), pair[1])) {
continue;
}

}
}

return false;
}
}

return true;
}
}
}
