/*
 * Carries what the receiving side needs to create one actor: position and motion, identity,
 * health, team and ownership, lifetime, level, quest triggers and per-actor animation and spawner
 * overrides. ToBinary and FromBinary walk the fields in one fixed wire order that is not the
 * declaration order, and each read must line up with the matching write. Adding, removing or
 * retyping a field therefore means changing both methods and GetBinarySize together.
 * Variable-length parts are sized by base-class helpers: the strings, the arrays, the two uintv
 * values and the two nested override lists. __referenceDate is used only when the nested override
 * objects are sized, written or read.
 */
using flash.utils;

namespace game.messages.simulation
{
    public class RxSimulation_CreateActorMessage : engine.network.RxNetMessageBase
    {
        /// <summary>
        /// Position, angle and speed are held as doubles but sent with Write_float and read with
        /// Read_float, unlike health and healthMax, which use the double writer. All of them stay
        /// NaN until a sender sets them.
        /// </summary>
        public double entityX = double.NaN;
        public double entityY = double.NaN;
        public double entityAngle = double.NaN;
        public double entitySpeed = double.NaN;
        /// <summary>
        /// Written with Write_uintv, a variable-length form, so it is sized by GetSize_uintv and is
        /// not part of the fixed constant in GetBinarySize; team is handled the same way.
        /// </summary>
        public uint actorType;
        public string entityId;
        public int actorId;
        /// <summary>
        /// Starts as an empty vector because FromBinary passes this instance to Read_uint16_array
        /// rather than assigning a result. Each entry goes out as a uint16, so entries should fit 0
        /// to 65535.
        /// </summary>
        public _root.Vector<uint> idlePath = new _root.Vector<uint>(0u, false);
        /// <summary>
        /// Written with Write_RxGukey and not sized by any helper in GetBinarySize, so its bytes
        /// are counted inside the fixed 105.
        /// </summary>
        public string playerGukey;
        public double health = double.NaN;
        public double healthMax = double.NaN;
        public string entitySpawner;
        public int entityNode0;
        public int entityNode1;
        public uint team;
        public int faction;
        /// <summary>
        /// Held as an int but sent as one signed byte with Write_int8, so only -128 to 127 can be
        /// carried.
        /// </summary>
        public int playerIndex;
        public string entityItem;
        public int targetId;
        public double lifetimeRemaining = double.NaN;
        public double maxLifetime = double.NaN;
        public int ownerId;
        public int spawnedSeqAbilityId;
        public int level;
        public int xpIncrementLevel;
        /// <summary>
        /// Like idlePath, this is filled in place by Read_String_array, so it is created empty up
        /// front and never replaced by FromBinary.
        /// </summary>
        public _root.Vector<string> triggeredQuests = new _root.Vector<string>(0u, false);
        public string abilityName;
        public string className;
        /// <summary>
        /// Nested messages are sized, written and read through the object-array helpers, which
        /// receive the element type and __referenceDate. spawnerOverrides below works the same way.
        /// </summary>
        public _root.Vector<game.messages.simulation.RxSimulation_AnimationOverride> animationOverrides = new _root.Vector<game.messages.simulation.RxSimulation_AnimationOverride>(0u, false);
        public int spawnNode;
        public _root.Vector<game.messages.simulation.RxSimulation_SpawnerOverride> spawnerOverrides = new _root.Vector<game.messages.simulation.RxSimulation_SpawnerOverride>(0u, false);
        /// <summary>
        /// Sent as a full int32 rather than a one-byte flag, so it adds 4 bytes to the fixed part.
        /// </summary>
        public int dead;
        /// <summary>
        /// This field and the three override fields after it each go out as one byte via
        /// Write_uint8, so their values should stay within 0 to 255.
        /// </summary>
        public uint clickable;
        public uint healthBarOverride;
        public uint noHealthBarOverride;
        public uint isInteractiveOverride;
        /// <summary>
        /// GetId returns this value. fixedSize is false and IsFixedSize agrees, because the length
        /// depends on the strings, the arrays and the uintv values.
        /// </summary>
        public const int messageId = 21980;
        public const bool fixedSize = false;

        public RxSimulation_CreateActorMessage()
        {
        }

        /// <summary>
        /// Sums the helper-reported sizes of every variable-width field and adds 105 for the
        /// fixed-width ones. Eleven int32 fields give 44, the two doubles give 16, and the four
        /// uint8 fields plus the int8 give 5. The six floats give 24, since floats take four bytes
        /// as RxSimulation_LifetimeUpdateMessage's size of 8 shows. That totals 89, so the
        /// remaining 16 of the 105 covers playerGukey.
        /// </summary>
        public override int GetBinarySize(double __referenceDate)
        {
            return engine.network.RxNetMessageBase.GetSize_uintv(this.actorType) + engine.network.RxNetMessageBase.GetSize_String(this.entityId) + engine.network.RxNetMessageBase.GetSize_String(this.entitySpawner) + engine.network.RxNetMessageBase.GetSize_uint16_array(this.idlePath) + engine.network.RxNetMessageBase.GetSize_uintv(this.team) + engine.network.RxNetMessageBase.GetSize_String(this.entityItem) + engine.network.RxNetMessageBase.GetSize_String(this.abilityName) + engine.network.RxNetMessageBase.GetSize_String(this.className) + engine.network.RxNetMessageBase.GetSize_String_array(this.triggeredQuests) + engine.network.RxNetMessageBase.GetSize_object_array(this.animationOverrides, typeof(game.messages.simulation.RxSimulation_AnimationOverride), __referenceDate) + engine.network.RxNetMessageBase.GetSize_object_array(this.spawnerOverrides, typeof(game.messages.simulation.RxSimulation_SpawnerOverride), __referenceDate) + 105;
        }

        public override int GetId()
        {
            return RxSimulation_CreateActorMessage.messageId;
        }

        public override bool IsFixedSize()
        {
            return false;
        }

        public override bool IsCompressed()
        {
            return false;
        }

        /// <summary>
        /// The write order here is the wire format. Moving one line shifts every later field for
        /// the reader unless FromBinary moves the same way.
        /// </summary>
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_float(__data, this.entityX);
            engine.network.RxNetMessageBase.Write_object_array(__data, this.animationOverrides, typeof(game.messages.simulation.RxSimulation_AnimationOverride), __referenceDate);
            engine.network.RxNetMessageBase.Write_String(__data, this.abilityName);
            engine.network.RxNetMessageBase.Write_String(__data, this.entityItem);
            engine.network.RxNetMessageBase.Write_int32(__data, this.dead);
            engine.network.RxNetMessageBase.Write_int32(__data, this.faction);
            engine.network.RxNetMessageBase.Write_uintv(__data, this.actorType);
            engine.network.RxNetMessageBase.Write_double(__data, this.health);
            engine.network.RxNetMessageBase.Write_RxGukey(__data, this.playerGukey);
            engine.network.RxNetMessageBase.Write_String(__data, this.entitySpawner);
            engine.network.RxNetMessageBase.Write_float(__data, this.maxLifetime);
            engine.network.RxNetMessageBase.Write_String_array(__data, this.triggeredQuests);
            engine.network.RxNetMessageBase.Write_int32(__data, this.entityNode1);
            engine.network.RxNetMessageBase.Write_String(__data, this.entityId);
            engine.network.RxNetMessageBase.Write_String(__data, this.className);
            engine.network.RxNetMessageBase.Write_int32(__data, this.targetId);
            engine.network.RxNetMessageBase.Write_object_array(__data, this.spawnerOverrides, typeof(game.messages.simulation.RxSimulation_SpawnerOverride), __referenceDate);
            engine.network.RxNetMessageBase.Write_float(__data, this.entityY);
            engine.network.RxNetMessageBase.Write_float(__data, this.entityAngle);
            engine.network.RxNetMessageBase.Write_float(__data, this.lifetimeRemaining);
            engine.network.RxNetMessageBase.Write_int32(__data, this.xpIncrementLevel);
            engine.network.RxNetMessageBase.Write_uint8(__data, this.noHealthBarOverride);
            engine.network.RxNetMessageBase.Write_float(__data, this.entitySpeed);
            engine.network.RxNetMessageBase.Write_int32(__data, this.actorId);
            engine.network.RxNetMessageBase.Write_uint8(__data, this.healthBarOverride);
            engine.network.RxNetMessageBase.Write_uintv(__data, this.team);
            engine.network.RxNetMessageBase.Write_int32(__data, this.spawnedSeqAbilityId);
            engine.network.RxNetMessageBase.Write_uint16_array(__data, this.idlePath);
            engine.network.RxNetMessageBase.Write_int8(__data, this.playerIndex);
            engine.network.RxNetMessageBase.Write_double(__data, this.healthMax);
            engine.network.RxNetMessageBase.Write_uint8(__data, this.clickable);
            engine.network.RxNetMessageBase.Write_int32(__data, this.ownerId);
            engine.network.RxNetMessageBase.Write_int32(__data, this.spawnNode);
            engine.network.RxNetMessageBase.Write_uint8(__data, this.isInteractiveOverride);
            engine.network.RxNetMessageBase.Write_int32(__data, this.entityNode0);
            engine.network.RxNetMessageBase.Write_int32(__data, this.level);
        }

        /// <summary>
        /// Reads in exactly the order ToBinary writes. Scalars and strings are assigned, while the
        /// four collections are filled into the vectors the fields already hold.
        /// </summary>
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.entityX = engine.network.RxNetMessageBase.Read_float(__data);
            // Nothing is assigned here: Read_object_array works on the existing animationOverrides
            // vector, reading elements of the given type with __referenceDate.
            engine.network.RxNetMessageBase.Read_object_array(__data, this.animationOverrides, typeof(game.messages.simulation.RxSimulation_AnimationOverride), __referenceDate);
            this.abilityName = engine.network.RxNetMessageBase.Read_String(__data);
            this.entityItem = engine.network.RxNetMessageBase.Read_String(__data);
            this.dead = engine.network.RxNetMessageBase.Read_int32(__data);
            this.faction = engine.network.RxNetMessageBase.Read_int32(__data);
            this.actorType = engine.network.RxNetMessageBase.Read_uintv(__data);
            this.health = engine.network.RxNetMessageBase.Read_double(__data);
            this.playerGukey = engine.network.RxNetMessageBase.Read_RxGukey(__data);
            this.entitySpawner = engine.network.RxNetMessageBase.Read_String(__data);
            this.maxLifetime = engine.network.RxNetMessageBase.Read_float(__data);
            engine.network.RxNetMessageBase.Read_String_array(__data, this.triggeredQuests);
            this.entityNode1 = engine.network.RxNetMessageBase.Read_int32(__data);
            this.entityId = engine.network.RxNetMessageBase.Read_String(__data);
            this.className = engine.network.RxNetMessageBase.Read_String(__data);
            this.targetId = engine.network.RxNetMessageBase.Read_int32(__data);
            engine.network.RxNetMessageBase.Read_object_array(__data, this.spawnerOverrides, typeof(game.messages.simulation.RxSimulation_SpawnerOverride), __referenceDate);
            this.entityY = engine.network.RxNetMessageBase.Read_float(__data);
            this.entityAngle = engine.network.RxNetMessageBase.Read_float(__data);
            this.lifetimeRemaining = engine.network.RxNetMessageBase.Read_float(__data);
            this.xpIncrementLevel = engine.network.RxNetMessageBase.Read_int32(__data);
            this.noHealthBarOverride = engine.network.RxNetMessageBase.Read_uint8(__data);
            this.entitySpeed = engine.network.RxNetMessageBase.Read_float(__data);
            this.actorId = engine.network.RxNetMessageBase.Read_int32(__data);
            this.healthBarOverride = engine.network.RxNetMessageBase.Read_uint8(__data);
            this.team = engine.network.RxNetMessageBase.Read_uintv(__data);
            this.spawnedSeqAbilityId = engine.network.RxNetMessageBase.Read_int32(__data);
            // The uint16 array read sits between spawnedSeqAbilityId and playerIndex to match the
            // write at the same point in ToBinary.
            engine.network.RxNetMessageBase.Read_uint16_array(__data, this.idlePath);
            this.playerIndex = engine.network.RxNetMessageBase.Read_int8(__data);
            this.healthMax = engine.network.RxNetMessageBase.Read_double(__data);
            this.clickable = engine.network.RxNetMessageBase.Read_uint8(__data);
            this.ownerId = engine.network.RxNetMessageBase.Read_int32(__data);
            this.spawnNode = engine.network.RxNetMessageBase.Read_int32(__data);
            this.isInteractiveOverride = engine.network.RxNetMessageBase.Read_uint8(__data);
            this.entityNode0 = engine.network.RxNetMessageBase.Read_int32(__data);
            this.level = engine.network.RxNetMessageBase.Read_int32(__data);
        }
    }
}
