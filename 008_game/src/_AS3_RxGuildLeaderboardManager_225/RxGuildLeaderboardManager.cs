/*
 * Gathers small game-side classes that sit in several namespaces. Most are plain records for
 * leaderboards, guilds, parties, tweens, cooldowns, pets, notifications, spotlights and text
 * metrics, and they only hold values set by their constructors or by callers. Two network message
 * classes serialize a crafting purchase request and its response through the static size, read and
 * write helpers of RxNetMessageBase, keeping one fixed field order. Two tutorial trigger
 * comparers, each reached through a static instance, decide whether an event argument or the
 * current buildings satisfy a step's trigger arguments. The debug panel classes queue label and
 * callback updates until their skin children exist, and gather per-quality pet level ranges from
 * CSV rows.
 */
using System;
namespace _AS3_RxGuildLeaderboardManager_225
{
	public class LeaderboardData:global::_root.Object
	{
		/// <summary>
		/// Default throttle timeout
		/// </summary>
		
		private const int DEFAULT_THROTTLE_TIMEOUT_MILLIS=10000;
		
		/// <summary>
		/// Stored as given by SetNumEntities; nothing here ties it to the length of m_entityData.
		/// </summary>
		private int m_numEntities;
		
		/// <summary>
		/// Stored as given by SetEntityIndex, with no range check against m_numEntities or the
		/// vector.
		/// </summary>
		private int m_entityIndex;
		
		/// <summary>
		/// Starts as an empty, non-fixed vector, so GetEntityData never returns null for a new
		/// instance.
		/// </summary>
		private global::_root.Vector<global::game.messages.guild.RxGuild_LeaderboardRecord> m_entityData=new global::_root.Vector<global::game.messages.guild.RxGuild_LeaderboardRecord>(0,false);
		
		/// <summary>
		/// TryRequest and ResetThrottle both act on this one throttle, built with the same 10000
		/// value as the timeout constant above.
		/// </summary>
		private global::engine.social.RxRequestThrottle m_throttle=new global::engine.social.RxRequestThrottle(((int)(10000)));
		
		public LeaderboardData ()
		{
		}
		
		/// <summary>
		/// Hands out the stored vector itself, not a copy, so a caller that pushes into it changes
		/// this record's data.
		/// </summary>
		public virtual global::_root.Vector<global::game.messages.guild.RxGuild_LeaderboardRecord> GetEntityData ()
		{
			return this.m_entityData;
		}
		
		/// <summary>
		/// The answer comes entirely from the throttle.
		/// </summary>
		public virtual bool TryRequest ()
		{
			return this.m_throttle.TryRequest();
		}
		
		/// <summary>
		/// Resets the throttle that TryRequest consults.
		/// </summary>
		public virtual void ResetThrottle ()
		{
			this.m_throttle.Reset();
		}
		
		public virtual int GetNumEntities ()
		{
			return this.m_numEntities;
		}
		
		public virtual void SetNumEntities (int numEntities)
		{
			this.m_numEntities=numEntities;
		}
		
		public virtual int GetEntityIndex ()
		{
			return this.m_entityIndex;
		}
		
		public virtual void SetEntityIndex (int index)
		{
			this.m_entityIndex=index;
		}
	}
}
namespace _AS3_RxGuildManager_226
{
	public class GuildExperienceLevel:global::_root.Object
	{
		public int Level;
		
		public int Experience;
		
		public string Description;
		
		public GuildExperienceLevel (int level, int experience, string description)
		{
			this.Level=level;
			this.Experience=experience;
			this.Description=description;
		}
	}
}
namespace _AS3_RxPartyManager_233
{
	public class PartyInfo:global::_root.Object
	{
		/// <summary>
		/// Set by callers; the constructor leaves it null.
		/// </summary>
		public global::_root.Vector<global::game.messages.party.RxParty_PlayerJoined> partyVector;
		
		/// <summary>
		/// Corresponds to the position of this party in the Vector managed by the Party Manager
		/// </summary>
		
		public int index;
		
		/// <summary>
		/// This message allows us to surface the original message to any functions that need it
		/// </summary>
		
		public global::game.messages.party.RxParty_PlayerJoined msg;
		
		public PartyInfo ()
		{
		}
	}
}
namespace _AS3_EndArrayPlugin_261
{
	/// <summary>
	/// Holds TweenMax internal info about each property being tweened
	/// </summary>
	
	public class ArrayTweenInfo:global::_root.Object
	{
		public uint index;
		
		/// <summary>
		/// NaN is only the field default, because the constructor always assigns start and change.
		/// </summary>
		public double start=double.NaN;
		
		public double change=double.NaN;
		
		public ArrayTweenInfo (uint index, double start, double change)
		{
			this.index=index;
			this.start=start;
			this.change=change;
		}
	}
}
namespace _AS3_RxResourceCostManager_282
{
	public class ResourceCost:global::_root.Object
	{
		public int m_resourceMax;
		
		public string m_offerName;
		
		public ResourceCost ()
		{
		}
	}
}
namespace _AS3_RxActorState_287
{
	public class CooldownRecord:global::_root.Object
	{
		/// <summary>
		/// Set by the constructor; nothing here counts it down.
		/// </summary>
		public double m_timeRemaining;
		
		/// <summary>
		/// The true default never survives construction, since the constructor always assigns the
		/// passed value.
		/// </summary>
		public bool m_clearOnDeath=true;
		
		public CooldownRecord (double timeRemaining, bool clearOnDeath)
		{
			m_timeRemaining=timeRemaining;
			m_clearOnDeath=clearOnDeath;
		}
	}
}
namespace _AS3_RxController_299
{
	public class ControlValues:global::_root.Object
	{
		public bool doUpdate;
		
		public bool doRespond;
		
		public ControlValues (bool update, bool respond)
		{
			doUpdate=update;
			doRespond=respond;
		}
	}
}
namespace game.actor
{
	public class RxHeroRemote:global::game.actor.RxHero
	{
		/// <summary>
		/// Static, so it counts remote heroes built across every instance, and it is incremented
		/// once per constructor call.
		/// </summary>
		private static int s_heroNumber=0;
		
		public RxHeroRemote (int playerIndex, int spawnNode):base(1, playerIndex)
		{
			s_heroNumber++;
			// A path from the spawn node to itself, so the mover starts on the spawn node with
			// nowhere to go.
			global::_root.Vector<int> emptyWaypointVec=global::game.pathfinding.RxPath2.Create2(spawnNode, spawnNode);
			// The hero is passed to the mover as its owner, so the mover can be built only after
			// the base constructor has run.
			this.m_pathMover=new global::game.pathfinding.RxPathMover(emptyWaypointVec, 1.0, ((global::game.actor.RxHeroRemote)(this)));
		}
		
		protected override void InitializeHero (global::away3d.View3D view, global::game.scene.RxGameCamera gameCamera, double x, double y, double maxLifetime, double triggerX, double triggerY, int ownerId, double angle, global::_root.Vector<uint> idlePath, string spawnerName, int level, int xpIncrementLevel, int spawnNode)
		{
			// Base initialization runs first, so the UI hook and the event listeners below see a
			// fully initialized hero.
			base.InitializeHero(view, gameCamera, x, y, maxLifetime, triggerX, triggerY, ownerId, angle, idlePath, spawnerName, level, xpIncrementLevel, spawnNode);
			global::game.ui.core.RxUI.OnHeroInitialized(((global::game.actor.RxHeroRemote)(this)));
			// The "RxInitialized" event goes out only after RxUI has been told, so the UI has
			// handled the hero before other listeners react.
			global::game.actor.RxHero.DispatchHeroEvent(((global::game.actor.RxHero)(this)), "RxInitialized");
		}
	}
}
namespace _AS3_RxSkillTreeData_310
{
	public class SkillRow:global::_root.Object
	{
		public int requiredPoints;
		
		public global::_root.Array skills;
		
		public int requiredLevel;
		
		public SkillRow (int reqPoints, int reqLevel)
		{
			this.requiredLevel=reqLevel;
			this.requiredPoints=reqPoints;
			// Starts with an empty array for callers to fill; the two requirements are stored as
			// passed.
			this.skills=new global::_root.Array();
		}
	}
}
namespace _AS3_RxBattlePetsManager_326
{
	public class PetStatRecord:global::_root.Object
	{
		private string m_statName;
		
		private double m_statValue;
		
		public PetStatRecord ()
		{
		}
	}
}
namespace _AS3_RxLocalNotificationManager_349
{
	public class LocalNotificationData:global::_root.Object
	{
		public string id;
		
		public string confirmLabel;
		
		public string title;
		
		public string message;
		
		public LocalNotificationData ()
		{
		}
	}
}
namespace _AS3_RxPlayerStatsManager_367
{
	public class PlayerStatsEntry:global::_root.Object
	{
		/// <summary>
		/// Static readonly, so every PlayerStatsEntry shares this one 5000 throttle instead of
		/// getting its own.
		/// </summary>
		public static readonly global::engine.social.RxRequestThrottle updateThrottle=new global::engine.social.RxRequestThrottle(5000);
		
		public global::game.messages.playerStats.RxPlayerStats_Data data;
		
		public PlayerStatsEntry ()
		{
		}
	}
}
namespace _AS3_RxParticleEmitter_400
{
	public class ParticleVertexBufferPool:global::_root.Object
	{
		/// <summary>
		/// Kept next to the pool so a buffer can be matched with the particle count it was sized
		/// for.
		/// </summary>
		public uint m_numParticles;
		
		public global::engine.core.RxObjectPool m_pool;
		
		public ParticleVertexBufferPool (uint numParticles, global::engine.core.RxObjectPool pool)
		{
			m_numParticles=numParticles;
			m_pool=pool;
		}
	}
}
namespace game.messages.crafting
{
	public class RxCrafting_PurchaseItemEvoMaterialRequest:global::engine.network.RxNetMessageBase
	{
		public string baseItemName;
		
		public const int messageId=((int)(26099));
		
		public const bool fixedSize=false;
		
		/// <summary>
		/// Created with the message, so ToBinary and FromBinary can call into it without a null
		/// check.
		/// </summary>
		public global::game.messages.telemetry.RxTelemetry_UIInfo telemetryInfo=new global::game.messages.telemetry.RxTelemetry_UIInfo();
		
		public string ingredientToBuy;
		
		public RxCrafting_PurchaseItemEvoMaterialRequest ()
		{
		}
		
		public override int GetBinarySize (double __referenceDate)
		{
			// Sums both string sizes and the nested telemetry size; the order differs from
			// ToBinary, but only the total matters.
			return global::engine.network.RxNetMessageBase.GetSize_String(this.baseItemName) + global::engine.network.RxNetMessageBase.GetSize_String(this.ingredientToBuy) + this.telemetryInfo.GetBinarySize(__referenceDate);
		}
		
		public override int GetId ()
		{
			return 26099;
		}
		
		public override bool IsFixedSize ()
		{
			return false;
		}
		
		public override bool IsCompressed ()
		{
			return false;
		}
		
		public override void ToBinary (global::flash.utils.ByteArray __data, double __referenceDate)
		{
			// Fields go out as baseItemName, then telemetry, then ingredientToBuy, and FromBinary
			// must read them back in exactly this order or every later field is misread.
			global::engine.network.RxNetMessageBase.Write_String(__data, this.baseItemName);
			this.telemetryInfo.ToBinary(__data, __referenceDate);
			global::engine.network.RxNetMessageBase.Write_String(__data, this.ingredientToBuy);
		}
		
		public override void FromBinary (global::flash.utils.ByteArray __data, double __referenceDate)
		{
			// Mirrors the write order in ToBinary.
			this.baseItemName=global::engine.network.RxNetMessageBase.Read_String(__data);
			this.telemetryInfo.FromBinary(__data, __referenceDate);
			this.ingredientToBuy=global::engine.network.RxNetMessageBase.Read_String(__data);
		}
	}
}
namespace game.messages.crafting
{
	public class RxCrafting_PurchaseItemEvoMaterialResponse:global::engine.network.RxNetMessageBase
	{
		public const int messageId=((int)(64302));
		
		public uint failureFlags;
		
		public const int binarySize=((int)(2));
		
		public const bool fixedSize=true;
		
		public RxCrafting_PurchaseItemEvoMaterialResponse ()
		{
		}
		
		public override int GetBinarySize (double __referenceDate)
		{
			// Fixed at 2, matching the single 16-bit failureFlags field written below.
			return 2;
		}
		
		public override int GetId ()
		{
			return 64302;
		}
		
		public override bool IsFixedSize ()
		{
			return true;
		}
		
		public override bool IsCompressed ()
		{
			return false;
		}
		
		public override void ToBinary (global::flash.utils.ByteArray __data, double __referenceDate)
		{
			// failureFlags is the whole payload, written as a 16-bit value to fit the 2-byte fixed
			// size.
			global::engine.network.RxNetMessageBase.Write_uint16(__data, this.failureFlags);
		}
		
		public override void FromBinary (global::flash.utils.ByteArray __data, double __referenceDate)
		{
			this.failureFlags=global::engine.network.RxNetMessageBase.Read_uint16(__data);
		}
	}
}
namespace game.messages.specialevents
{
	public class RxSpecialEvents_GuildActivityLeaderboardType:global::engine.network.RxNetMessageBase
	{
		/// <summary>
		/// Only defines a leaderboard type name; the class overrides none of the size or
		/// serialization methods.
		/// </summary>
		public const string JEWEL_CRAFTING="jewel_crafting";
		
		public RxSpecialEvents_GuildActivityLeaderboardType ()
		{
		}
	}
}
namespace _AS3_RxServerHostedTabularGameData_928
{
	/// <summary>
	/// Stores a callback function which is used when a server hosted file request completes
	/// </summary>
	/// <remarks>
	/// 
	/// If the function creates a new server hosted file request, recursion may occur. Therefore, callback functions
	/// should be designed to handle these recursive cases safely if they are possible.		
	/// 
	/// </remarks>
	
	public class RequestCallback:global::_root.Object
	{
		public global::System.Delegate callback;
		
		public global::_root.Array @params;
		
		public RequestCallback (global::System.Delegate func=default(global::System.Delegate), global::_root.Array @params=default(global::_root.Array))
		{
			this.callback=func;
			this.@params=@params;
		}
	}
}
namespace _AS3_RxABTestManager_967
{
	public class TestGroupRecord:global::_root.Object
	{
		public string m_testGroupName;
		
		/// <summary>
		/// Determines how frequently encountered
		/// </summary>
		
		public double m_testGroupWeight=double.NaN;
		
		public TestGroupRecord ()
		{
		}
	}
}
namespace _AS3_RxBattlePetsInfoPanel_1022
{
	public class XpBarAnimationData:global::_root.Object
	{
		public int petLevelAtComplete;
		
		public double targetValue;
		
		public double maxValue;
		
		/// <summary>
		/// Defaults to 0.5 unless a caller overrides it.
		/// </summary>
		public double duration=((double)(0.5));
		
		public XpBarAnimationData ()
		{
		}
	}
}
namespace _AS3_RxEquipmentSlot_1107
{
	/// <summary>
	/// The slot tooltip object holds a our mouse over tooltip, this allows the static event listening functions to
	/// be able to input a non-static function.
	/// </summary>
	
	public class SlotTooltipObject:global::_root.Object
	{
		private global::game.ui3d.controls.RxTooltipBase mObject;
		
		public SlotTooltipObject ()
		{
		}
		
		public virtual global::game.ui3d.controls.RxTooltipBase Get ()
		{
			// Returns null until Set has been called.
			return this.mObject;
		}
		
		public virtual void Set (global::game.ui3d.controls.RxTooltipBase value)
		{
			this.mObject=value;
		}
	}
}
namespace _AS3_RxSpotlight_1131
{
	public class RxSpotlightTarget:global::_root.Object
	{
		public global::game.ui3d.core.RxUI3DElement uiElement;
		
		public global::game.actor.RxActor entity;
		
		public global::flash.geom.Point offset;
		
		public string type;
		
		public global::game.ui3d.core.RxShape shape;
		
		/// <summary>
		/// NaN until a caller assigns it.
		/// </summary>
		public double radius=double.NaN;
		
		public RxSpotlightTarget ()
		{
		}
	}
}
namespace _AS3_RxTextLabel_1134
{
	/// <summary>
	/// Defines smoothing values for a particular text size
	/// </summary>
	
	public class SmoothingEntry:global::_root.Object
	{
		public int pointSize;
		
		/// <summary>
		/// Each entry gets its own empty object, so values stored for one point size never leak
		/// into another.
		/// </summary>
		public object smoothingValues=new global::_root.Object();
		
		public SmoothingEntry ()
		{
		}
	}
}
namespace _AS3_RxTextLabelPrimitive_1136
{
	/// <summary>
	/// Contains information about the size of a char
	/// </summary>
	
	public class CharBounds:global::_root.Object
	{
		public uint charCode;
		
		public global::flash.geom.Rectangle bounds;
		
		public CharBounds ()
		{
			// Starts as a zero-sized rectangle rather than null, so callers can read or update
			// bounds right away.
			this.bounds=new global::flash.geom.Rectangle(0, 0, 0, 0);
		}
	}
}
namespace _AS3_Rx3DDialogManager_1146
{
	/// <summary>
	/// A simple function-type for comparing the event-argument of an event against the array of optional triggerArguments
	/// defined in an RxTriggerableTutorialStep and RxTutorial
	/// 
	/// Automatically compares the first triggerAregument of the tutorialStep or tutorial against the defined event argument.
	/// Returns true if the event-argument is greater than or equal to it's respective event_type 
	/// </summary>
	
	public class RxCompareTutorialLoadNonMapTriggerArguments:global::_root.Object, global::game.ui.core.RxTutorialTriggerCompareFunction
	{
		/// <summary>
		/// One shared stateless instance, since Compare reads no fields.
		/// </summary>
		public static RxCompareTutorialLoadNonMapTriggerArguments instance=new RxCompareTutorialLoadNonMapTriggerArguments();
		
		public RxCompareTutorialLoadNonMapTriggerArguments ()
		{
		}
		
		public virtual bool Compare (object eventArgumentIn, global::_root.Array triggerArguments)
		{
			// Only the first trigger argument counts, and an empty array counts as 0, so any
			// non-negative event argument passes. For example, trigger [3] with event 5 returns
			// true, and with event 2 returns false.
			int triggerArgument=global::PlayScript.DynamicRuntime.PSConverter.ToInt(triggerArguments.length <= 0 ? (object)0 : triggerArguments[0]);
			// The trigger side uses ToInt while the event side uses AsInt.
			int eventArgument=global::PlayScript.DynamicRuntime.PSConverter.AsInt(eventArgumentIn);
			
			return (eventArgument >= triggerArgument);
		}
	}
}
namespace _AS3_Rx3DDialogManager_1146
{
	/// <summary>
	/// Compares the optional triggerArguments of an RxTriggerableTutorialStep and RxTutorial against the buildings.
	/// 
	/// Each trigger argument has the form "buildingId|level". Returns true if every named building exists and
	/// has at least the given level.
	/// </summary>
	
	public class RxCompareTutorialPetHubTriggerArguments:global::_root.Object, global::game.ui.core.RxTutorialTriggerCompareFunction
	{
		/// <summary>
		/// One shared stateless instance; Compare ignores eventArgumentIn and reads only the
		/// buildings.
		/// </summary>
		public static RxCompareTutorialPetHubTriggerArguments instance=new RxCompareTutorialPetHubTriggerArguments();
		
		public RxCompareTutorialPetHubTriggerArguments ()
		{
		}
		
		public virtual bool Compare (object eventArgumentIn, global::_root.Array triggerArguments)
		{
			// Every argument has to pass. An empty array skips the loop and returns true.
			foreach (var argument in triggerArguments)
			{
				var el=(object)argument;
				string buildingIdPair=global::PlayScript.DynamicRuntime.PSConverter.ToString(el);
				global::_root.Array buildingIdPairArray=global::_root.String.split(buildingIdPair, "|");
				
				// An argument that does not split into exactly two parts fails at once. For
				// example, "forge|3|x" gives three parts and returns false.
				if (((uint)(buildingIdPairArray.length)) == 2)
				{
					string building_id=global::PlayScript.DynamicRuntime.PSConverter.ToString(buildingIdPairArray[0]);
					
					global::game.building.RxBuilding building=global::game.building.RxBuildingManager.instance.GetBuildingWithId(building_id);
					
					// The building must exist and its level must be at least the second part. For
					// "forge|3", a forge at level 4 continues to the next argument, while a
					// missing forge or one at level 2 falls through to return false.
					if (building != null && global::PlayScript.DynamicRuntime.PSBinaryOperation.GreaterThanOrEqualDoubleObj(building.GetLevel(), buildingIdPairArray[1]))
					{
						continue;
					}
				}
				
				return false;
			}
			
			return true;
		}
	}
}
namespace _AS3_Rx3DDragManager_1147
{
	/// <summary>
	/// The type dictionary object holds the current rx dictionary which matches the type, we need it to be an object
	/// to stay inside the ds plugin
	/// </summary>
	
	public class TypeDictionaryObject:global::_root.Object
	{
		private global::flash.utils.Dictionary mDictionary;
		
		public TypeDictionaryObject ()
		{
		}
		
		public virtual global::flash.utils.Dictionary Get ()
		{
			// Returns null until Set has been called.
			return this.mDictionary;
		}
		
		public virtual void Set (global::flash.utils.Dictionary dictionary)
		{
			this.mDictionary=dictionary;
		}
	}
}
namespace _AS3_RxDebugPanel_1167
{
	public class DebugTextInputRow:global::game.ui3d.core.RxXFLElement
	{
		private const string TEXT_INPUT_WITH_BUTTON_SYMBOL="textInputWithButton";
		
		private const string TEXT_INPUT_WITH_BUTTON_SYMBOL_PHONE="textInputWithButtonPhone";
		
		private global::game.ui3d.controls.RxTextLabel m_textLabel;
		
		private global::game.ui3d.controls.RxTextInput m_textInput;
		
		private global::game.ui3d.controls.RxButton m_button;
		
		/// <summary>
		/// Keeps references to the three skin parts by name; the 'as' casts leave a field null when
		/// the part's type does not match, and unknown names are ignored.
		/// </summary>
		protected override void OnSkinPartAdded (string name, global::game.ui3d.core.RxUI3DElement element)
		{
			if (name == "button")
			{
				this.m_button=element as global::game.ui3d.controls.RxButton;
			}
			else
			{
				if (name == "textLabel")
				{
					this.m_textLabel=element as global::game.ui3d.controls.RxTextLabel;
				}
				else
				{
					if (name == "textInput")
					{
						this.m_textInput=element as global::game.ui3d.controls.RxTextInput;
					}
				}
			}
		}
		
		public virtual void SetButtonLabel (string labelText)
		{
			// Packs the call so that, before the children exist, it can be queued and replayed
			// with the same argument.
			global::_root.Array arguments=global::PlayScript.Support.CreateArgumentsArray(new global::System.Action<string>(this.SetButtonLabel), new object[]{labelText});
			// Once the children exist the label is applied at once, but only if a button part was
			// found; otherwise the call is queued through AddInternalInitCallback.
			if (m_childrenCreated)
			{
				if (this.m_button != null)
				{
					this.m_button.SetLabel(labelText);
				}
			}
			else
			{
				this.AddInternalInitCallback(new global::System.Action<string>(this.SetButtonLabel), arguments);
			}
		}
		
		public virtual void SetLabelText (string labelText)
		{
			// Same deferral pattern as SetButtonLabel, applied to the text label part.
			global::_root.Array arguments=global::PlayScript.Support.CreateArgumentsArray(new global::System.Action<string>(this.SetLabelText), new object[]{labelText});
			if (m_childrenCreated)
			{
				if (this.m_textLabel != null)
				{
					this.m_textLabel.SetText(labelText);
				}
			}
			else
			{
				this.AddInternalInitCallback(new global::System.Action<string>(this.SetLabelText), arguments);
			}
		}
		
		public virtual void SetButtonCallback (global::System.Delegate func)
		{
			// Same deferral pattern, queuing the callback delegate until the button exists.
			global::_root.Array arguments=global::PlayScript.Support.CreateArgumentsArray(new global::System.Action<global::System.Delegate>(this.SetButtonCallback), new object[]{func});
			if (m_childrenCreated)
			{
				if (this.m_button != null)
				{
					// The button's second callback argument is passed as null.
					this.m_button.SetCallback(func, null);
				}
			}
			else
			{
				this.AddInternalInitCallback(new global::System.Action<global::System.Delegate>(this.SetButtonCallback), arguments);
			}
		}
		
		public virtual string GetValue ()
		{
			// Returns null while no text input part is attached.
			return this.m_textInput != null?this.m_textInput.text:null;
		}
		
		/// <summary>
		/// Unlike the setters above, this is not queued, so a value set before the text input
		/// exists is dropped.
		/// </summary>
		public virtual void SetText (string value)
		{
			if (this.m_textInput != null)
			{
				this.m_textInput.text=value;
			}
		}
	}
}
namespace _AS3_RxDebugPanel_1167
{
	public class JewelInfo:global::_root.Object
	{
		public string baseName;
		
		public string shape;
		
		public int numLevels;
		
		public global::_root.Array qualities;
		
		public string m_label;
		
		/// <summary>
		/// Kept in step with m_label only through the label setter; assigning m_label directly
		/// leaves this copy stale, and it stays null until label is first set.
		/// </summary>
		public string m_lowerCaseLabel;
		
		public virtual string label
		{
			get
			{
				return this.m_label;
			}
			
			set
			{
				this.m_label=value;
				// Lower-cases with toLocaleLowerCase on every assignment, so the copy follows the
				// current locale.
				this.m_lowerCaseLabel=global::_root.String.toLocaleLowerCase(value);
			}
		}
		
		public JewelInfo (string baseName, string shape, int numLevels=0, global::_root.Array qualities=default(global::_root.Array))
		{
			this.baseName=baseName;
			this.shape=shape;
			this.numLevels=numLevels;
			// A null qualities argument is replaced with an empty array, so the field is never
			// null after construction.
			this.qualities=qualities != null?qualities:new global::_root.Array();
		}
	}
}
namespace _AS3_RxDebugPanel_1167
{
	public class PetInfo:global::_root.Object
	{
		/// <summary>
		/// Dynamic index sites used by ParseRow to look up, store and read ranges in the untyped
		/// levelRanges object, which is keyed by quality.
		/// </summary>
		private static readonly global::PlayScript.DynamicRuntime.PSGetIndex s_findRangeSite=new global::PlayScript.DynamicRuntime.PSGetIndex();
		
		private static readonly global::PlayScript.DynamicRuntime.PSSetIndex s_storeRangeSite=new global::PlayScript.DynamicRuntime.PSSetIndex();
		
		private static readonly global::PlayScript.DynamicRuntime.PSGetIndex s_readRangeSite=new global::PlayScript.DynamicRuntime.PSGetIndex();
		
		public string petGroup;
		
		public string petPrefix;
		
		public global::_root.Vector<string> qualities;
		
		/// <summary>
		/// Maps each quality string to an RxIntegerRange of the pet levels seen for it.
		/// </summary>
		public object levelRanges;
		
		public PetInfo (string petGroup)
		{
			this.petGroup=petGroup;
			this.qualities=new global::_root.Vector<string>(0, false);
			this.levelRanges=new global::_root.Object();
		}
		
		/// <summary>
		/// Reads the row's id from the battle pets CSV and splits it on underscores. Tokens 0 and 1
		/// form petPrefix, token 2 is a quality, and token 4, when present, is a level. Token 3 is
		/// not used. Each call overwrites petPrefix, so the last parsed row decides it.
		/// </summary>
		public virtual void ParseRow (int row)
		{
			string id=global::game.asset.RxGlobalAssets.s_battlePetsCSV.GetColString("id", row);
			global::_root.Array petTokens=global::_root.String.split(id, "_");
			// Ids with fewer than three tokens leave every field unchanged.
			if (((uint)(petTokens.length)) >= 3)
			{
				this.petPrefix=global::PlayScript.DynamicRuntime.PSConverter.ImplicitToString(petTokens[0]) + "_" + global::PlayScript.DynamicRuntime.PSConverter.ImplicitToString(petTokens[1]) + "_";
				string val=global::PlayScript.DynamicRuntime.PSConverter.ImplicitToString(petTokens[2]);
				// Qualities are kept in first-seen order with no duplicates.
				if (this.qualities.indexOf(val) == -1)
				{
					this.qualities.push(val);
				}
				// A level is only recorded when the id has at least five tokens.
				if (((uint)(petTokens.length)) >= 5)
				{
					int petLevel=global::PlayScript.DynamicRuntime.PSConverter.ToInt(petTokens[4]);
					if (global::PlayScript.DynamicRuntime.PSUnaryOperation.UntypedEqualsNull(s_findRangeSite.GetIndexToUntyped(this.levelRanges, val)))
					{
						global::engine.math.RxIntegerRange range=new global::engine.math.RxIntegerRange();
						// Starting at int.MaxValue and 0 makes the first level seen replace both
						// ends. For example, level 7 gives {7,7}, and a later level 3 for the same
						// quality widens it to {3,7}.
						range.start=2147483647;
						range.end=0;
						s_storeRangeSite.SetIndexToReference<global::engine.math.RxIntegerRange>(this.levelRanges, val, range);
					}
					// Read back after the optional store, so this works the same whether the range
					// was just created or already existed.
					global::engine.math.RxIntegerRange range1=s_readRangeSite.GetIndexToReference<global::engine.math.RxIntegerRange>(this.levelRanges, val);
					if (petLevel < range1.start)
					{
						range1.start=((int)(petLevel));
					}
					if (petLevel > range1.end)
					{
						range1.end=((int)(petLevel));
					}
				}
			}
		}
	}
}
