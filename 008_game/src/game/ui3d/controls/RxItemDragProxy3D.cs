/*
 * Acts as the floating image that follows the pointer while an item is dragged. It is built from
 * skin parts: an equipment slot that shows the item, an optional skill slot, and a frame. Its
 * setters may be called before those children exist. In that case each setter queues itself with
 * its argument and runs again later. UpdateDisplayState centres the slot and the frame on the
 * proxy's origin.
 */
using System;
using PlayScript;
using Array = _root.Array;
using _root;

using game.ui3d.core;
using game.ui3d.controls;
using game.network;
using game.ui3d.layouts;
using game.events;

using game.ui3d.skills;

namespace game.ui3d.controls
{
	public class RxItemDragProxy3D : RxXFLElement
	{
		protected RxUI3DElement m_dragFrame;
		protected RxEquipmentSlot m_equipmentSlot;
		protected RxSkillBarSlot m_skillSlot;

        public RxItemDragProxy3D(string xflFileName=null, string symbolName=null, bool preloadBitmaps=false)
			: base(xflFileName, symbolName, preloadBitmaps)
		{
			// Mouse input is turned off so the proxy never catches the pointer events meant for
			// whatever lies under the drag.
			mouseEnabled = false;
			mouseChildren = false;
		}

		override protected void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element)
		{
			if (name == "equipmentSlot")
			{
				m_equipmentSlot = element as RxEquipmentSlot;
				m_equipmentSlot.SetAutoLayout(true);
			}
			else if (name == "skillSlot")
			{
                m_skillSlot = element as RxSkillBarSlot;
			}
			else if (name == "dragFrame")
			{
				m_dragFrame = element;
			}
		}

		public virtual void SetFrameVisible ( bool value )
		{
			// This delegate re-enters the method with the same argument. AddInternalInitCallback
			// receives it while the children are missing.
			Action<bool> action = delegate(bool p_value)
			{
				SetFrameVisible(p_value);
			};

			if (m_childrenCreated)
			{
				if (m_dragFrame != null )
				{
					m_dragFrame.visible = value;
				}
			}
			else
			{
				AddInternalInitCallback(action, new Array(value));
			}
		}

		public virtual void SetItemRecord ( RxItemRecord itemRecord )
		{
			Action<RxItemRecord> action = delegate(RxItemRecord p_data)
			{
				SetItemRecord(p_data);
			};

			if (m_childrenCreated)
			{
				if (m_equipmentSlot != null )
				{
					m_equipmentSlot.SetData(itemRecord);
				}
			}
			else
			{
				AddInternalInitCallback(action, new Array(itemRecord));
			}
		}

		/// <summary>
		/// Only explicitly set sizes are applied. The slot is centred on the origin and the frame
		/// is twice as large. For example, a width of 80 puts the slot at x -40 and gives the frame
		/// width 160 at x -80.
		/// </summary>
		override protected void UpdateDisplayState()
		{
			if ( m_childrenCreated )
			{
				if (!double.IsNaN(explicitWidth))
				{
					if (m_equipmentSlot != null )
					{
						m_equipmentSlot.width = width;
						m_equipmentSlot.x = -width * 0.5;
					}

					if (m_dragFrame != null )
					{
						m_dragFrame.width = width * 2;
						m_dragFrame.x = -m_dragFrame.width * 0.5;
					}
				}

				if (!double.IsNaN(explicitHeight))
				{
					if (m_equipmentSlot != null )
					{
						m_equipmentSlot.height = height;
						m_equipmentSlot.y = -height * 0.5;
					}

					if (m_dragFrame != null )
					{
						m_dragFrame.height = height * 2;
						m_dragFrame.y = -m_dragFrame.height * 0.5;
					}
				}
			}
		}

		override protected void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();

			if ( m_equipmentSlot != null )
			{
				// Clearing the slot's data when leaving the stage keeps the proxy from holding the
				// dragged item between drags.
				m_equipmentSlot.SetData(null);
			}
		}
	}
}
