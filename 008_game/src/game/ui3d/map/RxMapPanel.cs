/*
 * Shows the world map as a full-stage panel that can be scrolled and zoomed, with clickable map
 * nodes, fog over locked regions and a control pod holding the close and zoom buttons. Skin parts
 * are captured by name in OnSkinPartAdded, nodes included ("node" plus a number). Once the
 * children exist, the nodes are bound in order to level CSV rows and the map is refreshed from
 * progression and mission state. The panel stays transparent until the "section1" background
 * bitmap reports it is initialized. Map resizes create the scroll helper, resize the panel and
 * reapply zoom. Refresh runs again on every mission completion for as long as the panel is on
 * stage.
 */
using System;
using PlayScript;
using PlayScript.Expando;

using game.asset;
using game.core;
using game.data;
using game.managers;
using game.messages.telemetry;
using game.messages;
using game.mission;
using game.telemetry;
using game.ui.controls;
using game.ui.core;
using game.ui.events;
using game.ui.utils;
using game.ui3d.core;
using game.ui3d.controls;
using game.ui3d.dialogs;
using _root;
using flash.display;
using flash.events;
using flash.geom;
using flash.media;
using engine.core;

using engine.resource;
using flash.utils;
using engine.tween;
using game.ui3d.panels;
using flash.text;
using System.Text;
using engine.math;
using engine.sound;
using engine.ui;

namespace game.ui3d.map
{
	public class RxMapPanel : RxPanel
	{		
		// ======================================================					
		// statics
		// ======================================================	
		private const double MIN_ZOOM = 0.1;

		// ======================================================					
		// members
		// ======================================================
		private RxScrollHelper m_scrollHelper;
		/// <summary>
		/// m_zoom is the scale last applied to the map. m_scaleToFit selects the fit-to-stage mode
		/// over the zoomed-in one, and it is saved in local settings.
		/// </summary>
		private bool m_testRunning;
		
		private double m_zoom;
		private bool m_scaleToFit;
		
		private double m_maxZoom;		// only applies when scaling up


		// used to be hard references, but now we need to fetch them by name once the map has been
		// assigned to the skin, so that we can toggle through visibility states
		private RxBitmap m_frame;
		private RxUI3DElement m_map;
		private RxUI3DElement m_controlPod;
		private RxButton m_zoomButton;

        private Vector<RxMapFlag> m_mapNodes = new Vector<RxMapFlag>(); // before the base constructor, which adds the nodes at once when the layout is cached

		private RxUI3DElement m_fogBgRegion2;
		private RxUI3DElement m_fogFgRegion2;

		private RxUI3DElement m_fogBgRegion3;
		private RxUI3DElement m_fogFgRegion3;
		
		private bool m_waitingForBitmapLoad;
		
		private const int NUM_REGIONS = 3;

		// ======================================================					
		// public methods
		// ======================================================
		public RxMapPanel(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false) : base(xflFileName, symbolName, preloadBitmaps)
		{			
			m_zoom = 1;
			m_scaleToFit = true;
			m_maxZoom = 1;
			
			
			m_waitingForBitmapLoad = true;
			
			// The saved preference overrides the default of true set above, and the launch
			// parameter can force zoom-in on top of that.
			m_scaleToFit = RxLocalSettings.GetBoolean("mapScaleToFit");
			
			if (RxLaunchParameters.GetBoolean("mapPanelForceZoomIn"))
			{
				m_scaleToFit = false;
			}

			m_maxZoom = RxLaunchParameters.GetNumber("mapPanelScaleFactor");
			// In fit mode MIN_ZOOM is requested on purpose; SetZoom raises it to whatever scale
			// makes the map fill the stage.
			m_zoom = !m_scaleToFit ? m_maxZoom : MIN_ZOOM;

			SetAnimationsEnabled(false);
			m_mouseShieldAlpha = 0;

			if (RxTarget.IsMobile())
			{
				m_disableGameSceneOnShow = true;
			}

			alpha = 0; // clipping issue on initial appearance
		}


		private void OnZoomButtonClicked()
		{
			// Toggles between the two modes: any zoom below the maximum counts as zoomed out, so a
			// click zooms in; otherwise it drops back to fit.
			if (m_zoom < m_maxZoom)
			{
				SetZoom(m_maxZoom);
				m_scaleToFit = false;
			}
			else
			{
				SetZoom(MIN_ZOOM);
				m_scaleToFit = true;
			}
			
			UpdateZoomButtonLabel();

			RxLocalSettings.SetBoolean("mapScaleToFit", m_scaleToFit);
		}


		private void UpdateZoomButtonLabel()
		{
			if (m_zoomButton != null)
			{
				// The label names the action the next click performs, so fit mode offers "zoom
				// in".
				if (m_scaleToFit)
				{
					m_zoomButton.SetLocaleId("label_zoom_in");
				}
				else
				{
					m_zoomButton.SetLocaleId("label_zoom_out");
				}
			}
		}


		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "map")
			{
				m_map = element;
				// Zoom is applied again once the map element is initialized, because SetZoom needs
				// the map's real size.
				m_map.addEventListener("RxInitialized", new Action<Event>(OnMapInitialized), false, 0, true);
				
				RxBitmap bg = (m_map.getChildByName("section1") as RxBitmap);
				
				if (bg != null)
				{
					// The panel remains at alpha 0 and the map ignores the mouse until this bitmap
					// reports RxInitialized. When there is no such bitmap, both are released
					// immediately.
					m_waitingForBitmapLoad = true;
					bg.addEventListener("RxInitialized", new Action<RxUIEvent>(OnMapBackgroundDrawn), false, 0, true);
				}
				else
				{
					m_waitingForBitmapLoad = false;
					alpha = 1;
					if (m_map != null)
					{
						m_map.mouseEnabled = true;
					}
				}
			}
			else if (name == "controlPod")
			{
				m_controlPod = element;
				m_controlPod.addEventListener(Event.RESIZE, new Action<RxUIEvent>(OnChildResized), false, 0, true);
			}
			else if (name == "closeButton")
			{
				RxButton close = (element as RxButton);
				close.SetLocaleId("label_close_map");
				close.SetCallback(new Action(OnCloseButtonClicked));
			}
			else if (name == "zoomButton")
			{
				m_zoomButton = (element as RxButton);
				m_zoomButton.SetLocaleId("label_zoom_out");
				m_zoomButton.SetCallback(new Action(OnZoomButtonClicked));				
			}
			else if (name == "frame")
			{
				m_frame = (element as RxBitmap);
				// Overlays such as the frame, the fog and the nodes are kept out of bounds so that
				// the panel and scroll sizes come from the map art alone.
				m_frame.includeInBounds = false;
			}
			else if (name == "fogBgRegion2")
			{
				m_fogBgRegion2 = element;
				m_fogBgRegion2.includeInBounds = false;
			}
			else if (name == "fogFgRegion2")
			{
				m_fogFgRegion2 = element;
				m_fogFgRegion2.includeInBounds = false;				
			}
			else if (name == "fogBgRegion3")
			{
				m_fogBgRegion3 = element;
				m_fogBgRegion3.includeInBounds = false;
			}
			else if (name == "fogFgRegion3")
			{
				m_fogFgRegion3 = element;
				m_fogFgRegion3.includeInBounds = false;				
			}
			else if (name.IndexOf("node", StringComparison.Ordinal) == 0)
			{
				OnMapNodeAdded(name, element as RxMapFlag);
			}
		}


		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);

			if (success)
			{
				// The panel starts out at full stage size; UpdatePanelSize later shrinks it to the
				// map when the map is smaller.
				width = RxUI3DStage.instance.width;
				height = RxUI3DStage.instance.height;
				
				if (m_map != null)
				{
					m_map.addEventListener(Event.RESIZE, new Action<Event>(OnMapResized), false, 0, true);
				}
				
				// Nodes have to be bound to CSV rows before Refresh, because Refresh reads each
				// node's group identifier.
				if (m_mapNodes != null && m_mapNodes.length > 0)
				{
					SetupMapNodes();
				}
				
				UpdateZoomButtonLabel();
				
				Refresh();
			}
		}


		protected virtual void OnMapBackgroundDrawn(RxUIEvent @event)
		{
			alpha = 1;

			// The flag makes the mouse shield toggle and the mouse enabling happen only once,
			// however many times the event fires.
			if (m_waitingForBitmapLoad)
			{
				m_waitingForBitmapLoad = false;
				ToggleMouseShield(true, true, false);
				m_map.mouseEnabled = true;
			}
		}


		private void OnMapNodeAdded(string name, RxMapFlag node)
		{
			if (node == null) { return; }
			
			// Removes the "node" prefix; for example, "node12" gives order 12.
			string index = name.Substring(4);

			if (index != null && index.Length > 0)
			{
				int order = PlayScript.DynamicRuntime.PSConverter.ToInt(name.Substring(4));
				// The vector grows to order + 1, so with "node12" it becomes 13 long, and slots
				// not yet filled stay null; nodes can arrive in any order.
				if (m_mapNodes.length <= order) { m_mapNodes.length = (uint)(order + 1); }
				m_mapNodes[order] = node;
				node.includeInBounds = false;
				node.SetCallback(new Action<RxMapFlag>(OnNodeClicked), _root.Array_fn.Array(new RxMapFlag[] { node }));
			}
		}


		public virtual void SelectNode(int index)
		{
			if (m_childrenCreated)
			{
				if (m_mapNodes.length > index)
				{
					OnNodeClicked(m_mapNodes[index]);
				}
				else
				{
					RxLog.Error("Invalid index");
				}
			}
			else
			{
				// Before the children exist, the call is queued with the same index and replayed
				// after initialization.
				AddInternalInitCallback(new Action<int>(SelectNode), _root.Array_fn.Array(new int[] { index }));
			}
		}


		private void SetupMapNodes() 
		{
			string group;
			RxMapFlag flag;
			int index = 0;

			if (m_mapNodes == null) { return; }

			// Row 0 is skipped. Only rows with a regionX value use up a node, so node 0 gets the
			// first such row, node 1 the next, and so on, until either the rows or the nodes run
			// out.
			for (int i = 1; i < RxGlobalAssets.s_levelsCSV.rows; ++i)
			{
				if (index >= m_mapNodes.length) { break; }
				
				if (RxGlobalAssets.s_levelsCSV.GetColString("regionX", i) == null) { continue; }

				flag = m_mapNodes[index];

				if (flag != null)
				{
					group = RxGlobalAssets.s_levelsCSV.GetColString("identifier", i);
					flag.SetGroupIdentifier(group);
				
					RxTooltipElementInfo toolTipInfo = new RxTooltipElementInfo();
					toolTipInfo.data = group;
					toolTipInfo.placement = "right";
					toolTipInfo.anchorPoint = new Point(0, 0);
					toolTipInfo.offset = new Point(50,-100);
					toolTipInfo.tooltipClass = typeof(RxMapFlagTooltip);
					toolTipInfo.xflFileName = "3d_map";
					toolTipInfo.xflSymbolName = "mapFlagTooltip";
					toolTipInfo.uiLayer = 11;
                    flag.SetTooltipInfo(toolTipInfo);
				}
				else
				{
					// A null slot still uses up its CSV row; index advances regardless, so later
					// nodes keep their row alignment.
					RxLog.Error("There is no map node for index " + index);
				}

				index++;
			}
		}


		private void OnNodeClicked(RxMapFlag node)
		{
			// Clicks on disabled (locked) nodes do nothing.
			if (node.IsEnabled())
			{
				Rx3DDialogManager.instance.ShowMapInfoPanel(node.GetGroupIdentifier());
			}
		}


		public virtual void PlayHighlightAnimationForNode(RxMapFlag node)
		{
			node.ToggleSelectedAnimation(true);
		}
		
		
		public virtual void PlayUnlockAnimationForNode(RxButton node)
		{
		}


		private void SetZoom(double zoom)
		{
			// The arguments are captured so that a call made before initialization can be replayed
			// later with the same zoom.
			_root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<double>(SetZoom), new object[] { zoom });
			double minZoom;

			if (m_childrenCreated)
			{
				if (m_map != null)
				{
					// Requests above the maximum are clamped to it without the fit check below.
					if (zoom > m_maxZoom)
					{
						zoom = m_maxZoom;
					}
					else
					{
						// The fit scale comes from the longer side: the stage size divided by the
						// map's unscaled size (its size divided by its scale). For example, on a
						// 1920-wide stage a map 3840 wide at scale 1 gives 0.5, so asking for
						// MIN_ZOOM 0.1 results in 0.5.
						if (m_map.width > m_map.height)
						{
							minZoom = RxUI3DStage.instance.width / (m_map.width / m_map.scaleX);
						}
						else
						{
							minZoom = RxUI3DStage.instance.height / (m_map.height / m_map.scaleY);
						}

						_root.Math.max(minZoom, MIN_ZOOM);
						zoom = RxMath.MaxNumber(minZoom, zoom);
					}

					// Both axes get the same value to keep the aspect ratio.
					m_map.scaleX = zoom;
					m_map.scaleY = zoom;

					m_zoom = zoom;
				}
			}
			else
			{
				AddInternalInitCallback(new Action<double>(SetZoom), args);
			}
		}
		
		
		private void OnMissionCompleted(RxMissionEvent @event)
		{
			Refresh();
		}
		

		private void Refresh(bool animate = false, bool centerFlag = false)
		{
			// Refresh relies on the node and fog parts, so it has no effect until the children
			// exist.
			if (m_childrenCreated == false) { return; }

			int completedRegionCount = 0;
			int regionCompleteMapRow0 = 0;
			string lastRegion = RxLaunchParameters.GetString("mapRegion1CompleteMap");
			int regionIndex = 1;
			// Counts completed regions in order 1..3 and stops at the first incomplete one.
			// regionCompleteMapRow0 ends up as the CSV row of the last region examined: the first
			// incomplete one, or region 3 when all are done.
			for (; regionIndex <= NUM_REGIONS; ++regionIndex)
			{
				lastRegion = RxLaunchParameters.GetString("mapRegion" + regionIndex + "CompleteMap");
				regionCompleteMapRow0 = RxProgressionManager.GetCSVRowForGroupIdentifier(lastRegion, 0);
				
				if (RxProgressionManager.instance.IsMapCompleted(lastRegion))
				{
					completedRegionCount++;
				}
				else
				{
					break;
				}		
			}		

			// Mission map ids are turned into group identifiers, because nodes are keyed by group
			// and not by map id.
			Vector<string> inProgressNodes = RxMissionManager.instance.GetMapsWithMissionsInProgress(true);
			Vector<string> inProgressGroups = new Vector<string>();
			string group;

			foreach (string mapId in inProgressNodes)
			{
				group = RxGlobalAssets.s_levelsCSV.GetMappedString("groupIdentifier", mapId);

				if (group != null && group.Length > 0)
				{
					inProgressGroups.push(group);
				}
			}

			int mapCsvRow;
			bool nodeSelected;
			bool canPlay;
			RxMapFlag mapNode;
			RxMapFlag firstHighlightedNode = null;
			
			for (int i = 0; i < m_mapNodes.length; i++)
			{
				mapNode = m_mapNodes[i];
				
				if (mapNode != null)
				{
					group = mapNode.GetGroupIdentifier();
					mapCsvRow = RxProgressionManager.GetCSVRowForGroupIdentifier(group);
					// A node can be played when it is unlocked or when the unlockAllMaps launch
					// parameter is set. Locked nodes whose rows are at or before the row found
					// above are shown as revealed rather than hidden.
					canPlay = RxLaunchParameters.GetBoolean("unlockAllMaps") || RxProgressionManager.instance.IsMapCSVRowUnlocked(mapCsvRow, false);
					nodeSelected = inProgressGroups.indexOf(group) != -1;

					mapNode.enabled = canPlay;
					mapNode.SetRevealed(!canPlay && mapCsvRow <= regionCompleteMapRow0);					
					// The symbol is reloaded after enabled and revealed change so that the node's
					// look follows its new state.
					mapNode.ReloadSymbol();
					mapNode.ToggleSelectedAnimation(nodeSelected);

					if (nodeSelected && firstHighlightedNode == null)
					{
						firstHighlightedNode = mapNode;
					}
				}
			}
		
			// The fog follows region completion. With no region completed, fog covers regions 2
			// and 3. With region 1 completed, only region 3's fog remains. With two or more
			// completed, all fog is hidden.
			if (m_fogBgRegion2 != null)
			{
				m_fogBgRegion2.visible = (completedRegionCount == 0);
			}
			
			if (m_fogFgRegion2 != null)
			{
				m_fogFgRegion2.visible = (completedRegionCount == 0);
			}
			
			if (m_fogBgRegion3 != null)
			{
				m_fogBgRegion3.visible = (completedRegionCount <= 1);
			}
			
			if (m_fogFgRegion3 != null)
			{
				m_fogFgRegion3.visible = (completedRegionCount <= 1);
			}
			
			if (centerFlag && m_scrollHelper != null && m_mapNodes.length > 0)
			{
				// When no node has a mission in progress, the view centres on the last node slot,
				// which may be null, in which case nothing is centred.
				if (firstHighlightedNode == null)
				{
					firstHighlightedNode = m_mapNodes[m_mapNodes.length - 1];
				}

				if (firstHighlightedNode != null && m_scrollHelper != null)
				{
					m_scrollHelper.CenterOnPoint(firstHighlightedNode.x, firstHighlightedNode.y);
				}
			}

		}


		private void OnCloseButtonClicked()
		{
			Hide(true);
		}
		
		
		protected virtual void UpdatePanelSize()
		{
			if (m_map != null)
			{
				// The panel never grows past the stage, but it shrinks to the map when the map is
				// smaller. The scroll view always covers the whole stage.
				width = RxMath.MinNumber(m_map.width, RxUI3DStage.instance.width);
				height = RxMath.MinNumber(m_map.height, RxUI3DStage.instance.height);
			}
			else
			{
				width = RxUI3DStage.instance.width;
				height = RxUI3DStage.instance.height;				
			}
			
			if (m_scrollHelper != null)
			{
				m_scrollHelper.SetViewRect(0, 0, RxUI3DStage.instance.width, RxUI3DStage.instance.height, false);
			}
			
			// Zoom is reapplied for the current mode because the stage or map size it was computed
			// from may have changed.
			SetZoom(!m_scaleToFit ? m_maxZoom : MIN_ZOOM);
			InvalidateState(1);
		}

		
		protected override void PreRenderUpdate()
		{
			if (m_controlPod != null)
			{
				// The control pod is pinned to the panel's right edge, and y = -y lifts it to the
				// stage top even when the panel is centred lower down. PositionDialog sets the
				// same values.
				m_controlPod.x = width - m_controlPod.width;
				m_controlPod.y = -y;
			}
		}


		protected override void PositionDialog()
		{
			// Centres the panel on the stage; it is only offset when the panel is smaller than the
			// stage.
			x = (RxUI3DStage.instance.width - width) * 0.5;
			y = (RxUI3DStage.instance.height - height) * 0.5;

			if (m_controlPod != null)
			{
				m_controlPod.x = width - m_controlPod.width;
				m_controlPod.y = -y;
			}
		}


		private void CheckOpenTutorialTriggers()
		{
			// Tutorial checks run only when the panel is on stage and fully initialized.
			if (stage == null || IsInitialized() == false) { return; }

			// First try to find a funnel for the current/last played mission on this map
			bool returnedEventType = RxUI.CheckStartTutorialScript("openmap", RxMissionManager.instance.GetSlotMissionId(0));

			// If no funnel is found for the last played mission, look for a GENERIC openmap funnel (all missions).
			if (returnedEventType == false)
			{
				returnedEventType = RxUI.CheckStartTutorialScript("openmap");
			}
		}


		protected override void OnInitialized()
		{
			if (stage != null)
			{
				CheckOpenTutorialTriggers();
			}
		}


		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();

			// The listener uses a strong reference and must be paired with the removal in
			// OnRemovedFromStage, or the mission manager keeps calling Refresh on a hidden panel.
			Refresh(true);
			RxMissionManager.instance.addEventListener("missionCompleted", new Action<RxMissionEvent>(OnMissionCompleted), false, 0, false);
			
			RxTelemetry_UIInfo telemetryObject = RxUITelemetry.CreateUITelemetryDataObject2("mappanel", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName());
			
			RxTelemetry.SendUIShowOfferTelemetryEvent(telemetryObject);
		}


		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();

			// Leaving the stage stops every node's selected animation and closes any open map info
			// panel.
			foreach (RxMapFlag node in m_mapNodes)
			{
				if (node != null)
				{
					node.ToggleSelectedAnimation(false);
				}
			}
			
			Rx3DDialogManager.instance.CloseMapInfoPanel();
			RxMissionManager.instance.removeEventListener("missionCompleted", new Action<RxMissionEvent>(OnMissionCompleted), false);
		}


		public override RxUI3DElement getChildByName(string name)
		{
			RxUI3DElement child = null;
			
			// Names of the form "node_<group>" are resolved by group identifier; for example,
			// "node_abc" looks for the node whose group is "abc". If none matches, the base lookup
			// by name is used.
			if (name.IndexOf("node_", StringComparison.Ordinal) == 0)
			{
				string label = name.Substring(5);

				child = GetNodeForGroupIdentifier(label);
			}
			
			if (child != null)
			{
				return child;
			}
			
			return base.getChildByName(name);
		}
		
		
		private RxMapFlag GetNodeForGroupIdentifier(string groupIdentifier)
		{
			for (int i = 0; i < m_mapNodes.length; i++)
			{
				RxMapFlag node = m_mapNodes[i];
				
				if (node != null && node.GetGroupIdentifier() == groupIdentifier)
				{
					return node;
				}
			}
			
			return null;
		}
		
		
		// ======================================================					
		// protected methods
		// ======================================================		
		protected override void OnStageResized(Event @event)
		{
			// The panel is resized before the base handler runs, so base repositioning sees the
			// new size.
			UpdatePanelSize();
			base.OnStageResized(@event);
		}
		
		
		protected virtual void OnChildResized(RxUIEvent @event)
		{
			InvalidateState(1);			
		}		


		protected virtual void OnMapInitialized(Event @event)
		{
			SetZoom(m_zoom);
			UpdateZoomButtonLabel();
		}


		protected virtual void OnMapResized(Event @event)
		{
			if (m_map != null)
			{
				// The scroll helper is created lazily on the first map resize, with this panel as
				// its event source and touch scrolling enabled.
				if (m_scrollHelper == null)
				{
					m_scrollHelper = new RxScrollHelper();
					m_scrollHelper.SetEventDispatcher(this);
					m_scrollHelper.SetTouchScrollingEnabled(true);
				}
				
				UpdatePanelSize();
				m_scrollHelper.SetContent(m_map);
				// Passing centerFlag true scrolls to the first node with a mission in progress.
				Refresh(false, true);
			}
		}
	}
}
