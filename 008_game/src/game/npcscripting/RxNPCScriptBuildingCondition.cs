/*
 * Adds the condition type registered under the key building, whose single state is
 * needsCollection; it holds only for a building actor that is ready to collect.
 */
using System;
using game.actor;
using engine.core;
using engine.network;

namespace game.npcscripting
{
	public class RxNPCScriptBuildingCondition : RxNPCScriptCondition
	{
		public RxNPCScriptBuildingCondition() : base()
		{
		}
		protected static RxNPCScriptBuildingCondition ParseXML(RxXMLNode node, string scriptName)
		{
			dynamic attributes = node.GetAttributes();
			RxNPCScriptBuildingCondition condition = null;
			if( attributes != null )
			{
				string state = attributes["state"];
				if( state == "needsCollection" )
				{
					condition = new RxNPCScriptBuildingCondition();
				}
				else
				{
					RxLog.Error( "RxNPCScript: Unrecognized building state", new {state=state, scriptName=scriptName});
				}
			}
			return condition;
		}
		internal static new void RegisterParser()
		{
			var key = "building";
			System.Func<RxXMLNode, string, RxNPCScriptBuildingCondition> val = ParseXML;
			RxNPCScriptCondition.RegisterParser( key, val );
		}
		protected override bool EvaluateInternal(RxActor executingActor)
		{
			// Any other actor type, or a null actor, makes the condition false instead of
			// throwing.
			if( executingActor is RxBuildingActor )
			{
				var building = executingActor as RxBuildingActor;
				if( building.IsReadyToCollect() )
				{
					return true;
				}
			}
			return false;
		}
	}
}
