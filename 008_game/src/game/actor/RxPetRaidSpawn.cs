/*
 * Marks a spawn position and facing angle read from a level XML entity, which other actors can
 * read through GetSpawnPos and GetSpawnAngle. Setup goes from the XML initializer into
 * InitializePetRaidSpawn, which initializes the base actor, stores the position as (x, 0, y) and
 * registers a single "waiting" state. Only when the layoutEditor launch parameter is set does it
 * build a visible marker, a collision bound, a single-node path mover and a rotation mover. In
 * that mode Update turns the marker and moves the bound each frame, and Delete removes the marker
 * from the scene.
 */
using System;

using _root;
using away3d;
using away3d.primitives;
using engine.core;
using engine.graphics.material;
using engine.math;
using game.core;
using game.graphics;
using game.graphics.away3d;
using game.messages;
using game.pathfinding;
using game.scene;
using PlayScript.DynamicRuntime;

namespace game.actor
{
	public class RxPetRaidSpawn : RxActor
	{
		//--------------------------------------------------
		// Ctor
		//--------------------------------------------------
		public RxPetRaidSpawn() : base(RxEntityPhase.ENTITY_PHASE_SCENE, RxEntityType.ENTITY_TYPE_PETRAIDSPAWN, null, 0x808080, null, -1) { }
		
		//--------------------------------------------------
		// Interface for setup
		//--------------------------------------------------
		public virtual void InitializePetRaidSpawnFromXML(View3D view, RxGameCamera gameCamera, XML entity, string spawnerName, int spawnNode)
		{
			// The entity is stored before the x, y and angle attributes are read as numbers and
			// passed to the shared initializer.
			m_entityXML = entity;
			InitializePetRaidSpawn(	view, gameCamera,
									PSConverter.ToNumber(entity[E4X.Elements(E4X.Attribute("x"))]),
									PSConverter.ToNumber(entity[E4X.Elements(E4X.Attribute("y"))]),
									PSConverter.ToNumber(entity[E4X.Elements(E4X.Attribute("angle"))]),
									spawnerName, spawnNode);
		}
		
		protected virtual void InitializePetRaidSpawn(View3D view, RxGameCamera gameCamera, double x, double y, double angle, string spawnerName, int spawnNode)
		{
			// Base actor setup runs first, because the steps below use base members such as
			// m_view, m_scene and m_stateMachine.
			InitializeActor(view, gameCamera, 2, -1, x, y, -1, spawnerName, 1, 1, spawnNode);
			
			m_spawnerName			= spawnerName;
			// The map's y coordinate goes into the vector's z with height 0, matching the x/z
			// ground plane the editor model uses.
			m_pos					= new RxVector4(x, 0, y);
			m_angle					= angle;
			
			// The editor visuals, the bound and both movers are created only in layout-editor
			// mode, and Update and DebugGetPos check the same flag before reading them.
			if ( RxLaunchParameters.GetBoolean("layoutEditor") == true )
			{
				RxRenderer renderer = (RxRenderer)m_view.renderer;
				
				m_editorMaterial = renderer.MakeWorldObjectMaterial();
				RxMaterialPass materialPass = m_editorMaterial.GetPass(0);
				materialPass.SetColorRGBA(0, 1, 0, 0.9);
				
				m_editorModel = new RxModel();
				// A 16-unit cube marker that is added to the scene and then has its GPU resources
				// created.
				m_editorModel.SetMeshAsChild(new Cube(m_editorMaterial, 16, 16, 16, 1, 1, 1, true));
				m_editorModel.x = m_pos.x;
				m_editorModel.y = 10;
				m_editorModel.z = m_pos.z;
				m_scene.AddModel(m_editorModel);
				
				m_editorModel.CreateGPUResources(renderer.GetStage3DProxy());
				
				RxMaterial editorSpawnMaterial = renderer.MakeWorldObjectMaterial();
				materialPass = editorSpawnMaterial.GetPass(0);
				materialPass.SetColorRGBA(1, 1, 0, 0.9);
				RxModel editorSpawnModel = new RxModel();
				// A cylinder with zero top radius and height 128, made a child of the cube so it
				// follows the cube's rotation.
				editorSpawnModel.SetMeshAsChild(new Cylinder(editorSpawnMaterial, 0, 16, 128, 8, 1, false, true, true));
				editorSpawnModel.CreateGPUResources(renderer.GetStage3DProxy());
				
				// A 90-degree turn about X, converted to radians, which also tips the child
				// cylinder.
				m_editorModel.rotationX = 90 * (System.Math.PI/180);
				m_editorModel.addChild(editorSpawnModel);
				
				m_bound = new RxBound(75, 100, 50, 1, m_pos, 0, this);
				
				// The path starts and ends at the nearest nav node, so the mover sits on that
				// node; Update(0) runs it once without advancing time before GetPos is read.
				int nearestNodeIndex = RxPath.GetNearestNode(RxActor.s_nav, m_pos);
				
				m_path = RxPath2.Create2(nearestNodeIndex, nearestNodeIndex);
				m_idlePath = new _root.Array(nearestNodeIndex);
				
				m_pathMover = new RxPathMover(m_path, 1);
				m_pathMover.Update(0);
				
				m_rotMover = new RxRotMover(angle, 100);
			}
			
			// The score is zeroed here and again on every update of the waiting state.
			m_score = 0;
			
			m_stateMachine.AddState("waiting", _waitingState);
			m_stateMachine.ChangeState("waiting");
		}
		
		//--------------------------------------------------
		// Overrides
		//--------------------------------------------------
		override protected void Update(double deltaTime)
		{
		    base.Update(deltaTime);
			
			if ( RxLaunchParameters.GetBoolean("layoutEditor") == true )
			{
				if ( m_rotMover != null )
				{
					m_rotMover.Update(deltaTime);
					
					if ( m_editorModel != null )
					{
						// The rotation is in degrees and 180 is added before converting to
						// radians. For example, 90 becomes 270 degrees, about 4.71 radians.
						m_editorModel.rotationY = (m_rotMover.GetRotation() + 180) * (System.Math.PI/180);
					}
				}
				
				if ( m_bound != null )
				{
					// m_pathMover is not null-checked here; it is created in the same editor-only
					// block as m_bound.
					m_bound.UpdatePosition(m_pathMover.GetPos());
				}
			}
		}
		
		override protected void PostUpdate(double deltaTime)
		{
			
		}
		
		override protected void Delete()
		{
			base.Delete();
			
			// geometry
			if ( m_editorModel != null )
			{
				m_scene.RemoveModel(m_editorModel);
			}
		}
		
		override protected void Message(RxMessage message)
		{
					
		}
		
		override public bool DebugShouldRender()
		{
			return true;
		}
		
		override public RxVector4 DebugGetPos()
		{
			if ( RxLaunchParameters.GetBoolean("layoutEditor") == true )
			{
				// In editor mode the position comes from the path mover; otherwise it comes from
				// the nav node at m_nodeIndex.
				return m_pathMover.GetPos();
			}
			
			return RxActor.s_nav.GetNodePos(m_nodeIndex);
		}
		//--------------------------------------------------
		// Interface to actor
		//--------------------------------------------------
		public virtual RxVector4 GetSpawnPos()
		{
			return m_pos;
		}
		
		public virtual double GetSpawnAngle()
		{
			return m_angle;
		}
		
		//--------------------------------------------------
		private void _waitingState(string method, double deltaTime)
		{
			switch ( method )
			{
				case "enter":
				{
				} break;
				
				case "update":
				{
					m_score = 0;
				} break;
				
				case "exit":
				{
					
				} break;
			}
		}
		
		private RxVector4 m_pos;
		/// <summary>
		/// NaN until InitializePetRaidSpawn stores the angle.
		/// </summary>
		private double m_angle = double.NaN;
		private double m_score = double.NaN;
	}
}
