/*
 * Holds the client-side state of one guild leaderboard view: an entity count, a current entity
 * index, the vector of leaderboard records and a request throttle. Callers fill and read the
 * record vector through GetEntityData and gate server requests with TryRequest. ResetThrottle lets
 * the next request go out at once.
 */
using System;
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

namespace _AS3_RxGuildLeaderboardManager_226
{
	public class LeaderboardData : _root.Object
	{
		/// <summary>
		/// Timeout in milliseconds given to the throttle below; 10000 is ten seconds.
		/// </summary>
		private const int DEFAULT_THROTTLE_TIMEOUT_MILLIS = 10000;

		private int m_numEntities;

		private int m_entityIndex;

		private _root.Vector<game.messages.guild.RxGuild_LeaderboardRecord> m_entityData = new _root.Vector<game.messages.guild.RxGuild_LeaderboardRecord>();

		private engine.social.RxRequestThrottle m_throttle = new engine.social.RxRequestThrottle(DEFAULT_THROTTLE_TIMEOUT_MILLIS, null);

		public LeaderboardData()
		{
		}

		/// <summary>
		/// Returns the field itself, so any changes a caller makes to the vector are seen by every
		/// later reader.
		/// </summary>
		public virtual _root.Vector<game.messages.guild.RxGuild_LeaderboardRecord> GetEntityData()
		{
			return m_entityData;
		}

		public virtual bool TryRequest()
		{
			return PlayScript.DynamicRuntime.PSConverter.ToBoolean(m_throttle.TryRequest());
		}

		public virtual void ResetThrottle()
		{
			m_throttle.Reset();
		}

		public virtual int GetNumEntities()
		{
			return PlayScript.DynamicRuntime.PSConverter.ToInt(m_numEntities);
		}

		public virtual void SetNumEntities(int numEntities)
		{
			m_numEntities = numEntities;
		}

		public virtual int GetEntityIndex()
		{
			return PlayScript.DynamicRuntime.PSConverter.ToInt(m_entityIndex);
		}

		public virtual void SetEntityIndex(int index)
		{
			m_entityIndex = index;
		}
	}
}
