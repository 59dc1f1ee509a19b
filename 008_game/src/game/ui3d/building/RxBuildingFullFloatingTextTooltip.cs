/*
 * A floating tooltip with no owner (null is passed to the base) whose show animation makes it
 * fully opaque, then moves each child up and down and fades it out. Each child gets its own
 * timeline, so all children animate at the same time rather than one after another.
 */
using System;
using PlayScript;
using Object = System.Object;
using PlayScript.DynamicRuntime;

using Math = System.Math;
using Number = System.Double;
using engine.core;
using engine.tween;
using game.actor;
using game.asset;
using game.building;
using game.core;
using game.scene;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;
using game.ui.data;
using flash.events;
using engine.localization;
using _root;
using flash.utils;
namespace game.ui3d.building{
	public class RxBuildingFullFloatingTextTooltip : RxFloatingTextTooltip
	{
		
		public RxBuildingFullFloatingTextTooltip(Number duration, string xflFileName = "tooltips", string symbolName = "basicTooltip", bool preloadBitmaps = false) : base(null, duration, xflFileName, symbolName, preloadBitmaps)
		{
			
		}
		
		override protected void RunShowAnimation()
		{
			alpha = 1;
			{
				{
					var _from_23278 = Vector<RxUI3DElement>.GetValueEnumerator(m_children);
					while ( _from_23278.MoveNext() )
					{
						RxUI3DElement child = _from_23278.Current;
						Timeline timeline = new Timeline(null);
						// Per child: 0.2 s to y "-10", then 1 s to "-8", then the two tweens in
						// the list, which are appended together at one point with no stagger; the
						// second of them also takes alpha to 0.
						timeline.append(Tween.to(child, 0.2, Object_fn.Object(new string[]{"y"}, new Object[]{"-10"})));
						timeline.append(Tween.to(child, 1, Object_fn.Object(new string[]{"y"}, new Object[]{"-8"})));
						var tweenList = Array_fn.Array();
						tweenList.push(Tween.to(child, 0.5, Object_fn.Object(new string[]{"y"}, new Object[]{"-10"})));
						tweenList.push(Tween.to(child, 0.2, Object_fn.Object(new string[]{"y", "alpha"}, new Object[]{"-8", 0})));
						timeline.appendMultiple(tweenList, 0, "normal", 0);
						timeline.play();
					}
				}
			}
		}
	}
}
