/*
 * Base type and registry for NPC script conditions. Each subclass registers a parser under a type
 * key, and ParseXML picks the parser by the node's type attribute. Evaluate then applies an
 * optional negation to the subclass result.
 */
using System;
using game.actor;
using engine.core;
using engine.network;

namespace game.npcscripting
{
	public class RxNPCScriptCondition : _root.Object
	{
		public RxNPCScriptCondition() : base()
		{
		}
		protected static void RegisterParser(string type, System.Delegate func)
		{
			// Registering the same key twice throws, so each RegisterParser call may run only
			// once.
			if( PlayScript.Dynamic.hasOwnProperty( s_parsingFunctions, type ) )
			{
				throw new _root.Error( "Duplicate type!" );
			}
			((dynamic)s_parsingFunctions)[type] = func;
		}
		internal static RxNPCScriptCondition ParseXML(RxXMLNode node, string scriptName)
		{
			RxNPCScriptCondition condition = null;
			dynamic attributes = node.GetAttributes();
			if( attributes != null )
			{
				var parsingFunc = ((dynamic)s_parsingFunctions)[attributes["type"] as string];
				// An unknown or missing type finds no parser and returns null, which the calling
				// parsers log and skip.
				if( parsingFunc != null )
				{
					condition = parsingFunc( node, scriptName ) as RxNPCScriptCondition;
				}
				if( condition != null )
				{
					// The presence of a not attribute negates the condition whatever its value;
					// for example, not="false" still inverts the result.
					if (attributes["not"] != null)
					{
						condition.m_negated = true;
					}
				}
			}
			return condition;
		}
		protected virtual bool EvaluateInternal(RxActor executingActor)
		{
			return true;
		}
		internal virtual bool Evaluate(RxActor executingActor)
		{
			bool val = EvaluateInternal( executingActor );
			return m_negated ? !val : val;
		}

		private static object s_parsingFunctions = _root.Object_fn.Object();
		private bool m_negated;
	}
}
