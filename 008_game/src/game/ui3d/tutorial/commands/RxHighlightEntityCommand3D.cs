/*
 * Highlights one actor in the world, found as the local hero, as an entity by id, or as an item by
 * name or type, with a tooltip, an optional spotlight and mouse input limited to that actor.
 * Execute looks the actor up and, if it is not there yet, registers a spawn callback.
 * OnEntitySpawned then sets up the highlight and the callbacks that end it. The step ends on the
 * actor's death or interaction, depending on hidecondition, and End removes those callbacks and
 * the mouse restriction.
 */
using System;
using PlayScript;
using _root;
using flash.events;
using flash.geom;
using game.actor;
using game.core;
using game.ui.tutorial;
using game.ui3d.core;
using engine.core;
using game.ui3d.tutorial;
using game.ui3d.tutorial.commands;

namespace game.ui3d.tutorial.commands
{
	/**
	 * UI3D port of RxHighlightEntityCommand.
	 */
	public class RxHighlightEntityCommand3D : RxHighlightUIElementCommand3D
	{
		/** @private */
		protected RxActor m_actor;
		/** @private */
		protected bool m_blocking;
		/** @private */
		protected string m_entityId;
		/** @private */
		protected string m_itemId;
		/** @private */
		protected string m_itemType;
		/** @private */
		protected RxCallback m_deathCallback;
		/** @private */
		protected RxCallback m_interactCallback;
		/** @private */
		private bool m_ended;

		public RxHighlightEntityCommand3D(RxXMLNode xmlData, RxUITutorialRunner scriptRunner) : base(xmlData, scriptRunner)
		{
			// A tooltip layer of -1 is replaced with layer 1 here, and ShowTooltip uses layer 11
			// instead when the spotlight is on.
			m_validateTooltipBounds = false;
			if (m_tooltipLayer == -1)
			{
				m_tooltipLayer = 1;
			}
		}

		protected override bool LoadAttribute(string name, string value, RxXMLNode xmlData)
		{
			// These three attributes are handled before the base and exclude each other: each one
			// clears the other two, so the last one in the XML decides how the actor is found.
			if (name == "entityid")
			{
				m_entityId = value;
				m_itemId = null;
				m_itemType = null;
				return true;
			}
			if (name == "itemid")
			{
				m_itemId = value;
				m_entityId = null;
				m_itemType = null;
				return true;
			}
			if (name == "itemtype")
			{
				m_itemId = null;
				m_entityId = null;
				m_itemType = value;
				return true;
			}
			if (name == "hidecondition") 
			{
				if (value == "interact" || value == "death" || value == "buttonclick") 
				{
					m_hideCondition = value;
				}
				else
				{
					PrintAttributeValueError(name, value, xmlData);
					return false;
				}
				return true;
			}
			if (name == "blocking")
			{
				// Only "true" makes the step blocking; any other value lets Execute report
				// completion at once.
				m_blocking = value == "true";
				return true;
			}
			return base.LoadAttribute(name, value, xmlData);
		}

		public override void Execute()
		{
			m_ended = false;
			CollectMouseResponders(false);
			
			if (!string.IsNullOrEmpty(m_entityId))
			{
				// The id "hero" selects the local player instead of an entity lookup.
				if (m_entityId == "hero")
				{
					m_actor = RxHeroLocal.FindPlayer();
				}
				else
				{
					m_actor = RxActor.GetFirstActorWithEntityId(m_entityId);
				}
			}
			else if (!string.IsNullOrEmpty(m_itemId) || !string.IsNullOrEmpty(m_itemType))
			{
				Vector<RxEntity> items = RxEntity.FindByType(4);
				// The first item matching either the name or the type is used; for example, with
				// itemtype set, the first found item of that type is taken.
				foreach (RxItem item in items)
				{
					if ((m_itemId != null && item.GetItemName() == m_itemId) || (m_itemType != null && item.GetItemType() == m_itemType))
					{
						m_actor = item;
						break;
					}
				}
			}
				
			if (m_actor == null)
			{
				if (!string.IsNullOrEmpty(m_entityId))
				{
					// When no actor is found yet, the highlight is set up later from a spawn
					// callback.
					RxActor.WaitForEntityToSpawn(m_entityId, new System.Action<RxActor>(OnWaitedEntitySpawned));
				}
				else if (!string.IsNullOrEmpty(m_itemId) || !string.IsNullOrEmpty(m_itemType))
				{
					RxItem.AddItemSpawnCallback(new System.Action<RxItem>(OnItemSpawned));
				}
			} 
			else 
			{
				OnEntitySpawned(m_actor);
			}

			if (!m_blocking)
			{
				// A non-blocking step reports completion right after setup, while the highlight
				// stays in place until End.
				Complete(true);
			}
		}

		protected virtual void OnItemSpawned(RxItem item)
		{
			if ((!string.IsNullOrEmpty(m_itemId) && item.GetItemName() == m_itemId) || (!string.IsNullOrEmpty(m_itemType) && item.GetItemType() == m_itemType))
			{
				// The callback is removed on the first match, so later spawns do not move the
				// highlight.
				RxItem.RemoveItemSpawnCallback(new System.Action<RxItem>(OnItemSpawned));
				OnEntitySpawned(item);
			}
		}

		protected virtual void OnEntitySpawned(RxActor actor = null)
		{
			m_actor = actor;
			
			if (!string.IsNullOrEmpty(m_textId))
			{
				ShowTooltip();
			}
			
			if (m_entityId != "hero")
			{
				// The hero is never made the only mouse target.
				RxUI3DStage.instance.RestrictMouseEventsToActors(Array_fn.Array((object)new RxActor[] { m_actor }));
			}
			
			if (m_showSpotlight)
			{
				// Show the spotlight.
				RxUI3DStage.ShowSpotlight(this, null, Array_fn.Array((object)new RxActor[] { m_actor }), Array_fn.Array((object)new Point[] { m_spotlightOffset }), Array_fn.Array((object)new string[] { m_spotlightType }), m_spotlightSizes);
			}
			
			// Death ends the step for every hide condition except buttonclick, and the interact
			// callback is added only for interact.
			if (m_hideCondition != "buttonclick")
			{
				m_deathCallback = new RxCallback(new System.Action<RxCallback>(OnActorDeath));
				m_actor.AddDeathEventCallback(m_deathCallback);
			}

			if (m_hideCondition == "interact")
			{
				m_interactCallback = new RxCallback(new System.Action<RxCallback>(OnActorInteract));
				m_actor.AddMouseInteractCallback(m_interactCallback);
			}
		}

		protected override void ShowTooltip() 
		{
			CreateTooltip();
			if (m_tooltip3d != null)
			{
				m_tooltip3d.SetAutoHideDuration(m_duration);
				// With a spotlight the tooltip uses layer 11, otherwise the configured layer, and
				// it hides itself after m_duration.
				m_tooltip3d.Show(true, m_showSpotlight ? 11 : m_tooltipLayer);
				m_tooltip3d.AnchorToActor(m_actor, m_tooltipPlacement);
			}
		}

		protected virtual void OnActorInteract(RxCallback cb = null)
		{
			if (m_hideCondition == "interact")
			{
				End(true);
			}
		}

		private void OnActorDeath(RxCallback cb)
		{
			End(true);
		}

		private void OnWaitedEntitySpawned(RxActor actor)
		{
			// End does not cancel the entity spawn wait, so this flag ignores a spawn that arrives
			// after End.
			if (!m_ended)
			{
				OnEntitySpawned(actor);
			}
		}

		public override void End(bool markCompleted)
		{
			base.End(markCompleted);
			m_ended = true;
			
			if (m_actor != null)
			{
				m_actor.RemoveMouseInteractCallback(m_interactCallback);
				m_actor.RemoveDeathEventCallback(m_deathCallback);
			}
			
			RxUI3DStage.instance.RestrictMouseEventsToActors(null);

			// The item spawn callback is removed here in case no matching item spawned while the
			// step ran.
			if (!string.IsNullOrEmpty(m_itemId) || !string.IsNullOrEmpty(m_itemType))
			{
				RxItem.RemoveItemSpawnCallback(new System.Action<RxItem>(OnItemSpawned));
			}
		}
	}
}
