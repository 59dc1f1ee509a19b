/*
 * Applies or removes a buff on an actor. operation is a one-byte code from the OP constants,
 * actorId picks the actor, stat is an index in a variable-length unsigned encoding, and four
 * strings name the buff group, its source, a basic attack override and a duplicate group. The size
 * adds the four strings, stat's encoded length and 21 fixed bytes: 4 for remainingDuration as a
 * float, 1 for operation, 4 each for actorId and showIcon, and 8 for statBonus as a double.
 * ToBinary and FromBinary share one mixed order that must stay identical.
 */
namespace game.messages.simulation {
    public class RxSimulation_ActorBuffUpdate : engine.network.RxNetMessageBase {
         public const uint OP_NONE = 0;
         public const uint OP_APPLY = 1;
         public const uint OP_REMOVE = 2;
         // The names the actor code reads: adding is OP_APPLY; stats run up to the stat count.
         public const uint OPERATION_ADD = OP_APPLY;
         public const uint OPERATION_REMOVE = OP_REMOVE;
         public const int STATTYPE_NUMTYPES = game.messages.abilities.RxAbilities_StatType.__ENUM_MEMBER_COUNT;
         public uint operation = 0;
         public int actorId = 0;
         public System.String buffGroupId;
         public System.String sourceName;
         public uint stat = 0;
         public System.String basicAttackOverride;
         public System.String duplicateGroupId;
         /// <summary>
         /// Sent as a float, while statBonus goes out as a full double.
         /// </summary>
         public double remainingDuration = double.NaN;
         public double statBonus = double.NaN;
         public int showIcon = 0;
        public const int messageId = 50326;
        public const bool fixedSize = false;
        public RxSimulation_ActorBuffUpdate() { }
        override public int GetBinarySize(double __referenceDate) {
            // stat is sized by its own encoded length, so larger stat values can take more bytes.
            return GetSize_String(buffGroupId) + GetSize_String(sourceName) + GetSize_uintv(stat) + GetSize_String(basicAttackOverride) + GetSize_String(duplicateGroupId) + 21;
        }
        override public int GetId() {
            return messageId;
        }
        override public bool IsFixedSize() {
            return false;
        }
        override public bool IsCompressed() {
            return false;
        }
        override public void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
            Write_String(__data,basicAttackOverride);
            Write_float(__data, remainingDuration);
            Write_String(__data,duplicateGroupId);
            Write_String(__data,buffGroupId);
            Write_uintv(__data,stat);
            Write_uint8(__data, operation);
            Write_String(__data,sourceName);
            Write_int32(__data, actorId);
            Write_int32(__data, showIcon);
            Write_double(__data, statBonus);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            basicAttackOverride = Read_String(__data);
            remainingDuration = Read_float(__data);
            duplicateGroupId = Read_String(__data);
            buffGroupId = Read_String(__data);
            stat = Read_uintv(__data);
            operation = Read_uint8(__data);
            sourceName = Read_String(__data);
            actorId = Read_int32(__data);
            showIcon = Read_int32(__data);
            statBonus = Read_double(__data);
        }
    }
}
