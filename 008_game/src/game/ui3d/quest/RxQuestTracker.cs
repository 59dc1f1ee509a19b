/*
 * Shows the player's current quest objectives in a HUD panel that slides in from the right edge
 * and hides itself after a fixed delay. RxQuestTracker keeps an ordered collection of quest id
 * strings that feeds a data grid. Its OnQuestStateChanged inserts ids, placing a quest just after
 * a listed prerequisite, and removes finished prerequisites and bonus quests two seconds later.
 * Each grid row, an RxQuestTrackerItem, reads the quest's state from RxQuestManager on SetData and
 * again on each manager state-change event for its id, then picks which RxQuestTrackerItemText
 * container to show. Show requests made while the loading screen is visible wait for it to hide,
 * and run then only if a first objective has arrived.
 */
using System;
using System.Collections.Generic;
using PlayScript.DynamicRuntime;
using flash.events;
using game.quest;
using game.ui.core;
using game.ui.data;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.hud;
using game.ui3d.layouts;
using engine.localization;
using engine.sound;
using engine.tween;
using _root;

namespace game.ui3d.quest
{
	/// <summary>
	/// Panel holding the title and the grid of quest rows; the grid's resize events drive the
	/// background height.
	/// </summary>
	public class RxQuestTracker : RxDialog
	{
		/// <summary>
		/// Also reused in OnQuestStateChanged to restart the hide countdown when a quest changes
		/// while the panel is up.
		/// </summary>
		public const double AUTO_HIDE_TIME = 6; //! seconds to stay on screen after quest state was changed

		/// <summary>
		/// True from the start of the show tween until the hide tween starts; it stops a second
		/// show or hide from restarting the slide.
		/// </summary>
		protected bool m_open;

		protected RxBitmap m_background;

		protected RxTextLabel m_titleField;

		protected RxDataGrid m_questGrid;

		/// <summary>
		/// Set when the first quest is inserted whose event is not "playerDeath". It gates the
		/// deferred show after the loading screen and the pop-up on later state changes. Reset
		/// clears it.
		/// </summary>
		protected bool m_firstObjectiveReceived;

		/// <summary>
		/// Quest ids in display order, shared as the grid's data provider, so adding or removing an
		/// id here adds or removes a grid row.
		/// </summary>
		protected RxArrayCollection m_questData = new RxArrayCollection(null);

		public RxQuestTracker (string xflFileName = null,string symbolName = null):base(xflFileName, symbolName) 
		{
			// Gives the dialog its default auto-hide duration of AUTO_HIDE_TIME seconds.
			this.SetAutoHideDuration(AUTO_HIDE_TIME);
		}

		protected override void RegisterSkinParts ()
		{
			DefineSkinPart(
				"background", true,
				(RxBitmap element) => { this.m_background = element; }
			);
			DefineSkinPart(
				"titleField", true,
				(RxTextLabel element) => { this.m_titleField = element; }
			);
			DefineSkinPart(
				"questGrid", true,
				(RxDataGrid element) => {
					this.m_questGrid = element;
					// Grid contents are placed with no clipping, so rows are not cut off at the
					// grid's bounds.
					this.m_questGrid.SetClippingEnabled(false);
					this.m_questGrid.SetDataProvider(m_questData);
					// The last argument makes the listener a weak reference, as in the Flash event
					// API.
					this.m_questGrid.addEventListener("resize", new System.Action<flash.events.Event>(this.OnGridResized), false, 0, true);

					RxLinearLayout layout = this.m_questGrid.GetLayout() as RxLinearLayout;
					if (layout != null)
					{
						// Size-to-content keeps the width the layout already has and passes -1 for
						// the height argument.
						layout.SetSizeToContent(true);
						layout.SetItemSizes(layout.itemWidth, -1);
					}
				}
			);
		}

		protected virtual void OnGridResized (flash.events.Event @event)
		{
			this.UpdateBackgroundSize();
		}

		private void UpdateBackgroundSize ()
		{
			if (this.m_background != null)
			{
				// Adds a 10 pixel margin below the grid, e.g. grid bottom at 140 tweens the
				// background to 150 over 0.2 s. The grid is non-null here because only its resize
				// listener calls this.
				int height = (int)(this.m_questGrid.bottom + 10);
				Tween.to(this.m_background, 0.2, new Dictionary<string,dynamic>() {
					["height"] = height,
				});
			}
		}

		public virtual void SetMapId (string mapId)
		{
			// Before the skin parts exist, the call and its argument are queued to run after
			// initialisation. A map id of "none" leaves the title unchanged.
			if (this.m_childrenCreated)
			{
				if (this.m_titleField != null && "none" != mapId)
				{
					this.m_titleField.SetLocaleId(RxUI.GetMapDisplayNameStringId(mapId));
				}
			}
			else
			{
				this.AddInternalInitCallback(new System.Action<string>(this.SetMapId), Array_fn.Array(new string[] { mapId }));
			}
		}

		protected override void OnChildrenCreated (bool success)
		{
			base.OnChildrenCreated(success);

			if (success)
			{
				// Starts every successfully built tracker hidden and empty.
				this.Reset();
			}
		}

		public virtual void Reset ()
		{
			// Alpha 0 hides the panel at once, with no tween.
			this.alpha = 0;
			this.m_open = false;
			this.m_firstObjectiveReceived = false;
			// An empty vector clears the grid.
			this.m_questData.SetSource(new Vector<string>());
			// Drops any pending loading-screen wait, so a deferred show cannot fire after a reset.
			Rx3DDialogManager.instance.removeEventListener("RxLoadingScreenHidden", new System.Action<RxUIEvent>(this.OnLoadingScreenHidden));
		}

		protected override void RunShowAnimation ()
		{
			// Needs the skin parts to be built and the panel to be closed; a repeated show while
			// open does nothing.
			if (this.m_childrenCreated && !this.m_open)
			{
				if (!Rx3DDialogManager.instance.IsDialogVisible("loadingScreen"))
				{
					this.m_open = true;
					this.alpha = 1;
					// Starts just past the stage's right edge and slides left by its own width.
					// E.g. stage width 1280 and panel width 300 give 1280 → 980, which is the
					// resting x that PositionDialog uses. Back easeOut overshoots slightly before
					// settling.
					this.x = RxUI3DStage.instance.width;

					Tween.to(this, 0.6, new Dictionary<string,dynamic>() {
						["x"] = (this.x - this.width),
						["ease"] = new Func<double,double,double,double,double,double>(engine.tween.easing.Back.easeOut),
						["onComplete"] = new System.Action(this.OnShowAnimationComplete),
					});
				}
				else
				{
					// m_open stays false, so the show can run again once the hidden event arrives.
					Rx3DDialogManager.instance.addEventListener("RxLoadingScreenHidden", new System.Action<RxUIEvent>(OnLoadingScreenHidden), false, 0, true);
				}
			}
		}


		private void OnLoadingScreenHidden(RxUIEvent  @event)
		{
			// Unsubscribes first, so the handler runs once per wait.
			Rx3DDialogManager.instance.removeEventListener("RxLoadingScreenHidden", new System.Action<RxUIEvent>(OnLoadingScreenHidden));

			// when you start a new campaign match, calling Show here doesn't work since the quest manager
			// has not told the tracker that a quest state changed yet, so we set a flag to do it then.

			if (this.m_firstObjectiveReceived)
			{
				this.Show();
			}
		}

		public virtual void OnLevelContinue ()
		{
			this.Show();
		}

		/// <summary>
		/// Keeps the list in step with quest states. An unlisted quest is inserted when its new
		/// state is 1 or when a quest that depends on it is still blocked. A listed bonus quest is
		/// removed two seconds after reaching state 2 or 4. Any real change to a non-zero state
		/// also re-shows the panel.
		/// </summary>
		public virtual void OnQuestStateChanged (string questId,int oldState,int newState,bool taskProgressChanged)
		{
			// if the quest is hidden, ignore it
			if (RxQuestManager.IsQuestHidden(questId))
			{
				return;
			}

			// -1 means the quest is not in the list yet.
			int questIndex = this.m_questData.GetIndexOfItem(questId);

			if (questIndex == -1)
			{
				// quest hasn't been added yet, insert it where appropriate

				// check to see if any related quests are incomplete
				bool allPreReqsMet = true;
				// Quests that name this one as a prerequisite. If any of them still has unmet
				// prerequisites, this quest is added even when its new state is not 1.
				Vector<string> relatedQuests = RxQuestManager.GetQuestsWithPreReq(questId);
				if (relatedQuests != null)
				{
					foreach (string relatedQuestId in relatedQuests)
					{
						if (!RxQuestManager.AreQuestPreReqsMet(relatedQuestId))
						{
							allPreReqsMet = false;
							break;
						}
					}
				}

				// Other states of an unlisted quest, with every dependent quest unblocked, leave
				// the list unchanged.
				if (newState == 1 || !allPreReqsMet)
				{
					// when a quest has prereqs, it's supposed to be placed before the
					// first prereq that is visible. for example, quest C has prereqs A,B.
					// quests A and B are hidden. so C appears at the top of the list.

					double dataIndex = -1;
					_root.Array preReqs = RxQuestManager.GetPreReqsForQuest(questId);
					// A null prerequisite list counts as empty. Each pass overwrites dataIndex, so
					// after the loop it holds the list index of only the final prerequisite in the
					// array, or -1.
					foreach (string preReqQuestId in preReqs ?? new _root.Array())
					{
						dataIndex = this.m_questData.GetIndexOfItem(preReqQuestId);
						if (dataIndex != -1)
						{
							// the prereq is already visible, remove it after a delay because it's complete
							Tween.delayedCall(2, new Func<object,object>(this.m_questData.RemoveItem), Array_fn.Array(new string[] { preReqQuestId }));
						}
					}

					// E.g. with three listed quests and the final prerequisite at index 1, the new
					// quest goes in at index 2, directly after it. With no match it is appended at
					// index 3.
					if (dataIndex == -1)
					{
						// the quest doesn't have prereqs, and there are no prereqs already in the list
						// add it to the end
						dataIndex = this.m_questData.GetLength();
					}
					else
					{
						// the quest does have prereqs, and one of them is already in the list
						// place it above the outermost prereq in the list
						++dataIndex;
						if (dataIndex > this.m_questData.GetLength())
						{
							// Clamps to the last index, and to 0 for an empty list.
							dataIndex = (int)_root.Math.max(0, this.m_questData.GetLength() - 1);
						}
					}

					this.m_questData.AddItemAt(questId, (int)dataIndex);

					// if this is the first objective, pop up the tracker
					if (
						!this.m_firstObjectiveReceived &&
						this.m_questData.GetLength() > 0 &&
						RxQuestManager.GetQuestEvent(questId) != "playerDeath"
					)
					{
						// The first objective opens the tracker. Death-triggered objectives do not
						// count, so they never pop it up first.
						this.m_firstObjectiveReceived = true;
						this.Show();
					}
				}
			}
			else if (RxQuestManager.IsQuestBonus(questId))
			{
				// bonus quest objectives disappear after complete or failed (unless they are shown on game over)
				if (newState == 2 || newState == 4)
				{
					// Same two-second delay as prerequisite removal, so the final state is seen
					// before the row goes.
					Tween.delayedCall(2, new Func<object,object>(this.m_questData.RemoveItem), Array_fn.Array(new string[] { questId }));
				}
			}

			// show tracker when quest state changes
			if (
				this.m_firstObjectiveReceived &&
				oldState != newState &&
				newState != 0
			)
			{
				// show tracker
				if (!this.m_open)
				{
					this.Show();
				}

				// Applies only while a countdown is held as a number. Setting it back to 6 gives
				// each change a full six seconds on screen.
				if (this.m_open && !isNaN_fn.isNaN(this.m_autoHideTimer))
				{
					// delay auto-show timer
					this.m_autoHideTimer = AUTO_HIDE_TIME;
				}
			}
		}

		public override void Show (bool animate = true,int targetLayer = -1,bool checkForEnvironmentClicks = false,int childIndex = -1)
		{
			// Passes only the animate and environment-click flags on, so targetLayer and
			// childIndex have no effect on this dialog.
			this.CommitShow(animate, checkForEnvironmentClicks);
		}

		protected override void RunHideAnimation ()
		{
			if (this.m_open)
			{
				this.m_open = false;
		
				// Fades out over 0.4 s with Back easeIn, and moves x towards the width value given
				// as a string.
				Tween.to(this, 0.4, new Dictionary<string,dynamic>() {
					["alpha"] = 0,
					["x"] = this.width.ToString(),
					["ease"] = new Func<double,double,double,double,double,double>(engine.tween.easing.Back.easeIn),
					["onComplete"] = new System.Action(this.OnHideAnimationComplete),
				});
			}
		}

		/// <summary>
		/// Clears only the animation flags and does not call the base handler. The panel stays
		/// where it is at alpha 0.
		/// </summary>
		protected override void OnHideAnimationComplete ()
		{
			this.m_animating = false;
			this.m_isHiding = false;
		}

		protected override void LayoutChildren ()
		{
			if (this.m_questGrid != null && this.m_titleField != null)
			{
				// Keeps the grid directly under the title, whatever the title's height.
				this.m_questGrid.y = this.m_titleField.bottom;
			}
		}

		protected override void PositionDialog ()
		{
			// Skipped while a tween runs, so the slide is not snapped to the resting spot. At rest
			// the panel is right-aligned. With no HUD, y is a quarter of the stage height with a
			// floor of 55, e.g. 720 → 180 and 200 → 55.
			if (!this.m_animating)
			{
				this.x = RxUI3DStage.instance.width - this.width;

				RxHud hud = RxUI3DStage.instance.GetHud();
				if (hud != null)
				{
					this.y = hud.GetQuestTrackerYPosition();
				}
				else
				{
					this.y = _root.Math.max(RxUI3DStage.instance.height * 0.25, 55);
				}
			}
		}
		
	}
    /// <summary>
    /// One grid row bound to a quest id string. It refreshes from RxQuestManager whenever its data
    /// is set or its quest's state changes.
    /// </summary>
    public class RxQuestTrackerItem : RxXFLElement
    {
        /// <summary>
        /// Lower bound for the row height; each refresh starts from this value and grows to fit the
        /// descriptions.
        /// </summary>
        private const int MIN_HEIGHT = 26;

        /// <summary>
        /// Slots in m_textContainers. NEW is only faded in and out when a row is added; the other
        /// three are switched by quest state.
        /// </summary>
        private const int NORMAL_TEXT_CONTAINER = 0;

        private const int NEW_TEXT_CONTAINER = 1;

        private const int COMPLETE_TEXT_CONTAINER = 2;

        private const int FAILED_TEXT_CONTAINER = 3;

        private const int NUM_TEXT_CONTAINERS = 4;

        /// <summary>
        /// A slot stays null when its skin part was not found, so every read goes through an "as"
        /// cast and a null check.
        /// </summary>
        private _root.Array m_textContainers = new _root.Array(NUM_TEXT_CONTAINERS);

        /// <summary>
        /// Progress seen at the last refresh. It is -1 until the first add and is used to detect a
        /// change that should animate.
        /// </summary>
        private int m_lastProgress = -1;

        private RxTextLabel m_newLabel;

        private RxBitmap m_checkmark;

        private RxBitmap m_failmark;

        private string m_textContainerSymbol;

        public RxQuestTrackerItem() : base() { }

        protected override void RegisterSkinParts()
        {
            DefineSkinPart(
                "newLabel", true,
                (RxTextLabel element) =>
                {
                    this.m_newLabel = element;

                    // Hidden and left out of the bounds, so the label does not change the row's
                    // measured size.
                    this.m_newLabel.visible = false;
                    this.m_newLabel.includeInBounds = false;
                    this.m_newLabel.SetLocaleId("quest_new_objective");
                }
            );
            DefineSkinPart(
                "newTextContainer", true,
                (RxQuestTrackerItemText element) =>
                {
                    this.m_textContainers[NEW_TEXT_CONTAINER] = element;
                    element.visible = false;
                }
            );
            DefineSkinPart(
                "failedTextContainer", true,
                (RxQuestTrackerItemText element) =>
                {
                    this.m_textContainers[FAILED_TEXT_CONTAINER] = element;
                }
            );
            DefineSkinPart(
                "completeTextContainer", true,
                (RxQuestTrackerItemText element) =>
                {
                    this.m_textContainers[COMPLETE_TEXT_CONTAINER] = element;
                }
            );
            DefineSkinPart(
                "normalTextContainer", true,
                (RxQuestTrackerItemText element) =>
                {
                    this.m_textContainers[NORMAL_TEXT_CONTAINER] = element;
                }
            );
            DefineSkinPart(
                "checkmark", true,
                (RxBitmap element) => { this.m_checkmark = element; }
            );
            DefineSkinPart(
                "failmark", true,
                (RxBitmap element) => { this.m_failmark = element; }
            );
        }

        public override void SetData(dynamic value)
        {
            // A refresh from OnQuestStateChanged passes the same id, so it is not new. A fresh id
            // from the grid, or any id after removal from the stage cleared _data, counts as newly
            // added.
            bool isNewlyAdded = (value != this._data);

            this._data = value;
            // Data that converts to false, such as null, leaves the row untouched.
            if (this.m_childrenCreated && PSConverter.ToBoolean(this._data))
            {
                // Reset before the description loop so that a shorter text can shrink the row.
                this.height = MIN_HEIGHT;

                string questId = value as string;

                bool isCompleted = RxQuestManager.IsQuestCompleted(questId);
                bool isFailed = RxQuestManager.IsQuestFailed(questId);

                // checking if it is a timer quest to update the data's text
                bool isTimerQuest = (RxQuestManager.GetQuestType(questId) == "timer");
                int taskRequiredProgress = RxQuestManager.GetQuestRequiredProgress(questId);
                int taskProgress = RxQuestManager.GetQuestProgress(questId);
                // Progress of -1 is shown as 0.
                if (taskProgress == -1)
                {
                    taskProgress = 0;
                }
                
                if (isNewlyAdded)
                {
                    if (this.m_newLabel != null)
                    {
                        this.m_newLabel.alpha = 0;
                        // Fades in over 0.5 s. The second tween waits 5 s and then fades out, so
                        // the label shows for roughly five seconds.
                        Tween.to(this.m_newLabel, 0.5, new Dictionary<string,dynamic>() {
                            ["autoAlpha"] = 1,
                            ["ease"] = new Func<double,double,double,double,double>(engine.tween.easing.Sine.easeOut),
                        });
                        Tween.to(this.m_newLabel, 0.5, new Dictionary<string,dynamic>() {
                            ["delay"] = 5,
                            ["autoAlpha"] = 0,
                            ["ease"] = new Func<double,double,double,double,double>(engine.tween.easing.Sine.easeOut),
                        });
                    }

                    RxQuestTrackerItemText textContainer = this.m_textContainers[NEW_TEXT_CONTAINER] as RxQuestTrackerItemText;
                    if (textContainer != null)
                    {
                        textContainer.alpha = 0;
                        Tween.to(textContainer, 0.5, new Dictionary<string,dynamic>() {
                            ["autoAlpha"] = 1,
                            ["ease"] = new Func<double,double,double,double,double>(engine.tween.easing.Sine.easeOut),
                        });
                        Tween.to(textContainer, 0.5, new Dictionary<string,dynamic>() {
                            ["delay"] = 5,
                            ["autoAlpha"] = 0,
                            ["ease"] = new Func<double,double,double,double,double>(engine.tween.easing.Sine.easeOut),
                        });
                    }

                    // Records the starting progress so that the first later refresh does not
                    // animate.
                    this.m_lastProgress = taskProgress;
                }
                else if (isCompleted)
                {
                    // Later refreshes play the check sound when the quest is completed and the
                    // counter sound otherwise, failed quests included.
                    RxSoundTable.Play("ui", "uiQuestCheck");
                }
                else
                {
                    RxSoundTable.Play("ui", "uiQuestCounter");
                }

                if (this.m_checkmark != null)
                {
                    this.m_checkmark.visible = isCompleted;
                }

                if (this.m_failmark != null)
                {
                    this.m_failmark.visible = isFailed;
                }

                // Each container gets the same text, so whichever one is visible is always up to
                // date.
                for (int i = 0; i < this.m_textContainers.length; ++i)
                {
                    RxQuestTrackerItemText textContainer = this.m_textContainers[i] as RxQuestTrackerItemText;
                    if (textContainer != null)
                    {
                        if (isTimerQuest)
                        {
                            // Remaining time is required minus current progress, e.g. 120 and 45
                            // give 75 seconds, formatted with style 102. The progress field is
                            // widened to 60 to fit it.
                            string remainingTime = engine.localization.RxLocalizedDate.ConvertSecondsToString(
                                taskRequiredProgress - taskProgress,
                                102
                            );

                            if (textContainer.GetProgressField() != null)
                            {
                                textContainer.GetProgressField().width = 60;
                                textContainer.GetProgressField().text = remainingTime;
                            }
                        }
                        else
                        {
                            if (textContainer.GetProgressField() != null)
                            {
                                textContainer.GetProgressField().text = taskProgress.ToString();
                            }

                            if (textContainer.GetTotalProgressField() != null)
                            {
                                textContainer.GetTotalProgressField().text = "/" + taskRequiredProgress;
                                textContainer.GetTotalProgressField().visible = true;
                            }
                        }

                        string descriptionId = RxQuestManager.GetQuestDescriptionId(questId);
                        if (textContainer.GetDescriptionField() != null)
                        {
                            textContainer.GetDescriptionField().SetLocaleId(descriptionId);
                            // Height grows to the lowest description bottom across all containers,
                            // hidden ones included.
                            this.height = _root.Math.max(this.height, textContainer.GetDescriptionField().bottom);
                        }

                        // NEW is absent here, so only its tweens change its visibility.
                        switch (i)
                        {
                            case NORMAL_TEXT_CONTAINER:
                                textContainer.visible = (!isCompleted && !isFailed);
                                break;
                            case COMPLETE_TEXT_CONTAINER:
                                textContainer.visible = (isCompleted && !isFailed);
                                break;
                            case FAILED_TEXT_CONTAINER:
                                textContainer.visible = (isFailed && !isCompleted);
                                break;
                        }
                    }
                }

                // Plays only for an existing row whose progress moved since the last refresh.
                if (!isNewlyAdded && this.m_lastProgress != taskProgress)
                {
                    this.m_lastProgress = taskProgress;

                    // animate progress change
                    if (isFailed)
                    {
                        RxQuestTrackerItemText textContainer = this.m_textContainers[FAILED_TEXT_CONTAINER] as RxQuestTrackerItemText;
                        if (textContainer != null)
                        {
                            // Tween.from starts the progress number at triple size and shrinks it
                            // to its current scale.
                            Tween.from(textContainer.GetProgressContainer(), 0.5, new Dictionary<string,dynamic>() {
                                ["scaleX"] = 3,
                                ["scaleY"] = 3,
                                ["ease"] = new Func<double,double,double,double,double>(engine.tween.easing.Expo.easeOut),
                            });
                        }

                        if (this.m_failmark != null)
                        {
                            // Scale is set to 1 first, so the pop always ends at normal size even
                            // if an earlier pop was cut short.
                            this.m_failmark.scaleX = 1;
                            this.m_failmark.scaleY = 1;
                            Tween.from(this.m_failmark, 0.5, new Dictionary<string,dynamic>() {
                                ["scaleX"] = 15,
                                ["scaleY"] = 15,
                                ["ease"] = new Func<double,double,double,double,double>(engine.tween.easing.Expo.easeOut),
                            });
                        }
                    }
                    else if (isCompleted)
                    {
                        RxQuestTrackerItemText textContainer = this.m_textContainers[COMPLETE_TEXT_CONTAINER] as RxQuestTrackerItemText;
                        if (textContainer != null)
                        {
                            Tween.from(textContainer.GetProgressContainer(), 0.5, new Dictionary<string,dynamic>() {
                                ["scaleX"] = 3,
                                ["scaleY"] = 3,
                                ["ease"] = new Func<double,double,double,double,double>(engine.tween.easing.Expo.easeOut),
                            });
                        }

                        if (this.m_checkmark != null)
                        {
                            this.m_checkmark.scaleX = 1;
                            this.m_checkmark.scaleY = 1;
                            Tween.from(this.m_checkmark, 0.5, new Dictionary<string,dynamic>() {
                                ["scaleX"] = 15,
                                ["scaleY"] = 15,
                                ["ease"] = new Func<double,double,double,double,double>(engine.tween.easing.Expo.easeOut),
                            });
                        }
                    }
                }
            }
        }

        protected override void UpdateDisplayState()
        {
            if (this.m_childrenCreated && this.IsStateInvalidated(2u))
            {
                // Works only on a change to the state flag checked above.
                bool isTimerQuest = (RxQuestManager.GetQuestType(this._data as string) == "timer");

                if (!isTimerQuest)
                {
                    RxQuestTrackerItemText textContainer = this.m_textContainers[NORMAL_TEXT_CONTAINER] as RxQuestTrackerItemText;
                    if (textContainer != null && textContainer.GetDescriptionField() != null)
                    {
                        // Non-timer rows are resized from the normal container's description,
                        // never below 26. Timer rows keep the height set in SetData.
                        height = _root.Math.max(MIN_HEIGHT, textContainer.GetDescriptionField().bottom);
                    }
                }

                this.DispatchResized();
            }
        }

        protected override void OnAddedToStage()
        {
            // Listens only while on stage; OnRemovedFromStage removes the listener.
            RxQuestManager.addEventListener("questStateChanged", new System.Action<RxQuestEvent>(this.OnQuestStateChanged));
        }

        protected override void OnRemovedFromStage()
        {
            RxQuestManager.removeEventListener("questStateChanged", new System.Action<RxQuestEvent>(this.OnQuestStateChanged));
            // Clearing the data makes the next SetData treat the row as newly added.
            this._data = null;
        }

        private void OnQuestStateChanged(RxQuestEvent @event)
        {
            // Ignores events for other quests and re-applies the same id, which takes the non-new
            // refresh path.
            if (@event.questId == this._data as string)
            {
                this.SetData(this._data);
            }
        }

    }
	
    /// <summary>
    /// Holds one text variant of a row. All four skin parts are exposed through getters that may
    /// return null, and RxQuestTrackerItem null-checks each one before use.
    /// </summary>
    public class RxQuestTrackerItemText : RxXFLElement
	{
		private RxUI3DElement m_progressContainer;
		
		private RxTextLabel m_progressField;
		
		private RxTextLabel m_totalProgressField;
		
		private RxTextLabel m_descriptionField;
		public RxQuestTrackerItemText () : base()
		{
		}
		
		protected override void RegisterSkinParts ()
		{
			DefineSkinPart(
				"progressContainer", true,
				(RxUI3DElement element) => { this.m_progressContainer = element; }
			);
			DefineSkinPart(
				"progressField", true,
				(RxTextLabel element) => { this.m_progressField = element; }
			);
			DefineSkinPart(
				"totalProgressField", true,
				(RxTextLabel element) => { this.m_totalProgressField = element; }
			);
			DefineSkinPart(
				"descriptionField", true,
				(RxTextLabel element) => { this.m_descriptionField = element; }
			);
		}
		
		public virtual RxUI3DElement GetProgressContainer ()
		{
			return this.m_progressContainer;
		}
		
		public virtual RxTextLabel GetProgressField ()
		{
			return this.m_progressField;
		}
		
		public virtual RxTextLabel GetTotalProgressField ()
		{
			return this.m_totalProgressField;
		}
		
		public virtual RxTextLabel GetDescriptionField ()
		{
			return this.m_descriptionField;
		}
		
	}
	
}
