/*
 * Client request 61639 to buy missing resources for a pet group and then upgrade one named
 * ability. It carries an upgrade count and UI telemetry. The wire order is petGroup, abilityName,
 * numUpgrades, then telemetry, and FromBinary mirrors that order exactly.
 */
using flash.utils;
using game.messages.telemetry;
using engine.network;

namespace game.messages.battlepets
{
	public class RxBattlePets_PurchaseDeficitResourcesThenUpgradeSkillRequestMessage : RxNetMessageBase
	{
		public const int messageId = 61639;
		public const bool fixedSize = false;

		public string petGroup;
		public string abilityName;
		/// <summary>
		/// Defaults to 1, so a sender that never sets it asks for a single upgrade.
		/// </summary>
		public int numUpgrades = 1;
		public RxTelemetry_UIInfo telemetryInfo = new RxTelemetry_UIInfo();

		public RxBattlePets_PurchaseDeficitResourcesThenUpgradeSkillRequestMessage()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// The trailing 4 is the fixed width of numUpgrades, which is written as a 32-bit int.
			// The two strings and the telemetry vary in size.
			return RxNetMessageBase.GetSize_String(petGroup) + RxNetMessageBase.GetSize_String(abilityName) + telemetryInfo.GetBinarySize(__referenceDate) + 4;
		}

		public override int GetId()
		{
			return messageId;
		}

		public override bool IsFixedSize()
		{
			return fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			RxNetMessageBase.Write_String(__data, petGroup);
			RxNetMessageBase.Write_String(__data, abilityName);
			RxNetMessageBase.Write_int32(__data, numUpgrades);
			telemetryInfo.ToBinary(__data, __referenceDate);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			petGroup = RxNetMessageBase.Read_String(__data);
			abilityName = RxNetMessageBase.Read_String(__data);
			numUpgrades = RxNetMessageBase.Read_int32(__data);
			telemetryInfo.FromBinary(__data, __referenceDate);
		}
	}
}
