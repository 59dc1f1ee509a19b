/*
 * A one-line label placed above an actor that reports when the apprentice is available. Once its
 * skin is built, it adds itself to the 3D stage layer. While it is on stage, it sits in the UI
 * update queue. Update polls the offline-progression manager for the remaining time and rewrites
 * the text only when that string changes. UpdateLabel anchors the label to an actor and stores the
 * fallback locale id.
 */
using game.ui3d.core;
using game.ui3d.controls;
using game.actor;
using game.managers;
using game.asset;
using game.ui3d.graphics.utils;
using game.ui.core;
using game.ui.events;
using engine.tween;
using engine.tween.easing;
using engine.core;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using flash.display;
using flash.text;
using flash.events;
using flash.geom;
using game.offlineprogression;
using Array = _root.Array;

namespace game.ui3d.hud
{
	public class RxApprenticeLabel : RxXFLElement
	{
		private RxTextLabel m_text;
		private RxUIAnchor m_anchor;
		private string m_localeId;
		/// <summary>
		/// Holds the last time string that Update saw. It starts as the sentinel "unset", so the
		/// first poll differs from it even when the result is null.
		/// </summary>
		private string m_setTimeRemainingString = "unset";
		
		public RxApprenticeLabel () : base("globals", "apprenticeText")
		{
		}
		
		protected override void RegisterSkinParts ()
		{
			DefineSkinPart("text", true, 
			               new Action<RxTextLabel>((element) =>
                                                   {
				m_text = element;
				m_text.SetMaxLines(1);
				// Reset each time the text part is bound, so the next Update fills the new label.
				m_setTimeRemainingString = "unset";
				}));
			
		}
		
		protected override void OnChildrenCreated (bool success)
		{
			base.OnChildrenCreated(success);

			if (success)
			{
				RxUI3DStage.instance.AddElementToLayer(this, 0, 0);
			}
		}
		
		protected override void OnAddedToStage ()
		{
		    RxUI.AddElementToUpdateQueue(this);
		}
		
		protected override void OnRemovedFromStage ()
		{
			RxUI.RemoveElementFromUpdateQueue(this);
		}
		
		public virtual void Hide ()
		{
			RxUI3DStage.instance.RemoveElementFromLayer(this);
		}
		
		public override void Update (double deltaTime)
		{			
			var quest = RxOfflineProgressionManager.instance.GetTimeRemainingForOfflineQuest();
				
			// When the value changes, a non-empty time shows the countdown text with that time as
			// its parameter. A null or empty time falls back to the stored locale id, and the
			// manager decides visibility.
			if(quest != m_setTimeRemainingString)
			{
				if(PSConverter.ToBoolean(quest))
				{
					m_text.SetLocaleId("hub_apprentice_available_in", new Array("" + quest));
				}
				else
				{
					m_text.SetLocaleId(m_localeId);
					m_text.visible = RxOfflineProgressionManager.instance.ShouldShowApprenticeLabel();
				}
			}
			else if(quest == null && m_text != null)
			{
				m_text.visible = RxOfflineProgressionManager.instance.ShouldShowApprenticeLabel();
			}
			
			m_setTimeRemainingString = quest;
		}
	
		public virtual void UpdateLabel (RxActorState actor, String localeId)
		{
			if (m_childrenCreated)
			{
				if(actor == null)
				{
					// A null actor returns before the locale id is stored.
					return;
				}
				
				// The anchor is created only once. Later calls only replace the locale id, even if
				// they pass a different actor.
				if (m_anchor == null)
				{
					m_anchor = new RxUIAnchor(this);
					// Places the label above the actor, offset by 40 units vertically.
					m_anchor.SetPositionOffset(new Point(0,40));
					m_anchor.SetPlacement("top");
					m_anchor.AnchorToActor(actor);
				}
				
				m_localeId = localeId;
			}
			else
			{
				// Before the children exist, the call is queued with both arguments and replayed
				// later.
				AddInternalInitCallback(new Action<RxActorState, string>(UpdateLabel), new Array(actor, localeId));
			}
		}
	}
}
