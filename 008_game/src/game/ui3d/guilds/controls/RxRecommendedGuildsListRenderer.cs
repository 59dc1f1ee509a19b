/*
 * Renders one entry of a recommended-guilds list: the guild's emblem, name, motto, level and
 * member count, plus Join and Inspect buttons. Skin parts arrive by name through OnSkinPartAdded.
 * It looks each name up in a static table built once by the static constructor and runs the stored
 * setter on this instance. SetData swaps the bound guild and moves the guild_update listener from
 * the old guild to the new one, so later updates rerun UpdateFromData. UpdateFromData fills
 * whichever parts exist so far and ends by recomputing the Join button's enabled state and
 * tooltip.
 */
#pragma warning disable 109
namespace game.ui3d.guilds.controls { 
	public class RxRecommendedGuildsListRenderer : game.ui3d.core.RxXFLElement {
		/// <summary>
		/// Maps skin-part names to setters taking (renderer, element); the table is shared by all
		/// instances and filled once in the static constructor.
		/// </summary>
		private static readonly object s_elements = _root.Object_fn.Object ();
		
		public const int STATE_OFFLINE = 0;
		
		public const int STATE_ONLINE = 1;
		
		private const int MIN_HEIGHT = 50;
		
		private game.ui3d.controls.RxBitmap m_emblem;
		
		private game.ui3d.controls.RxTextLabel m_nameLabel;
		
		private game.ui3d.controls.RxTextLabel m_mottoLabel;
		
		private game.ui3d.controls.RxTextLabel m_levelLabel;
		
		private game.ui3d.controls.RxTextLabel m_membersLabel;
		
		private game.ui3d.core.RxUI3DElement m_over;
		
		private game.ui3d.controls.RxButton m_joinButton;
		
		private game.ui3d.controls.RxButton m_inspectButton;
		
		/// <summary>
		/// Set by UpdateFromData to true when the bound guild's invite permission is 0;
		/// OnJoinClicked then shows the button's busy indicator.
		/// </summary>
		private bool m_auto;
		
		private game.ui3d.core.RxUI3DElement m_bg1;
		
		public RxRecommendedGuildsListRenderer () : base(null, null, false, 0) {
		}
		
		static RxRecommendedGuildsListRenderer () {
			// Registers one setter per skin-part name; names without an entry are skipped by
			// OnSkinPartAdded, and the nameMottoContainer entry does nothing.
			new PlayScript.DynamicRuntime.PSSetIndex ().SetIndexToReference (s_elements, "guildEmblem", ((System.Action<RxRecommendedGuildsListRenderer, game.ui3d.core.RxUI3DElement> )((RxRecommendedGuildsListRenderer panel, game.ui3d.core.RxUI3DElement elem) => {
				panel.m_emblem = elem as game.ui3d.controls.RxBitmap;
			})));
			new PlayScript.DynamicRuntime.PSSetIndex ().SetIndexToReference (s_elements, "nameLabel", ((System.Action<RxRecommendedGuildsListRenderer, game.ui3d.core.RxUI3DElement> )((RxRecommendedGuildsListRenderer panel, game.ui3d.core.RxUI3DElement elem) => {
				panel.SetupNameLabel(elem as game.ui3d.controls.RxTextLabel);
			})));
			new PlayScript.DynamicRuntime.PSSetIndex ().SetIndexToReference (s_elements, "mottoLabel", ((System.Action<RxRecommendedGuildsListRenderer, game.ui3d.core.RxUI3DElement> )((RxRecommendedGuildsListRenderer panel, game.ui3d.core.RxUI3DElement elem) => {
				panel.SetupMottoLabel(elem as game.ui3d.controls.RxTextLabel);
			})));
			new PlayScript.DynamicRuntime.PSSetIndex ().SetIndexToReference (s_elements, "levelLabel", ((System.Action<RxRecommendedGuildsListRenderer, game.ui3d.core.RxUI3DElement> )((RxRecommendedGuildsListRenderer panel, game.ui3d.core.RxUI3DElement elem) => {
				panel.m_levelLabel = elem as game.ui3d.controls.RxTextLabel;
			})));
			new PlayScript.DynamicRuntime.PSSetIndex ().SetIndexToReference (s_elements, "bg1", ((System.Action<RxRecommendedGuildsListRenderer, game.ui3d.core.RxUI3DElement> )((RxRecommendedGuildsListRenderer panel, game.ui3d.core.RxUI3DElement elem) => {
				panel.m_bg1 = elem;
			})));
			new PlayScript.DynamicRuntime.PSSetIndex ().SetIndexToReference (s_elements, "membersLabel", ((System.Action<RxRecommendedGuildsListRenderer, game.ui3d.core.RxUI3DElement> )((RxRecommendedGuildsListRenderer panel, game.ui3d.core.RxUI3DElement elem) => {
				panel.m_membersLabel = elem as game.ui3d.controls.RxTextLabel;
			})));
			new PlayScript.DynamicRuntime.PSSetIndex ().SetIndexToReference (s_elements, "inspectButton", ((System.Action<RxRecommendedGuildsListRenderer, game.ui3d.core.RxUI3DElement> )((RxRecommendedGuildsListRenderer panel, game.ui3d.core.RxUI3DElement elem) => {
				panel.SetupInspectButton(elem as game.ui3d.controls.RxButton);
			})));
			new PlayScript.DynamicRuntime.PSSetIndex ().SetIndexToReference (s_elements, "joinButton", ((System.Action<RxRecommendedGuildsListRenderer, game.ui3d.core.RxUI3DElement> )((RxRecommendedGuildsListRenderer panel, game.ui3d.core.RxUI3DElement elem) => {
				panel.SetupJoinButton(elem as game.ui3d.controls.RxButton);
			})));
			new PlayScript.DynamicRuntime.PSSetIndex ().SetIndexToReference (s_elements, "nameMottoContainer", ((System.Action<RxRecommendedGuildsListRenderer, game.ui3d.core.RxUI3DElement> )((RxRecommendedGuildsListRenderer panel, game.ui3d.core.RxUI3DElement elem) => {
			})));
		}
		
		private void SetupNameLabel (game.ui3d.controls.RxTextLabel label) {
			m_nameLabel = label;
			// The name wraps to at most two lines; the motto gets three.
			m_nameLabel.SetMaxLines(2, false);
		}
		
		private void SetupMottoLabel (game.ui3d.controls.RxTextLabel label) {
			m_mottoLabel = label;
			m_mottoLabel.SetMaxLines(3, false);
		}
		
		private void SetupInspectButton (game.ui3d.controls.RxButton inspectButton) {
			m_inspectButton = inspectButton;
			m_inspectButton.SetLocaleId("guild_inspect_button", null);
			// In the Flash listener signature the trailing true asks for a weak reference, so this
			// subscription alone does not keep the renderer alive.
			m_inspectButton.addEventListener("mouseDown", ((System.Action<engine.core.RxMouseEvent> )((engine.core.RxMouseEvent me) => {
				OnInspectClicked(me);
			})), false, 0, true);
		}
		
		private void SetupJoinButton (game.ui3d.controls.RxButton joinButton) {
			m_joinButton = joinButton;
			m_joinButton.SetLocaleId("guild_label_auto_join_button", null);
			m_joinButton.addEventListener("mouseDown", ((System.Action<engine.core.RxMouseEvent> )((engine.core.RxMouseEvent me) => {
				OnJoinClicked(me);
			})), false, 0, true);
		}
		
		protected virtual void OnJoinClicked (engine.core.RxMouseEvent me) {
			// For auto-join guilds the busy indicator is shown first; the invite request itself is
			// sent only while the button is enabled, using the bound guild's key.
			if (m_auto) {
				m_joinButton.ToggleBusyIndicator(true);
			}
			if (m_joinButton.enabled) {
				engine.social.RxGuildInviteManager.instance.RequestInviteToGuild(4, (GetData() as engine.social.RxGuildData).GetRumKey());
			}
		}
		
		protected virtual void OnInspectClicked (engine.core.RxMouseEvent me) {
			game.ui3d.core.Rx3DDialogManager.instance.ShowGuildInspector(GetData() as engine.social.RxGuildData, false);
		}
		
		protected override void OnSkinPartAdded (string name, game.ui3d.core.RxUI3DElement element) {
			base.OnSkinPartAdded(name, element);
			// Base handling runs first; then the name is looked up in s_elements and its setter is
			// called with this renderer and the element.
			if (PlayScript.Dynamic.hasOwnProperty(s_elements, name)) {
				((System.Action<RxRecommendedGuildsListRenderer, game.ui3d.core.RxUI3DElement>)new PlayScript.DynamicRuntime.PSGetIndex ().GetIndexToUntyped (s_elements, name)) (this, element);
			}
		}
		
		public override void SetSelected (bool isSelected, bool initialSelect = false) {
			base.SetSelected(isSelected, initialSelect);
			// Each selection change refreshes every part from the bound guild.
			UpdateFromData(null);
			if (m_over != null) {
				m_over.visible = isSelected;
			}
		}
		
		private void SetJoinButtonEnabled (engine.social.RxGuildData guild) {
			// A null guild or a full guild disables Join, so 50 of 50 players disables it whatever
			// the permission. Permission 1 enables it only with no invite pending and none
			// expected, and any other permission enables it.
			bool enabled = false;
			if (guild != null) {
				if (guild.GetCurPlayers() == guild.GetMaxPlayers()) {
					enabled = false;
				} else if (guild.GetInvitePermissions() == 1) {
					enabled = ((guild.GetIsExpectingInvite() == false && guild.GetInvite() == null) ? true : false);
				} else {
					enabled = true;
				}
			}
			if (m_joinButton != null) {
				m_joinButton.SetEnabled(enabled, false);
				if (enabled) {
					// An enabled button has no tooltip; a disabled one shows the
					// guild_label_joined text above it.
					m_joinButton.SetTooltip(null, "top");
				} else {
					m_joinButton.SetTooltip("guild_label_joined", "top");
				}
			}
		}
		
		/// <summary>
		/// Takes an event argument so it can serve directly as the guild_update listener; the event
		/// is never read. Every part is null-checked because data can be set before all skin parts
		/// have arrived.
		/// </summary>
		private void UpdateFromData (flash.events.Event e = null) {
			engine.social.RxGuildData guild = GetData() as engine.social.RxGuildData;
			if (guild != null) {
				visible = true;
				if (m_emblem != null) {
					m_emblem.SetUrl(engine.social.RxGuildManager.instance.BuildGuildIconUrl(guild.GetIcon(), "jxr"), false);
				}
				if (m_nameLabel != null) {
					m_nameLabel.text = guild.GetName();
				}
				if (m_mottoLabel != null) {
					m_mottoLabel.text = guild.GetMotto();
				}
				if (m_joinButton != null) {
					// Permission 0 gives the auto-join label; any other value gives the plain join
					// label.
					if (guild.GetInvitePermissions() == 0) {
						m_joinButton.SetLocaleId("guild_label_auto_join_button", null);
						m_auto = true;
					} else {
						m_joinButton.SetLocaleId("guild_label_join_button", null);
						m_auto = false;
					}
				}
				if (m_levelLabel != null) {
					// The skill level is passed as the locale string's single argument, limited to
					// one line.
					m_levelLabel.SetLocaleId("guild_label_guild_level", _root.Array_fn.Array((object)new int[]{guild.GetSkillLevel()}), false);
					m_levelLabel.SetMaxLines(1, true);
				}
				if (m_membersLabel != null) {
					// Passes one preformatted argument: 12 current and 50 maximum players give "12
					// / 50".
					m_membersLabel.SetLocaleId("guild_inspect_tab_members", _root.Array_fn.Array((object)new string[]{guild.GetCurPlayers() + " / " + guild.GetMaxPlayers()}), false);
					m_membersLabel.SetMaxLines(1, true);
				}
			} else {
				// With no guild only the emblem and name are cleared; the other labels keep their
				// old text while the renderer is hidden.
				if (m_emblem != null) {
					m_emblem.url = null;
				}
				if (m_nameLabel != null) {
					m_nameLabel.text = string.Empty;
				}
				visible = false;
			}
			SetJoinButtonEnabled(guild);
		}
		
		public override void SetData (object value) {
			// Read before base.SetData replaces it, so the old guild's listener can still be
			// removed.
			engine.social.RxGuildData prevGuild = GetData() as engine.social.RxGuildData;
			base.SetData(value);
			if (prevGuild != null) {
				prevGuild.removeEventListener("guild_update", ((System.Action<flash.events.Event> )UpdateFromData), false);
			}
			engine.social.RxGuildData guildData = (value as engine.social.RxGuildData);
			if (guildData == null) {
				visible = false;
			} else {
				visible = true;
				UpdateFromData(null);
				// Removal above matches this registration because both pass the same method group
				// on the same instance.
				guildData.addEventListener("guild_update", ((System.Action<flash.events.Event> )UpdateFromData), false, 0, true);
			}
		}
	}
}
