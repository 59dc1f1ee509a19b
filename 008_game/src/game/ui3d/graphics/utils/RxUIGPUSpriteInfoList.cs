/*
 * Keeps sprite infos in an intrusive doubly linked list, using their prev and next fields, with an
 * internal cursor for walking it. The cursor is shared state: call ResetCursor, then loop on
 * hasNext() with next() forward, or on hasPrev() with the prev property backward. A node belongs
 * to at most one list at a time, because adding it here first removes it from any other list.
 */
using System.Runtime.CompilerServices;

using PlayScript;
using _root;
namespace game.ui3d.graphics.utils
{
	public class RxUIGPUSpriteInfoList : Object
	{
		
		/// <summary>
		/// The fields are the first node, the last node and the iteration position; a null cursor
		/// means before the start.
		/// </summary>
		private RxUIGPUSpriteInfo m_root;
		private RxUIGPUSpriteInfo m_last;
		private RxUIGPUSpriteInfo m_cursor;
		/// <summary>
		/// Reading this property moves the cursor. From a null cursor it jumps to the last node, so
		/// even a debugger inspection changes the iteration position.
		/// </summary>
		[InlineAttribute]
		public virtual RxUIGPUSpriteInfo prev
		{
			get
			{
				if (m_cursor != null)
				{
					m_cursor = m_cursor.prev;
				}
				else
				{
					m_cursor = m_last;
				}
				return m_cursor;
			}
		}
		private int m_size;
		[InlineAttribute]
		public virtual int size
		{
			get
			{
				return m_size;
			}
		}
		private string m_id;
		public RxUIGPUSpriteInfoList()
		{
		}
		/// <summary>
		/// Returns false and changes nothing when info is already in this list, so duplicates
		/// cannot occur. New nodes always go at the tail.
		/// </summary>
		public virtual bool AddItem(RxUIGPUSpriteInfo info)
		{
			if (info.spriteInfoList != this)
			{
				if (info.spriteInfoList != null)
				{
					info.spriteInfoList.RemoveItem(info);
				}
				info.spriteInfoList = this;
				if (m_root == null)
				{
					m_root = info;
					m_last = info;
					info.next = null;
					info.prev = null;
				}
				else
				{
					m_last.next = info;
					info.prev = m_last;
					m_last = info;
				}
				m_size++;
				return true;
			}
			return false;
		}
		/// <summary>
		/// For a single node, the root branch nulls m_root and the size-zero check below nulls
		/// m_last. Returns false when info belongs to another list or none.
		/// </summary>
		public virtual bool RemoveItem(RxUIGPUSpriteInfo info)
		{
			if (info.spriteInfoList == this)
			{
				if (info == m_root)
				{
					m_root = info.next;
					if (m_root != null)
					{
						m_root.prev = null;
					}
				}
				else if (info == m_last)
				{
					m_last = info.prev;
					m_last.next = null;
				}
				else
				{
					info.prev.next = info.next;
					info.next.prev = info.prev;
				}
				// Clearing the node's links means that removing the cursor node during a forward
				// walk makes hasNext report false and ends the walk.
				info.next = null;
				info.prev = null;
				info.spriteInfoList = null;
				m_size--;
				if (m_size == 0)
				{
					m_last = null;
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// Call before each traversal; otherwise hasNext and next continue from wherever the last
		/// walk stopped.
		/// </summary>
		public virtual void ResetCursor()
		{
			m_cursor = null;
		}
		/// <summary>
		/// Repeatedly unlinks the head, so every removed node ends with null links and no owning
		/// list.
		/// </summary>
		public virtual void Clear()
		{
			while (size > 0)
			{
				RemoveItem(m_root);
			}
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[InlineAttribute]
		public virtual void SetId(string value)
		{
			m_id = value;
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[InlineAttribute]
		public virtual string GetId()
		{
			return m_id;
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[InlineAttribute]
		public virtual bool hasNext()
		{
			// With a null cursor this reports whether the list has any node, which lets the first
			// next() call return m_root.
			if (m_cursor != null)
			{
				return m_cursor.next != null;
			}
			return m_root != null;
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[InlineAttribute]
		public virtual RxUIGPUSpriteInfo next()
		{
			if (m_cursor != null)
			{
				m_cursor = m_cursor.next;
			}
			else
			{
				m_cursor = m_root;
			}
			return m_cursor;
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[InlineAttribute]
		public virtual bool hasPrev()
		{
			if (m_cursor != null)
			{
				return m_cursor.prev != null;
			}
			return m_last != null;
		}
	}
}
