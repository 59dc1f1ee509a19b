/*
 * A tutorial step that waits for one condition, chosen by its "action" attribute, before it ends.
 * LoadAttribute parses the XML attributes into fields. Execute can show a notification tooltip,
 * handles the panel, tutorial-event and pet-hub actions itself, and passes every other action to
 * Execute2D, which registers listeners, callbacks or a timer. Each handler calls End(true) once
 * its condition holds. End removes listeners, hides the tooltip, clears per-action state and then
 * reports through Complete. Execute must run after the attributes are loaded, because its branches
 * read the parsed fields.
 */
using System;
using engine.core;
using engine.math;
using flash.geom;
using flash.utils;
using flash.events;
using PlayScript;
using PlayScript.Expando;
using PlayScript.DynamicRuntime;
using game.actor;
using game.core;
using game.ui.core;
using game.ui.events;
using game.ui.tutorial;
using game.ui3d.core;
using game.ui3d.controls;
using Array = _root.Array;
using Error = _root.Error;
using XML = _root.XML;

namespace game.ui3d.tutorial.commands
{
	public class RxWaitCommand3D : RxUICommand3D
	{
		//privates
		
		private RxTooltip m_tooltip3d;
		
		/// <summary>
		/// Target identifier whose meaning depends on the action: a dialog name for panel actions,
		/// a tutorial element id for tutorialevent and buttonenable, or an item name for itemspawn.
		/// </summary>
		private string m_targetId3d;
		
		private RxUI3DElement m_element3d;
		
		//protecteds
		
		protected double m_duration = double.NaN;
		
		protected string m_action;
		
		protected string m_entities;
		
		/// <summary>
		/// Number of listed entities still awaited. Execute2D sets it from the list length and
		/// lowers it as entities spawn, die or are interacted with; the step ends when it reaches
		/// zero or below.
		/// </summary>
		protected int m_entityCounter;
		
		/// <summary>
		/// Layer for the notification tooltip; the "top" value of tooltiplayer raises it to 11.
		/// </summary>
		protected int m_tooltipLayer = 1;
		
		protected Timer m_timer;
		
		protected string m_eventName;
		
		protected string m_panelCategory;
		
		protected string m_textId;
		
		protected RxCallback m_actionCallback;
		
		protected RxVector4 m_playerPosition;
		
		protected string m_horizontalAlign = "middle";
		
		protected string m_verticalAlign = "bottom";
		
		protected Point m_tooltipOffset;
		
		/// <summary>
		/// Enabled state a watched button must reach to end a buttonenable wait.
		/// </summary>
		protected bool m_buttonEnableChangedValue = true;
		
		public RxWaitCommand3D(RxXMLNode xmlData, RxUITutorialRunner scriptRunner) : base(xmlData, scriptRunner)
		{
		}
		
		//overrides
		
		protected override bool LoadAttribute(string name, string value, RxXMLNode xmlData)
		{
			// Base-class attributes take priority; only names the base does not accept reach the
			// cases below.
			if (base.LoadAttribute(name, value, xmlData))
			{
				return true;
			}
			else if (name == "panelid")
			{
				// A value of "a.b" splits at index 1, giving target "a" and category "b"; a value
				// with no dot is only the target.
				var splitIndex = _root.String.indexOf(value, ".");
				if (splitIndex != -1)
				{
					m_panelCategory = _root.String.substr(value, splitIndex + 1);
					m_targetId3d = _root.String.substr(value, 0, splitIndex);
				}
				else
				{
					m_targetId3d = value;
				}
			}
			else if (name == "itemid" || name == "elementid3d")
			{
				m_targetId3d = value;
			}
			else if (name == "duration")
			{
				// The duration is read in seconds and stored in milliseconds for the timer, so
				// "2.5" becomes 2500; negative values are clamped to 0.
				m_duration = PSConverter.ToNumber(value) * 1000;
				if (m_duration < 0)
				{
					m_duration = 0;
				}
			}
			else if (name == "action")
			{
				value = _root.String.toLowerCase(value);
				// The value is lowercased first, so "LevelUp" is accepted as "levelup"; unknown
				// actions are reported and the attribute is rejected.
				if (value == "death" || value == "levelup" || value == "itemspawn" || value == "enterpethub" || value == "exitpethub" || value == "entityspawn" || value == "playermove" || value == "interact" || value == "tutorialevent" || value == "useability" || value == "time" || value == "panelclose" || value == "panelopen" || value == "buttonenable")
				{
					m_action = value;
				}
				else
				{
					PrintAttributeValueError(name, value, xmlData);
					return false;
				}
			}
			else if (name == "eventname")
			{
				m_eventName = value;
			}
			else if (name == "panelcategory")
			{
				m_panelCategory = value;
			}
			else if (name == "entities")
			{
				m_entities = value;
			}
			else if (name == "text" || name == "textid")
			{
				m_textId = value;
			}
			else if (name == "tooltiplayer")
			{
				// Any other value keeps layer 1 and is not reported as an error.
				if (value == "top")
				{
					m_tooltipLayer = 11;
				}
			}
			else if (name == "tooltipoffset")
			{
				// Expects exactly two comma-separated integers, so "10,-5" gives Point(10, -5).
				// Any other count prints an error, but the attribute still counts as loaded.
				Array values = _root.String.split(value, ",");
				if (values.length == 2)
				{
					m_tooltipOffset = new Point(PSConverter.ToInt(values[0]), PSConverter.ToInt(values[1]));
				}
				else
				{
					PrintAttributeValueError(name, value, xmlData);
				}
			}
			else if (name == "horizontalalign")
			{
				if (value == "left" || value == "middle" || value == "right")
				{
					m_horizontalAlign = value;
				}
				else
				{
					PrintAttributeValueError(name, value, xmlData);
					return false;
				}
			}
			else if (name == "verticalalign")
			{
				if (value == "top" || value == "middle" || value == "bottom")
				{
					m_verticalAlign = value;
				}
				else
				{
					PrintAttributeValueError(name, value, xmlData);
					return false;
				}
			}
			else if (name == "buttonenable")
			{
				// Only the exact string "true" gives true; any other value, including "True",
				// gives false.
				m_buttonEnableChangedValue = value == "true" ? true : false;
				
				// The listener is registered while attributes load, before Execute runs; End
				// removes it.
				RxUI.addEventListener("RxButtonEnableChanged", new Action<RxUIEvent>(OnButtonEnableChanged));
			}
			else
			{
				PrintAttributeError(name, xmlData);
				return false;
			}
			return true;
		}
		
		public override void Execute()
		{
			// Shown before the branches, so a branch that ends the step at once also hides it.
			if (PSConverter.ToBoolean(m_textId))
			{
				m_tooltip3d = Rx3DDialogManager.instance.ShowBasicNotification(m_textId, m_tooltipLayer, m_duration);
				m_tooltip3d.SetPositionOffset(m_tooltipOffset);
			}
			
			if (m_action == "panelclose")
			{
				// A panelclose wait cannot run without a target panel, so the step ends as not
				// completed.
				if (m_targetId3d == null)
				{
					PrintAttributeValueError("panelid", m_targetId3d, m_xmlData);
					End(false);
					return;
				}
				Rx3DDialogManager.instance.addEventListener("dialogHide", new Action<RxUIEvent>(OnDialogHidden), false, 0, true);
			}
			else if (m_action == "panelopen")
			{
				// A panel that is already visible is handled at once instead of waiting for a
				// dialogShow event that may never come.
				if (Rx3DDialogManager.instance.IsDialogVisible(m_targetId3d, m_panelCategory))
				{
					HandlePanelOpened(Rx3DDialogManager.instance.GetDialogByName(m_targetId3d));
				}
				else
				{
					Rx3DDialogManager.instance.addEventListener("dialogShow", new Action<RxUIEvent>(OnDialogShown), false, 0, true);
				}
			}
			else if (m_action == "tutorialevent")
			{
				m_element3d = RxUI3DStage.instance.GetElementByTutorialId(m_targetId3d);
				if (m_element3d != null)
				{
					// An event that has already fired ends the step immediately, because a
					// listener added now would never receive it.
					if (m_element3d.IsTutorialEventIsComplete(m_eventName))
					{
						End(true);
					}
					else
					{
						m_element3d.addEventListener(m_eventName, new Action<Event>(OnTutorialEvent), false, 0, true);
					}
				}
				else
				{
					RxLog.Error("UIScriptRunner: Couldn't load element", _root.Object_fn.Object(new string[] { "targetId3d", "xmlData" }, new object[] { m_targetId3d, m_xmlData.toString() }));
					End(false);
				}
			}
			else if (m_action == "enterpethub")
			{
				// The pet-hub actions first check the current state, so a player who is already in
				// the required state does not wait for a transition.
				if (RxMaster.IsInPetHub())
				{
					End(true);
				}
				else
				{
					RxGameEventDispatcher.instance.addEventListener("enterPetHub", new Action<Event>(OnEnterPetHub), false, 0, true);
				}
			}
			else if (m_action == "exitpethub")
			{
				if (!RxMaster.IsInPetHub())
				{
					End(true);
				}
				else
				{
					RxGameEventDispatcher.instance.addEventListener("exitPetHub", new Action<Event>(OnExitPetHub), false, 0, true);
				}
			}
			else
			{
				Execute2D();
			}
		}
		
		//protected
		
		protected virtual void Execute2D()
		{
			Array entitiesList = null;
			// m_entities holds comma-separated entity ids; the counter starts at their number.
			if (PSConverter.ToBoolean(m_entities))
			{
				entitiesList = _root.String.split(m_entities, ",");
				m_entityCounter = (int)entitiesList.length;
			}
			
			if (m_action == "levelup")
			{
				RxUI.addEventListener("HeroLevelUp", new Action<RxUIEvent>(OnHeroLevelUp));
			}
			else if (m_action == "death" || m_action == "interact" || m_action == "entityspawn")
			{
				// One callback is shared by all listed actors. End nulls it, which makes
				// DecrementEntityCounter and AddEventListenerToActor return without acting
				// afterwards.
				m_actionCallback = new RxCallback(new Action<RxCallback>(DecrementEntityCounter), null);
				foreach (string entityId in entitiesList)
				{
					var actor = RxActor.GetFirstActorWithEntityId(entityId);
					if (actor != null)
					{
						// For entityspawn, an actor that already exists counts as spawned right
						// away.
						if (m_action == "entityspawn")
						{
							m_entityCounter--;
						}
						else
						{
							AddEventListenerToActor(actor);
						}
					}
					else
					{
						// For an entity not present yet, entityspawn lowers the counter when the
						// entity spawns, while death and interact attach the callback to the actor
						// once it appears.
						RxActor.WaitForEntityToSpawn(entityId, m_action == "entityspawn" ? (Delegate)new Action<RxCallback>(DecrementEntityCounter) : new Action<RxActor>(AddEventListenerToActor));
					}
				}
				
				// With three listed entities of which two already exist, entityspawn drops the
				// counter from 3 to 1 and keeps waiting; if all three exist, it reaches 0 and the
				// step ends here.
				if (m_entityCounter <= 0)
				{
					End(true);
				}
			}
			else if (m_action == "itemspawn")
			{
				RxItem.AddItemSpawnCallback(OnItemSpawn);
			}
			else if (m_action == "playermove")
			{
				RxStage.stage.addEventListener(Event.ENTER_FRAME, new Action<Event>(OnEnterFrame));
			}
			else if (m_action == "useability")
			{
				var player = RxHeroLocal.FindPlayer();
				player.SetUseAbilityCallback(OnHeroUseAbility);
			}
			else if (m_action == "time" || m_action == null)
			{
				m_timer = new Timer(m_duration, 1);
				m_timer.addEventListener("TIMER_COMPLETE", new Action<TimerEvent>(OnTimerComplete));
				m_timer.start();
			}
		}
		
		private void AddEventListenerToActor(RxActor actor)
		{
			// Skips registration after End, when a late spawn would otherwise attach a callback to
			// a finished step.
			if (m_actionCallback == null)
			{
				return;
			}
			var isDeath = m_action == "death";
			if (isDeath)
			{
				actor.AddDeathEventCallback(m_actionCallback);
			}
			else
			{
				actor.AddMouseInteractCallback(m_actionCallback);
			}
		}
		
		protected virtual void OnEnterFrame(Event e)
		{
			var hero = RxHeroLocal.FindPlayer();
			if (hero != null)
			{
				if (!hero.IsInitialized())
				{
					RxLog.Warning("hero not initialized?");
					return;
				}
				var pos = hero.GetPos();
				if (pos != null)
				{
					// The first frame with a position records a baseline. Later frames end the
					// step once x or z differs from it; a change in y alone does not count.
					if (m_playerPosition == null)
					{
						m_playerPosition = new RxVector4();
						m_playerPosition.Copy(pos);
					}
					else
					{
						if (pos.x != m_playerPosition.x || pos.z != m_playerPosition.z)
						{
							End(true);
						}
					}
				}
			}
		}
		
		private void OnItemSpawn(RxItem item)
		{
			// End clears the target, so spawn callbacks that arrive after the step has finished do
			// nothing.
			if (m_targetId3d == null)
			{
				return;
			}
			if (item.GetItemName() == m_targetId3d)
			{
				End(true);
			}
		}
		
		private void DecrementEntityCounter(RxCallback cb = null)
		{
			if (m_actionCallback == null)
			{
				return;
			}
			// With two deaths required, the counter goes 2, then 1, then 0, and the second call
			// ends the step.
			m_entityCounter--;
			if (m_entityCounter <= 0)
			{
				End(true);
			}
		}
		
		protected virtual void OnTutorialEvent(Event e)
		{
			End(true);
		}
		
		private void OnHeroLevelUp(RxUIEvent e)
		{
			// Only a level-up of the local hero ends the step; other heroes' level-ups are
			// ignored.
			if (e.data == RxHeroLocal.FindPlayer())
			{
				RxUI.removeEventListener("HeroLevelUp", new Action<RxUIEvent>(OnHeroLevelUp));
				End(true);
			}
		}
		
		private void OnTimerComplete(TimerEvent e)
		{
			End(true);
		}
		
		private void OnHeroUseAbility(string abilityName)
		{
			RxAbilitiesForPlayer abilities = RxHeroLocal.GetAbilities();
			string skillName = RxAbilities.AbilityNameToSkillName(abilityName);
			// The step ends when the used ability maps to a skill name; abilities with no skill
			// mapping are ignored.
			if (skillName != null)
			{
				End(true);
			}
		}
		
		protected virtual void HandlePanelOpened(RxDialog dialog)
		{
			// A null dialog leaves the step waiting.
			if (dialog != null)
			{
				// The panel must be both shown and initialized; otherwise the step waits for its
				// RxInitialized event.
				if (dialog.IsInitialized())
				{
					End(true);
				}
				else
				{
					dialog.addEventListener("RxInitialized", new Action<Event>(OnPanelOpenedAndInitialized), false, 0, true);
				}
			}
		}
		
		protected virtual void OnPanelOpenedAndInitialized(Event e)
		{
			((EventDispatcher)e.target).removeEventListener("RxInitialized", new Action<Event>(OnPanelOpenedAndInitialized));
			End(true);
		}
		
		protected virtual void OnDialogShown(RxUIEvent e)
		{
			var dialog = e.data as RxDialog;
			if (dialog != null && dialog.name == m_targetId3d)
			{
				// With no category set, a matching name is enough; otherwise the dialog's context
				// must equal the category as well.
				if (m_panelCategory == null || dialog.GetContext() == m_panelCategory)
				{
					HandlePanelOpened(dialog);
					Rx3DDialogManager.instance.removeEventListener("dialogShow", new Action<RxUIEvent>(OnDialogShown));
				}
			}
		}
		
		protected virtual void OnDialogHidden(RxUIEvent e)
		{
			var dialog = e.data as RxDialog;
			if (dialog != null && dialog.name == m_targetId3d)
			{
				// Uses the same name and category test as OnDialogShown.
				if (m_panelCategory == null || dialog.GetContext() == m_panelCategory)
				{
					Rx3DDialogManager.instance.removeEventListener("dialogHide", new Action<RxUIEvent>(OnDialogHidden));
					End(true);
				}
			}
		}
		
		protected virtual void OnEnterPetHub(Event e)
		{
			if (m_action == "enterpethub")
			{
				End(true);
			}
		}
		
		protected virtual void OnExitPetHub(Event e)
		{
			if (m_action == "exitpethub")
			{
				End(true);
			}
		}
		
		protected virtual void OnButtonEnableChanged(RxUIEvent e)
		{
			// Ends only when the changed button is the element with the target tutorial id and its
			// new enabled state equals the wanted value.
			if (e.data is RxButton)
			{
				RxUI3DElement element = RxUI3DStage.instance.GetElementByTutorialId(m_targetId3d);
				if (element != null && element is RxButton)
				{
					RxButton button = e.data as RxButton;
					RxButton element3d = element as RxButton;
					
					if (button == element3d && button.enabled == m_buttonEnableChangedValue)
					{
						End(true);
						RxUI.removeEventListener("RxButtonEnableChanged", new Action<RxUIEvent>(OnButtonEnableChanged));
					}
				}
			}
		}
		
		public override void End(bool markCompleted)
		{
			// Listeners for all actions are removed, whichever action actually ran.
			Rx3DDialogManager.instance.removeEventListener("dialogShow", new Action<RxUIEvent>(OnDialogShown));
			Rx3DDialogManager.instance.removeEventListener("dialogHide", new Action<RxUIEvent>(OnDialogHidden));
			RxUI.removeEventListener("RxButtonEnableChanged", new Action<RxUIEvent>(OnButtonEnableChanged));
			RxGameEventDispatcher.instance.removeEventListener("enterPetHub", new Action<Event>(OnEnterPetHub));
			RxGameEventDispatcher.instance.removeEventListener("exitPetHub", new Action<Event>(OnExitPetHub));
			
			// Hides a tooltip shown by Execute, including when a branch ended the step
			// immediately.
			if (m_tooltip3d != null)
			{
				m_tooltip3d.Hide(true);
				m_tooltip3d = null;
			}
			if (m_element3d != null)
			{
				m_element3d.removeEventListener(m_eventName, new Action<Event>(OnTutorialEvent));
			}
			// Stops the timer so it cannot fire again after the step ends.
			if (m_timer != null)
			{
				m_timer.stop();
				m_timer.removeEventListener("TIMER_COMPLETE", new Action<TimerEvent>(OnTimerComplete));
			}
			// Death callbacks are removed only from actors present now; interact callbacks are not
			// removed here, but nulling m_actionCallback stops new ones and makes old ones do nothing.
			if (m_action == "death" && PSConverter.ToBoolean(m_entities))
			{
				var entityIds = _root.String.split(m_entities, ",");
				foreach (string entityId in entityIds)
				{
					var actor = RxActor.GetFirstActorWithEntityId(entityId);
					if (actor != null)
					{
						actor.RemoveDeathEventCallback(m_actionCallback);
					}
				}
			}
			else if (m_action == "itemspawn")
			{
				RxItem.RemoveItemSpawnCallback(OnItemSpawn);
				// Clearing the target makes any pending OnItemSpawn call return early.
				m_targetId3d = null;
			}
			else if (m_action == "playermove")
			{
				RxStage.stage.removeEventListener(Event.ENTER_FRAME, new Action<Event>(OnEnterFrame));
				// Clearing the baseline makes a later run record a new starting position.
				m_playerPosition = null;
			}
			else if (m_action == "useability")
			{
				var player = RxHeroLocal.FindPlayer();
				player.SetUseAbilityCallback(null);
			}
			// Nulling the shared callback makes any entity callbacks still registered return
			// early.
			m_actionCallback = null;
			RxUI.removeEventListener("HeroLevelUp", new Action<RxUIEvent>(OnHeroLevelUp));
			// Completion is reported only after all cleanup is done.
			Complete(markCompleted);
		}
	}
}
