/*
 * Loads a tutorial script from XML into an ordered list of command objects and runs them one at a
 * time. LoadXML parses the root's global attributes and its child commands; Execute registers the
 * runner in the static s_scripts list, reports the start to the transaction server, and steps
 * through commands via RunNextCommand, RunCommandAt and the OnCommandComplete callback. Commands
 * can be skipped when invalid or bypassed, and a failed command can rewind to an earlier one or
 * end the script. End conditions and health/mana triggers can end the script early. End stops the
 * running commands, removes listeners and the registration, and reports completion unless forced.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using System.Collections;
using System.Collections.Generic;
using game.actor;
using game.events;
using game.messages.progression;
using engine;
using engine.asset;
using engine.core;
using game.network;
using game.ui3d.core;
using game.ui3d.tutorial.commands;
using game.ui.core;
using flash.events;
using game.dailyloginbonus;
using game.mission;
namespace game.ui.tutorial
{
	//// Using an XML for entire tutorial ////
	public class RxUITutorialRunner : _root.Object
	{
		/// <summary>
		/// Tutorial trigger of the new-game script, as tutorials.csv names it.
		/// </summary>
		public const string PERSIST_SCRIPT_GAMESTART = "gamestart";
		
		/// <summary>
		/// Only stores its arguments; the command list stays empty until LoadXML parses a script,
		/// and the XML's allactionsrequired attribute can later turn allActionsRequired on but
		/// never off.
		/// </summary>
		public RxUITutorialRunner( string scriptName = null, string tutorialId = null, string trigger = null, object triggerArgument = null, bool allActionsRequired = false, bool ignoreEndConditions = false )
		{
			m_scriptName = scriptName;
			m_tutorialId = tutorialId;
			m_trigger = trigger;
			m_triggerArgument = triggerArgument;
			m_allActionsRequired = allActionsRequired;
			m_ignoreEndConditions = ignoreEndConditions;
		}

		public static void EndAll()
		{
			if ( s_scripts != null && s_scripts.length > 0 )
			{
				// Walks backwards because End splices each parsed runner out of s_scripts, so a
				// forward loop would skip entries; forced=true suppresses completion reports and
				// callbacks.
				for ( int ii = PSConverter.ToInt( s_scripts.length - 1 ); ii >= 0; --ii )
				{
					s_scripts[ii].End( false, true );
				}
			}
		}
		
		public virtual void LoadXML( string url, bool executeOnLoad = true )
		{
			// Clears any previously parsed commands; parsing happens only in the OnReady callback,
			// so commands exist only after the load finishes.
			m_commands.length = 0;
			m_assetXML = RxAssetXML.Load( url, 3 );
			m_assetXML.OnReady( ()=>
			                   {
				if ( m_assetXML.IsLoaded() )
				{
					RxXMLNode scriptXML = m_assetXML.GetXMLNode();
					Vector<RxXMLNode> commandXMLs = scriptXML.GetChildren();
					
					ParseGlobalAttributes( scriptXML );
					ParseXMLList( commandXMLs );
					
					// Clearing m_assetXML marks parsing as finished; End does its full cleanup
					// only when this field is null.
					m_assetXML.Unload();
					m_assetXML = null;
					
					if ( executeOnLoad )
					{
						Execute();
					}
				}
				else
				{
					// On failure nothing is executed and the command list stays empty.
					RxLog.Error( "Failed to load script xml file." );
				}
			} );
		}

		public virtual void Execute()
		{
			// Calling Execute while the script is running does nothing.
			if ( m_running )
			{
				return;
			}
			
			if ( s_scripts == null )
			{
				s_scripts = new Vector<RxUITutorialRunner>();
			}
			
			// The indexOf check keeps a runner from being registered twice when Execute is called
			// again after an End.
			if ( s_scripts.indexOf( this ) == -1 )
			{
				s_scripts.push( this );
			}
			
			if (m_tutorialId != null)
			{
				// Event code 0 is sent when execution starts; End sends 1 and
				// SendTutorialTelemetryEvent sends 2.
				RxProgression_TutorialEventMessage message = new RxProgression_TutorialEventMessage();
				message.tutorialId = m_tutorialId;
				message.@event = 0u;
				message.eventName = m_scriptName;
				RxTransactionServer.instance.SendMessage(message);
			}
			RxUI.SetTutorialInProgress( m_tutorialId, null );
			
			// If an end condition already holds, the script ends here before m_running is set or
			// any command runs; unless allActionsRequired is set, End then reports the tutorial as
			// completed.
			if ( !m_ignoreEndConditions && CheckEndConditionMet() )
			{
				End();
				return;
			}
			
			m_running = true;
			// Starts at -1 because RunNextCommand increments before use, so the first command run
			// is index 0.
			m_currentIndex = -1;

			if ( !m_backKeyEnabled )
			{
				// The back key stays disabled while the script runs; End re-enables it under the
				// same flag.
				Rx3DDialogManager.instance.DisableBackKey();
			}
			
			SetupTriggerHandlers();

			RunNextCommand();
		}
		
		public virtual void SetCompleteCallback( Delegate callback )
		{
			m_completeCallback = callback;
		}
		
		public virtual string GetScriptName()
		{
			return m_scriptName;
		}
		
		public virtual string GetTutorialId()
		{
			return m_tutorialId;
		}

		public virtual RxUICommand GetCommandById( string name )
		{
			// Linear search returning the first command with a matching id, or null when none
			// matches.
			foreach ( RxUICommand command in m_commands )
			{
				if ( command.GetCommandId() == name )
				{
					return command;
				}
			}
			return null;
		}
		
		public virtual void End( bool runCallback = true, bool forced = false )
		{
			m_running = false;
			
			// While the XML is still loading, only the pending load is unloaded; m_assetXML is not
			// cleared and none of the command, listener or registry cleanup below runs in that
			// case.
			if ( m_assetXML != null )
			{
				m_assetXML.Unload();
			}
			else
			{
				bool allRequiredActionsCompleted = true;

				foreach ( RxUICommand command in m_commands )
				{
					if (command != null)
					{
						// Detaching the callback before ending the command keeps an ending command
						// from reaching OnCommandComplete and advancing the script.
						command.SetCompleteCallback(null);
						if ( command.IsRunning() )
						{
							RxLog.Info("Ending command "+command);
							command.End(false);
						}
						
						// The flag only turns false when allActionsRequired is set; e.g. with it
						// set and one of three commands never completed, the result is false.
						if ( m_allActionsRequired && !command.IsComplete())
						{
							allRequiredActionsCompleted = false;
						}
					}
					else
					{
						RxLog.Info("Command is null "+command);
					}
				}
				
				int ndx = s_scripts.indexOf( this );
				if ( ndx != -1 )
				{
					s_scripts.splice( ndx, 1 );
				}
				
				CleanUpGlobalProperties();
				CleanUpTriggerHandlers();
				
				// Forced ends skip both SetTutorialComplete and the completion message; the
				// message is also skipped when required actions are incomplete.
				if ( m_tutorialId != null && !forced )
				{
					RxUI.SetTutorialComplete( m_tutorialId, allRequiredActionsCompleted );
					if (allRequiredActionsCompleted)
					{
						RxProgression_TutorialEventMessage message = new RxProgression_TutorialEventMessage();
						message.tutorialId = m_tutorialId;
						message.@event = 1u;
						RxTransactionServer.instance.SendMessage(message);
					}
				}

				if ( !forced )
				{
					if ( allRequiredActionsCompleted )
					{
						RxMissionManager.instance.HandleTutorialComplete( m_scriptName );
					}
					else
					{
						RxLog.Info("All commands in tutorial '" + m_tutorialId + "' did not complete.");
					}

					if( runCallback && m_completeCallback != null )
					{
						// DynamicInvoke passes (runner, allRequiredActionsCompleted), so the
						// callback delegate must accept those two arguments.
						m_completeCallback.DynamicInvoke( this, allRequiredActionsCompleted );
					}
				}
				
				// Runs on forced ends too, so EndAll also restores the back key.
				if ( !m_backKeyEnabled )
				{
					Rx3DDialogManager.instance.EnableBackKey();
				}
			}
		}
		
		public virtual void SendTutorialTelemetryEvent( string eventName )
		{
			if (m_tutorialId != null)
			{
				RxProgression_TutorialEventMessage message = new RxProgression_TutorialEventMessage();
				message.tutorialId = m_tutorialId;
				message.@event = 2u;
				// Combines script name, step counter and the given name; e.g. script "intro" at
				// step 2 with "tap" gives "intro_2_tap".
				message.eventName = m_scriptName+"_"+m_tutorialStepIndex+"_"+eventName;
				
				// Nanigans telemetry hook
				if ( m_scriptName == "nanigans" )
				{
					RxAdTracking.TrackTutorialComplete();
				}
				
				RxTransactionServer.instance.SendMessage(message);
				// The step counter advances only when a message is sent, that is when m_tutorialId
				// is set.
				m_tutorialStepIndex++;
			}
		}

		protected virtual void OnEntitySpawned( RxActor actor )
		{
			if ( actor != null )
			{
				// Only the latest death callback is kept in m_actorDeathCallback, which is what
				// OnActorDeath and CleanUpGlobalProperties remove; the actor rides along as the
				// callback's data.
				m_actorDeathCallback = new RxCallback( OnActorDeath, actor );
				actor.AddDeathEventCallback( m_actorDeathCallback );
			}
		}

//// PRIVATE ////
		
		//just feeding this in case adding data to certain commands is necessary
		private void ParseXMLList( Vector<RxXMLNode> xmlList ) //commandXMLs
		{
			string name;
			Type cmdClass;
			RxXMLNode xml;
			object cmdAttributes;
			dynamic commandMap;
			RxUICommand command;

			// A null list is treated as empty; a filter tag's children are parsed in place, in
			// document order, only when its platform check passes, otherwise the whole subtree is
			// dropped.
			foreach ( RxXMLNode node in xmlList ?? new Vector<RxXMLNode>() )
			{
				xml = node;
				// Lowercasing makes tag matching case-insensitive against the filter names and
				// command map keys.
				name = xml.GetTag().toLowerCase();
				if ( IsFilterTag( name ) )
				{
					if ( FilterTagConditionMet( name ) )
					{
						ParseXMLList( xml.GetChildren() );
					}
				}
				else
				{
					cmdAttributes = xml.GetAttributes();
					commandMap = s_3dCommandMap;
					cmdClass = (Type)commandMap[name];
					// An unknown tag is logged and skipped, so the rest of the script still loads.
					if ( cmdClass == null )
					{
						RxLog.Error("(RxUIScriptRunner): invalid script command!", _root.Object_fn.Object( new string[] {"commandName"}, new object[] {name} ) );
					}
					else
					{
						// Each mapped class is constructed with (xml node, runner), so every type
						// in s_3dCommandMap needs a constructor taking those two arguments.
						command = (RxUICommand)PlayScript.Support.DynamicNew( cmdClass, new object[] { xml, this } );
						m_commands.push( command );
					}
				}
			}
		}
		
		private bool IsFilterTag( string commandName )
		{
			return ( commandName == "web" || commandName == "mobile" || commandName == "tablet" || commandName == "phone" );
		}
		
		private bool FilterTagConditionMet( string commandName )
		{
			// "web" means not mobile; "tablet" and "phone" are tested on their own, not together
			// with "mobile".
			return ( commandName == "web" && !RxTarget.IsMobile() ||
			        commandName == "mobile" && RxTarget.IsMobile() ||
			        commandName == "tablet" && RxTarget.IsTablet() ||
			        commandName == "phone" && RxTarget.IsPhone() );
		}

		private void ParseGlobalAttributes( RxXMLNode xml )
		{
			// Replaced on every parse, so attributes from an earlier LoadXML do not carry over.
			m_globalProps = _root.Object_fn.Object();
			
			dynamic attributeList =  xml.GetAttributes();
			
			string propName;
			string propValue;
			IEnumerator attributeKeys = PlayScript.Dynamic.GetKeyEnumerator( attributeList );
			while ( attributeKeys.MoveNext() )
			{
				propName = PSConverter.ToString( attributeKeys.Current );
				propValue = (string)attributeList[propName];
				// Only the exact values "true" or "1" count as true; any other attribute is stored
				// in m_globalProps with its value lowercased.
				if ( propName == "allactionsrequired" )
				{
					if ( propValue == "true" || propValue == "1" )
					{
						m_allActionsRequired = true;
					}
				}
				else if ( propName == "backkeyenabled" )
				{
					m_backKeyEnabled = ( propValue == "true" || propValue == "1" );
				}
				else
				{
					((dynamic)m_globalProps)[propName] = propValue.toLowerCase();
				}
			}

			// End conditions are set up at parse time, so entity-death and resize listeners are
			// active even before Execute.
			if ( !m_ignoreEndConditions )
			{
				SetupEndConditions();
			}
		}
		
		private void SetupEndConditions()
		{
			if ( !PlayScript.Dynamic.hasOwnProperty( m_globalProps, "endcondition" ) )
			{
				return;
			}

			// The value is split on commas without trimming, so entries must be written without
			// spaces around the commas to match.
			m_endConditions = ((string)((dynamic)m_globalProps)["endcondition"]).split(",");
			if ( m_endConditions.length == 0 )
			{
				return;
			}
			
			string condition;
			string entityId;
			RxActor actor;
			foreach ( dynamic cond in m_endConditions )
			{
				condition = (string)cond;
				// Only entitydeath and fullscreen need listeners; the other conditions are checked
				// just once, by CheckEndConditionMet when Execute starts.
				if ( condition == "entitydeath" )
				{
					if ( PlayScript.Dynamic.hasOwnProperty( m_globalProps, "entityid" ) )
					{
						entityId = (string)((dynamic)m_globalProps)["entityid"];
						// If the entity has not spawned yet, the death callback is attached when
						// it does.
						actor = RxActor.GetFirstActorWithEntityId( entityId );
						if ( actor == null )
						{
							RxActor.WaitForEntityToSpawn( entityId, OnEntitySpawned );
						}
						else
						{
							OnEntitySpawned( actor );
						}
					}
					else
					{
						RxLog.Error( "RxUIScriptRunner: Missing 'entityid' property for 'entitydeath' end condition" );
					}
				}
				else if ( condition == "fullscreen" )
				{
					RxStage.stage.addEventListener(Event.RESIZE, new Action<Event>(OnStageResized), false, 0, false);
				}
			}
		}
		
		private void OnActorDeath( RxCallback cb )
		{
			RxActor actor = (cb.m_data as RxActor);
			if ( actor != null )
			{
				// The callback is removed and the field cleared before End, so
				// CleanUpGlobalProperties has nothing left to remove.
				actor.RemoveDeathEventCallback( cb );
			}
			m_actorDeathCallback = null;
			End(true, false);
		}
		
		private void OnStageResized( Event @event )
		{
			// Any resize fires this, but the script only ends when the resize leaves the stage
			// full screen.
			if ( RxUI.IsFullScreen() )
			{
				End(true, false);
			}
		}

		private void SetupTriggerHandlers()
		{
			if ( m_trigger != null && m_trigger == "health" || m_trigger == "mana" )
			{
				RxHeroLocal hero = RxHeroLocal.FindPlayer();
				if ( hero != null )
				{
					hero.addEventListener( "RxHeroUpdate", new Action<RxHeroEvent>(OnHeroHealthOrManaUpdate) );
				}
			}
		}

		private void CleanUpTriggerHandlers()
		{
			if ( m_trigger != null && m_trigger == "health" || m_trigger == "mana" )
			{
				RxHeroLocal hero = RxHeroLocal.FindPlayer();
				if ( hero != null )
				{
					hero.removeEventListener( "RxHeroUpdate", new Action<RxHeroEvent>(OnHeroHealthOrManaUpdate) );
				}
			}
		}

		private void OnHeroHealthOrManaUpdate( RxHeroEvent @event )
		{
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if ( hero != null )
			{
				// Ends on hero death, or when the stat named by m_trigger reaches its maximum;
				// e.g. with trigger "mana" and energy 50 of 50, the script ends.
				if ( hero.GetHealth() <= 0 ||
					( m_trigger == "health" && hero.GetHealth() >= hero.GetMaxHealth() ) ||
					( m_trigger == "mana" && hero.GetEnergy() >= hero.GetMaxEnergy() ) )
				{
					End();
				}
			}
		}
		
		private bool CheckEndConditionMet()
		{
			if ( m_endConditions != null )
			{
				// Conditions are checked in this order, and the first one met returns true.
				if ( m_endConditions.indexOf("skillpointspent", 0) != -1 )
				{
					RxHeroLocal player = RxHeroLocal.FindPlayer();
					if ( player != null && RxHeroLocal.GetAbilities().IsAnySkillUnlockedFromPoints() )
					{
						return true;
					}
				}
				if ( m_endConditions.indexOf("fullscreen", 0) != -1 && RxUI.IsFullScreen() )
				{
					return true;
				}
				if ( m_endConditions.indexOf("passiveskilllearned", 0) != -1 )
				{
					RxAbilitiesForPlayer abilities = RxHeroLocal.GetAbilities();
					if ( abilities != null && abilities.IsAnyPassiveLearned() )
					{
						return true;	
					}
				}
				if (m_endConditions.indexOf("firstdailyitemcollected", 0) != -1
					&& RxDailyLoginBonusManager.instance.GetNumRewardsCollected() > 0)
				{
					return true;
				}
			}
			return false;
		}
		
		private void RunNextCommand()
		{
			++m_currentIndex;
			// Moving past the last command ends the script, so an empty command list ends as soon
			// as Execute runs.
			if ( m_currentIndex >= m_commands.length )
			{
				End();
			}
			else
			{
				RunCommandAt( m_currentIndex );
			}
		}

		private void RunCommandAt( int index )
		{
			m_currentIndex = index;
			m_currentCommand = m_commands[m_currentIndex];
			// Invalid commands are skipped; bypassed commands are marked complete and skipped
			// without running, and a chain of them recurses through RunNextCommand.
			if ( m_currentCommand.IsValid() )
			{
				if ( m_currentCommand.BypassConditionMet() )
				{
					m_currentCommand.Complete(true);
					RunNextCommand();
				}
				else
				{
					// The command reports back through OnCommandComplete, which is what advances
					// the script.
					m_currentCommand._run(OnCommandComplete);
				}
			}
			else
			{
				RunNextCommand();
			}
		}
		
		private void OnCommandComplete( RxUICommand command )
		{
			// A completed command advances; a failed one either reruns an earlier command, ends
			// the script, or advances, depending on its failure flags.
			if ( !command.IsComplete() )
			{
				if ( command.RunPreviousOnFailure() )
				{
					int prevIndex = GetIndexOfPreviousCommand();
					if ( prevIndex != -1 )
					{
						RunCommandAt( prevIndex );
						return; //return here, don't run the next command in the list
					}
				}
				else if ( command.EndScriptOnFailure() )
				{
					//we don't want to repeat any prior commands because that can have weird behaviors, 
					//	so we won't index back to find a previous command that runs on failures
					End();
				}
				else
				{
					RunNextCommand();
				}
			}
			else
			{
				RunNextCommand();
			}
		}
		
		private int GetIndexOfPreviousCommand()
		{
			// Scans back from the command before the current one, skipping wait and
			// report-telemetry commands and stopping at the first other command. The stop test
			// only applies while the 3D stage is enabled; otherwise the loop runs down to -1,
			// which OnCommandComplete treats as no previous command.
			int ii = m_currentIndex - 1;
			for ( ; ii >= 0; ii-- )
			{
				RxUICommand command = m_commands[ii];
				if( RxUI3DStage.IsEnabled() )
				{
					if ( (command as RxWaitCommand3D == null)
						&& (command as RxReportTelemetryCommand3D == null) )
					{
						break;
					}
				}
			}
			return ii;
		}
		
		private void CleanUpGlobalProperties()
		{
			// Listener cleanup runs only when the script declared an endcondition attribute; the
			// death callback is removed only when it still carries its actor.
			if ( PlayScript.Dynamic.hasOwnProperty( m_globalProps, "endcondition" ) )
			{
				if ( m_actorDeathCallback != null )
				{
					RxActor actor = (m_actorDeathCallback.m_data as RxActor);
					if ( actor != null )
					{
						actor.RemoveDeathEventCallback( m_actorDeathCallback );
						m_actorDeathCallback = null;
					}
				}
				
				RxStage.stage.removeEventListener(Event.RESIZE, new Action<Event>(OnStageResized), false);
				m_endConditions = null;
			}
		}

		public virtual void PrintCurrentCommand()
		{
			RxLog.Debug( "Command for script: " + m_scriptName );
			RxLog.Debug( m_commands[m_currentIndex].GeneratePropertyString() );
		}
		
		public static void DEBUG_PrintActiveCommands( bool nameOnly )
		{
			// Only running scripts are printed.
			foreach ( RxUITutorialRunner script in s_scripts )
			{
				if ( script.m_running )
				{
					if ( nameOnly )
					{
						RxLog.Info( script.GetScriptName() );
					}
					else
					{
						script.PrintCurrentCommand();
					}
				}
			}
		}
	//// VARIABLES ////
		private static Vector<RxUITutorialRunner> s_scripts;
		/// <summary>
		/// Maps lowercased XML tag names to command classes; a tag must match a key exactly as
		/// spelled here, e.g. "reporttelmetry".
		/// </summary>
		private object s_3dCommandMap = _root.Object_fn.Object (new string[]{"draganddrop", "grantitem", "highlightentity", "highlightuielement", "playdialogsequence", "reporttelmetry", "requestmove", "shownotification", "wait", "runscript"},
		new object[]{typeof(RxDragAndDropCommand3D), typeof(RxGrantItemTutorialCommand3D), typeof(RxHighlightEntityCommand3D), typeof(RxHighlightUIElementCommand3D), typeof(RxPlayDialogSequenceCommand3D), typeof(RxReportTelemetryCommand3D), typeof(RxRequestMoveCommand3D), typeof(RxShowNotificationCommand3D), typeof(RxWaitCommand3D), typeof(RxRunScriptCommand3D)});
		private Vector<RxUICommand> m_commands = new Vector<RxUICommand>();
		private RxUICommand m_currentCommand;
		private int m_currentIndex;
		private bool m_running;
		private Delegate m_completeCallback;
		private string m_scriptName;
		private string m_tutorialId;
		/// <summary>
		/// Step counter appended to telemetry event names.
		/// </summary>
		private uint m_tutorialStepIndex;
		private RxAssetXML m_assetXML;
		private object m_globalProps;
		private RxCallback m_actorDeathCallback;
		/// <summary>
		/// Comma-split endcondition values; null when none were declared or after cleanup.
		/// </summary>
		private _root.Array m_endConditions;
		private bool m_ignoreEndConditions;
		private string m_trigger;
		private object m_triggerArgument;
		private bool m_allActionsRequired;
		private bool m_backKeyEnabled;
	}
}
