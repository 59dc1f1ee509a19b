/*
 * Keeps three HUD toaster slots filled with the next triggered toaster row from the timed dialogs
 * manager, capping how many distinct rows each slot shows through launch parameters. Skin parts
 * fill the slot buttons, then Initialize runs once the local hero is ready and hooks each button's
 * ended callback back into ShowNextToaster for its own slot. When minimizing is enabled, a click
 * on empty stage space minimizes every button, and a later click on any toaster restores them.
 * Reset clears the per-slot counts and shown rows and refills the slots.
 */
namespace game.ui3d.hud
{
	using game.ui3d.core;
	using game.actor;

	using engine.core;

	using flash.events;

	using System;

	public class RxHudToasterContainer : RxXFLElement
	{
		//---------------------------------------------------------------------
		//								CONST PARAM
		//---------------------------------------------------------------------
		private const int NUM_SLOTS = 3;

		//---------------------------------------------------------------------
		//								PARAM
		//---------------------------------------------------------------------
		private _root.Vector<RxHudToasterButton> m_toasters = new _root.Vector<RxHudToasterButton>(NUM_SLOTS, false);
		/// <summary>
		/// Number of distinct rows shown per slot since the last Reset, compared against that
		/// slot's launch-parameter maximum.
		/// </summary>
		private _root.Vector<int> m_counts = new _root.Vector<int>(NUM_SLOTS, false);
		/// <summary>
		/// Nesting counter, so each SetHidden(true) needs a matching SetHidden(false) before
		/// IsHidden returns false.
		/// </summary>
		private int m_hiddenCount = 0;
		private bool m_minimizeEnabled = true;
		private bool m_isMinimized = false;

		//---------------------------------------------------------------------
		//								CONSTRUCTOR
		//---------------------------------------------------------------------
		public RxHudToasterContainer()
			: base(null, null, false, 0u)
		{
			// Read once here, so the stage listeners below are added only when minimizing is
			// enabled.
			m_minimizeEnabled = RxLaunchParameters.GetBoolean("hudToasterMinimizeEnabled");
			if (m_minimizeEnabled)
			{
				// Left and right mouse-down both go to the same handler; the final true requests a
				// weak-reference listener.
				RxUI3DStage.instance.addEventListener("mouseDown", new Action<Event>(OnStageMouseDown), false, 0, true);
				RxUI3DStage.instance.addEventListener("rightMouseDown", new Action<Event>(OnStageMouseDown), false, 0, true);
			}
		}

		//---------------------------------------------------------------------
		//								INIT
		//---------------------------------------------------------------------
		protected override void RegisterSkinParts()
		{
			// Part names fix slot indices (offers 0, other 1, events 2), and each button starts
			// transparent until ShowNextToaster finds a row for it.
			DefineSkinPart("offers", true, new Action<RxHudToasterButton>((RxHudToasterButton element) =>
			{
				m_toasters[0] = element;
				if (m_toasters[0].GetTextLabel() != null)
					m_toasters[0].GetTextLabel().SetMaxLines(3, true);
				m_toasters[0].alpha = 0;
			}));

			DefineSkinPart("other", true, new Action<RxHudToasterButton>((RxHudToasterButton element) =>
			{
				m_toasters[1] = element;
				if (m_toasters[1].GetTextLabel() != null)
					m_toasters[1].GetTextLabel().SetMaxLines(3, true);
				m_toasters[1].alpha = 0;
			}));

			DefineSkinPart("events", true, new Action<RxHudToasterButton>((RxHudToasterButton element) =>
			{
				m_toasters[2] = element;
				if (m_toasters[2].GetTextLabel() != null)
					m_toasters[2].GetTextLabel().SetMaxLines(3, true);
				m_toasters[2].alpha = 0;
			}));
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);

			if (success)
			{
				RxHeroLocal localHero = RxHeroLocal.FindPlayer();
				// Initialize needs the local hero ready, so otherwise it waits for the global
				// "RxLocalInitialized" event.
				if (localHero != null && localHero.IsInitialized())
					Initialize();
				else
					RxHero.AddGlobalEventListener("RxLocalInitialized", new Action<Event>(OnLocalHeroInitialized));
			}
		}

		//---------------------------------------------------------------------
		//								INITIALIZING
		//---------------------------------------------------------------------
		protected virtual void Initialize()
		{
			for (int slot = 0; slot < NUM_SLOTS; slot++)
			{
				// The slot is passed as the callback argument, so a finished toaster refills its
				// own slot.
				m_toasters[slot].SetEndedCallback(new Action<int>(ShowNextToaster), _root.Array_fn.Array(new int[] { slot }));
				ShowNextToaster(slot);
			}
		}

		protected virtual void OnLocalHeroInitialized(Event @event)
		{
			RxHero.RemoveGlobalEventListener("RxLocalInitialized", new Action<Event>(OnLocalHeroInitialized));
			Initialize();
		}

		//---------------------------------------------------------------------
		//							UPDATE
		//---------------------------------------------------------------------
		public virtual void UpdateAll()
		{
			for (int slot = 0; slot < NUM_SLOTS; slot++)
				ShowNextToaster(slot);
		}

		/// <summary>
		/// A max of -1 means no limit, and a slot number outside 0 to 2 keeps -1. Example: max 2,
		/// count 2, current row 5, next row 7 gives row -1, so the slot becomes transparent and
		/// disabled. A row equal to the current one is not counted again.
		/// </summary>
		private void ShowNextToaster(int slot)
		{
			// While the container is not visible, slots keep their current data, alpha and enabled
			// state.
			if (!visible)
				return;

			int max = -1;
			switch (slot)
			{
				case 0: max = RxLaunchParameters.GetInt("maxHudToastersSlot0"); break;
				case 1: max = RxLaunchParameters.GetInt("maxHudToastersSlot1"); break;
				case 2: max = RxLaunchParameters.GetInt("maxHudToastersSlot2"); break;
			}

			//get toaster data row
			int row = Rx3DDialogManager.instance.GetTimedDialogsManager().GetRowOfNextTriggeredToaster(slot);

			//if new row, check if slot limit reached
			int curRow = m_toasters[slot].GetDataRow();
			if (row != -1 && row != curRow)
			{
				if (max == -1 || m_counts[slot] < max)
				{
					m_toasters[slot].SetData(_root.Object_fn.Object(new string[] { "row" }, new object[] { row }));
					m_counts[slot]++;
				}
				else
					row = -1;
			}

			//update
			m_toasters[slot].alpha = row == -1 ? 0.0 : 1.0;
			// Alpha and enabled state both follow whether a row is shown.
			m_toasters[slot].SetEnabled(row != -1, true);
		}

		//---------------------------------------------------------------------
		//								RESET
		//---------------------------------------------------------------------
		public virtual void Reset()
		{
			for (int i = 0; i < NUM_SLOTS; i++)
			{
				m_counts[i] = 0;
				// Clearing the data makes the next triggered row count as new, even when it
				// matches the row shown before.
				m_toasters[i].SetData(null);
				ShowNextToaster(i);
			}
		}

		//---------------------------------------------------------------------
		//								HIDE
		//---------------------------------------------------------------------
		public virtual void SetHidden(bool hide)
		{
			// Extra unhide calls stop at zero rather than going negative.
			if (hide)
				m_hiddenCount++;
			else if (m_hiddenCount > 0)
				m_hiddenCount--;
		}

		public virtual bool IsHidden()
		{
			return m_hiddenCount > 0;
		}

		//---------------------------------------------------------------------
		//								MINIMIZE
		//---------------------------------------------------------------------
		protected virtual void OnStageMouseDown(Event @event)
		{
			if (!m_minimizeEnabled)
			{
				RxLog.Error("RxHudToasterContainer.OnStageMouseDown illegal call", null);
				return;
			}

			RxMouseEvent mouseEvent = @event as RxMouseEvent;
			// A click counts as an environment click only if it hits no UI element, no spotlight
			// is visible and the mouse is not restricted.
			if (CheckEnvironmentClick(mouseEvent.relatedObject as RxUI3DElement))
				OnEnvironmentClick();
		}

		protected virtual bool CheckEnvironmentClick(RxUI3DElement target)
		{
			return 	target == null &&
					!RxUI3DStage.IsSpotlightVisible() &&
					!RxUI3DStage.instance.IsMouseRestricted();
		}

		protected virtual void OnEnvironmentClick()
		{
			Minimize(true);
		}

		public virtual bool IsMinimized()
		{
			return m_isMinimized;
		}

		/// <summary>
		/// Does nothing when already in the requested state. While minimized, the stage listeners
		/// are removed, so only a toaster click restores the buttons. Restoring adds the stage
		/// listeners back and clears the toaster click callbacks.
		/// </summary>
		protected virtual void Minimize(bool value)
		{
			if (!m_minimizeEnabled)
			{
				RxLog.Error("RxHudToasterContainer.Minimize illegal call", null);
				return;
			}
			if (value == m_isMinimized)
				return;

			m_isMinimized = value;

			//if not minimized, remove click handler
			Delegate clickHandler = m_isMinimized ? new Action(OnToasterButtonClickMinimized) : null;

			for (int slot = 0; slot < NUM_SLOTS; slot++)
			{
				m_toasters[slot].Minimize(m_isMinimized);
				m_toasters[slot].SetOnClickCallback(clickHandler);
			}

			//remove environment click if minimized
			if (m_isMinimized)
			{
				RxUI3DStage.instance.removeEventListener("mouseDown", new Action<Event>(OnStageMouseDown), false);
				RxUI3DStage.instance.removeEventListener("rightMouseDown", new Action<Event>(OnStageMouseDown), false);
			}
			else
			{
				RxUI3DStage.instance.addEventListener("mouseDown", new Action<Event>(OnStageMouseDown), false, 0, true);
				RxUI3DStage.instance.addEventListener("rightMouseDown", new Action<Event>(OnStageMouseDown), false, 0, true);
			}

			//refresh hud zorder
			RxHud hud = RxUI3DStage.instance.GetHud();
			// Minimizing changes the toasters' display, so the HUD is told to refresh its display
			// state.
			hud.InvalidateDisplayState();
		}

		protected virtual void OnToasterButtonClickMinimized()
		{
			Minimize(false);
		}
	}
}
