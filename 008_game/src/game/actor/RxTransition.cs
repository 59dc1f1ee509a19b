using System;
using _root;
using flash.events;
using flash.utils;
using PlayScript;
using Object = _root.Object;

using engine.core;
using game.core;
using game.messages.simulation;

namespace game.actor
{	
	public class RxTransition : Object
	{
		public RxTransition()
		{
		}
		
		public static void Parse(RxXMLNode rootNode)
		{
			// Both tables are rebuilt with a fixed length of 15, one slot per actor type, so a
			// type value of 15 or more would fall outside the fixed-length vector.
			s_default = new Vector<string>(15u, true);
			s_state = new Vector<object>(15u, true);
			
			if(rootNode != null)
			{
				RxXMLNode transitionNode;
				dynamic transitionAttributes;
				int transitionType;
				string stateName;
				string transitionName;
	
				RxXMLNode boneNode;
				RxXMLNode stateNode;
	
				// Each child is one actor type's block, and its "name" attribute picks the slot it
				// fills. A later block with the same name replaces the earlier one.
				foreach(RxXMLNode node1 in rootNode.GetChildren() ?? new _root.Vector<RxXMLNode>())
				{
					// move to next level
					transitionNode = node1;
					transitionAttributes = transitionNode.GetAttributes();
					if(transitionAttributes != null)
					{
						// parse transition data as its own entry node
						// get the type associated with this transition block
						transitionType = RxSimulation_ActorType.valueOf(transitionAttributes["name"]);
						s_default[transitionType] = transitionAttributes.defaultState;
		
						dynamic stateMap = Object_fn.Object();
						dynamic globalTransitionMap = Object_fn.Object();
						s_state[transitionType] = stateMap;
		
						// parse global state first
						foreach(RxXMLNode node2 in transitionNode.GetChildren())
						{
							stateNode = node2;
		
							if(stateNode.GetTag() == "transition")
							{
								{
									dynamic attrs = stateNode.GetAttributes();
									if(attrs != null)
									{
										stateName = attrs.name as string;
										globalTransitionMap[stateName] = stateNode;
									}
								}
							}
						}
						stateMap["global"] = globalTransitionMap;
		
						// now parse the rest of the transitions
						foreach(RxXMLNode node3 in transitionNode.GetChildren())
						{
							stateNode = node3;
							if(stateNode.GetTag() == "state")
							{
								dynamic stateAttributes = stateNode.GetAttributes();
								if(stateAttributes != null)
								{
									stateName = stateAttributes.name as string;
									
									dynamic transitionMap = Object_fn.Object();
									// A repeated state name replaces its earlier map instead of
									// merging into it.
									stateMap[stateName] = transitionMap;
									
									foreach(RxXMLNode node4 in stateNode.GetChildren())
									{
										boneNode = node4;
		
										{
											dynamic attrs = boneNode.GetAttributes();
											if(attrs != null)
											{
												transitionName = (attrs["name"] as string);
												// A repeated transition name inside one state keeps
												// only the last node.
												transitionMap[transitionName] = boneNode;
											}
										}
									}
								}
							}
						}
					}
				}
			}
	
		}
		
		/// <summary>
		/// This needs Parse to have run first, and a type with no block returns null.
		/// </summary>
		public static string GetDefaultState(int name)
		{
			return s_default[name];
		}
		
		/// <summary>
		/// A "*" in the state attribute is turned into null, the same result as when no transition
		/// is found.
		/// </summary>
		public static string GetTransitionState(int type, RxState state, string transition)
		{
			string transitionState = null;
	
			RxXMLNode transitionXML = GetTransitionXMLContaining(type, state, transition, "state");
			if(transitionXML != null)
			{
				dynamic attrs = transitionXML.GetAttributes();
				transitionState = attrs["state"] as string;
			}
	
			if(transitionState == "*") transitionState = null;
			return transitionState;
		}
		
		public static string GetTransitionState2(int type, RxState state, string transition)
		{
			string transitionState = null;
	
			RxXMLNode transitionXML = GetTransitionXMLContaining(type, state, transition, "state");
			if(transitionXML != null)
			{
				dynamic attrs = transitionXML.GetAttributes();
				transitionState = attrs["state2"] as string;
			}

			if(transitionState == "*") transitionState = null;
			return transitionState;
		}
		
	
		/// <summary>
		/// The requested attribute name is passed along as the lookup key, and the fallback to the
		/// global map happens when the state-specific transition node is missing or lacks that
		/// attribute.
		/// </summary>
		public static string GetTransitionParamString(int type, RxState state, string transition, string name)
		{
			string param = null;
	
			RxXMLNode transitionXML = GetTransitionXMLContaining(type, state, transition, name);
			if(transitionXML != null)
			{
				dynamic attrs = transitionXML.GetAttributes();
				if(attrs != null)
				{
					param = attrs[name] as string;
				}
			}
	
			return param;
		}
	
		// returns the transition node for the state, falling back to the global map
		private static RxXMLNode GetTransitionXMLContaining(int type, RxState state, string transition, string name)
		{
			RxXMLNode node = null;
			// A type that was never parsed gives a null map here, and indexing it would fail
			// before any lookup happens.
			dynamic stateMap = s_state[type];
		
			// find the state first
			if(state != null)
			{
				// look for transition in state-specific map
				dynamic transitionArray = stateMap[state.Name];
				node = _lookupTransition(transitionArray, transition, name);

				// if it was not found, look in the global map
				if(node == null)
				{
					transitionArray = stateMap["global"];
					node = _lookupTransition(transitionArray, transition, name);
				}
			}
		
			return node;
		}
		
		private static RxXMLNode _lookupTransition(dynamic transitionArray, string transition, string name)
		{			
			RxXMLNode node = transitionArray != null ? transitionArray[transition] as RxXMLNode : null;
	
			// drop a node whose attributes lack the requested attribute
			if(node != null)
			{
				dynamic attrs = node.GetAttributes();
				// Attributes that are null keep the node, and only a present attribute set without
				// the requested attribute causes it to be dropped.
				if(attrs != null && attrs.hasOwnProperty(name) == false)
				{
					node = null;
				}
			}
	
			return node;
		}
		
		// PRIVATE VARS
		static Vector<string> s_default;
		static Vector<object> s_state;
	}

}
