/*
 * Shows a guild invite notification whose accept button is enabled only while the player belongs
 * to no guild. It listens for the guild manager's join and leave events from construction until
 * Hide, and toggles the button and its tooltip as membership changes. SetNotificationData applies
 * the current state once when data arrives.
 */
using System;
using flash.events;
using flash.utils;
using flash.display;
using flash.filters;
using flash.geom;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.layouts;
using game.ui3d.graphics;
using game.ui3d.graphics.utils;
using game.ui3d.guilds;
using engine.core;
using engine.graphics;
using engine.math;
using engine.social;
using game.ui3d.hud;

using PlayScript;
namespace game.ui3d.guild
{
	public class RxGuildNotification : RxNotification
	{
		
		public RxGuildNotification(string xflFileName = "globals", string xflSymbolName = "notifications/friendInviteNotification", bool preloadBitmaps = false) : base(xflFileName, xflSymbolName, preloadBitmaps)
		{
			// The listeners are added here and removed in Hide, so a notification that is never
			// hidden keeps its handlers registered with the manager.
			RxGuildManager.instance.addEventListener("join_guild", new Action<Event>(this.OnGuildJoin), false, 0, false);
			RxGuildManager.instance.addEventListener("leave_guild", new Action<Event>(this.OnGuildLeave), false, 0, false);
			SetAutoHideDuration(double.NaN);
		}
		private void OnGuildJoin(Event e)
		{
			SetAcceptState(false);
		}
		private void OnGuildLeave(Event e)
		{
			SetAcceptState(true);
		}
		/// <summary>
		/// A null check guards against a skin without an accept button. When disabled, the button
		/// gets the explanatory tooltip id; when enabled, a null id is passed in its place.
		/// </summary>
		private void SetAcceptState(bool isEnabled)
		{
			if (m_acceptButton != null)
			{
				m_acceptButton.SetEnabled(isEnabled);
				if (!(isEnabled))
				{
					// Only the first argument differs between the two calls; the other tooltip
					// arguments are the same in both branches.
					m_acceptButton.SetTooltip("message_guild_accept_disabled", "top", null, null, null, null, -1, 0, 0u);
				}
				else
				{
					m_acceptButton.SetTooltip(null, "top", null, null, null, null, -1, 0, 0u);
				}
			}
		}
		public override void SetNotificationData(string message, string iconUrl = null, _root.Array buttonLabels = null, _root.Array localeParams = null)
		{
			base.SetNotificationData(message, iconUrl, buttonLabels, localeParams);
			// Enabled exactly when GetMyGuild returns null, meaning the player has no guild.
			SetAcceptState((RxGuildManager.instance.GetMyGuild() == null));
		}
		public override void Hide(bool animate = true)
		{
			base.Hide(animate);
			// The removal calls build new delegates for the same methods as the ones registered in
			// the constructor.
			RxGuildManager.instance.removeEventListener("join_guild", new Action<Event>(this.OnGuildJoin), false);
			RxGuildManager.instance.removeEventListener("leave_guild", new Action<Event>(this.OnGuildLeave), false);
		}
	}
}
