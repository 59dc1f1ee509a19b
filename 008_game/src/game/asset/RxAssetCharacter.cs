/*
 * A named character asset built from parts through an RxCharacterPartsAssembler, and registered in
 * a static name map for GetByName. Callers set the skeleton, animation names and slots, and then
 * call Load. The assembler reports back through two callbacks: one stores the assembled model, and
 * the other signals that animations are loaded. Each callback fires the matching queued delegates
 * once. GetInstance returns null until the model has arrived.
 */
using System;
using _root;
using flash.events;
using flash.utils;
using PlayScript;
using Object = _root.Object;

using engine.asset;
using engine.core;
using engine.math;
using engine.graphics.shader;
using game.actor;
using game.graphics;

namespace game.asset
{
	public class RxAssetCharacter : Object
	{
		public RxAssetCharacter(string name, RxShaderFamilyBase shaderFamily, RxAssetManager assetManager)
		{
			m_name = name;
			m_attachmentScale = 1.0;

			// The shader family is set on the shared parts table, so it affects every character
			// that uses that table.
			RxCharacterPartsTable.instance.SetShaderFamily(shaderFamily);
			m_partsAssembler = new RxCharacterPartsAssembler(RxCharacterPartsTable.instance, assetManager);
		}

		public static void Reset()
		{
			// Reset drops every registered character. Creating a second character with the same
			// name replaces the first entry.
			s_characters = Object_fn.Object();
		}
		public static RxAssetCharacter Create(string url, string name, string shaderName, RxAssetManager assetManager)
		{
			var shaderFamily = RxShaderFamilyManager.GetShaderFamily(shaderName);
			RxAssetCharacter assetChar = new RxAssetCharacter(name, shaderFamily, assetManager);
			s_characters[name] = assetChar;
			return assetChar;
		}
		public static RxAssetCharacter GetByName(string name)
		{
			return s_characters[name] as RxAssetCharacter;
		}

		public virtual void Load()
		{
			// The first callback fires when the parts are assembled, and the second when the
			// animations are loaded.
			m_partsAssembler.Assemble(new RxCallback(new Action<RxModel>(OnPartsAssembled), null), new RxCallback(new Action(ExecuteAnimsLoadedCallbacks), null));
		}

		public virtual void Unload()
		{
			if(null != m_partsAssembler)
			{
				// Unload can be called again safely, because the reference is nulled after Delete.
				m_partsAssembler.Delete();
				m_partsAssembler = null;
			}
		}

		private void OnPartsAssembled(RxModel model)
		{
			m_loader3D = model;
			this.ExecuteCallbacks();
		}

		public virtual string GetName()
		{
			return m_name;
		}
		public virtual void AddCallback(Delegate cb)
		{
			m_callbacks.push(cb);
		}

		protected virtual void ExecuteCallbacks()
		{
			foreach(Delegate cb in m_callbacks)
			{
				// Each delegate is called with this character as its only argument. Clearing the
				// list afterwards means each one fires only once, and delegates added later wait
				// for the next run.
				cb.DynamicInvoke(this);
			}
			m_callbacks.length = 0;
		}

		public virtual void AddAnimsLoadedCallback(Delegate cb)
		{
			m_animCallbacks.push(cb);
		}
		protected virtual void ExecuteAnimsLoadedCallbacks()
		{
			foreach(var cb in m_animCallbacks)
			{
				cb.DynamicInvoke(this);
			}
			m_animCallbacks.length = 0;
		}

		public virtual void SetSkeleton(string name)
		{
			m_partsAssembler.SetSkeletonName(name);
		}

		public virtual void AddAnimationName(string name)
		{
			m_partsAssembler.AddAnimationName(name);
		}

		public virtual void AddSlot(string slotName, string slotMeshName, string slotTextureName = "", string slotColor = "")
		{
			RxVector4 slotColorVec = new RxVector4(1.0, 1.0, 1.0, 1.0);

			int slotID = RxCharacterSlotDefinition.GetSlotID(slotName);
			// Slot names with no ID (a negative result) are ignored.
			if(slotID >= 0)
			{
				// The colour is reset to white and is overridden only when a non-empty colour
				// string is given.
				slotColorVec.x = 1.0f;
				slotColorVec.y = 1.0f;
				slotColorVec.z = 1.0f;
				slotColorVec.w = 1.0f;
				if(slotColor != string.Empty)
					slotColorVec.CopyFromString(slotColor);

				var partsTable = RxCharacterPartsTable.instance;
				var meshURL = partsTable.GetMeshURL(slotMeshName);
				var texURL = partsTable.GetTextureURL(slotTextureName);
				
				var slotDef = new RxCharacterSlotDefinition((uint)slotID, meshURL, texURL, slotColorVec);
				m_partsAssembler.SetSlotDefinition(slotDef, 0, false);
			}
		}

		public virtual RxModel GetAsset()
		{
			return m_loader3D;
		}

		public virtual RxModel GetInstance()
		{
			if(null == m_loader3D)
			{
				return null;
			}
			
			// Callers each get an instance made from the single assembled model.
			return m_loader3D.instance();
		}

		public virtual void SetAttachmentScale(double attachmentScale)
		{
			m_attachmentScale = attachmentScale;
		}
		public virtual double GetAttachmentScale()
		{
			return m_attachmentScale;
		}

		public virtual void SetPartsAssembler(RxCharacterPartsAssembler partsAssembler)
		{
			m_partsAssembler = partsAssembler;
		}
		public virtual RxCharacterPartsAssembler GetPartsAssembler()
		{
			return m_partsAssembler;
		}

		// private vars
		private RxCharacterPartsAssembler m_partsAssembler = null;
		private string m_name = null;
		private RxModel m_loader3D = null;
		private static dynamic s_characters = Object_fn.Object();

		private Vector<Delegate> m_callbacks = new Vector<Delegate>(0, false);
		private Vector<Delegate> m_animCallbacks = new Vector<Delegate>(0, false);
		private double m_attachmentScale = double.NaN;
	}
}
