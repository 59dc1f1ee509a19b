/*
 * Builds a button-driven dropdown list from named skin parts: a button toggles a detached dropdown
 * panel that holds a header, a data grid of items, an optional scroll bar and a background. Once
 * children exist, the panel is taken out of the control's own children and placed on a stage layer
 * only while open, with an anchor keeping it beside the button. Setters called before the skin
 * parts exist queue themselves with their arguments through AddInternalInitCallback and run again
 * once the parts are created. Grid selection and click events are forwarded to this control's own
 * listeners, and a click closes the menu. UpdateBounds sizes the background and panel around the
 * grid.
 */
using System;
using engine.core;
using flash.events;
using game.ui.data;
using game.ui.events;
using game.ui3d.core;
using game.ui3d.events;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using Array = _root.Array;

namespace game.ui3d.controls
{
	public class RxDropdownMenu : RxXFLElement
	{
		public RxDropdownMenu () : base(null, null, false, 0u)
		{

		}

		private bool m_showDropdownOnRollover;


		private RxUIAnchor m_anchor;

		private string m_dropdownPosition;

		/// <summary>
		/// Stays -1 until SetDropdownLayer is called; Open then falls back to layer 11.
		/// </summary>
		private int m_dropdownLayer = (int)-1;

		private int m_paddingLeft;

		private int m_paddingRight;

		private int m_paddingTop;

		private int m_paddingBottom;

		private bool m_updateButtonOnSelection;

		private RxBitmap m_background;

		private RxUI3DElement m_dropdown;

		private RxTextLabel m_dropdownHeader;

		private RxButton m_button;

		private RxDataGrid m_itemGrid;

		private RxScrollBarBase m_scrollBar;

		/// <summary>
		/// Each handler runs as its named part is created and keeps a reference; the grid handler
		/// also subscribes to selection, repeat, click and resize events with weak references.
		/// </summary>
		protected override void RegisterSkinParts ()
		{
			DefineSkinPart("background", true, delegate(RxBitmap element) {
				m_background = element;
				m_background.mouseEnabled = true;
			});
			DefineSkinPart("dropdown", true, delegate(RxUI3DElement element) {
				m_dropdown = element;
				m_dropdown.includeInBounds = false;
			});
			DefineSkinPart("dropdownHeader", true, delegate(RxTextLabel element) {
				m_dropdownHeader = element;
			});
			DefineSkinPart("button", true, delegate(RxButton element) {
				m_button = element;
				m_button.SetCallback(OnButtonClicked, null);
			});
			DefineSkinPart("menuGrid", true, delegate(RxDataGrid element) {
				m_itemGrid = element;
				RxSelectionHelper sh = m_itemGrid.GetSelectionHelper();
				// Selection mode is set to mouse-down while select-on-down is turned off;
				// SetSelectionMode repeats this pairing for other modes.
				sh.SetSelectOnDown(false);
				sh.SetMode((int)RxGridSelectMode.MOUSE_DOWN);
				m_itemGrid.addEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(OnItemSelected), false, 0, true);
				m_itemGrid.addEventListener("RxSelectionRepeat", new Action<RxUISelectionEvent>(OnItemSelected), false, 0, true);
				m_itemGrid.addEventListener("childClicked", new Action<RxDataGridEvent>(OnItemClicked), false, 0, true);
				m_itemGrid.addEventListener(Event.RESIZE, new Action<Event>(OnGridResized), false, 0, true);
			});
			DefineSkinPart("scrollBar", true, delegate(RxScrollBarBase element) {
				m_scrollBar = element;
			});
		}

		protected virtual void OnGridResized (Event @event)
		{
			InvalidateBounds();
		}

		/// <summary>
		/// Runs after the skin parts are created; the setup steps run only when creation succeeded.
		/// </summary>
		protected override void OnChildrenCreated (bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				if (m_dropdown != null)
				{
					// The anchor is created before the panel is removed from this control's
					// children, so the panel can later sit on a stage layer yet still follow the
					// button.
					m_anchor = new RxUIAnchor(m_dropdown);
					removeChild(m_dropdown);
					if (m_itemGrid != null)
					{
						if (m_background != null)
						{
							// Padding is taken from the grid's offset inside the background and
							// mirrored to the opposite side; a grid at x 10 over a background at x
							// 2 gives 8 on the left and 8 on the right.
							m_paddingLeft = PSConverter.ToInt(m_itemGrid.x - m_background.x);
							m_paddingRight = m_paddingLeft;
							m_paddingTop = PSConverter.ToInt(m_itemGrid.y - m_background.y);
							m_paddingBottom = m_paddingTop;
						}
						if (m_scrollBar != null)
						{
							m_itemGrid.SetScrollBarComponent(m_scrollBar);
						}
					}
				}
				if (m_dropdownPosition == null)
				{
					m_dropdownPosition = "bottom";
				}
				// Re-applies the stored position now that the anchor and button exist; a call made
				// earlier only stored the value.
				SetDropdownPosition(m_dropdownPosition);
			}
		}

		public virtual void SetDropdownHeaderLocaleId (string stringId, Array localParams = null)
		{
			// Arguments are packed first so the same array can be queued for a replay if the skin
			// parts do not exist yet; the other deferred setters below follow this pattern.
			Array args = new Array(stringId, localParams);
			if (m_childrenCreated)
			{
				if (m_dropdownHeader != null)
				{
					m_dropdownHeader.SetLocaleId((string)args[0], (Array)args[1]);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<string, Array>(SetDropdownHeaderLocaleId), args);
			}
		}

		public virtual void SetButtonLocaleId (string localeId, Array localeParams = null)
		{
			Array args = new Array(localeId, localeParams);
			if (m_childrenCreated)
			{
				if (m_button != null)
				{
					m_button.SetLocaleId((string)args[0], (Array)args[1]);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<string, Array>(SetButtonLocaleId), args);
			}
		}

		public virtual void SetButtonText (string text)
		{
			Array args = new Array(text);
			if (m_childrenCreated)
			{
				if (m_button != null)
				{
					m_button.GetTextLabel().SetText(text);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<string>(SetButtonText), args);
			}
		}

		public virtual void SetButtonCounter (int count)
		{
			Array args = new Array(new object[] { count });
			if (m_childrenCreated)
			{
				if (m_button != null)
				{
					m_button.SetCounterValue(count, true);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<int>(SetButtonCounter), args);
			}
		}

		public virtual void SetButtonAutoSizeEnabled (bool layoutWidth, bool layoutHeight)
		{
			Array args = new Array(layoutWidth, layoutHeight);
			if (m_childrenCreated)
			{
				if (m_button != null)
				{
					m_button.SetAutoSizeEnabled(layoutWidth, layoutHeight, true);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<bool, bool>(SetButtonAutoSizeEnabled), args);
			}
		}

		public virtual void SetButtonAutoLayoutLabel (bool layoutX, bool layoutY)
		{
			Array args = new Array(layoutX, layoutY);
			if (m_childrenCreated)
			{
				if (m_button != null)
				{
					m_button.SetAutoLayoutLabel(layoutX, layoutY);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<bool, bool>(SetButtonAutoLayoutLabel), args);
			}
		}

		public virtual void SetButtonPadding (int paddingLeft, int paddingRight, int paddingTop, int paddingBottom)
		{
			Array args = new Array(paddingLeft, paddingRight, paddingTop, paddingBottom);
			if (m_childrenCreated)
			{
				if (m_button != null)
				{
					m_button.SetPadding(paddingLeft, paddingRight, paddingTop, paddingBottom);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<int, int, int, int>(SetButtonPadding), args);
			}
		}

		private bool m_autoLayoutHeaderField = true;

		public virtual void SetAutoLayoutHeader (bool value)
		{
			m_autoLayoutHeaderField = value;
		}

		/// <summary>
		/// Safe to call at any time: before the anchor and button exist it only records the side,
		/// and OnChildrenCreated applies it later.
		/// </summary>
		public virtual void SetDropdownPosition (string value)
		{
			m_dropdownPosition = value;
			if (m_anchor != null && m_button != null)
			{
				m_anchor.AnchorToUIElement(m_button, m_dropdownPosition);
			}
		}

		public virtual void SetDropdownLayer (int layer)
		{
			m_dropdownLayer = layer;
		}

		public virtual void SetSizeToContent (bool value)
		{
			Array args = new Array(value);
			if (m_childrenCreated)
			{
				if (m_itemGrid != null)
				{
					m_itemGrid.GetLayout().SetSizeToContent(value);
					m_itemGrid.SetClippingEnabled(!value);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<bool>(SetSizeToContent), args);
			}
		}

		public virtual void SetDataProvider (RxArrayCollection dataProvider)
		{
			Array args = new Array(dataProvider);
			if (m_childrenCreated)
			{
				if (m_itemGrid != null)
				{
					m_itemGrid.SetDataProvider(dataProvider);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<RxArrayCollection>(SetDataProvider), args);
			}
		}

		public virtual void SelectItem (object item, bool sendEvent = true)
		{
			Array args = new Array(item, sendEvent);
			if (m_childrenCreated)
			{
				if (m_itemGrid != null)
				{
					m_itemGrid.SelectItem(item, sendEvent);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<object, bool>(SelectItem), args);
			}
		}

		public virtual void SetSelectedIndex (int index, bool sendEvent = true)
		{
			Array args = new Array(index, sendEvent);
			if (m_childrenCreated)
			{
				if (m_itemGrid != null)
				{
					m_itemGrid.SetSelectedIndex(index, sendEvent);
					// With sendEvent false, OnItemSelected is not reached through a selection
					// event, so the button is refreshed here directly.
					if (!sendEvent)
					{
						UpdateHeaderButtonWithCurrentSelection();
					}
				}
			}
			else
			{
				AddInternalInitCallback(new Action<int, bool>(SetSelectedIndex), args);
			}
		}

		public virtual int GetSelectedIndex ()
		{
			if (m_itemGrid != null)
			{
				return m_itemGrid.GetSelectedIndex();
			}
			return (int)-1;
		}

		public virtual RxUI3DElement GetSelectedElement ()
		{
			if (m_itemGrid != null)
			{
				return m_itemGrid.GetSelectedElement();
			}
			return null;
		}

		public virtual object GetSelectedData ()
		{
			if (m_itemGrid != null)
			{
				return m_itemGrid.GetSelectedData();
			}
			return null;
		}

		/// <summary>
		/// Ignored in rollover mode or when there is no panel; otherwise the button's toggled state
		/// after the click decides whether to open or close.
		/// </summary>
		private void OnButtonClicked ()
		{
			if (!m_showDropdownOnRollover && m_dropdown != null)
			{
				if (m_button.toggled)
				{
					Open();
				}
				else
				{
					Close();
				}
				HideTooltip();
			}
		}

		/// <summary>
		/// Handles both changed and repeated selections, updating the button before passing the
		/// same event on to this control's listeners.
		/// </summary>
		protected virtual void OnItemSelected (RxUISelectionEvent @event)
		{
			UpdateHeaderButtonWithCurrentSelection();
			if (hasEventListener(@event.type))
			{
				dispatchEvent(@event);
			}
		}

		/// <summary>
		/// The click is forwarded before closing, so listeners see it while the menu is still open.
		/// </summary>
		protected virtual void OnItemClicked (RxDataGridEvent @event)
		{
			if (hasEventListener(@event.type))
			{
				dispatchEvent(@event);
			}
			Close();
		}

		private bool m_redrawGridOnShow = true;

		/// <summary>
		/// Stage mouse-down is watched at priority -1 to detect outside clicks, and on mobile
		/// key-up is watched at priority 1. Cells are refreshed on every open. The panel is added
		/// to a layer only if it is not already on stage, and the anchor is updated after that so
		/// it positions the panel where it now sits.
		/// </summary>
		public virtual void Open (bool animate = true)
		{
			RxUI3DStage.instance.addEventListener("mouseDown", new Action<RxMouseEvent>(OnStageMouseDown), false, -1, true);
			if (RxTarget.IsMobile())
			{
				RxStage.stage.addEventListener(KeyboardEvent.KEY_UP, new Action<KeyboardEvent>(OnKeyUp), false, 1, false);
			}
			if (m_redrawGridOnShow && m_itemGrid != null)
			{
				m_itemGrid.RefreshCells();
			}
			if (m_dropdown != null)
			{
				if (m_dropdown.stage == null)
				{
					RxUI3DStage.instance.AddElementToLayer(m_dropdown, m_dropdownLayer != -1 ? m_dropdownLayer : 11);
				}
				m_anchor.Update(0);
			}
			if (m_button != null)
			{
				m_button.toggled = true;
			}
			InvalidateBounds();
			if (hasEventListener(Event.OPEN))
			{
				dispatchEvent(new Event(Event.OPEN, false, false));
			}
		}

		protected virtual void OnKeyUp (KeyboardEvent @event)
		{
			// Acts only when no spotlight is shown and the menu is open; stopping immediate
			// propagation keeps other key-up listeners from also handling this key.
			if (!RxUI3DStage.IsSpotlightVisible() && IsOpen() && @event.keyCode == 16777238u)
			{
				Close();
				@event.stopImmediatePropagation();
			}
		}

		/// <summary>
		/// Undoes what Open did: removes both stage listeners, takes the panel off its layer and
		/// untoggles the button. The animate argument is not read here.
		/// </summary>
		public virtual void Close (bool animate = true)
		{
			RxUI3DStage.instance.removeEventListener("mouseDown", new Action<RxMouseEvent>(OnStageMouseDown));
			RxStage.stage.removeEventListener(KeyboardEvent.KEY_UP, new Action<KeyboardEvent>(OnKeyUp));
			if (m_dropdown != null)
			{
				RxUI3DStage.instance.RemoveElementFromLayer(m_dropdown);
			}
			if (m_button != null)
			{
				m_button.toggled = false;
			}
			if (hasEventListener(Event.CLOSE))
			{
				dispatchEvent(new Event(Event.CLOSE, false, false));
			}
		}

		/// <summary>
		/// Closing here drops the stage listeners and takes the panel off its layer when the
		/// control leaves the stage.
		/// </summary>
		protected override void OnRemovedFromStage ()
		{
			base.OnRemovedFromStage();
			Close();
		}

		public virtual bool IsOpen ()
		{
			// Open means the panel currently has a stage.
			return PSConverter.ToBoolean(m_dropdown == null ? (object)m_dropdown : (object)(m_dropdown.stage != null));
		}

		protected virtual void OnStageMouseDown (RxMouseEvent @event)
		{
			if (!RxUI3DStage.IsSpotlightVisible() && !RxUI3DStage.instance.IsMouseRestricted())
			{
				RxUI3DElement e = @event.relatedObject as RxUI3DElement;
				// Closes on any stage click that is neither inside the panel nor on the button;
				// clicks on the button are left to OnButtonClicked.
				if (m_dropdown == null || (!m_dropdown.contains(e) && e != m_button))
				{
					Close(false);
				}
			}
		}

		protected virtual void UpdateHeaderButtonWithCurrentSelection ()
		{
			if (m_updateButtonOnSelection && m_itemGrid != null && m_button != null)
			{
				// The index comes from the selection helper and the item from the data provider at
				// that index, and that item becomes the button's data.
				int i = m_itemGrid.GetSelectionHelper().GetSelectedIndex();
				object data = m_itemGrid.GetDataProvider().GetItemAt(i);
				m_button.SetData(data);
			}
		}

		public virtual void SetUpdateButtonOnSelection (bool value)
		{
			m_updateButtonOnSelection = value;
		}

		/// <summary>
		/// With auto layout on, the background height is the grid height plus top and bottom
		/// padding; a 200-tall grid with 6 of padding on each side gives 212. With a visible scroll
		/// bar, the width runs to the further right edge of scroll bar or grid plus right padding.
		/// The panel is then sized to the background's right and bottom edges, and the header is
		/// centred: a 300-wide panel and a 120-wide header put the header at x 90.
		/// </summary>
		public override bool UpdateBounds ()
		{
			if (m_autoLayout && m_background != null && m_itemGrid != null)
			{
				m_background.height = m_itemGrid.height + (m_paddingTop + m_paddingBottom);
				if (m_scrollBar != null && m_scrollBar.visible)
				{
					m_background.width = _root.Math.max(m_scrollBar.right, m_itemGrid.right) + m_paddingRight;
				}
				else
				{
					m_background.width = m_itemGrid.width + (m_paddingLeft + m_paddingRight);
				}
				if (m_scrollBar != null)
				{
					m_scrollBar.height = m_itemGrid.height;
				}
				m_dropdown.width = m_background.right;
				m_dropdown.height = m_background.bottom;
				if (m_autoLayoutHeaderField && m_dropdownHeader != null)
				{
					m_dropdownHeader.x = PSConverter.ToInt((m_dropdown.width - m_dropdownHeader.width) * 0.5d);
				}
			}
			return base.UpdateBounds();
		}

		public virtual RxDataGrid GetItemGrid ()
		{
			return m_itemGrid;
		}

		protected bool m_autoLayout = true;

		private bool m_enabled = true;

		/// <summary>
		/// The flag is stored at once; once children exist, the menu is closed before the button's
		/// enabled state changes.
		/// </summary>
		public virtual void SetEnabled (bool value, bool updateMouseEnabled = true)
		{
			m_enabled = value;
			if (m_childrenCreated)
			{
				Close(false);
				if (m_button != null)
				{
					m_button.SetEnabled(value, updateMouseEnabled);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<bool, bool>(SetEnabled), new Array(value, updateMouseEnabled));
			}
		}

		/// <summary>
		/// Dropdown data is split into button locale, counter and item list, each going through its
		/// deferred setter, so this also works before the skin parts exist.
		/// </summary>
		public override void SetData (object data)
		{
			base.SetData(data);
			if (_data is RxDropdownData)
			{
				var o = (RxDropdownData)(_data is RxDropdownData ? _data : null);
				SetButtonLocaleId(o.buttonLocaleId, o.buttonLocaleIdParams);
				SetButtonCounter(o.buttonCount);
				SetDataProvider(o.dropdownItems);
			}
		}

		/// <summary>
		/// Applied at once with no deferral: before the grid exists, the call does nothing.
		/// </summary>
		public virtual void SetSelectionMode (uint mode)
		{
			if (m_itemGrid != null)
			{
				RxSelectionHelper sh = m_itemGrid.GetSelectionHelper();
				sh.SetSelectOnDown(false);
				sh.SetMode((int)mode);
			}
		}
	}// end class
}// end package
