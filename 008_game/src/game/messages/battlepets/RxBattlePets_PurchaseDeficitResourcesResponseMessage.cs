/*
 * Carries the reply to a deficit-resources purchase as message 34676. The reply holds a
 * variable-length unsigned response code and an embedded request message. Both ToBinary and
 * FromBinary handle the response code first and the request after. GetBinarySize adds the same two
 * parts together.
 */
using flash.utils;


namespace game.messages.battlepets{
	public class RxBattlePets_PurchaseDeficitResourcesResponseMessage : engine.network.RxNetMessageBase {
		public const int messageId = 34676;
		public const bool fixedSize = false;
		
		public uint response;
		/// <summary>
		/// Created at construction because FromBinary decodes into this existing object. If it is
		/// null, reading or sizing the message fails.
		/// </summary>
		public RxBattlePets_PurchaseDeficitResourcesRequestMessage request = new RxBattlePets_PurchaseDeficitResourcesRequestMessage();
		
		public RxBattlePets_PurchaseDeficitResourcesResponseMessage(){
		}
		
		public override int GetBinarySize(double __referenceDate){
			return request.GetBinarySize(__referenceDate) + engine.network.RxNetMessageBase.GetSize_uintv(response);
		}
		
		public override int GetId(){
			return messageId;
		}
		
		public override bool IsFixedSize(){
			return fixedSize;
		}
		
		public override bool IsCompressed(){
			return false;
		}
		
		public override void ToBinary(ByteArray __data, double __referenceDate){
			engine.network.RxNetMessageBase.Write_uintv(__data, response);
			request.ToBinary(__data, __referenceDate);
		}
		
		public override void FromBinary(ByteArray __data, double __referenceDate){
			response = engine.network.RxNetMessageBase.Read_uintv(__data);
			request.FromBinary(__data, __referenceDate);
		}
	}
}
