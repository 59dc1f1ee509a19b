/*
 * Describes one equipment slot of a character: which of seven fixed body-part slots it fills, the
 * mesh and texture URLs for it, the loaded mesh and texture once a caller sets them, and an RGBA
 * tint. Nothing here loads assets, so the caller keeps URLs and loaded assets in step through the
 * setters. GetInstance copies a definition while sharing its loaded assets. The static members
 * translate between slot indices and names, where each constant is the position of its name in
 * CHARACTER_SLOT_NAMES.
 */
namespace game.actor
{
	using RxAssetModel = game.asset.RxAssetModel;
	using RxAssetImage = engine.asset.RxAssetImage;
	using RxVector4 = engine.math.RxVector4;
	using Object = _root.Object;
	using Vector = _root.Vector<string>;
	using Vector_fn = _root.Vector_fn;
	public class RxCharacterSlotDefinition : Object
	{
		
		//-------------------------------------------------------------------------
		
		static public readonly Vector CHARACTER_SLOT_NAMES = Vector_fn.Vector<string>
		(
			new string[]
			{
				"body",
				"shoulders",
				"hands",
				"feet",
				"head",
				"cape",
				"face"
			}
		);
		/// <summary>
		/// Each constant equals the index of its name in CHARACTER_SLOT_NAMES, and
		/// NUM_CHARACTER_SLOTS equals that list's length, so adding a slot means updating both.
		/// </summary>
		public const uint CHARACTER_SLOT_BODY = 0u;
		public const uint CHARACTER_SLOT_SHOULDERS = 1u;
		public const uint CHARACTER_SLOT_HANDS = 2u;
		public const uint CHARACTER_SLOT_FEET = 3u;
		public const uint CHARACTER_SLOT_HEAD = 4u;
		public const uint CHARACTER_SLOT_CAPE = 5u;
		public const uint CHARACTER_SLOT_FACE = 6u;
		
		public const uint NUM_CHARACTER_SLOTS = 7u;

		//=========================================================================
		// PROPERTIES
		//=========================================================================
		
		private uint m_slot;			//- the index of the body part slot
		/// <summary>
		/// The URL and the loaded asset are set independently, so changing a URL does not clear a
		/// mesh or texture already stored.
		/// </summary>
		private string m_meshURL;
		private RxAssetModel m_mesh;	//- the mesh of the body part
		private string m_textureURL;
		private RxAssetImage m_texture;
		private RxVector4 m_color;		//- RGBA colour for tinting
		
		//=========================================================================
		// MAIN METHODS
		//=========================================================================
		
		public RxCharacterSlotDefinition(uint slot, string meshURL, string textureURL, RxVector4 color)
		{
			this.m_slot = slot;
			this.m_meshURL = meshURL;
			this.m_mesh = null;
			this.m_textureURL = textureURL;
			this.m_texture = null;
			// The tint always gets its own vector, starting as opaque white; a supplied color is
			// copied in, so later changes to the caller's vector do not reach this definition, and
			// a null color leaves white.
			this.m_color = new RxVector4(1, 1, 1, 1);
			if (color != null)
				this.m_color.Copy(color);
		}
		
		public virtual void Delete()
		{
			// Clears references only; m_slot keeps its value.
			this.m_meshURL = null;
			this.m_mesh = null;
			this.m_textureURL = null;
			this.m_texture = null;
			this.m_color = null;
		}
		
		//=========================================================================
		// ACCESSORS
		//=========================================================================
		
		public virtual RxCharacterSlotDefinition GetInstance()
		{
			// The constructor copies the color into a new vector, so the copy's tint is
			// independent, while mesh and texture are set to the very same asset objects, so both
			// definitions share loaded assets.
			RxCharacterSlotDefinition instance = new RxCharacterSlotDefinition(this.m_slot, this.m_meshURL, this.m_textureURL, this.m_color);
			instance.SetMesh(this.m_mesh);
			instance.SetTexture(this.m_texture);
			return instance;
		}
		//-------------------------------------------------------------------------
		
		public virtual void SetSlot(uint slot)
		{
			// No range check here, so a slot of 7 or more can be stored, and GetSlotName then
			// returns null for it.
			this.m_slot = slot;
		}
		
		//-------------------------------------------------------------------------
		
		public virtual uint GetSlot()
		{
			return this.m_slot;
		}
		
		//-------------------------------------------------------------------------
		
		public virtual void SetMeshURL(string meshURL)
		{
			this.m_meshURL = meshURL;
		}
		
		//-------------------------------------------------------------------------
		
		public virtual string GetMeshURL()
		{
			return this.m_meshURL;
		}
		
		//-------------------------------------------------------------------------
		
		public virtual void SetMesh(RxAssetModel mesh)
		{
			this.m_mesh = mesh;
		}
		
		//-------------------------------------------------------------------------
		
		public virtual RxAssetModel GetMesh()
		{
			return this.m_mesh;
		}
		
		//-------------------------------------------------------------------------
		
		public virtual void SetTextureURL(string textureURL)
		{
			this.m_textureURL = textureURL;
		}
		
		//-------------------------------------------------------------------------
		
		public virtual string GetTextureURL()
		{
			return this.m_textureURL;
		}
		
		//-------------------------------------------------------------------------
		
		public virtual void SetTexture(RxAssetImage texture)
		{
			this.m_texture = texture;
		}
		
		//-------------------------------------------------------------------------
		
		public virtual RxAssetImage GetTexture()
		{
			return this.m_texture;
		}
		
		//-------------------------------------------------------------------------
		
		public virtual void SetColor(RxVector4 color)
		{
			// Copies into the existing vector instead of storing the argument, so anyone holding
			// the vector from GetColor sees the new tint.
			this.m_color.Copy(color);
		}
		
		//-------------------------------------------------------------------------
		
		public virtual RxVector4 GetColor()
		{
			// Returns the internal vector itself, so changing it changes this definition's tint.
			return this.m_color;
		}
		//-------------------------------------------------------------------------
		
		static public int GetSlotID(string slotName)
		{
			// Linear search with exact, case-sensitive string equality: "head" gives 4, while any
			// name not in the list, such as "tail", leaves -1.
			int slot = -1;
			for (int i = 0; i < CHARACTER_SLOT_NAMES.length; ++i)
			{
				if (CHARACTER_SLOT_NAMES[i] == slotName)
				{
					slot = i;
					break;
				}
			}
			return slot;
		}
		
		//-------------------------------------------------------------------------
		
		static public string GetSlotName(uint slot)
		{
			// Slot 4 returns "head", while a slot of 7 or more returns null instead of indexing
			// past the end of the list.
			return (slot < NUM_CHARACTER_SLOTS) ? CHARACTER_SLOT_NAMES[(int)(slot)] : (string)(null);
		}
	}
}
