using PlayScript;
using PlayScript.DynamicRuntime;
using _root;

using engine.core;
using game.network;


namespace game.inventory
{
	/// <summary>
	/// Specialized item class for use in the enchanting menu.  Supports shard operations.
	/// </summary>
	public class RxEnchantingItem : Object
	{
		// member variables
		private RxItemRecord m_itemRecord;
		private int m_shardIndex;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public RxEnchantingItem(RxItemRecord item = null, int index = 0 )
		{
			m_itemRecord = item;
			m_shardIndex = index;
		}

		// property accessors
		public virtual RxItemRecord rawItem {
			/// <summary> Getter for raw item value.
			/// </summary>
			get{ return m_itemRecord; }
			
			/// <summary>Setter for raw item value.</summary> 
			set{ m_itemRecord = value; }
		}

		public virtual int shardIndex {
			/// <summary>Getter for shard index.</summary>
			get{ return m_shardIndex; }
			
			/// <summary>Setter for shard index.</summary> 
			set{ m_shardIndex = value; }
		}
		
		/// <summary>
		/// Returns an item representing the shard associated with the raw item record or null if no shard exists.
		/// </summary>
		public virtual RxItemRecord GetShard()
		{
			// item record is already a shard
			if ( m_itemRecord.GetType() == "shard" )
				return m_itemRecord;
			
			
			// item record is a normal item so get shard associated with specified socket index
			string itemName = m_itemRecord.GetSocketShardName(m_shardIndex);
			// Experience is read from the socket before the shard record is built, so the shard
			// carries the socketed progress.
			int xp = PSConverter.ToInt(m_itemRecord.GetSocketShardExperience(m_shardIndex));

			RxItemRecord item = RxItemRecord.CreateFromObject(itemName);
			if (item != null)
			{
				item.SetExperience(xp);
				// The sell value comes from the item CSV for the shard's base definition and is
				// not copied from the socket.
				item.SetSell(PSConverter.ToInt(game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("sell", item.GetBaseDefinition())));
			}
			else
			{
				RxLog.Error( "RxEnchantingItem: Failed to create item record for shard", new { itemName = m_itemRecord.GetBaseDefinition(), shardIndex = m_shardIndex } );
			}
			
			return item;
		}
		
		/// <summary>
		/// Returns true if the raw item record is a shard (not a shard associated with a normal item).
		/// </summary>
		public virtual bool IsRawItemAShard()
		{
			if ( m_itemRecord.GetType() == "shard" )
				return true;
			
			return false;
		}
		
		/// <summary>
		/// Returns true if the raw item record is a skill rune (a skill that has been fused already).
		/// </summary>
		public virtual bool IsRawItemASkillRune()
		{
			return m_itemRecord.GetType() == "skill_rune" ;
		}
		
		/// <summary>
		/// Returns the item record for the skill rune if the raw item is a skill rune. Otherwise returns null.
		/// </summary>
		public virtual RxItemRecord GetSkillRune()
		{
			if ( m_itemRecord.GetType() == "skill_rune" )
				return m_itemRecord;
			
			return null;
		}
		
		/// <summary>
		/// Returns true if the rune can begin to be fused upon. Does not check if the rune can actually be upgraded anymore via fusing.
		/// </summary>
		public virtual bool CanSkillRuneBeFused()
		{
			// a rune can be fused if it has a valid entry in rune properties and it hasn't gone over the max star level for fusing
			bool hasStarProperties = game.asset.RxGlobalAssets.s_enhancementPropertiesCSV.RowExists(m_itemRecord.GetBaseDefinition());
			
			if (hasStarProperties)
			{
				// A rune with no starLevel value reads as 0, so it counts as fusable.
				int runeStarLevel     = game.asset.RxGlobalAssets.s_enhancementPropertiesCSV.GetMappedInt("starLevel", m_itemRecord.GetBaseDefinition(), 0);
				
				// 10 is the fusing cap. Runes at 10 or above cannot be fused, and
				// CanSkillRuneBeEvolved checks for exactly 10.
				if (runeStarLevel < 10)
				{
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Returns true if the rune is capable of evolving into a new rune.
		/// </summary>
		public virtual bool CanSkillRuneBeEvolved()
		{
			// a rune can evolve if it has a valid entry in rune properties and its starLevel equals the fusing limit (10)
			// and it has no evolvedRune (new rune) listed
			bool hasStarProperties = game.asset.RxGlobalAssets.s_enhancementPropertiesCSV.RowExists(m_itemRecord.GetBaseDefinition());
			
			if (hasStarProperties)
			{
				int starPropertiesRow = game.asset.RxGlobalAssets.s_enhancementPropertiesCSV.GetRowNumberFromFirstColumnMapping(m_itemRecord.GetBaseDefinition());
				int runeStarLevel     = game.asset.RxGlobalAssets.s_enhancementPropertiesCSV.GetMappedInt("starLevel", m_itemRecord.GetBaseDefinition(), 0);
				
				if (runeStarLevel == 10)
				{
					string newRuneName = game.asset.RxGlobalAssets.s_enhancementPropertiesCSV.GetColString("evolveditem", starPropertiesRow);
					
					// A rune at the cap with no evolved item listed cannot evolve.
					if (newRuneName != null && newRuneName != string.Empty)
					{
						return true;
					}
				}
			}
			
			return false;
		}
	}
}
