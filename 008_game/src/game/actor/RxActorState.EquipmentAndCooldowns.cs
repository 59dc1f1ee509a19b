/*
 * Picks the idle animation for an actor, turns the items in an equipment inventory into hand-held
 * part models and per-slot character meshes, and answers cooldown and availability queries for
 * abilities. UpdateEquipmentModels reads an inventory (this actor's own, or m_actorToMimic's) and
 * fills an eight-entry vector of part names and a per-slot map of model names. It pushes changed
 * models into m_itemModels and its parts assembler, sets the stance, and then either runs
 * AssembleParts or only fires the item-change callbacks. AssembleParts removes the old model from
 * the scene and reaches PrepareExistingModel either directly or as a callback, which re-adds the
 * model and rebinds the animation sequence. The cooldown helpers key m_coolDown and m_available by
 * skill name when the ability maps to a skill, and by the ability name otherwise.
 */
using System;
using PlayScript;
using PlayScript.BuiltIn;
using PlayScript.DynamicRuntime;
using _root;
using _AS3_RxActorState_288;
using engine.asset;
using engine.core;
using engine.math;
using game;
using game.actor;
using game.asset;
using game.graphics;
using game.inventory;
using game.network;
using game.scene;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.inventory;
using game.vanityskin;
using game.wings;

namespace game.actor
{
	public partial class RxActorState : RxActor
	{
		public virtual string GetIdleSequence()
		{
			// Only enemy entities can fall back to the non-combat idle; every other entity type
			// always plays m_idleSequenceName.
			if (this.GetEntityType() == RxEntityType.ENTITY_TYPE_ENEMY)
			{
				// An enemy that has a target, or whose m_type is 2, stays in its combat idle.
				if (this.m_target != null || this.m_type == 2)
				{
					return m_idleSequenceName;
				}
				else
				{
					// With no target, the nearest hero decides. The combat idle is kept only while
					// that hero is inside the aggro radius and its stat 345 is below 0.999. If
					// there is no hero at all, the actor uses the non-combat idle.
					RxActor nearestHero = RxSpawner.GetNearestHero(this.GetPos());
					if (nearestHero != null)
					{
						// Squared distance is compared with the squared radius, so no square root
						// is needed. For example, radius 10 gives 100, and a hero 8 units away
						// gives 64, which is 100 or less, so the combat idle plays.
						double dist = RxVector4.DistanceSquared3(this.GetPos(), nearestHero.GetPos());
						double aggroRadiusSq = m_aggroRadius * m_aggroRadius;
						if (dist <= aggroRadiusSq && nearestHero.GetStat(345) < 0.999)
						{
							return m_idleSequenceName;
						}
						return "seqNonCombatIdle";
					}
					return "seqNonCombatIdle";
				}
			}
			else
			{
				return m_idleSequenceName;
			}
		}

		/// <summary>
		/// The base version returns 0, so the type-1 branches in UpdateEquipmentModels run only
		/// where a subclass overrides this.
		/// </summary>
		public virtual int GetCharacterTypeForClass(uint playerClass)
		{
			return 0;
		}

		public virtual uint GetPlayerClass()
		{
			return 0;
		}

		/// <summary>
		/// For each spawner CSV column, "main" then "off", reads the item name mapped to
		/// m_spawnerName and equips a new record at the first equippable index for that name.
		/// </summary>
		protected virtual void InitializeEquipment()
		{
			RxAssetCSV spawnerCSV = RxMaster.GetSpawnerCSV();
			Vector<string> uiSlotNames = Vector_fn.Vector<string>(new string[] { "main", "off" });
			for (int ii = 0; ii < uiSlotNames.length; ++ii)
			{
				string itemName = spawnerCSV.GetMappedString(uiSlotNames[ii], m_spawnerName);
				// An empty or missing name skips the column. So does a null index list, leaving
				// that slot unequipped.
				Vector<int> indices = (itemName != null && itemName.Length > 0) ? RxEquipmentInventory.GetEquippableIndicesByItemName(itemName) : null;
				if (indices != null)
				{
					RxItemRecord itemRecord = new RxItemRecord();
					itemRecord.SetBaseDefinition(itemName);
					GetEquipmentInventory().SetItemAtIndex(itemRecord, indices[0]);
				}
			}
		}

		public virtual void AssembleParts()
		{
			if (this.m_itemModels == null)
			{
				// Avatars do not have an item models instance.
				return;
			}

			// Model 0 comes out of the scene before assembly. PrepareExistingModel then adds back
			// whatever model 0 is afterwards, so the scene never keeps a stale copy.
			RxModel oldModel = this.m_itemModels.GetModel(0);
			if (oldModel != null && this.m_scene != null)
			{
				this.m_scene.RemoveModel(oldModel);
			}

			// When the character is swapped, PrepareExistingModel runs at once with null, which it
			// ignores.
			if (IsCharacterSwapped())
			{
				// When character swapped, no need to assemble parts.		
				PrepareExistingModel(null);
			}
			else
			{
				// The assembler calls back when it is done. The callback reads GetModel(0) rather
				// than its argument.
				this.m_itemModels.AssembleParts(new RxCallback(new Action<RxModel>(PrepareExistingModel), null));
			}
		}

		private void PrepareExistingModel(RxModel _unused)
		{
			// Re-adds model 0 to the scene when both it and the scene exist, then binds the
			// animation sequence to it and runs the item-change callbacks.
			RxModel currentAdded = null;
			if (this.m_itemModels != null)
			{
				currentAdded = this.m_itemModels.GetModel(0);
			}
			if (currentAdded != null && this.m_scene != null)
			{
				this.m_scene.AddModel(currentAdded);
			}

			// This still runs when currentAdded is null, so the animation sequence can be bound to
			// no model.
			this.m_animSequence.SetAnimModel(currentAdded, m_animSuite);
			this.m_animSequence.SetTrackedObject(currentAdded);
			this.ExecuteItemChangeCallbacks();
		}

		protected virtual void UpdateEquipmentModels(bool forceAssembleParts=false)
		{
			// A fixed-length vector of 8 part model names. Entry 0 is never loaded, entries 1 to 4
			// receive hand items, entry 6 the cape and entry 7 wings.
			Vector<string> partNames = new Vector<string>(8, true);
			string handType = null;
			string handTypeOff = null;

			// Keyed by character slot name. A key holding null clears that slot explicitly, while
			// a missing key later falls back to the base character mesh.
			dynamic slotItems = Object_fn.Object();
			string modelColumn = GetItemCSVModelColumn();
			string finalItemUrl;
			RxAssetCSV assetCsv = RxGlobalAssets.s_itemCSV;
			RxEquipmentInventory inv = GetEquipmentInventory();
			int actorToMimicPlayerIndex = -1;

			// check if this actor should mimic the item models of another actor
			if (m_actorToMimic != null)
			{
				// When mimicking, the model column, inventory and player index come from the other
				// actor. Gender checks and the scene still use this actor.
				modelColumn = m_actorToMimic.GetItemCSVModelColumn();
				inv = m_actorToMimic.GetEquipmentInventory();
				actorToMimicPlayerIndex = m_actorToMimic.GetPlayerIndex();
			}

			// Right hand: the item at index 22 is preferred when its model is visible, otherwise
			// the item at index 1. When neither exists, m_rightHandItem and m_rightHandSlot keep
			// their previous values.
			RxItemRecord itemA = inv.GetItemAtIndex(1);
			RxItemRecord itemB = inv.GetItemAtIndex(22);

			if (itemB != null && itemB.IsModelVisible())
			{

				m_rightHandItem = itemB.GetBaseDefinition();
				if (m_rightHandItem != null)
				{
					// The index-22 item is matched against "clothing_bow" and the index-1 item
					// against "bow". A bow goes to entry 1 and anything else to entry 2.
					handType = assetCsv.GetMappedString("type", m_rightHandItem);
					if (handType == "clothing_bow")
					{
						m_rightHandSlot = 1;
					}
					else
					{
						m_rightHandSlot = 2;
					}
					partNames[m_rightHandSlot] = assetCsv.GetMappedString(modelColumn, m_rightHandItem);
				}
				else
				{
					// A record without a base definition leaves m_rightHandItem null and handType
					// null, and only logs the error.
					RxLog.Error("missing bound item", Object_fn.Object(new string[] { "hand", "isClothing", "spawnerName", "actorClass" }, new object[] { "primary", true, m_spawnerName, m_class }));
				}
			}
			else if (itemA != null)
			{
				m_rightHandItem = itemA.GetBaseDefinition();
				if (m_rightHandItem != null)
				{
					handType = assetCsv.GetMappedString("type", m_rightHandItem);
					if (handType == "bow")
					{
						m_rightHandSlot = 1;
					}
					else
					{
						m_rightHandSlot = 2;
					}
					partNames[m_rightHandSlot] = assetCsv.GetMappedString(modelColumn, m_rightHandItem);
				}
				else
				{
					RxLog.Error("missing bound item", Object_fn.Object(new string[] { "hand", "isClothing", "spawnerName", "actorClass" }, new object[] { "primary", false, m_spawnerName, m_class }));
				}

			}
			// Left hand follows the same rule with indices 23 and 0. A shield goes to entry 3, a
			// quiver to 4, and anything else to 1. The left hand is written after the right, so a
			// bow in entry 1 is overwritten by a default-typed off-hand item.
			itemA = inv.GetItemAtIndex(0);
			itemB = inv.GetItemAtIndex(23);

			if (itemB != null && itemB.IsModelVisible())
			{
				m_leftHandItem = itemB.GetBaseDefinition();
				if (m_leftHandItem != null)
				{
					handTypeOff = assetCsv.GetMappedString("type", m_leftHandItem);
					switch (handTypeOff)
					{
						case "clothing_shield":
							m_leftHandSlot = 3;
							break;
						case "clothing_quiver":
							m_leftHandSlot = 4;

							break;
						default:
							m_leftHandSlot = 1;
							break;
					}
					partNames[m_leftHandSlot] = assetCsv.GetMappedString(modelColumn, m_leftHandItem);
				}
				else
				{
					RxLog.Error("missing bound item", Object_fn.Object(new string[] { "hand", "isClothing", "spawnerName", "actorClass" }, new object[] { "secondary", true, m_spawnerName, m_class }));
				}
			}
			else if (itemA != null)
			{
				m_leftHandItem = itemA.GetBaseDefinition();
				if (m_leftHandItem != null)
				{
					handTypeOff = assetCsv.GetMappedString("type", m_leftHandItem);
					switch (handTypeOff)
					{
						case "shield":
							m_leftHandSlot = 3;
							break;
						case "quiver":
							m_leftHandSlot = 4;
							break;
						default:
							m_leftHandSlot = 1;
							break;
					}
					partNames[m_leftHandSlot] = assetCsv.GetMappedString(modelColumn, m_leftHandItem);
				}
				else
				{
					RxLog.Error("missing bound item", Object_fn.Object(new string[] { "hand", "isClothing", "spawnerName", "actorClass" }, new object[] { "secondary", false, m_spawnerName, m_class }));
				}

			}

			itemA = null;
			// The cape comes only from index 21, only when its model is visible, and goes to entry
			// 6.
			itemB = inv.GetItemAtIndex(21);
			if (itemB != null && itemB.IsModelVisible())
			{
				string capeItem = itemB.GetBaseDefinition();
				if (capeItem != null)
				{
					partNames[6] = assetCsv.GetMappedString(modelColumn, capeItem);
				}

			}

			string vanitySkinUrl = null;
			// The vanity skin belongs to the mimicked player when there is one.
			if (actorToMimicPlayerIndex != -1)
			{
				vanitySkinUrl = RxVanitySkinManager.GetActiveVanitySkinModel(actorToMimicPlayerIndex);
			}
			else
			{
				vanitySkinUrl = RxVanitySkinManager.GetActiveVanitySkinModel(GetPlayerIndex());
			}

			// ii is both the inventory index and the position in
			// s_inventoryLocationToCharacterPartSlot, so the table's order must match the
			// inventory locations. Null entries are skipped.
			for (int ii = 0; ii < s_inventoryLocationToCharacterPartSlot.length; ++ii)
			{
				var slotName = s_inventoryLocationToCharacterPartSlot[ii] as string;
				if (slotName == null)
				{
					continue;
				}
				// With a vanity skin, only the first character slot name receives the skin URL.
				// Every other slot gets an explicit null, which clears it rather than restoring
				// the base mesh.
				if (vanitySkinUrl != null && vanitySkinUrl.Length > 0)
				{
					// A vanity skin that isn't a skin implies there is no item that should appear. Explicitly clear out the item for this slot.
					// NOTE: If we ever support "just skins and nothing else", this should change to assume no skin for each slot.
					slotItems[slotName] = slotName == RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES[0] ? vanitySkinUrl : null;
					continue;
				}

				// Slots outside the chain below keep this default but leave itemB null, so only
				// the itemA check can fill them.
				string itemSuffix = "clothing_shoulders";
				itemA = inv.GetItemAtIndex(ii);
				itemB = null;


				// When an item is added to an equipment slot it is placed into both the
				// clothing slot and the combat slot (e.g. clothing_body and body_left)...
				// because the different game states (loading, combat, etc.) use different
				// inventory slots. However if one is swapped out that determined through
				// the clothing slot first.

				// We want the clothing slot item if it exists. Otherwise fallback
				// to the combat slot.

				if (slotName == "shoulders")
				{
					itemB = inv.GetItemAtIndex(16);
					itemSuffix = "clothing_shoulders";
				}
				else if (slotName == "feet")
				{
					itemB = inv.GetItemAtIndex(18);
					itemSuffix = "clothing_boots";
				}
				else if (slotName == "body")
				{
					itemB = inv.GetItemAtIndex(17);
					if (this.GetCharacterTypeForClass(this.GetPlayerClass()) == 1)
					{
						// For a type-1 character the body slot always uses a "default_female_body"
						// record, whatever is at index 17.
						itemB = RxItemRecord.CreateFromObject("default_female_body");
					}
					itemSuffix = "clothing_chest";
				}
				else if (slotName == "head")
				{
					itemB = inv.GetItemAtIndex(15);
					itemSuffix = "clothing_helm";
				}
				else if (slotName == "hands")
				{
					itemB = inv.GetItemAtIndex(19);
					itemSuffix = "clothing_gloves";
				}
				else if (slotName == "cape")
				{
					itemB = inv.GetItemAtIndex(20);
					itemSuffix = "clothing_cape";
				}
				// The clothing item wins only when visible and its CSV type equals the expected
				// clothing type. The other item is used only when its type equals the slot name
				// itself. If neither passes, no key is set and the base mesh is used.
				if (itemB != null && itemB.GetBaseDefinition() != null && itemB.IsModelVisible() && assetCsv.GetMappedString("type", itemB.GetBaseDefinition()) == itemSuffix)
				{
					slotItems[slotName] = assetCsv.GetMappedString(modelColumn, itemB.GetBaseDefinition());
				}
				else if (itemA != null && itemA.GetBaseDefinition() != null && assetCsv.GetMappedString("type", itemA.GetBaseDefinition()) == slotName)
				{
					slotItems[slotName] = assetCsv.GetMappedString(modelColumn, itemA.GetBaseDefinition());
				}
			}

			// Wings are added unless the active vanity skin is listed in the
			// "skins_overriding_wings_list" launch parameter.
			if (vanitySkinUrl == null || RxLaunchParameters.GetVectorOfString("skins_overriding_wings_list").indexOf(vanitySkinUrl) == -1)
			{
				string wingSkinUrl = null;
				if (actorToMimicPlayerIndex != -1)
				{
					wingSkinUrl = RxWingManager.instance.GetActiveWingModel(actorToMimicPlayerIndex, m_actorToMimic.GetClass());
				}
				else
				{
					wingSkinUrl = RxWingManager.instance.GetActiveWingModel(GetPlayerIndex(), this.GetClass());
				}

				// With no wing model, entry 7 stays null and the wing part is cleared below.
				if (wingSkinUrl != null)
				{
					partNames[7] = wingSkinUrl;
				}
			}


			// A changed slot mesh needs a full AssembleParts. A changed attachment model only
			// needs the item-change callbacks.
			bool wasTexturePartUpdated = false;
			bool wasModelPartUpdated = false;
			RxAssetManager assetManager = RxMain.instance.GetAssetManagerCurrentMap();

			if (m_itemModels != null)
			{
				for (int ii = 0; ii < partNames.length; ++ii)
				{
					if (ii == 0)
					{
						// The first model is the actor model itself; it is not loaded here.
						continue;
					}
					string itemName = partNames[ii];
					RxModel model = null;
					if (itemName != null)
					{

						// While the character swap hides attachments, model stays null, so every
						// attachment entry is cleared.
						if ( !this.IsCharacterSwapHidingAttachments() )
						{
							RxAssetModel itemModel;

							finalItemUrl = RxItemPackageAsset.GetItemModelUrl(itemName);
							itemModel = assetManager.LoadAsset(typeof(RxAssetModel), finalItemUrl, 3, false, "worldobject") as RxAssetModel;
							// A model that is not ready leaves the entry null for now. When it
							// becomes ready it sets m_refreshEquipmentModels.
							if (itemModel.IsReady())
							{
								model = itemModel.GetInstance();
							}
							else
							{
								itemModel.OnReady(new Action(delegate () { this.m_refreshEquipmentModels = true; }));
							}
						}

					}
					// SetModel runs only on a change, so unchanged parts do not mark the models as
					// updated.
					if (this.m_itemModels.GetModel((uint)ii) != model)
					{
						wasModelPartUpdated = true;
						this.m_itemModels.SetModel((uint)ii, model);
					}
				}


				// Without an assembler, only attachment models are handled and no slot meshes
				// change.
				RxCharacterPartsAssembler assembler = this.m_itemModels.GetPartsAssembler();
				if (assembler != null)
				{
					//store base character models in our map
					if (m_baseCharPartSlotToModelUrlMap == null)
					{
						// Built once from the assembler's base priority definitions and then
						// reused on every later call. Slots without a base mesh URL get no entry.
						m_baseCharPartSlotToModelUrlMap = Object_fn.Object();
						foreach (string slot in s_inventoryLocationToCharacterPartSlot)
						{
							var curBaseSlotDef = assembler.GetBasePrioritySlotDefinition(slot);
							var baseModelUrl = curBaseSlotDef != null ? curBaseSlotDef.GetMeshURL() : null;
							if (baseModelUrl != null)
							{
								m_baseCharPartSlotToModelUrlMap[slot] = baseModelUrl;
							}
						}
					}

					//special case to check character gender for face/hair swap
					if (GetCharacterTypeForClass(GetPlayerClass()) == 1)
					{
						// Type-1 actors take the female face and hair base meshes, and the base
						// hands URL has its class token swapped, e.g. "knightm" becomes "knightf".
						m_baseCharPartSlotToModelUrlMap["face"] = "items/c_hero_female_face_m01_face_base/c_hero_female_face_m01_face_base.rum";
						m_baseCharPartSlotToModelUrlMap["head"] = "items/c_hero_female_hair_m01_head_base/c_hero_female_hair_m01_head_base.rum";

						//male gloves to female gloves
						string gloveUrl = m_baseCharPartSlotToModelUrlMap["hands"];
						if (_root.String.indexOf(gloveUrl, "archerm", 0) >= 0)
						{
							m_baseCharPartSlotToModelUrlMap["hands"] = _root.String.replace(gloveUrl, "archerm", "archerf");
							gloveUrl = m_baseCharPartSlotToModelUrlMap["hands"];
							m_baseCharPartSlotToModelUrlMap["hands"] = _root.String.replace(gloveUrl, "archerm", "archerf");
						}
						else if (_root.String.indexOf(gloveUrl, "knightm", 0) >= 0)
						{
							m_baseCharPartSlotToModelUrlMap["hands"] = _root.String.replace(gloveUrl, "knightm", "knightf");
							gloveUrl = m_baseCharPartSlotToModelUrlMap["hands"];
							m_baseCharPartSlotToModelUrlMap["hands"] = _root.String.replace(gloveUrl, "knightm", "knightf");
						}
						else if (_root.String.indexOf(gloveUrl, "wizardm", 0) >= 0)
						{
							m_baseCharPartSlotToModelUrlMap["hands"] = _root.String.replace(gloveUrl, "wizardm", "wizardf");
							gloveUrl = m_baseCharPartSlotToModelUrlMap["hands"];
							m_baseCharPartSlotToModelUrlMap["hands"] = _root.String.replace(gloveUrl, "wizardm", "wizardf");
						}

					}
					else
					{
						//female face to male face
						if (m_baseCharPartSlotToModelUrlMap["face"] == "items/c_hero_female_face_m01_face_base/c_hero_female_face_m01_face_base.rum")
						{
							m_baseCharPartSlotToModelUrlMap["face"] = "items/c_hero_male_face_m01_face_base/c_hero_male_face_m01_face_base.rum";
							m_baseCharPartSlotToModelUrlMap["head"] = "items/c_hero_male_hair_m01_head_base/c_hero_male_hair_m01_head_base.rum";

							//female gloves to male gloves
							string gloveUrl = m_baseCharPartSlotToModelUrlMap["hands"];
							if (_root.String.indexOf(gloveUrl, "archerf", 0) >= 0)
							{
								m_baseCharPartSlotToModelUrlMap["hands"] = _root.String.replace(gloveUrl, "archerf", "archerm");
								gloveUrl = m_baseCharPartSlotToModelUrlMap["hands"];
								m_baseCharPartSlotToModelUrlMap["hands"] = _root.String.replace(gloveUrl, "archerf", "archerm");
							}
							else if (_root.String.indexOf(gloveUrl, "knightf", 0) >= 0)
							{
								m_baseCharPartSlotToModelUrlMap["hands"] = _root.String.replace(gloveUrl, "knightf", "knightm");
								gloveUrl = m_baseCharPartSlotToModelUrlMap["hands"];
								m_baseCharPartSlotToModelUrlMap["hands"] = _root.String.replace(gloveUrl, "knightf", "knightm");
							}
							else if (_root.String.indexOf(gloveUrl, "wizardf", 0) >= 0)
							{
								m_baseCharPartSlotToModelUrlMap["hands"] = _root.String.replace(gloveUrl, "wizardf", "wizardm");
								gloveUrl = m_baseCharPartSlotToModelUrlMap["hands"];
								m_baseCharPartSlotToModelUrlMap["hands"] = _root.String.replace(gloveUrl, "wizardf", "wizardm");
							}

						}
					}

					// A pooled white colour is shared by every slot definition created in the
					// loop. It must go back to the pool once the loop ends.
					RxVector4 colorVec = RxVector4.PoolAlloc();
					colorVec.x = 1.0f;
					colorVec.y = 1.0f;
					colorVec.z = 1.0f;
					colorVec.w = 1.0f;
					// Loop through the locations on the inventory.
					foreach (string slot in s_inventoryLocationToCharacterPartSlot)
					{
						// Only slots whose current mesh URL differs from the wanted URL are
						// touched.
						var existingAssemSlotDef = assembler.GetCurrentSlotDefinition(slot);
						var existingModelUrl = existingAssemSlotDef != null ? existingAssemSlotDef.GetMeshURL() : null;
						string loadUrl;
						//If slotItems does have attachments, we need meshes otherwise the attachment will appear unequipped.
						if (slotItems.hasOwnProperty(slot))
						{
							loadUrl = slotItems[slot];
							if (!string.IsNullOrEmpty(loadUrl))
							{
								//special case to swap between male/female gloves
								if (slot == "hands")
								{
									// The hands model is switched between the male and female
									// variant by class token, matching the character type.
									if (this.GetCharacterTypeForClass(this.GetPlayerClass()) == 1)
									{
										if (_root.String.indexOf(loadUrl, "archerm", 0) >= 0)
											loadUrl = _root.String.replace(loadUrl, "archerm", "archerf");
										else if (_root.String.indexOf(loadUrl, "knightm", 0) >= 0)
											loadUrl = _root.String.replace(loadUrl, "knightm", "knightf");
										else if (_root.String.indexOf(loadUrl, "wizardm", 0) >= 0)
											loadUrl = _root.String.replace(loadUrl, "wizardm", "wizardf");
									}
									else
									{
										if (_root.String.indexOf(loadUrl, "archerf", 0) >= 0)
											loadUrl = _root.String.replace(loadUrl, "archerf", "archerm");
										else if (_root.String.indexOf(loadUrl, "knightf", 0) >= 0)
											loadUrl = _root.String.replace(loadUrl, "knightf", "knightm");
										else if (_root.String.indexOf(loadUrl, "wizardf", 0) >= 0)
											loadUrl = _root.String.replace(loadUrl, "wizardf", "wizardm");
									}
								}
								// Only item model names go through GetItemModelUrl. Base map URLs
								// are used as stored.
								loadUrl = RxItemPackageAsset.GetItemModelUrl(loadUrl);
							}
						}
						else
						{
							//since no attachment is in the slot, we want to grab the base character mesh
							loadUrl = m_baseCharPartSlotToModelUrlMap[slot];
						}

						if (existingModelUrl != loadUrl)
						{
							wasTexturePartUpdated = true;
							if (loadUrl != null && loadUrl.Length > 0)
							{
								RxAssetModel itemModel = assetManager.LoadAsset(typeof(RxAssetModel), loadUrl, 3, false, "worldobject") as RxAssetModel;
								int slotId = RxCharacterSlotDefinition.GetSlotID(slot);
								if (slotId >= 0)
								{
									// Definitions are set with 0 normally, or with 3 and true
									// while a vanity skin is active.
									assembler.SetSlotDefinition(new RxCharacterSlotDefinition((uint)slotId, loadUrl, null, colorVec), vanitySkinUrl == null ? 0 : 3, vanitySkinUrl != null);
								}
								else
								{
									// An unknown slot name logs a warning and leaves the slot as
									// it is.
									RxLog.Warning("Invalid slotName", Object_fn.Object(new string[] { "spawnerName", "slotName" }, new object[] { m_spawnerName, slot }));
								}
							}
							else
							{
								// An empty or null URL clears the slot at the same level used for
								// setting.
								assembler.ClearSlotDefinition(slot, vanitySkinUrl == null ? 0 : 3);
							}
						}
					}
					if (vanitySkinUrl == null)
					{
						// Without a vanity skin, all definitions at level 3 are removed, so a
						// previous skin's slots do not linger.
						assembler.ClearSlotDefinitions(3);
					}

					RxVector4.PoolFree(colorVec);
					colorVec = null;
				} // else some actors have no slot definitions e.g. base
			}


			// The checks run in order: a bow beats a flag, and a flag beats a staff. Dual wield
			// needs both hand types to be melee according to IsMeleeWeapon.
			string type = "normal";
			if (handType == "bow" || handType == "clothing_bow")
			{
				type = "archer";
			}
			else if (handTypeOff == "flag")
			{
				type = "flagbearer";
			}
			else if (handType == "staff" || handType == "clothing_staff")
			{
				type = "caster";
			}
			else if (handType != null && handTypeOff != null && IsMeleeWeapon(handType) && IsMeleeWeapon(handTypeOff))
			{
				type = "dualwield";
			}

			SetStanceName(type);
			SetBasicAbility();

			if (wasTexturePartUpdated || forceAssembleParts)
			{
				AssembleParts();
			}
			else if (wasModelPartUpdated)
			{
				ExecuteItemChangeCallbacks();
			}
			RxActorViewer actorViewer;
			// If the inventory dialog is open, its hero viewer refreshes clothing visibility after
			// each update.
			var inventoryPanel = Rx3DDialogManager.instance.GetDialogByName("inventory") as RxInventoryPanel;
			if (inventoryPanel != null)
			{
				actorViewer = inventoryPanel.actorHeroViewer;
				if (actorViewer != null)
				{
					actorViewer.RefreshClothingVisibility();
				}
			}

		}

		private void OnEquippedItemLoaded()
		{
			// Only forwards to RefreshEquipmentModels.
			RefreshEquipmentModels();
		}

		public virtual void RefreshEquipmentModels()
		{
			// This only sets the flag. No models are rebuilt here.
			this.m_refreshEquipmentModels = true;
		}

		/** @return RxEquipmentInventory  */
		public override RxEquipmentInventory GetEquipmentInventory()
		{
			// Created lazily with -1 on first use. Every later call returns the same instance.
			if (this.m_npcEquipmentInventory == null)
			{
				this.m_npcEquipmentInventory = new RxEquipmentInventory(-1);
			}
			return this.m_npcEquipmentInventory;
		}

		protected virtual bool CanUseSpecialAbility(int abilityPackage)
		{
			// Returns false for package -1, when m_specialAbility is null, or when its entry is
			// not a string. Otherwise it returns true when no cooldown record exists or the
			// remaining time is 0 or less.
			bool canUse = false;
			if (abilityPackage != -1)
			{
				string ability = null;
				if (m_specialAbility != null)
					ability = m_specialAbility[abilityPackage] as string;

				if (ability != null)
				{
					var cooldownName = GetCooldownNameForAbility(ability);
					if (!this.m_coolDown.hasOwnProperty(cooldownName) || ((dynamic)this.m_coolDown)[cooldownName].m_timeRemaining <= 0.0)
					{
						canUse = true;
					}
				}
			}

			return canUse;
		}

		protected static string GetCooldownNameForAbility(string abilityName)
		{
			// Abilities that map to the same skill share a cooldown key. An ability with no
			// mapping uses its own name, and null stays null.
			var skillName = abilityName != null ? RxAbilities.AbilityNameToSkillName(abilityName) : null;
			return skillName != null ? skillName : abilityName;
		}

		/** @param {String} abilityName (raid name) */
		public virtual double GetRemainingCooldown(string abilityName)
		{
			if (abilityName == null)
			{
				// Null yields -1. An unknown ability gets a zero cooldown record on first query,
				// so later lookups find it.
				return -1.0;
			}
			double retVal = 0;
			var cooldownName = GetCooldownNameForAbility(abilityName);
			if (this.m_coolDown.hasOwnProperty(cooldownName))
			{
				retVal = ((dynamic)this.m_coolDown)[cooldownName].m_timeRemaining;
			}
			else
			{
				((dynamic)m_coolDown)[cooldownName] = new CooldownRecord(0, true, 0);
			}
			return retVal;
		}

		/** @param {String} abilityName (raid name) */
		public virtual bool GetAndResetAbilityFailureFlag(string abilityName)
		{
			if (abilityName == null)
			{
				return false;
			}
			// Reads the cancellation flag and clears it, so each cancellation is reported only
			// once.
			var cooldownName = GetCooldownNameForAbility(abilityName);
			if (this.m_coolDown.hasOwnProperty(cooldownName))
			{
				var retVal = ((CooldownRecord)(((dynamic)this.m_coolDown)[cooldownName])).m_wasCancelled;
				((CooldownRecord)(((dynamic)this.m_coolDown)[cooldownName])).m_wasCancelled = false;
				return retVal;
			}
			return false;
		}

		public virtual bool NeedToCheckAvailable(string abilityName)
		{
			// The base version returns false, so AbilityIsAvailable returns true and
			// AbilityTimeRemaining returns 0 unless a subclass overrides this.
			return false;
		}


		/** @param {String} abilityName (raw name) */
		public virtual bool AbilityIsAvailable(string abilityName)
		{
			if (abilityName == null)
			{
				return false;
			}

			if (!NeedToCheckAvailable(abilityName))
			{
				return true;
			}

			// When checking is needed, the ability is available only while its m_available entry
			// is above 0. A missing entry means unavailable.
			var cooldownName = GetCooldownNameForAbility(abilityName);
			return (this.m_available.hasOwnProperty(cooldownName) && ((dynamic)this.m_available)[cooldownName] > 0);
		}

		/** @param {String} abilityName (raw name) */
		public virtual double AbilityTimeRemaining(string abilityName)
		{
			if (abilityName == null || !NeedToCheckAvailable(abilityName))
			{
				return 0;
			}

			// Returns the m_available entry for the ability, or 0 when there is none.
			var cooldownName = GetCooldownNameForAbility(abilityName);
			return this.m_available.hasOwnProperty(cooldownName) ? ((dynamic)this.m_available)[cooldownName] : 0;
		}
	}
}
