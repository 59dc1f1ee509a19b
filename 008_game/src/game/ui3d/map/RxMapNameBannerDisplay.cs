/*
 * Shows a timed, non-interactive banner naming a map and its difficulty. SetMapName picks one of
 * three skin symbols from the map's difficulty. It rebuilds the skin only when that symbol
 * changes, and otherwise refreshes the labels at once. After a rebuild, OnChildrenCreated runs the
 * same label update, so the labels are filled either way. Skin parts are captured by name in
 * OnSkinPartAdded and may stay null if the symbol lacks them, which is why every label use is
 * null-checked.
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
using engine.math;
using engine.sound;
using engine.ui;

namespace game.ui3d.map
{
	public class RxMapNameBannerDisplay : RxDialog
	{		
	// ======================================================					
	// members
	// ======================================================
		private string m_mapId;
		private RxBitmap m_difficultyIcon;
		private RxBitmap m_leftBar;
		private RxBitmap m_rightBar;
		private RxBitmap m_background;
		private RxTextLabel m_mapNameLabel;
		private RxTextLabel m_difficultyLabel;
		private RxUI3DElement m_sheen;


	// ======================================================
	// public methods
	// ======================================================
		public RxMapNameBannerDisplay() : base(null)
		{		
			// The banner ignores the mouse entirely, for itself and its children, so it never
			// blocks clicks on what lies underneath it.
			mouseEnabled = false;
			mouseChildren = false;
			
			SetAutoHideDuration(3);
		}


		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "difficultyIcon")
			{
				m_difficultyIcon = element as RxBitmap;
			}
			else if (name == "leftBar")
			{
				m_leftBar = element as RxBitmap;
				// Only the left bar is flipped; the right bar keeps its authored orientation.
				m_leftBar.SetFlipHorizontal(true);
			}
			else if (name == "rightBar")
			{
				m_rightBar = element as RxBitmap;
			}
			else if (name == "background")
			{
				m_background = element as RxBitmap;
			}
			else if (name == "mapNameLabel")
			{
				m_mapNameLabel = element as RxTextLabel;
			}
			else if (name == "difficultyLabel")
			{
				m_difficultyLabel = element as RxTextLabel;
			}
			else if (name == "sheen")
			{
				m_sheen = element;
			}
		}


		public virtual void SetMapName(string mapId)
		{
			m_mapId = mapId;
			
			// The difficulty here only chooses the skin symbol: 2 picks the champion banner, 1 the
			// heroic one, and any other value the normal one.
			int difficulty = RxProgressionManager.GetDifficultyForMap(m_mapId);
			
			string mapName;
			switch (difficulty)
			{
				case 2:
					mapName = "hud/levelBannerChampion";
					break;
				
				case 1:
					mapName = "hud/levelBannerHeroic";
					break;
				
				default:
					mapName = "hud/levelBannerNormal";
					break;
			}

			// Reloading the same symbol would rebuild the children for nothing, so in that case
			// only the labels are updated. After a reload, OnChildrenCreated performs the update.
			if (mapName != xflSymbolName)
			{
				this.CreateFromXFL("globals", mapName, false, 0, true);
			}
			else
			{
				UpdateDisplayForAssignedMap();
			}			
		}


		protected override void RunShowAnimation()
		{			
			// Fades in from alpha 0 over 0.4 and reports completion through
			// OnShowAnimationComplete.
			engine.tween.Tween.from(this, 0.4, _root.Object_fn.Object(new string[] { "alpha", "onComplete" }, new object[] { 0, new Action(OnShowAnimationComplete) }));
		}		


		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			
			if (success)
			{
				UpdateDisplayForAssignedMap();
			}
		}
		

		private void UpdateDisplayForAssignedMap()
		{
			// Without a real map id ("none" is treated like empty), whatever the skin already
			// shows is left unchanged.
			if (m_mapId == null || m_mapId == string.Empty || m_mapId == "none")
			{
				return;
			}
			
			int difficulty = RxProgressionManager.GetDifficultyForMap(m_mapId);
			
			if (m_mapNameLabel != null)
			{
				// A difficulty value of 5 hides the map name.
				if (difficulty == 5)
				{
					m_mapNameLabel.visible = false;
				}
				else
				{
					m_mapNameLabel.visible = true;
					m_mapNameLabel.SetLocaleId(RxUI.GetMapDisplayNameStringId(m_mapId), null);
				}
			}
			
			if (m_difficultyLabel != null)
			{
				// The CSV lookup is keyed by RxMaster.GetMapName(), the current map, not by
				// m_mapId. A missing entry defaults to 1, which shows the label.
				if (m_mapId == "b01mhub" || RxGlobalAssets.s_levelsCSV.GetMappedInt("showDifficultyBanner", RxMaster.GetMapName(), 1) == 0)
				{
					m_difficultyLabel.visible = false;				
				}
				else
				{
					m_difficultyLabel.visible = true;
					m_difficultyLabel.SetLocaleId(RxStringUtils.GetStringIdForDifficultyLabel(difficulty, true));	
				}
			}
		}
		
		
		protected override void PositionDialog()
		{
			// Centres horizontally and sits at a fifth of the stage height; for example, on a
			// 1920x1080 stage that is x 960, y 216.
			x = RxUI.stageWidth * 0.5;
			y = RxUI.stageHeight * 0.2;
		}
	}
}
