/*
 * Reply 35844 to the skill-upgrade purchase request, carrying the echoed request and a
 * variable-length response code. Unlike the other response messages in this folder, it writes the
 * request first and the response code second. FromBinary reads in that same order, so the two
 * methods must change together.
 */
using flash.utils;
using engine.network;

namespace game.messages.battlepets
{
	public class RxBattlePets_PurchaseDeficitResourcesThenUpgradeSkillResponseMessage : RxNetMessageBase
	{
		public const int messageId = 35844;
		public const bool fixedSize = false;

		public uint response;
		/// <summary>
		/// Must stay non-null: FromBinary decodes into this existing object before it reads
		/// response.
		/// </summary>
		public RxBattlePets_PurchaseDeficitResourcesThenUpgradeSkillRequestMessage request = new RxBattlePets_PurchaseDeficitResourcesThenUpgradeSkillRequestMessage();

		public RxBattlePets_PurchaseDeficitResourcesThenUpgradeSkillResponseMessage()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return request.GetBinarySize(__referenceDate) + RxNetMessageBase.GetSize_uintv(response);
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
			request.ToBinary(__data, __referenceDate);
			RxNetMessageBase.Write_uintv(__data, response);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			request.FromBinary(__data, __referenceDate);
			response = RxNetMessageBase.Read_uintv(__data);
		}
	}
}
