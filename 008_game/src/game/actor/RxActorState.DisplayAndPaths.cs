/*
 * Lays out actors' display models and keeps per-actor display and path bookkeeping.
 * AdjustDisplayPositions works in three stages over one gathered list: it groups visible live
 * actors that sit within 80 units of each other, picks an anchor per group and gives every other
 * movable member a target offset away from it, then eases each first item model toward its offset.
 * The visibility helpers toggle the item model meshes, and GetDebugText builds a multi-line status
 * dump. The static path queue is shared state: AddPathRequest enqueues an actor id,
 * PathRequestUpdate opens a window of one slot, and PathRequestReady claims it. The last two
 * helpers append ability names from the ability-set tables into an array without duplicates.
 */
using _root;
using PlayScript;
using PlayScript.DynamicRuntime;
using engine.asset;
using engine.core;
using engine.math;
using game.actor;
using game.asset;
using game.core;
using game.graphics;
using game.messages.simulation;
using game.network;
using game.scene;
namespace game.actor
{
	public partial class RxActorState : RxActor
	{
		/// <summary>
		/// Static pass over every entity of types 0, 1 and 2, each cast to RxActorState. It
		/// rewrites m_targetOffset and moves the x and z of each kept actor's first item model. It
		/// borrows two scratch vectors from the RxVector4 pool and frees both before returning.
		/// </summary>
		public static void AdjustDisplayPositions()
		{
			double distanceSquared = double.NaN;
			int i;
			int j;
			int k;
			RxActorState enemy;
			RxActorState neighbor;
			Array neighborsList_2d = new Array();
			Array enemyList_2d = new Array();
			Array enemyTypes = new Array(0, 1, 2);
			Vector<RxEntity> enemyList = new Vector<RxEntity>(0, false);
			for (i = 0; i < (long)(ulong)enemyTypes.length; i++)
			{
				Vector<RxEntity> enemies = RxEntity.FindByType(PSConverter.ToInt(enemyTypes[i]));
				Vector<RxEntity>.VectorEnumeratorStruct enemies__iterator = Vector<RxEntity>.GetValueEnumerator(enemies);
				while (enemies__iterator.MoveNext())
				{
					enemy = (RxActorState)enemies__iterator.Current;
					// Invisible or dead actors get no group, and their offsets and model positions
					// are left as they were.
					if (!enemy.isVisible() || enemy.m_health <= 0)
					{
					}
					else
					{
						// Each kept actor starts in its own one-member group, added in the same
						// order as enemyList. So the group at index n belongs to the nth actor
						// until it is merged away.
						enemyList_2d.push(new Array(enemy));
						neighborsList_2d.push(80.0);
						// The offset is reset so that an actor that ends up in no cluster eases
						// back to its true position.
						enemy.m_targetOffset.x = 0;
						enemy.m_targetOffset.y = 0;
						enemy.m_targetOffset.z = 0;
						enemyList.push(enemy);
					}
				}
			}
			var neighborsV = RxVector4.PoolAlloc();
			var awayV = RxVector4.PoolAlloc();
			// increment is one past the current actor's own group index. Only later groups are
			// scanned, so each pair is tested once, from the earlier actor's side.
			var increment = 1;
			Vector<RxEntity>.VectorEnumeratorStruct enemyList__iterator = Vector<RxEntity>.GetValueEnumerator(enemyList);
			while (enemyList__iterator.MoveNext())
			{
				enemy = (RxActorState)enemyList__iterator.Current;
				for (i = increment; i < (long)(ulong)enemyList_2d.length; i++)
				{
					if (!PSUnaryOperation.UntypedEqualsNull(enemyList_2d[i]))
					{
						Array group = (Array)enemyList_2d[i];
						for (j = 0; j < (long)(ulong)group.length; j++)
						{
							neighbor = (RxActorState)group[j];
							distanceSquared = RxVector4.DistanceSquared3(enemy.GetPos(), neighbor.GetPos());
							// Being within 80 units of any member (squared 6400) adds the actor to
							// that group. The rest of its own group also moves over; index 0 is
							// skipped because that is the actor itself, already pushed. Its own
							// slot is then nulled. The break only leaves the member loop, so the
							// actor can still be appended to later nearby groups, but without a
							// second merge.
							if (distanceSquared <= 80 * 80)
							{
								group.push(enemy);
								int previous = increment - 1;
								if (!PSUnaryOperation.UntypedEqualsNull(enemyList_2d[previous]))
								{
									Array previousGroup = (Array)enemyList_2d[previous];
									for (k = 1; k < (long)(ulong)previousGroup.length; k++)
									{
										group.push(previousGroup[k]);
									}
								}
								enemyList_2d[previous] = null;
								break;
							}
						}
					}
				}
				increment++;
			}
			var dedupedEnemyList = new Array();
			for (i = 0; i < (long)(ulong)enemyList_2d.length; i++)
			{
				// Only clusters of two or more need spreading; nulled slots and lone actors drop
				// out here.
				if (!PSUnaryOperation.UntypedEqualsNull(enemyList_2d[i]) && ((Array)enemyList_2d[i]).length > 1)
				{
					dedupedEnemyList.push(enemyList_2d[i]);
				}
			}
			for (i = 0; i < (long)(ulong)dedupedEnemyList.length; i++)
			{
				Array group = (Array)dedupedEnemyList[i];
				// neighborsV becomes the cluster centroid, the sum of positions divided by the
				// count. For example, members at x=0 and x=60 give x=30.
				neighborsV.Copy(((RxActorState)group[0]).GetPos());
				for (j = 1; j < (long)(ulong)group.length; j++)
				{
					RxVector4.Add(neighborsV, neighborsV, ((RxActorState)group[j]).GetPos());
				}
				RxVector4.DivScalar(neighborsV, neighborsV, group.length);
				int closestEnemyKey = -1;
				double closestDistance = double.NaN;
				// Members at their path end, or with m_immovable 2, take priority. The first such
				// member seizes the anchor even if a moving member was chosen earlier, and after
				// that moving members are skipped. With no such member, the anchor is the member
				// nearest the centroid.
				bool hasPrimary = false;
				for (j = 0; j < (long)(ulong)group.length; j++)
				{
					RxActorState member = (RxActorState)group[j];
					if (member.m_pathMover.AtPathEnd() != 0 || member.m_immovable == 2)
					{
						if (hasPrimary == false)
						{
							closestEnemyKey = j;
							closestDistance = distanceSquared;
							hasPrimary = true;
							continue;
						}
					}
					else
					{
						if (hasPrimary == true)
						{
							continue;
						}
					}
					distanceSquared = RxVector4.DistanceSquared3(neighborsV, member.GetPos());
					if (closestEnemyKey == -1 || distanceSquared < closestDistance)
					{
						closestEnemyKey = j;
						closestDistance = distanceSquared;
					}
				}
				// The anchor keeps its place. Every other member, except those with m_immovable 2,
				// is pushed out from it.
				RxVector4 moveEnemyTo = ((RxActorState)group[closestEnemyKey]).GetPos();
				for (j = 0; j < (long)(ulong)group.length; j++)
				{
					var actorToDeflect = (RxActorState)group[j];
					bool immovable = false;
					if (actorToDeflect.m_immovable == 2)
					{
						immovable = true;
					}
					if (j != closestEnemyKey && !immovable)
					{
						var awayFrom = moveEnemyTo;
						var fix_moving_together = true;
						// A retry is needed whenever the candidate spot crowds another member.
						// Each retry pushes away from that member instead, and the loop is capped
						// at group size plus two tries.
						for (var loop_protection_k = (int)group.length + 2; fix_moving_together == true && loop_protection_k > 0; loop_protection_k--)
						{
							RxVector4.Sub(awayV, actorToDeflect.GetPos(), awayFrom);
							// If the actor sits on the point it is pushed from, there is no
							// direction. Its facing with x and z negated, pointing behind it, is
							// used instead, and y is kept.
							if (awayV.MagnitudeSquared3() < 0.0001)
							{
								awayV.Copy(actorToDeflect.GetDirection());
								awayV.x = -awayV.x;
								awayV.z = -awayV.z;
							}
							RxVector4.Normalize3(awayV, awayV);
                            // The candidate is awayFrom plus 160 times the unit direction, so it
                            // lands 160 units from the point being avoided.
                            RxVector4.MulScalarAdd(awayV, awayV, 160, awayFrom);
							fix_moving_together = false;
							for (var l = 0; l < (long)(ulong)group.length; l++)
							{
								RxActorState other = (RxActorState)group[l];
								bool sameLayer;
								// An actor at its path end, or with m_immovable 1 or more, only
								// avoids members with an equal m_immovable. A walking actor avoids
								// members whose m_immovable is the same or higher.
								if (actorToDeflect.m_pathMover.AtPathEnd() != 0 || actorToDeflect.m_immovable >= 1)
								{
									sameLayer = actorToDeflect.m_immovable == other.m_immovable;
								}
								else
								{
									sameLayer = actorToDeflect.m_immovable <= other.m_immovable;
								}
								if (sameLayer)
								{
									distanceSquared = RxVector4.DistanceSquared3(awayV, other.GetPos());
									// A same-layer member within 156 units of the candidate
									// triggers another try, this time pushing away from that
									// member.
									if (j != l && distanceSquared < 156 * 156)
									{
										awayFrom = other.GetPos();
										fix_moving_together = true;
										break;
									}
								}
							}
						}
						// The target is stored relative to the actor's current position, so it
						// travels with the actor.
						RxVector4.Sub(actorToDeflect.m_targetOffset, awayV, actorToDeflect.GetPos());
					}
				}
			}
			Vector<RxEntity>.VectorEnumeratorStruct offsetIterator = Vector<RxEntity>.GetValueEnumerator(enemyList);
			while (offsetIterator.MoveNext())
			{
				enemy = (RxActorState)offsetIterator.Current;
				RxModel itemModel = enemy.m_itemModels.GetModel(0);
				if (itemModel != null)
				{
					RxVector4.Sub(awayV, enemy.m_targetOffset, enemy.m_currentOffset);
					distanceSquared = awayV.MagnitudeSquared3();
					// Each call moves the current offset at most 4 units toward the target. For
					// example, a gap of (6,0,8) has a squared length of 100, so it is scaled by
					// 4/10 to (2.4,0,3.2).
					if (distanceSquared > 16)
					{
						RxVector4.MulScalar(awayV, awayV, 4 / Math.sqrt(distanceSquared));
					}
					RxVector4.Add(enemy.m_currentOffset, enemy.m_currentOffset, awayV);

                    double metersLeft = 1;

                    double totalDist = enemy.m_pathMover.GetTotalDistance();
                    // GetDistanceTravelled is multiplied by the total, so it is used as a
                    // fraction. For example, a total of 400 at 0.75 leaves 100, which is under
                    // 160, giving a factor of 0.625. This shrinks the offset to zero at the path
                    // end.
                    double metersWalked = enemy.m_pathMover.GetDistanceTravelled() * totalDist;
                    double tempMetersLeft = totalDist - metersWalked;
                    if (tempMetersLeft < 160)
                    {
                        metersLeft = tempMetersLeft / 160;
                    }

					// Only x and z of the model move; y stays as set elsewhere.
					itemModel.x = enemy.GetPos().x + enemy.m_currentOffset.x * metersLeft;
					itemModel.z = enemy.GetPos().z + enemy.m_currentOffset.z * metersLeft;
				}
			}
			RxVector4.PoolFree(awayV);
			awayV = null;
			RxVector4.PoolFree(neighborsV);
			neighborsV = null;
		}
		public virtual bool IsStunned()
		{
			return !(m_knockSequence == null);
		}
		public virtual bool IsSilenced()
		{
			return m_silenceTimeRemaining > 0;
		}
		/// <summary>
		/// Only "leftHandItem" and "rightHandItem" map to a slot. Any other name leaves slot at -1
		/// and changes nothing.
		/// </summary>
		public virtual void setItemVisible(string slotName, bool visible)
		{
			if (m_itemModels != null)
			{
				int slot = -1;
				switch (slotName)
				{
				case "leftHandItem":
				{
					slot = m_leftHandSlot;
					break;
				}
				case "rightHandItem":
				{
					slot = m_rightHandSlot;
					break;
				}
				}
				if (slot != -1)
				{
					RxModel itemModel = m_itemModels.GetModel((uint)slot);
					if (itemModel != null && itemModel.mesh != null)
					{
						itemModel.mesh.visible = visible;
					}
				}
			}
		}
		/// <summary>
		/// Reports the mesh of model slot 0, and returns false when there are no models, no slot 0
		/// model or no mesh.
		/// </summary>
		public virtual bool isModelVisible()
		{
			bool ret = false;
			if (m_itemModels != null)
			{
				RxModel itemModel = m_itemModels.GetModel(0);
				if (itemModel != null && itemModel.mesh != null)
				{
					ret = itemModel.mesh.visible;
				}
			}
			return ret;
		}
		/// <summary>
		/// Hide requests are counted, so the model shows again only after as many shows as hides.
		/// For example, hide, hide, show leaves it hidden, and a further show reveals it. A show at
		/// count 0 does nothing.
		/// </summary>
		public virtual void setModelVisible(bool visible)
		{
			bool changeVisible = false;
			if (!visible)
			{
				changeVisible = ++m_hideModelCount == 1;
			}
			else if (m_hideModelCount > 0)
			{
				changeVisible = (m_hideModelCount = PSConverter.ToUInt(m_hideModelCount - 1)) == 0;
			}
			if (changeVisible)
			{
				// Runs only on an actual change, before the mesh flag is set.
				InvalidateContextualScript();
				if (m_itemModels != null)
				{
					RxModel itemModel = m_itemModels.GetModel(0);
					if (itemModel != null && itemModel.mesh != null)
					{
						itemModel.mesh.visible = visible;
					}
				}
			}
		}
		public override string GetDebugText()
		{
			string ret = string.Empty;
			{
				if (this is RxHero)
				{
					ret = ret + "Player: " + GetPlayerIndex() + "\n";
				}
			}
			ret = ret + m_character + "\n";
			ret = ret + "Spawner: " + m_spawnerName + "\n";
			ret = ret + "Number: " + m_creationID + "\n";
			ret = ret + "ActorId: " + RxSimulation.GetRxActorIdForActor(this) + "\n";
			ret = ret + "EntityId: " + GetEntityId() + "\n";
			ret = ret + "EntityType: " + GetEntityTypeName() + "\n";
			ret = ret + "Team: " + RxSimulation_ActorTeam.toString(m_team) + "\n";
			ret = ret + "Faction: " + m_faction + "\n";
			if (m_stateMachine != null && m_stateMachine.CurrentState != null)
			{
				ret = ret + "State: " + m_stateMachine.CurrentState.Name + "\n";
			}
			if (m_sequence != null)
			{
				ret = ret + "Ability: " + ((m_sequence.GetAbility() == null) ? "N/A" : m_sequence.GetAbility()) + "\n";
				ret = ret + "Sequence: " + ((m_sequence.currentSequence == null) ? "N/A" : m_sequence.currentSequence) + "\n";
			}
			ret = ret + "Anim: " + m_lastAnim.m_name + "\n";
			if (m_target != null)
			{
				ret = ret + "Target: " + RxSimulation.GetRxActorIdForActor(m_target) + " " + m_target.GetSpawnerName() + "\n";
			}
			else
			{
				ret += "Target: N/A\n";
			}
			if (m_simTarget != null)
			{
				ret = ret + "SimTarget: " + RxSimulation.GetRxActorIdForActor(m_simTarget) + " " + m_simTarget.GetSpawnerName() + "\n";
				var simDistanceToTarget = RxVector4.Distance3(GetPos(), m_simTargetPosition);
				// Rounds to one decimal through round(x*10)/10, so 12.345 gives 12.3. Health below
				// uses two decimals the same way.
				ret = ret + "SimDistToTarget: " + PSConverter.ImplicitToString(Math.round((simDistanceToTarget * 10)) / 10.0) + "\n";
			}
			else
			{
				ret += "SimTarget: N/A\n";
			}
			if (m_owner != null)
			{
				ret = ret + "Owner: " + RxSimulation.GetRxActorIdForActor(m_owner) + " " + m_owner.GetSpawnerName() + "\n";
			}
			RxVector4 pos = GetPosition();
			if (pos != null)
			{
				ret = ret + "Position: (" + PSConverter.ImplicitToString(Math.round((pos.x * 10)) / 10.0) + ", " + PSConverter.ImplicitToString(Math.round((pos.z * 10)) / 10.0) + ")\n";
			}
			ret = ret + "Rotation: " + PSConverter.ImplicitToString(Math.round((GetAngle() * 10)) / 10.0) + "\n";
			ret = ret + "Node: " + m_pathMover.GetClosestNode() + "\n";
			ret = ret + "Level: " + m_level + "\n";
			ret = ret + "Health: " + PSConverter.ImplicitToString(Math.round((m_health * 100)) / 100.0) + " / " + PSConverter.ImplicitToString(Math.round((m_healthMax * 100)) / 100.0) + "\n";
			if (m_serverDebugInfo != null)
			{
				// The server text follows the marker directly, with no newline between them.
				ret += "--Server--";
				ret += m_serverDebugInfo;
			}
			return ret;
		}
		/// <summary>
		/// Any ids still in the window that were not claimed since the last update are removed from
		/// the front. With queue [5,9,3] and one unclaimed slot, this leaves [9,3]. The window is
		/// then reset to one slot.
		/// </summary>
		public static void PathRequestUpdate()
		{
			if (s_requestQueue.length > s_requestsRemaining)
			{
				s_requestQueue.splice(0, (uint)s_requestsRemaining);
			}
			else
			{
				s_requestQueue.length = 0;
			}
			s_requestsRemaining = 1;
		}
		/// <summary>
		/// Appends an actor id to the queue once; an id already queued anywhere is not added again.
		/// </summary>
		public static void AddPathRequest(uint actorId)
		{
			for (int i = 0; i < (long)(ulong)s_requestQueue.length; i++)
			{
				if (PSBinaryOperation.EqualityObjUInt(s_requestQueue[i], actorId))
				{
					return;
				}
			}
			s_requestQueue.push(actorId);
		}
		/// <summary>
		/// Only the first s_requestsRemaining entries count. A match is removed and uses up a slot,
		/// so with [5,9,3] and one slot, only 5 succeeds this update.
		/// </summary>
		public static bool PathRequestReady(uint actorId)
		{
			for (int i = 0; i < s_requestsRemaining; i++)
			{
				if (PSBinaryOperation.EqualityObjUInt(s_requestQueue[i], actorId))
				{
					s_requestQueue.splice(i, 1);
					s_requestsRemaining--;
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Same window check as PathRequestReady, but it neither removes the entry nor uses up the
		/// slot.
		/// </summary>
		public static bool PathRequestPending(uint actorId)
		{
			for (int i = 0; i < s_requestsRemaining; i++)
			{
				if (PSBinaryOperation.EqualityObjUInt(s_requestQueue[i], actorId))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Returns false only when the name is in neither the ability-set table nor the switch
		/// table.
		/// </summary>
		private static bool AddAbilitySetAbilitiesByName(Array abilities, RxAssetCSV abilitySetTable, string abilitySet)
		{
			int col;
			int value = RxGlobalAssets.s_abilitySetCSV.GetRowNumberFromFirstColumnMapping(abilitySet);
			if (value == -1)
			{
				// A name found only in the switch table lists further set names in columns 1, 3, 5
				// and so on, up to the first null. Each one is looked up in the ability-set table
				// and added.
				int switchRow = RxGlobalAssets.s_abilitySwitchCSV.GetRowNumberFromFirstColumnMapping(abilitySet);
				if (switchRow != -1)
				{
					col = 1;
					abilitySet = null;
					do
					{
						abilitySet = RxGlobalAssets.s_abilitySwitchCSV.GetString(col, switchRow);
						if (abilitySet != null)
						{
							value = RxGlobalAssets.s_abilitySetCSV.GetRowNumberFromFirstColumnMapping(abilitySet);
							AddAbilitySetAbilitiesByRow(abilities, (RxAssetCSV)RxGlobalAssets.s_abilitySetCSV, value);
						}
						col += 2;
					}
					while (abilitySet != null);
				}
				else
				{
					return false;
				}
			}
			else
			{
				AddAbilitySetAbilitiesByRow(abilities, (RxAssetCSV)RxGlobalAssets.s_abilitySetCSV, value);
			}
			return true;
		}
		/// <summary>
		/// Reads the row's columns 1, 3, 5 and so on up to the first null string, so an empty cell
		/// ends the read.
		/// </summary>
		private static void AddAbilitySetAbilitiesByRow(Array abilities, RxAssetCSV abilitySetTable, int row)
		{
			int col = 1;
			string ability = null;
			do
			{
				ability = abilitySetTable.GetString(col, row);
				if (ability != null)
				{
					bool abilityExits = false;
					for (int i = 0; i < (long)(ulong)abilities.length; i++)
					{
						// Compares by string value; an ability already in the array is not added
						// again.
						if (PSConverter.ImplicitToString(abilities[i]) == ability)
						{
							abilityExits = true;
							break;
						}
					}
					if (abilityExits == false)
					{
						abilities.push(ability);
					}
				}
				col += 2;
			}
			while (ability != null);
			return;
		}
	}
}
