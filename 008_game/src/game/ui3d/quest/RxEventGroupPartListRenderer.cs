/*
 * Renders one numbered cell in a mission group's part list from an RxMission_MissionScheduleData.
 * SetData reads the mission's position in its group from the mission CSV. It also asks
 * RxMissionManager whether the mission is completed and which part of the group is active. It then
 * shows one of three states: a completion icon, the normal label for the active part, or the
 * locked label for other unfinished parts. UpdateDisplayState handles hover and selection visuals
 * separately from that data state.
 */
using engine.asset;
using engine.core;
using engine.localization;
using engine.math;
using engine.resource;
using engine.ui;
using flash.display;
using flash.errors;
using flash.events;
using flash.external;
using flash.filters;
using flash.geom;
using flash.media;
using flash.net;
using flash.printing;
using flash.system;
using flash.text;
using flash.ui;
using flash.utils;
using game.actor;
using game.asset;
using game.localization;
using game.messages;
using game.messages.mission;
using game.network;
using game.scene;
using game.ui.core;
using game.ui.events;
using game.ui.utils;
using game.ui3d.controls;
using game.ui3d.layouts;
using game.mission;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;


namespace game.ui3d.quest
{	
	public class RxEventGroupPartListRenderer : RxButton
	{
		private RxBitmap m_selectedHighlight;
		
		private RxTextLabel m_labelFieldLocked;
		
		public RxEventGroupPartListRenderer() : base()
		{
			return;
		}
		
		protected override void  RegisterSkinParts()
		{
			base.RegisterSkinParts();
			DefineSkinPart("selectedHighlight", true, delegate (RxBitmap element)
			{
				m_selectedHighlight = element;
				return;
			}
			);
			DefineSkinPart("labelFieldLocked", true, delegate (RxTextLabel element)
			{
				m_labelFieldLocked = element;
				return;
			}
			);
			return;
		}
		
		public override void SetData(object value)
		{
			this._data = value;
			RxMission_MissionScheduleData missionData = value as RxMission_MissionScheduleData;
			// The CSV "groupOrder" is zero-based and defaults to 0, so adding one gives the
			// displayed number; a mission at groupOrder 2 shows "3".
			string label = PSConverter.ToString(RxGlobalAssets.s_missionCSV.GetMappedInt("groupOrder", missionData.missionId, 0) + 1);
			bool isCompleted = RxMissionManager.instance.IsMissionCompleted(missionData.missionId);
			int activeMissionIndex = RxMissionManager.instance.GetActiveMissionIndexForGroupContainingMission(missionData.missionId);
			if (this.m_icon != null)
			{
				this.m_icon.visible = isCompleted;
			}
			if (this.m_labelField != null)
			{
				// The active index is compared with this cell's grid position, so the cell order
				// must match the group order for the right part to be marked active.
				this.m_labelField.visible = !isCompleted && activeMissionIndex == this.GetCellIndex();
			}
			if (this.m_labelFieldLocked != null)
			{
				this.m_labelFieldLocked.text = label;
				// Completed parts hide both labels and show only the icon.
				this.m_labelFieldLocked.visible = !isCompleted && !(activeMissionIndex == this.GetCellIndex());
			}
			this.SetLabel(label);
			return;
		}
		
		/// <summary>
		/// Replaces the base display state without calling it: the background stays visible, the
		/// hover highlight follows the mouse, and both selection visuals follow _selected.
		/// </summary>
		protected override void  UpdateDisplayState()
		{
			if (this.m_highlight != null)
			{
				this.m_highlight.visible = this.IsMouseOver();
			}
			if (this.m_background != null)
			{
				this.m_background.visible = true;
			}
			if (this.m_toggledBackground != null)
			{
				this.m_toggledBackground.visible = this._selected;
			}
			if (this.m_selectedHighlight != null)
			{
				this.m_selectedHighlight.visible = this._selected;
			}
			return;
		}
	}
}
