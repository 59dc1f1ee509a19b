/*
 * Carries a single locale name as an encoded string under message id 8011. The byte size is just
 * that string's encoded size, and both directions touch only this one field.
 */
using engine.network;
using flash.utils;

namespace game.messages.localization
{
	public class RxLocalization_SetLocale : RxNetMessageBase
	{
		public string localeName;
		
		public const int messageId = 8011;
		
		public const bool fixedSize = false;
		
		public RxLocalization_SetLocale()
		{
		}
		
		public override int GetBinarySize(double __referenceDate)
		{
			return RxNetMessageBase.GetSize_String(this.localeName);
		}
		
		public override int GetId()
		{
			return messageId;
		}
		
		public override bool IsFixedSize()
		{
			return RxLocalization_SetLocale.fixedSize;
		}
		
		public override bool IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			RxNetMessageBase.Write_String(__data, this.localeName);
		}
		
		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			// Replaces localeName with the decoded string; the body holds nothing else.
			this.localeName = RxNetMessageBase.Read_String(__data);
		}
	}
}
