/*
 * Holds one item record, a fragment flag and an inventory type that defaults to 0, all fixed at
 * construction. RxSkillRuneRenderer.SetData reads them through the three getters to choose and
 * draw its view.
 */
using System;

using _root;

using PlayScript;

using game.network;

namespace game
{
namespace ui3d
{
namespace skills
{

public class RxSkillRuneRendererData : _root.Object
{
	private RxItemRecord m_itemRecord;
	private bool m_isFragment;
	private int m_inventoryType;

	public RxSkillRuneRendererData (RxItemRecord itemRecord, bool isFragment, int inventoryType = 0) : base()
	{
		m_itemRecord = itemRecord;
		m_isFragment = isFragment;
		m_inventoryType = inventoryType;
	}

	public virtual RxItemRecord GetItemRecord ()
	{
		return m_itemRecord;
	}

	public virtual bool GetIsFragment ()
	{
		return m_isFragment;
	}

	public virtual int GetInventoryType ()
	{
		return m_inventoryType;
	}
}

}
}
}
