/*
 * Implements the game's debug command console. Each private handler receives the typed command
 * line as an Array: element 0 is the command word and element 1 onward are its arguments. Handlers
 * check the argument count, then send a request message through RxTransactionServer.instance, call
 * a local manager or dialog, or write usage text back. All output goes through Write, which
 * mirrors accepted text into RxNativeCommandConsole; showing, hiding and clearing are also
 * delegated to that native console. A few commands register one-shot response listeners that
 * remove themselves on the first reply, and mission play can wait for a server-hosted data row
 * before it starts a map.
 */
using System;
using System.Collections.Generic;
using PlayScript;
using game.graphics.away3d;
using game.actor;
using game.asset;
using game.inventory;
using game.localization;
using game.network;
using game.scene;
using game.managers;
using engine.core;
using engine.graphics.resources;
using engine.loader;
using engine.math;
using engine.mobile;
using engine.network;
using engine.sound;
using engine.social;
using game.building;
using game.battlepets;
using game.quest;
using game.specialevents;
using game.mission;
using game.store;
using game.telemetry;
using game.messages.mission;
using game.messages.store;
using game.ui3d.core;
using game.ui3d.inventory;
using flash.display;
using flash.utils;
using flash.system;
using flash.net;
using Array = _root.Array;

namespace game.core
{
	public partial class RxGameCommandConsole : RxCommandConsole
	{
		/// <summary>
		/// Hides the base class's static instance behind one typed as the game console, so callers
		/// can reach these handlers without a cast. It starts null and no handler here assigns it.
		/// </summary>
		new public static RxGameCommandConsole instance = null;

		private static Stage s_stage;

		/// <summary>
		/// The *Usage strings are only written back as help text when a handler rejects its input,
		/// so editing them changes what the user sees, never how arguments are parsed. The GUILD_*
		/// strings further down are the exception, because they are switch labels.
		/// </summary>
		private const string resetCharacterUsage = "Reset your character to its initial state upon next login";

		private const string resetDailyLoginDescription = "resets player's daily login bonus calendar";

		private const string resetDailyLoginUsage = "resetDailyLogin";

		private const string cooldownDescription = "commands about ability cooldowns";

		private const string cooldownUsage = "cooldown reset all";

		private const string autoplayDescription = "commands related to autoplay";

		private const string autoplayUsage = "autoplay [on|off]";

		private const string googleplayDescription = "commands related to Google Play Services";

		private const string googleplayUsage = "googleplay achievements";

		private const string timedbonusDescription = "commands to activate/manage timed bonus state";

		private const string timedbonusUsage = "timedbonus <bonus_group>";

		private const string battlePetsDescription = "commands related to battlepets";

		/// <summary>
		/// BattlePetsCommand prints this only when battle pets are enabled on the server and the
		/// command has no subcommand at all. A wrong subcommand prints nothing.
		/// </summary>
		private const string battlePetsUsage = "battlepets list [buildings|pets|resources]\ncollect [buildingInstanceId]\n";

		private const string killCharacterUsage = "Kill your current character";

		private const string invincibleCharacterUsage = "Make your current character invincible";

		private const string infiniteManaUsage = "Allow your current character to have infinite mana";

		private const string apprenticeQuestResetUsage = "Reset your apprentice's quests";

		private const string debugGrantPetUsage = "Grants pets of specified level";

		private const string awardApprenticeXPUsage = "Grant experience to your apprentice";

		private const string debugtimeoffsetDescription = "Offset time used for several UI features by x ms";

		/// <summary>
		/// DebugTimeOffsetCommand reads the argument as minutes. It sends whole minutes to the
		/// server and applies the same amount, converted to milliseconds, to the local clock.
		/// </summary>
		private const string debugtimeoffsetUsage = "debugtimeoffset <offsetInMinutes>\noffsetInMinutes - The amount of minutes to offset the time\n";

		/// <summary>
		/// InventoryCommand prints this whenever its printUsage flag is still true after the
		/// switch. That covers unknown subcommands and known ones whose argument checks failed.
		/// </summary>
		private const string inventoryUsage = 
			" inv swap [sourceType] [sourceIndex] [destType] [destIndex] -- attempts to swap items between inventories\n" +
			" inv sell [index] (quantity) -- attempts to sell the item in the general inventory at specified index, optional quantity\n" +
			" inv sellall -- sells all items in your inventory\n" +
			" inv fill -- fills your inventory with random items\n" +
			" inv use [index] -- attempts to use the item in the general inventory at specified index\n" +
			" inv clearnew [index] -- attempts to clear the new flag from the item in the general inventory at specified index\n" +
			" inv debuggrant [itemName] (quantity) (identify) -- attempts to create and add an item to the player's general inventory, optional quantity.  Passing identify as the 4th parameter will identify the item.\n" +
			" inv spawnitem [itemName] (quantity) -- attempts to create and drop an item on the floor, optional quantity.\n" +
			" inv list [type] [startIndex]-[endIndex] -- lists the contents of an inventory between the specified indices\n" +
			" inv collect [escrowType] [index] -- attempts to collect the contents of the specified escrow slot\n" +
			" inv buyspeedup [escrowType] [index] -- attempts to purchase a speed up on the specified escrow slot\n" +
			" inv debugspeedup [escrowType] [index] -- debug request to advance the timer on the specified escrow slot\n" +
			" inv loadout [level] -- load a predefined character loadout based on level.\n" +
			" accepted values for inventory type fields: gen, vlt, kni, arc\n" +
			" accepted values for escrow type fields: tailor, forge, baker, alch\n" +
			" inv creategrant [rewardstring] -- create a world items with the passed reward string\n";

		private const string resetMapDescription = "reset the map used on the next level start";

		/// <summary>
		/// Without "force", ResetMapCommand goes through RxSimulation.RequestMapChange. With
		/// "force" as the third token it calls RxSimulation.SetNextMap instead.
		/// </summary>
		private const string resetMapUsage = "resetMap <map name> - Resets the map to the specified map\n" + 
											"resetMap <map name> force - Resets the map and ignores voting logic enforced by the party system.";

        /// <summary>
        /// These strings are the case labels in GuildCommand's switch, so changing one renames the
        /// subcommand the user has to type.
        /// </summary>
        private const string GUILD_SHOW = "show";
        private const string GUILD_CREATE = "create";
        private const string GUILD_UPDATE = "update";
        private const string GUILD_LEAVE = "leave";
        private const string GUILD_INFO = "info";
        private const string GUILD_MEMBERS = "members";
        private const string GUILD_INVITES = "invites";
        private const string GUILD_RECOMMENDATIONS = "recommend";
        private const string GUILD_CONTRIBUTION = "contribute";
        private const string GUILD_SKILL = "skill";
        private const string GUILD_RAID = "raid";
        /// <summary>
        /// Only GuildCreateUsage reads this list, to build the help text. It holds ten names and
        /// leaves out GUILD_RECOMMENDATIONS, so "recommend" still dispatches in GuildCommand but
        /// does not appear in the printed options.
        /// </summary>
        private static readonly Array guildCommands = _root.Array_fn.Array(new String[] {GUILD_SHOW, GUILD_UPDATE, GUILD_CREATE,
            GUILD_LEAVE, GUILD_INFO, GUILD_MEMBERS, GUILD_INVITES, GUILD_CONTRIBUTION, GUILD_SKILL, GUILD_RAID});

        private const string guildDescription = "Run guild commands from the console.\n";
            
        /// <summary>
        /// Not set at declaration. GuildCreateUsage fills it from guildCommands, and GuildCommand's
        /// default branch writes whatever it holds at that moment.
        /// </summary>
        private static string guildUsage;

		private const string setPlayerLevelUsage = "setplayerlevel <desired level>";

		private const string addPlayerExperienceUsage = "addplayerexperience <experience to add>";

		/// <summary>
		/// Promote prints this when the argument is missing, or when it is neither "buynext" nor a
		/// string that parses as a number.
		/// </summary>
		private const string promoteUsage = "promote <promotion level>\n" + "promote buynext";

		private const string resetAnnounceUsage = "resetannounce";
		
		private const string resetwingUsage = "resetwing";

		private const string setWingLevelUsage = "setwinglevel <power level> <stat level> <apperance level>";

		private const string classDescription = "Player class commands";

		private const string classUsage = "class switch <kni|arc|wiz> -- switches your hero to the class";

		private const string questDescription = "Quest debug commands";

		private const string questUsage =
			" quest status -- Prints the status of all active quests\n" +
			" quest inc <questId> <amount> -- increment a quest's progress by the passed amount.  If amount isn't passed, increments the progress by 1\n" +
			" quest complete <questId> -- Completes the currently active quest.\n" +
			" quest completeAll -- Completes all active quests.\n";

		private static bool s_questDebugListenerActive = false;

		private const string specialEventDescription = "Special event debug commands";

		private const string specialEventUsage = 
			" event list -- list active events\n";

		private const string missionDescription = "Mission debug commands";

		/// <summary>
		/// The # here is a mission slot index. MissionCommand casts it to int and sends it as the
		/// request's slot.
		/// </summary>
		private const string missionUsage = 
			" mission status -- displays current mission status\n" +
			" mission setviewed # -- attempts to advance the mission at index # from newMission to inProgress\n" +
			" mission complete # -- attempts to complete the mission at index #\n" +
			" mission advance # -- debug request to advance the mission at index # to pending completion\n" +
			" mission advanceto <missionId> -- clears all mission state and advances the mainline mission to the specified missionId\n" +
			" mission play <missionId> <difficulty> -- attempts to play the specified mission on the map that matches the optional difficulty.\n" +
			" mission unlock <missionId> -- unlocks a specified mission (usually for bounties)\n" +
			" mission vendor <vendorId> -- advance to the mission that unlocks the passed vendor\n";

		private const string profileDescription = "Toggle display of profilers";

		private const string profileUsage = 
			" profile <none|frame|min|accum|misc|pool|assets|sampling> -- toggle display of profilers between none, per-frame profilers, minimal per-frame profilers, accumulated profilers, misc profilers, pool profilers, and sampling profilers\n";

		private const string uservarsDescription = "Generates a uservars.xml string that can be used to debug against a live server and platform";

		private const string uservarsUsage =
			"uservars <local|live>\n" +
			"<local|live> - Determines if you will debug against a live or local server.\n";

		private const string infoDescription = "Display info on system and game state";

		private const string infoUsage = "Display info on system and game state";

		private const string launchparamsDescription = "Display launch parameters";

		private const string launchparamsUsage = "Display launch parameters";

		private const string localeDescription = "A set of commands used to manage locale";

		/// <summary>
		/// When LocaleCommand prints this, it appends the valid locale ids read from the locales
		/// CSV.
		/// </summary>
		private const string localeUsage =
			" info -- displays current locale\n" + " getstring <stringId> -- gets a string in the current locale\n" + " set <localeId> -- changes the locale.  i.e: locale set en-us\n";

		private const string storeDescription = "Store debugging functions";

		/// <summary>
		/// The offer numbers that "store buy" takes are the 1-based running numbers printed by an
		/// unfiltered "store list".
		/// </summary>
		private const string storeUsage =
			" store list : list aisles, offers, and items available\n" + " store buy # : requests a purchase of the offer at the specified index\n";

		private const string unlockMapDescription = "Unlocks a specific map";

		private const string unlockMapUsage =
		"unlockmap <mapname> <complete>\n" +
		"<complete>: 1 completes the map, 0 will just unlock";

		private const string mapDescription = "Map state utilities";

		private const string mapUsage = 
			" status - Prints the current state of each unlocked map\n" + 
			" unlock <mapname> - Unlocks the map name\n" + 
			" complete <mapname> - Completes the map\n";

		private const string localNotificationDescription = "Local Notification Utilities (device only)";

		private const string localNotificationUsage =
			" list - Lists scheduled notifications\n" + " reschedule - Reschedules all valid notifications\n" + " cancelall - Cancels all scheduled notifications\n";

		private const string renderDescription = "Toggle various rendering features on and off";

		private const string renderUsage =
			" render <0|1> -- toggles all rendering and rendering related updates.\n" +
			" render updates <0|1> -- toggles render updates, including visibility, animation, and vfx animation.\n" +
			" render drawcalls <0|1> -- toggles low-level drawcalls, which effectively disables GPU.\n" +
			" render rendercalls <0|1> -- toggles high-level render calls, affecting everything, including models, meshes, vfx, and lights.\n" +
			" render lighting <0|1> -- toggles deferred lighting.\n" +
			" render vfx <mask> -- enable or disable vfx features (opaque, translucent layers 0 and 1, refracting layers 0 and 1, and lights).\n" +
			" render postfx <0|1> -- toggles the post fx.\n" +
			" render aa <0|2|4|16> -- sets the anti-aliasing mode.\n" +
			" render quality <0|1|2|4> -- sets the graphics quality.\n" +
			" render bounds <0|1|2|3> -- toggles the rendering of bounding boxes.\n" +
			" render selectionBounds <0|1|2|3> -- toggles the rendering of selection bounding boxes.\n" +
			" render shader <shaderName> <0|1> -- enables or disables the named shader.\n" +
			" render 2d <0|1> -- enables or disables 2D display list rendering.\n";

		private const string uiDescription = "Provides access to various ui features and configurations";

		private const string uiUsage =
			"ui usage:\n" +
			" ui count -- Prints the number of children currenly on the 3d stage\n" +
			" ui printTree props1,prop2,... -- Prints the 3d display tree.  You can pass a comma separated list of properties to print\n";

		private const string socialDescription = "Social debug functions";

		private const string socialUsage =
			" loadFriends -- reloads the players friends list\n" +
			" loadSingleFriend [gukey] -- Loads a single friend\n" +
			" loadInvites -- Loads pending game invites\n" +
			" offerFriendship [rumkey/screen name] -- Requests rumble friendship between current player and passed user\n" + 
			" acceptFriendship [rumkey] -- Accepts a friend request sent by the passed player\n" +
			" wipeoutFriendship [rumkey/screen name] -- Removes rumble friendship connection between local user and passed rumble player\n" +
			" block -- Lists all blocked players\n" +
			" block [rumkey] -- Blocks the passed player\n" +
			" unblock all -- Clears the list of blocked players\n";

		private const string bugDescription = "Bug entry";

		private const string bugUsage =
			" bug -- display bug entry dialog\n";

		private const string serverLogDescription = "Server log messaging";

		private const string serverLogUsage =
			" serverlog [trace|debug|info|warn|error|none]\n";

		private const string iapDescription = "in-app purchase tools";

		private const string iapUsage =
			" iap - show availability status\n" + 
			" iap catalog - download paywall and show catalog of items\n" + 
			" iap buy [offerId] - purchase an item\n" + 
			" iap clearhistory - DEBUG - clear purchase history\n";

		private const string cacheDescription = "manage local file caching";

		private const string cacheUsage =
			" cache status  - show file cache status\n" +
			" cache enable  - enable local file caching\n" +
			" cache disable - disable local file caching\n" +
			" cache dialog  - show storage request dialog (if needed)\n" +
			" cache clear   - clear file cache\n";

		private const string poolsDescription = "dump object pool state";

		private const string poolsUsage = "";


		private const string rapiConfigDescription = "generate a rapi config string";

		private const string rapiConfigUsage =
			" rapiconfig set <key> <value>\n" +
			" <key> - the name of the rapiConfig variable you want to edit\n" +
			" <value> - The value for the variable.  This command will concat everything after the key and url encode it\n\n";

		private const string shareDebugLogDescription = "share the debug log as an email";

		private const string shareDebugLogUsage =
			" sharelog <to>\n" +
			" <to> - The email address to send the log to\n";

		private const string soundDescription = "sound playback status";

		private const string soundUsage =
			" sound\n";

		private const string gpuDescription = "list GPU resource usage";

		private const string gpuUsage =
			" gpu summary - show summary of gpu usage\n" +
		    "     list    - list all gpu resources\n";

		private const string crashDescription = "crash the application";

		private const string crashUsage =
			" crash as3    - throw an AS3 exception\n" +
			"       c#     - throw a C# exception\n" +
			"       native - throw a native ios/android exception\n";

		private const string dialogDescription = "Displays a dialog on screen.";

		private const string dialogUsage =
			" hide - Hides all visible dialogs\n" +
			" mission <slotIndex> - Shows the mission dialog for the specified mission slot index.  If none supplied, the first mission is selected.\n" +
			" basic - Shows a basic notification\n" +
			" levelup - Shows level up dialog\n" +
			" levelcomplete - Shows the level complete dialog\n" +
			" intro - Shows the intro cinematic\n" +
			" score - Shows a fake end of level score screen\n" +
			" avatar - Shows the update avatar/screenname dialog\n" +
			" xppromo - Shows the xp potion promotion dialog\n" +
			" alert - Shows a basic alert\n" +
			" death - Shows the revive dialog\n" +
			" addfriends - Shows the add friends dialog\n" +
			" online - Shows the online status notification\n" +
			" invite - Shows a friend invite notification\n" +
			" invitefriends - Shows the invite friends dialog\n" +
			" friends - Shows the friends dialog\n" +
			" friendreminder - Shows the add friend reminder dialog\n" +
			" vendorunlock - Shows the vendor unlock panels.\n" +
			"      vendorunlock general - Show the general vendor unlock dialog\n" +
			"      vendorunlock identify - Show the sage unlock dialog\n" +
			"      vendorunlock forge - Show the forge unlock dialog\n" +
			"      vendorunlock stash - Show the vault unlock dialog\n" +
			"      vendorunlock tavern - Show the tavern unlock dialog\n" +
			"      vendorunlock potions - Show the alchemist unlock dialog\n" +
			"      vendorunlock baker - Show the baker unlock dialog\n" +
			"      vendorunlock vanity - Show the tailor unlock dialog\n" +
			" bundle <bundle id> - Shows the buy bundle dialog.  If bundle id isn't specified, archer bundle is shown\n" +
			" cashbundlebanner - Shows the cashbundle promo banner\n" +
			" \t\tcashbundlebanner hide - Hides the cashbundle promo banner\n" +
			" <dialogId> - Runs the specified dialog script sequence.  The id must be specified in the questtext.csv file\n";

		/// <summary>
		/// The console opens or closes only when a transaction server exists and it allows command
		/// console display. Otherwise the toggle is ignored and no message is written.
		/// </summary>
		public override void ToggleConsole()
		{
			if (RxTransactionServer.instance != null && RxTransactionServer.instance.AllowCommandConsoleDisplay())
			{
				SetVisible(!IsVisible(), true);
			}
		}

		/// <summary>
		/// Instead of adding a display object, this shows the native console. When
		/// m_updateTextOnAdd is set, the accumulated base text is copied across first so the native
		/// view does not open with stale content. updateFocus is not used.
		/// </summary>
		protected override void AddToStage(bool updateFocus)
		{
			if (m_updateTextOnAdd)
			{
				RxNativeCommandConsole.instance.SetText(GetText());
			}
			RxNativeCommandConsole.instance.Show();
		}

		/// <summary>
		/// Removing from stage only hides the native counterpart. The base console's text buffer is
		/// left as it is.
		/// </summary>
		protected override void RemoveFromStage()
		{
			RxNativeCommandConsole.instance.Hide();
		}

		/// <summary>
		/// The base console decides whether the text is accepted. The native console gets the same
		/// text only when the base returned true, so the two views keep the same contents, and that
		/// result is returned to the caller.
		/// </summary>
		override public bool Write(String text)
		{
			bool ret = base.Write(text);
			if (ret)
			{
				RxNativeCommandConsole.instance.Write(text);
			}
			return ret;
		}

		/// <summary>
		/// Clears both buffers, base first and then native, so a later AddToStage copy does not
		/// bring old text back.
		/// </summary>
		override public void ClearOutput()
		{
			base.ClearOutput();
			RxNativeCommandConsole.instance.ClearOutput();
		}

		/// <summary>
		/// Arguments are ignored. The reset happens on the server when the player next logs in;
		/// locally the only effect is the confirmation line.
		/// </summary>
		private void ResetCharacterCommand(Array @params)
		{
			// Mark character for reset on next login
			var rxLogin_ResetCharacterMessage = new game.messages.login.RxLogin_ResetCharacterMessage();
			RxTransactionServer.instance.SendMessage(rxLogin_ResetCharacterMessage);
			Write("INFO: character marked for reset upon next login\n");
		}

		/// <summary>
		/// Sends the calendar reset request and writes nothing back. Any arguments are ignored.
		/// </summary>
		private void ResetDailyLoginCommand(Array @params)
		{
			var rxLogin_DebugResetCalendarMessage = new game.messages.dailyloginbonus.RxDailyLoginBonus_DebugResetCalendar();
			RxTransactionServer.instance.SendMessage(rxLogin_DebugResetCalendarMessage);
		}

		/// <summary>
		/// Only "cooldown reset &lt;name&gt;" does anything. It needs at least three tokens, and
		/// the third token goes to Debug_ResetCooldown unchanged. Every other form is silently
		/// ignored, with no usage printed.
		/// </summary>
		private void CooldownCommand(Array @params)
		{
			if (@params.length > 1 && @params[1] == "reset" && @params.length > 2)
			{
				// The "as" cast yields null when the found player is not a local hero, and in that
				// case the reset is skipped without a message.
				var hero = RxHero.FindPlayer() as RxHeroLocal;
				if (hero != null)
				{
					hero.Debug_ResetCooldown(@params[2]);
				}
			}
		}

		/// <summary>
		/// Only the exact tokens "on" and "off" change autoplay. No argument, or any other value,
		/// leaves the state as it was.
		/// </summary>
		private void AutoplayCommand(Array @params)
		{
			if (@params.length > 1)
			{
				if (@params[1] == "on")
				{
					RxMaster.SetAutoplayEnabled(true);
				}
				else if(@params[1] == "off")
				{
					RxMaster.SetAutoplayEnabled(false);
				}
			}
		}

		/// <summary>
		/// Only the "achievements" subcommand is recognised. It opens the achievements view through
		/// the Google Play Services native extension singleton.
		/// </summary>
		private void GoogleplayCommand(Array @params)
		{
			if (@params.length > 1)
			{
				if (@params[1] == "achievements")
				{
					ANE.GooglePlayServices.instance.OpenAchievements();
				}
			}
		}

		/// <summary>
		/// With no argument a fixed default bonus group is activated. Otherwise the first argument
		/// is sent unchanged as the message id, and the server decides whether it names a real
		/// group.
		/// </summary>
		private void TimedBonusCommand(Array @params)
		{
			string bonusGroupName = "dragon_roar";
			if (@params.length > 1)
			{
				bonusGroupName = @params[1];
			}
			game.messages.platform.RxPlatform_TimedBonusActivateMessage msg = new game.messages.platform.RxPlatform_TimedBonusActivateMessage();
			msg.id = bonusGroupName;
			RxTransactionServer.instance.SendMessage(msg);
		}

		private void BattlePetsCommand(Array @params)
		{
			// Every battlepets subcommand is gated on the battlePetsEnabled server tuning value
			// being greater than zero. When it is not, only the "not enabled" line is written and
			// the arguments are never looked at.
			if (RxServerVars.instance.GetServerVars().battlePetsEnabled > 0)
			{
				if (@params.length > 1)
				{
					// "list" needs a third token. Only "buildings" and "resources" produce output;
					// any other value, such as "pets", does nothing.
					if (@params[1] == "list" && @params.length > 2)
					{
						if (@params[2] == "buildings")
						{
							RxBuildingManager.instance.DebugListStateToConsole();
						}
						else if (@params[2] == "resources")
						{
							RxBuildingManager.instance.DebugListResourcesToConsole();
						}
					}
					else if (@params[1] == "collect" && @params.length > 2)
					{
						// The building is looked up by the instance id string as typed. An unknown
						// id returns null and the collect is skipped silently.
						RxBuilding building = RxBuildingManager.instance.GetBuildingWithId(@params[2]);
						if (building != null)
						{
							building.Collect();
						}
					}
                    else if (@params[1] == "upgrade" && @params.length > 2)
                    {
                        // "all" upgrades every building through the manager. Any other token is
                        // treated as a single building instance id.
                        if (@params[2] == "all")
                        {
                            RxBuildingManager.instance.DebugUpgradeAllBuildings();
                        }
                        else
                        {
                            RxBuilding building = RxBuildingManager.instance.GetBuildingWithId(@params[2]);
                            if (building != null)
                            {
                                building.Upgrade();
                            }
                        }
                    }
                    else if (@params[1] == "speedup" && @params.length > 2)
                    {
                        RxBuilding building = RxBuildingManager.instance.GetBuildingWithId(@params[2]);
                        if (building != null)
				        {
					        building.PurchaseSpeedUpBuildingUpgrade();
				        }
                    }
					else if (@params[1] == "resetallbuildings")
					{
						RxBuildingManager.instance.ResetAllBuildings();

						var msg = new game.messages.buildings.RxBuildings_ResetAllMessage();
						RxTransactionServer.instance.SendMessage(msg);

					}
					else if (@params[1] == "emptystorage")
					{
						var msg = new game.messages.buildings.RxBuildings_EmptyAllStorageCurrencies();
						RxTransactionServer.instance.SendMessage(msg);
					}
					else if (@params[1] == "showallbuildings")
					{
						RxMaster.ToggleShowAllRxBuildingActors();
					}
					else if (@params[1] == "setattacker")
					{
						// Needs the pet group and the slot. For example, "battlepets setattacker
						// groupA 2" sends petGroup groupA with slot 2. The slot token is cast to
						// int.
						if (@params.length > 3)
						{
							game.messages.petraiding.RxPetRaiding_AssignAttackerMessage msg = new game.messages.petraiding.RxPetRaiding_AssignAttackerMessage();
							msg.petGroup = @params[2];
							msg.slot = (int)@params[3];
							RxTransactionServer.instance.SendMessage(msg);
						}
					}
					else if (@params[1] == "setdefender")
					{
						if (@params.length > 3)
						{
							game.messages.petraiding.RxPetRaiding_AssignDefenderMessage msg = new game.messages.petraiding.RxPetRaiding_AssignDefenderMessage();
							msg.petGroup = @params[2];
							msg.slot = (int)@params[3];
							RxTransactionServer.instance.SendMessage(msg);
						}
					}
					else if (@params[1] == "resetraidcooldowns")
					{
						var msg = new game.messages.petraiding.RxPetRaiding_ResetCooldowns();
						RxTransactionServer.instance.SendMessage(msg);
					}
					else if (@params[1] == "test")
					{
						game.messages.petraiding.RxPetRaiding_DebugOnlyTest msg = new game.messages.petraiding.RxPetRaiding_DebugOnlyTest();
						RxTransactionServer.instance.SendMessage(msg);
					}
					else if (@params[1] == "pet")
					{
						// Each pet subcommand asks RxBattlePetsManager's matching Can* check
						// before calling Request* or DEBUG_*. On refusal, evo, fuse, upgradeskill
						// and summon write a "Can not" line, while addxp stays silent.
						if (@params.length > 2)
						{
							if (@params[2] == "addxp")
							{
								if (@params.length > 4)
								{
									if (RxBattlePetsManager.instance.CanAddXP(@params[3], @params[4]))
									{
										RxBattlePetsManager.instance.DEBUG_AddXP(@params[3], @params[4]);
									}
								}
							}
							else if (@params[2] == "addevo")
							{
								if (@params.length > 4)
								{
									// Unlike addxp, addevo applies the evolution resource without
									// asking a Can* check first.
									RxBattlePetsManager.instance.DEBUG_AddEvolutionResource(@params[3], @params[4]);
								}
							}
							else if (@params[2] == "request")
							{
								RxBattlePetsManager.instance.RequestPetsStateFromServer();
							}
							else if (@params[2] == "status")
							{
								RxBattlePetsManager.instance.DEBUG_PrintStatus();
							}
							else if (@params[2] == "evo")
							{
								if (@params.length > 3)
								{
									if (RxBattlePetsManager.instance.CanEvolve(@params[3]))
									{
										RxBattlePetsManager.instance.RequestEvolve(@params[3]);
									}
									else
									{
										Write("Can not evolve '" + @params[3] + "'\n");
									}
								}
							}
							else if (@params[2] == "fuse" || @params[2] == "fusion")
							{
								if (@params.length > 4)
								{
									if (RxBattlePetsManager.instance.CanFuse(@params[3], @params[4]))
									{
										RxBattlePetsManager.instance.RequestFuse(@params[3], @params[4]);
									}
									else
									{
										Write("Can not fuse '" + @params[3] +"' '" + @params[4] + "'\n");
									}
								}
							}
							else if (@params[2] == "upgradeskill")
							{
								// upgradeskill needs six tokens (battlepets pet upgradeskill a b
								// c). The three trailing tokens go unchanged to both
								// CanUpgradeSkill and RequestUpgradeSkill.
								if (@params.length > 5)
								{
									if (RxBattlePetsManager.instance.CanUpgradeSkill(@params[3], @params[4], @params[5]))
									{
										RxBattlePetsManager.instance.RequestUpgradeSkill(@params[3], @params[4], @params[5]);
									}
									else
									{
										Write("Can not upgrade skill '" + @params[3] +"' '" + @params[4] +"' " + @params[5] + "\n");
									}
								}
							}
							else if (@params[2] == "summon")
							{
								if (@params.length > 3)
								{
									if (RxBattlePetsManager.instance.CanSummon(@params[3]))
									{
										RxBattlePetsManager.instance.RequestSummon(@params[3]);
									}
									else
									{
										Write("Can not summon '" + @params[3] + "'\n");
									}
								}
							}
						}
					}
					else if (@params[1] == "resetpets")
					{
						// resetpets is the only branch here that checks the pets manager instance
						// for null before using it.
						if (RxBattlePetsManager.instance != null)
						{
							RxBattlePetsManager.instance.DEBUG_ClearAllPetState();
						}
					}
					else if (@params[1] == "enterpethub")
					{
						RxMaster.EnterPetHub();
					}
					else if (@params[1] == "exitpethub")
					{
						RxMaster.ExitPetHub();
					}
				}
				else
				{
					Write(battlePetsUsage);
				}
			}
			else
			{
				Write("Battle Pets is not enabled.  Turn it on in your uservar");
			} 
		}

		/// <summary>
		/// Kill, invincible and infinite mana all send one debug message each. They read no
		/// argument and write nothing back, leaving the effect entirely to the server.
		/// </summary>
		private void KillCharacterCommand(Array @params)
		{
			// Kill currently selected character
			var rxSimulation_DebugKillCharacter = new game.messages.simulation.RxSimulation_DebugKillCharacter();
			RxTransactionServer.instance.SendMessage(rxSimulation_DebugKillCharacter);
		}

		private void InvincibleCharacterCommand(Array @params)
		{
			// Prevent any damage to, or death of, the currently selected character
			var rxSimulation_DebugInvincibleCharacter = new game.messages.simulation.RxSimulation_DebugInvincibleCharacter();
			RxTransactionServer.instance.SendMessage(rxSimulation_DebugInvincibleCharacter);
		}

		private void InfiniteManaCommand(Array @params)
		{
			// Allow the currently selected character to have infinite mana
			var rxSimulation_DebugInfiniteMana = new game.messages.simulation.RxSimulation_DebugInfiniteMana();
			RxTransactionServer.instance.SendMessage(rxSimulation_DebugInfiniteMana);
		}

		private void ApprenticeQuestResetCommand(Array @params)
		{
			// Requires the bare command with no arguments. Any extra token prints the usage and
			// sends nothing.
			if (@params.length != 1)
			{
				Write(apprenticeQuestResetUsage);
				return;
			}

			// Apprentice task reset
			var rxSimulation_DebugResetApprenticeQuests = new game.messages.simulation.RxSimulation_DebugResetApprenticeQuests();
			RxTransactionServer.instance.SendMessage(rxSimulation_DebugResetApprenticeQuests);
        }

		private void DebugGrantPetCommand(Array @params)
		{
			// Exactly one argument is required, and it is sent unchanged as the message's petId.
			if (@params.length != 2)
			{
				Write(debugGrantPetUsage);
				return;
			}
			var rxSimulation_DebugGrantPet = new game.messages.simulation.RxSimulation_DebugGrantPet();
			rxSimulation_DebugGrantPet.petId = @params[1];
			RxTransactionServer.instance.SendMessage(rxSimulation_DebugGrantPet);
		}

		private void AwardApprenticeXPCommand(Array @params)
		{
			if (@params.length != 2)
			{
				Write(awardApprenticeXPUsage);
				return;
			}

			var rxSimulation_DebugAddApprenticeXP = new game.messages.simulation.RxSimulation_DebugAddApprenticeXP();
			// The XP amount is cast to int, so for example "awardapprenticexp 250" sends xpToAdd
			// 250.
			rxSimulation_DebugAddApprenticeXP.xpToAdd = (int)@params[1];

			RxTransactionServer.instance.SendMessage(rxSimulation_DebugAddApprenticeXP);
		}

		private void DebugTimeOffsetCommand(Array @params)
		{
			// The offset is applied on two sides. The server gets whole minutes, and RxDate gets
			// the same value in milliseconds for client-side time.
			if (@params.length < 2)
			{
				Write(debugtimeoffsetUsage);
				return;
			}

			var number = (double) @params[1];
			var rxSimulation_DebugTimeOffset = new game.messages.simulation.RxSimulation_DebugTimeOffset();
			// The int cast drops the fraction only for the server. For example, 1.5 sends 1
			// minute, while the local offset further down uses 1.5.
			rxSimulation_DebugTimeOffset.timeOffsetInMinutes = (int) number;
			RxTransactionServer.instance.SendMessage(rxSimulation_DebugTimeOffset);

			// Minutes to milliseconds: 1.5 * 60 * 1000 gives an offset of 90000 ms.
			RxDate.SetDebugTimeOffset(number * 60 * 1000);
			// The echoed date is read after the offset is set, so it already shows the shifted
			// time.
			Write("time offset is now: " + number + "min, current date is:" + RxDate.toString(RxDate.Now(true)));
		}

		/// <summary>
		/// Accepts the full or short name of each inventory, matched case-sensitively and exactly.
		/// Anything else returns kInventoryType_Invalid, which every caller here checks before use.
		/// </summary>
		private static int StringToInventoryType(string str)
		{
			switch (str)
			{
				case "general":
				case "gen":
					return RxInventoryType.kInventoryType_General;

				case "vault":
				case "vlt":
					return RxInventoryType.kInventoryType_Vault;

				case "knight":
				case "kni":
					return RxInventoryType.kInventoryType_Knight;

				case "archer":
				case "arc":
					return RxInventoryType.kInventoryType_Archer;

				case "wizard":
				case "wiz":
					return RxInventoryType.kInventoryType_Wizard;
			}
			return RxInventoryType.kInventoryType_Invalid;
		}

		/// <summary>
		/// Maps a filter name to its RxInventoryFilterType constant. Unknown names return kINVALID,
		/// and the "inv filter" branch passes that value on to the panel without checking it.
		/// </summary>
		private static int StringToInventoryFilterType(string str)
		{
			switch (str)
			{
				case "none":
					return RxInventoryFilterType.kTYPE_NONE;

				case "weapons":
					return RxInventoryFilterType.kTYPE_WEAPONS;

				case "armor":
					return RxInventoryFilterType.kTYPE_ARMOR;

				case "rings":
					return RxInventoryFilterType.kTYPE_RINGS;

				case "consumables":
					return RxInventoryFilterType.kTYPE_CONSUMABLES;

				case "quality":
					return RxInventoryFilterType.kTYPE_QUALITY;

				case "enchanting_socketing_main":
					return RxInventoryFilterType.kTYPE_ENCHANTING_SOCKETING_MAIN;

				case "enchanting_socketing_ingredient":
					return RxInventoryFilterType.kTYPE_ENCHANTING_SOCKETING_INGREDIENT;

				case "enchanting_fusion":
					return RxInventoryFilterType.kTYPE_ENCHANTING_FUSION;

				case "enchanting_retrofit":
					return RxInventoryFilterType.kTYPE_ENCHANTING_RETROFIT;

				case "main_equipment":
					return RxInventoryFilterType.kTYPE_MAIN_EQUIPMENT;

				case "main_clothing":
					return RxInventoryFilterType.kTYPE_MAIN_CLOTHING;

				case "main_dragonsoul":
					return RxInventoryFilterType.kTYPE_MAIN_DRAGONSOUL;

				case "main_consumables":
					return RxInventoryFilterType.kTYPE_MAIN_CONSUMABLES;

				case "main_enchanting":
					return RxInventoryFilterType.kTYPE_MAIN_ENCHANTING;

				case "main_other":
					return RxInventoryFilterType.kTYPE_MAIN_OTHER;

				case "new":
					return RxInventoryFilterType.kTYPE_NEW;
			}

			return RxInventoryFilterType.kINVALID;
		}

		private void InventoryCommand(Array @params)
		{
			// Starts true and is cleared by each branch once it accepts its arguments. A known
			// subcommand with too few tokens therefore falls through to the usage text, just like
			// an unknown one.
			bool printUsage = true;

			switch ((string)@params[1])
			{
				case "swap":
				{
					// Needs six tokens, for example "inv swap gen 0 vlt 3". Both type names must
					// map to a valid inventory, and the two index tokens are passed through
					// unchanged.
					if (@params.length >= 6)
					{
						int sourceType = StringToInventoryType(@params[2]);
						int destType = StringToInventoryType(@params[4]);
						if (sourceType != RxInventoryType.kInventoryType_Invalid && destType != RxInventoryType.kInventoryType_Invalid)
						{
							RxInventoryManager.SwapItems(sourceType, @params[3], destType, @params[5]);
							printUsage = false;
						}
					}
				}
				break;

				case "sort":
				{
					// With no type token, sort acts on the general inventory. An unrecognised type
					// prints the usage instead.
					int invType = (@params.length > 2) ? StringToInventoryType(@params[2]) : RxInventoryType.kInventoryType_General;
					if (invType != RxInventoryType.kInventoryType_Invalid)
					{
						RxInventoryManager.SortItems(invType);
						printUsage = false;
					}
				}
				break;

				case "sell":
				{
					if (@params.length >= 3)
					{
						printUsage = false;
						// Quantity defaults to 1. For example, "inv sell 4 3" asks to sell 3 of
						// the stack in general slot 4.
						SellItem((int)@params[2], (@params.length > 3) ? (int)@params[3] : 1);
					}
				}
				break;

				case "sellall":
				{
					printUsage = false;
					RxInventory inv = RxInventoryManager.GetLocalPlayerInventory(RxInventoryType.kInventoryType_General);
					if (inv != null)
					{
						// Walks every general slot index up to capacity and passes -1, which
						// SellItem treats as the whole stack. Empty slots are skipped inside
						// SellItem.
						for (uint i = 0u; i < inv.GetCapacity(); ++i)
						{
							SellItem((int)i, -1);
						}
					}
				}
				break;

				case "use":
				{
					if (@params.length >= 3)
					{
						printUsage = false;
						// The slot is read from the general inventory and handed to the local
						// hero's UseItem. Without a local hero nothing happens.
						RxItemRecord item = RxInventoryManager.GetLocalPlayerInventory(RxInventoryType.kInventoryType_General).GetItemAtIndex(@params[2]);
						RxHeroLocal hero = RxHeroLocal.FindPlayer();
						if (hero != null)
						{
							hero.UseItem(item);
						}
					}
				}
				break;

				case "clearnew":
				{
					if (@params.length >= 3)
					{
						printUsage = false;
						RxItemRecord item = RxInventoryManager.GetLocalPlayerInventory(RxInventoryType.kInventoryType_General).GetItemAtIndex(@params[2]);
						if (item != null)
						{
							item.ClearNewFlag();
						}
					}
				}
				break;

				case "spawnitem":
				{
					if (@params.length >= 3)
					{
						printUsage = false;
						// Same message as debuggrant, but with spawn set to 1 so the item is
						// dropped as a world item. The quantity is not capped and the item is not
						// marked for identification.
						game.messages.inventory.RxInventory_DebugGrantItem grantItem = new game.messages.inventory.RxInventory_DebugGrantItem();
						grantItem.item = @params[2];
						grantItem.quantity = (@params.length > 3) ? (int) @params[3] : 1;
						grantItem.spawn = 1;
						RxTransactionServer.instance.SendMessage(grantItem);
					}
				}
				break;

				case "debuggrant":
				{
					if (@params.length >= 3)
					{
						printUsage = false;
						game.messages.inventory.RxInventory_DebugGrantItem grantItem = new game.messages.inventory.RxInventory_DebugGrantItem();
						grantItem.item = @params[2];
						// A quantity above int.MaxValue is clamped before the int cast. For
						// example, 3000000000 becomes 2147483647, with a debug log line.
						uint quantity = (@params.length > 3) ? (uint) @params[3] : 1;
						if (int.MaxValue < quantity)
						{
							RxLog.Debug("truncate excess debuggrant quantity '" + quantity + "' to '" + int.MaxValue + "'");
							quantity = int.MaxValue;
						}
						grantItem.quantity = (int)quantity;
						// Identification is requested only when the fifth token is exactly
						// "identify". Any other fifth token sends 0.
						grantItem.identify = (@params.length > 4 && ((string)@params[4]) == "identify") ? 1u : 0u;
						RxTransactionServer.instance.SendMessage(grantItem);
					}
				}
				break;

				case "fill":
				{
					printUsage = false;
					RxInventory inv = RxInventoryManager.GetLocalPlayerInventory(RxInventoryType.kInventoryType_General);
					if (inv != null)
					{
						// numOpenSlots is a local counter that is never re-read from the
						// inventory. Each grant sent counts as one filled slot, and the loop stops
						// once that many grants have been sent.
						int numRows = RxGlobalAssets.s_itemCSV.rows;
						int numOpenSlots = inv.GetNumOpenSlots();
						while (numOpenSlots > 0)
						{
							// A random item CSV row is picked each pass. Rows that are not
							// equippable, or are NPC item types, are skipped without lowering the
							// counter, so only player equipment is granted, one identified item at
							// a time.
							int rowIndex = RxRandomNumber.GetRandomIntegerInRange(1, numRows);
							string type = RxGlobalAssets.s_itemCSV.GetColString("type", rowIndex);
							if (RxItemType.IsEquippable(type) && !RxItemType.IsNPCItemType(type))
							{
								game.messages.inventory.RxInventory_DebugGrantItem grantItem = new game.messages.inventory.RxInventory_DebugGrantItem();
								grantItem.item = RxGlobalAssets.s_itemCSV.GetColString("name", rowIndex);
								grantItem.quantity = 1;
								grantItem.identify = 1;
								RxTransactionServer.instance.SendMessage(grantItem);
								numOpenSlots--;
							}
						}
					}
				}
				break;

				case "list":
				{
					// The type defaults to general. The range defaults to the whole inventory,
					// from 0 to capacity - 1.
					int type = (@params.length > 2) ? StringToInventoryType(@params[2]) : RxInventoryType.kInventoryType_General;
					int startIndex = 0;
					int endIndex = 0;
					if (type != RxInventoryType.kInventoryType_Invalid)
					{
						printUsage = false;
						RxInventory inv = RxInventoryManager.GetLocalPlayerInventory(type);
						endIndex = inv.GetCapacity() - 1;
						if (@params.length > 3)
						{
							// The range token is split on "-". For example, "3-7" lists slots 3
							// through 7, while "5" alone sets startIndex 5 and leaves endIndex at
							// capacity - 1.
							Array rangeParams = _root.String.split((string)@params[3], "-");

							if (rangeParams.length > 0)
							{
								startIndex = (int)rangeParams.shift();
							}
							if (rangeParams.length > 0)
							{
								endIndex = (int)rangeParams.shift();
							}
						}
						Write("listing " + startIndex + "-" + endIndex + " slots of " + @params[2] + " inventory:\n");
						Write(GetInventoryString(inv, startIndex, endIndex, false));
						Write("done\n");
					}
				}
				break;

				case "collect":
				case "collectescrow":
				{
					// "collect" and "collectescrow" are aliases. The escrow type name goes through
					// RxInventoryManager.StringToEscrowType and the slot token is passed
					// unchanged.
					if (@params.length >= 4)
					{
						printUsage = false;
						RxInventoryManager.CollectEscrowSlot(RxInventoryManager.StringToEscrowType(@params[2]), @params[3]);
					}
				}
				break;

				case "hastenescrow":
				case "debugspeedup":
				{
					if (@params.length >= 4)
					{
						printUsage = false;
						game.messages.inventoryEscrow.RxInventoryEscrow_OperationRequest msg = new game.messages.inventoryEscrow.RxInventoryEscrow_OperationRequest();
						msg.escrowType = RxInventoryManager.StringToEscrowType(@params[2]);
						// The slot token is converted to int first and then to uint for the
						// message field.
						msg.slotIndex = (uint)(int)@params[3];
						msg.operation = (uint)game.inventoryEscrow.RxInventoryEscrowOperationType.kOperationType_DebugSpeedup;
						RxTransactionServer.instance.SendMessage(msg);
					}
				}
				break;

				case "buyspeedup":
				{
					if (@params.length >= 4)
					{
						printUsage = false;
						RxInventoryManager.AttemptSpeedUpPurchase(RxInventoryManager.StringToEscrowType(@params[2]), @params[3]);
					}
				}
				break;

				case "loadout":
				{
					if (@params.length >= 3)
					{
						printUsage = false;
						game.messages.inventory.RxInventory_DebugSetLoadout loadout = new game.messages.inventory.RxInventory_DebugSetLoadout();
						// Level-based loadouts are template names with "base" in front. For
						// example, "inv loadout 10" requests template "base10".
						loadout.templateLoadoutName = "base" + (string)@params[2];
						RxTransactionServer.instance.SendMessage(loadout);
					}
				}
				break;

				// namedloadout sends the template name exactly as typed, with no prefix.
				case "namedloadout":
				{
					if (@params.length >= 3)
					{
						printUsage = false;
						game.messages.inventory.RxInventory_DebugSetLoadout loadout = new game.messages.inventory.RxInventory_DebugSetLoadout();
						loadout.templateLoadoutName = (string)@params[2];
						RxTransactionServer.instance.SendMessage(loadout);
					}
				}
				break;

				case "displayloadout":
				{
					printUsage = false;
					DisplayCurrentLoadout();
				}
				break;

				case "creategrant":
				{
					if (@params.length > 2)
					{
						printUsage = false;
						game.messages.inventory.RxInventory_DebugCreatePlatformGrant grant = new game.messages.inventory.RxInventory_DebugCreatePlatformGrant();
						// Every token after "creategrant" is rejoined with single spaces. For
						// example, "inv creategrant a 1 b 2" sends items "a 1 b 2".
						grant.items = @params.slice(2).join(" ");
						RxTransactionServer.instance.SendMessage(grant);
					}
					else
					{
						printUsage = false;
						Write("invalid item parameters");
					}
				}
				break;

				case "filter":
				{
					if (2 < @params.length)
					{
						// inv filter [filtertype]
						int filterType = StringToInventoryFilterType(@params[2]);
						printUsage = false;
						RxInventoryPanel panel = null;
						// The filter reaches the inventory panel only if a dialog named
						// "inventory" is currently found. Otherwise only the echo line is written.
						if( (panel = Rx3DDialogManager.instance.GetDialogByName("inventory") as RxInventoryPanel) != null )
						{
							panel.DEBUG_Filter(filterType);
						}
						Write("filter inventory by '"+@params[2]+"'");
					}
				}
				break;

				case "fillvault":
				{
					// Fills empty vault slots from the general inventory in order. Occupied vault
					// slots are left alone.
					RxInventory generalInventory = RxInventoryManager.GetLocalPlayerInventory(RxInventoryType.kInventoryType_General);
					RxInventory vaultInventory = RxInventoryManager.GetLocalPlayerInventory(RxInventoryType.kInventoryType_Vault);

					int invIndex = 0;

					for (int i = 0; i < vaultInventory.GetCapacity(); ++i)
					{
						RxItemRecord item = vaultInventory.GetItemAtIndex(i);
						if (item == null)
						{
							// invIndex moves forward once per empty vault slot whether or not the
							// general slot held an item. So with general slots [A, empty, B] and
							// three empty vault slots, A and B are moved and the second vault slot
							// stays empty.
							item = generalInventory.GetItemAtIndex(invIndex++);
							if (item != null)
							{
								RxInventoryManager.SwapItems(RxInventoryType.kInventoryType_General, (invIndex - 1), RxInventoryType.kInventoryType_Vault, i);
							}
						}
					}
				}
				break;
			}

			if (printUsage)
			{
				Write(inventoryUsage);
			}
		}

		/// <summary>
		/// Builds one comma-separated line describing the local character and writes it to the
		/// console. The line holds a header with level and fixed numbers, weapon columns, equipment
		/// slot columns, clothing columns, the quoted general inventory, and then the skill ranks
		/// in knight, archer, wizard order. Columns are purely positional, so adding, removing or
		/// moving any append shifts every later column.
		/// </summary>
		private void DisplayCurrentLoadout()
		{
			RxItemRecord item = null;

			String loadoutMessage = String.Empty;

			loadoutMessage += "sampleName,0,";

			var tempHero = RxHeroLocal.FindPlayer();

			if (tempHero != null)
			{
				int heroLevel = (int) tempHero.GetLevel();
				// The level column is followed by fixed literal values, which are written the same
				// for every character.
				loadoutMessage += heroLevel + ",0,16,8,";

				loadoutMessage += (10000) + "," + (100000) + ",";


				RxEquipmentInventory equipmentInventory = tempHero.GetEquipmentInventory();

				// Equipment index 1 is read as the first hand and index 0 as the second. Each
				// class's pair of weapon columns is always emitted but filled only on a type
				// match, so a sword and shield fill the knight pair and leave the archer and
				// wizard pairs empty.
				RxItemRecord weaponHandOne = equipmentInventory.GetItemAtIndex(1);
				string weaponHandOneType = (weaponHandOne != null) ? RxGlobalAssets.s_itemCSV.GetMappedString("type", weaponHandOne.GetBaseDefinition()) : null;

				RxItemRecord weaponHandTwo = equipmentInventory.GetItemAtIndex(0);
				string weaponHandTwoType = (weaponHandTwo != null) ? RxGlobalAssets.s_itemCSV.GetMappedString("type", weaponHandTwo.GetBaseDefinition()) : null;

				//knight -- sword, shield
				if (weaponHandOne != null && weaponHandOneType == "sword")
				{
					loadoutMessage += weaponHandOne.GetBaseDefinition();
				}
				loadoutMessage += ",";

				if (weaponHandTwo != null && weaponHandTwoType == "shield")
				{
					loadoutMessage += weaponHandTwo.GetBaseDefinition();
				}
				loadoutMessage += ",";

				//arch -- bow, quiver
				if (weaponHandOne != null && weaponHandOneType == "bow")
				{
					loadoutMessage += weaponHandOne.GetBaseDefinition();
				}
				loadoutMessage += ",";

				if (weaponHandTwo != null && weaponHandTwoType == "quiver")
				{
					loadoutMessage += weaponHandTwo.GetBaseDefinition();
				}
				loadoutMessage += ",";

				//wizard -- staff, wand
				if (weaponHandOne != null && weaponHandOneType == "staff")
				{
					loadoutMessage += weaponHandOne.GetBaseDefinition();
				}
				loadoutMessage += ",";

				if (weaponHandTwo != null && weaponHandTwoType == "wand")
				{
					loadoutMessage += weaponHandTwo.GetBaseDefinition();
				}
				loadoutMessage += ",";

				// Each call appends the base definition in one equipment slot index, or an empty
				// string for an empty slot, followed by a comma.
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 2u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 7u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 8u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 5u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 11u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 12u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 28u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 29u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 30u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 26u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 21u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 24u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 25u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 4u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 6u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 9u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 3u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 13u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 15u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 16u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 17u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 18u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 19u);
				loadoutMessage += ",";
				loadoutMessage += DebugLoadoutDisplayHelper(tempHero, 20u);
				loadoutMessage += ",";

				// The clothing columns follow the same rule: six columns are always written, and
				// each is filled only when the slot's mapped type equals that column's clothing
				// type.
				RxItemRecord weaponHandOneClothing = equipmentInventory.GetItemAtIndex(22);
				string weaponHandOneClothingType = (weaponHandOneClothing != null) ? RxGlobalAssets.s_itemCSV.GetMappedString("type", weaponHandOneClothing.GetBaseDefinition()) : null;

				RxItemRecord weaponHandTwoClothing = equipmentInventory.GetItemAtIndex(0);
				string weaponHandTwoClothingType = (weaponHandTwoClothing != null) ? RxGlobalAssets.s_itemCSV.GetMappedString("type", weaponHandTwoClothing.GetBaseDefinition()) : null;

				if (weaponHandOneClothing != null && weaponHandOneClothingType == "clothing_bow")
				{
					loadoutMessage += weaponHandOneClothing.GetBaseDefinition();
				}
				loadoutMessage += ",";

				if (weaponHandOneClothing != null && weaponHandOneClothingType == "clothing_staff")
				{
					loadoutMessage += weaponHandOneClothing.GetBaseDefinition();
				}
				loadoutMessage += ",";

				if (weaponHandOneClothing != null && weaponHandOneClothingType == "clothing_sword")
				{
					loadoutMessage += weaponHandOneClothing.GetBaseDefinition();
				}
				loadoutMessage += ",";

				if (weaponHandTwoClothing != null && weaponHandTwoClothingType == "clothing_quiver")
				{
					loadoutMessage += weaponHandTwoClothing.GetBaseDefinition();
				}
				loadoutMessage += ",";

				if (weaponHandTwoClothing != null && weaponHandTwoClothingType == "clothing_shield")
				{
					loadoutMessage += weaponHandTwoClothing.GetBaseDefinition();
				}
				loadoutMessage += ",";

				if (weaponHandTwoClothing != null && weaponHandTwoClothingType == "clothing_wand")
				{
					loadoutMessage += weaponHandTwoClothing.GetBaseDefinition();
				}
				loadoutMessage += ",";
			}
			else
			{
				// With no local hero, a fixed placeholder header followed by empty columns is
				// used, so the inventory and skill sections still start after the header.
				loadoutMessage += "changeme,0,1,10000,100000,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,";
			}
			// The general inventory list is wrapped in double quotes because its entries are
			// themselves separated by commas.
			loadoutMessage += "\"";

			bool first = true;
			for (int i = 0; i < RxInventoryManager.GetLocalPlayerInventory(RxInventoryType.kInventoryType_General).GetCapacity(); ++i)
			{
				item = RxInventoryManager.GetLocalPlayerInventory(RxInventoryType.kInventoryType_General).GetItemAtIndex(i);

				if (item != null)
				{
					if (!first)
					{
						loadoutMessage += ",";
					}
					// Each entry is written as the base definition, a space and the quantity. For
					// example, two items give "sword_a 1,potion 5", with commas only between
					// entries.
					loadoutMessage += item.GetBaseDefinition() + " " + item.GetQuantity();

					first = false;
				}
			}

			loadoutMessage += "\",";
		
			// Every skill column comes from the same GetSkillRank call with three true flags. Only
			// the final wizard entry has no trailing comma.
			RxAbilitiesForPlayer abilities = RxHeroLocal.GetAbilities();

			//knight abilities
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityMortalStrike"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilitySweepingStrike"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityCharge"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityShieldThrow"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilitySwordPlant"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityShieldSpikes"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityWhirlwind"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityProtect"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityBerserk"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityHolyShield"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityBattleCry"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityLayOnHands"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityDualWield"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityHolyForm"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityStamina"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityBurn"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityRegeneration"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityParry"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityFocus_knight"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityInsight_knight"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityExploit_knight"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityDodge_knight"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilitySpirit_knight"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityHaste_knight"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityFortify"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityDrain_knight"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityInspiration_knight"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityQuickness_knight"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityDefend"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityStrokeOfGenius_knight"), true, true, true) + ",";

			//archer abilities
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityVolley"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilitySpreadShot"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityIceArrow"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityDecoy"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityFlameArrow"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityShock"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityFireStorm"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilitySmokescreen"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityPierce"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilitySniper"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityMarkOfDeath"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityPoisonArrows"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityFalcon"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityTurret"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityStamina_archer"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityBurn_archer"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityRegeneration_archer"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityParry_archer"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityFocus"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityInsight_archer"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityExploit"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityDodge"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilitySpirit_archer"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityHaste"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityFortify_archer"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityDrain"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityInspiration_archer"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityQuickness"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityDefend_archer"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityStrokeOfGenius_archer"), true, true, true) + ",";

			//wizard abilities
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityFireball"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityFreeze"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityIncinerate"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityIceArmor"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityFireDrake"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityChainLightning"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityBlizzard"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityPolymorph"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityProtectionBubble"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityTeleport"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityHealingFountain"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityDeathRay"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityMimic"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityArchmage"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityStamina_wizard"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityBurn_wizard"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityRegeneration_wizard"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityParry_wizard"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityFocus_wizard"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityInsight"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityExploit_wizard"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityDodge_wizard"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilitySpirit"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityHaste_wizard"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityFortify_wizard"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityDrain_wizard"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityInspiration"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityQuickness_wizard"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityDefend_wizard"), true, true, true) + ",";
			loadoutMessage += abilities.GetSkillRank(RxAbilities.SkillNameToId("abilityStrokeOfGenius"), true, true, true);

			Write(loadoutMessage);
		}

		/// <summary>
		/// Returns the base definition of the item at the given equipment slot index, or an empty
		/// string when that slot is empty.
		/// </summary>
		private string DebugLoadoutDisplayHelper(RxHeroLocal tempHero, uint itemLocation)
		{
			RxEquipmentInventory equipmentInventory = tempHero.GetEquipmentInventory();

			RxItemRecord item = equipmentInventory.GetItemAtIndex((int)itemLocation);
			string ret = string.Empty;
			if (item != null)
			{
				ret = item.GetBaseDefinition();
			}
			return ret;
		}

		/// <summary>
		/// Sells from a general inventory slot. A null slot is ignored, and quantity -1 means the
		/// whole stack, so a stack of 7 sells 7. The item is marked dirty only when
		/// RequestItemOperation reports that the request was accepted.
		/// </summary>
		private void SellItem(int index, int quantity)
		{
			RxItemRecord item = RxInventoryManager.GetLocalPlayerInventory(RxInventoryType.kInventoryType_General).GetItemAtIndex(index);
			if (item != null)
			{
				if (quantity == -1)
				{
					quantity = (int)item.GetQuantity();
				}

				if (RxInventoryManager.RequestItemOperation(item, RxInventoryOperationType.kITEM_OP_SELL, null, (uint)quantity))
				{
					item.SetDirty(true);
				}
			}
		}

		/// <summary>
		/// Writes one line per index from startIndex to endIndex inclusive. A present item gives
		/// "i: base" plus " - new!" when flagged new, an empty slot gives "i: ", and an index
		/// outside capacity gives "i: out of range". skipEmpty drops the empty and out-of-range
		/// lines.
		/// </summary>
		private string GetInventoryString(RxInventory inv, int startIndex, int endIndex, bool skipEmpty)
		{
			string itemText = string.Empty;
			for (int i = startIndex; i <= endIndex; ++i)
			{
				var item = inv.GetItemAtIndex(i);
				if (item == null && skipEmpty == true)
				{
					continue;
				}

				string text = string.Empty;
				if (item != null)
				{
					text = item.GetBaseDefinition();
					if (item.IsNew())
					{
						text += " - new!";
					}
				}
				else if (i < 0 || i >= inv.GetCapacity())
				{
					text = "out of range";
				}
				itemText += i + ": " + text + "\n";
			}
			return itemText;
		}

		private void ResetMapCommand(Array @params)
		{

			string mapName;
			// The map comes from the first argument, or else the current map name, or else a fixed
			// default map when no map is set. It must exist as a row in the levels CSV before any
			// change is requested.
			if (@params.length > 1)
			{
				mapName = @params[1];
			}
			else
			{
				mapName = RxMaster.GetMapName();
				if (mapName == null)
				{
					//Use default map if we don't have one set
					mapName = "b01m001";
				}
			}
			
			if (RxGlobalAssets.s_levelsCSV.RowExists(mapName)) 
			{
				// "force" as the third token calls SetNextMap directly. Without it,
				// RequestMapChange is used, which goes through the party voting logic described in
				// the usage text.
				if (@params.length > 2 && @params[2] == "force")
				{
					RxSimulation.SetNextMap(mapName);
				}
				else
				{
					RxSimulation.RequestMapChange(mapName);
				}
			}
			else
			{
				Write("ERROR: Map name '" + mapName + "' not recognized.  Make sure the name is added to levels.csv.\n");
			}
		}

        /// <summary>
        /// Rebuilds guildUsage as a header, one tab-indented line per entry of guildCommands, and a
        /// closing tag.
        /// </summary>
        private void GuildCreateUsage()
        {
            guildUsage = "guild <Options>:\n";
            foreach (String command in guildCommands)
            {
                guildUsage += "\t" + command + "\n";
            }
            guildUsage += "</Options>\n";
        }

        private void GuildCommand(Array @params)
        {
            // With no subcommand, s becomes an empty string, which falls to the default branch and
            // writes guildUsage.
            string s = (@params.length > 1 ? (string)@params[1] : "");
            switch (s)
            {
                case GUILD_CREATE:
                    GuildCreate(@params);
                    break;
                case GUILD_LEAVE:
                    GuildLeave(@params);
                    break;
                case GUILD_INFO:
                    GuildInfo(@params);
                    break;
                case GUILD_UPDATE:
                    GuildUpdate(@params);
                    break;
                case GUILD_MEMBERS:
                    GuildMembers(@params);
                    break;
                case GUILD_INVITES:
                    GuildInvites(@params);
                    break;
                case GUILD_RECOMMENDATIONS:
                    GuildRecommend(@params);
                    break;
                case GUILD_CONTRIBUTION:
                    GuildContribute(@params);
                    break;
                case GUILD_SKILL:
                    GuildSkillsReset(@params);
                    break;
                case GUILD_RAID:
                    GuildRaidCommands(@params);
                    break;
                default:
                    Write(guildUsage);
                    break;
            }
        }

		private void GuildCreate(Array @params)
		{
			// Needs exactly seven tokens: guild create name motd motto icon permission. Anything
			// else prints the expected form along with the permission names.
			if (@params.length != 7)
			{
				Write("guild create <name> <motd> <motto> <icon idx> <permissions{" + RxGuildManager.s_invitePermissionNames.join(", ") + "}>\n");
			}
			else
			{
				// The permission is matched by exact string position in s_invitePermissionNames,
				// with no case change, and that index is sent as the permission value.
				int perms = RxGuildManager.s_invitePermissionNames.indexOf((string)@params[6], 0);
				if (perms < 0)
				{
					Write("Invalid permission specified.  Options: " + RxGuildManager.s_invitePermissionNames.join(", ") + "\n");
				}
				else
				{
					// The icon token is parsed with parseInt at radix 0, which uses the default
					// base, so "3" gives 3. Tokens 4 and 3 are passed to CreateGuild in that
					// order.
					RxGuildManager.instance.CreateGuild((string)@params[2], (string)@params[4], (string)@params[3], (int)_root.parseInt_fn.parseInt((string)@params[5], 0u), (uint)perms);
				}
			}
		}

		private void GuildLeave(Array @params)
		{
			if (@params.length != 2)
			{
				Write("guild leave");
			}
			else
			{
				RxGuildManager.instance.LeaveGuild();
			}
		}

		private void GuildInfo(Array @params)
		{
			if (@params.length != 2)
			{
				Write("guild info");
			}
			else
			{
				// Requests guild info and then asks the guild manager to print it when the
				// response arrives. Nothing is written to the console at this point.
				RxGuildManager.instance.InfoGuild();
				RxGuildManager.instance.RequestPrintOnInfoResponse();
			}
		}

		private void GuildUpdate(Array @params)
		{
			if (@params.length != 4)
			{
				Write("guild update <field:motto|motd|icon|invitePermissions> <value>\n");
			}
			else
			{
				switch ((string)@params[2])
				{
				case "motto":
					RxGuildManager.instance.UpdateMottoRequest(@params[3]);
					break;
				case "motd":
					RxGuildManager.instance.UpdateMotdRequest(@params[3]);
					break;
				case "icon":
					// The icon token is a list index, which the guild manager translates into an
					// emblem before the update request is sent.
					RxGuildManager.instance.UpdateEmblemRequest(RxGuildManager.instance.TranslateListIdxToIcon((int)_root.parseInt_fn.parseInt((string)@params[3], 0u)));
					break;
				case "invitePermissions":
					string permStr = (string)@params[3];
					// The value is upper-cased before the lookup, so only upper-case entries in
					// the permission name list can ever match.
					permStr = _root.String.toUpperCase(permStr);
					int perms = RxGuildManager.s_invitePermissionNames.indexOf(permStr, 0);
					if (perms < 0)
					{
						Write("Unrecognized Invite Permission.  Try: " + RxGuildManager.s_invitePermissionNames.join(", "));
					}
					else
					{
						RxGuildManager.instance.UpdateIsClosedRequest((uint)perms);
					}
					break;
				default:
					Write("Unrecognized update field: " + @params[2]);
					break;
				}
			}
		}

		private void GuildMembers(Array @params)
		{
			if (@params.length != 2)
			{
				Write("guild members");
			}
			else
			{
				RxGuildManager.instance.MemberRequest();
			}
		}

		private void GuildInvites(Array @params)
		{
			if (@params.length != 2)
			{
				Write("guild invites");
			}
			else
			{
				RxGuildInviteManager.instance.RequestServerUpdate();
			}
		}

		private void GuildRecommend(Array @params)
		{
			if (@params.length != 2)
			{
				Write("guild recommendations");
			}
			else
			{
				// The recommendations arrive in a callback and are logged through RxLog.Info as
				// one "; "-separated line, not written to the console.
				RxGuildManager.instance.RequestGuildRecommendations((game.messages.guild.RxGuild_RecommendationResponse message) =>
				{
					string recs = "recommendations: ";
					foreach (string rec in message.results)
					{
						recs += rec + "; ";
					}
					RxLog.Info(recs);
				});
			}
		}

		private void GuildContribute(Array @params)
		{
			if (@params.length != 3)
			{
				Write("guild contribute <offer_id>");
			}
			else
			{
				// PurchaseGuildContribution keeps no callback: the response is listened for here, as promote buynext's.
				RxTransactionServer.instance.AddListener(38281, OnGuildContributeResponse);
				RxGuildManager.instance.PurchaseGuildContribution((string)@params[2]);
			}
		}

		/// <summary>
		/// Removes itself with the same message id used to register, so each contribute command
		/// gets at most one logged response. The result goes to RxLog, not the console.
		/// </summary>
		private void OnGuildContributeResponse(game.messages.guild.RxGuild_ContributionResponse msg)
		{
			RxTransactionServer.instance.RemoveListener(38281, OnGuildContributeResponse);
			RxLog.Info("contribute response: " + msg.result);
		}

		private void GuildSkillsReset(Array @params)
		{
			// Only "guild skill <id> reset" is accepted. The skill id and the word "reset" are
			// sent together as one string, so "guild skill s1 reset" sends skill "s1 reset".
			if (@params.length != 4 || ((string)@params[3]) != "reset")
			{
                Write("guild skill <skill_id> reset");
			}
			else
			{
				var msg = new game.messages.abilities.RxAbilities_BuyNextGuildSkillRankRequest();
				msg.skill = (string)@params[2] + " reset";
				RxTransactionServer.instance.SendMessage(msg);
			}
		}

		private void GuildRaidCommands(Array @params)
		{
            // Each raid subcommand checks an exact token count of its own. A raid subcommand not
            // listed here writes nothing at all.
            string cmd = (string)@params[2];
            switch (cmd)
            {
                case "options":
                    if (@params.length != 3)
                    {
                        Write("guild raid options");
                    }
                    else
                    {
                        var msg = new game.messages.guild.RxGuild_RaidOptionsRequest();
                        RxTransactionServer.instance.SendMessage(msg);
                    }
                    break;
                case "state":
                    if (@params.length != 3)
                    {
                        Write("guild raid state");
                    }
                    else
                    {
                        var msg = new game.messages.guild.RxGuild_RaidStateRequest();
                        RxTransactionServer.instance.SendMessage(msg);
                    }
                    break;
                case "activate":
                    if (@params.length != 4)
                    {
                        Write("guild raid activate <raid_id>");
                    }
                    else
                    {
                        var msg = new game.messages.guild.RxGuild_DEBUG_ForceActivateRaidMessage();
						// The raid id token is sent unchanged. The server decides whether it names
						// a real raid.
						msg.raidId = (string)@params[3];
                        RxTransactionServer.instance.SendMessage(msg);
                    }
                    break;
                case "play":
                    if (@params.length != 3)
                    {
                        Write("guild raid play");
                    }
                    else
                    {
                        var msg = new game.messages.guild.RxGuild_PlayRaidRequest();
                        RxTransactionServer.instance.SendMessage(msg);
                    }
                    break;
                case "currency":
                    if (@params.length != 4)
                    {
                        Write("guild raid currency <amount>");
                    }
                    else
                    {
                        var msg = new game.messages.guild.RxGuild_DEBUG_SetRaidCurrencyMessage();
						msg.amount = (int)@params[3];
                        RxTransactionServer.instance.SendMessage(msg);
                    }
                    break;
                case "dmg":
                    if (@params.length != 4)
                    {
                        Write("guild raid dmg <amount>");
                    }
                    else
                    {
                        var msg = new game.messages.guild.RxGuild_DEBUG_AddRaidDamageMessage();
						msg.amount = (int)@params[3];
                        RxTransactionServer.instance.SendMessage(msg);
                    }
                    break;
				case "reset":
					if (@params.length != 3)
					{
						Write("guild raid reset");
					}
					else
					{
						var msg = new game.messages.guild.RxGuild_DEBUG_ResetRaidStateMessage();
						RxTransactionServer.instance.SendMessage(msg);
					}
					break;
				case "addreward":
					if (@params.length != 5)
					{
						Write("guild raid addreward <raid_id> <place>");
					}
					else
					{
						var msg = new game.messages.guild.RxGuild_DEBUG_AddRaidRewardMessage();
						msg.raidId = (string)@params[3];
						// The place token is cast to int along with the raid id from the previous
						// token.
						msg.place = (int)@params[4];
						RxTransactionServer.instance.SendMessage(msg);
					}
					break;
			}
		}

		private void SetPlayerLevelCommand(Array @params)
		{
			// Exactly one argument, cast to uint, is sent as the new player level.
			if (@params.length != 2)
			{
				Write(setPlayerLevelUsage);
				return;
			}

			var msg = new game.messages.simulation.RxSimulation_DebugSetPlayerLevel();
			msg.level = (uint)@params[1];
			RxTransactionServer.instance.SendMessage(msg);
		}

		private void AddPlayerExperienceCommand(Array @params)
		{
			if (@params.length != 2)
			{
				Write(addPlayerExperienceUsage);
				return;
			}

			var msg = new game.messages.simulation.RxSimulation_DebugAddExperience();
			// The experience amount is cast to int before sending, so only whole amounts are
			// added.
			msg.experienceToAdd = (int)@params[1];
			RxTransactionServer.instance.SendMessage(msg);
		}

		private void Promote(Array @params)
		{
			// Only the switch value is lower-cased. A numeric argument is still read from the
			// original token when the message is built.
			string param = (@params.length >= 2) ? @params[1].toLowerCase() : String.Empty;
			switch (param)
			{
			case "buynext":
				// The listener is added before the request goes out, so even an immediate reply
				// reaches OnBuyNextPromotionResponse.
				RxTransactionServer.instance.AddListener(game.networkMessageTypes.RxNetworkMessageTypes.kSimulation_BuyNextPromotionResponse, OnBuyNextPromotionResponse);
				RxTransactionServer.instance.SendMessage(new game.messages.simulation.RxSimulation_BuyNextPromotion ());
				break;

			default:
				// An empty or non-numeric argument prints the usage. For example, "promote abc"
				// gives NaN and prints the usage, while "promote 3" sends promotions 3.
				if (_root.String.get_length(param) == 0 || _root.isNaN_fn.isNaN(_root.Number_fn.Number(param)))
				{
					Write(promoteUsage);
				}
				else
				{
					var msg = new game.messages.simulation.RxSimulation_DebugSetPromotions();
					msg.promotions = (uint)@params[1];
					RxTransactionServer.instance.SendMessage(msg);
				}
				break;
			}
		}

		private void OnBuyNextPromotionResponse(game.messages.simulation.RxSimulation_BuyNextPromotionResponse msg)
		{
			// Unregisters first, which makes the listener one-shot. A failureFlags value of 0
			// means success; any other value is printed raw.
			RxTransactionServer.instance.RemoveListener(game.networkMessageTypes.RxNetworkMessageTypes.kSimulation_BuyNextPromotionResponse, OnBuyNextPromotionResponse);
			if (msg.failureFlags == 0)
			{
				Write("promotion succeeded! new promotion level is " + msg.newPromotionLevel);
			}
			else
			{
				Write("promotion failed: " + msg.failureFlags);
			}
		}

		private void ResetAnnounceCommand (Array @params)
		{
			// Resets the record of panel views already shown through RxUI. No argument is read.
			game.ui.core.RxUI.ResetShowPanelViews ();
		}
		
		private void ResetWingCommand(Array @params)
		{
			// Sends the wing reset request with no arguments and writes nothing back.
			var msg = new game.messages.simulation.RxSimulation_DebugResetWings();
			RxTransactionServer.instance.SendMessage(msg);
		}

		private void SetWingLevelCommand(Array @params)
		{
			if (@params.length != 4)
			{
				Write(setWingLevelUsage);
				return;
			}

			// The three tokens are cast to uint and assigned, in order, to the milestone, power
			// and appearance fields.
			var msg = new game.messages.simulation.RxSimulation_DebugSetWingLevel();
			msg.wingMilestoneLevel = (uint)@params[1];
			msg.wingPowerLevel = (uint)@params[2];
			msg.wingApperanceLevel = (uint)@params[3];
			RxTransactionServer.instance.SendMessage(msg);
		}

		private void ClassCommand(Array @params)
		{
			// "class switch <class>": the class is named as its equipment inventory is (kni, arc, wiz or the whole word),
			// and the local hero switches to it.
			int inventoryType = (@params.length == 3 && @params[1] == "switch") ? StringToInventoryType(@params[2]) : RxInventoryType.kInventoryType_Invalid;
			var hero = RxHeroLocal.FindPlayer();
			if (hero == null || inventoryType == RxInventoryType.kInventoryType_Invalid || inventoryType == RxInventoryType.kInventoryType_General || inventoryType == RxInventoryType.kInventoryType_Vault)
			{
				Write(classUsage);
				return;
			}
			// By this point only the knight, archer and wizard inventory types remain. Knight and
			// archer map to their constants, and anything else is therefore wizard.
			uint playerClass = inventoryType == RxInventoryType.kInventoryType_Knight ? RxGlobalConsts.KNIGHT_CLASS
				: inventoryType == RxInventoryType.kInventoryType_Archer ? RxGlobalConsts.ARCHER_CLASS : RxGlobalConsts.WIZARD_CLASS;
			hero.SwitchToClass(playerClass);
		}

		
		private void QuestCommand(Array @params)
		{
			bool printUsage = false;
			if (@params.length >= 2)
			{
				// The subcommand is lower-cased, so "completeAll" from the usage text matches the
				// "completeall" case.
				switch ((string)@params[1].toLowerCase())
				{
					case "status":
						RxQuestManager.Debug_PrintQuestStates();
						break;

					case "inc":
						if (@params.length >= 3)
						{
							// The amount starts at -1 and any value of 0 or less becomes 1. So
							// "quest inc q1" and "quest inc q1 0" both add 1, while "quest inc q1
							// 5" adds 5.
							int amount = -1;
							if (@params.length >= 4)
							{
								amount = (int)@params[3];
							}

							if (amount <= 0)
							{
								amount = 1;
							}

							RxQuestManager.Debug_IncrementQuestProgress(@params[2], amount);
						}
						else
						{
							printUsage = true;
						}
						break;

					case "complete":
						// "complete" without a quest id does nothing and prints no usage.
						if (@params.length >= 3)
						{
							RxQuestManager.Debug_CompleteQuest(@params[2]);
						}
						break;

					case "completeall":
						RxQuestManager.Debug_CompleteAllActiveQuests();
						break;

					default:
						printUsage = true;
						break;
				}
			}
			else
			{
				printUsage = true;
			}

			if (printUsage)
			{
				Write(questUsage);
			}
		}

		private void SpecialEventCommand(Array @params)
		{
			bool printUsage = true;
			if (@params.length >= 2)
			{
				switch ((string)@params[1].toLowerCase())
				{
				case "list":
					string listStr = "-- Active Events --\n";
					var events = RxSpecialEventsManager.instance.GetActiveEvents();
					if (events == null || events.length == 0)
					{
						listStr += "No events active.\n";
					}
					else
					{
						// The active event list is sorted before listing, so the output order does
						// not depend on the order the manager returns.
						events.sort();
						for (int i = 0; i < events.length; ++i)
						{
							listStr += events[i] + "\n";
						}
					}
					Write(listStr);
					printUsage = false;
					break;
				}
			}

			if (printUsage)
			{
				Write(specialEventUsage);
			}
		}

		private void MissionCommand(Array @params)
		{
			string text;
			bool printUsage = true;
			// The operation message is built inside the switch and sent once after it. Branches
			// that only print, or that defer like "play", leave it null.
			RxMission_OperationRequest missionOperationMessage = null;
			if (@params.length >= 2)
			{
				switch ((string)@params[1].toLowerCase())
				{
				case "status":
				{
					text = "-- Current Mission Status --\n";
					string missionFilter = (@params.length > 2) ? @params[2] : null;
					for (int i=0; i<RxMissionManager.instance.GetNumSlots(); ++i)
					{
						// A filter other than "complete" skips slots based on the mission type
						// looked up from the slot's mission id. "complete" filters nothing and
						// lists every slot.
						if (missionFilter != null && missionFilter != "complete")
						{
							string missionType = RxMissionManager.instance.GetMissionType(RxMissionManager.instance.GetSlotMissionId(i));
							if (missionType != missionFilter || (missionFilter == "main" && missionType != null))
							{
								continue;
							}
						}
						text += " " + RxMissionManager.instance.GetDebugTextForSlot(i) + "\n";
					}

					// The "complete" filter also appends the ids of completed missions, taken as
					// the keys of the object GetCompletedMissions returns.
					if (@params.length > 2 && @params[2] == "complete")
					{
						text += "\n\n-- Completed Missions --\n";
						object completedMissionIds = RxMissionManager.instance.GetCompletedMissions();
						System.Collections.IEnumerator missionIds = PlayScript.Dynamic.GetKeyEnumerator(completedMissionIds);
						while (missionIds.MoveNext())
						{
							text += Convert.ToString(missionIds.Current) + "\n";
						}
					}

					Write(text);
					printUsage = false;
				}
				break;
				
				case "setviewed":
				case "accept":
				case "activatebounty":
				case "advance":
				case "complete":
					// Five operation names share one path. The inner switch picks the operation
					// code, and the slot is the third token cast to int, for example "mission
					// complete 2" sends OP_COMPLETE for slot 2.
					if (@params.length >= 3)
					{
						missionOperationMessage = new RxMission_OperationRequest ();
						switch ((string)@params[1].toLowerCase())
						{
							case "accept": missionOperationMessage.operation = (uint)RxMission_OperationRequest.OP_ACCEPT; break;
							case "setviewed": missionOperationMessage.operation = (uint)RxMission_OperationRequest.OP_MARK_VIEWED; break;
							case "advance": missionOperationMessage.operation = (uint)RxMission_OperationRequest.OP_DEBUG_ADVANCE; break;
							case "complete": missionOperationMessage.operation = (uint)RxMission_OperationRequest.OP_COMPLETE; break;
							case "activatebounty": missionOperationMessage.operation = (uint)RxMission_OperationRequest.OP_ACTIVATE_BOUNTY; break;
							default : missionOperationMessage.operation = (uint)RxMission_OperationRequest.OP_NONE; break;
						}
						missionOperationMessage.slot = (int)@params[2];
						printUsage = false;
					}
					break;
				case "advanceto":
					if (@params.length >= 3)
					{
						// Active missions are cleared locally before the advance-to request is
						// sent, with slot 0 and the target mission id.
						RxMissionManager.instance.DebugClearActiveMissions();
						missionOperationMessage = new RxMission_OperationRequest();
						missionOperationMessage.operation = (uint)RxMission_OperationRequest.OP_DEBUG_ADVANCE_TO;
						missionOperationMessage.slot = 0;
						missionOperationMessage.missionId = (string) @params[2];
						printUsage = false;
					}
					break;

				case "vendor":
					if (@params.length >= 3)
					{
						// The vendor's unlock mission is read from the vendors CSV, first from the
						// unlockMissionComplete column and then from unlockMissionNew. An empty
						// result sends nothing and prints the usage.
						string missionId = RxGlobalAssets.s_vendorsCSV.GetMappedString("unlockMissionComplete", (string)@params[2]);
						if (missionId == null)
						{
							missionId = RxGlobalAssets.s_vendorsCSV.GetMappedString("unlockMissionNew", (string)@params[2]);
						}

						if (!string.IsNullOrEmpty(missionId))
						{
							RxMissionManager.instance.DebugClearActiveMissions();
							missionOperationMessage = new RxMission_OperationRequest();
							missionOperationMessage.operation = (uint)RxMission_OperationRequest.OP_DEBUG_ADVANCE_TO;
							missionOperationMessage.slot = 0;
							missionOperationMessage.missionId = missionId;
							printUsage = false;
						}
					}
					break;

				case "unlock":
					if (@params.length >= 3)
					{
						missionOperationMessage = new RxMission_OperationRequest();
						missionOperationMessage.missionId = (string)@params[2];
						missionOperationMessage.operation = (uint)RxMission_OperationRequest.OP_UNLOCK_COMPLETED_MISSION;
						printUsage = false;
					}
					break;

				case "play":
					if (@params.length >= 3)
					{
						string missionId = (string)@params[2];
						string difficulty = (@params.length > 3) ? ((string)@params[3]) : null;
						// If the mission row is already in the local CSV the map starts at once.
						// Otherwise the row is requested from server-hosted data and PlayMission
						// runs from OnMissionRowLoaded.
						if (RxGlobalAssets.s_missionCSV.RowExists(missionId))
						{
							PlayMission(missionId, difficulty);
						}
						else
						{
							// The extra array carries missionId and difficulty, which match
							// OnMissionRowLoaded's last two parameters.
							RxServerHostedTabularGameData.Request("mission", missionId, OnMissionRowLoaded, _root.Array_fn.Array(new object[] { missionId, difficulty }));
							Write("Loading row data...\n");
						}
						printUsage = false;
					}
					break;
				}
			}

			if (missionOperationMessage != null)
			{
				RxTransactionServer.instance.SendMessage(missionOperationMessage);
			}

			if (printUsage)
			{
				Write(missionUsage);
			}
		}

		/// <summary>
		/// Callback for the deferred row load. The namespace and row name are ignored and the
		/// carried mission id and difficulty are replayed into PlayMission.
		/// </summary>
		private void OnMissionRowLoaded(string nameSpace, string name, string missionId, string difficulty)
		{
			PlayMission(missionId, difficulty);
		}

		/// <summary>
		/// Splits the mission's mapsUnlockedAtStart list on commas and requests a change to the
		/// first map whose levels CSV difficulty equals the requested one, or simply the first map
		/// when no difficulty is given. For example, "m1,m2" with m2 marked "hard" and difficulty
		/// "hard" plays m2. With no match, or an empty list, nothing happens.
		/// </summary>
		private void PlayMission(string missionId, string difficulty)
		{
			if (RxGlobalAssets.s_missionCSV.RowExists(missionId))
			{
				string mapsUnlocked = RxGlobalAssets.s_missionCSV.GetMappedString("mapsUnlockedAtStart", missionId);
				if (mapsUnlocked != null && _root.String.get_length(mapsUnlocked) > 0)
				{
					Array maps = _root.String.split(mapsUnlocked, ",");
					foreach (var mapName in maps)
					{
						var mapDifficulty = RxGlobalAssets.s_levelsCSV.GetMappedString("difficulty", (string)mapName);
						if (difficulty == null || mapDifficulty == difficulty) // if user requested a specific difficulty then only play that one
						{
							RxSimulation.RequestMapChange((String)mapName);
							break;
						}
					}
				}
			}
			else
			{
				Write("Couldn't find mission with id: " + missionId + "\n");
			}
		}

		private void ProfileCommand(Array @params)
		{
			var inst = RxProfilerState.instance;

			// No argument or "none" turns profiling off and "min" selects the minimal per-frame
			// profiler. Any other name leaves the profiler state unchanged.
			if (@params.length == 1 || @params[1] == "none")
			{
				inst.SetState(RxProfilerState.PROFILE_NONE, null);
			}
			else if (@params[1] == "min")
			{
				inst.SetState(RxProfilerState.PROFILE_FRAME_MIN, null);
			}
		}

		private void GenerateUservars(Array @params)
		{
			if (@params.length < 2)
			{
				Write(uservarsUsage);
				return;
			}

			// Only "local" and "live" are accepted. "local" writes localhost as the server host,
			// while "live" writes the transaction server's current URL.
			if (@params[1] != "local" && @params[1] != "live")
			{
				Write("'" + @params[1] + "' is an invalid parameter.\n");

				Write(uservarsUsage);
				return;
			}

			bool local = @params[1] == "local";

			// The XML is built from the running client's live settings: port, platform and
			// telemetry endpoints, graph URL, chat server, client version, and the current
			// credential id and token.
			var uservarsText =
				"<uservars>\n" +
					"\t<svar server_port=\"" + RxTransactionServer.instance.GetPort() + "\"/>\n" +
					"\t<svar server_host=\"" + (local ? "localhost" : RxTransactionServer.instance.GetURL()) + "\"/>\n" +
					"\t<svar platform_url=\"" + RxPlatform.GetPlatformURL() + "\"/>\n" +
					"\t<svar telemetry_url=\"" + RxTelemetry.GetEndpointURL() + "\"/>\n" +
					"\t<svar rumble_graph_url=\"" + RxSocial.instance.GetGraphURL() + "\"/>\n" +
					"\t<svar rumble_chat_server=\"" + RxLaunchParameters.GetString("rumble_chat_server") + "\"/>\n" +
					"\t<svar clientVersion=\"" + RxLaunchParameters.GetString("clientVersion") + "\"/>\n" +
					"\t<svar loginId=\"" + RxUserCredentials.GetID() + "\"/>\n" +
					"\t<svar socialToken=\"" + RxUserCredentials.GetToken() + "\"/>\n" +
			"</uservars>\n";
			Write(uservarsText);

			if (local)
			{
				// Local debugging also prints the two server-side properties a local server needs,
				// pointing it at this client's platform and telemetry endpoints.
				Write("\n\n--- server.properties ---\n");
				Write("rumble.platform.rapigame.endpointUrl = " + RxPlatform.GetPlatformURL() + "\n");
				Write("rumble.platform.telemetry.endpointUrl = " + RxTelemetry.GetEndpointURL() + "\n");
			}
		}

		private void infoCommand(Array @params)
		{
			Write("O/S is " + Capabilities.os + "\n");
			Write("Screen resolution is " + Capabilities.screenResolutionX + " x " + Capabilities.screenResolutionY + "\n");
			Write("System language is " + _root.String.toUpperCase(Capabilities.language) + "\n");
			Write("Flash Player " + RxFlashInfo.GetVersion() + " " + Capabilities.playerType + (!Capabilities.isDebugger ? string.Empty : " (debugger)") + "\n");
			Write("Graphics profile is " + RxRenderer.GetInstance().GetProfile() + "\n");
			Write("Graphics driver is " + RxRenderer.GetInstance().GetDriver() + "\n");
			Write("Browser is " + RxBrowserInfo.GetName() + " " + RxBrowserInfo.GetVersion() + "\n");
			Write(RxSystemMemory.GetUsed() + " used of " + RxSystemMemory.GetTotal() + " allocated\n");
			Write("Client build configuration is " + RxBuildConfiguration.GetConfiguration() + "\n");
			Write("Game time is [" + RxDate.ToTimeString(getTimer_fn.getTimer()) + "]\n");
			Write("Build Version is " + RxLaunchParameters.GetString("clientVersion") + "\n");
			Write("Server is " + RxTransactionServer.instance.GetURL() + ":" + RxTransactionServer.instance.GetPort() + "\n");
			Write("Deployment is " + RxPlatform.GetDeployment() + "\n");
			Write("Platform is " + RxPlatform.GetPlatformURL() + "\n");
			Write("Telemetry is " + RxTelemetry.GetEndpointURL() + "\n");
			Write("CDN path is " + RxFileManifest.GetCDNPath() + "\n");
			Write("Manifest is " + RxLaunchParameters.GetString("clientManifest") + "\n");
			Write("Current map is " + RxMaster.GetMapName() + "\n");
			// The camera line is written only when a game camera instance exists. The hero lines
			// follow either way.
			var camera = RxGameCamera.instance;
			if (camera != null)
			{
				var position = camera.GetPosition();
				Write("Camera Position is " + _root.Number.toFixed(position.x, 1u) + ", " + _root.Number.toFixed(position.y, 1u) + ", " + _root.Number.toFixed(position.z, 1u) + "\n");
			}
			Write("Hero Position is " + RxHero.GetPositionAsString() + "\n");
			Write("Hero state is " + RxHero.GetState() + "\n");

			Write("Platform Graph URL is " + RxSocial.instance.GetGraphURL() + "\n");

			Write("Chat server is " + RxLaunchParameters.GetString("rumble_chat_server") + "\n");
			Write("Rumble Id is " + RxUserCredentials.GetID() + "\n");
			Write("Social Token is " + RxUserCredentials.GetToken() + "\n");
			Write("Device ID is " + RxInstallationId.GetId() + "\n");

			// Dump debug state
			if (RxMain.instance != null)
			{
				// Dumps every key and value stored in the debug shared-object file, when RxMain,
				// the file and its data all exist.
				RxSharedObjectFile debugState = RxMain.instance.GetDebugSharedObjectFile();

				if (debugState != null)
				{
					dynamic dstate = debugState.GetData();
					if (dstate != null)
					{
						Write("Debug State:\n");
						System.Collections.IEnumerator keys = PlayScript.Dynamic.GetKeyEnumerator((object)dstate);
						while (keys.MoveNext())
						{
							string k = Convert.ToString(keys.Current);
							Write("   - " + k + ": " + dstate[k] + "\n");
						}
					}
				}
			}
		}

		private void launchparamsCommand(Array @params)
		{
			string textResults = RxLaunchParameters.ListAllParameters();
			Write(textResults);
		}

		private void LocaleCommand(Array @params)
		{
			String locale;
			var printUsage = true;
			// "info" is checked first and needs no further token. set and getstring need exactly
			// three tokens, and the third is the locale id or string id.
			if (@params[1] == "info")
			{
				locale = RxLocalizationManager.GetLocale();
				Write("The current locale is: " + locale + "\n");
				printUsage = false;
			}
			else if (@params.length == 3)
			{
				locale = ((string)@params[2]);
				switch ((string)@params[1].toLowerCase())
				{
				case "set":
					RxLocalizationManager.SetLocale(locale);
					printUsage = false;
					break;

				case "getstring":
					Write(RxLocalizationManager.GetStringByName(locale));
					printUsage = false;
					break;

				default:
					Write("ERROR: Invalid command.  Type 'locale usage' for help.\n");
					break;
				}
			}

			if (printUsage)
			{
				String localesText = "\n  Valid locale ids:\n";
				// The listing starts at row 1 of the locales CSV and reads the "locale" column of
				// each row.
				for (int row = 1; row < RxGlobalAssets.s_localesCSV.rows; ++row)
				{
					localesText += "   " + RxGlobalAssets.s_localesCSV.GetColString("locale", row) + "\n";
				}
				Write(localeUsage + localesText + "\n");
			}
		}

		/// <summary>
		/// Formats a date as RxDate's string plus the time left from now. For example, 3725 seconds
		/// gives "1h 2m 5s" and 90061 seconds gives "1d 1h 1m 1s". An invalid date gives "none".
		/// </summary>
		private static string GetDateString(double date, double now)
		{
			if (RxDate.IsValid(date))
			{
				int seconds = RxDate.GetSecondsFromAUntilB(now, date);
				String durationString = (seconds % 60) + "s";
				// Each stage keeps the remainder and passes the quotient on. Zero quotients stop
				// the chain, so 59 seconds shows only "59s".
				seconds = (int)(seconds / 60);
				if (seconds > 0)
				{
					durationString = (seconds % 60) + "m " + durationString;
					seconds = (int)(seconds / 60);
					if (seconds > 0)
					{
						durationString = (seconds % 24) + "h " + durationString;
						seconds = (int)(seconds / 24);
						if (seconds > 0)
						{
							durationString = seconds + "d " + durationString;
						}
					}
				}

				return RxDate.toString(date) + " (in " + durationString + ")";
			}
			return "none";
		}

		private void PrintOffer (game.messages.store.RxStore_OfferInfo offer, uint offerIndex, double now)
		{
			Write("    Offer #" + offerIndex + ":\n");

			Write("      id = " + offer.offerId + "\n");
			Write("      telemetryId = " + offer.telemetryId + "\n");
			Write("      bundleName = " + offer.offerDisplayId + "\n");

			// One price line and one original price line are written per currency entry, labelled
			// through RxStore.GetLabelForCurrency.
			foreach (var co in offer.currencies)
			{
				var label = RxStore.GetLabelForCurrency((int)co.currency);
				Write("      price = " + co.price + " " + label + "\n");
				Write("      original price = " + co.originalPrice + " " + label + "\n");
			}
			Write("      offer ends = " + GetDateString(offer.endTime, now) + "\n");
			Write("      new until = " + GetDateString(offer.newUntilTime, now) + "\n");

			var isNewString = "no";
			// An offer counts as new only when newUntilTime is a valid date and now is still
			// before it.
			if (RxDate.IsValid(offer.newUntilTime) && RxDate.IsABeforeB(now, offer.newUntilTime))
			{
				isNewString = "yes";
			}
			Write("      new = " + isNewString + "\n");
			Write("      (flags:" + offer.flags + ")\n");
			uint itemNum = 0;
			foreach (var item in offer.items)
			{
				// A temporary item record is filled from each offer item's description, just to
				// read its base definition and quantity for printing.
				var itemRecord = new RxItemRecord();
				itemRecord.UpdateFromDescription(item);
				string itemBaseDef = itemRecord.GetBaseDefinition();
				int quantity = (int)itemRecord.GetQuantity();

				Write("      item " + (++itemNum) + ": " + (itemBaseDef == null ? "null" : itemBaseDef) + " x " + quantity + "\n");
			}
		}

		private void TraceVouchers(RxStore store)
		{
			var now = RxDate.Now(false);

			// Vouchers are the offers of the "_vouchers" aisle, numbered from 0 in aisle order.
			// Those numbers are what "store grantvoucher" takes.
			var vouchersAisle = store.GetAisleByName("_vouchers");
			if (vouchersAisle != null && vouchersAisle.offers.length > 0)
			{
				for (int offerIndex = 0; offerIndex < vouchersAisle.offers.length; ++offerIndex)
				{
					var offer = vouchersAisle.offers[offerIndex];

					PrintOffer (offer, (uint)offerIndex, now);
				}
			}
			else
			{
				Write("There are no active vouchers.");
			}
		}

		private void PurchaseCallback(RxStore storeFront, game.messages.store.RxStore_PurchaseResponseMessage response)
		{
			// Any response code not named in the switch keeps the generic "unknown reason" text.
			String reason = "failed for an unknown reason";
			switch (response.response)
			{
			case RxStore_PurchaseResponse.kSuccess: reason = "succeeded"; break;
			case RxStore_PurchaseResponse.kInvalidFunds: reason = "failed: insufficient funds"; break;
			case RxStore_PurchaseResponse.kInvalidOffer: reason = "failed: invalid offer"; break;
			case RxStore_PurchaseResponse.kOfferExpired: reason = "failed: offer expired"; break;
			case RxStore_PurchaseResponse.kInsufficientCapacity: reason = "failed: insufficient capacity (inventory)"; break;
			default: break; }

			Write("store buy: purchase request " + reason + "\n");
		}

		private void StoreCommand(Array @params)
		{
			var printUsage = true;
			game.messages.store.RxStore_OfferInfo offer = null;
			// offerIndex, currency and amount are read from the second and third arguments up
			// front for every subcommand. Only buy and grantmoney use them.
			uint offerIndex = PlayScript.DynamicRuntime.PSConverter.ToUInt(@params[2]);
			uint i;
			string currency = (string)@params[2];
			int amount = PlayScript.DynamicRuntime.PSConverter.ToInt(@params[3]);
			int currencyType = RxStore.GetCurrencyFromString( currency );

			if (@params.length > 1)
			{
				switch ((string)@params[1].toLowerCase())
				{
					// store forcerefresh
					case "refresh":
						printUsage = false;
						RxStore.instance.RetrieveStoreFromServer(@params.length > 2 && ((string)@params[2]) == "force", false);
						break;

					// store list {Aisle name}
					case "list":
						printUsage = false;
						ListOffers(@params.length <= 2 ? null : (string)@params[2]);
						break;

					// store buy [Offer number]
					case "buy":
						if (@params.length > 2)
						{
							i = 0u;
							// Offers are counted across all aisles in DEBUG_GetAisles order,
							// starting at 1. With 2 offers in the first aisle and 3 in the second,
							// index 4 is the second aisle's second offer.
							foreach (var aisle in RxStore.instance.DEBUG_GetAisles())
							{
								foreach (var o in aisle.offers)
								{
									++i;
									if (i == offerIndex)
									{
										printUsage = false;
										var now = RxDate.Now(false);
										Write("store buy: purchase request submitted for offer #" + offerIndex + ":\n");
										PrintOffer (o, offerIndex, now);
										RxStore.instance.RequestPurchase (o, null, PurchaseCallback);
									}
								}
							}
							if (printUsage)
							{
								Write("store buy: purchase failed: invalid offer index\n");
							}
						}
						break;

					// store grantmoney # #
					case "grantmoney":
						// Needs at least four tokens, a currency name that GetCurrencyFromString
						// maps to a value of 0 or more, and a positive amount.
						if ( (@params.length >= 4) && ( currencyType >= 0 ) && ( amount > 0 ) )
						{
							var rxStore_DebugGrantCurrency = new game.messages.store.RxStore_DebugGrantCurrency();
							rxStore_DebugGrantCurrency.amount = amount;
							rxStore_DebugGrantCurrency.currency = (uint)currencyType;
							RxTransactionServer.instance.SendMessage(rxStore_DebugGrantCurrency);
							printUsage = false;
						}
						break;

					case "paywall":
						if( @params.length > 2 )
						{
							var eventMessage = new game.messages.store.RxStore_PaywallEventMessage();
							// Only "impression" and "dismissal" send an event. Any other event
							// name leaves printUsage set.
							switch((string)@params[2]) // store paywall [event] (promotion id)
							{
							case "impression":
								eventMessage.eventType = RxStore_PaywallEventMessage.EVENT_IMPRESSION;
								RxTransactionServer.instance.SendMessage(eventMessage);
								printUsage = false;
								break;
							case "dismissal":
								eventMessage.eventType = RxStore_PaywallEventMessage.EVENT_DISMISSAL;
								RxTransactionServer.instance.SendMessage(eventMessage);
								printUsage = false;
								break;
							}
						}
						break;

					case "listvouchers":
						printUsage = false;
						TraceVouchers(RxStore.instance);
						break;

					case "grantvoucher":
						if (@params.length > 2)
						{
							// The index is looked up in the "_vouchers" aisle, and the purchase
							// goes through RxPurchaseManager3D with a telemetry context attached.
							int voucherIndex = (int)@params[2];
							offer = RxStore.instance.GetOfferByAisleAndIndex("_vouchers", voucherIndex);
						}

						if (offer != null)
						{
							var impressionData = new game.messages.telemetry.RxTelemetry_UIInfo();
							impressionData.contextId = "RxInventoryPlatformVoucher";
							game.ui3d.store.RxPurchaseManager3D.RequestPurchase(offer, GrantVoucherCallback, impressionData);
						}
						else
						{
							Write("Error: Invalid offer index");
						}

						printUsage = false;
						break;

					case "clearhistory":
						var msg = new game.messages.store.RxStore_DebugClearPurchaseHistory();
						RxTransactionServer.instance.SendMessage(msg);
						RxStore.instance.RetrieveStoreFromServer(false, false);
						Write("history cleared and store update requested.");
						break;
					case "listmoney":
						// Prints the local hero's token amounts. Without a local hero the command
						// does nothing, but the usage is still suppressed.
						var hero = RxHeroLocal.FindPlayer();
						if (hero != null)
						{
							hero.PrintTokenAmountsToConsole();
						}
						printUsage = false;
						break;
				}
			}

			if (printUsage)
			{
				Write(storeUsage);
			}
		}

		/// <summary>
		/// Numbers offers with the same running counter as "store buy". With an aisle name, only
		/// that aisle's offers are counted, so the printed numbers match buy's numbering only when
		/// the named aisle is the first one.
		/// </summary>
		private void ListOffers(string aisleName)
		{
			var now = RxDate.Now(false);

			uint i = 0u;
			var aisles = RxStore.instance.DEBUG_GetAisles();
			int len = (int)aisles.length;
			for (int a = 0; a < len; ++a)
			{
				var aisle = aisles[a];
				// if an aisle name is specified, only list this aisle
				if (aisleName == null || aisleName == aisle.name)
				{
					Write("  Aisle \"" + aisle.name + "\":\n");

					foreach (var offer in aisle.offers)
					{
						PrintOffer (offer, ++i, now);
					}
				}
			}
		}

		private void GrantVoucherCallback(RxStore store, game.messages.store.RxStore_PurchaseResponseMessage msg)
		{
			var response = msg.response;
			// Only kSuccess counts as a grant. Any other code is printed raw.
			if (response == RxStore_PurchaseResponse.kSuccess)
			{
				Write("Voucher granted!");
			}
			else
			{
				Write("ERROR: Failed to grant voucher.  Response: " + msg.response);
			}
		}

		private void UnlockMapCommand(Array @params)
		{
			// Needs exactly the map name and the complete flag. The flag is cast to uint, so 1
			// completes the map and 0 only unlocks it.
			if (@params.length != 3)
			{
				Write(unlockMapUsage);
				return;
			}

			var msg = new game.messages.progression.RxProgression_DebugRequestUnlockMap();
			msg.mapName = @params[1];
			msg.complete = (uint)@params[2];
			RxTransactionServer.instance.SendMessage(msg);
		}

		private void MapCommand(Array @params)
		{
			if (@params.length == 1)
			{
				Write(mapUsage);
				return;
			}

			string mapName;
			int row;
			switch ((string)@params[1])
			{
				case "status":
					RxProgressionManager.instance.PrintMapStateToConsole();
					break;

				case "unlock":
					mapName = (string)@params[2];
					// The map name is turned into its CSV row, and that row is what the
					// progression request carries for both unlock and complete.
					row = RxProgressionManager.GetCSVRowForMapName(mapName);
					RxProgressionManager.instance.SendMapStateOperationRequest(row, RxProgressionManager.PROGRESSION_OPERATION_UNLOCK);
					break;
				case "complete":
					mapName = (string)@params[2];
					row = RxProgressionManager.GetCSVRowForMapName(mapName);
					RxProgressionManager.instance.SendMapStateOperationRequest(row, RxProgressionManager.PROGRESSION_OPERATION_COMPLETE);
					break;
			}
		}

		private void LocalNotificationCommand(Array @params)
		{
			if (@params.length == 1)
			{
				Write(localNotificationUsage);
				return;
			}

			switch ((string)@params[1])
			{
				case "list":
					Array idList = null;
					// An optional third token is wrapped in a one-element array to filter the
					// listing. With no token, null is passed.
					if (@params.length > 2)
					{
						idList = _root.Array_fn.Array(new object[] { @params[2] });
					}
					RxLocalNotificationManager.instance.PrintLocalNotifications(idList);
					break;
				case "reschedule":
					RxLocalNotificationManager.instance.RequestLocalNotificationUpdate();
					Write("Rescheduled requested");
					break;
				case "cancelall":
					RxLocalNotificationManager.instance.CancelAllNotifications();
					Write("Canceled all local notifications");
					break;
				case "suspend":
					RxLocalNotificationManager.instance.OnSuspend();
					break;
				default:
					Write("Invalid command!");
					Write(localNotificationUsage);
					break;
			}
		}

		private void RenderCommand(Array @params)
		{
			var renderer = RxRenderer.GetInstance();
			var scene = RxMain.instance.GetScene();

			// Only the three-token forms "bounds", "selectionBounds" and "entities" are handled
			// here. Every other render form does nothing.
			if (@params.length == 3)
			{
				if (@params[1] == "bounds")
				{
					renderer.DisplayBounds((uint) @params[2]);
				}
				else if (@params[1] == "selectionBounds")
				{
					// selectionBounds uses the same bounds mask shifted left by kSelection, so it
					// lands in the selection mesh bits instead of the regular ones.
					renderer.DisplayBounds((uint) @params[2] << RxEntityMeshTypes.kSelection);
				}
				else if (@params[1] == "entities")
				{
					// Any value other than "0" turns entity debug rendering on.
					RxMain.instance.SetDebugRenderEntities(@params[2] != "0");
				}
			}
		}

		private void UICommand(Array @params)
		{
			// The action comes from the second token. count and printTree start from the 3D stage
			// root, or from the element with the given tutorial id, and report an error if that id
			// is not found.
			string action = @params[1];
			bool showUsage = false;

			if (action == "count")
			{
				game.ui3d.core.RxUI3DElement root = game.ui3d.core.RxUI3DStage.instance;
				string id = null;

				if (@params.length > 2)
				{
					id = (string) @params[2];
					root = game.ui3d.core.RxUI3DStage.instance.GetElementByTutorialId(id);
				}

				if (root != null)
				{
					dynamic info = game.ui3d.util.RxXFLUtils.CountChildren(root);
					Write("Total Children: " + info.sum + "\n");
					Write("Containers: " + info.containers + "\n");
					Write("Scale9s: " + info.scale9 + "\n");
					Write("Bitmaps: " + info.sprite + "\n");
					Write("Text:" + info.textLabel + " (" + info.textCharCount + " Characters)\n");
				}
				else
				{
					Write("Error: Couldn't find ui element: " + id);
				}
			}
			else if (action == "printTree")
			{
				game.ui3d.core.RxUI3DElement root = game.ui3d.core.RxUI3DStage.instance;
				string id = null;

				if (@params.length > 2)
				{
					id = (string)@params[2];
					root = game.ui3d.core.RxUI3DStage.instance.GetElementByTutorialId(id);
				}

				if (root != null)
				{
					Write("3D DisplayTree:\n" + game.ui3d.util.RxXFLUtils.TraceDisplayTree(root));
				}
				else
				{
					Write("Error: Couldn't find ui element: " + id);
				}
			}
			else if (action == "showmouse")
			{
				// showmouse with no value turns the mouse position display on. With a value, only
				// "1" turns it on.
				bool showMouse = (@params.length < 3 || (string)@params[2] == "1");

				game.ui.core.RxUI.SetDisplayMousePosition(showMouse);
			}
			else if (action == "setRenderCount")
			{
				game.ui3d.core.RxUI3DStage.instance.m_numRenderPasses = (uint)@params[2];
				Write("Render passes changed to " + @params[2]);
			}
			else if (action == "renderText")
			{
				var bIsON = (@params[2] == "1");
				game.ui3d.graphics.RxUIRenderLayer.s_renderText = bIsON;
				Write("3d text rendering was " + (!bIsON ? "disabled" : "enabled") + ".\n");
			}
			else if (action == "rendergroups")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowDebugRenderGroupPanel();
			}
			else if (action == "printupdatequeue")
			{
				game.ui.core.RxUI.DEBUG_TraceUpdateQueue();
			}
			else if (action == "printtweens")
			{
				game.ui.core.RxUI.DEBUG_TraceTweens();
			}
			else
			{
				showUsage = true;
			}

			if (showUsage)
			{
				Write(uiUsage);
			}
		}

		private void SocialCommand(Array @params)
		{
			if (@params.length < 2)
			{
				Write(socialUsage);
				return;
			}

			// The subcommand is lower-cased before matching, so mixed-case forms like
			// "loadFriends" from the usage text match.
			switch (_root.String.toLowerCase((string)@params[1]))
			{
				case "toggledebug":
					if (@params.length == 3)
						RxLaunchParameters.WriteKey("socialDebug", ((String)@params[2] == "1") ? "1" : "0");
					break;

				case "loadfriends":
					RxSocial.instance.LoadFriends(true);
					break;

				case "loadsinglefriend":
					if (@params.length == 3)
						RxSocial.instance.LoadFriendData(@params[2]);
					break;

				case "loadinvites":
					RxSocial.instance.LoadGameInvites();
					break;

				case "offerfriendship":
					if (@params.length == 3)
					{
						RxSocial.instance.OfferRumbleFriendship(@params[2]);
						Write("Rumble request sent to " + @params[2]);
					}
					break;

				case "setreferrals":
					if (@params.length == 3)
					{
						RxSocial.instance.DEBUG_SetNumFriendsReferred(@params[2]);
						Write("Number of friend referrals set to " + @params[2]);
					}
					break;

				case "acceptfriendship":
					if (@params.length == 3)
					{
						RxSocial.instance.AcceptRumbleFriendship(@params[2]);
						Write("Accepted rumble friend invite from " + @params[2]);
					}
					break;

				case "declinefriendship":
					if (@params.length == 3)
					{
						RxSocial.instance.DeclineRumbleFriendship(@params[2]);
						Write("Accepted to decline friendship from " + @params[2]);
					}
					break;

				case "wipeoutfriendship":
					if (@params.length == 3)
						RxSocial.instance.WipeoutFriendship(@params[2]);
					break;

				case "loadrumplayer":
					if (@params.length == 3)
						RxSocial.instance.LoadRumPlayer(@params[2]);
					break;

				case "loadfriend":
					if (@params.length == 3)
						RxSocial.instance.LoadFriendData(@params[2]);
					break;

				case "block":
					// With no name, the blocked list is printed one entry per line. With a name,
					// that player is blocked.
					var blockPlayer = @params.length <= 2 ? null : (string) @params[2];
					if (blockPlayer == null)
					{
						var blockedPlayers = RxSocial.instance.GetBlockedPlayers();
						if (blockedPlayers != null && blockedPlayers.length > 0)
						{
							Write("Blocked players:\n" + blockedPlayers.join("\n"));
						}
						else
						{
							Write("No blocked players");
						}
					}
					else
					{
						RxSocial.instance.DEBUG_BlockPlayer(blockPlayer);
						Write(blockPlayer + " was blocked.");
					}
					break;

				case "unblock":
					RxSocial.instance.UnblockAllPlayers();
					Write("All players unblocked");
					break;

				default:
					Write("Unknown command\n");
					break;
			}
		}

		private void BugCommand(Array @params)
		{
			game.ui3d.core.Rx3DDialogManager.instance.ToggleBugPanel();
		}

		private void ServerLogCommand(Array @params)
		{
			if (@params.length < 2)
			{
				Write(serverLogUsage);
				return;
			}

			// Named levels map to 0 through 4. "none" sends kSkip, and an unknown name prints the
			// usage and returns without sending any request.
			const int kSkip = 0xFF;
			int level = kSkip;
			switch ((string)@params[1])
			{
			case "trace": level = 0; break;
			case "debug": level = 1; break;
			case "info": level = 2; break;
			case "warn": level = 3; break;
			case "error": level = 4; break;
			case "none": level = kSkip; break;
			default:
				Write(serverLogUsage);
				return;
			}

			RxServerLog.RequestLevel(level);
		}

		private void IAPCommand(Array @params)
		{
			if (@params.length > 1)
			{
				switch ((string)@params[1])
				{
					case "catalog":
						// The catalog loads asynchronously, and its dump is written between Begin
						// and End lines when the callback fires.
						RxInAppPurchasing.instance.LoadCatalog((_root.Vector<RxInAppPurchasingOffer> offers) =>
						{
							Write("Begin Catalog\n");
							Write(RxInAppPurchasing.DumpCatalog(offers));
							Write("End Catalog\n");
						});
						break;

					case "buy":
						// The product id is captured by the callback, so the result line names the
						// product. A result of 0 means success; any other value is printed as the
						// failure code.
						String productID = @params[2];
						Write("buying \"" + productID + "\"...\n");
						RxInAppPurchasing.instance.Buy(productID, (uint result) =>
						{
							if (result == 0u)
							{
								Write("buying \"" + productID + "\" succeeded\n");
							}
							else
							{
								Write("buying \"" + productID + "\" failed: " + result + "\n");
							}
						});
						break;
				}
			}
		}

		private void CacheCommand(Array @params)
		{
			if (@params.length > 1)
			{
				// Each subcommand maps directly to one RxFileCache call. An unknown one writes its
				// name back, and no argument prints the usage.
				switch ((string)@params[1])
				{
					case "enable":
						RxFileCache.instance.Enable(); 
						break;

					case "disable":
						RxFileCache.instance.Disable(); 
						break;

					case "clear":
						RxFileCache.instance.Clear(); 
						break;

					case "dialog": 
						RxFileCache.instance.ShowDialog(); 
						break;

					case "status":
						Write(RxFileCache.instance.GetStatus()); 
						break;

					default:
						Write("Unknown command " + @params[1]); 
						break;
				}
			}
			else
			{
				Write(cacheUsage);
			}
		}

		private void PoolsCommand(Array @params)
		{
			Write(RxObjectPool.GetStateString());
		}

		private void RAPIConfigCommand(Array @params)
		{
			// The key must be a property of the current server tuning variables. The command only
			// writes the resulting URL and sends no request.
			if (@params.length > 2)
			{
				string key = @params[2];
				game.messages.gamedata.RxGameData_ServerTuningVariables rxVars = RxServerVars.instance.GetServerVars();
				if (rxVars.hasOwnProperty(key))
				{
					string url = "";

					switch ((string)@params[1])
					{
					case "set":
					{
						// Every token after the key is joined with spaces and escaped. For
						// example, "rapiconfig set k a b" gives the value "a%20b". splice also
						// removes those tokens from params.
						string value = @params.splice(3).join(" ");
						value = _root.escape_fn.escape(value);
						url = RxPlatform.GetPlatformURL() + "rapiConfig/set?&key=" + key + "&value=" + value;
						break;
					}
					case "delete":
						url = RxPlatform.GetPlatformURL() + "rapiConfig/delete?&key=" + key;
						break;
						
					default:
						Write("ERROR: Invalid command\n");
						Write(rapiConfigUsage);
						return;
					}

					// The game id and a fixed secret parameter are appended to both the set and
					// delete URLs.
					url += "&game=" + RxPlatform.GetGameID() + "&secret=" + "SECRET";
					Write("URL:\n" + url);
				}

				else
				{
					Write("ERROR: provided key is not a tuning variable");
				}
			}
			else
			{
				Write(rapiConfigUsage);
			}
		}

		private void ShareDebugLogCommand(Array @params)
		{
			if (@params.length > 1)
			{
				// Opens a mailto URL with the recipient from the first argument and the whole
				// console text as the body, handed to navigateToURL.
				string to = @params[1];
				string mailString = "mailto:" + to + "?subject=ElraTo Debug Log&body=" + GetText();
				var url = new URLRequest(mailString);
				navigateToURL_fn.navigateToURL(url, null);
			}
		}

		private void SoundCommand(Array @params)
		{
			// Reports the sound table's current and peak counts of playing sounds as one line.
			int playing = RxSoundTable.GetNumPlaying();
			int peak = RxSoundTable.GetPeakPlaying();
			Write( playing + " sounds playing;  peak = " + peak );
		}

		private void GPUCommand(Array @params)
		{
			if (@params.length > 1)
			{
				// Unknown options are echoed back. No option writes nothing.
				switch ((string)@params[1])
				{
					case "summary": Write(RxGPUResource.GetSummary()); break;
					case "list": Write(RxGPUResource.GetResourceList()); break;
					case "leaks": Write(RxGPUResource.GetLeaks()); break;
					default: Write("Unknown option: " + @params[1]); break;
				}
			}
		}

		private void CrashCommand(Array @params)
		{
		}

		private void DialogCommand(Array @params)
		{
			// Allow multiple args to be passed in
			if (@params.length < 2)
			{
				Write(dialogUsage);
				return;
			}

			game.messages.store.RxStore_OfferInfo offer = null;

			// Dialog name is first item in the pipe: dialog <name>
			string dialogName = @params[1];

			if (dialogName == "levelup")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowLevelUpDialog();
			}
			else if (dialogName == "mission")
            {
            }
			else if (dialogName == "basic")
            {
				// The title and icon default to fixed values unless the third and fourth tokens
				// are given.
				string title = @params.length <= 2 ? "local_notification_elrato_title" : @params[2];
				string icon = @params.length <= 3 ? "wireframe/icon_placeholder.png" : @params[3];
				var notification = new game.ui3d.hud.RxNotification();
				notification.SetNotificationData(title, icon, null, null);
				game.ui3d.core.Rx3DDialogManager.instance.QueueNotification(notification);
			}
			else if (dialogName == "levelcomplete")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowLevelCompleteDialog(@params.length <= 2 ? RxMaster.GetMapName() : @params[2], null);
			}
            else if (dialogName == "cache")
            {
                game.ui3d.core.Rx3DDialogManager.instance.ShowLocalCacheDialog();
            }
            else if (dialogName == "tos")
			{
				RxClientError.OnTOSViolation();
			}
			else if (dialogName == "score")
			{
				// With only the gold token, the total becomes gold plus 10000. With no tokens,
				// both defaults are overwritten, giving gold 0 and a total of 10000. A fourth
				// token sets the total directly.
				int goldEarned = 0;
				int totalGoldEarned = 20000;
				if (@params.length >= 3)
				{
					goldEarned = (int)@params[2];
				}
				if (@params.length >= 4)
				{
					totalGoldEarned = (int)@params[3];
				}
				else
				{
					totalGoldEarned = goldEarned + 10000;
				}
				game.scoring.RxSimulationScoreboard.DEBUG_CreatePlayerStats(RxPlayableType.kArcher);
				game.scoring.RxSimulationScoreboard.DEBUG_CreateLevelScoringResult("b01m002", RxPlayableType.kArcher, goldEarned, totalGoldEarned);
				game.ui3d.core.Rx3DDialogManager.instance.ShowEndOfLevelScorePanel();
			}
			else if (dialogName == "mapinfo")
            {
            }
			else if (dialogName == "map")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowMapPanel();
			}
			else if (dialogName == "inventory")
			{
				string subMenu = "items";
				if (@params.length > 2)
				{
					subMenu = @params[2];
				}
				game.ui3d.core.Rx3DDialogManager.instance.ShowGamePanel(
					"inventory",
					subMenu);
			}
			else if (dialogName == "shop")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowGamePanel(
					"shop");
			}
			else if (dialogName == "buygold")
			{
				game.ui3d.store.RxPurchaseManager3D.ShowBuyGoldDialog(false);
			}
			else if (dialogName == "buygems")
			{
				game.ui3d.store.RxPurchaseManager3D.ShowBuyPlatinumDialog(true);
			}
			else if (dialogName == "conversation")
			{
				game.ui3d.core.Rx3DDialogManager.instance.PlayConversation(@params.length <= 2 ? "mission_main_060_beat_b01m02a_intro_1" : @params[2], null);
			}
			else if (dialogName == "chest")
			{
				// Short chest names are mapped to full item names. Any other token is used as a
				// full chest item name as typed.
				string chestType = (@params.length < 3) ? "special_chestGood" : ((string)@params[2]);
				switch (chestType)
				{
					case "good": chestType = "special_chestGood"; break;
					case "goodset": chestType = "special_chestGoodSet"; break;
					case "superior": chestType = "special_chestSuperior"; break;
					case "epic": chestType = "special_chestEpic"; break;
					case "legendary": chestType = "special_chestLegendary"; break;
					case "artifact": chestType = "special_chestArtifact"; break;
				}
				game.ui3d.store.RxPurchaseManager3D.ShowUnlockChestDialog(null, null, chestType);
			}
			else if (dialogName == "chestopen")
			{
				string chestType = (@params.length <= 2) ? "special_chestGood" : ((string)@params[2]);
				// Looks for the "chests" aisle offer holding that chest type and otherwise falls
				// back to the aisle's first offer. Only if both are missing is "Invalid offer"
				// written.
				offer = RxStore.instance.GetOfferByAisleAndItem("chests", chestType, -1, -1);
				if (offer == null)
				{
					offer = RxStore.instance.GetOfferByAisleAndIndex("chests", 0);
				}
				if (offer != null)
				{
					game.ui3d.core.Rx3DDialogManager.instance.ShowChestOpenDialog(chestType, offer.items);
				}
				else
				{
					Write("Invalid offer");
				}
			}
			else if (dialogName == "avatar")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowUpdateAvatarDialog();
			}
			else if (dialogName == "alert")
			{
				string alertType = null;
				if (@params.length > 2)
				{
					alertType = (string)@params[2];
				}
				if (alertType != null)
                {
					// Each alert type triggers one RxClientError handler. Unknown types, and no
					// type at all, both show the store error with "Debug default".
					switch (alertType)
					{
						case "device": RxClientError.OnDeviceNotSupported(); break;
						case "store": RxClientError.OnStoreError("Debug Store"); break;
						case "connectError": RxClientError.OnFailedToConnectToServer(); break;
						case "fakeLogin": RxClientError.OnFakeLogin(); break;
						case "loginError": RxClientError.OnLoginError(18); break;
						case "loginTimeout": RxClientError.OnLoginTimeout(); break;
						case "loginIdle": RxClientError.OnLoginIdle(); break;
						case "loginObsolete": RxClientError.OnClientObsolete(); break;
						case "loginIncompatible": RxClientError.OnLoginIncompatibleVersion(); break;
						default: RxClientError.OnStoreError("Debug default"); break;
					}
                }
                else
                {
                    RxClientError.OnStoreError("Debug default");
                }
            }
            else if (dialogName == "serverstatus")
			{
				if (@params.length > 2)
				{
					// The remaining words become the message of a JSON status object. For example,
					// "dialog serverstatus down now" sets {"type":"message","message":"down now"}.
					// With no words, an empty string clears the status.
					dynamic statusUpdate = _root.Object_fn.Object();
					statusUpdate.type = "message";
					statusUpdate.message = @params.slice(2).join(" ");
					game.ui3d.core.Rx3DDialogManager.instance.SetServerStatusMessage(_root.JSON.stringify(statusUpdate), true);
				}
				else
				{
					game.ui3d.core.Rx3DDialogManager.instance.SetServerStatusMessage(string.Empty, true);
				}
			}
			else if (dialogName == "revive")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowReviveDialog();
			}
			else if (dialogName == "test")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowXFLTestPanel(@params.length <= 2 ? "test" : @params[2]);
			}
			else if (dialogName == "hide")
			{
				game.ui3d.core.Rx3DDialogManager.instance.HideAll();
				game.ui3d.core.RxUI3DStage.HideSpotlight();
			}
			else if (dialogName == "showloading")
			{
				game.ui.core.RxUI.ShowLoadingScreen(false);
			}
			else if (dialogName == "hideloading")
			{
				game.ui.core.RxUI.HideLoadingScreen();
			}
			else if (dialogName == "online")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowSocialNotification(RxUserCredentials.GetID(), game.ui3d.hud.RxSocialNotification.TYPE_ONLINE);
			}
			else if (dialogName == "invite")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowSocialNotification(RxUserCredentials.GetID(), game.ui3d.hud.RxSocialNotification.TYPE_PARTY_INVITE_RECEIVED);
			}
			else if (dialogName == "invitefriends")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowInviteFriendsPanel("console");
			}
			else if (dialogName == "invitebyemail")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowInviteFriendToKRDialog(null, false);
			}
			else if (dialogName == "addfriends")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowAddFriendsPanel("console");
			}
			else if (dialogName == "friends")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowFriendsPanel(game.ui3d.social.RxFriendsPanel.TAB_INDEX_FRIENDS);
			}
			else if (dialogName == "friendreminder")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowAddFriendsReminderDialog();
			}
			else if (dialogName == "referafriend")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowGamePanel(
					"refer_a_friend",
					null);
			}
			else if (dialogName == "bundle")
			{
				string telemetryId = @params.length <= 2 ? "newbie_bundle" : @params[2];
				string aisleName = (@params.length <= 3 ? "_itemoffer" : @params[3]);
				// The bundle is found by telemetry id within the aisle, both defaulted when not
				// given. If no offer matches, nothing is shown and nothing is written.
				offer = RxStore.instance.GetOfferByAisleAndTelemetryId(aisleName, telemetryId);
				if (offer != null)
				{
					game.ui3d.core.Rx3DDialogManager.instance.ShowBundleOfferDialog(offer, aisleName);
				}
			}
			else if (dialogName == "cashbundle")
			{
				string bundleId = @params.length <= 2 ? "tier1_default" : @params[2];
				game.messages.inAppPurchasing.RxCashBundle bundle = RxCashBundleManager.instance.GetBundle(bundleId);
				if (bundle !=null)
				{
					game.ui3d.core.Rx3DDialogManager.instance.ShowCashBundleOfferDialog(bundle);
				}
				else
				{
					Write("ERROR: Invalid cash bundle");
				}
				// When the second argument is the literal "fbCI", the external interface is also
				// asked for currency info, and the result is logged.
				if(@params.length >2 && @params[2]=="fbCI")
					RxExternalInterface.getFBCurrencyInfo(new Action<object,string>( (currencyInfo, error) => { RxLog.Debug("Currency info",currencyInfo);} ) );
			}
			else if (dialogName == "cashbundlebanner")
			{
				if(@params.length > 2 && (string)@params[2] == "hide")
				{
					RxUI3DStage.instance.GetActionBar().GetCashBundlePromoButton().ShowDebug(false);
				}
				else
				{
					RxUI3DStage.instance.GetActionBar().GetCashBundlePromoButton().ShowDebug(true);
				}
			}
			else if (dialogName == "specialevent")
			{
				if (@params.length > 2)
				{
					string eventId = @params[2];
					var eventData = RxSpecialEventsManager.instance.GetEventData(eventId);
					if(eventData != null)
					{
						game.ui3d.core.Rx3DDialogManager.instance.ShowSpecialEventDialog(eventData);
					}
					else
					{
						Write("ERROR: Invalid event");
					}
				}
				else
				{
					Write("ERROR: No event id");
				}
			}
			else if (dialogName == "vendorunlock")
			{
				// The vendor id defaults to "baker" and the panel always opens with the kOpen
				// entrance display.
				string vendorId = (@params.length < 3) ? "baker" : ((string)@params[2]);
				game.ui3d.core.Rx3DDialogManager.instance.ShowVendorUnlockPanel(vendorId, RxVendor.EntranceDisplay.kOpen);
			}
			else if (dialogName == "newfeature")
			{
				var announcementId = (@params.length < 3) ? "bounty" : ((string)@params[2]);
				var bgImage = (@params.length < 4) ? "frames/announcement_bounty_bg.jxr" : ((string)@params[3]);
				game.ui3d.core.Rx3DDialogManager.instance.ShowNewFeatureDialog(announcementId, bgImage, string.Empty, string.Empty);
			}
			else if (dialogName == "textsmoothing")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowDebugTextSmoothingPanel();
			}
			else if (dialogName == "itemoffer")
			{
				offer = RxStore.instance.GetOfferByAisleAndTelemetryId("_itemoffer", @params.length <= 2 ? "weapon_offer_1" : ((string)@params[2]));
				game.ui3d.core.Rx3DDialogManager.instance.ShowItemOfferDialog(offer, "_itemoffer");
			}
			else if (dialogName == "crosspromo")
			{
				offer = RxStore.instance.GetOfferByAisleAndTelemetryId("_itemoffer", "ipad_bundle_crosspromo_canvas");
				game.ui3d.core.Rx3DDialogManager.instance.ShowCrossPromoDialog(null, offer, "_itemoffer");
			}
			else if (dialogName == "buffpanel")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowBuffPanel();
			}
			else if (dialogName == "arena")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowGamePanel("arena", null);
			}
			else if (dialogName == "arenamatch")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowArenaMatchupReady(null, null);
			}
			else if (dialogName == "arenareward")
			{
				// Both arena dialogs use the first active mission of type "arena". With none
				// active they write a message instead.
				var arenaIds = game.mission.RxMissionManager.instance.GetActiveMissionsWithType("arena");
				if (arenaIds.length > 0)
				{
					game.ui3d.core.Rx3DDialogManager.instance.ShowArenaRewardDialog(arenaIds[0]);
				}
				else
				{
					Write("No valid arenas are active");
				}
			}
			else if (dialogName == "arenachest")
			{
				var arenaIds = game.mission.RxMissionManager.instance.GetActiveMissionsWithType("arena");
				if (arenaIds.length > 0)
				{
					game.ui3d.core.Rx3DDialogManager.instance.ShowArenaChestDialog(arenaIds[0], true);
				}
				else
				{
					Write("No valid arenas are active");
				}
			}
			else if (dialogName == "bounty")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowGamePanel("bounty", null);
			}
			else if (dialogName == "dailylogin")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowGamePanel("daily_login_bonus_panel", null, "commandConsole");
			}
			else if (dialogName == "rategame")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowRateGameDialog();
			}
			else if (dialogName == "achievements")
			{
				string subMenu = null;
				if (@params.length > 2)
				{
					subMenu = @params[2];
				}
				game.ui3d.core.Rx3DDialogManager.instance.ShowGamePanel("achievements", subMenu);
			}
			else if (dialogName == "3dtextdesigner")
			{
				game.ui3d.core.Rx3DDialogManager.instance.Show3DTextDesignerDialog();
			}
			else if (dialogName == "mobile_flash_sale" || dialogName == "flash_sale")
			{
				string telemetryId = null;
				if (@params.length > 2)
				{
					telemetryId = @params[2];
				}
				// A missing telemetry id is passed as null to the timed dialogs manager. The flash
				// sale dialog opens only when an offer comes back.
				var promoOffer = game.ui3d.core.Rx3DDialogManager.instance.GetTimedDialogsManager().GetIAPOffer(telemetryId);
				if (promoOffer != null)
				{
					game.ui3d.core.Rx3DDialogManager.instance.ShowFlashSaleDialog(promoOffer);
				}
			}
			else if (dialogName == "leaderboard_rewards")
			{
				string eventName = null;
				if (@params.length > 2)
				{
					eventName = @params[2];
				}
				// default in case they forget to add a event name
				if (eventName == null)
				{
					eventName = "emma_birthday_leaderboard_event";
				}

				game.ui3d.core.Rx3DDialogManager.instance.ShowLeaderboardRewardsDialog(eventName);
			}
			else if (dialogName == "battlepetslist")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowGamePanel("battlepets_list", null);
			}
			else if (dialogName == "battlepetssummon")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowBattlePetSummonPanel();
			}
			else if (dialogName == "battlepetfindmatch")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowGamePanel("battlepets_raid_panel", null);
			}
			else if (dialogName == "battlepetraid")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowGamePanel("battlepets_raid_panel", null);
			}
			else if (dialogName == "battlepetraiddefense")
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowGamePanel("battlepets_raid_panel_defense", null);
			}
			else if (dialogName == "fb_permission_request")
			{
				string permission = null;
				if (@params.length > 2)
				{
					permission = @params[2];
				}
				if (permission == null)
				{
					permission = "publish";
				}
				game.ui3d.core.Rx3DDialogManager.instance.ShowFBPermissionsRequestDialog(permission);
			}
			else if (dialogName == "petraidcomplete")
			{
				string type = null;
				if (@params.length > 2)
				{
					type = @params[2];
				}
				if (type == null)
				{
					type = "win";
				}

				// Builds local match data without the server: the player is the attacker with
				// fixed medal values. "win" sets ATTACKER_WON with three resource rewards, and any
				// other type sets DEFENDER_WON with none.
				game.messages.petraiding.RxPetRaiding_MatchData mockData = new game.messages.petraiding.RxPetRaiding_MatchData();
				mockData.version = 1;
				mockData.playerIsAttacker = true;
				mockData.medalExchangeIfAttackerWins = 25;
				mockData.medalExchangeIfDefenderWins = 15;
				
				if (type == "win")
				{
					mockData.matchState = game.messages.petraiding.RxPetRaiding_MatchData.ATTACKER_WON;

					var reward = new game.messages.petraiding.RxPetRaiding_Reward();
					reward.resourceType = "dragonResource";
					reward.quantity = 7652;
					mockData.rewardPackage.resourceRewards.push(reward);

					reward = new game.messages.petraiding.RxPetRaiding_Reward();
					reward.resourceType = "buildingResourceA";
					reward.quantity = 2234;
					mockData.rewardPackage.resourceRewards.push(reward);

					reward = new game.messages.petraiding.RxPetRaiding_Reward();
					reward.resourceType = "buildingResourceB";
					reward.quantity = 1243;
					mockData.rewardPackage.resourceRewards.push(reward);
				}
				else
				{
					mockData.matchState = game.messages.petraiding.RxPetRaiding_MatchData.DEFENDER_WON;
				}
				Rx3DDialogManager.instance.ShowRaidCompleteDialog(mockData);
			}
			else
			if( dialogName == "loaderror" )
			{
				// Only the exact token "refresh" passes true to the load error handler.
				string refreshStr = @params.length <= 2 ? "" : @params[2];
				if( refreshStr == "refresh" )
					RxClientError.OnUIPanelLoadError(true);
				else
					RxClientError.OnUIPanelLoadError(false);
			}
			else
			if( dialogName == "pvp_main" )
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowGamePanel("pvp_main", null);
			}
			else
			if( dialogName == "pvp_match_ready" )
			{
				game.ui3d.core.Rx3DDialogManager.instance.ShowPvPMatchupReady(null);
			}
			else
			if( dialogName == "crosspromolink" )
			{
				string androidLink = "https://links.example/crosspromo-ios,https://links.example/crosspromo-android";
				string image = "announcement_crosspromo_001.png";
				string title = "cross_promo_link_dialog_title";
				string buttonText = "cross_promo_link_dialog_button";
				game.ui3d.core.Rx3DDialogManager.instance.ShowCrossPromoLinkDialog(androidLink,image,title,buttonText);
			}
			else
			{
				Write(dialogUsage);
			}
		}
	}
}
