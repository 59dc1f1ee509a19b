/*
 * A dialog that lists either the local player's learned active skills or their unique consumable
 * item names in a grid, so one can be assigned to a skill bar slot. Skin parts are captured in
 * OnSkinPartAdded as they are created. OnChildrenCreated then takes the grid's padding from the
 * skin's offsets and fills the grid once the dialog is on stage. UpdateView rebuilds the grid's
 * data and the title whenever the mode changes after creation. LayoutChildren wraps the background
 * around the grid, PositionDialog places the dialog above the target slot, and grid clicks are
 * dispatched again as RxSelectionChanged events.
 */
using System;
using _root;

using flash.display;
using flash.events;
using engine.math;

using game.ui3d.controls;
using game.ui3d.core;
using game.ui.data;
using game.actor;
using game.ui3d.events;
using game.ui.events;
using game.inventory;

namespace game.ui3d.skills
{

public class RxAssignActionDialog : RxDialog
{
	private bool m_isAssigningSkill = false;	// 如果是技能就只显示技能列表，如果不是则显示消耗品列表
	private int m_gridXPadding = 0;
	private int m_gridYPadding = 0;
	private RxSkillBarSlot m_targetSlot;		// 记录技能要分配到哪个技能槽里

	/// <summary>
	/// isAssigningSkill lists skills to assign; otherwise the dialog lists consumables.
	/// </summary>
	public RxAssignActionDialog(bool isAssigningSkill, string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame)
	{
		m_isAssigningSkill = isAssigningSkill;
	}

	protected RxTextLabel m_titleLabel;
	protected RxBitmap m_background;
	protected RxDataGrid m_itemGrid;

	protected override void OnSkinPartAdded(string name, RxUI3DElement element)
	{
		if (name == "titleLabel")
		{
			m_titleLabel = element as RxTextLabel;
			// The title is placed above the background in LayoutChildren, so leaving it out of the
			// bounds keeps it out of the dialog's measured size.
			m_titleLabel.includeInBounds = false;
		}
		else if (name == "background")
		{
			m_background = element as RxBitmap;
		}
		else if (name == "itemGrid")
		{
			m_itemGrid = element as RxDataGrid;
			m_itemGrid.GetLayout().SetSizeToContent(true);
			m_itemGrid.SetClippingEnabled(false);
			// Every grid cell is set up through OnSkillSlotCreated, so each slot picks up the mode
			// that is current when it is created.
			m_itemGrid.SetCellClassInitializer(new Action<RxSkillBarSlot, int>(OnSkillSlotCreated));
			// The final argument makes this a weak-reference listener.
			m_itemGrid.addEventListener("childClicked", new Action<RxDataGridEvent>(OnSkillSlotClicked), false, 0, true);
		}
	}

	protected override void OnChildrenCreated(bool success)
	{
		base.OnChildrenCreated(success);
		
		if (success)
		{
			if (m_background != null && m_itemGrid != null)
			{
				// Padding is the grid's offset inside the background as laid out in the skin. For
				// example, a grid at x 12 over a background at x 4 gives 8, which LayoutChildren
				// applies on both sides.
				m_gridXPadding = (int)(m_itemGrid.x - m_background.x);
				m_gridYPadding = (int)(m_itemGrid.y - m_background.y);
			}

			// Off stage the view is not filled here.
			if (stage != null)
			{
				UpdateView();
			}
		}
	}

	public virtual RxSkillBarSlot GetTargetSlot()
	{
		return m_targetSlot;
	}

	public virtual void SetTargetSlot(RxSkillBarSlot slot)
	{
		m_targetSlot = slot;
	}

	public virtual void SetIsAssigningSkill(bool value)
	{
		m_isAssigningSkill = value;
		if (m_childrenCreated)
		{
			UpdateView();
		}
	}

	protected virtual void UpdateView()
	{
		if (!m_childrenCreated)
		{
			return;
		}

		// With no player the grid keeps its old data, but the title is still updated below.
		RxHeroLocal player = RxHeroLocal.FindPlayer();
		if (player != null)
		{
			uint playerClass = player.GetPlayerClass();
			// The list can be null when the inventory, abilities or skill tree are missing, and it
			// is wrapped in a collection anyway.
			Vector<string> list = (!m_isAssigningSkill ? GetConsumableList() : GetActiveSkillsList());
			if (m_itemGrid != null)
			{
				m_itemGrid.SetDataProvider(new RxArrayCollection(list));
			}
		}
		
		if (m_titleLabel != null)
		{
			m_titleLabel.SetLocaleId( !m_isAssigningSkill ? "label_item_assign" : "label_skill_assign", null, false);
		}
	}

	private Vector<string> GetConsumableList()
	{
		RxInventory localPlayerInventory = RxInventoryManager.GetLocalPlayerInventory();
		if (localPlayerInventory != null)
		{
			return localPlayerInventory.GetUniqueConsumableItemNames();
		}
		return null;
	}

	private Vector<string> GetActiveSkillsList()
	{
		RxHeroLocal player = RxHeroLocal.FindPlayer();
		if (player == null)
		{
			return null;
		}

		RxAbilities abilities = RxHeroLocal.GetAbilities();
		if (abilities == null)
		{
			return null;
		}
		
		Vector<string> assignSkills = null;
		RxSkillTreeData skillTree = RxAbilitiesForPlayer.GetSkillTreeForClass(player.GetPlayerClass());
		if (skillTree != null)
		{
			Vector<string> activeSkills = skillTree.GetActiveSkills();
			assignSkills = new Vector<string>();
			
			foreach (string activeSkillName in activeSkills)
			{
				int activeSkillId = RxAbilities.SkillNameToId(activeSkillName);

				// 主动技能目前只将已经学过的技能放入到可配置的技能列表中
				if (abilities.GetSkillRank(activeSkillId, true, false, true) > 0)
				{
					assignSkills.push(activeSkillName);
				}
			}
		}

		return assignSkills;
	}

	protected virtual void OnSkillSlotClicked(RxDataGridEvent @event)
	{
		// The selection event is only built when something listens for it.
		if(hasEventListener("RxSelectionChanged"))
		{
			RxUISelectionEvent sel = new RxUISelectionEvent("RxSelectionChanged");
			sel.targetElement = @event.child;
			dispatchEvent(sel);
		}
	}

	protected virtual void OnSkillSlotCreated(RxSkillBarSlot slot, int index)
	{
		slot.SetLocation(2u);
		slot.SetIsSkillSlot(m_isAssigningSkill);
		slot.SetVisiblityOfKeyShortcut(false);
	}

	protected override void PositionDialog()
	{
		if (m_targetSlot == null)
		{
			base.PositionDialog();
		}
		else
		{
			RxVector4 pos = m_targetSlot.localToGlobal();
			// The dialog is centred over the slot using its width minus 70. For example, a width
			// of 270 with the slot at x 500 gives x 400. The result is then clamped to the stage's
			// left and right edges.
			x = pos.x - (int)((width - 70) / 2);
			if (x < 0)
			{
				x = 0;
			}
			else if (right > RxUI3DStage.instance.width)
			{
				x = RxUI3DStage.instance.width - width;
			}
			// The dialog's bottom edge sits 26 above the slot's top.
			y = pos.y - height - 26;
		}
	}

	protected override void LayoutChildren()
	{
		// These are fallback sizes used when the skin has no grid.
		double w = 100;
		double h = 50;
		if (m_itemGrid != null)
		{
			// For example, a grid 200 wide with a padding of 8 gives a background 216 wide.
			w = m_itemGrid.width + m_gridXPadding * 2;
			h = m_itemGrid.height + m_gridYPadding * 2;
		}

		if (m_background != null)
		{
			m_background.width = w;
			m_background.height = h;
		}

		if (m_titleLabel != null)
		{
			m_titleLabel.x = (int)((w - m_titleLabel.width) / 2);
			m_titleLabel.y = -m_titleLabel.height;
		}
	}

}

}
