/*
 * Displays HUD notification icons for skills, items, achievements, the forge and bounties. Mouse
 * input is disabled on the box and its children, so the icons only display state. Skin parts are
 * stored as they are defined; once children are created the forge and bounty icons are refreshed
 * from inventory escrow and mission state, and the counter setters drive the other three. When an
 * icon's visibility may change, the HUD is told to recompute its display state.
 */
using System;
using engine.tween;
using game.inventory;
using game.mission;
using game.ui3d.controls;
using game.ui3d.core;
using _root;

namespace game.ui3d.hud
{
	public class RxHudIconNotificationBox : RxXFLElement
	{			
		private RxButton m_skillIcon;
		private RxButton m_itemsIcon;
		private RxButton m_achievementsIcon;
		private RxButton m_forgeIcon;
		private RxButton m_bountyIcon;
		
		public RxHudIconNotificationBox(string xflFileName = null, string symbolName = null)
			: base(xflFileName, symbolName)
		{
			mouseChildren = false;
			mouseEnabled = false;
		}
		
		protected override void RegisterSkinParts()
		{
			DefineSkinPart("skillIcon", true, (RxButton element) =>
			{
				m_skillIcon = element;
				m_skillIcon.GetTextLabel().SetMaxLines(2, true);
			});
			
			DefineSkinPart("itemsIcon", true, (RxButton element) =>
			{
				m_itemsIcon = element;
			});
			
			DefineSkinPart("achievementsIcon", true, (RxButton element) =>
			{
				m_achievementsIcon = element;
			});
			
			DefineSkinPart("forgeIcon", true, (RxButton element) =>
			{
				m_forgeIcon = element;
				m_forgeIcon.SetLocaleId("hud_item_ready");
				m_forgeIcon.GetTextLabel().SetMaxLines(2, true);
			});
			
			DefineSkinPart("bountyIcon", true, (RxButton element) =>
			{
				m_bountyIcon = element;
				m_bountyIcon.SetLocaleId("hud_new_bounties");
				m_bountyIcon.GetTextLabel().SetMaxLines(2, true);
			});
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			
			if (success)
			{
				CheckEscrowSlots();
				CheckBountyState();
			}
		}

		public virtual void CheckEscrowSlots()
		{
			// Only escrow type 1 is checked, and it maps to the forge icon.
			OnEscrowStatusUpdated(1u);
		}
		
		public virtual void OnEscrowStatusUpdated(uint escrowType)
		{
			RxUI3DElement icon = GetIconForEscrowType(escrowType);
			if (icon != null)
			{
				// Visible when slot 0 of this escrow type is ready; the HUD is invalidated on
				// every call, even if visibility did not change.
				icon.visible = RxInventoryManager.IsEscrowSlotReady(escrowType, 0);
			
				RxHud hud = RxUI3DStage.instance.GetHud();
				if (hud != null)
					hud.InvalidateDisplayState();
			}
		}

		public virtual void CheckBountyState()
		{
			if (m_bountyIcon == null)
				return;
			
			// Shown only when the bounty vendor mission is complete and a new mission is
			// available.
			m_bountyIcon.visible = RxMissionManager.instance.IsVendorMissionComplete("bounty") && RxMissionManager.instance.IsMissionAvailableAndNew(null);
		}
		
		private RxUI3DElement GetIconForEscrowType(uint escrowType)
		{
			switch (escrowType)
			{
				case 1u:
					return m_forgeIcon;
			}
			// Other escrow types return null, so OnEscrowStatusUpdated ignores them.
			return null;
		}
		
		public virtual void SetAchievementIconCounterValue(int value)
		{
			SetButtonCounterValue(m_achievementsIcon, value);
		}
		
		public virtual void SetItemIconCounterValue(int value)
		{
			SetButtonCounterValue(m_itemsIcon, value);
		}
		
		public virtual void SetSkillIconCounterValue(int value, string localeId = null, _root.Array localeParams = null)
		{
			SetButtonCounterValue(m_skillIcon, value, localeId, localeParams);
		}
		
		private void SetButtonCounterValue(RxButton button, int value, string localeId = null, _root.Array localeParams = null)
		{
			if (button != null)
			{
				bool wasVisible = button.visible;
				
				button.SetCounterValue(value, true);
				// A zero count hides the icon and any other value shows it.
				button.visible = value != 0;
				button.SetLocaleId(localeId, localeParams);
				
				// The HUD is invalidated only on a visibility change; going from 3 to 0 hides a
				// visible icon and invalidates, while going from 3 to 4 does not.
				if (wasVisible != button.visible)
				{
					RxHud hud = RxUI3DStage.instance.GetHud();
					if (hud != null)
						hud.InvalidateDisplayState();
				}
			}
		}
	}
}
