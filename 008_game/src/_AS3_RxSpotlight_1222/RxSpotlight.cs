/*
 * Dims the whole UI stage with a translucent black fill and adds one shape per highlighted UI
 * element or actor, sized and placed from that target's current 2D bounds. Show clears any
 * previous targets and builds new ones through CreateSpotlightFromTarget. It then runs Layout and
 * adds the spotlight to stage layer 10. Layout runs again on stage resize, on RxBoundsUpdate
 * events from UI-element targets, and from Update once actor targets have put the spotlight on the
 * update queue. IsPointInBounds reports hits on the dimmed area only, never inside a target shape.
 */
using flash.display;
using flash.events;
using flash.geom;
using _root;
using PlayScript;
using PlayScript.DynamicRuntime;
using flash.utils;

using engine.core;
using engine.math;

using game.actor;
using game.ui3d.core;
using game.ui3d.graphics;
using game.ui.core;
using game.ui.events;
using game.data;

using _AS3_RxSpotlight_1222;

namespace _AS3_RxSpotlight_1222
{
    /// <summary>
    /// Per-target record: exactly one of uiElement or entity is set, and type picks whether shape
    /// is laid out as a padded rectangle or a circle of radius around the bounds centre.
    /// </summary>
    public class RxSpotlightTarget : Object
    {
        /// <summary>
        /// Stays NaN until CreateSpotlightFromTarget replaces it with the given value or
        /// DEFAULT_RADIUS; only circle targets read it.
        /// </summary>
        public double radius = double.NaN;

        public RxUI3DElement uiElement;
        public RxActor entity;
        public Point offset;
        public string type;
        public RxShape shape;
    }
}

namespace game.ui3d.controls
{
	public class RxSpotlight : RxUI3DElement
	{
	    /// <summary>
	    /// The stage resize listener is registered with a weak reference (last argument true), so
	    /// the stage listener alone does not keep the spotlight alive.
	    /// </summary>
	    public RxSpotlight ()
		{
			mouseChildren = false;
			mouseEnabled = true;
			name = "spotlight";
			
			m_screenFill = new RxShape();
			m_screenFill.color.Set(SPOTLIGHT_COLOR_R, SPOTLIGHT_COLOR_G, SPOTLIGHT_COLOR_B, 1);
			m_screenFill.alpha = SPOTLIGHT_COLOR_A;
			// The fill sits on z-sort layer 1, while target shapes are put on layer 0 in
			// CreateSpotlightFromTarget.
			m_screenFill.SetZSortLayer(1);
			m_screenFill.name = "screenFill";
			addChild(m_screenFill);
			
			m_targets = new Vector<RxSpotlightTarget>(0 , false);
			
			RxUI3DStage.instance.addEventListener("resize", new System.Action<RxUIEvent>(OnStageResized), false, 0, true);
			
			SetZSortLayer(1);
		}
		
		public virtual object GetOwner()
		{
			return m_owner;
		}

		private void Layout()
		{
			// Rectangle example: bounds (100, 50, 40x20) with BORDER_PADDING 10 gives a shape at
			// (90, 40) sized 60x40. Circle example: same bounds, zero offset and radius 100 give
			// centre (120, 60), so the shape sits at (20, -40) sized 200x200. A type matching
			// neither constant leaves the shape where it was.
			for (int i = 0; i < m_targets.length; i++)
			{
				RxSpotlightTarget target = m_targets[i];
				Point globalPos = new Point(0, 0);
				Rectangle fullBounds = null;
				
				if (target.uiElement != null)
				    fullBounds = target.uiElement.GetBounds();
				else
					if (target.entity != null)
						fullBounds = target.entity.Get2DBounds();
				
				if (target.type == TYPE_RECT)
				{
					globalPos.setTo(fullBounds.x + target.offset.x, fullBounds.y + target.offset.y);
					target.shape.x = fullBounds.x - BORDER_PADDING;
					target.shape.y = fullBounds.y - BORDER_PADDING;
					target.shape.width = fullBounds.width + 2 * BORDER_PADDING;
					target.shape.height = fullBounds.height + 2 * BORDER_PADDING;
				}
				else if (target.type == TYPE_CIRCLE)
				{
					globalPos.setTo(fullBounds.x + target.offset.x + fullBounds.width*0.5, fullBounds.y + target.offset.y + fullBounds.height*0.5);
					target.shape.x = globalPos.x - target.radius;
					target.shape.y = globalPos.y - target.radius;
					target.shape.width = target.radius*2;
					target.shape.height = target.radius*2;
				}
			}
			
			// The spotlight and its fill always cover the full stage, so resizing only needs
			// another Layout.
			x = 0;
			y = 0;
			width = RxUI3DStage.instance.width;
			height = RxUI3DStage.instance.height;
			
			m_screenFill.x = 0;
			m_screenFill.y = 0;
			m_screenFill.width = width;
			m_screenFill.height = height;
		}
		
		/// <summary>
		/// The arrays are parallel and indexed by target position, and missing or short offset,
		/// type or radius arrays yield null or NaN for that slot. A non-empty elements array wins
		/// over entities. Only the entities path joins the update queue, because only UI elements
		/// send RxBoundsUpdate events. If both arrays are empty, old targets are still cleared
		/// before the error return.
		/// </summary>
		public virtual void Show(object owner, Array elements, Array entities, Array offsets, Array types, Array radii)
		{
			m_owner = owner;
			// Detach listeners and shapes from the previous Show so old targets stop triggering
			// Layout and drawing.
			foreach (RxSpotlightTarget oldTarget in m_targets)
			{
				if (oldTarget.uiElement != null)
					oldTarget.uiElement.removeEventListener("RxBoundsUpdate", new System.Action<Event>(OnUIElementBoundsUpdate), false);
				if (oldTarget.shape != null)
					oldTarget.shape.removeFromParent();
			}
			m_targets.length = 0;

			Array targets = null;
			bool updateQueued = true;
			if (elements != null && elements.length > 0)
				targets = elements;
			else if (entities != null && entities.length > 0)
			{
				targets = entities;
				RxUI.AddElementToUpdateQueue(this);
				updateQueued = false;
			}
			
			if (targets == null)
			{
				RxLog.Error("No valid spotlight targets sent");
				return;
			}
			
			for (int i = 0; i < targets.length; i++)
			{
				Point targetOffset = (Point)PSConverter.UntypedToObject(offsets != null && i < offsets.length ? (object)offsets[i] : null);
				string type = PSConverter.ImplicitToString(types != null && i < types.length ? (object)types[i] : null);
				double radius = PSConverter.ToNumber(radii != null && i < radii.length ? (object)radii[i] : (object)double.NaN);
				
				// Null results and records with neither an element nor an actor are dropped.
				RxSpotlightTarget target = CreateSpotlightFromTarget(targets[i], targetOffset, type, radius);
				if (target != null)
				{
					if (target.entity != null || target.uiElement != null)
						m_targets.push(target);
				}
			}
			
			if (updateQueued)
				RxUI.RemoveElementFromUpdateQueue(this);
			
			Layout();
			
			RxUI3DStage.instance.AddElementToLayer(this, 10, -1);
		}
		
		/// <summary>
		/// Accepts only RxUI3DElement or RxActor objects; anything else logs an error and returns
		/// null. Defaults: zero offset, circle type and DEFAULT_RADIUS.
		/// </summary>
		private RxSpotlightTarget CreateSpotlightFromTarget(object target, Point offset, string type, double radius)
		{
			RxSpotlightTarget spotlightTarget = new RxSpotlightTarget();
			
			if (target is RxUI3DElement)
			{
				spotlightTarget.uiElement = target as RxUI3DElement;
				spotlightTarget.uiElement.addEventListener("RxBoundsUpdate", new System.Action<Event>(OnUIElementBoundsUpdate), false, 0, true);
			}
			else if (target is RxActor)
				spotlightTarget.entity = target as RxActor;
			else
			{
				RxLog.Error("Invalid spotlight target");
				return null;
			}
			
			if (offset != null)
				spotlightTarget.offset = offset;
			else
				spotlightTarget.offset = new Point(0, 0);

			if (type != null)
				spotlightTarget.type = type;
			else
				spotlightTarget.type = TYPE_CIRCLE;

			if (!double.IsNaN(radius))
				spotlightTarget.radius = radius;
			else
				spotlightTarget.radius = DEFAULT_RADIUS;

			if (spotlightTarget.type == TYPE_CIRCLE)
			{
				RxCircleShape shape = new RxCircleShape();
				shape.outerColor.Set(SPOTLIGHT_COLOR_R, SPOTLIGHT_COLOR_G, SPOTLIGHT_COLOR_B, SPOTLIGHT_COLOR_A);
				spotlightTarget.shape = shape;
			}
			else
				spotlightTarget.shape = new RxShape();

			spotlightTarget.shape.name = "spotlight_" + this.numChildren;
			spotlightTarget.shape.color.Set(SPOTLIGHT_COLOR_R, SPOTLIGHT_COLOR_G, SPOTLIGHT_COLOR_B, 0.000001);
			spotlightTarget.shape.SetZSortLayer(0);
			addChild(spotlightTarget.shape);

			return spotlightTarget;
		}
		

		protected virtual void OnUIElementBoundsUpdate(Event @event)
		{
			Layout();
		}

		/// <summary>
		/// Only removes listeners and detaches the spotlight; m_targets and their shapes stay until
		/// the next Show. The queue is left only if an actor target could have added it.
		/// </summary>
		public virtual void Hide()
		{
			bool updateQueued = false;
			foreach (RxSpotlightTarget target in m_targets)
			{
				if (target.entity != null)
					updateQueued = true;

				if (target.uiElement != null)
					target.uiElement.removeEventListener("RxBoundsUpdate", new System.Action<Event>(OnUIElementBoundsUpdate), false);
			}
		
			removeFromParent();

			if (updateQueued)
				RxUI.RemoveElementFromUpdateQueue(this);
		}
		
		private void OnStageResized(RxUIEvent evt)
		{
			Layout();
		}
		
		public override void Update(double deltaTime)
		{
			Layout();
		}
		
		/// <summary>
		/// A target with a null shape counts as a hole, the same as a point inside its shape.
		/// </summary>
		public override bool IsPointInBounds(double x, double y)
		{
			bool hitScreenFill = true;
			foreach (RxSpotlightTarget target in m_targets)
			{
				if (target.shape == null || target.shape.IsPointInBounds(x, y))
				{
					hitScreenFill = false;
					break;
				}
			}
			return hitScreenFill;
		}
		
		/// <summary>
		/// The render group is created once, on the first add, and then reused on later adds.
		/// </summary>
		override protected void OnAddedToStage()
		{
			if (m_renderGroup == null)
			{
				m_renderGroup = new RxUIRenderGroup(game.graphics.away3d.RxRenderer.GetInstance().GetStage3DProxy());
                m_renderGroup.name = name;
                SetRenderGroup(m_renderGroup, true);
			}
			
			base.OnAddedToStage();
			
			RxUI3DStage.instance.RegisterRenderGroup(m_renderGroup, GetIndexOfRootLayer());
		}
		
		override protected void _CleanUp()
		{
			RxUI3DStage.instance.UnregisterRenderGroup(m_renderGroup);
		}

		/// <summary>
		/// Children get this spotlight's own m_renderGroup, not the group argument, and nothing is
		/// done when recurse is false.
		/// </summary>
		public override void SetRenderGroup(RxUIRenderGroup group, bool recurse)
		{
			if (recurse && m_children != null)
			{
				for (int i = 0; i < numChildren; i++)
					m_children[i].SetRenderGroup(m_renderGroup, true);
			}
		}

		
		
		private const uint MAX_TARGETS = 2; 
		public const string TYPE_CIRCLE = "circle";
		public const string TYPE_RECT = "rectangle";
		
		private const double DEFAULT_RADIUS = 100;
		private const double SPOTLIGHT_COLOR_R = 0;
		private const double SPOTLIGHT_COLOR_G = 0;
		private const double SPOTLIGHT_COLOR_B = 0;
		private const double SPOTLIGHT_COLOR_A = 0.6;
		
		private const int BORDER_PADDING = 10;

		/// <summary>
		/// Stored by Show and returned unchanged by GetOwner.
		/// </summary>
		private object m_owner;
		private Vector<RxSpotlightTarget> m_targets;
		private RxShape m_screenFill;
	}
}
