/*
 * Parses a mission condition node and evaluates it through a chain of gates before it looks at
 * mission state. ParseXML needs an id and a state from s_allowedMissionStates, and it also copies
 * four optional attributes. EvaluateInternal first checks the launch-parameter flag, then the
 * event that must be active, then the event that must be inactive. Any gate that fails returns
 * false. If arenacheck is set, the arena result is returned and mission state is never consulted.
 * Otherwise the mission manager answers for the target state.
 */
using System;
using game.specialevents;
using game.mission;
using game.ui.core;
using game.actor;
using engine.core;
using game.messages.specialevents;
using _root;
using String = System.String;




// this RxNPCscript condition checks the mission Manager state of a specific mission to determine if it should 


namespace game.npcscripting
{
	public class RxNPCScriptMissionCondition : RxNPCScriptCondition
	{
		
		
		/// <summary>
		/// These are the only states ParseXML accepts, and each one has its own branch in
		/// EvaluateInternal.
		/// </summary>
		private static readonly Vector<String> s_allowedMissionStates = new Vector<String>(new String[]{"available","inprogress","completed", "incomplete"});
		
		private String m_missionId;
		
		private String m_targetState = "inprogress";

		private String m_clientvar;
		
		private String m_arenacheck;

		private String m_eventActive;
		
		private String m_eventInactive;
		
		

		protected static RxNPCScriptMissionCondition ParseXML(RxXMLNode node, String scriptName){
			
			RxNPCScriptMissionCondition newObj = null;
			dynamic attrs = node.GetAttributes();
			
			if (attrs != null) {
				var idAttr = attrs["id"] as String;
				var stateAttr = attrs["state"] as String;
				
				if (idAttr != null) {
					// A missing state attribute is null, so it is not found in the list and is
					// rejected.
					if (RxNPCScriptMissionCondition.s_allowedMissionStates.indexOf(stateAttr) != -1) {
						newObj = new RxNPCScriptMissionCondition();
						
						newObj.m_missionId = idAttr;
						newObj.m_targetState = stateAttr;
						// Absent optional attributes stay null, and EvaluateInternal skips any
						// gate whose value is null or empty.
						newObj.m_clientvar = attrs["clientvar"] as String;
						newObj.m_arenacheck = attrs["arenacheck"] as String;
						newObj.m_eventActive = attrs["eventactive"] as String;
						newObj.m_eventInactive = attrs["eventinactive"] as String;
					} else {
						RxLog.Error("RxNPCScript: Unrecognized mission state on mission condition", new{state=stateAttr,scriptName=scriptName});
					}
				} else {
					RxLog.Error("RxNPCScript: Missing mission id on mission condition", new{scriptName=scriptName});
					
				}
				
			}
			return (newObj);
		}

		private static Func<RxXMLNode, string, RxNPCScriptMissionCondition> s_parser;
		internal static void RegisterParser() {
			var key = "mission";
			if (s_parser == null) {
				s_parser = ParseXML;
			}
			var value = s_parser;
			RxNPCScriptCondition.RegisterParser(key, value);
		}

		protected override Boolean EvaluateInternal(RxActor executingActor) {
			// This gate passes only when the launch parameter named by clientvar reads exactly 1.
			if (m_clientvar != null && m_clientvar != String.Empty && RxLaunchParameters.GetInt(m_clientvar) != 1) {
				return (false);
			}
			if (m_eventActive != null && m_eventActive != String.Empty && RxSpecialEventsManager.instance.IsEventActive(m_eventActive) == false) {
				return (false);
			}
			if (m_eventInactive != null && m_eventInactive != String.Empty && RxSpecialEventsManager.instance.IsEventActive(m_eventInactive) == true) {
				return (false);
			}
			
			// Any non-empty arenacheck value turns this branch on; the value itself is never
			// compared.
			if (m_arenacheck != null && m_arenacheck != String.Empty) {
				RxSpecialEvent_EventScheduleData data = RxSpecialEventsManager.instance.GetEventDataForTag("arenaActive");
				
				// arena is active
				// check for ranking 11 if level is < 60
				// always keep open in late mode >= 60
				var player = RxHeroLocal.FindPlayer();
				if (player != null) {
					// Arena data must exist. Then a level of 60 or more always passes, levels 30
					// to 59 pass unless the event id is "arena_11", and lower levels fail. For
					// example, level 45 with "arena_11" is false, while level 45 with another
					// arena id is true.
					return ((data != null) && (player.GetLevel() >= 60 || (data.eventId != "arena_11" && player.GetLevel() >= 30)));
				} else if ( RxLaunchParameters.GetBoolean("layoutEditor")){
					return true;
				}else{
					return false;
				}
			}
			
			if (m_targetState == "available") {
				return (RxMissionManager.instance.IsMissionActive(m_missionId));
			} else if (m_targetState == "inprogress") {
				// "inprogress" also counts a mission that is pending completion.
				return (RxMissionManager.instance.IsMissionInProgress(m_missionId) || RxMissionManager.instance.IsMissionPendingComplete(m_missionId));
			} else if (m_targetState == "completed") {
				return (RxMissionManager.instance.IsMissionCompleted(m_missionId));
			} else if (m_targetState == "incomplete") {
				return (RxMissionManager.instance.IsMissionCompleted(m_missionId) == false);
			} else {
				// This branch is reached only for a state outside the four handled ones, and
				// ParseXML never stores such a state.
				return (false);
			}
		}
	}
}
