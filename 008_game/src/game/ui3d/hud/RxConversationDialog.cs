/*
 * A conversation panel pinned to the bottom of the stage that steps through rows of the quest text
 * table. SetConversationData stores the sequence, quest and slot, then shows the first row, or
 * queues until the children exist. Each continue click or dialog key follows the row's next
 * mapping until no key remains, and then the dialog hides. Every row sets the title, the message
 * and both portraits. While the panel is on stage outside the hub, player immunity is requested.
 */
using game.ui3d.controls;
using game.ui.core;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using engine.core;
using game.asset;
using game.ui.events;
using game.ui3d.core;
using engine.tween;
using engine.tween.easing;
using game.managers;
using flash.events;
using game.network;
using game.actor;
using game.ui3d.graphics.utils;
using Array = _root.Array;

namespace game.ui3d.hud
{
	using RxDialogPortrait = _AS3_RxConversationDialog_1388.RxDialogPortrait;
	
	public class RxConversationDialog : RxPanel
	{
		/// <summary>
		/// Symbol names inside the conversation_dialog layout used to build each side's portrait.
		/// </summary>
		private const string LEFT_PORTRAIT_SYMBOL = "leftPortrait_3D";
		private const string RIGHT_PORTRAIT_SYMBOL = "rightPortrait_3D";
		
		/// <summary>
		/// -1 means no mission slot, which matches the default of SetConversationData.
		/// </summary>
		private int m_slotIndex = -1;
		
		/// <summary>
		/// Key of the current table row; null ends the conversation.
		/// </summary>
		private string m_sequenceId = null;
		private string m_questId = null;
		
		private string m_currentSpeaker;
		
		private string m_leftPortraitId;
		private string m_rightPortraitId;
		
		private RxDialogPortrait m_leftPortrait;
		private RxDialogPortrait m_rightPortrait;
		
		private RxBitmap m_background;
		private RxTextLabel m_titleField;
		private RxTextLabel m_messageField;
		private RxButton m_continueButton;
	
		public RxConversationDialog (string xflFileName=null, string symbolName=null, bool preloadBitmaps=false, uint frame=0) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			
		}
		
		protected override void RegisterSkinParts ()
		{
			DefineSkinPart("background", true, new Action<RxBitmap>((RxBitmap element) => { m_background = element; }));
			
			DefineSkinPart("continueButton", true, new Action<RxButton>((RxButton element) => {
				m_continueButton = element;
				m_continueButton.includeInBounds = false;
				m_continueButton.SetLocaleId("button_label_continue");
				m_continueButton.SetCallback(new Action(OnContinueButtonClicked));
			}));
			
			DefineSkinPart("titleField", true, new Action<RxTextLabel>((RxTextLabel element) => { m_titleField = element; }));
			DefineSkinPart("messageField", true, new Action<RxTextLabel>((RxTextLabel element) => { m_messageField = element; }));
		}
		
		/// <summary>
		///  Sets the initial sequence id and its associated data
		/// </summary>
		/// <param name="sequenceId"> The id for the first string in the sequence </param>
		/// <param name="missionSlotIndex"> The mission slot index associated with the conversation </param>
		public virtual void SetConversationData (string sequenceId, string questId=null, int missionSlotIndex=-1)
		{
			// Packs this call so the init-callback branch can replay it with the same three
			// values.
			Array dataArgs = Support.CreateArgumentsArray(new Action<string, string, int>(SetConversationData), new object[]{sequenceId, questId, missionSlotIndex} );
			
			m_sequenceId = sequenceId;
			m_questId = questId;
			m_slotIndex = missionSlotIndex;

			if (m_childrenCreated)
			{
				// Passing true shows the given key as it is, and the portraits of the first row do
				// not animate.
				ShowNextMessage(true);
			}
			else
			{
				AddInternalInitCallback(new Action<string, string, int>(SetConversationData), dataArgs);
			}
		}
		
		/// <summary>
		/// Returns the quest id associated with the conversation
		/// </summary>
		public virtual String GetQuestId ()
		{
			return m_questId;
		}
		
		/// <summary>
		/// Returns the mission slot index associated with the conversation
		/// </summary>
		public virtual int GetMissionSlotIndex ()
		{
			return m_slotIndex;
		}
		
		
		/// <summary>
		///  Shows the next message in the conversation.
		/// </summary>
		private void ShowNextMessage (bool isFirst=false)
		{
			// Later calls replace the key with the value mapped under next for the current key.
			if (!isFirst && m_sequenceId != null) 
			{
				m_sequenceId = RxGlobalAssets.s_questTextCSV.GetMappedString("next", m_sequenceId );
			}
			
			// A null key, whether passed in or returned by the mapping, hides the dialog.
			if (m_sequenceId == null) 
			{
				Hide(true);
			}
			else
			{
				dynamic row = RxGlobalAssets.s_questTextCSV.GetRowAsObject(
					RxGlobalAssets.s_questTextCSV.GetRowNumberFromFirstColumnMapping( m_sequenceId ) );
				
				// A missing row is logged and skipped by moving on from the same key to its next
				// entry.
				if (PSConverter.ToBoolean((object)row))
				{
					if (m_titleField != null) 
					{
						m_titleField.SetLocaleId(row.npcName, null);
					}
					
					if (m_messageField != null) 
					{
						m_messageField.SetLocaleId(row.textid, null);	
					}
					
					// Both sides update on every row. The speaker column decides which side stays
					// untinted, and portrait changes animate on every row except the first.
					SetPortraitId(true, row.portraitLeft, row.speaker == "left", !isFirst);
					SetPortraitId(false, row.portraitRight, row.speaker == "right", !isFirst);
				}
				else
				{
					RxLog.Error("RxConversation dialog couldn't find row information", _root.Object_fn.Object(new string[] {"sequenceId"}, new object[] {m_sequenceId}));
					ShowNextMessage();
				}
			}
		}
		
		private void SetPortraitId (bool leftPortrait, string portraitId, bool isSpeaker, bool animate)
		{
			RxDialogPortrait portrait = leftPortrait ? m_leftPortrait : m_rightPortrait;
			bool animateNewPortraitOnLoad = animate;
			
			// Work is done only when the slot is empty or the id changed. An unchanged id only
			// updates the speaker tint below.
			if (portrait == null || portraitId != portrait.GetPortraitId())
			{
				// If we were already showing a portrait, animate it off the stage
				if (portrait != null)
				{
					if (animate)
					{
						// Slides the old portrait down to y equal to its own height, then hides
						// it. For example, a portrait 200 high moves to y 200 over 0.5 seconds.
						Tween.to(portrait, 0.5, _root.Object_fn.Object(
							new string[] {"y", "onComplete", "onCompleteParams", "ease"},
							new object[] {
								portrait.height,
								new Action<RxButton>(OnPortraitHidden),
								new Array(portrait),
								new Func<double, double, double, double, double>(Expo.easeInOut)}));
					}
					else
					{
						OnPortraitHidden(portrait);
					}
				}
				else
				{
					// With no previous portrait there is nothing to replace, so the new one does
					// not animate when it loads.
					animateNewPortraitOnLoad = false;
				}
				
				// If our new portrait is not null, we need to create the new portrait
				if (portraitId != null)
				{
					// The new portrait is inserted at the old one's index, which keeps the old one
					// drawn above it while it slides away. With no previous portrait, index 0 puts
					// the new one behind all other children.
					int oldPortraitIndex = portrait == null ? 0 : getChildIndex(portrait);
					portrait = new RxDialogPortrait("conversation_dialog", leftPortrait ? LEFT_PORTRAIT_SYMBOL : RIGHT_PORTRAIT_SYMBOL);
					// The same image path is passed both ways; SetPortraitId waits until the
					// portrait's children exist.
					portrait.SetPortraitId(portraitId);
					portrait.SetIconUrl("portraits/" + portraitId + ".jxr");
					portrait.name = (leftPortrait ? "leftPortrait_" : "rightPortrait_") + portraitId;
					// Positioning has to wait for this event, because the portrait's size is known
					// only after it initializes.
					portrait.addEventListener("RxInitialized", new Action<RxUIEvent>(OnPortraitInitialized), false, 0, true);					
					addChildAt(portrait, oldPortraitIndex);
				}
				else
				{
					// A null id leaves the slot empty; any old portrait was already hidden above.
					portrait = null;
				}
				
				if (leftPortrait)
				{
					m_leftPortrait = portrait;
				}
				else
				{
					m_rightPortrait = portrait;
				}
			}
			
			if (portrait != null)
			{
				portrait.SetToSpeaker(isSpeaker, animateNewPortraitOnLoad);
			}
		}
		
		protected virtual void OnPortraitInitialized (RxUIEvent @event)
		{
			// Events whose target is not a portrait are ignored.
			RxDialogPortrait portrait = @event.target as RxDialogPortrait;
			
			if (portrait != null)
			{
				// The listener is removed so positioning runs only once per portrait.
				portrait.removeEventListener("RxInitialized", new Action<RxUIEvent>(OnPortraitInitialized), false);
				
				if (portrait == m_leftPortrait)
				{
					portrait.x = 0;
				}
				else
				{
					// Right-aligns the portrait. For example, a panel 800 wide with a portrait 200
					// wide gives x 600.
					portrait.x = width - portrait.width;
				}
				
				// The portrait rests on top of the background with 5 units of overlap. For
				// example, a background at y 150 with a portrait 200 high gives an end y of -45.
				double portraitEndY = m_background.y - portrait.height + 5;
				
				// While the panel itself is animating, the portrait is placed directly. Otherwise
				// it starts at y equal to its height and slides up over 0.5 seconds.
				if (m_animating)
				{
					portrait.y = portraitEndY;
				}
				else
				{
					portrait.y = portrait.height;
					Tween.to(portrait, 0.5, _root.Object_fn.Object(
						new string[] {"y", "ease"},
						new object[] {
							portraitEndY,
							new Func<double, double, double, double, double>(Expo.easeInOut)}));
				}
			}
		}
		
		private void OnContinueButtonClicked ()
		{
			ShowNextMessage(false);
		}
		
		public override bool HandleKey (uint keyCode)
		{									
			// Both keys advance the conversation. They return true even before the children exist,
			// so the key counts as handled.
			if (keyCode == RxKeyboardShortcuts.SHORTCUT_DIALOG_ENTER || 
				keyCode == RxKeyboardShortcuts.SHORTCUT_CLOSE_ALL_WINDOWS)
			{
				if (m_childrenCreated)
				{
					OnContinueButtonClicked();
				}
				
				return true;
			}
			return false;
		}
		
		private void OnPortraitHidden (RxButton portrait)
		{
			portrait.visible = false;
		}
		
		protected override void PositionDialog ()
		{
			// Skipped while a tween moves the panel, so layout does not fight it. For example, a
			// stage 1280 wide and a panel 800 wide give x 240.
			if (!m_animating && stage != null)
			{
				x = (stage.width - width) * 0.5;
				y = stage.height - height;
			}
		}
		
		protected override void RunShowAnimation ()
		{
			// Starts the panel just below the stage and slides it up over 1 second until its
			// bottom edge meets the stage bottom.
			y = stage.height;
			Tween.to(this, 1, _root.Object_fn.Object(
				new string[] {"y", "ease", "onComplete"},
				new object[] {
					stage.height - height,
					new Func<double, double, double, double, double>(Expo.easeInOut),
					new Action(OnShowAnimationComplete)}));
		}
		
		protected override void RunHideAnimation ()
		{
			// Without a stage, no hide tween runs.
			if (stage != null)
			{
				Tween.to(this, 0.5, _root.Object_fn.Object(
					new string[] {"y", "ease", "onComplete"},
					new object[] {
						stage.height,
						new Func<double, double, double, double, double>(Expo.easeInOut),
						new Action(OnHideAnimationComplete)}));
			}
		}
		
		protected override void OnAddedToStage ()
		{
			base.OnAddedToStage();
			
			// Immunity is requested only outside the hub; the matching release happens on removal
			// under the same check.
			if (!RxMain.InHub()) 
			{
				RxSimulation.SendPlayerImmunityRequest(true);
			}
		}
		
		protected override void OnRemovedFromStage ()
		{
			base.OnRemovedFromStage();
			
			if (!RxMain.InHub()) 
			{ 
				RxSimulation.SendPlayerImmunityRequest(false);
			}
		}
		
		protected override void OnStageResized (Event @event)
		{
			// Running tweens on the panel are stopped before the base resize handling moves it.
			Tween.killTweensOf(this, true);
			base.OnStageResized(@event);
		}
	}
}
