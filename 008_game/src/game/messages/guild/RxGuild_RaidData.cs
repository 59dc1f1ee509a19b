/*
 * Holds one raid's description, including ids, images, map, costs, tiers, time limit, boss health
 * and lock state, and serializes it field by field. GetBinarySize adds the sizes of the nine
 * strings to a fixed 27 bytes for the numeric fields. ToBinary and FromBinary walk the fields in
 * one shared order that differs from the declaration order. The raid options and raid state
 * messages embed it and call these methods directly.
 */
namespace game.messages.guild
{
	using RxNetMessageBase = engine.network.RxNetMessageBase;
	using ByteArray = flash.utils.ByteArray;



	public class RxGuild_RaidData : RxNetMessageBase
	{
        public string raidId = string.Empty;

        public string titleId = string.Empty;

        public string descriptionId = string.Empty;

        public string image = string.Empty;

        public string frameImagePath = string.Empty;

        public int activateCost;

        public string mapName = string.Empty;

        public uint difficultyTier;

        public uint frameTier;

        public int timeLimitMin;

        public string nextRaid = string.Empty;

        public int dmgPerPoint;

        public double totalBossHealth;

        /// <summary>
        /// Defaults to 1, so a newly constructed raid reads as unlocked until this is set; it is
        /// sent as a single byte.
        /// </summary>
        public uint unlocked = 1;

        public string lockedReason = string.Empty;
        
        public string specialLabelText = string.Empty;

        public int playCost;

        /// <summary>
        /// Specifies whether this message is of fixed binary size.
        /// </summary>
        public const bool fixedSize = false;

		public RxGuild_RaidData()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			int i = 0;
			i = i + GetSize_String(raidId);
			i = i + GetSize_String(titleId);
			i = i + GetSize_String(descriptionId);
			i = i + GetSize_String(image);
			i = i + GetSize_String(frameImagePath);
			i = i + GetSize_String(mapName);
			i = i + GetSize_String(nextRaid);
			i = i + GetSize_String(specialLabelText);
			i = i + GetSize_String(lockedReason);
			// Fixed part: totalBossHealth as a double (8), frameTier, difficultyTier and unlocked
			// as one byte each (3), and timeLimitMin, dmgPerPoint, activateCost and playCost as
			// int32 (16), so 8 + 3 + 16 = 27.
			i = i + 27;
			return i;
		}

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
			// This is the wire order, and FromBinary reads in exactly this sequence. Adding or
			// moving a field means changing both methods and the size sum together.
			Write_String(__data, nextRaid);
			Write_double(__data, totalBossHealth);
			// frameTier, difficultyTier and unlocked are uint in memory but take one byte each on
			// the wire.
			Write_uint8(__data, frameTier);
			Write_String(__data, image);
			Write_uint8(__data, difficultyTier);
			Write_int32(__data, timeLimitMin);
			Write_int32(__data, dmgPerPoint);
			Write_String(__data, raidId);
			Write_String(__data, descriptionId);
			Write_String(__data, mapName);
			Write_String(__data, titleId);
			Write_String(__data, frameImagePath);
			Write_uint8(__data, unlocked);
			Write_String(__data, lockedReason);
			Write_int32(__data, activateCost);
			Write_String(__data, specialLabelText);
			Write_int32(__data, playCost);
		}

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
			nextRaid = Read_String(__data);
			totalBossHealth = Read_double(__data);
			frameTier = Read_uint8(__data);
			image = Read_String(__data);
			difficultyTier = Read_uint8(__data);
			timeLimitMin = Read_int32(__data);
			dmgPerPoint = Read_int32(__data);
			raidId = Read_String(__data);
			descriptionId = Read_String(__data);
			mapName = Read_String(__data);
			titleId = Read_String(__data);
			frameImagePath = Read_String(__data);
			unlocked = Read_uint8(__data);
			lockedReason = Read_String(__data);
			activateCost = Read_int32(__data);
			specialLabelText = Read_String(__data);
			playCost = Read_int32(__data);
		}
	}
}
