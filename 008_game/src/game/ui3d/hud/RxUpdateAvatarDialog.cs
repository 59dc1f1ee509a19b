/*
 * Runs a HUD dialog where the local player edits their screen name, picks an avatar from a paged
 * grid and picks a title from a dropdown, then sends all three in one update request. Skin-part
 * callbacks store the controls and wire their listeners. Once the children exist, the dialog fills
 * the name, avatar and title controls from the social, player-stats and title managers, and
 * records the active title as the baseline for comparisons. Edits go through UpdateEnabledStates
 * or OnTitleChanged, which decide whether the update button is enabled. Clicking update locks the
 * controls behind the busy indicator until OnUpdateAvatarResponse either fades the content out and
 * hides the dialog, or shows the error label.
 */
using System;
using _root;
using PlayScript;
using PlayScript.DynamicRuntime;
using engine.core;
using engine.tween;
using engine.network;
using engine.social;
using game.ui.data;
using game.ui.events;
using game.managers;
using game.messages.playerStats;
using game.core;
using game.events;
using game.actor;
using game.classpromotion;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.layouts;
using flash.events;

namespace game.ui3d.hud
{
	public class RxUpdateAvatarDialog : RxPanel
	{
		private RxTextInput m_nameInput;
		private RxTextLabel m_errorLabel;
		private RxButton m_updateButton;
		private RxDataGrid m_avatarGrid;
		private RxButton m_prevButton;
		private RxButton m_nextButton;
		private RxBusyIndicator m_busyIndicator;
		private RxTextLabel m_avatarUpdatedLabel;
		private RxUI3DElement m_contentContainer;
		
		private RxDropdownMenu m_titleDropdown;
		/// <summary>
		/// Rebuilt from scratch by each SetupTitleDropdown call; each entry is a dynamic object
		/// holding an id and a localeId string-table key for the dropdown row.
		/// </summary>
		private Vector<object> m_classTitleMenuData;
		/// <summary>
		/// Title that was active when the children were created; the dropdown selection is compared
		/// against it to decide whether the title changed.
		/// </summary>
		private string m_currentTitleID;
		private RxHeroLocal m_hero;

		public RxUpdateAvatarDialog() : base("globals", "hud/updateAvatarDialog", false, 0)
		{
			// m_currentTitleID is not yet set here, so this pass only builds the menu data and its
			// returned index is ignored.
			SetupTitleDropdown();
		}
		
		override protected void RegisterSkinParts()
		{
			// Content container
			DefineSkinPart("contentContainer", true, delegate(RxUI3DElement element) { m_contentContainer = element; });
			
			// Close button
			DefineSkinPart("closeButton", true, delegate(RxButton element) { m_closeButton = element; m_closeButton.SetCallback(new Action<bool>(Hide), Array_fn.Array(new bool[] { false })); });

			// Title
			DefineSkinPart("titleField", true, delegate(RxTextLabel element) 
			{
				element.SetLocaleId("dialog_title_edit_info");
				element.SetMaxLines(1);
			});

			// Select screen name label
			DefineSkinPart("selectScreenNameLabel", true, delegate(RxTextLabel element) 
			{
				element.SetLocaleId("label_select_screen_name"); 
				element.SetMaxLines(1);
			});

			// Name input field
			DefineSkinPart("nameInput", true, delegate(RxTextInput element) 
			{ 
				m_nameInput = element;
				// Every keystroke re-checks whether the update button may be enabled.
				m_nameInput.addEventListener(Event.CHANGE, new Action<Event>(UpdateEnabledStates), false, 0, true);
				m_nameInput.SetFocusOutCallback(OnNameInputComplete);
				m_nameInput.endFocusOnEnter = true;
				m_nameInput.selectOnFocus = true;
				m_nameInput.restrict = RxSocial.GetValidScreenNameCharacters();
				// Input is limited to the characters the social layer accepts for screen names and
				// to at most 20 characters.
				m_nameInput.maxChars = 20;
			});
			
			// Error Label
			DefineSkinPart("errorLabel", true, delegate(RxTextLabel element) 
				{ 
				m_errorLabel = element;
				m_errorLabel.SetLocaleId("label_invalid_screen_name");
				m_errorLabel.visible = false;
			});
			
			// Update button
			DefineSkinPart("updateButton", true, delegate(RxButton element) 
				{ 
				m_updateButton = element;
				m_updateButton.SetLocaleId("label_update");
				m_updateButton.SetCallback(new Action(OnUpdateButtonClicked));
			});

			// Select avatar label
			DefineSkinPart("selectAvatarLabel", true, delegate(RxTextLabel element) 
			{
				element.SetLocaleId("label_select_avatar"); 
				element.SetMaxLines(1);
			});
			
			// Avatar icon Grid
			DefineSkinPart("avatarGrid", true, delegate(RxDataGrid element) 
			{ 
				m_avatarGrid = element; 
				m_avatarGrid.SetSelectionMode(0);
				m_avatarGrid.SetSelectOnDown(true);
				m_avatarGrid.SetClippingEnabled(true);
				if (RxTarget.IsPhone())
				{
					m_avatarGrid.SetScrollBarComponent(null /*phone shows no scrollbar*/, false);
				}
				// The paging buttons are refreshed only when a scroll finishes.
				m_avatarGrid.addEventListener("RxScrollEnd", new Action<Event>(OnScrollEnd), false, 0, true);
			});
			
			// Prev button
			DefineSkinPart("prevPageButton", true, delegate(RxButton element) 
				{ 
					m_prevButton = element;
					m_prevButton.SetCallback(new Action(OnPrevPageClicked));
			});
			
			// Next button
			DefineSkinPart("nextPageButton", true, delegate(RxButton element) 
				{ 
					m_nextButton = element;
					m_nextButton.SetCallback(new Action(OnNextPageClicked));
			});
			
			// Avatar updated label
			DefineSkinPart("avatarUpdatedLabel", true, delegate(RxTextLabel element) { m_avatarUpdatedLabel = element; m_avatarUpdatedLabel.SetLocaleId("label_avatar_updated"); m_avatarUpdatedLabel.visible = false;});
			
			// Busy indicator
			DefineSkinPart("busyIndicator", true, delegate(RxBusyIndicator element) { m_busyIndicator = element; m_busyIndicator.SetAutoHide(true); });
			DefineSkinPart("titleDropdown", true, delegate(RxDropdownMenu element) 
			{
				m_titleDropdown = element;
				m_titleDropdown.addEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(OnTitleChanged), false, 0, true);
				m_titleDropdown.SetUpdateButtonOnSelection(true);
				m_titleDropdown.SetSizeToContent(true);
				// Uses whatever menu data exists at this point; UpdateTitleDropdown replaces the
				// provider once the current title is known.
				m_titleDropdown.SetDataProvider(new RxArrayCollection(m_classTitleMenuData));
			});
		}
		
		override protected void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			
			if (success == true)
			{
				RxFriend localFriend = RxSocial.instance.GetLocalFriend();
				if (m_nameInput != null)
				{
					m_nameInput.text = (localFriend == null) ? string.Empty : localFriend.GetScreenName();
				}
				RxArrayCollection avatarCollection = new RxArrayCollection(RxAvatarManager.instance.GetAvailableAvatarIds());
				// get the index of the current player's avatar and scroll it into view if necessary
				RxPlayerStats_Data playerStats = RxPlayerStatsManager.instance.Get(RxUserCredentials.GetID());
				string playerAvatarId;
				int index = -1;
				if (playerStats != null)
				{
					playerAvatarId = playerStats.avatarId;
					// Example: available ids a, b, c with a stored avatar b give index 1; a stored
					// id missing from the list gives -1, which falls back to 0 below.
					index = avatarCollection == null ? -1 : avatarCollection.GetIndexOfItem(playerAvatarId);
				}
				if (index == -1)
				{
					index = 0; // point to the first one if none found
				}
				
				m_avatarGrid.SetDataProvider(avatarCollection);
				// The selection listener is attached only after this initial selection is made.
				m_avatarGrid.SetSelectedIndex(index, true);
				m_avatarGrid.addEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(OnAvatarItemSelected), false, 0, true);
				m_avatarGrid.ScrollIndexIntoView(index, true, 0.25);
				// Called directly with no event to set the starting visibility of the paging
				// buttons for the scrolled position.
				OnScrollEnd(null);
				
				if (m_titleDropdown != null)
				{
					// The baseline has to be captured before UpdateTitleDropdown, which uses it to
					// pick the selected row.
					m_currentTitleID = GetActiveTitleID();
					UpdateTitleDropdown(null);
					m_titleDropdown.SetEnabled(true, true);
				}

				UpdateEnabledStates(null);
			}
		}
		
		override protected void OnAddedToStage()
		{
			base.OnAddedToStage();
			
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (hero != null)
				hero.addEventListener ("RxTitlAdded", new Action<RxHeroEvent>(UpdateTitleDropdown));
		}
		
		private void OnNameInputComplete()
		{
			UpdateEnabledStates(null);
		}

		protected virtual void OnAvatarItemSelected(RxUISelectionEvent @event)
		{
			UpdateEnabledStates(null);
		}

		protected virtual void UpdateEnabledStates(Event @event)
		{
			// change button's enabled state... update button is enabled only if the user changes the screenname or avatar
			RxFriend localFriend = RxSocial.instance.GetLocalFriend();
			if (localFriend != null && m_nameInput != null && m_avatarGrid != null)
			{
				string newScreenName = m_nameInput.text;
				string selectedAvatarId = m_avatarGrid.GetSelectedData() as string;
				
				if (m_errorLabel != null)
				{
					m_errorLabel.visible = false;
				}
				
				if (m_updateButton != null)
				{
					// The button needs a non-empty name plus a changed name or avatar compared
					// with the local friend; a title change alone is not considered here. Example:
					// with saved name Ann and avatar a, typing Bob enables the button, and
					// clearing the field disables it even if the avatar changed.
					m_updateButton.enabled = (newScreenName == string.Empty) == false && 
						                        (localFriend.GetScreenName() != newScreenName || 
					                            localFriend.GetAvatarId() != selectedAvatarId);
				}
			}
		}
		
		/// <summary>
		/// Expects every referenced control to be assigned. True locks the name input, avatar grid
		/// and title dropdown, hides the close and update buttons and dims the grid to half
		/// opacity; false reverses all of it.
		/// </summary>
		private void ToggleBusyIndicator(bool value)
		{
			if (value == true)
				m_busyIndicator.Start();
			else
				m_busyIndicator.Stop();
			
			m_closeButton.visible = !value;
			m_updateButton.visible = !value;
			m_nameInput.SetEnabled(!value);
			m_avatarGrid.mouseEnabled = !value;
			m_avatarGrid.mouseChildren = !value;
			m_avatarGrid.alpha = !value ? 1 : 0.5;
			
			m_titleDropdown.SetEnabled(!value, true);
		}
		
		private void OnUpdateButtonClicked()
		{
			// The busy state starts before the local-friend check, and the no-friend branch turns
			// it off again.
			ToggleBusyIndicator(true);
			
			RxFriend localFriend = RxSocial.instance.GetLocalFriend();
			if (localFriend != null)
			{
				string newAvatarID = m_avatarGrid.GetSelectedData() as string;
				dynamic selectedItem = m_titleDropdown.GetSelectedData();
				// Falls back to the baseline title when nothing is selected, so the request then
				// carries the unchanged title.
				string newTitleID = selectedItem == null ? m_currentTitleID : selectedItem.id as string;
				RxSocial.instance.UpdatePlayerAvatar(m_nameInput.text, newAvatarID, newTitleID, OnUpdateAvatarResponse);
				if(newTitleID != m_currentTitleID)
				{
					// The active title is switched as soon as the request is sent, without waiting
					// for OnUpdateAvatarResponse.
					RxHeroTitleManager.instance.SetActiveTitle(newTitleID);
				}
			}
			else
			{
				RxLog.Error("RxUpdateAvatarDialog::OnUpdateButtonClicked - no local friend");
				ToggleBusyIndicator(false);
			}
		}

		protected override void OnShowAnimationComplete()
		{
			base.OnShowAnimationComplete();
			
			RxFriend localFriend = RxSocial.instance.GetLocalFriend();
			
			// focus on the name input only if local friend name is in the invalid format
			if (localFriend != null)
			{
				if (localFriend.GetScreenName() != null)
				{
					// Focuses only when the name begins with player__: player__42 matches at
					// position 0, while bob_player__ matches at position 4 and is left alone.
					if (_root.String.indexOf(localFriend.GetScreenName(), "player__") == 0)
					{
						m_nameInput.Focus();
					}
				}
			}
		}

		private void OnUpdateAvatarResponse(bool success, string error)
		{
			ToggleBusyIndicator(false);
			
			if (success)
			{
				// The confirmation label fades in over 0.3 s after a 0.3 s delay, while the
				// content fades out over 0.5 s. The dialog hides after 2 s, once both tweens are
				// done.
				Tween.to(m_avatarUpdatedLabel, 0.3, Object_fn.Object(new string[] { "delay", "autoAlpha" }, new object[] { 0.3, 1 }));
				
				Tween.to(m_contentContainer, 0.5, Object_fn.Object(new string[] { "alpha" }, new object[] { 0 }));
				Tween.delayedCall(2.0, new Action<bool>(Hide), null);
			}
			else
			{
				// This has to run before the error label is shown, because UpdateEnabledStates
				// hides the error label as part of its reset.
				UpdateEnabledStates(null);
				m_errorLabel.visible = true;
				RxLog.Warning( "Failed to update screen name", Object_fn.Object(new string[] { "error" }, new object[] { error }) );
			}
		}
		
		private void UpdateTitleDropdown(RxHeroEvent @event){
			int indexOfTitle = -1;
			// The returned index is -1 when m_currentTitleID is not among the available titles, so
			// no row matches.
			indexOfTitle = SetupTitleDropdown();
			m_titleDropdown.SetDataProvider(new RxArrayCollection(m_classTitleMenuData));
			m_titleDropdown.SetSelectedIndex(indexOfTitle, true);
		}
		
		private int SetupTitleDropdown()
		{
			Vector<string> titles = RxHeroTitleManager.instance.GetAvailableTitleIDs();
			int indexOfCurrentTitle = -1;
			m_classTitleMenuData = new Vector<object>();
			string titleID;
			dynamic titleItem;
			foreach (var item in titles)
			{
				titleID = item;
				titleItem = Object_fn.Object();
				titleItem.id = titleID;
				titleItem.localeId = RxHeroTitleManager.GetDisplayNameStringTableKeyForTitle(titleID);
				if(m_currentTitleID == (string)titleItem.id)
				{
					// The length before the push is the index this item will get; for example,
					// titles t0, t1, t2 with t1 current give index 1.
					indexOfCurrentTitle = (int)m_classTitleMenuData.length;
				}
				m_classTitleMenuData.push(titleItem);
			}
			return indexOfCurrentTitle;
		}

		private string GetActiveTitleID()
		{
			return RxHeroTitleManager.instance.GetCurrentTitleID();
		}
		
		protected virtual void OnTitleChanged(RxUISelectionEvent @event) 
		{ 
			if(m_titleDropdown != null)
			{
				dynamic selectedItem = m_titleDropdown.GetSelectedData();
				string newTitleID = selectedItem.id as string;
				// change button's enabled state... update button is enabled only if the user changes the title
				if (newTitleID != m_currentTitleID)
				{
					m_updateButton.enabled = true;
				}
				else
				{
					m_updateButton.enabled = false; 
				}
			}
		}
		
		public virtual void OnPrevPageClicked()
		{
			if (m_avatarGrid != null)
			{
				m_avatarGrid.ScrollToPreviousPage();
			}
		}
		
		public virtual void OnNextPageClicked()
		{
			if (m_avatarGrid != null)
			{
				m_avatarGrid.ScrollToNextPage();
			}
		}
		
		private void OnScrollEnd(Event @event)
		{
			RxLayoutBase layout = m_avatarGrid.GetLayout();
			
			if (m_prevButton != null)
			{
				// Previous is hidden only at scroll position 0; next is hidden on the last page,
				// for example currentPage 2 of totalPages 3.
				m_prevButton.visible = (layout.scrollPosition != 0 );
			}
			
			if (m_nextButton != null)
			{
				m_nextButton.visible = (layout.currentPage != layout.totalPages - 1); 
			}
		}
		
		override protected void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			
			// The hero is looked up again instead of being kept from OnAddedToStage, and the
			// listeners added during skin setup and child creation are removed below.
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (hero != null)
				hero.removeEventListener ("RxTitlAdded", new Action<RxHeroEvent>(UpdateTitleDropdown));
			if (m_nameInput != null)
			{
				m_nameInput.removeEventListener(Event.CHANGE, new Action<Event>(UpdateEnabledStates), false);
			}
			if (m_titleDropdown != null)
			{
				m_titleDropdown.removeEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(OnTitleChanged), false);
			}
			if (m_avatarGrid != null)
			{
				m_avatarGrid.removeEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(OnAvatarItemSelected), false);
			}
		}
	}
}
