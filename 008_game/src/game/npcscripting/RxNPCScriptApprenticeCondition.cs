/*
 * Adds the condition type registered under the key apprentice, whose single state is ready. It
 * holds when any offline-progression quest slot is available, or holds an in-progress quest whose
 * reduced duration has elapsed.
 */
using System;
using game.actor;
using game.asset;
using game.managers;
using game.messages.mission;
using game.offlineprogression;
using engine.core;
using engine.network;

namespace game.npcscripting
{
	public class RxNPCScriptApprenticeCondition : RxNPCScriptCondition
	{
		public RxNPCScriptApprenticeCondition() : base()
		{
		}
		protected static RxNPCScriptApprenticeCondition ParseXML(RxXMLNode node, string scriptName)
		{
			dynamic attributes = node.GetAttributes();
			RxNPCScriptApprenticeCondition condition = null;
			if( attributes != null )
			{
				string state = attributes["state"];
				if( state == "ready" )
				{
					condition = new RxNPCScriptApprenticeCondition();
				}
				else
				{
					RxLog.Error( "RxNPCScript: Unrecognized apprentice state", new {state=state, scriptName=scriptName});
				}
			}
			return condition;
		}
		internal static new void RegisterParser()
		{
			var key = "apprentice";
			System.Func<RxXMLNode, string, RxNPCScriptApprenticeCondition> val = ParseXML;
			RxNPCScriptCondition.RegisterParser( key, val );
		}
		protected override bool EvaluateInternal(RxActor executingActor)
		{
			// One qualifying slot is enough, and an empty slot list gives false.
			_root.Vector<RxOfflineProgression_SlotState> questStates = RxOfflineProgressionManager.instance.GetQuestStates();
			foreach( var questState in questStates )
			{
				double now = RxDate.Now();
				if( questState.state == "available" )
				{
					return true;
				}
				if( questState.state == "inprogress" )
				{
					int durationMinutes = RxGlobalAssets.s_offlineProgressionCSV.GetMappedInt("durationMinutes", questState.questId);
					// The guild skill effect is a fraction taken off the duration, and the result
					// truncates. For example, 60 minutes with effect 0.25 gives 45, and 25 minutes
					// with effect 0.1 gives 22.
					durationMinutes = (int) (durationMinutes * (1 - RxGuildSkillManager.instance.GetGuildSkillEffectForStatType(431)));
					// Minutes become milliseconds here: 45 minutes adds 2,700,000 to the
					// interaction date before the comparison with now.
					double endTime = questState.questInteractionDate + durationMinutes * 60 * 1000;
					if( now > endTime )
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
