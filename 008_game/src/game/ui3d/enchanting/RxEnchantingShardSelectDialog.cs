using System;
using _root;
using game.inventory;
using game.network;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.enchanting
{
	/// <summary>
	/// Asks which of an item's socketed jewels to use for fusion or evolution. Each socket with a
	/// jewel shows it in its slot; picking one hides the dialog and passes the item and the socket
	/// index to the callback, (itemRecord, shardIndex). With restrictNonMax set, only jewels at
	/// their highest level can be picked.
	/// </summary>
	public class RxEnchantingShardSelectDialog : RxPanel
	{
		/// <summary>
		/// Sockets an item can have, one slot each, named shardSlot0 to shardSlot3 in the skin.
		/// </summary>
		private const int MAX_SOCKETS = 4;

		public bool restrictNonMax;

		private RxTextLabel m_titleField;
		private RxTextLabel m_messageField;
		private RxEquipmentSlot[] m_shardSlots = new RxEquipmentSlot[MAX_SOCKETS];
		private RxItemRecord m_itemRecord;
		private string m_stateId;
		private Delegate m_callback;

		public RxEnchantingShardSelectDialog(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			transformCenter = "center";
			mouseChildren = true;
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "titleField")
			{
				m_titleField = element as RxTextLabel;
			}
			else if (name == "messageField")
			{
				m_messageField = element as RxTextLabel;
			}
			else if (name.StartsWith("shardSlot") && name.Length == "shardSlot".Length + 1 && char.IsDigit(name[name.Length - 1]))
			{
				int index = name[name.Length - 1] - '0';
				if (index < MAX_SOCKETS)
				{
					m_shardSlots[index] = element as RxEquipmentSlot;
					m_shardSlots[index].SetCallback(new Action(() => OnShardSelected(index)));
				}
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				UpdateDisplay();
			}
		}

		/// <summary>
		/// "fusion" or "evolution", which names the dialog's title and message.
		/// </summary>
		public virtual void SetStateId(string stateId)
		{
			m_stateId = stateId;
			UpdateDisplay();
		}

		public virtual void SetItem(RxItemRecord itemRecord)
		{
			m_itemRecord = itemRecord;
			UpdateDisplay();
		}

		public virtual void SetCallback(Delegate callback)
		{
			m_callback = callback;
		}

		private RxItemRecord GetShard(int socketIndex)
		{
			if (m_itemRecord == null || socketIndex >= m_itemRecord.GetNumSockets())
			{
				return null;
			}
			string shardName = m_itemRecord.GetSocketShardName(socketIndex);
			if (string.IsNullOrEmpty(shardName))
			{
				return null;
			}
			return new RxEnchantingItem(m_itemRecord, socketIndex).GetShard();
		}

		private bool CanSelect(RxItemRecord shard)
		{
			if (shard == null)
			{
				return false;
			}
			string shardName = shard.GetBaseDefinition();
			return !restrictNonMax || RxItemStatsUtils.GetMaxLevelJewelName(shardName) == shardName;
		}

		protected virtual void UpdateDisplay()
		{
			if (!m_childrenCreated)
			{
				return;
			}
			if (m_titleField != null)
			{
				m_titleField.SetLocaleId(m_stateId == null ? null : "enchanting_shard_select_title_" + m_stateId);
			}
			if (m_messageField != null)
			{
				m_messageField.SetLocaleId(m_stateId == null ? null : "enchanting_shard_select_message_" + m_stateId);
			}
			for (int i = 0; i < MAX_SOCKETS; i++)
			{
				RxEquipmentSlot slot = m_shardSlots[i];
				if (slot != null)
				{
					RxItemRecord shard = GetShard(i);
					slot.visible = m_itemRecord != null && i < m_itemRecord.GetNumSockets();
					slot.SetData(shard);
					slot.SetEnabled(CanSelect(shard));
				}
			}
		}

		private void OnShardSelected(int socketIndex)
		{
			if (!CanSelect(GetShard(socketIndex)))
			{
				return;
			}
			Hide(false);
			if (m_callback != null)
			{
				Function.apply(m_callback, null, Array_fn.Array(m_itemRecord, socketIndex));
			}
		}
	}
}
