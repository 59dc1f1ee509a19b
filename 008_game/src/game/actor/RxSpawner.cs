/*
 * A scene actor placed at a nav node that, through its state machine, creates other entities
 * chosen by its numeric type: enemy, monster and NPC actor states, hero spawns, pet-raid spawns,
 * portals or waypoints. Setup reads the spawner CSV row, following meta and script redirects to
 * the final spawner name, and initializes the underlying actor. The "waiting" state then moves to
 * "spawning" either when a hero is within radius and the timer has elapsed, or at once for some
 * types. "spawning" creates m_numPerSpawn entities and records them. Died messages remove those
 * entities, and once none remain it returns to "waiting". A static helper loads or unloads the
 * sequence assets that a CSV row references.
 */
#pragma warning disable 109

#region Using Directives

using System;
using System.Runtime.CompilerServices;
using flash.display; 
using flash.events; 
using flash.geom; 
using flash.media; 
using flash.net; 
using flash.text; 
using flash.utils;


using PlayScript.Expando;
using Dynamic = PlayScript.Expando.IDynamicObject;



#endregion

namespace game.actor
{
	public class RxSpawner : RxActor
	{
		/// <summary>
		/// -1 means unlimited; otherwise it drops by one on each entry into "spawning".
		/// </summary>
		private int m_numSpawnsRemaining;

		private int m_numPerSpawn;

		/// <summary>
		/// Count of live spawned entities; m_spawned is kept compact so indices 0 to m_numSpawned -
		/// 1 are filled.
		/// </summary>
		private int m_numSpawned;

		private _root.Array m_spawned;

		/// <summary>
		/// Time since the last spawn. It starts at m_spawnTime, so the first proximity spawn has no
		/// delay.
		/// </summary>
		private double m_time = double.NaN;

		private double m_spawnTime = double.NaN;


		public RxSpawner() : base(RxEntityPhase.ENTITY_PHASE_SCENE, RxEntityType.ENTITY_TYPE_SPAWNER, null, 0xffff00, null, -1)
		{
		}


		public virtual void InitializeSpawnerFromXML(away3d.View3D view, game.scene.RxGameCamera gameCamera, _root.XML entity, string spawnerName, int spawnNode)
		{
			m_entityXML = entity;
			// Position comes from the entity XML's x and y attributes.
			InitializeSpawner(view, gameCamera, PlayScript.DynamicRuntime.PSConverter.ToNumber(entity[_root.E4X.Elements(_root.E4X.Attribute("x"))]), PlayScript.DynamicRuntime.PSConverter.ToNumber(entity[_root.E4X.Elements(_root.E4X.Attribute("y"))]), spawnerName, spawnNode);
		}


		protected virtual void InitializeSpawner(away3d.View3D view, game.scene.RxGameCamera gameCamera, double x, double y, string spawnerName, int spawnNode)
		{
			engine.asset.RxAssetCSV spawnerCSV = RxMaster.GetSpawnerCSV();
			if (!((bool)(spawnerCSV.RowExists(spawnerName))))
			{
				engine.core.RxLog.Warning("Unknown spawner", _root.Object_fn.Object(new []{"spawnerName"}, new object[]{spawnerName}));
				return;
			}
			
			// A meta row redirects to another spawner whose name sits in the column right after
			// the "meta" column.
			var isMeta = PlayScript.DynamicRuntime.PSConverter.ToInt(spawnerCSV.GetMappedNumber("meta", spawnerName, 0));
			if (isMeta == 1)
			{
				spawnerName = spawnerCSV.GetRowString(spawnerName, spawnerCSV.GetColumnNumberFromFirstRowMapping("meta") + 1);
			}
			
			// A script-driven spawner takes the first id listed for the script, which relies on
			// RxSpawnerScriptManager.Parse having run.
			var script = spawnerCSV.GetMappedString("spawnerScript", spawnerName);
			if (script != null && _root.String.get_length(script) > 0)
			{
				var ids = RxSpawnerScriptManager.GetIdsReferencedByScript(script);
				if (ids != null && ids.length > 0)
				{
					spawnerName = ids[0];
				}
			}
			
			// The actor is initialized under the fully resolved name; the spawn fields below also
			// read the CSV with that name.
			base.InitializeActor(view, gameCamera, 2, -1, x, y, -1, spawnerName, 1, 1, spawnNode, null);
			
			m_spawnTime = spawnerCSV.GetMappedNumber("spawnTime", spawnerName, 0);
			// By default a spawner fires once, creating one entity.
			m_numSpawnsRemaining = 1;
			m_numPerSpawn = 1;
			m_time = m_spawnTime;
			m_numSpawned = 0;
			m_spawned = new _root.Array();
			
			// Just for animZoo use
			if (RxMaster.GetMapName() == engine.core.RxLaunchParameters.GetString("animZoo"))
			{
				m_spawnTime = engine.core.RxLaunchParameters.GetNumber("animZooSpawnTime");
				m_numSpawnsRemaining = engine.core.RxLaunchParameters.GetInt("animZooMaxSpawns");
			}
			
			// Node index sanity check
			if (m_nodeIndex >= RxActor.s_nav.GetNumNodes())
			{
				engine.core.RxLog.Error("Node index is out of range", _root.Object_fn.Object(new []{"nodeIndex"}, new object[]{m_nodeIndex}));
				ImmediateRemove();
			}
		}


		protected override void AddStateMachineStates()
		{
			base.AddStateMachineStates();
			
			// Only registers the states; SetInitialState picks which one runs first.
			m_stateMachine.AddState("waiting", _waitingState, false);
			m_stateMachine.AddState("spawning", _spawningState, false);
		}


		protected override void SetInitialState()
		{
			base.SetInitialState();
			
			// The CSV "instant" flag or the layoutEditor launch parameter skips the proximity
			// wait.
			if (RxMaster.GetSpawnerCSV().GetMappedInt("instant", m_spawnerName, 0) == 1 || (bool)(engine.core.RxLaunchParameters.GetBoolean("layoutEditor")))
			{
				m_stateMachine.ChangeState("spawning");
			}
			else
			{
				m_stateMachine.ChangeState("waiting");
			}
		}


		private void _waitingState(string method, double deltaTime)
		{
			if (method != null)
			{
				switch (method)
				{
					case "enter"	:
					{
						break;
					}
					case "update"	:
					{
						// Proximity types need three things before spawning: the nearest hero
						// within m_radius (compared squared, so no square root), spawns remaining,
						// and the timer reaching m_spawnTime.
						switch (m_type)
						{
							// If we're an enemy spawner, spawn when a player actor is nearby
							// If we're a hero/object spawner, spawn immediately
							// If we're a Portal/Town Portal spawner, spawn immediately
							case 0:
							case 1:
							case 2:
							case 7:
							case 9:
							case 14:
								// The timer advances every tick, even when no hero is near, so an
								// elapsed wait is spent as soon as a hero arrives.
								m_time += deltaTime;
								var spawnerPos = RxActor.s_nav.GetNodePos(m_nodeIndex);
								var hero = GetNearestHero(spawnerPos);
								if (hero != null)
								{
									var heroPos = hero.GetPos();
									var heroDistSq = engine.math.RxVector4.DistanceSquared3(heroPos, spawnerPos);
									if (heroDistSq <= m_radius * m_radius)
									{
										if (m_numSpawnsRemaining == -1 || m_numSpawnsRemaining > 0)
										{
											if (m_time >= m_spawnTime)
											{
												m_stateMachine.ChangeState("spawning");
											}
										}
									}
								}
								break;
							
							// These types switch to spawning on the first update without checking
							// m_numSpawnsRemaining or the timer.
							case 3:
							case 4:
							case 6:
							case 8:
							case 12:
							case 13:
								m_stateMachine.ChangeState("spawning");
								break;
							
							default:
								engine.core.RxLog.Error("Unknown spawn type", _root.Object_fn.Object(new []{"type"}, new object[]{m_type}));
								break;
						}
						break;
					}
				}
			}
		}


		private void _spawningState(string method, double deltaTime)
		{
			if (method != null)
			{
				int i;
				switch (method)
				{
					case "enter"	:
					{
						i = 0;
						// Each pass creates one entity for this spawner's type.
						for (; i < m_numPerSpawn; i++)
						{
							switch (m_type)
							{
								// If we're an enemy spawner, summon a specific enemy type
								case 0:
								case 1:
								case 2:
								case 3:
								case 4:
								case 7:
								case 9:
								case 12:
								{
									// CSV team overrides specified team
									var spawnerCSV = RxMaster.GetSpawnerCSV();
									// Team defaults to 0. A non-empty CSV team name is parsed with
									// valueOf; a name it rejects is logged and leaves team at 0.
									var team = 0;
									var teamName = (spawnerCSV.GetMappedString("team", m_spawnerName));
									if (teamName != null && _root.String.get_length(teamName) > 0)
									{
										try
										{
											team = (game.messages.simulation.RxSimulation_ActorTeam.valueOf(teamName));
										}
										catch (_root.ArgumentError)
										{
											team = 0;
											engine.core.RxLog.Error("Unrecognized team name on spawner, defaulting to enemy", _root.Object_fn.Object(new []{"teamName", "spawnerName"}, new object[]{teamName, m_spawnerName}));
										}
									}
									
									var actorType = 1 /* ENEMY */;
									// Team 1 produces a monster, team 3 an NPC, and any other team
									// an enemy.
									switch (team)
									{
										case 1:
											actorType = 8 /* MONSTER */;
											break;
										case 3:
											actorType = 2 /* NPC */;
											break;
										default:
											actorType = 1;
											break;
									}
									
									// -1 stands for no owner.
									var ownerFaction = (m_owner == null) ? -1 : m_owner.GetFaction();
									var state = new RxActorState(RxEntityPhase.ENTITY_PHASE_NPC, actorType, null, null, -1);
									
									state.InitializeActorStateFromXML(m_view, m_gameCamera, m_entityXML, m_spawnerName, team, ownerFaction, 1, 1, m_nodeIndex, 0, null);
									
									// Appends at the end of the compact region, matching the
									// removal in Message.
									m_spawned[m_numSpawned] = state;
									m_numSpawned += 1;
									break;
								}
								
								case 6:
								{
									var hero = new RxHeroSpawn();
									hero.InitializeHeroSpawnFromXML(m_view, m_gameCamera, m_entityXML, m_spawnerName, m_nodeIndex);
									m_spawned[m_numSpawned] = hero;
									m_numSpawned += 1;
									break;
								}
								
								// PetRaidSpawner version
								case 13:
								{
									var petSpawn = new RxPetRaidSpawn();
									petSpawn.InitializePetRaidSpawnFromXML(m_view, m_gameCamera, m_entityXML, m_spawnerName, m_nodeIndex);
									m_spawned[m_numSpawned] = petSpawn;
									m_numSpawned += 1;
									break;
								}
								
								case 8:
								{
									var portal = new RxPortal();
									portal.InitializePortalFromXML(m_view, m_gameCamera, m_entityXML, m_spawnerName, m_nodeIndex, false);
									m_spawned[m_numSpawned] = portal;
									m_numSpawned += 1;
									break;
								}
								
								case 14:
								{
									// Grand Hall waypoint
									var waypoint = new RxWaypoint();
									waypoint.InitializeWaypointFromXML(m_view, m_gameCamera, m_entityXML, m_spawnerName, m_nodeIndex);
									m_spawned[m_numSpawned] = waypoint;
									m_numSpawned += 1;
									break;
								}
								
								// An unknown type adds nothing, so m_numSpawned can stay 0 and the
								// next update returns to waiting.
								default:
									engine.core.RxLog.Error("Unknown spawn type", _root.Object_fn.Object(new []{"type"}, new object[]{m_type}));
									break;
							}
						}
						// The timer resets so the next proximity wave waits the full m_spawnTime.
						m_time = 0;
						if (m_numSpawnsRemaining != -1)
						{
							m_numSpawnsRemaining -= 1;
						}
						break;
					}
					case "update"	:
					{
						// Returns to waiting only after every spawned entity has been reported
						// dead. Once m_numSpawnsRemaining reaches 0, proximity types then never
						// spawn again.
						if (m_numSpawned == 0)
						{
							m_stateMachine.ChangeState("waiting");
						}
						break;
					}
					case "exit"	:
					{
						break;
					}
				}
			}
		}


		protected override void Update(double deltaTime)
		{
			base.Update(deltaTime);
		}


		protected override void PostUpdate(double deltaTime)
		{
		}


		protected override void Message(game.core.RxMessage message)
		{
			// Type 0 is handled as a died message; the `as` cast ignores anything that is not an
			// RxMessage_Died.
			if (message.type == 0u)
			{
				var diedMessage = message as game.core.RxMessage_Died;
				if (diedMessage != null && diedMessage.actor != null)
				{
					for (int i = 0; i < m_numSpawned; i++)
					{
						if (ReferenceEquals(diedMessage.actor, m_spawned[i]))
						{
							// Removes only the first entry matching by reference, and splice
							// shifts later entries down to keep the array compact.
							m_spawned.splice(i, 1);
							m_numSpawned -= 1;
							break;
						}
					}
				}
			}
		}


		public override bool DebugShouldRender()
		{
			return true;
		}


		/// <summary>
		/// Debug drawing uses the nav node position rather than the actor's own position.
		/// </summary>
		public override engine.math.RxVector4 DebugGetPos()
		{
			return RxActor.s_nav.GetNodePos(m_nodeIndex);
		}


		/// <summary>
		/// Considers only initialized hero entities and compares squared distances. It returns null
		/// when there is no such hero, which leaves the waiting state idle.
		/// </summary>
		public static RxActor GetNearestHero(engine.math.RxVector4 pos)
		{
			double nearestDistSq = double.NaN;
			RxActor nearestHero = null;
			var heroes = game.core.RxEntity.FindByType(RxEntityType.ENTITY_TYPE_HERO);
			foreach (var entity in heroes)
			{
				var hero = (RxActorState)entity;
				if (hero.IsInitialized())
				{
					var distSq = engine.math.RxVector4.DistanceSquared3(hero.GetPos(), pos);
					if (nearestHero == null || distSq < nearestDistSq)
					{
						nearestHero = hero;
						nearestDistSq = distSq;
					}
				}
			}
			return nearestHero;
		}


		public virtual _root.Array GetSpawned()
		{
			return m_spawned;
		}


		/// <summary>
		/// The same walk serves loading and unloading through the flag, so both touch the same set
		/// of sequences.
		/// </summary>
		public static void LoadOrUnloadSequences(string spawnerName, engine.asset.RxAssetManager assetManager, bool loading)
		{
			// Sequences referenced by the spawner CSV
			// As well as any ability names referenced by the spawner CSV. Because we have special additional prefixes there, check for null
			_root.Array seqColumns = new _root.Array("onSpawnSequence", "playerProximityTriggerSequence", "onInteractionSequence");
			
			// Early out for Towns
			if (spawnerName == null)
			{
				return;
			}
			
			var spawnerCSV = RxMaster.GetSpawnerCSV();
			var onSpawnAbility = (spawnerCSV.GetMappedString("onSpawnAbility", spawnerName));
			if (onSpawnAbility != null && _root.String.get_length(onSpawnAbility) > 0)
			{
				// onSpawnAbility may list several comma-separated abilities; each one's
				// "abilitySeq" entry is processed.
				var abilities = _root.String.split(onSpawnAbility, ",");
				foreach (var abilityEntry in abilities)
				{
					var ability = PlayScript.DynamicRuntime.PSConverter.ToString(abilityEntry);
					var abilitySeqName = RxActor.GetStringFromAbilitiesData("abilitySeq", ability);
					if (abilitySeqName != null)
					{
						game.core.RxSequence.LoadOrUnloadSeq(abilitySeqName, assetManager, loading);
					}
				}
			}
			
			// Cache all URLs
			foreach (var seqColumnEntry in seqColumns)
			{
				var seqColumn = PlayScript.DynamicRuntime.PSConverter.ToString(seqColumnEntry);
				var url = (spawnerCSV.GetMappedString(seqColumn, spawnerName));
				if (url != null)
				{
					game.core.RxSequence.LoadOrUnloadSeq(url, assetManager, loading);
				}
			}
			
			// Ability Sequence
			var onAggroAbility = spawnerCSV.GetMappedString("onAggroAbility", spawnerName);
			// onAggroAbility is treated as a single ability name and is not split.
			if (onAggroAbility != null)
			{
				var abilitySeqName = RxActor.GetStringFromAbilitiesData("abilitySeq", onAggroAbility);
				if (abilitySeqName != null)
				{
					game.core.RxSequence.LoadOrUnloadSeq(abilitySeqName, assetManager, loading);
				}
			}
			
			// Ability sequences for anything this guy spawns
			var onDeathAbility = (spawnerCSV.GetMappedString("onDeathAbility", spawnerName));
			if (onDeathAbility != null && _root.String.get_length(onDeathAbility) > 0)
			{
				var abilities = _root.String.split(onDeathAbility, ",");
				foreach (var abilityEntry in abilities)
				{
					var ability = PlayScript.DynamicRuntime.PSConverter.ToString(abilityEntry);
					var abilitySeqName = RxActor.GetStringFromAbilitiesData("abilitySeq", ability);
					if (abilitySeqName != null)
					{
						game.core.RxSequence.LoadOrUnloadSeq(abilitySeqName, assetManager, loading);
					}
				}
			}
		}
	}
}
