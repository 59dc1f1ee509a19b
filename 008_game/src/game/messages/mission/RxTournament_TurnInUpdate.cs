/*
 * Tournament turn-in counts, message 4826: five int32 counters, one per jewel quality, in a fixed
 * 20-byte body. The wire order is superior, relic, legendary, artifact, epic. That order differs
 * from the field declarations and from the 0–4 quality codes, so ToBinary and FromBinary must keep
 * this exact sequence.
 */
using engine.network;
using flash.utils;

namespace game.messages.mission
{
	public class RxTournament_TurnInUpdate : RxNetMessageBase
	{
		public int numberOfArtifactTurnIns;
		public int numberOfLegendaryTurnIns;
		public int numberOfEpicTurnIns;
		public int numberOfSuperiorTurnIns;
		public int numberOfRelicTurnIns;
		public const int messageId = 4826;
		/// <summary>
		/// 20 = 5 counters × 4 bytes each.
		/// </summary>
		public const int binarySize = 20;
		public const bool fixedSize = true;

		public RxTournament_TurnInUpdate()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return 20;
		}

		public override int GetId()
		{
			return 4826;
		}

		public override bool IsFixedSize()
		{
			return true;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			// This order must mirror FromBinary exactly; swapping two lines here, or only there,
			// makes the reader store one quality's count in another's field.
			Write_int32(__data, this.numberOfSuperiorTurnIns);
			Write_int32(__data, this.numberOfRelicTurnIns);
			Write_int32(__data, this.numberOfLegendaryTurnIns);
			Write_int32(__data, this.numberOfArtifactTurnIns);
			Write_int32(__data, this.numberOfEpicTurnIns);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			this.numberOfSuperiorTurnIns = Read_int32(__data);
			this.numberOfRelicTurnIns = Read_int32(__data);
			this.numberOfLegendaryTurnIns = Read_int32(__data);
			this.numberOfArtifactTurnIns = Read_int32(__data);
			this.numberOfEpicTurnIns = Read_int32(__data);
		}
	}
}
