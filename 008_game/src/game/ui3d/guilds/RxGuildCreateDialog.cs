/*
 * Runs a two-screen guild creation dialog: screen one takes the name and icon, screen two the
 * motto and message, and Create spends gold or platinum to ask the guild manager for a new guild.
 * Every name edit is checked for length, edge spaces, allowed characters and double spaces; the
 * first failure disables Create under error code 4 with a matching tooltip, and motto and message
 * edits clear codes 6 and 7. Create errors arrive only while the dialog is on stage and may
 * disable Create with the server's message. A small state machine also shows and hides groups of
 * elements per named state.
 */
using engine.core;
using engine.social;
using flash.events;
using flash.filters;
using game.actor;
using game.asset;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.store;
using System;
using playscript;
using _root;
using String = System.String;
using Object = _root.Object;

namespace game.ui3d.guilds
{
	public class RxGuildCreateDialog : RxGuildBaseEditPanel
	{
		public RxTextInput m_nameInput;
		public RxButton m_backButton;
		public RxButton m_nextButton;
		public RxUI3DElement m_screen1;
		public RxUI3DElement m_screen2;
		public RxButton m_submitButton;
		public RxTextLabel m_nameWarning;
		private RxBitmap m_nameOver;
		/// <summary>
		/// -1 means Create is enabled; otherwise it holds the code that disabled it, which later
		/// edits compare against to decide whether to re-enable.
		/// </summary>
		private int m_failReason = -1;
		/// <summary>
		/// Built once on first use from launch parameters, then reused.
		/// </summary>
		private String m_restrictedCharacter;
		private RegExp m_characterPattern;
		/// <summary>
		/// Shared by the close button and by Back on the first screen; both hide the dialog through
		/// the dialog manager.
		/// </summary>
		public  Delegate m_backFunction = new Action(Rx3DDialogManager.instance.HideGuildCreateDialog);

		public RxGuildCreateDialog() : base("panels/CreatePanel")
		{
			mouseEnabled = false;
			m_centerAligned = true;
		}

		override public void Show(Boolean animate=true, int targetLayer=-1, Boolean checkForEnvironmentClicks=false, int childIndex=-1)
		{
			base.Show(animate, targetLayer, checkForEnvironmentClicks, childIndex);
			// Reset runs before the forced UpdateData, which rewrites the name; with no guild the
			// name stays empty and Create stays disabled as too short.
			Reset();
			var data = RxGuildManager.instance.GetMyGuild();
			UpdateData(data, true);
		}
		
		override public void ShowModal( Boolean animate=true, Boolean topLayer=false, int childIndex=-1, Boolean dismissOnMouseShieldClick=false)
		{
			base.ShowModal(animate, topLayer, childIndex, dismissOnMouseShieldClick);
			Reset();
			var data = RxGuildManager.instance.GetMyGuild();
			UpdateData(data, true);
		}

		override protected void PositionDialog()
		{
			if (!movedForKeyboard) { base.PositionDialog(); }
			if (defaultPosition == null) { SetDefaultPosition(); }
		}

		override protected void OnSkinPartAdded(String name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (name == "nameInput")
			{
				m_nameInput = element as RxTextInput;
				m_nameInput.endFocusOnEnter = true;
				// Together with the three-character minimum in OnNameInputChange, names are 3 to
				// 30 characters.
				m_nameInput.maxChars = 30;
				m_nameInput.addEventListener(Event.CHANGE, OnNameInputChange, false, 0, true);
				m_nameInput.addEventListener("rollOver", OnNameRollOver, false, 0, true);
				m_nameInput.addEventListener("rollOut", OnNameRollOut, false, 0, true);
				m_nameInput.SetFocusOutCallback(OnNameInputComplete);
				m_nameInput.SetEnterCallback(OnNameInputComplete);
				m_nameInput.height = 50;
			}
			else if (name == "guildCreateStep1")
			{
				(element as RxTextLabel).SetLocaleId("guild_create_title_step_01");
			}
			else if (name == "guildCreateStep2")
			{
				(element as RxTextLabel).SetLocaleId("guild_create_title_step_02");
			}
			else if (name == "guildCreateNameHeader")
			{
				(element as RxTextLabel).SetLocaleId("guild_create_name_header");
			}
			else if (name == "guildCreateMottoHeader")
			{
				(element as RxTextLabel).SetLocaleId("guild_create_motto_header");
			}
			else if (name == "backButton")
			{
				m_backButton = element as RxButton;
				m_backButton.SetLocaleId("button_label_back");
				m_backButton.SetCallback(OnBack);
			}
			else if (name == "state_noGuild_create1")
			{
				m_screen1 = element;
				m_screen1.visible = true;
			}
			else if (name == "state_noGuild_create2")
			{
				m_screen2 = element;
				m_screen2.visible = false;
			}
			else if (name == "nextButton")
			{
				m_nextButton = element as RxButton;
				m_nextButton.SetLocaleId("button_label_next");
				m_nextButton.SetCallback(OnNext);

			}
			else if (name == "buttonCreate")
			{
				m_submitButton = element as RxButton;
				m_submitButton.SetCallback(OnSubmit);
				m_submitButton.SetLocaleId("button_label_create_guild");
				// 0 selects gold and 1 any other currency, matching OnSubmit, which checks
				// anything but "gold" against platinum.
				m_submitButton.SetPriceValue(RxGuildManager.instance.GetCreateCost(), "gold" == RxGuildManager.instance.GetCreateCurrency() ? 0 : 1, false, null, false, true);
			}
			else if (name == "nameOver")
			{
				m_nameOver = element as RxBitmap;
				m_nameOver.visible = false;
			}
			else if (name == "closeButton")
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback(m_backFunction);
			}
			else if (name == "nameWarning")
			{
				m_nameWarning = element as RxTextLabel;
				m_nameWarning.SetLocaleId("guild_label_name_warning");
			}
		}
		override protected void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success&&m_nameInput!=null && m_submitButton!=null)
			{
				// Starts disabled because the name field is empty.
				EnableSubmit(false, 4, "guild_error_name_short");
			}
		}

		override public void OnError(RxGuildErrorEvent e)
		{
			if (m_submitButton != null)
			{
				// Restores the state recorded before the request and stops the busy indicator
				// CompletePurchase started; a server error with codes 4 to 7 then overrides it
				// below.
				EnableSubmit(m_failReason == -1, m_failReason);
				m_submitButton.ToggleBusyIndicator(false);
			}
			
			// names we really should disable from submitting.. handled manually
			if (ShouldErrorDisableSubmit(e.GetError()))
			{
				EnableSubmit(false, e.GetError(), e.GetMessageId());
			}

			if (m_backButton != null)
			{
				m_backButton.SetEnabled(true, true);
			}
		}
		
		 virtual protected void OnNameRollOver(RxMouseEvent @event)
		{
			if (m_nameOver != null)
			{
				m_nameOver.visible = true;
			}
		}
		
		 virtual protected void OnNameRollOut(RxMouseEvent @event)
		{
			if (m_nameOver != null)
			{
				m_nameOver.visible = false;
			}
		}
		
		 override public void UpdateData(RxGuildData data, Boolean isForce)
		{
			base.UpdateData(data, isForce);
			var guildData = data != null;

			if (m_nameInput != null)
			{
				if (isForce)
				{
					// Non-forced updates leave a name the player is typing untouched.
					m_nameInput.text = guildData ? data.GetName() : string.Empty;

					if (!guildData)
					{
						EnableSubmit(false, 4, "guild_error_name_short");
					}
				}
			}
		}
		
		override public void OnGuildUpdate()
		{
			base.OnGuildUpdate();
			if (m_submitButton != null)
			{
				EnableSubmit(m_failReason == -1, m_failReason);
				m_submitButton.ToggleBusyIndicator(false);
				
			}
			if (m_backButton != null)
			{
				m_backButton.SetEnabled(true, true);
			}
		}
		
		override protected void OnMotdChanged()
		{
			OnTextFieldChange(6);
		}
		
		override protected void OnMottoChanged()
		{
			OnTextFieldChange(7);
		}
		
		 virtual public void Reset()
		{
			if (m_screen1 != null)
			{
				m_screen1.visible = true;
			}
			if (m_screen2 != null)
			{
				m_screen2.visible = false;
			}
			if (m_iconGrid != null)
			{
				m_iconGrid.SetSelectedIndex(0, true);
			}
			if (m_scrollIndex != null)
			{
				// Resets the page counter to the first page, e.g. "1/3".
				m_scrollIndex.text = "1" + "/" + m_iconGrid.GetLayout().totalPages;
			}		
			m_nameInput.text = string.Empty;
			m_mottoInput.text = string.Empty;
			// Re-validates the now empty name so Create is disabled with the too-short tooltip.
			OnNameInputChange();
		}
		
		private void OnNext()
		{
			if (m_guildIcon != null)
			{
				// Previews the chosen icon on screen two; the base class maps the grid index to an
				// icon.
				m_guildIcon.url = RxGuildManager.instance.BuildGuildIconUrl(TranslateGridIdxToIcon(m_iconGrid.GetSelectedIndex()), "jxr");
			}
			m_screen1.visible = false;
			m_screen2.visible = true;
		}
		
		 virtual protected void OnSubmit()
		{
			if (m_nameInput.text!=null && m_nameInput.text.length>0)
			{
				var hero = RxHeroLocal.FindPlayer();
				var currency = RxGuildManager.instance.GetCreateCurrency();
				var price = RxGuildManager.instance.GetCreateCost();
				var heroCurrency = ("gold" == currency) ? hero.gold : hero.platinum;
				// E.g. a price of 500 with 300 gold opens the buy-gold dialog and no create
				// request is sent.
				if (price > heroCurrency)
				{
					if ("gold" == currency)
						RxPurchaseManager3D.ShowBuyGoldDialog(true);
					else
						RxPurchaseManager3D.ShowBuyPlatinumDialog(true);
				}
				else
				{
					CompletePurchase();
				}
			}
		}
		private void CompletePurchase()
		{
			// Both buttons stay locked until OnGuildUpdate or OnError unlocks them.
			m_backButton.SetEnabled(false, true);
			m_submitButton.SetEnabled(false, false);
			m_submitButton.ToggleBusyIndicator(true);
			var motd = m_motdInput == null ? null : m_motdInput.text;
			// The icon grid is zero-based, so selection 0 is sent as icon 1.
			var iconIdx = m_iconGrid.GetSelectedIndex() + 1;
			
			RxGuildManager.instance.CreateGuild(m_nameInput.text, m_mottoInput.text, motd, iconIdx, 1u);
		}
		
		private void OnBack()
		{
			// Back on the first screen closes the dialog; on the second it returns to the first.
			if (m_screen1.visible)
			{
				m_backFunction.DynamicInvoke();
			}
			else
			{
				m_screen1.visible = true;
				m_screen2.visible = false;
			}
		}

		override protected Boolean OnBackKeyPressed()
		{
			// Presses Back only when it is on stage and enabled and reports the key as handled;
			// otherwise the base class decides.
			if (m_backButton != null && m_backButton.stage != null && m_backButton.enabled)
			{
				m_backButton.DoClick();
			}
			else
			{
				return base.OnBackKeyPressed();
			}

			return true;
		}

		private void EnableSubmit(Boolean isEnable, int failReason, String reasonTooltipId = null)
		{
			if (m_submitButton != null)
			{
				m_failReason = isEnable ? -1 : failReason;
				m_submitButton.SetApplyDisabledFilters(true);
				m_submitButton.SetEnabled(isEnable, false);
				if (isEnable)
				{
					m_submitButton.HideTooltip();
				}
				else
				{
					m_submitButton.SetTooltip( new Object{{"localeId", reasonTooltipId},{"width", 250},{"multiline", true}},"top");
				}
			}
		}

		private void OnNameInputComplete()
		{
			OnNameInputChange();
		}

		private void OnNameInputChange(Event e = null)
		{
			// Checks run in order and the first failure picks the tooltip: "ab" is too short, "
			// abc" has an edge space, and with no launch flags "1  2" passes the character check
			// but fails on the double space.
			if (m_nameInput.text == null || m_nameInput.text.length < 3)
			{
				EnableSubmit(false, 4, "guild_error_name_short");
			}
			else if (!(new RegExp("^\\S+.*\\S$")).test(m_nameInput.text))
			{
				EnableSubmit(false, 4, "guild_error_name_spaces");
			}
			else if (GetCharacterPattern().test(m_nameInput.text))
			{
				EnableSubmit(false, 4, "guild_error_name_punctuation");
			}
			else if ((new RegExp("\\s{2,}")).test(m_nameInput.text))
			{
				EnableSubmit(false, 4, "guild_error_name_mult_spaces");
			}
			else
			{
				// A valid name re-enables Create only if the current failure is code 4 or 5; other
				// codes stay in place.
				OnTextFieldChange(4, 5); 
			}
		}
		
		private void OnTextFieldChange(params object[] fixes)
		{
			var fixesAry = new PSArray(fixes);
			// Stops at the first matching code.
			foreach (int errorCode in fixesAry)
			{
				if (m_failReason == errorCode)
				{
					EnableSubmit(true, -1);
					break;
				}
			}
		}
		
		private Boolean ShouldErrorDisableSubmit(int error)
		{
			return ((error == 6) 
			       ||(error == 7) 
			       ||(error == 4)
			       ||(error == 5));
		}
		
		private  String GetRestrictedCharacter()
		{
			if (m_restrictedCharacter == null)
			{
				m_restrictedCharacter = "0-9_";
				if (RxLaunchParameters.GetBoolean("restricted_character_english"))
				{
					m_restrictedCharacter += "a-zA-Z";
				}
				if (RxLaunchParameters.GetBoolean("restricted_character_russian"))
				{
					m_restrictedCharacter += "ЁА-яё";
				}
				if (RxLaunchParameters.GetBoolean("restricted_character_cjk"))
				{
					m_restrictedCharacter += "一-鿿";
				}
				m_restrictedCharacter += " -";
			}
			return m_restrictedCharacter;
		}
		
		private  RegExp GetCharacterPattern()
		{
			if (m_characterPattern == null)
			{
				// Matches any single character outside the allowed set, e.g. with no flags "Ab1"
				// matches at "A" and raises the punctuation error.
				m_characterPattern = new RegExp("[^" + GetRestrictedCharacter() + "]");
			}
			return m_characterPattern;
		}
		
		override protected void OnAddedToStage() 
		{
			base.OnAddedToStage();
			// Paired with removal in OnRemovedFromStage, so create errors are handled only while
			// the dialog is shown.
			RxGuildManager.instance.addEventListener("onGuildCreateError", OnError, false, 0, false);
		}
		
		override protected void OnRemovedFromStage() 
		{
			base.OnRemovedFromStage();
			RxGuildManager.instance.removeEventListener("onGuildCreateError", OnError);
		}
	}
}

namespace _AS3_RxGuildDialog_1345
{
	using engine.social;

	using game.ui3d.guilds;

	using playscript;
	
	using flash.errors;
	using flash.utils;
	using game.ui3d.controls;
	
	public class GuildErrorDialog3D : RxDialog
	{
		public GuildErrorDialog3D() : base("guildpanel", "error_dialog")
		{
			mouseEnabled = false;
		}
	}
	
	/// <summary>
	/// Maps state names to element groups and keeps at most one current state, whose elements are
	/// visible.
	/// </summary>
	public class GuildDialogStateMachine3D : Object
	{
		private Dictionary m_dict = new Dictionary();
		private GuildDialogState3D m_state;

		public GuildDialogStateMachine3D()
		{
		}

		virtual public void AddState(Boolean isGuildExists, String name, Delegate onSelect, Delegate onUnselect, params object[] elems)
		{
			var elemsAry = new PSArray(elems);
			var state = new GuildDialogState3D(name, isGuildExists, onSelect, onUnselect, elemsAry);
			// Every added state starts exited, so its onUnselect runs and its elements are hidden;
			// re-adding a name replaces the earlier state.
			state.Exit();
			m_dict[name] = state;
		}
		
		virtual public void Clear()
		{
			// Drops the states without calling Exit, so their elements keep their current
			// visibility.
			m_dict = new Dictionary();
			m_state = null;
		}

		virtual public String GetState()
		{		
			if (m_state != null)
			{
				return m_state.GetId();
			}
			return null;
		}
		
		virtual public Boolean IsGuildExists()
		{
			return m_state != null && m_state.IsGuildExists();
		}

		virtual public void OnEditError(RxGuildErrorEvent e)
		{
			if (m_state != null)
			{
				m_state.OnEditError(e);
			}
		}
		
		virtual public void Update(double deltaTime)
		{
			if (m_state != null)
			{
				m_state.Update(deltaTime);
			}
		}
		
		virtual public Boolean TransitionTo(String name)
		{
			// Unknown or null names return false and leave the current state unchanged.
			if (name != null && m_dict.hasOwnProperty(name))
			{
				var state = m_dict[name] as GuildDialogState3D;
				if (state != null)
				{
					if (m_state != null)
					{
						// The old state exits before the new one enters; transitioning to the
						// current state exits and re-enters it.
						m_state.Exit();
					}
					m_state = state;
					m_state.Enter();
					return true;
				}
			}
			return false;
		}
	}	
	
	public class GuildDialogState3D : Object
	{
		private String m_id;
		
		private Boolean m_isGuildExists;
	
		private Delegate m_onSelect;

		private Delegate m_onUnselect;
	
		private Vector<RxUI3DElement> m_elements = new Vector<RxUI3DElement>();
	
		public GuildDialogState3D(String id, Boolean isGuildExists, Delegate onSelect, Delegate onUnselect, PSArray elems)
		{
			m_id = id;
			m_isGuildExists = isGuildExists;
			m_onSelect = onSelect;
			m_onUnselect = onUnselect;
			foreach (var elem in elems)
			{
				var element = elem as RxUI3DElement;
				if (element != null)
				{
					m_elements.push(element);
				}
				else
				{
					// Any element that is not an RxUI3DElement aborts construction of the state.
					throw new IllegalOperationError(id + " non-RxUI3DElement passed to GuildDialogState3D: " + getQualifiedClassName_fn.getQualifiedClassName(elem));
				}
			}
		}
		
		virtual public void OnEditError(RxGuildErrorEvent @event)
		{
			foreach (var element in m_elements)
			{
				var editDialog = element as RxGuildBaseEditPanel;
				if (editDialog != null)
				{
					editDialog.OnError(@event);
				}
			}
		}
		
		virtual public void Update(double deltaTime)
		{
			foreach (var element in m_elements)
			{
				element.Update(deltaTime);
			}
		}
		
		virtual public String GetId()
		{
			return m_id;
		}

		virtual public Boolean IsGuildExists()
		{
			return m_isGuildExists;
		}

		virtual public void Enter()
		{
			if (m_onSelect != null)
			{
				// onSelect runs before the elements become visible, and in Exit onUnselect runs
				// before they are hidden.
				PlayScript.Dynamic.InvokeDelegate(m_onSelect, null);
			}
			Transition(true);
		}
		
		virtual public void Exit()
		{
			if (m_onUnselect != null)
			{
				PlayScript.Dynamic.InvokeDelegate(m_onUnselect, null);
			}
			Transition(false);
		}

		private void Transition(Boolean isEnter)
		{
			foreach (var element in m_elements)
			{
				element.visible = isEnter;
			}
		}
	}
	
}
