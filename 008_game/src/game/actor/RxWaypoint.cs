/*
 * Holds a waypoint's spawn position and facing angle, taken from an XML entity or from direct
 * coordinates, and keeps the actor in a "waiting" state whose update resets its score each tick.
 * When the "layoutEditor" launch parameter is set, initialization also builds a visible marker
 * model, a bound, a path mover parked on the nearest nav node and a rotation mover. Update then
 * turns the marker and moves the bound each frame. Delete removes the marker, and DebugGetPos
 * reads from the path mover in the editor or from the nav node otherwise.
 */
using System;
using _root;
using flash.events;
using flash.utils;
using PlayScript;
using Array = _root.Array;
using Math = _root.Math;
using away3d;
using away3d.primitives;
using game.core;
using game.graphics;
using game.graphics.away3d;
using game.scene;
using engine.core;
using engine.math;
using engine.graphics.material;
using Number = System.Double;

namespace game.actor
{	
	public class RxWaypoint : RxActor
	{
		public RxWaypoint()
		: base(RxEntityPhase.ENTITY_PHASE_SCENE, RxEntityType.ENTITY_TYPE_WAYPOINT, null, 0x808080, null, -1)
		{
		}

		public virtual void InitializeWaypointFromXML(View3D view, RxGameCamera gameCamera, XML entity, string spawnerName, int spawnNode)
		{
			m_entityXML = entity;
			// The @x, @y and @angle attributes are cast to numbers and passed on. The layout's y
			// becomes world z in InitializeWaypoint.
			this.InitializeWaypoint(view, gameCamera, (double)(Number)entity["@x"], (double)(Number)entity["@y"], (double)(Number)entity["@angle"], spawnerName, spawnNode);
		}
		
		protected virtual void InitializeWaypoint(View3D view, RxGameCamera gameCamera, double x, double y, double angle, string spawnerName, int spawnNode)
		{
			base.InitializeActor(view, gameCamera, 2, -1, x, y, -1, spawnerName, 1, 1, spawnNode, null);

			m_spawnerName = spawnerName;
			// The 2D layout point is placed on the ground plane: @x=100, @y=40 gives (100, 0, 40,
			// 1).
			m_pos = new engine.math.RxVector4(x, 0, y, 1);
			m_angle = angle;
			
			if(RxLaunchParameters.GetBoolean("layoutEditor"))
			{
				var renderer = (RxRenderer)m_view.renderer;
				m_editorMaterial = renderer.MakeWorldObjectMaterial(null, game.graphics.shader.RxShaderFamilyWorldObject.FEATURE_SOLID_COLOR);
				var pass = m_editorMaterial.GetPass(0);
				pass.SetColorRGBA(1, 0.5, 0, 0.9);
				
				// editor vis
				m_editorModel = new RxModel();
				// The cube marker is only built in editor mode. Delete checks for it before
				// removing it, because outside the editor it stays null.
				m_editorModel.SetMeshAsChild(new Cube(m_editorMaterial, 16, 16, 16, 1, 1, 1, true));
				m_editorModel.x = m_pos.x;
				m_editorModel.y = 10;
				m_editorModel.z = m_pos.z;
				m_scene.AddModel(m_editorModel);
				m_editorModel.CreateGPUResources(renderer.GetStage3DProxy());
				
				{
					var material = renderer.MakeWorldObjectMaterial(null, game.graphics.shader.RxShaderFamilyWorldObject.FEATURE_SOLID_COLOR);
					pass = material.GetPass(0);
					pass.SetColorRGBA(1.0, 0.8, 0.0, 0.9);
					var model = new RxModel();
					model.SetMeshAsChild(new Cylinder(material, 0, 16, 128, 8, 1, false, true, true));
					model.CreateGPUResources(renderer.GetStage3DProxy());
					
					// The rotation is set on the parent marker, so it also applies to the cylinder
					// child added on the next line.
					m_editorModel.rotationX = Math.PI/2;
					m_editorModel.addChild(model);

					m_bound = new RxBound(75, 100, 50, 1, m_pos, 0, this);
				}
				
				// The path starts and ends on the same nearest node, so the mover stays put.
				// Update(0) puts it at that node's position straight away.
				int nodeStart = game.pathfinding.RxPath.GetNearestNode(s_nav, m_pos);
				m_path = game.pathfinding.RxPath2.Create2(nodeStart, nodeStart);
				m_idlePath = new Array(nodeStart);
 				m_pathMover = new game.pathfinding.RxPathMover(m_path, 1, null);
				m_pathMover.Update(0);
				
				m_rotMover = new RxRotMover(angle, 100);
			}
			
			m_score = 0;
			// The state must be registered before ChangeState can switch to it by name.
			m_stateMachine.AddState("waiting", _waitingState);
			m_stateMachine.ChangeState("waiting");
		}
		
		#region "IRxProcess"

		protected override void Update(double deltaTime)
		{
			base.Update(deltaTime);
			
			if(RxLaunchParameters.GetBoolean("layoutEditor"))
			{
				if(m_rotMover != null)
				{
					m_rotMover.Update(deltaTime);
					if(m_editorModel != null)
					{
						// The rotation mover's value is read as degrees, offset by 180 and then
						// converted to radians. For example, 90 becomes 270°, which is about 4.71
						// rad.
						m_editorModel.rotationY = (m_rotMover.GetRotation() + 180) * (Math.PI/180);
					}
				}
				
				if(m_bound != null)
				{
					// The bound follows the path mover's position rather than m_pos.
					m_bound.UpdatePosition(m_pathMover.GetPos());
				}
			}
		}
		
		protected override void PostUpdate(double deltaTime)
		{
		}
		#endregion  // IRxProcess

		protected override void Delete()
		{
			base.Delete();
			
			if(m_editorModel != null)
			{
				m_scene.RemoveModel(m_editorModel);
			}
		}
		
		protected override void Message(RxMessage message)
		{

		}

		public override bool DebugShouldRender()
		{
			return true;
		}

		public override RxVector4 DebugGetPos()
		{
			if(RxLaunchParameters.GetBoolean("layoutEditor"))
			{
				return m_pathMover.GetPos();
			}
			else
			{
 				// Outside the editor no path mover exists, so the position comes from the nav node
 				// at the inherited m_nodeIndex.
 				return RxActor.s_nav.GetNodePos(m_nodeIndex);
			}
		}
		
			public virtual RxVector4 GetSpawnPos() { return m_pos; }
			public virtual double GetSpawnAngle() { return m_angle; }
		
			private void _waitingState(string method, double deltaTime)
			{
				switch(method)
				{
				case "enter":
					break;
				case "update":
					m_score = 0;
					break;
				case "exit":
					break;
				}
			}
			
			private RxVector4 m_pos;
			private double m_angle = double.NaN;
			private double m_score = double.NaN;
		}
}
