/*
 * A portal actor placed at a nav node and set up either from a level XML entity or from a
 * simulation create-actor message; both routes convert their data and meet in InitializePortal.
 * Setup looks up the spawner's character in the spawner CSV, creates an attach object that the
 * animation sequence tracks, builds a single-node path and registers three states, starting in
 * "waiting". The waiting and colliding states switch back and forth depending on whether RxBound
 * reports this portal as the targeted actor, playing the init, active and kill sequences on the
 * way. Interactivity follows an activated flag that starts from initiallyActive and can only be
 * switched on later.
 */
using System;

using _root;
using away3d;
using away3d.primitives;
using engine.asset;
using engine.core;
using engine.graphics.material;
using engine.math;
using game.asset;
using game.core;
using game.graphics;
using game.graphics.away3d;
using game.messages;
using game.messages.simulation;
using game.pathfinding;
using game.scene;
using PlayScript.DynamicRuntime;

namespace game.actor
{
	public class RxPortal : RxActor
	{
		/// <summary>
		/// A model placed at the path mover's position (or the editor cube's) each frame; the
		/// animation sequence tracks it.
		/// </summary>
		private RxModel m_attachObject = null;
		
		private string m_initSeq;
		private string m_activeSeq;
		private string m_killSeq;
		
		/// <summary>
		/// Set from initiallyActive and by SetActivated, with no code path back to false;
		/// IsInteractive returns it.
		/// </summary>
		private bool m_activated = false;

		public RxPortal() : base(RxEntityPhase.ENTITY_PHASE_SCENE, RxEntityType.ENTITY_TYPE_PORTAL, null, 0xFFFF, null, -1) { }

		/*
			Portal Interface
		*/
		public virtual void InitializePortalFromXML(	View3D view, RxGameCamera gameCamera,
													  	XML entity,
													  	string spawnerName, int spawnNode, bool initiallyActive)
		{
			m_entityXML = entity;
			InitializePortal(	view, gameCamera,
			               		PSConverter.ToNumber(entity[E4X.Elements(E4X.Attribute("x"))]),
			               		PSConverter.ToNumber(entity[E4X.Elements(E4X.Attribute("y"))]),
			               		PSConverter.ToNumber(entity[E4X.Elements(E4X.Attribute("angle"))]),
			            		spawnerName, spawnNode, initiallyActive);
		}
		
		public virtual void InitializePortalFromCreateActorMessage(	View3D view, RxGameCamera gameCamera, 
																		RxSimulation_CreateActorMessage createActor, 
																		string spawnerName, int spawnNode, bool initiallyActive)
		{
			// The message carries no XML, so one is built from it and m_entityXML is filled on
			// both setup routes.
			m_entityXML = BuildEntityXMLFromCreateActorMessage(createActor);
			InitializePortal(view, gameCamera,
			               createActor.entityX, createActor.entityY, createActor.entityAngle,
			               spawnerName, spawnNode, initiallyActive);
		}
		
		protected virtual void InitializePortal(	View3D view, RxGameCamera gameCamera,
				                				 	double x, double y, double angle,
				                				 	string spawnerName, int spawnNode, bool initiallyActive)
		{
			InitializeActor(view, gameCamera, 2, -1, x, y, -1, spawnerName, 1, 1, spawnNode);
			
			RxAssetCSV assetCSV = RxMaster.GetSpawnerCSV();
			m_spawnerName = spawnerName;
			// The spawner name is the key into the character column of the spawner CSV.
			m_character = assetCSV.GetMappedString("character", m_spawnerName);
			
			// Attach Object
			m_attachObject = new RxModel();
			
			// activated?
			m_activated = initiallyActive;
			
			// anim sequence
			m_sequence = new RxSequence(this, null, null, null, null, null);
			// One RxSequence serves as both the general sequence and the animation sequence.
			m_animSequence = m_sequence;
			
			m_sequence.SetTrackedObject(m_attachObject);
			
			// Path
			m_path = RxPath2.Create2(m_nodeIndex, m_nodeIndex);
			
			m_pathMover = new RxPathMover(m_path, 1);
		
			m_attachObject.x = m_pathMover.GetPos().x;
			m_attachObject.y = 0;
			m_attachObject.z = m_pathMover.GetPos().z;
			// The angle is in degrees and 180 is added before the radian conversion, so an angle
			// of 0 becomes π and the model faces the opposite way.
			m_attachObject.rotationY = (angle + 180) * (System.Math.PI/180);
			
			SetUpBound(false);

			// Editor-only items: a 48-unit half-transparent cube marker at the node, a rotation
			// mover, and an idle path on the same node.
			if ( RxLaunchParameters.GetBoolean("layoutEditor") == true )
			{
				RxRenderer renderer = (RxRenderer)m_view.renderer;
				
				m_editorMaterial = renderer.MakeWorldObjectMaterial();
				RxMaterialPass materialPass = m_editorMaterial.GetPass(0);
				materialPass.SetColorRGBA(0, 1, 1, 0.5);
				
				m_editorModel = new RxModel();
				m_editorModel.SetMeshAsChild(new Cube(m_editorMaterial, 48, 48, 48, 1, 1, 1, true));
				m_editorModel.CreateGPUResources(renderer.GetStage3DProxy());
				
				m_editorModel.x = m_pathMover.GetPos().x;
				m_editorModel.y = 10;
				m_editorModel.z = m_pathMover.GetPos().z;
				m_scene.AddModel(m_editorModel);
			
				m_rotMover = new RxRotMover(angle, 100);
				
				m_idlePath = new _root.Array(m_nodeIndex);
			}
			
			m_stateMachine.AddState("waiting", _waitingState);
			m_stateMachine.AddState("colliding", _collidingState);
			m_stateMachine.AddState("inactive", _inactiveState);
			// No handler in this class switches to "inactive". Starting in "waiting" plays
			// m_initSeq through that state's enter case.
			m_stateMachine.ChangeState("waiting");
		}
		
		//---------
		// Properties
		//---------
		override public bool IsInteractive()
		{
			return IsActivated();
		}
		
		virtual public bool IsActivated()
		{
			return m_activated;	
		}
		
		virtual public void SetActivated()
		{
			m_activated = true;
		}

		override public bool isVisible()
		{
			return true;
		}

		override public bool SetIsTargeted(bool t)
		{
			// The tooltip is shown or hidden only when the base call returns true, and the base
			// result is passed back unchanged.
			bool retVal = base.SetIsTargeted(t);
			
			if (retVal == true)
			{
				if (t == true)
				{
					ShowTooltip();
				}
				else
				{
					HideTooltip();
				}
			}
			
			return retVal;
		}

		// PORTAL/MAP
		private void ShowTooltip()
		{
		}
		
		private void HideTooltip()
		{
		}
		
		virtual public string GetMapName()
		{
			string mapName = string.Empty;
			return mapName;
		}
		
		private string GetMapDisplayName()
		{
			string levelName = GetMapName();
			// The display name comes from the dispName column of the levels CSV, keyed by the name
			// GetMapName returns.
			string displayName = RxGlobalAssets.s_levelsCSV.GetMappedString("dispName", levelName);
			return displayName;
		}

		/*
			RxActor interface
		*/
		override protected void Update(double deltaTime)
		{
			// In layout-editor mode the attach object follows the editor cube when one exists, and
			// the path mover otherwise. y is held at 0 in every branch.
			if ( RxLaunchParameters.GetBoolean("layoutEditor") == true )
			{
				if ( m_editorModel != null )
				{		
					m_attachObject.x = m_editorModel.x;
					m_attachObject.y = 0;
					m_attachObject.z = m_editorModel.z;
				}
				else
				{
					m_attachObject.x = m_pathMover.GetPos().x;
					m_attachObject.y = 0;
					m_attachObject.z = m_pathMover.GetPos().z;
				}
			}
			else
			{
				m_attachObject.x = m_pathMover.GetPos().x;
				m_attachObject.y = 0;
				m_attachObject.z = m_pathMover.GetPos().z;
			}
			
			// base
			base.Update(deltaTime);
			
			throw _root.Error_fn.Error(new RxException("Portal code needs to be reviewed"));
		}
		
		override protected void PostUpdate(double deltaTime)
		{
			
		}
		
		override protected void Message(RxMessage message)
		{
					
		}
		
		override protected void Delete()
		{
			// The kill sequence plays before base teardown runs.
			PlaySequence(m_killSeq);
			
			base.Delete();
			
			// geometry
			if ( m_editorModel != null )
			{
				m_scene.RemoveModel(m_editorModel);
			}
		}
		
		override public bool DebugShouldRender()
		{
			return true;
		}
		
		override public RxVector4 DebugGetPos()
		{
			if ( RxLaunchParameters.GetBoolean("layoutEditor") == true )
			{
				// The editor reports the path mover's position; otherwise the position comes from
				// the nav node at m_nodeIndex.
				return m_pathMover.GetPos(); 
			}
			
			return RxActor.s_nav.GetNodePos(m_nodeIndex);
		}
		
		//---------
		// State Machine
		//---------
		private void _waitingState(string method, double deltaTime)
		{
			switch (method)
			{
				case "enter":
				{
					PlaySequence(m_initSeq);
				} break;
				
				case "update":
				{
					// Player touches portal
					if ( RxBound.GetTargetedActor() == this )
					{
						m_stateMachine.ChangeState("colliding");
					}
				} break;
				
				case "exit":
				{
					PlaySequence(m_killSeq);
				} break;
			}
		}
		
		/// <summary>
		/// This mirrors the waiting state: it plays the active sequence on enter and goes back to
		/// "waiting" when the portal is no longer targeted. Each flip between the two states
		/// therefore plays the kill sequence on exit.
		/// </summary>
		private void _collidingState(string method, double deltaTime)
		{
			switch (method)
			{
				case "enter":
				{
					PlaySequence(m_activeSeq);
				} break;
				
				case "update":
				{
					// Player leaves portal
					if ( RxBound.GetTargetedActor() != this )
					{
						m_stateMachine.ChangeState("waiting");
					}
				} break;
				
				case "exit":
				{
					PlaySequence(m_killSeq);
				} break;
			}
		}
		
		private void _inactiveState(string method, double deltaTime)
		{
			switch (method)
			{
				case "enter":
				{
					// Do nothing (perma-destroyed portal)
				} break;
				
				case "update":
				{
					// Do nothing (perma-destroyed portal)
				} break;
				
				case "exit":
				{
					// Do nothing (perma-destroyed portal)
				} break;
			}
		}
	}
}
