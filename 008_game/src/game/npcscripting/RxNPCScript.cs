/*
 * Builds an NPC's client-side script from an XML node and answers per-actor questions with it.
 * ParseXML sorts child nodes into four lists, each created only when its first entry parses, and
 * returns null when all four stay empty. The query methods evaluate those entries against an
 * executing actor. Visibility passes if any condition holds, while the VFX, label and response
 * lookups return the first entry, in file order, whose conditions are satisfied.
 */
using System;
using game.actor;
using engine.core;
using engine.network;

namespace game.npcscripting
{
	public class RxNPCScript : _root.Object
	{
		public RxNPCScript() : base()
		{
		}
		internal static RxNPCScript ParseXML(RxXMLNode scriptNode, string scriptName)
		{
			_root.Vector<RxNPCScriptCondition> visibilityConditions = null;
			_root.Vector<RxNPCScriptContextualVFX> contextualVFX = null;
			_root.Vector<RxNPCScriptContextualLabel> contextualLabels = null;
			_root.Vector<RxNPCScriptInteractionResponse> interactionResponseTags = null;
			RxNPCScript script = null;

			var scriptChildren = scriptNode.GetChildren();
			foreach( RxXMLNode node in scriptChildren )
			{
				var nodeTag = node.GetTag();
				switch( nodeTag )
				{
				case "clientVisibility":
					// Only the first clientVisibility node is used; any later one is logged and
					// skipped entirely.
					if( visibilityConditions != null )
					{
						RxLog.Error( "RxNPCScript: Too many clientVisibility nodes", new{script=scriptName});
						break;
					}
					var children = node.GetChildren();
					foreach( RxXMLNode conditionNode in children )
					{
						// Each child is a condition, and failed parses are logged and skipped. A
						// clientVisibility node with no parsable children therefore leaves the
						// list null, and the NPC stays visible.
						RxNPCScriptCondition condition = RxNPCScriptCondition.ParseXML( conditionNode, scriptName );
						if( condition != null )
						{
							if( visibilityConditions == null )
							{
								visibilityConditions = new _root.Vector<RxNPCScriptCondition>();
							}
							visibilityConditions.push( condition );
						}
						else
						{
							RxLog.Error( "RxNPCScript: Could not parse clientVisibility", new{scriptName=scriptName});
						}
					}
					break;
				case "contextualVFX":
					var contextVFX = RxNPCScriptContextualVFX.ParseXML( node, scriptName );
					if( contextVFX != null )
					{
						if( contextualVFX == null )
						{
							contextualVFX = new _root.Vector<RxNPCScriptContextualVFX>();
						}
						contextualVFX.push( contextVFX );
					}
					else
					{
						RxLog.Error( "RxNPCScript: Could not parse contextVFX", new{scriptName=scriptName});
					}
					break;
				case "contextualLabel":
					var contextLabel = RxNPCScriptContextualLabel.ParseXML( node, scriptName );
					if( contextLabel != null )
					{
						if( contextualLabels == null )
						{
							contextualLabels = new _root.Vector<RxNPCScriptContextualLabel>();
						}
						contextualLabels.push( contextLabel );
					}
					else
					{
						RxLog.Error( "RxNPCScript: Could not parse contextLabel", new{scriptName=scriptName});
					}
					break;
				case "interactionResponse":
					var interactionResponseTag = RxNPCScriptInteractionResponse.ParseXML( node, scriptName );
					if( interactionResponseTag != null )
					{
						if( interactionResponseTags == null )
						{
							interactionResponseTags = new _root.Vector<RxNPCScriptInteractionResponse>();
						}
						interactionResponseTags.push( interactionResponseTag );
					}
					// An interactionResponse that fails to parse is dropped without a log entry,
					// unlike the other node types.
					break;
				case "questStateResponse":
					// Not handled here
					break;
				default:
					RxLog.Error( "RxNPCSCript: Unknown node type", new{scriptName=scriptName, nodeType=nodeTag});
					break;
				}
			}

			// A node with only questStateResponse, unknown or unparsable children returns null
			// rather than an empty script.
			if( visibilityConditions != null ||
					contextualVFX != null ||
					contextualLabels != null ||
					interactionResponseTags != null )
			{
				script = new RxNPCScript();
				script.m_visibilityConditions = visibilityConditions;
				script.m_contextualVFX = contextualVFX;
				script.m_contextualLabels = contextualLabels;
				script.m_interactionResponseTags = interactionResponseTags;
			}
			return script;
		}
		public virtual bool CheckVisibility(RxActor executingActor)
		{
			var visible = true;
			if( m_visibilityConditions != null )
			{
				visible = false;
				// Conditions are ORed and the loop stops at the first true one; for example,
				// results false then true end at i = 1 with visible true. With no list at all, the
				// NPC is visible.
				for( int i = 0; i < m_visibilityConditions.length && !visible; ++i )
				{
					visible = m_visibilityConditions[i].Evaluate( executingActor );
				}
			}
			return visible;
		}
		public virtual string GetContextualVFX(RxActor executingActor)
		{
			if( m_contextualVFX != null )
			{
				// The first satisfied entry wins, so entry order in the XML sets priority; null
				// means no entry matched or none were defined.
				foreach( var item in m_contextualVFX )
				{
					if( item.ConditionsSatisfied( executingActor ) )
					{
						return item.GetVFXName();
					}
				}
			}
			return null;
		}
		public virtual string GetContextualLabel(RxActor executingActor)
		{
			if( m_contextualLabels != null )
			{
				foreach( var item in m_contextualLabels )
				{
					if( item.ConditionsSatisfied( executingActor ) )
					{
						return item.GetLocaleId();
					}
				}
			}
			return null;
		}
		/// <summary>
		/// executingActor defaults to null and is passed unchanged to each response's conditions.
		/// </summary>
		public virtual string GetInteractionResponseSequence(RxActor executingActor = null)
		{
			if( m_interactionResponseTags != null )
			{
				foreach( var item in m_interactionResponseTags )
				{
					if( item.ConditionsSatisfied( executingActor ) )
					{
						return item.GetSequence();
					}
				}
			}
			return null;
		}
		private _root.Vector<RxNPCScriptCondition> m_visibilityConditions;
		private _root.Vector<RxNPCScriptContextualVFX> m_contextualVFX;
		private _root.Vector<RxNPCScriptContextualLabel> m_contextualLabels;
		private _root.Vector<RxNPCScriptInteractionResponse> m_interactionResponseTags;
	}
}
