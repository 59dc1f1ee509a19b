/*
 * Represents a hero spawn point that takes its position and facing angle from XML. While in its
 * "waiting" state, it rescores itself each update by how close initialized heroes are.
 * GetBestSpawner returns the spawner with the lowest score, which tends to be the one farthest
 * from heroes. In layout-editor launches it also builds a cube and cylinder marker, a bound and
 * path and rotation movers, and Update, Delete and DebugGetPos use these only in that mode.
 */
using away3d;
using away3d.primitives;
using game.core;
using game.graphics;
using game.graphics.away3d;
using engine.graphics.material;
using engine.core;
using game.pathfinding;
using game.scene;
using engine.math;
using PlayScript.DynamicRuntime;
using _root;

namespace game.actor {
	public class RxHeroSpawn : RxActor
	{
		private RxVector4 m_pos;
		private double m_angle = double.NaN;
		private double m_score = double.NaN;

		public RxHeroSpawn()
			: base(RxEntityPhase.ENTITY_PHASE_SCENE, RxEntityType.ENTITY_TYPE_HEROSPAWN, null, 0xFFA0A0)
		{
		}

		public virtual void InitializeHeroSpawnFromXML(View3D view, RxGameCamera gameCamera, XML entity, string spawnerName, int spawnNode)
		{
			m_entityXML = entity;
			// The XML x and y give the spawn's ground-plane position; InitializeHeroSpawn stores y
			// as the world z coordinate.
			InitializeHeroSpawn(view, gameCamera, PSConverter.ToNumber(entity[E4X.Elements(E4X.Attribute("x"))]), PSConverter.ToNumber(entity[E4X.Elements(E4X.Attribute("y"))]), PSConverter.ToNumber(entity[E4X.Elements(E4X.Attribute("angle"))]), spawnerName, spawnNode);
		}

		protected virtual void InitializeHeroSpawn(View3D view, RxGameCamera gameCamera, double x, double y, double angle, string spawnerName, int spawnNode)
		{
			InitializeActor(view, gameCamera, 2, -1, x, y, -1, spawnerName, 1, 1, spawnNode);

			m_spawnerName = spawnerName;
			// Height is fixed at 0 and w is 1, so the spawn is a point on the ground plane.
			m_pos = new RxVector4(x, 0.0, y, 1.0);
			m_angle = angle;

			if(RxLaunchParameters.GetBoolean("layoutEditor"))
			{
				var renderer = (RxRenderer)m_view.renderer;

				m_editorMaterial = renderer.MakeWorldObjectMaterial(null, game.graphics.shader.RxShaderFamilyWorldObject.FEATURE_SOLID_COLOR);

				RxMaterialPass editorPass = m_editorMaterial.GetPass(0);
				editorPass.SetColorRGBA(1.0, 1.0, 0.0, 0.9);

				m_editorModel = new RxModel();
				m_editorModel.SetMeshAsChild(new Cube(m_editorMaterial, 16, 16, 16, 1, 1, 1, true));

				m_editorModel.x = m_pos.x;
				m_editorModel.y = 10.0;
				m_editorModel.z = m_pos.z;
				m_scene.AddModel(m_editorModel);

				m_editorModel.CreateGPUResources(renderer.GetStage3DProxy());

				RxMaterial cylinderMaterial = renderer.MakeWorldObjectMaterial(null, game.graphics.shader.RxShaderFamilyWorldObject.FEATURE_SOLID_COLOR);
				editorPass = cylinderMaterial.GetPass(0);
				editorPass.SetColorRGBA(1.0, 0.5, 0.0, 0.9);

				RxModel cylinder = new RxModel();
				cylinder.SetMeshAsChild(new Cylinder(cylinderMaterial, 0, 16, 128, 8, 1, false, true, true));
				cylinder.CreateGPUResources(renderer.GetStage3DProxy());

				// This quarter turn about X also turns the cylinder, which is added as a child on
				// the next line.
				m_editorModel.rotationX = 1.5707963267948966192313216916398;
				m_editorModel.addChild(cylinder);

				m_bound = new RxBound(75.0, 100.0, 50.0, 1.0, m_pos, 0.0, this);

				// The path starts and ends at the nearest nav node, so the path mover stays on
				// that node.
				int closestPathNode = RxPath.GetNearestNode(s_nav, m_pos);
				m_path = RxPath2.Create2(closestPathNode, closestPathNode);
				m_idlePath = new Array(closestPathNode);

				m_pathMover = new RxPathMover(m_path, 1.0, null);
				// Running it once with zero time sets the mover's position before Update and
				// DebugGetPos read it.
				m_pathMover.Update(0.0);

				m_rotMover = new RxRotMover(angle, 100.0);
			}

			m_score = 0.0;
			m_stateMachine.AddState("waiting", _waitingState, false);
			m_stateMachine.ChangeState("waiting");
		}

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
						// The rotation is in degrees and is flipped by 180 before conversion to
						// radians; for example, a rotation of 90 gives 270 degrees, about 4.712
						// radians.
						m_editorModel.rotationY = (m_rotMover.GetRotation() + 180.0) * (Math.PI/180.0); // Only update rotation in layout editor
					}
				}

				if(m_bound != null)
				{
					// The bound follows the path mover rather than m_pos.
					m_bound.UpdatePosition(m_pathMover.GetPos());
				}
			}
		}

		protected override void PostUpdate(double deltaTime)
		{
		}

		protected override void Delete()
		{
			base.Delete();

			if(m_editorModel != null)
			{
				// m_editorModel exists only when the layout editor built it, so other spawns skip
				// this step.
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

			// Outside the editor there is no path mover, so the position comes from the nav node
			// in m_nodeIndex.
			return s_nav.GetNodePos(m_nodeIndex);
		}

		private void _waitingState(string method, double deltaTime)
		{
			switch(method)
			{
				case "enter":
				{
				}
				break;

				case "update":
				{
					// The score is reset on every update, so it reflects hero positions from this
					// frame only.
					m_score = 0.0;

					RxVector4 pos = m_pos;
					Vector<RxEntity> actorsVec = RxEntity.FindByType(RxEntityType.ENTITY_TYPE_HERO);

					foreach(RxActor actor in actorsVec)
					{
						if(actor != null && actor.IsInitialized())
						{
							RxVector4 actorPos = actor.GetPos();
							if(actorPos != null)
							{
								double distSquared = RxVector4.DistanceSquared3(pos, actorPos);
								// Comparing squared distances means the square root is taken only
								// for heroes within range.
								if(distSquared < 1000.0 * 1000.0)
								{
									double dist = Math.sqrt(distSquared);
									// Each hero within 1000 adds between 0 and 1. A hero at
									// distance 0 adds 1, one at 250 adds 0.75, and one at 1000 or
									// more adds nothing.
									m_score += (1000.0 - dist) / 1000.0;
								}
							}
						}
					}
				}
				break;

				case "exit":
				{
				}
				break;
			}
		}

		public static RxHeroSpawn GetBestSpawner()
		{
			double bestScore = double.NaN;
			RxHeroSpawn bestSpawner = null;

			Vector<RxEntity> spawnersVec = RxEntity.FindByType(RxEntityType.ENTITY_TYPE_HEROSPAWN);
			foreach(RxHeroSpawn spawner in spawnersVec)
			{
				double score = spawner.m_score;
				// The lowest score wins, and a tie keeps the spawner found first. If there are no
				// spawners, the method returns null.
				if(bestSpawner == null || score < bestScore)
				{
					bestScore = score;
					bestSpawner = spawner;
				}
			}

			return bestSpawner;
		}

		public virtual RxVector4 GetSpawnPos() { return m_pos; }
		public virtual double GetSpawnAngle() { return m_angle; }
	}
}
