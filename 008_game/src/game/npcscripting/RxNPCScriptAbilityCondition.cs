/*
 * Adds the condition type registered under the key ability, which holds when the local hero has
 * unspent ability points or the skill-rune notification flag is set.
 */
using System;
using game.actor;
using engine.core;
using engine.network;

namespace game.npcscripting
{
	public class RxNPCScriptAbilityCondition : RxNPCScriptCondition
	{
		public RxNPCScriptAbilityCondition() : base()
		{
		}
		protected static RxNPCScriptAbilityCondition ParseXML(RxXMLNode node, string scriptName)
		{
			dynamic attributes = node.GetAttributes();
			RxNPCScriptAbilityCondition condition = null;
			if( attributes != null )
			{
				string state = attributes["state"];
				// pointAvailable is the only accepted state; any other value, including a missing
				// attribute, is logged and yields null, so the condition is dropped.
				if( state == "pointAvailable" )
				{
					condition = new RxNPCScriptAbilityCondition();
				}
				else
				{
					RxLog.Error( "RxNPCScript: Unrecognized ability state", new {
							state=state,
							scriptName=scriptName
							});
				}
			}
			return condition;
		}
		internal static new void RegisterParser()
		{
			var key = "ability";
			System.Func<RxXMLNode, string, RxNPCScriptAbilityCondition> val = ParseXML;
			RxNPCScriptCondition.RegisterParser( key, val );
		}
		protected override bool EvaluateInternal(RxActor executingActor)
		{
			// executingActor is ignored: the result depends only on the local hero, and is false
			// whenever the hero or its abilities are absent.
			var hero = RxHeroLocal.FindPlayer();
			if (hero != null)
			{
				if (RxHeroLocal.GetAbilities() != null)
				{
					if (RxHeroLocal.GetAbilities().GetAvailablePoints() > 0)
					{
						return true;
					}
					else if (RxAbilities.GetShowSkillRuneNotification())
					{
						return true;
					}
				}
			}

			return false;
		}
	}
}
