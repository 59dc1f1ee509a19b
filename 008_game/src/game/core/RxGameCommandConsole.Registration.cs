/*
 * Builds the game's debug command console. The constructor hands the font name and stage to the
 * base console, makes this object the static instance, and registers each game command. A command
 * is registered with its name, an Action<Array> handler that receives its arguments, a description
 * and a usage text. The handlers and text fields are declared elsewhere in the partial class. The
 * guild usage text is built before registration because the "guild" entry reads it.
 */
using System;
using engine.core;
using flash.display;
using Array = _root.Array;

namespace game.core
{
	/// <summary>
	/// The rest of RxGameCommandConsole: its constructor, which makes it the console instance and
	/// registers the game's commands with their help texts.
	/// </summary>
	public partial class RxGameCommandConsole
	{
		/// <summary>
		/// Both arguments go to the base console, and the stage is also kept in s_stage below.
		/// </summary>
		public RxGameCommandConsole(string fontName, Stage stage) : base(fontName, stage)
		{
			// Set before any command is added. The native console's input line runs the entered
			// text through RxGameCommandConsole.instance, so a console built later replaces the
			// one it reaches.
			instance = this;
			s_stage = stage;

			// guildUsage is built from the guild sub-command list and must exist before "guild"
			// is registered with it.
			GuildCreateUsage();

			// Where the usage field is passed again as the description, as here, the command's
			// description and usage are the same text.
			AddCommand("resetcharacter", new Action<Array>(ResetCharacterCommand), resetCharacterUsage, resetCharacterUsage);
			AddCommand("resetDailyLogin", new Action<Array>(ResetDailyLoginCommand), resetDailyLoginDescription, resetDailyLoginUsage);
			AddCommand("cooldown", new Action<Array>(CooldownCommand), cooldownDescription, cooldownUsage);
			AddCommand("autoplay", new Action<Array>(AutoplayCommand), autoplayDescription, autoplayUsage);
			AddCommand("googleplay", new Action<Array>(GoogleplayCommand), googleplayDescription, googleplayUsage);
			AddCommand("timedbonus", new Action<Array>(TimedBonusCommand), timedbonusDescription, timedbonusUsage);
			AddCommand("battlepets", new Action<Array>(BattlePetsCommand), battlePetsDescription, battlePetsUsage);
			AddCommand("killcharacter", new Action<Array>(KillCharacterCommand), killCharacterUsage, killCharacterUsage);
			AddCommand("invinciblecharacter", new Action<Array>(InvincibleCharacterCommand), invincibleCharacterUsage, invincibleCharacterUsage);
			AddCommand("infinitemana", new Action<Array>(InfiniteManaCommand), infiniteManaUsage, infiniteManaUsage);
			AddCommand("apprenticeQuestReset", new Action<Array>(ApprenticeQuestResetCommand), apprenticeQuestResetUsage, apprenticeQuestResetUsage);
			AddCommand("debugGrantPet", new Action<Array>(DebugGrantPetCommand), debugGrantPetUsage, debugGrantPetUsage);
			// Registered under two names with the same handler and texts, so either name runs
			// AwardApprenticeXPCommand.
			AddCommand("awardApprenticeXP", new Action<Array>(AwardApprenticeXPCommand), awardApprenticeXPUsage, awardApprenticeXPUsage);
			// The debug panel sends the command under this name.
			AddCommand("awardApprenticeXPUsage", new Action<Array>(AwardApprenticeXPCommand), awardApprenticeXPUsage, awardApprenticeXPUsage);
			AddCommand("debugtimeoffset", new Action<Array>(DebugTimeOffsetCommand), debugtimeoffsetDescription, debugtimeoffsetUsage);
			// The only command here whose description is a literal string rather than a field.
			AddCommand("inv", new Action<Array>(InventoryCommand), "Inventory commands", inventoryUsage);
			AddCommand("resetMap", new Action<Array>(ResetMapCommand), resetMapDescription, resetMapUsage);
			// guildUsage holds whatever GuildCreateUsage set above. If that call moved below this
			// line, "guild" would be registered with the value guildUsage had before.
			AddCommand("guild", new Action<Array>(GuildCommand), guildDescription, guildUsage);
			AddCommand("setplayerlevel", new Action<Array>(SetPlayerLevelCommand), setPlayerLevelUsage, setPlayerLevelUsage);
			AddCommand("addplayerexperience", new Action<Array>(AddPlayerExperienceCommand), addPlayerExperienceUsage, addPlayerExperienceUsage);
			// Handler names need not follow the command name: "promote" runs Promote, and
			// "uservars" below runs GenerateUservars.
			AddCommand("promote", new Action<Array>(Promote), promoteUsage, promoteUsage);
			AddCommand("resetannounce", new Action<Array>(ResetAnnounceCommand), resetAnnounceUsage, resetAnnounceUsage);
			AddCommand("resetwing", new Action<Array>(ResetWingCommand), resetwingUsage, resetwingUsage);
			AddCommand("setwinglevel", new Action<Array>(SetWingLevelCommand), setWingLevelUsage, setWingLevelUsage);
			AddCommand("class", new Action<Array>(ClassCommand), classDescription, classUsage);
			AddCommand("quest", new Action<Array>(QuestCommand), questDescription, questUsage);
			AddCommand("event", new Action<Array>(SpecialEventCommand), specialEventDescription, specialEventUsage);
			AddCommand("mission", new Action<Array>(MissionCommand), missionDescription, missionUsage);
			AddCommand("profile", new Action<Array>(ProfileCommand), profileDescription, profileUsage);
			AddCommand("uservars", new Action<Array>(GenerateUservars), uservarsDescription, uservarsUsage);
			AddCommand("info", new Action<Array>(infoCommand), infoDescription, infoUsage);
			AddCommand("launchparams", new Action<Array>(launchparamsCommand), launchparamsDescription, launchparamsUsage);
			AddCommand("locale", new Action<Array>(LocaleCommand), localeDescription, localeUsage);
			AddCommand("store", new Action<Array>(StoreCommand), storeDescription, storeUsage);
			AddCommand("unlockmap", new Action<Array>(UnlockMapCommand), unlockMapDescription, unlockMapUsage);
			AddCommand("map", new Action<Array>(MapCommand), mapDescription, mapUsage);
			AddCommand("localnotification", new Action<Array>(LocalNotificationCommand), localNotificationDescription, localNotificationUsage);
			AddCommand("render", new Action<Array>(RenderCommand), renderDescription, renderUsage);
			AddCommand("ui", new Action<Array>(UICommand), uiDescription, uiUsage);
			AddCommand("social", new Action<Array>(SocialCommand), socialDescription, socialUsage);
			AddCommand("bug", new Action<Array>(BugCommand), bugDescription, bugUsage);
			AddCommand("serverlog", new Action<Array>(ServerLogCommand), serverLogDescription, serverLogUsage);
			AddCommand("iap", new Action<Array>(IAPCommand), iapDescription, iapUsage);
			AddCommand("cache", new Action<Array>(CacheCommand), cacheDescription, cacheUsage);
			AddCommand("pools", new Action<Array>(PoolsCommand), poolsDescription, poolsUsage);
			AddCommand("rapiconfig", new Action<Array>(RAPIConfigCommand), rapiConfigDescription, rapiConfigUsage);
			AddCommand("sharelog", new Action<Array>(ShareDebugLogCommand), shareDebugLogDescription, shareDebugLogUsage);
			AddCommand("sound", new Action<Array>(SoundCommand), soundDescription, soundUsage);
			AddCommand("gpu", new Action<Array>(GPUCommand), gpuDescription, gpuUsage);
			AddCommand("crash", new Action<Array>(CrashCommand), crashDescription, crashUsage);
			// To add a command, declare its Action<Array> handler and its text fields in the
			// partial class, then register it here. Registration must come after instance is set.
			AddCommand("dialog", new Action<Array>(DialogCommand), dialogDescription, dialogUsage);
		}
	}
}
