/*
 * Builds one character model from per-slot parts by picking, for each slot name, the definition in
 * the highest priority layer that has one. Callers first set a skeleton name, animation names and
 * slot definitions, then call Assemble, which queues mesh, texture and skeleton loads in an asset
 * group. When that group is ready, PostLoadModel merges every part's sub-geometry into one mesh,
 * gives each sub-mesh its own material and fires the model callback. It then starts
 * LoadAnimations, whose group leads to PostLoadAnimations, SetupAnimations and the animation
 * callback. The layers live in m_prioritizedSlotMapping, and the m_prioritizedClearSlots bitmask
 * lets the layer that defines the first slot name hide every other slot.
 */
using System;
using PlayScript;
using _root;

namespace game.actor
{
public                 	class RxCharacterPartsAssembler : _root.Object

{
         	
		/// <summary>
		/// Starts with no skeleton name, empty vectors and no model; m_prioritizedClearSlots keeps
		/// its default of 0, so no layer clears slots.
		/// </summary>
		public RxCharacterPartsAssembler (RxCharacterPartsTable partsTable, engine.asset.RxAssetManager assetManager)
	{
		m_partsTable = partsTable;
		m_assetManager = assetManager;
		m_skeletonName = string.Empty;
		m_skeleton = null;
		m_animationNames = new _root.Vector<string>(0u, false);
		m_animations = new _root.Vector<game.asset.RxAssetModel>(0u, false);
		m_prioritizedSlotMapping = new _root.Vector<object>(0u, false);
		m_model = null;
		m_ownsModel = false;
		m_modelLoadedCallback = null;
		m_animsLoadedCallback = null;
		m_modelGroup = null;
		m_animGroup = null;
		m_bodyModel = null;
		m_skeletonAnimState = null;
	}
		           
		/// <summary>
		/// Skeleton, animation assets, model, callbacks and groups are shared by reference. Only
		/// the per-priority mapping objects are rebuilt, so adding or removing definitions on the
		/// copy leaves the original's layers alone, though both refer to the same definition
		/// objects. m_bodyModel and m_skeletonAnimState keep the constructor's null.
		/// </summary>
		public virtual  RxCharacterPartsAssembler Clone ()
	{
		RxCharacterPartsAssembler copy = new RxCharacterPartsAssembler(m_partsTable, m_assetManager);
		copy.m_skeletonName = m_skeletonName;
		copy.m_skeleton = m_skeleton;
		
		foreach (string animationName in m_animationNames) {
			copy.m_animationNames.push(animationName);
		}
		
		foreach (game.asset.RxAssetModel animation in m_animations) {
			copy.m_animations.push(animation);
		}
		
		// Pre-sizes the vector to the source length, then each entry is replaced by a new dynamic
		// object whose keys are copied one by one from the source layer.
		copy.m_prioritizedSlotMapping = new _root.Vector<object>(m_prioritizedSlotMapping.length, false);
		for (int priority = 0; priority < m_prioritizedSlotMapping.length; priority++) {
			copy.m_prioritizedSlotMapping[priority] = _root.Object_fn.Object();
			object source = m_prioritizedSlotMapping[priority];
			object target = copy.m_prioritizedSlotMapping[priority];
			System.Collections.IEnumerator keys = PlayScript.Dynamic.GetKeyEnumerator(source);
			while (keys.MoveNext()) {
				string key = PlayScript.DynamicRuntime.PSConverter.ToString(keys.Current);
				s_setIndex.SetIndexToObject(target, key, (object)s_getIndex.GetIndexToUntyped(source, key));
			}
		}
		
		copy.m_prioritizedClearSlots = m_prioritizedClearSlots;
		copy.m_model = m_model;
		// The copy never owns the model, so only the instance that created it will delete it in
		// Delete or SetModel.
		copy.m_ownsModel = false;
		copy.m_modelLoadedCallback = m_modelLoadedCallback;
		copy.m_animsLoadedCallback = m_animsLoadedCallback;
		copy.m_modelGroup = m_modelGroup;
		copy.m_animGroup = m_animGroup;
		return copy;
	}
		
		/// <summary>
		/// Drops every reference and deletes the model only when this instance created it; the
		/// vectors become null, so other methods would fail if called afterwards.
		/// </summary>
		public virtual  void Delete ()
	{
		m_partsTable = null;
		m_assetManager = null;
		m_skeletonName = null;
		m_skeleton = null;
		m_animationNames = null;
		m_animations = null;
		m_prioritizedSlotMapping = null;
		if (m_model != null) {
			if (m_ownsModel) {
				m_model.Delete();
				m_ownsModel = false;
			}
			m_model = null;
		}
		m_modelLoadedCallback = null;
		m_animsLoadedCallback = null;
		m_modelGroup = null;
		m_animGroup = null;
		m_bodyModel = null;
		m_skeletonAnimState = null;
	}
		
		/// <summary>
		/// A model passed in is never owned. The current model is deleted only if this instance
		/// created it; passing the same model again returns early so it is not deleted. After
		/// passing null, PostLoadModel creates and owns a new model.
		/// </summary>
		public virtual  void SetModel (game.graphics.RxModel model)
	{
		if (m_model == model) {
			return;
		}
		if (m_model != null && m_ownsModel) {
			m_model.Delete();
		}
		m_model = model;
		m_ownsModel = false;
	}
		
		/// <summary>
		/// Clearing the cached skeleton makes the next Assemble look it up again through the parts
		/// table under the new name.
		/// </summary>
		public virtual  void SetSkeletonName (string name)
	{
		m_skeletonName = name;
		m_skeleton = null;
	}
		
		/// <summary>
		/// Names are turned into URLs by the parts table only in LoadAnimations, which loads them
		/// in push order.
		/// </summary>
		public virtual  void AddAnimationName (string name)
	{
		m_animationNames.push(name);
	}
		
		/// <summary>
		/// Truncates both vectors together so that index i of m_animations keeps matching name i.
		/// </summary>
		public virtual  void ClearAnimations ()
	{
		m_animationNames.length = 0u;
		m_animations.length = 0u;
	}
		
		/// <summary>
		/// Rejects a negative priority, a null definition and a slot with no name or an empty one.
		/// Missing layers are created as empty objects, so SetSlotDefinition at priority 2 on an
		/// empty vector pushes three objects and indexes 0 to 2 exist.
		/// </summary>
		public virtual  bool SetSlotDefinition (RxCharacterSlotDefinition slotDef, int priority, bool clearSlots)
	{
		if (priority < 0) {
			engine.core.RxLog.Error("Part swap has invalid priority", null);
			return false;
		}
		if (slotDef == null) {
			return false;
		}
		string slotName = RxCharacterSlotDefinition.GetSlotName(slotDef.GetSlot());
		if (slotName == null) {
			return false;
		}
		if (slotName.Length == 0) {
			return false;
		}
		if (priority >= m_prioritizedSlotMapping.length) {
			for (int i = (int)m_prioritizedSlotMapping.length; i < priority + 1; i++) {
				m_prioritizedSlotMapping.push((object)_root.Object_fn.Object());
			}
		}
		// Sets or clears bit number priority in the mask; setting it also empties that layer, so
		// the new definition becomes its only entry.
		if (clearSlots) {
			m_prioritizedClearSlots |= 1 << priority;
			ClearSlotDefinitions(priority);
		} else {
			m_prioritizedClearSlots &= ~(1 << priority);
		}
		// Stored under the slot name, so a later definition for the same slot and priority
		// replaces the earlier one.
		s_setIndex.SetIndexToReference<RxCharacterSlotDefinition>(m_prioritizedSlotMapping[priority], slotName, slotDef);
		return true;
	}
		
		/// <summary>
		/// Returns true whenever the name is a known slot and the layer exists, even if nothing was
		/// stored under that name.
		/// </summary>
		public virtual  bool ClearSlotDefinition (string slotName, int priority)
	{
		if (RxCharacterSlotDefinition.GetSlotID(slotName) < 0) {
			return false;
		}
		if (priority < 0) {
			engine.core.RxLog.Error("ClearSlotDefinition has invalid priority", null);
			return false;
		}
		if (priority >= m_prioritizedSlotMapping.length) {
			return false;
		}
		object mapping = m_prioritizedSlotMapping[priority];
		PlayScript.Support.Delete(mapping, (object)slotName);
		return true;
	}
		
		/// <summary>
		/// Replaces the layer with a fresh empty object instead of removing it, so the priority
		/// indexes of higher layers do not shift; an index past the end is ignored.
		/// </summary>
		public virtual  void ClearSlotDefinitions (int priority)
	{
		if (priority < 0) {
			engine.core.RxLog.Error("ClearSlotDefinitions has invalid priority", null);
			return;
		}
		if (priority < m_prioritizedSlotMapping.length) {
			m_prioritizedSlotMapping[priority] = _root.Object_fn.Object();
		}
	}
		
		/// <summary>
		/// When clearing applies, every slot name except the first resolves to null.
		/// </summary>
		public virtual  RxCharacterSlotDefinition GetCurrentSlotDefinition (string slotName)
	{
		if (ShouldClearSlots() && slotName != RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES[0u]) {
			return null;
		}
		return GetHighestPrioritySlotDefinition(slotName);
	}
		
		/// <summary>
		/// Walks from the highest priority down and returns the first non-null entry; for example,
		/// if layers 0 and 2 both define a slot, layer 2's definition is returned.
		/// </summary>
		public virtual  RxCharacterSlotDefinition GetHighestPrioritySlotDefinition (string slotName)
	{
		for (int priority = (int)m_prioritizedSlotMapping.length - 1; priority >= 0; priority--) {
			object mapping = m_prioritizedSlotMapping[priority];
			if (!PlayScript.DynamicRuntime.PSUnaryOperation.UntypedEqualsNull((object)s_getIndex.GetIndexToUntyped(mapping, slotName))) {
				return s_getIndex.GetIndexToReference<RxCharacterSlotDefinition>(mapping, slotName);
			}
		}
		return null;
	}

		/// <summary>
		/// Reads only layer 0 and ignores every override above it.
		/// </summary>
		public virtual  RxCharacterSlotDefinition GetBasePrioritySlotDefinition (string slotName)
	{
		RxCharacterSlotDefinition slotDef = null;
		if (m_prioritizedSlotMapping != null && m_prioritizedSlotMapping.length > 0u) {
			slotDef = s_getIndex.GetIndexToReference<RxCharacterSlotDefinition>(m_prioritizedSlotMapping[0], slotName);
		}
		return slotDef;
	}

		/// <summary>
		/// Returns the stored vector itself, so changes made through it change this assembler's
		/// layers.
		/// </summary>
		public virtual  _root.Vector<object> GetPrioritizedSlotMapping ()
	{
		return m_prioritizedSlotMapping;
	}
		
		/// <summary>
		/// Unlike SetSlotDefinition, this neither checks for a negative priority nor touches the
		/// clear bitmask; the given object replaces the layer as is.
		/// </summary>
		public virtual  void SetPrioritizedSlotMapping (int priority, object mapping)
	{
		if (priority >= m_prioritizedSlotMapping.length) {
			for (int i = (int)m_prioritizedSlotMapping.length; i < priority + 1; i++) {
				m_prioritizedSlotMapping.push((object)_root.Object_fn.Object());
			}
		}
		m_prioritizedSlotMapping[priority] = mapping;
	}
		
		public virtual  int GetPrioritizedClearSlots ()
	{
		return m_prioritizedClearSlots;
	}
		
		public virtual  void SetPrioritizedClearSlots (int clearSlots)
	{
		m_prioritizedClearSlots = clearSlots;
	}
		
		/// <summary>
		/// Only the highest layer that defines the first slot name decides. For example, with the
		/// mask 0b10 and that slot defined in layers 0 and 1 but not in layer 3, layer 1 is the one
		/// found, and 0b10 &amp; (1 &lt;&lt; 1) = 2 &gt; 0 gives true.
		/// </summary>
		public virtual  bool ShouldClearSlots ()
	{
		for (int priority = (int)m_prioritizedSlotMapping.length - 1; priority >= 0; priority--) {
			object mapping = m_prioritizedSlotMapping[priority];
			if (!PlayScript.DynamicRuntime.PSUnaryOperation.UntypedEqualsNull((object)s_getIndex.GetIndexToUntyped(mapping, RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES[0u]))) {
				return (m_prioritizedClearSlots & 1 << priority) > 0;
			}
		}
		return false;
	}
		
		public virtual  game.asset.RxAssetModel GetSkeleton ()
	{
		return m_skeleton;
	}

		public virtual  uint GetNumAnimations ()
	{
		return m_animations.length;
	}
	
		/// <summary>
		/// No bounds check here beyond the vector's own indexing.
		/// </summary>
		public virtual  game.asset.RxAssetModel GetAnimation (uint index)
	{
		return m_animations[index];
	}
		
		public virtual  _root.Vector<game.asset.RxAssetModel> GetAnimations ()
	{
		return m_animations;
	}
		
		public virtual  _root.Vector<string> GetAnimationNames ()
	{
		return m_animationNames;
	}
		
		public virtual  game.graphics.RxModel GetModel ()
	{
		return m_model;
	}
		
		/// <summary>
		/// Each call replaces both callbacks and starts a new model group. The skeleton is looked
		/// up and queued only while it has not been cached for the current name. The slot choice
		/// matches GetCurrentSlotDefinition. A failed mesh or texture load is logged and the
		/// definition keeps whatever asset it held before.
		/// </summary>
		public virtual  void Assemble (engine.core.RxCallback modelLoaded, engine.core.RxCallback animsLoaded = null)
	{
		m_modelLoadedCallback = modelLoaded;
		m_animsLoadedCallback = animsLoaded;
		m_modelGroup = new engine.asset.RxAssetGroup();
		if (m_skeleton == null && m_skeletonName != string.Empty) {
			if (m_partsTable == null) {
				engine.core.RxLog.Error("RxCharacterPartsAssembler.Assemble missing parts table", null);
			}
			m_skeleton = m_partsTable.GetSkeleton(m_skeletonName);
			m_modelGroup.Add(m_skeleton);
		}
		
		bool clearSlots = ShouldClearSlots();
		for (uint slot = 0u; slot < RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES.length; slot++) {
			string slotName = RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES[slot];
			RxCharacterSlotDefinition slotDef = clearSlots && !(slotName == RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES[0u]) ? null : GetHighestPrioritySlotDefinition(slotName);
			if (slotDef != null) {
				string url = slotDef.GetMeshURL();
				if (!string.IsNullOrEmpty(url)) {
					game.asset.RxAssetModel mesh = m_assetManager.LoadAsset(typeof(game.asset.RxAssetModel), url, 3, new object[]{false, "worldobject"}) as game.asset.RxAssetModel;
					if (mesh != null) {
						slotDef.SetMesh(mesh);
						m_modelGroup.Add(mesh);
					} else {
						engine.core.RxLog.Warning("Invalid character part mesh: " + url, null);
					}
				}
				url = slotDef.GetTextureURL();
				if (!string.IsNullOrEmpty(url)) {
					engine.asset.RxAssetImage texture = m_assetManager.LoadAsset(typeof(engine.asset.RxAssetImage), url, 3, new object[]{engine.asset.RxAssetImage.TYPE_GPU_TEXTURE}) as engine.asset.RxAssetImage;
					if (texture != null) {
						slotDef.SetTexture(texture);
						m_modelGroup.Add(texture);
					} else {
						engine.core.RxLog.Warning("Invalid character part texture: " + url, null);
					}
				}
			}
		}
		// PostLoadModel runs once every asset queued in this group is ready.
		m_modelGroup.OnReady(new Action(PostLoadModel));
	}
		
		       
		/// <summary>
		/// Resizes m_animations to the name count and fills index i from name i, so every name is
		/// loaded again on each assembly. Loads that do not come back as a model asset are stored
		/// as null and are still added to the group.
		/// </summary>
		private void LoadAnimations ()
	{
		m_animGroup = new engine.asset.RxAssetGroup();
		if (m_animationNames.length > 0u) {
			m_animations.length = m_animationNames.length;
			for (uint i = 0u; i < m_animationNames.length; i++) {
				string animationName = m_animationNames[i];
				string url = m_partsTable.GetAnimationURL(animationName);
				m_animations[i] = m_assetManager.LoadAsset(typeof(game.asset.RxAssetModel), url, 3, new object[]{true, null}) as game.asset.RxAssetModel;
				m_animGroup.Add(m_animations[i]);
			}
		}
		m_animGroup.OnReady(new Action(PostLoadAnimations));
	}
		
		/// <summary>
		/// The group is nulled on entry, so a repeated ready notification returns before rebuilding
		/// anything.
		/// </summary>
		private void PostLoadModel ()
	{
		if (m_modelGroup == null) {
			return;
		}
		m_modelGroup = null;
		
		away3d.SubMesh subMesh;
		_root.Vector<engine.graphics.material.RxMaterial> partMaterials = new _root.Vector<engine.graphics.material.RxMaterial>(0u, false);
		engine.graphics.material.RxMaterial baseMaterial = null;
		engine.graphics.material.RxMaterialPass basePass = null;
		away3d.Mesh combinedMesh = new away3d.Mesh(null);
		_root.Vector<uint> subMeshCounts = new _root.Vector<uint>(0u, false);
		RxCharacterSlotDefinition slotDef;
		// partIndex advances for every slot that has a definition, including one without a usable
		// mesh, which records a count of 0. The second pass visits the same slots in the same
		// order. For example, parts A with 2 sub-meshes, B with none and C with 1 take combined
		// sub-meshes 0–1, none, and 2.
		int partIndex = 0;
		m_bodyModel = null;
		bool clearSlots = ShouldClearSlots();
		string slotName;
		uint slot;
		
		for (slot = 0u; slot < RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES.length; slot++) {
			slotName = RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES[slot];
			slotDef = clearSlots && !(slotName == RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES[0u]) ? null : GetHighestPrioritySlotDefinition(slotName);
			if (slotDef == null) {
				continue;
			}
			subMeshCounts[partIndex] = 0u;
			partMaterials[partIndex] = null;
			game.asset.RxAssetModel meshAsset = slotDef.GetMesh();
			if (meshAsset == null) {
				partIndex++;
				continue;
			}
			game.graphics.RxModel partModel = meshAsset.GetAsset();
			away3d.Mesh partMesh = partModel == null ? null : partModel.mesh;
			if (partMesh == null) {
				partIndex++;
				continue;
			}
			partMaterials[partIndex] = partMesh.material;
			if (slotDef.GetSlot() == 0u) {
				m_bodyModel = partModel;
			}
			// The first material found is the base unless the slot-0 part has a mesh; in that case
			// its material replaces the base.
			if (baseMaterial == null || slotDef.GetSlot() == 0u) {
				baseMaterial = partMaterials[partIndex];
				basePass = baseMaterial == null ? null : baseMaterial.GetPass(0u);
			}
			subMeshCounts[partIndex] = partMesh.subMeshes.length;
			foreach (away3d.SubMesh partSubMesh in partMesh.subMeshes) {
				combinedMesh.addSubGeometry(partSubMesh.subGeometry);
			}
			partIndex++;
		}
		
		// Without a slot-0 part the combined mesh is dropped, the callback receives null, and
		// animations are not loaded.
		if (m_bodyModel == null) {
			if (m_modelLoadedCallback != null) {
				s_invokeOne.InvokeAction1<object>((object)m_modelLoadedCallback.m_function, (object)null);
				m_modelLoadedCallback = null;
			}
			return;
		}
		
		if (baseMaterial != null) {
			// The mesh gets its own instance of the base material, and the base pass supplies the
			// shader family and features for every part.
			baseMaterial = baseMaterial.Instance(false);
		}
		combinedMesh.material = baseMaterial;
		
		uint subMeshIndex = 0u;
		partIndex = 0;
		for (slot = 0u; slot < RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES.length; slot++) {
			slotName = RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES[slot];
			slotDef = clearSlots && !(slotName == RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES[0u]) ? null : GetHighestPrioritySlotDefinition(slotName);
			if (slotDef == null) {
				continue;
			}
			// Texture preference for each sub-mesh: the definition's own texture, then the part
			// material's GPU texture, then its texture asset. A texture asset taken from the
			// material stays in the variable, so later sub-meshes of the same part use its GPU
			// texture instead.
			engine.asset.RxAssetImage texture = slotDef.GetTexture();
			engine.math.RxVector4 color = slotDef.GetColor();
			uint slotId = slotDef.GetSlot();
			for (uint i = 0u; i < subMeshCounts[partIndex]; i++) {
				subMesh = combinedMesh.subMeshes[subMeshIndex];
				subMeshIndex++;
				// Tags each sub-mesh with its slot id, and the color comes from the slot
				// definition.
				subMesh.SetID(slotId);
				engine.graphics.resources.RxGPUTexture2D gpuTexture;
				if (texture == null) {
					engine.graphics.material.RxMaterial partMaterial = partMaterials[partIndex];
					gpuTexture = partMaterial.GetTexture();
					if (gpuTexture == null) {
						texture = partMaterial.GetTextureAsset();
					}
				} else {
					gpuTexture = texture.GetGPUTexture();
				}
				engine.graphics.material.RxMaterial material = new engine.graphics.material.RxMaterial(gpuTexture);
				engine.graphics.material.RxMaterialPass pass = material.GetPass(0u);
				if (gpuTexture == null) {
					material.SetTextureAsset(texture);
				}
				pass.SetColor(color);
				pass.SetShaderFamily(basePass.GetShaderFamily());
				pass.SetShaderFeatures(basePass.GetShaderFeatures());
				subMesh.material = material;
			}
			partIndex++;
		}
		
		// A model that already exists is reused. Its mesh's animation state is saved before the
		// mesh is replaced so SetupAnimations can put it back.
		if (m_model == null) {
			m_model = new game.graphics.RxModel();
			m_ownsModel = true;
		} else if (m_model.mesh != null) {
			if (m_model.mesh.animationState != null) {
				m_skeletonAnimState = m_model.mesh.animationState;
			}
			if (m_model.mesh.subMeshes.length > 0u) {
				m_model.removeChild(m_model.mesh);
			}
			m_model.SetMesh(null);
		}
		m_model.SetMesh(combinedMesh);
		// The mesh is added as a child only when it has sub-meshes, mirroring the removal above.
		if (m_model.mesh != null && m_model.mesh.subMeshes != null && m_model.mesh.subMeshes.length > 0u) {
			m_model.addChild(m_model.mesh);
		}
		
		// The model callback fires before animation loading starts, so the model reaches the
		// caller without animation data.
		if (m_modelLoadedCallback != null) {
			s_invokeOne.InvokeAction1<game.graphics.RxModel>((object)m_modelLoadedCallback.m_function, m_model);
			m_modelLoadedCallback = null;
		}
		LoadAnimations();
	}
		
		/// <summary>
		/// Same guard as PostLoadModel: the group is nulled first, so only the first ready
		/// notification sets up animations and fires the callback.
		/// </summary>
		private void PostLoadAnimations ()
	{
		if (m_animGroup == null) {
			return;
		}
		m_animGroup = null;
		SetupAnimations();
		if (m_animsLoadedCallback != null) {
			s_invokeNone.InvokeAction0((object)m_animsLoadedCallback.m_function);
			m_animsLoadedCallback = null;
		}
	}
		
		/// <summary>
		/// With no named skeleton and no animations, restores the saved animation state, or else
		/// uses the model's own skeleton and sequences, or else the body part's. Otherwise the
		/// skeleton comes from the named skeleton asset, then the model, then the body part.
		/// </summary>
		private void SetupAnimations ()
	{
		if (m_model == null) {
			return;
		}
		if (m_skeleton == null && m_animations.length == 0u) {
			if (m_skeletonAnimState != null) {
				if (m_model.mesh != null) {
					m_model.mesh.animationState = m_skeletonAnimState;
				}
			} else if (m_model.GetSkeleton() != null && m_model.anims != null) {
				m_model.UpdateAnimationData(m_model.GetSkeleton(), m_model.anims);
			} else if (m_bodyModel != null) {
				m_model.UpdateAnimationData(m_bodyModel.GetSkeleton(), m_bodyModel.anims);
			}
		} else {
			away3d.skeleton.Skeleton skeleton;
			if (m_skeleton != null) {
				game.graphics.RxModel skeletonModel = m_skeleton.GetAsset();
				skeleton = skeletonModel == null ? null : skeletonModel.GetSkeleton();
			} else if (m_model.GetSkeleton() != null) {
				skeleton = m_model.GetSkeleton();
			} else {
				skeleton = m_bodyModel == null ? null : m_bodyModel.GetSkeleton();
			}
			
			_root.Vector<away3d.skeleton.SkeletonAnimationSequence> sequences = null;
			// Collects the sequences of every loaded animation asset in name order and skips any
			// entry that failed to load; only when no animations were requested does it fall back
			// to the model's or the body part's sequences.
			if (m_animations.length > 0u) {
				sequences = new _root.Vector<away3d.skeleton.SkeletonAnimationSequence>(0u, false);
				for (uint i = 0u; i < m_animations.length; i++) {
					if (m_animations[i] != null) {
						game.graphics.RxModel animModel = m_animations[i].GetAsset();
						if (animModel != null && animModel.anims != null) {
							sequences = sequences.concat(new object[]{animModel.anims});
						}
					}
				}
			} else if (m_model.anims != null) {
				sequences = m_model.anims;
			} else if (m_bodyModel != null) {
				sequences = m_bodyModel.anims;
			}
			m_model.UpdateAnimationData(skeleton, sequences);
		}
	}
                  		       
		/// <summary>
		/// Helpers for reading and writing keys on the untyped layer objects; s_invokeOne calls a
		/// callback with one argument and s_invokeNone with none.
		/// </summary>
		private static readonly PlayScript.DynamicRuntime.PSGetIndex s_getIndex = new PlayScript.DynamicRuntime.PSGetIndex();
		
		private static readonly PlayScript.DynamicRuntime.PSSetIndex s_setIndex = new PlayScript.DynamicRuntime.PSSetIndex();
		
		private static readonly PlayScript.DynamicRuntime.PSInvoke s_invokeOne = new PlayScript.DynamicRuntime.PSInvoke(1);
		
		private static readonly PlayScript.DynamicRuntime.PSInvoke s_invokeNone = new PlayScript.DynamicRuntime.PSInvoke(0);
		
		private  RxCharacterPartsTable m_partsTable;
		
		private  engine.asset.RxAssetManager m_assetManager;
		
		private  string m_skeletonName;
		
		private  game.asset.RxAssetModel m_skeleton;

		private  _root.Vector<string> m_animationNames;

		private  _root.Vector<game.asset.RxAssetModel> m_animations;
		
		/// <summary>
		/// Index is priority; each entry is a dynamic object that maps slot names to slot
		/// definitions.
		/// </summary>
		private  _root.Vector<object> m_prioritizedSlotMapping;
		
		/// <summary>
		/// Bit n set means layer n clears every slot except the first one when it is the top layer
		/// defining that first slot.
		/// </summary>
		private  int m_prioritizedClearSlots;

		private  game.graphics.RxModel m_model;
		
		/// <summary>
		/// True only while m_model was created by PostLoadModel; it decides whether Delete and
		/// SetModel delete the model.
		/// </summary>
		private  bool m_ownsModel;
		
		private  engine.core.RxCallback m_modelLoadedCallback;
		
		private  engine.core.RxCallback m_animsLoadedCallback;
		
		/// <summary>
		/// Non-null from Assemble until PostLoadModel runs; PostLoadModel checks it to detect a
		/// repeated ready notification.
		/// </summary>
		private  engine.asset.RxAssetGroup m_modelGroup;
		
		private  engine.asset.RxAssetGroup m_animGroup;
		
		/// <summary>
		/// Model of the slot-0 part from the last PostLoadModel, used as the skeleton and animation
		/// fallback.
		/// </summary>
		private  game.graphics.RxModel m_bodyModel;
		
		/// <summary>
		/// Animation state saved from the mesh that PostLoadModel replaced.
		/// </summary>
		private  engine.graphics.animation.RxSkeletonAnimationState m_skeletonAnimState;
}}
