/*
 * Tells the player they cannot enter a dungeon or bounty map and why. SetMissionId and SetMapId
 * store their ids and, once the skin parts exist, fill the title, the message and the mission
 * title. OnChildrenCreated replays both in that order, so the map's display name overwrites the
 * mission title. The same order lets the map branch read m_missionId. A player immunity request is
 * sent on when the dialog is shown and off when it is removed.
 */
using System;
using Array = _root.Array;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.graphics;

using game.mission;
using game.localization;
using game.managers;
using game.asset;
using game.network;
using game.ui.data;
namespace game.ui3d.quest
{
	public class RxDenyDungeonDialog : RxPanel
	{
		private RxTextLabel m_missionTitleField;
		private RxTextLabel m_missionDescriptionField;
		private RxTextLabel m_titleField;
		
		private string m_missionId;
		private string m_mapId;
		
		public RxDenyDungeonDialog() : base("dungeons", "mc/dungeonPartyDeny") {}
		
		protected override void RegisterSkinParts()
		{
			DefineSkinPart("titleField", true, delegate(RxTextLabel element)
			{
				m_titleField = element;
				m_titleField.SetLocaleId("dungeon_deny_dialog_title");
			});
			DefineSkinPart("closeButton", true, delegate(RxButton element)
			{
				element.SetLocaleId("button_label_okay");
				element.SetCallback(Hide);
			});
			DefineSkinPart("missionTitleField", true, delegate(RxTextLabel element)
			{
				m_missionTitleField = element;
			});
			DefineSkinPart("missionPartField", true, delegate(RxTextLabel element)
			{
				element.visible = false;
			});
			DefineSkinPart("missionDescriptionField", true, delegate(RxTextLabel element)
			{
				m_missionDescriptionField = element;
				m_missionDescriptionField.SetLocaleId("dungeon_deny_message");
			});
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			
			if (success)
			{
				SetMissionId(m_missionId);
				SetMapId(m_mapId);
			}
		}
		
		public virtual void SetMissionId(string missionId)
		{
			m_missionId = missionId;
			if (m_childrenCreated && !string.IsNullOrEmpty(m_missionId))
			{
				int missionSlot = RxMissionManager.instance.GetSlotForMission(m_missionId);
				string missionScheduleId = RxMissionManager.instance.GetSlotScheduleId(missionSlot);
				if (m_missionTitleField != null)
				{
					string dispNameId = RxGlobalAssets.s_missionCSV.GetMappedString("uiTitle", m_missionId);
					m_missionTitleField.SetLocaleId(dispNameId);
				}
			}
		}
		
		override protected void LayoutChildren()
		{
			int currentY = 0;
			// Stacks the description directly under the mission title; without a title field it
			// starts at y 0.
			if (m_missionTitleField != null)
			{
				currentY = (int)m_missionTitleField.bottom;
			}
			if (m_missionDescriptionField != null)
			{
				m_missionDescriptionField.y = currentY;
				currentY = (int)m_missionDescriptionField.bottom;
			}
		}
		
		public virtual void SetMapId(string mapId)
		{
			m_mapId = mapId;
			if (m_childrenCreated && !string.IsNullOrEmpty(m_mapId))
			{
				// Bounty maps explain the block from the CanPlayMission result bits; other maps
				// get the generic dungeon text.
				if (RxProgressionManager.IsBountyMap(m_mapId))
				{
					uint deny = RxMissionManager.instance.CanPlayMission(m_missionId);
					if (m_titleField != null)
					{
						m_titleField.SetLocaleId("event_deny_dialog_title");
					}
					if (m_missionDescriptionField != null)
					{
						// A set power score bit in the CanPlayMission result picks the power score
						// message.
						if (0 != (RxMissionManager.PLAY_ERROR_POWER_SCORE_PRE_REQ_NOT_MET & deny))
						{
							m_missionDescriptionField.SetLocaleId("event_powerscore_deny_message");
						}
						else
						{
							// Only the first prerequisite mission is named in the message, passed
							// in as its title.
							Array prereqs = RxMissionManager.GetMissionPrereqsForMission(m_missionId);
							if (prereqs != null)
							{
								string firstPrereqMissionId = (string)prereqs[0];
								m_missionDescriptionField.SetLocaleId("event_prereqMission_deny_message", new Array(RxMissionManager.GetTitleForMission(firstPrereqMissionId)));
							}
							else
							{
								m_missionDescriptionField.SetLocaleId("event_deny_message");
							}
						}
					}
				}
				else
				{
					if (m_titleField != null)
					{
						m_titleField.SetLocaleId("dungeon_deny_dialog_title");
					}
					if (m_missionDescriptionField != null)
					{
						m_missionDescriptionField.SetLocaleId("dungeon_deny_message");
					}
				}
				if (m_missionTitleField != null)
				{
					// Overwrites the mission title set by SetMissionId with the map's display name
					// from the levels table.
					string dispNameId = RxGlobalAssets.s_levelsCSV.GetMappedString("dispName", m_mapId);
					m_missionTitleField.SetLocaleId(dispNameId);
				}
			}
		}
		
		override protected void OnAddedToStageAndInitialized()
		{
			// Paired with the false request sent in OnRemovedFromStage.
			RxSimulation.SendPlayerImmunityRequest(true);
		}
		
		override protected void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RxSimulation.SendPlayerImmunityRequest(false);
		}
	}
}
