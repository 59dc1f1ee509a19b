/*
 * Pickup response message of type 4 carrying one numeric response code.
 */
using engine.core;

namespace game.core
{
	public class RxMessage_PickupResponse : game.core.RxMessage
	{
		public RxMessage_PickupResponse(uint response)
		{
			this.m_response = response;
		}
		
		public override uint type
		{
			get
			{
				return 4u;
			}
		}
		
		public virtual uint response
		{
			get
			{
				return this.m_response;
			}
		}

		/// <summary>
		/// The only constructor overwrites this value, so the initializer has no effect.
		/// </summary>
		private uint m_response = 2u;
	}
}
