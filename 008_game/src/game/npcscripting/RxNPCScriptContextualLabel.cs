/*
 * Parses a contextual label, made of a locale id from the id attribute plus child conditions, and
 * reports whether all of those conditions hold for an actor.
 */
using System;
using game.actor;
using engine.core;
using engine.network;

namespace game.npcscripting
{
	public class RxNPCScriptContextualLabel : _root.Object
	{
		public RxNPCScriptContextualLabel() : base()
		{
		}
		internal static RxNPCScriptContextualLabel ParseXML(RxXMLNode node, string scriptName)
		{
			dynamic attributes = node.GetAttributes();
			RxNPCScriptContextualLabel contextualLabel = null;
			if( attributes != null )
			{
				var labelId = attributes["id"] as string;
				// Without an id, the node is logged and yields null, and its children are never
				// parsed.
				if( labelId != null )
				{
					contextualLabel = new RxNPCScriptContextualLabel();
					contextualLabel.m_localeId = labelId;
					var children = node.GetChildren();
					foreach( RxXMLNode conditonNode in children )
					{
						RxNPCScriptCondition condition = RxNPCScriptCondition.ParseXML( conditonNode, scriptName );
						if( condition != null )
						{
							if( contextualLabel.m_conditions == null )
							{
								contextualLabel.m_conditions = new _root.Vector<RxNPCScriptCondition>();
							}
							contextualLabel.m_conditions.push( condition );
						}
						else
						{
							RxLog.Error( "RxNPCScript: Could not parse condition", new {id=labelId, scriptName=scriptName});
						}
					}
				}
				else
				{
					RxLog.Error( "RxNPCScript: Missing Locale ID", new{scriptName=scriptName});
				}
			}
			return contextualLabel;
		}
		internal virtual string GetLocaleId()
		{
			return m_localeId;
		}
		internal virtual bool ConditionsSatisfied(RxActor executingActor)
		{
			// Conditions are ANDed, and checking stops at the first false one; a label with no
			// conditions is always satisfied.
			if( m_conditions != null )
			{
				foreach( var item in m_conditions )
				{
					if( !item.Evaluate( executingActor ) )
					{
						return false;
					}
				}
			}
			return true;
		}
		private string m_localeId;
		private _root.Vector<RxNPCScriptCondition> m_conditions;
	}
}
