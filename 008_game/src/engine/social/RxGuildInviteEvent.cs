/*
 * Event raised on the guild manager when a cached invite is created or removed, carrying that
 * invite; CREATE and DESTROY are the type strings RxGuildInvite dispatches.
 */
using flash.errors;
using flash.events;
using flash.display;
using flash.text;
using flash.geom;
using flash.filters;
using flash.media;
using flash.net;
using flash.ui;
using PlayScript;
using engine.core;
using engine.network;
using engine.tween;
using engine.resource;
using game.data;
using game.scoring;
using flash.system;
using flash.utils;
using game.messages.guild;
using game.network;
using engine.math;

namespace engine.social
{
	public class RxGuildInviteEvent : Event
	{
		public const string CREATE = "GuildInviteCreated";

		public const string DESTROY = "GuildInviteDestroyed";

		private RxGuildInvite m_invite;

		public RxGuildInviteEvent(RxGuildInvite invite, string type, bool bubbles = false, bool cancelable = false) : base (type, bubbles, cancelable)
		{
			// Both invite and type are required, so listeners can call GetInvite without a null
			// check.
			if (null == invite || null == type)
			{
				throw new _root.ArgumentError("invite and type requred");
			}
			m_invite = invite;
		}

		public virtual RxGuildInvite GetInvite()
		{
			return m_invite;
		}
	}
}
