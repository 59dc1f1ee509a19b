using System;
using _root;
using engine.core;
using engine.math;
using flash.geom;
using game.graphics.away3d;
using game.inventory;
using game.network;
using game.ui.controls;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.inventory;

namespace game.actor
{
	/// <summary>
	/// Paper doll of the inventory, character and shop screens: the actor drawn in a 3D viewport
	/// over the element's "viewportArea", with a slot for each equipment index around it
	/// ("equipSlot0", "equipSlot1", ...), a stats panel and a busy indicator. The viewport is one
	/// of the renderer's viewports, chosen with SetViewportIndex; dragging across the viewport
	/// turns the actor when dragging is enabled.
	/// </summary>
	public class RxActorViewer : RxXFLElement, RxIUIInventoryView
	{
		private const string EQUIP_SLOT_PREFIX = "equipSlot";

		/// <summary>
		/// Radians the actor turns per pixel dragged.
		/// </summary>
		private const double DRAG_ROTATION_PER_PIXEL = 0.01;

		protected RxUI3DElement m_viewportArea;
		protected RxStatsPanel m_statsPanel;
		protected RxBusyIndicator m_busyIndicator;
		protected Vector<RxEquipmentSlot> m_equipSlots = new Vector<RxEquipmentSlot>();

		private RxActor3DViewport m_actorViewport;
		private RxActor m_actor;
		private bool m_viewportVisible;
		private bool m_autoLayout = true;
		private bool m_dragEnabled = true;
		private bool m_busy;
		private Delegate m_itemClickCallback;
		private double m_modelYaw;
		private double m_dragStartX = double.NaN;
		private double m_dragStartYaw;

		public RxActorViewer(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			mouseChildren = true;
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "viewportArea")
			{
				m_viewportArea = element;
				m_viewportArea.mouseEnabled = true;
				m_viewportArea.addEventListener("mouseDown", new Action<RxMouseEvent>(OnViewportMouseDown), false, 0, true);
			}
			else if (name == "statsPanel")
			{
				m_statsPanel = element as RxStatsPanel;
			}
			else if (name == "busyIndicator")
			{
				m_busyIndicator = element as RxBusyIndicator;
			}
			else if (name.StartsWith(EQUIP_SLOT_PREFIX) && element is RxEquipmentSlot)
			{
				int index;
				if (int.TryParse(name.Substring(EQUIP_SLOT_PREFIX.Length), out index) && index >= 0)
				{
					if (m_equipSlots.length <= index)
					{
						m_equipSlots.length = (uint)(index + 1);
					}
					RxEquipmentSlot slot = element as RxEquipmentSlot;
					m_equipSlots[index] = slot;
					slot.SetCallback(new Action(() => OnEquipSlotClicked(slot)));
				}
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				InvalidateActorState();
				RefreshStatsPanel();
				ToggleBusyState(m_busy);
			}
		}

		/// <summary>
		/// Uses renderer viewport index for the actor; viewportDef is the camera, viewport, light
		/// and model rotation description RxActor3DViewport.InitCameraWithXML reads, or null to keep
		/// the viewport's camera.
		/// </summary>
		public virtual void SetViewportIndex(int index, RxXMLNode viewportDef = null)
		{
			if (m_actorViewport != null)
			{
				m_actorViewport.SetVisible(false);
				m_actorViewport.CleanUp();
			}
			m_actorViewport = new RxActor3DViewport(RxRenderer.GetInstance().GetViewport((uint)index), RxUI.GetView3D());
			RxVector4 modelRotation = m_actorViewport.InitCameraWithXML(viewportDef);
			if (modelRotation != null)
			{
				m_modelYaw = modelRotation.y * System.Math.PI / 180;
				RxVector4.PoolFree(modelRotation);
			}
			if (m_actor != null)
			{
				ShowActor();
			}
			m_actorViewport.SetVisible(m_viewportVisible && stage != null);
		}

		/// <summary>
		/// As the inventory panel's items view: shows the panel's hero and its equipment.
		/// </summary>
		public virtual void InitializeView(RxHero hero, RxInventoryPanel owner)
		{
			SetActor(hero);
		}

		public virtual void CloseView()
		{
		}

		public virtual RxActor3DViewport GetActorViewport()
		{
			return m_actorViewport;
		}

		/// <summary>
		/// A hero's equipment and stats are shown again whenever its inventory is updated (the
		/// server's answer to an equip), as the inventory pod does for the bag.
		/// </summary>
		public virtual void SetActor(RxActor actor)
		{
			if (m_actor is RxHero)
			{
				m_actor.removeEventListener("RxInventoryUpdated", new Action<flash.events.Event>(OnHeroInventoryUpdated));
			}
			m_actor = actor;
			if (m_actor is RxHero)
			{
				m_actor.addEventListener("RxInventoryUpdated", new Action<flash.events.Event>(OnHeroInventoryUpdated));
			}
			if (m_actorViewport != null)
			{
				if (actor != null)
				{
					ShowActor();
				}
				else
				{
					m_actorViewport.SetActor(null, 0, null);
				}
			}
			InvalidateActorState();
			RefreshStatsPanel();
		}

		private void OnHeroInventoryUpdated(flash.events.Event @event)
		{
			UpdateInventoryView(null);
		}

		private void ShowActor()
		{
			m_actorViewport.SetActor(m_actor, 0, new Action<RxActor>(OnActorModelsChanged));
			ApplyModelRotation();
		}

		private void OnActorModelsChanged(RxActor actor)
		{
			ApplyModelRotation();
		}

		private void ApplyModelRotation()
		{
			if (m_actorViewport == null)
			{
				return;
			}
			RxMatrix4x4 matrix = new RxMatrix4x4();
			matrix.Identity();
			matrix.PostMulRotateY(m_modelYaw);
			m_actorViewport.SetActorMatrix(matrix, 0);
		}

		public virtual void SetViewportVisible(bool value)
		{
			m_viewportVisible = value;
			if (m_actorViewport != null)
			{
				m_actorViewport.SetVisible(value && stage != null);
				if (value)
				{
					LayoutActorViewport();
				}
			}
		}

		/// <summary>
		/// Off leaves placing the viewport to the owner, through LayoutActorViewport.
		/// </summary>
		public virtual void SetAutoLayout(bool value)
		{
			m_autoLayout = value;
		}

		public virtual void SetDragEnabled(bool value)
		{
			m_dragEnabled = value;
		}

		/// <summary>
		/// The click callback gets the pressed slot.
		/// </summary>
		public virtual void SetItemMouseCallbacks(Delegate clickCallback)
		{
			m_itemClickCallback = clickCallback;
		}

		/// <summary>
		/// Puts the 3D viewport over the viewport area, or over the whole element without one.
		/// </summary>
		public virtual void LayoutActorViewport()
		{
			if (m_actorViewport == null || stage == null)
			{
				return;
			}
			RxUI3DElement area = m_viewportArea != null ? m_viewportArea : this;
			Rectangle bounds = area.GetBounds();
			if (bounds != null && bounds.width > 0 && bounds.height > 0)
			{
				m_actorViewport.SetViewportRect(bounds);
			}
		}

		public virtual RxEquipmentSlot GetSlotForEquipIndex(int equipIndex)
		{
			return equipIndex >= 0 && equipIndex < m_equipSlots.length ? m_equipSlots[equipIndex] : null;
		}

		/// <summary>
		/// Fills the slots from the actor's equipment and clears their highlights.
		/// </summary>
		public virtual void InvalidateActorState()
		{
			if (!m_childrenCreated)
			{
				return;
			}
			RxHero hero = m_actor as RxHero;
			RxEquipmentInventory equipment = hero == null ? null : hero.GetEquipmentInventory();
			for (int i = 0; i < m_equipSlots.length; i++)
			{
				RxEquipmentSlot slot = m_equipSlots[i];
				if (slot == null)
				{
					continue;
				}
				if (hero != null)
				{
					slot.SetInventoryType(RxInventoryManager.GetPlayerEquipmentInventoryType(hero));
					slot.SetPlayerIndex((int)hero.GetPlayerIndex());
				}
				slot.SetData(equipment == null ? null : equipment.GetItemAtIndex(i));
				slot.SetHighlightCondition(-1, null);
			}
			RefreshClothingVisibility();
		}

		/// <summary>
		/// Shows a clothing slot faded while its clothing is hidden on the model.
		/// </summary>
		public virtual void RefreshClothingVisibility()
		{
			for (int i = 0; i < m_equipSlots.length; i++)
			{
				RxEquipmentSlot slot = m_equipSlots[i];
				if (slot != null)
				{
					RxItemRecord item = slot.GetData() as RxItemRecord;
					slot.alpha = item != null && item.IsClothing() && !item.IsModelVisible() ? 0.5 : 1;
				}
			}
		}

		/// <summary>
		/// Called after itemRecord was equipped or taken off.
		/// </summary>
		public virtual void UpdateInventoryView(RxItemRecord itemRecord)
		{
			InvalidateActorState();
			RefreshStatsPanel();
		}

		public virtual void RefreshStatsPanel()
		{
			if (m_statsPanel != null)
			{
				m_statsPanel.SetHero(m_actor as RxHero);
				m_statsPanel.RefreshStats();
			}
		}

		public virtual void PlayEquipVFX()
		{
			if (m_actorViewport != null && m_actor != null)
			{
				m_actorViewport.PlayEquipmentVFX(0);
			}
		}

		public virtual void ToggleBusyState(bool value)
		{
			m_busy = value;
			if (m_busyIndicator != null)
			{
				m_busyIndicator.Toggle(value);
			}
		}

		private void OnEquipSlotClicked(RxEquipmentSlot slot)
		{
			if (m_itemClickCallback != null)
			{
				Function.apply(m_itemClickCallback, null, Array_fn.Array(slot));
			}
		}

		private void OnViewportMouseDown(RxMouseEvent @event)
		{
			if (!m_dragEnabled || m_actorViewport == null)
			{
				return;
			}
			m_dragStartX = RxUI3DStage.instance.mouseX;
			m_dragStartYaw = m_modelYaw;
			RxUI3DStage.instance.addEventListener("mouseUp", new Action<flash.events.Event>(OnStageMouseUp), false, 0, true);
			RxUI.AddElementToUpdateQueue(this);
		}

		private void OnStageMouseUp(flash.events.Event @event)
		{
			RxUI3DStage.instance.removeEventListener("mouseUp", new Action<flash.events.Event>(OnStageMouseUp), false);
			m_dragStartX = double.NaN;
			RxUI.RemoveElementFromUpdateQueue(this);
		}

		public override void Update(double deltaTime)
		{
			if (!double.IsNaN(m_dragStartX))
			{
				m_modelYaw = m_dragStartYaw + (RxUI3DStage.instance.mouseX - m_dragStartX) * DRAG_ROTATION_PER_PIXEL;
				ApplyModelRotation();
			}
		}

		public override bool UpdateBounds()
		{
			bool boundsUpdated = base.UpdateBounds();
			if (boundsUpdated && m_autoLayout)
			{
				LayoutActorViewport();
			}
			return boundsUpdated;
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			if (m_actorViewport != null)
			{
				m_actorViewport.SetVisible(m_viewportVisible);
				if (m_autoLayout)
				{
					LayoutActorViewport();
				}
			}
		}

		protected override void OnRemovedFromStage()
		{
			if (m_actorViewport != null)
			{
				m_actorViewport.SetVisible(false);
			}
			if (!double.IsNaN(m_dragStartX))
			{
				OnStageMouseUp(null);
			}
			base.OnRemovedFromStage();
		}
	}
}
