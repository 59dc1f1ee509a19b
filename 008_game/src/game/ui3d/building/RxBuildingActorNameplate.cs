/*
 * Shows a building's nameplate with its title and level, built from a fixed layout and symbol and
 * anchored below the building actor. While on stage it sits in the update queue. Every Update
 * rewrites both labels from the building's current title locale id and level.
 */
using System;
using Array = PlayScript.Core.ArrayClass;
using Boolean = System.Boolean;
using Byte = System.Byte;
using Char = System.Char;
using Decimal = System.Decimal;
using Double = System.Double;
using Error = PlayScript.Error;
using Float = System.Single;
using Function = System.Delegate;
using Int16 = System.Int16;
using Int32 = PlayScript.DynamicRuntime.PSInt;
using Int64 = System.Int64;
using IntPtr = System.IntPtr;
using Math = System.Math;
using Number = System.Double;
using Object = System.Object;
using SByte = System.SByte;
using String = System.String;
using UInt16 = System.UInt16;
using UInt32 = PlayScript.Core.UInt32;
using UInt64 = System.UInt64;
using RegExp = System.Text.RegularExpressions.Regex;
using Dictionary = System.Collections.Hashtable;
using AsInstanceofExtension = PlayScript.DynamicRuntime.AsInstanceofExtension;
using CSharpOperators = PlayScript.DynamicRuntime.CSharpOperators;
using CSharpCast = PlayScript.DynamicRuntime.CSharpCast;
using CSharpCastException = PlayScript.DynamicRuntime.CSharpCastException;

using game.actor;
using game.ui3d.core;
using game.ui3d.controls;
using flash.geom;

namespace game.ui3d.building {
	public partial class RxBuildingActorNameplate : RxBuildingActorTooltip {
	
		private RxTextLabel m_buildingTitleLabel;
		private RxTextLabel m_buildingLevelLabel;
	
		public RxBuildingActorNameplate(RxBuildingActor buildingActor, String xflFileName = null, String symbolName = null, Boolean preloadBitmaps = false) : base(buildingActor, "building_buttons", "buildingNameplate", preloadBitmaps)  {
			
		}
		
		override protected void OnSkinPartAdded(String name, RxUI3DElement element)
		{
			// The base class sees every part first; these two labels are then also kept here, and
			// either stays null if the layout lacks it.
			base.OnSkinPartAdded(name, element);
			if (name == "buildingTitle") {
				m_buildingTitleLabel = element as RxTextLabel;
			} else if (name == "singleBuildingLevelLabel") {
				m_buildingLevelLabel = element as RxTextLabel;
			}
		}
	

		protected virtual void AnchorToBuilding() {
			RxBuildingActor actor = m_buildingActor;
			if (actor != null) {
				// Anchored at the actor's bottom point with an offset of (0, -25).
				this.AnchorToActor(actor, "bottom", new Point(0, -25));
			}
		}
		
		override protected void OnAddedToStage()
		{
			base.OnAddedToStage();
			AnchorToBuilding();
			// Anchoring comes before joining the update queue. On removal, the nameplate leaves
			// the queue before base cleanup runs.
			AddToUpdateQueue();
		}
		
		override protected void OnRemovedFromStage()
		{
			RemoveFromUpdateQueue();
			base.OnRemovedFromStage();
		}
		
		override public void Update(Double deltaTime)
		{
			base.Update(deltaTime);
			// Both labels are rewritten on each update, so title and level changes on the building
			// show up without any other notification; with no building, nothing changes.
			if (GetBuilding() != null)
			{
				if (m_buildingTitleLabel != null) 
				{
					m_buildingTitleLabel.SetLocaleId(GetBuilding().GetBuildingTitleLocaleId());
				}
				if (m_buildingLevelLabel != null)
				{
					// The level is passed as the single argument of the building_label_level
					// format.
					m_buildingLevelLabel.SetLocaleId("building_label_level", new Array(GetBuilding().GetLevel()));
				}
			}
		}
		   
	}
}
