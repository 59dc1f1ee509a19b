/*
 * Shows a 90x90 HUD button for one mission slot, with an icon, a check mark, difficulty frames, a
 * "new quest" label and a progress panel that slides out. SetMissionIndex reads the slot's mission
 * id, state and task count from RxMissionManager and passes them to UpdateMissionState.
 * UpdateMissionState compares them with the cached id, state and count. Only when something
 * differs does it refresh the icon, labels, check mark, tooltip and frames from the mission CSV.
 * Both public methods queue themselves with AddInternalInitCallback until the skin children exist.
 * Tweens play the new-quest intro and the progress timeline, and KillTweens stops the intro tweens
 * on click or when a mission is no longer new.
 */
using PlayScript;
using Object = _root.Object;
using System;
using game;
using game.asset;
using game.classpromotion;
using game.constants;
using game.events;
using game.ui3d.controls;
using game.ui;
using game.ui.core;
using game.mission;
using game.managers;
using flash.geom;
using game.actor;
using game.ui3d.core;
using engine.tween;
using engine.tween.easing;
using engine.math;
using flash.display;
using flash.events;

namespace game.ui3d.hud
{
	public class RxMissionIcon : RxButton
	{
		/// <summary>
		/// -1 until a slot is assigned; moving to a different slot resets m_taskCount.
		/// </summary>
		private int m_missionIndex = -1;
		private string m_missionId;
		/// <summary>
		/// Last task count seen. When an incoming count differs from it, the progress animation
		/// plays.
		/// </summary>
		private uint m_taskCount;
		private uint m_missionState;
		/// <summary>
		/// Running progress timeline; it is stopped when a new one starts and cleared on
		/// completion.
		/// </summary>
		private Timeline m_progressAnimation;
		/// <summary>
		/// Reset to false when the mission id changes; the new-quest animation only plays while it
		/// is false.
		/// </summary>
		private bool m_playedNewAnimation;

		private RxUI3DElement m_iconContainer;
		private RxUI3DElement m_progressContainer;
		private RxTextLabel m_progressTitle;
		private RxTextLabel m_progressLabel;
		private RxBitmap m_checkMark;
		private RxBitmap m_heroicFrame;
		private RxBitmap m_championFrame;

		public RxMissionIcon (string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base (xflFileName, symbolName, preloadBitmaps, frame)
		{
			width = 90;
			height = 90;
			
			SetAutoLayoutLabel(false, false);
		}
		
		protected override void RegisterSkinParts ()
		{
			base.RegisterSkinParts ();

			DefineSkinPart("iconContainer", true, (Action<RxUI3DElement>)((RxUI3DElement element) =>
			{
				m_iconContainer = element;
				// Centers the icon's transform origin, so scale tweens act around its middle.
				m_iconContainer.transformCenterX = 0.5;
				m_iconContainer.transformCenterY = 0.5;
			}));

			DefineSkinPart("checkMark", true, (Action<RxBitmap>)((RxBitmap element) =>
			                                                     {
				m_checkMark = element;
				m_checkMark.visible = false;
				// Overlay parts are kept out of bounds so they do not enlarge the button's layout
				// size.
				m_checkMark.includeInBounds = false;
			}));
			
			DefineSkinPart("progressContainer", true, (Action<RxUI3DElement>)((RxUI3DElement element) =>
			{
				m_progressContainer = element;
				// The progress panel starts hidden, transparent and ignoring the mouse; the
				// autoAlpha tween in PlayProgressAnimation reveals it.
				m_progressContainer.visible = false;
				m_progressContainer.alpha = 0;
				m_progressContainer.mouseEnabled = false;
				m_progressContainer.mouseChildren = false;
				m_progressContainer.includeInBounds = false;
			}));
			
			DefineSkinPart("progressTitle", true, (Action<RxTextLabel>)((RxTextLabel element) =>
			{
				m_progressTitle = element;
				m_progressTitle.includeInBounds = false;
			}));
			
			DefineSkinPart("progressLabel", true, (Action<RxTextLabel>)((RxTextLabel element) =>
			{
				m_progressLabel = element;
				m_progressLabel.includeInBounds = false;
			}));

			DefineSkinPart("heroicFrame", true, (Action<RxBitmap>)((RxBitmap element) =>
			{
				m_heroicFrame = element;
				m_heroicFrame.visible = false;
			}));

			DefineSkinPart("championFrame", true, (Action<RxBitmap>)((RxBitmap element) =>
			                                                    {
				m_championFrame = element;
				m_championFrame.visible = false;
			}));
		}

		protected override void OnChildrenCreated(bool success) 
		{
			base.OnChildrenCreated(success);

			// The button label is reused as the "new quest" text and stays hidden until a mission
			// is new.
			if (success && m_labelField != null)
			{
				m_labelField.visible = false;
				m_labelField.includeInBounds = false;
				m_labelField.SetLocaleId("label_new_quest");
			}
		}
			
		public virtual void SetMissionIndex(int slotIndex, bool initialUpdate = false)
		{
			if (!m_childrenCreated)
			{
				// Before the children exist, the call and its arguments are queued and replayed
				// later.
				AddInternalInitCallback(new Action<int, bool>(SetMissionIndex), new _root.Array(slotIndex, initialUpdate));
				return;
			}

			if (m_missionIndex != slotIndex)
			{
				// Resetting to 0 makes any nonzero count at the new slot register as a change. For
				// example, moving from slot 2 to slot 3 with 4 tasks compares 4 against 0.
				m_taskCount = 0;
			}

			m_missionIndex = slotIndex;
			var missionId = RxMissionManager.instance.GetSlotMissionId(slotIndex);
			var missionState = (int)RxMissionManager.instance.GetSlotState(slotIndex);
			var taskCount = (uint)RxMissionManager.instance.GetMissionTaskCount(slotIndex);
			// A null or empty mission id skips the update, leaving the icon as it was.
			if (missionId != null && missionId != string.Empty)
			{
				UpdateMissionState(missionId, (uint)missionState, initialUpdate, taskCount);
			}
		}

		public virtual void UpdateMissionState(string missionId, uint missionState, bool initialUpdate, uint taskCount)
		{
			if (!m_childrenCreated)
			{
				AddInternalInitCallback(new Action<string, uint, bool, uint>(UpdateMissionState), new _root.Array(missionId, missionState, initialUpdate, taskCount));
				return;
			}

			var missionChanged = missionId != m_missionId;
			// If mission, state and count all match the cached values, the whole refresh below is
			// skipped.
			var stateChanged = (missionState != m_missionState || missionChanged || taskCount != m_taskCount);
			var taskCountTarget = RxMissionManager.instance.GetMissionTaskCountTarget(m_missionIndex);
			// A value of 1 in this CSV column suppresses the new-quest and progress animations.
			var summaryHidden = RxGlobalAssets.s_missionCSV.GetMappedInt("hideMissionSummaryDialog", missionId) == 1;

			m_missionId = missionId;
			m_missionState = missionState;
			if (m_missionId.Length == 0)
			{
				m_missionId = null;
			}

			SetTelemetryId("missionIconButton|" + m_missionId);

			if (stateChanged)
			{
				if (missionChanged)
				{
					m_playedNewAnimation = false;
					if (m_progressContainer != null)
					{
						// Stops the previous mission's progress-panel tweens so they do not carry
						// over.
						Tween.killTweensOf(m_progressContainer, true);
					}
				}

				// The icon is loaded only for an active, non-empty mission; otherwise SetIconUrl
				// is called with no arguments.
				if (m_missionState != RxMissionManager.STATE_INACTIVE && m_missionId != null && m_missionId.Length > 0)
				{
					var uiIcon = RxGlobalAssets.s_missionCSV.GetMappedString("uiIcon", missionId);
					SetIconUrl(uiIcon, false);
				}
				else
				{
					SetIconUrl();
				}

				if (RxMissionManager.instance.IsMissionNew(missionId))
				{
					// The cached count is synced for new missions. When it equals the argument,
					// the progress branch below does not fire on the same update.
					m_taskCount = (uint)RxMissionManager.instance.GetMissionTaskCount(m_missionIndex);

					if (m_labelField != null)
						m_labelField.visible = true;

					if (!summaryHidden)
					{
						// An initial update shows the label without animating.
						if (initialUpdate)
						{
							//don't play an animation, we're probably loading
						}
						else if (!m_playedNewAnimation)
						{
							PlayNewQuestAnimation();
						}
					}
					else
					{
						KillTweens();
					}
				}
				else
				{
					KillTweens();
					if (m_labelField != null)
						m_labelField.visible = false;
				}

				if (m_checkMark != null)
					m_checkMark.visible = taskCount >= taskCountTarget || m_missionState == RxMissionManager.STATE_SUCCESS;

				string taskLabel = (m_missionId != null && m_missionId.Length > 0) ? RxGlobalAssets.s_missionCSV.GetMappedString("uiTaskLabel", m_missionId) : null;
				
				//progress label
				if (m_progressLabel != null)
				{
					if (taskLabel != null)
					{
						m_progressLabel.SetLocaleId("mission_progress_label",
						                            new _root.Array(taskLabel, taskCount, taskCountTarget));
					}
					else
					{
						m_progressLabel.SetLocaleId();
					}
				}

				//task progress animation
				if (!initialUpdate && m_taskCount != taskCount)
				{
					m_taskCount = taskCount;
					
					// Only an exact match with the target counts as complete. The check mark then
					// tweens in from 7x scale.
					if (m_taskCount == taskCountTarget)
					{
						if (m_progressTitle != null)
							m_progressTitle.SetLocaleId("mission_progress_title_complete");

						if (m_checkMark != null)
						{
							Tween.from(m_checkMark, 0.3, new Object().Add("scaleX", 7).Add("scaleY", 7).Add("ease", (Func<double, double, double, double, double>)Expo.easeOut));
						}
					}
					else
					{
						if (m_progressTitle != null)
							m_progressTitle.SetLocaleId("mission_progress_title_progress");
					}

					// No panel animation plays while the game is loading or when the summary is
					// hidden; the count is still stored.
					if (!RxUI.IsGameLoading() && !summaryHidden)
					{
						PlayProgressAnimation();
					}
					
					if (m_labelField != null)
						m_labelField.visible = false;
				}

				if (m_missionState != RxMissionManager.STATE_INACTIVE && m_missionId != null && m_missionId.Length > 0)
				{
					var missionName = RxGlobalAssets.s_missionCSV.GetMappedString("uiTitle", m_missionId);
					//quest details tooltip
					if (taskLabel != null)
					{
						// The tooltip parameters are mission name, task label, count and target.
						SetTooltip(new Object()
						           .Add("titleId", "mission_progress_tooltip")
						           .Add("multiline", true)
						           .Add("useHtmlText", true)
						           .Add("titleParams", new _root.Array(missionName, taskLabel, taskCount, taskCountTarget)), "left");
					}
					else
					{
						SetTooltip(missionName, "left");
					}

				}
				else
				{
					SetTooltip();
				}

				var difficulty = RxProgressionManager.GetDifficultyForMission(missionId);
				if (m_heroicFrame != null)
				{
					// Each frame is shown only for its own difficulty constant; any other
					// difficulty hides both.
					m_heroicFrame.visible = (difficulty == RxProgressionManager.DIFFICULTY_HEROIC);
				}

				if (m_championFrame != null)
				{
					m_championFrame.visible = (difficulty == RxProgressionManager.DIFFICULTY_CHAMPION);
				}

			}
		}

		/// <summary>
		/// After 0.4 s the label fades in over 0.3 s and slides left by its own width over 0.6 s;
		/// it fades out from 2.0 s. Meanwhile the icon slides in from the right and fades in over
		/// 0.4 s.
		/// </summary>
		private void PlayNewQuestAnimation()
		{
			KillTweens();

			if (m_labelField != null)
			{
				m_labelField.visible = true;
				m_labelField.alpha = 0;
				m_labelField.x = 0;

				Tween.to(m_labelField, 0.3, new Object().Add("delay", 0.4).Add("alpha", 1).Add("ease", (Func<double, double, double, double, double>)Expo.easeOut));
				Tween.to(m_labelField, 0.6, new Object().Add("delay", 0.4).Add("x", -m_labelField.width).Add("ease", (Func<double, double, double, double, double>)Expo.easeOut));
				Tween.to(m_labelField, 0.5, new Object().Add("delay", 2.0).Add("alpha", 0).Add("ease", (Func<double, double, double, double, double>)Expo.easeIn));
			}

			if (m_iconContainer != null)
			{
				var toX = m_iconContainer.x;
				// Converts the stage's right edge to local coordinates, which gives the icon's
				// starting x before it tweens back to its original position.
				var globalPos = globalToLocal(stage.width, m_iconContainer.y);
				m_iconContainer.x = globalPos.x;
				m_iconContainer.alpha = 0;
				Tween.to(m_iconContainer, 0.4, new Object().Add("x", toX).Add("alpha", 1).Add("ease", (Func<double, double, double, double, double, double>)Back.easeInOut));
			}
		}

		private void PlayProgressAnimation()
		{
			// Stops any running timeline so two panel slides never overlap.
			if (m_progressAnimation != null)
			{
				m_progressAnimation.stop();
				m_progressAnimation = null;
			}

			var background = m_background;
			if (background != null && m_progressContainer != null)
			{
				// The panel moves left by its own width. For example, width 120 gives x -120.
				var animDistance = -(int)m_progressContainer.width;

				m_progressAnimation = new Timeline(new Object().Add("onComplete", (Action)OnProgressAnimationComplete));
				m_progressAnimation.append(new Tween(m_progressContainer, 0.6, new Object().Add("x", animDistance).Add("autoAlpha", 1).Add("ease", (Func<double, double, double, double, double>)Expo.easeInOut)));
				// After sliding out for 0.6 s, the panel holds 4 s and then slides back and fades
				// over 0.6 s, about 5.2 s in total.
				m_progressAnimation.append(new Tween(m_progressContainer, 0.6, new Object().Add("delay", 4.0).Add("x", 0).Add("autoAlpha", 0).Add("ease", (Func<double, double, double, double, double>)Expo.easeInOut)));
				m_progressAnimation.play();
			}
		}

		private void OnProgressAnimationComplete()
		{
			m_progressAnimation = null;
		}

		private void KillTweens()
		{
			// Covers this button, the icon and the label. The progress panel and timeline are not
			// stopped here.
			Tween.killTweensOf(this, true);
			if (m_iconContainer != null)
			{
				Tween.killTweensOf(m_iconContainer, true);
			}
			if (m_labelField != null)
			{
				Tween.killTweensOf(m_labelField, true);
			}
		}

		public override void OnMouseClick()
		{
			// A click stops the intro animation before the base click handling runs.
			KillTweens();
			base.OnMouseClick();
		}
	}
}
