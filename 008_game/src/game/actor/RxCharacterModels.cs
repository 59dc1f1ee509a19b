/*
 * Holds the meshes that make up one character in eight fixed slots. The main slot's model is the
 * parent of every other non-null slot model. SetModel and AssembleParts unlink the attachments
 * before changing the main slot and relink them afterwards, so children are moved onto the new
 * main model. UpdateAttachments places hand, arm, back, banner and wing models at joints of the
 * main model's skeleton. An optional parts assembler builds the main model asynchronously and
 * reports it through a stored callback.
 */
using System;
using engine.core;
using engine.graphics.material;
using engine.math;
using game.core;
using game.graphics;
using away3d.skeleton;
using _root;

namespace game.actor
{
	// Collection of character attachments in a character (eg .banner, .hood, .earings etc)
	public class RxCharacterModels : _root.Object
	{
		public const int ATTACHMENT_SLOT_INVALID = -1;
		public const int ATTACHMENT_SLOT_MAIN = 0;
		public const int ATTACHMENT_SLOT_LEFT_HAND = 1;
		public const int ATTACHMENT_SLOT_RIGHT_HAND = 2;
		public const int ATTACHMENT_SLOT_LEFT_ARM = 3;
		public const int ATTACHMENT_SLOT_BACK = 4;
		public const int ATTACHMENT_SLOT_CAPE = 5;
		public const int ATTACHMENT_SLOT_BANNER = 6;
		public const int ATTACHMENT_SLOT_WING = 7;
		public const uint NUM_ATTACHMENT_SLOTS = 8;

		/// <summary>
		/// Indexed by the ATTACHMENT_SLOT_ constants, so the order must match them (0 is "main", 7
		/// is "wing").
		/// </summary>
		public static readonly Vector<string> ATTACHMENT_SLOT_NAMES = Vector_fn.Vector<string>(new string[] {
			"main", "leftHand", "rightHand", "leftArm", "back", "cape", "banner", "wing"
		});

		private RxActor m_actor = null;
		private Vector<RxModel> m_models = null;
		private RxSequence m_sequence = null;
		private RxCharacterPartsAssembler m_partsAssembler = null;
		private RxCallback m_callback = null;

		public RxCharacterModels(RxActor actor)
		{
			this.m_actor = actor;

			// The vector is created with a fixed length of NUM_ATTACHMENT_SLOTS, so the slot count
			// cannot change after construction.
			m_models = new Vector<RxModel>(NUM_ATTACHMENT_SLOTS, true);
			for (int i = 0; i < m_models.length; i++) {
				m_models[i] = null;
			}
			m_sequence = new RxSequence(m_actor, null, null, null, null, null);
			m_partsAssembler = null;
		}

		/// <summary>
		/// The new assembler is cloned, but the previous assembler's prioritized slot mappings
		/// (from index 1 up) and prioritized clear slots carry over. With no previous assembler,
		/// the clear slots are set to 0 and no mappings are copied.
		/// </summary>
		public virtual void SetPartsAssembler(RxCharacterPartsAssembler partsAssembler)
		{
			Vector<object> prioritizedSlotMapping = m_partsAssembler == null? null : m_partsAssembler.GetPrioritizedSlotMapping();
			int prioritizedClearSlots = m_partsAssembler == null? 0 : m_partsAssembler.GetPrioritizedClearSlots();

			m_partsAssembler = partsAssembler.Clone();
			if (prioritizedSlotMapping != null) {
				for (int i = 1; i < prioritizedSlotMapping.length; ++i) {
					m_partsAssembler.SetPrioritizedSlotMapping(i, prioritizedSlotMapping[i]);
				}
			}

			m_partsAssembler.SetPrioritizedClearSlots(prioritizedClearSlots);
		}

		public virtual RxCharacterPartsAssembler GetPartsAssembler()
		{
			return m_partsAssembler;
		}

		public virtual void SetModel(uint slot, RxModel model)
		{
			// Out-of-range slots are ignored silently.
			if (slot >= m_models.length) {
				return;
			}

			UnlinkAttachments();

			// Assigning the model already in the slot skips deletion, so setting a slot to its
			// current model never deletes it.
			if (model != m_models[slot]) {
				if (m_models[slot] != null) {
					m_models[slot].Delete();
				}

				m_models[slot] = model;

				if (model != null) {
					model.SetID(slot);
				}
			}

			LinkAttachments();

			// Keeps the assembler pointed at the current main model, including null.
			if (slot == ATTACHMENT_SLOT_MAIN && m_partsAssembler != null) {
				m_partsAssembler.SetModel(m_models[slot]);
			}
		}

		public virtual RxModel GetModel(uint slot)
		{
			return slot < m_models.length? m_models[slot] : null;
		}

		public virtual RxSequence GetSequence()
		{
			return m_sequence;
		}

		/// <summary>
		/// The copy shares the actor and holds an instance() of each model, relinked under its own
		/// main. It gets a fresh sequence and no parts assembler or callback.
		/// </summary>
		public virtual RxCharacterModels Instance()
		{
			RxCharacterModels result = new RxCharacterModels(m_actor);

			for (int i = 0; i < m_models.length; i++) {
				result.m_models[i] = m_models[i] != null? m_models[i].instance() : null;
			}

			result.LinkAttachments();
			return result;
		}

		public virtual void Delete()
		{
			// Attachments are detached from the main model before any model is deleted.
			UnlinkAttachments();

			for (int i = 0; i < m_models.length; i++) {
				if (m_models[i] != null) {
					m_models[i].Delete();
					m_models[i] = null;
				}
			}

			if (m_partsAssembler != null) {
				m_partsAssembler.Delete();
				m_partsAssembler = null;
			}
		}

		public virtual void UpdateAttachments(RxVector4 colorScale, double attachmentScale)
		{
			RxModel m = m_models[ATTACHMENT_SLOT_MAIN];

			if (m != null && m.mesh != null) {
				RxMaterial material = m.mesh.material;
				RxMaterialPass pass;
				if (material != null) {
					// Color scaling is applied to pass 0 of the main mesh's material only.
					pass = material.GetPass(0);
					pass.SetColor(colorScale);
				}

				Skeleton skeleton = m.GetSkeleton();

				if (skeleton != null) {
					RxModel leftHand = m_models[ATTACHMENT_SLOT_LEFT_HAND];
					RxModel rightHand  = m_models[ATTACHMENT_SLOT_RIGHT_HAND];
					RxModel leftArm  = m_models[ATTACHMENT_SLOT_LEFT_ARM];
					RxModel back  = m_models[ATTACHMENT_SLOT_BACK];
					RxModel banner = m_models[ATTACHMENT_SLOT_BANNER];
					RxModel cape  = m_models[ATTACHMENT_SLOT_CAPE];
					RxModel wing = m_models[ATTACHMENT_SLOT_WING];

					// Joint indices are checked against the joint count, so an attachment is
					// skipped when its joint index is out of range or its joint-space matrix is
					// unavailable.
					uint j = skeleton.GetNumJoints();
					uint s;
					RxMatrix4x4 mtx = RxMatrix4x4.PoolAlloc();

					if (leftHand != null) {
						s = m.GetJointIndex(0);

						if (s < j && m.GetJointSpaceMatrix(mtx, s)) {
							leftHand.transform = mtx;
							leftHand.scale(attachmentScale);
						}
					}

					if (rightHand != null) {
						s = m.GetJointIndex(1);

						if (s < j && m.GetJointSpaceMatrix(mtx, s)) {
							rightHand.transform = mtx;
							rightHand.scale(attachmentScale);
						}
					}

					if (leftArm != null) {
						s = m.GetJointIndex(2);

						if (s < j && m.GetJointSpaceMatrix(mtx, s)) {
							leftArm.transform = mtx;
							leftArm.scale(attachmentScale);
						}
					}

					// Back, banner and wing all use the main model's joint index 3.
					if (back != null) {
						s = m.GetJointIndex(3);

						if (s < j && m.GetJointSpaceMatrix(mtx, s)) {
							back.transform = mtx;
							back.scale(attachmentScale);
						}
					}

					if (banner != null) {
						s = m.GetJointIndex(3);

						if (s < j && m.GetJointSpaceMatrix(mtx, s)) {
							banner.transform = mtx;
							banner.scale(attachmentScale);
						}
					}

					if (wing != null) {
						s = m.GetJointIndex(3);

						if (s < j && m.GetJointSpaceMatrix(mtx, s)) {
							wing.transform = mtx;
							wing.scale(attachmentScale);
						}
					}

					// The pooled matrix reused for every attachment is returned to the pool once
					// all placements are done.
					RxMatrix4x4.PoolFree(mtx);
					mtx = null;
				}
			}
		}

		public virtual void AssembleParts(RxCallback callback)
		{
			if (m_partsAssembler == null) {
				return;
			}

			UnlinkAttachments();

			// Only the latest callback is kept. A second call before assembly finishes replaces
			// the first callback.
			m_callback = callback;
			m_partsAssembler.Assemble(new RxCallback(new Action<RxModel>(OnPartsAssembled)));
		}

		private void OnPartsAssembled(RxModel model)
		{
			// Installing the result through SetModel relinks the attachments that AssembleParts
			// unlinked.
			SetModel(ATTACHMENT_SLOT_MAIN, model);

			if (m_callback != null) {
				((Delegate)m_callback.m_function).DynamicInvoke(model);
			}
		}

		private void LinkAttachments()
		{
			RxModel main = m_models[ATTACHMENT_SLOT_MAIN];

			if (main != null) {
				foreach (RxModel model in m_models) {
					if (model != main && model != null) {
						main.addChild(model);
					}
				}
			}
		}

		private void UnlinkAttachments()
		{
			RxModel main = m_models[ATTACHMENT_SLOT_MAIN];

			if (main != null) {
				foreach (RxModel model in m_models) {
					// Only models currently parented to the main model are removed.
					if (model != main && model != null && model.parent == main) {
						main.removeChild(model);
					}
				}
			}
		}
	}
}
