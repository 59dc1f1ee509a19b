/*
 * Keeps one guild record per player key in a static lookup, holding the player's guild, grade and
 * an experience baseline used to show live score progress. Server info responses go through Update
 * into ApplyInfo, which swaps the guild (moving the "guild_update" listener) and sets the grade;
 * setting the grade always raises UPDATE. SynchronizeXp stores the baseline, and the static Get*
 * helpers combine a guild member entry with that baseline plus the hero's XP gained since,
 * whenever a record exists.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using flash.events;
using engine.core;

namespace engine.social {
	public class RxGuildPlayerRecord : EventDispatcher {
		public const string UPDATE = "GUILD_PLAYER_RECORD_UPDATE";
		private string m_rumPlayerGukey;
		private uint m_grade;
		private RxGuildData m_guild;
		/// <summary>
		/// Guild key, player XP and member XP captured by SynchronizeXp; SetGuild zeroes both XP
		/// values when the new guild is null or its key differs from this stored key.
		/// </summary>
		private string m_baseGuildGukey;
		private uint m_basePlayerExperience;
		private uint m_baseMemberExperience;
		
		public RxGuildPlayerRecord(string rumPlayerGukey) {
			if (rumPlayerGukey == null) 
			{
				throw new _root.ArgumentError("guild rumPlayerGukey required");
			}
			
			this.m_rumPlayerGukey = rumPlayerGukey;
		}
		
		/// <summary>
		/// Maps player key to its record, so every caller of GetRecord shares one instance per key
		/// until RemoveRecord deletes it.
		/// </summary>
		static private dynamic s_lookup = _root.Object_fn.Object();
		
		/// <summary>
		/// A null key logs an error and returns null; with isCreateIfNotPresent false a missing key
		/// also returns null instead of creating a record.
		/// </summary>
		static public RxGuildPlayerRecord GetRecord(string rumPlayerGukey, bool isCreateIfNotPresent = true) {
			if (rumPlayerGukey == null) 
			{
				RxLog.Error("guild rumPlayerGukey required", null);
				return null;
			}
			
			if (!Dynamic.hasOwnProperty((object)s_lookup, rumPlayerGukey)) 
			{
				if (isCreateIfNotPresent) 
				{
					((dynamic)(s_lookup))[((string)(rumPlayerGukey))] = new RxGuildPlayerRecord(rumPlayerGukey);
				}
				else
				{
					return null;
				}
			}
			
			return ((RxGuildPlayerRecord)(((dynamic)(s_lookup))[((string)(rumPlayerGukey))]));
		}
		
		static public RxGuildPlayerRecord RemoveRecord(string rumPlayerGukey) {
			RxGuildPlayerRecord record = null;
			if (rumPlayerGukey != null && Dynamic.hasOwnProperty((object)s_lookup, rumPlayerGukey)) 
			{
				record = ((RxGuildPlayerRecord)(((dynamic)(s_lookup))[((string)(rumPlayerGukey))]));
				Support.Delete((object)s_lookup, rumPlayerGukey);
			}
			
			return record;
		}

		static public RxGuildPlayerRecord Update(game.messages.guild.RxGuild_InfoResponse message) {
			var record = GetRecord(message.player);
			if (record != null) 
			{
				record.ApplyInfo(message);
			}
			return record;
		}
		
		/// <summary>
		/// The baseline is only accepted while there is no guild or the key matches the current
		/// guild, so a baseline for another guild is ignored.
		/// </summary>
		public virtual void SynchronizeXp(string guildGukey, uint playerExperience, uint memberExperience) {
			if (this.m_guild == null || this.m_guild.GetRumKey() == guildGukey) 
			{
				this.m_baseGuildGukey = guildGukey;
				this.m_basePlayerExperience = playerExperience;
				this.m_baseMemberExperience = memberExperience;
			}
		}
		
		/// <summary>
		/// Subtracts the guild part (score minus xp) from the live score, floored at zero. Example
		/// with no record: score 500 and xp 120 give a guild part of 380 and a result of 120; with
		/// a reset expected, 120 minus 120 leaves 0.
		/// </summary>
		static public uint GetXp(game.messages.guild.RxGuild_Member member) {
			var record = GetRecord(member.player, false);
			var actualScore = PSConverter.ToUInt((record == null ? (object)member.score : (object)(record.m_baseMemberExperience + record.GetCurrentScoreDelta())));
			var guildScore = (uint)(member.score - member.xp);
			var memberScore = PSConverter.ToUInt(_root.Math.max(0d, ((double)actualScore - (double)guildScore)));
			
			if (RxGuildManager.instance.IsResetExpected()) 
			{
				// When a reset is expected the member's xp is taken off again, floored at zero
				// before conversion.
				memberScore = PSConverter.ToUInt(_root.Math.max(0d, (double)memberScore - (double)member.xp));
			}
			
			return memberScore;
		}
		
		static public uint GetSkillScore(game.messages.guild.RxGuild_Member member) {
			return (uint)member.skillXp;
		}
		
		static public uint GetScore(game.messages.guild.RxGuild_Member member) {
			// During a leaderboard event the event score wins over both the stored score and any
			// live delta.
			if (game.specialevents.RxSpecialEventsManager.instance.IsLeaderboardEventActive()) 
			{
				return (uint)member.leaderboardScore;
			}
			
			var record = GetRecord(member.player, false);
			return PSConverter.ToUInt(record == null ? (object)member.score : (object)(record.m_baseMemberExperience + record.GetCurrentScoreDelta()));
		}
		
		static public uint GetScoreDelta(game.messages.guild.RxGuild_Member member) {
			var record = GetRecord(member.player, false);
			return (record != null ? record.GetCurrentScoreDelta() : 0u);
		}
		
		/// <summary>
		/// XP gained since the baseline, read from this client's own hero or else from the party
		/// hero; only party indexes above zero are looked up, and with no hero the delta is 0.
		/// </summary>
		public virtual uint GetCurrentScoreDelta() {
			game.actor.RxHero hero = null;
			if (IsMe()) 
			{
				hero = game.actor.RxHero.FindPlayer();
			}
			else
			{
				int index = RxPartyManager.instance.GetPartyIndexForRumKey(m_rumPlayerGukey);
				if (index > 0) 
				{
					hero = RxPartyManager.instance.GetHeroForPartyIndex(index);
				}
			}
			
			if (hero != null) 
			{
				return PSConverter.ToUInt((double)hero.GetXP() - (double)this.m_basePlayerExperience);
			}
			
			return 0;
		}
		
		public virtual bool IsMe() {
			return (engine.network.RxUserCredentials.GetID() == m_rumPlayerGukey);
		}
		
		public virtual uint GetGrade() {
			return PSConverter.ToUInt(m_guild != null ? (object)m_grade : null);
		}
		
		public virtual RxGuildData GetGuild() {
			return m_guild;
		}
		
		private void ApplyInfo(game.messages.guild.RxGuild_InfoResponse message) {
			SetGuild(message.info == null ? null : RxGuildData.Factory(message.info, -1, false));
			SetGrade((int)message.grade);
		}
		
		private void OnGuildUpdate(Event e = null) {
			if (hasEventListener(UPDATE)) 
			{
				dispatchEvent(new Event(UPDATE, false, false));
			}
		}
		
		private void SetGuild(RxGuildData guild) {
			if (this.m_guild != guild) 
			{
				if (this.m_guild != null) 
				{
					this.m_guild.removeEventListener("guild_update", new Action<Event>(OnGuildUpdate), false);
				}

				if (guild != null) 
				{
					guild.addEventListener("guild_update", new Action<Event>(OnGuildUpdate), false, 0, false);
				}
				
				this.m_guild = guild;
				
				// Baseline XP survives only when the new guild is the one it was synchronized for.
				if (guild == null || guild.GetRumKey() != this.m_baseGuildGukey) 
				{
					this.m_baseMemberExperience = this.m_basePlayerExperience = 0;
				}
			}
		}
		
		public virtual void SetGrade(int grade) {
			// Without a guild the grade is forced to 3 whatever the argument; listeners get UPDATE
			// either way.
			m_grade = (uint)(m_guild != null ? grade : 3);
			OnGuildUpdate();
		}
	}
}
