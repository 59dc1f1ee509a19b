/*
 * Header button for a group of missions that share a subtype string. SetData takes that subtype as
 * its data and switches the visual symbol. Once the skin's children exist, it sets locale ids and
 * the icon through virtual hooks, raises a new-mission counter, and recomputes the enabled state.
 * UpdateDisplayState then shows either the lock image or the icon. The hook methods here do
 * nothing or return null, so a subclass supplies the per-subtype text, icon, symbol and
 * prerequisite checks.
 */
using engine.asset;
using engine.core;
using engine.localization;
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
using _root;
using System;


namespace game.ui3d.quest
{	
	public class RxEventListHeaderButton : RxButton
	{
		private RxBitmap m_lockImage;
		
		public RxEventListHeaderButton() : base()
		{
			this.SetApplyDisabledFilters(true);
			this.SetAutoLayoutLabel(false, false);
			return;
		}
		
		protected override void  RegisterSkinParts()
		{
			base.RegisterSkinParts();
			// Skins may name the lock bitmap either "lock" or "lockImage"; both fill the same
			// field.
			DefineSkinPart("lock", true, delegate (RxBitmap element)
			{
				m_lockImage = element;
				return;
			}
			);
			DefineSkinPart("lockImage", true, delegate (RxBitmap element)
			{
				m_lockImage = element;
				return;
			}
			);
			return;
		}
		
		public override void SetData(object value)
		{
			this._data = value;
			string type = this._data as string;
			if (type != null)
			{
				// Runs before the children check, so the symbol can be switched even when skin
				// parts do not exist yet.
				this.UpdateXFLSymbolForType(type);
			}
			if (this.m_childrenCreated)
			{
				// Non-string or null data clears the label.
				if (type == null)
				{
					this.SetLabel(string.Empty);
				}
				else
				{
					this.SetHeaderAndDescriptionLocaleIds(type);
					if (this.m_icon != null)
					{
						this.SetIconUrl(this.GetIconUrlForSubType(type), false);
					}
					int counterValue = 0;
					// The counter works as a flag rather than a count. It becomes 1 as soon as any
					// active mission of this subtype is new, and stays 0 if none is or the list is
					// null.
					Vector<string> missions = RxMissionManager.instance.GetActiveMissionsWithSubType(type);
					if (missions != null)
					{
							string missionId;
							Vector<string>.VectorEnumeratorStruct enumerator = Vector<string>.GetValueEnumerator(missions);
							while (enumerator.MoveNext())
							{
								missionId = enumerator.Current;
								if (RxMissionManager.instance.IsMissionNew(missionId))
								{
									counterValue = 1;
									break;
								}
							}
					}
					this.SetCounterValue(counterValue, true);
				}
				this.UpdateEnabledState();
			}
			return;
		}
		
		protected virtual void  SetHeaderAndDescriptionLocaleIds(string subType)
		{
		}
		
		protected virtual string GetIconUrlForSubType(string subType)
		{
			return null;
		}
		
		protected virtual void  UpdateEnabledState()
		{
			string tooltipStringId = null;
			_root.Array tooltipParams = null;
			// The button counts as ready whenever it holds any data.
			int isReady = this._data != null ? 1 : 0;
			string type = this._data as string;
			this.CheckPreReqs(type, tooltipStringId, tooltipParams);
			this.SetEnabled(isReady != 0, false);
			if (isReady != 0)
			{
				// Clears the tooltip while enabled.
				this.SetTooltip(null, "top", null, null, null, null, -1, 0, 0);
			}
			else if (type != null)
			{
				this.SetTooltip(new _root.Object(	"localeId", tooltipStringId,
											"localeParams", tooltipParams,
											"width", 225,
											"multiline", true), "top", null, null, null, null, -1, 0, 0);
			}
			return;
		}
		
		protected virtual void  CheckPreReqs(string subType, string tooltipStringId, _root.Array tooltipParams)
		{
		}
		
		protected override void  UpdateDisplayState()
		{
			base.UpdateDisplayState();
			if (this.m_lockImage != null)
			{
				// Lock and icon are exclusive: the lock shows only while disabled, the icon only
				// while enabled.
				this.m_lockImage.visible = !this.enabled;
			}
			if (this.m_icon != null)
			{
				this.m_icon.visible = this.enabled;
			}
			return;
		}
		
		protected virtual void  UpdateXFLSymbolForType(string subType)
		{
		}
	}
}
