/*
 * Builds the avatar choices the player can pick from and turns avatar ids into image paths. The
 * single instance records unlocked ids from each server avatar status message. The available list
 * combines the built-in ids with those unlocked ids. URLs depend on whether the item CSV has a row
 * for the avatar.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using flash.events;
using game.ui3d.core;
using game.network;
using engine.core;
using game.localization;
using game.messages;
using game.core;
using game.asset;
using engine.asset;
using game.actor;
using game.ui;
using game.messages.simulation;
using String = _root.String;
namespace game.managers {
	public class RxAvatarManager : _root.Object {
		private const string DEFAULT_AVATAR_URL = "coop/avatars/avatar_knight.png";
		private static RxAvatarManager s_instance;
		/// <summary>
		/// Each new RxAvatarManager replaces the instance, so the most recently constructed one is
		/// returned.
		/// </summary>
		public static RxAvatarManager instance { 
			get {
				return RxAvatarManager.s_instance;
			}
		}

		private Vector<string> m_availableAvatarIds = new Vector<string>(0, false);
		private static Vector<string> s_avatarIds = Vector_fn.Vector<string>((object)new string[]{"knight", "grunt", "king", "brute", "orc", "pirate", "sorceress", "thief"});
		public RxAvatarManager() {
			RxAvatarManager.s_instance = this;
		}
		public virtual void AddTransactionServerListeners() {
			RxTransactionServer.instance.AddListener((uint)35904, (Action<RxSimulation_PlayerAvatarStatus>)(new Action<RxSimulation_PlayerAvatarStatus>(this.OnPlayerAvatarStatusMessage)));
		}
		private void OnPlayerAvatarStatusMessage(RxSimulation_PlayerAvatarStatus msg) {
			// Each status message replaces the unlocked list; it is not merged with the previous
			// one.
			this.m_availableAvatarIds = msg.unlockedAvatarIds;
		}
		public virtual Vector<string> GetAvailableAvatarIds() {
			// concat returns a new vector with the built-in ids first, followed by the unlocked
			// ones.
			return RxAvatarManager.s_avatarIds.concat(new object[]{this.m_availableAvatarIds});
		}
		public virtual string GetUrlForAvatar(string avatarId) {
			if (avatarId == null || String.get_length((string)avatarId) == 0) {
				return RxAvatarManager.DEFAULT_AVATAR_URL;
			}
			RxAssetCSV itemCSV = RxGlobalAssets.s_itemCSV;
			// Avatars with an item row resolve to a bare file name, and four guild raid ids use
			// fixed files. Other ids live under coop/avatars; for example "pirate" with no row
			// gives "coop/avatars/avatar_pirate.png".
			if (itemCSV.RowExists((string)("avatar_" + avatarId))) {
				string avatarKey;
				avatarKey = avatarId;
				if (avatarKey != null) {
					if (avatarKey == "guildraid_01") {
						return "avatar_demonking014.png";
					}				else 					if (avatarKey == "guildraid_02") {
						return "avatar_demonking015.png";
					}				else 					if (avatarKey == "guildraid_03") {
						return "avatar_demonking016.png";
					}				else 					if (avatarKey == "guildraid_04") {
						return "avatar_demonking017.png";
					}
				}
				return "avatar_" + avatarId + ".png";
			}
			return "coop/avatars/avatar_" + avatarId + ".png";
		}
	}
}
